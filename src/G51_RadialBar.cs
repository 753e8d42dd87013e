using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// Timing bar: value runs from 0 to 1 and back at the stage's charge speed, shown as the fill.
/// Reaching 1 invokes onRightEdge and reaching 0 invokes onLeftEdge.
/// </summary>
public class G51_RadialBar : MonoBehaviour 
{
	[Range (0f, 1f)]
	public float value;

	public Image img_fill;

	public UnityEvent onLeftEdge;
	public UnityEvent onRightEdge;

	float speed;
	bool rising = true;

	/// <summary>
	/// Starts again at 0, rising at chargeSpeed1, 2 or 3 for stage 0, 1 or 2.
	/// </summary>
	public void Reset (int stage)
	{
		z_GameSettings settings = z_GameManager.instance.gameSettings;
		float[] speeds = { settings.chargeSpeed1, settings.chargeSpeed2, settings.chargeSpeed3 };

		speed = speeds[stage];
		value = 0;
		rising = true;
		img_fill.fillAmount = value;
	}
	
	void Update () 
	{
		if (rising)
		{
			value += speed * Time.deltaTime;
			if (value >= 1f)
			{
				value = 1f;
				rising = false;
				onRightEdge.Invoke();
			}
		}
		else
		{
			value -= speed * Time.deltaTime;
			if (value <= 0f)
			{
				value = 0f;
				rising = true;
				onLeftEdge.Invoke();
			}
		}
		img_fill.fillAmount = value;
	}
}
