/*
 * Keeps an Image fill in step with a 0–1 value, mapping it into a narrower fill band. Inspector
 * edits are caught in Update by comparing with the last applied value, and SetValue applies a
 * value at once.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class G51_HpSlider : MonoBehaviour 
{
	[Range (0f, 1f)]
	public float value;
	private float l_value;

	public Image img_fill;

	private float minFillVal = 0.097222224f;
	private float maxFillVal = 0.4027778f;

	void Start () 
	{
	}
	
	void Update () 
	{
		if (img_fill && l_value != value)
		{
			value = Clamp(value, 0f, 1f);
			l_value = value;
			DoSet();
		}
	}
	
	public void SetValue(float val)
	{
		val = Clamp(val, 0f, 1f);

		l_value = value = val;
		DoSet();
	}

	void DoSet()
	{
		// e.g. value 0.5 gives fill 0.25.
		img_fill.fillAmount = minFillVal + value * (maxFillVal - minFillVal);
	}
	
	float Clamp (float f, float min, float max)
	{
		if (f < min)
		{
			f = min;
		}
		else
		{
			if (f > max)
				f = max;
		}
		return f;
	}
}
