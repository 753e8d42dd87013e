/*
 * Makes an object wobble around its starting spot at runtime. On first enable it randomizes
 * offsets, speed and each Animset's phase, time scale and amplitude within their [Y, Z] limits,
 * storing each pick in X. A self-restarting coroutine then moves and rotates the object every
 * frequency seconds by sampling three curves. Ticking setDefaultValues loads preset limits before
 * the next randomization. With useReoInit, disabling clears the init flag, so the next enable
 * re-randomizes relative to the new position.
 */
using UnityEngine;
using System.Collections;

[ExecuteInEditMode]
public class G51_ObjectsAnimator : MonoBehaviour
{
	public bool setDefaultValues;
	
	[Tooltip("Разброс сдвига точки привязки и вращения")]
	public Vector3Container offsets;
	
	[Tooltip("Параметры колебания по X оси:\n"+
		"    [X] - актуальное значение, \n"+
		"    [Y] и [Z] - минимальный и максимальный лимиты рандомизации, соответственно.")]
	public Animset animX;
	
	[Tooltip("Параметры колебания по Y оси:\n"+
		"    [X] - актуальное значение, \n"+
		"    [Y] и [Z] - минимальный и максимальный лимиты рандомизации, соответственно.")]
	public Animset animY;
	
	[Tooltip("Параметры колебания вращения:\n"+
		"    [X] - актуальное значение, \n"+
		"    [Y] и [Z] - минимальный и максимальный лимиты рандомизации, соответственно.")]
	public Animset animR;

	[Space(20)]
	[Tooltip("Скорость анимации:\n"+
		"    [X] - актуальное значение, \n"+
		"    [Y] и [Z] - минимальный и максимальный лимиты рандомизации, соответственно.")]
	public Vector3 speed;
	
	[Tooltip("Использоваие переиницализации после отключения и повторного включения обьекта, относительно новой позиции")]
	public bool useReoInit;
	
	[Tooltip("Частота обновлений\n"+
		"    0.041 = 24fps;     \n"+
		"    0.016 = 60fps;     \n"+
		"    0,100 = 10fps.     ")]
	public float frequency=0.1f;
	
	Vector2 startPos;
	
	bool init;

	void Start ()
	{
		if (!init)
			Init();
	}
	   
	void OnEnable ()
	{
		if (!init)
			Init();
		// Each enable starts a new animation chain; the init check above makes sure the random
		// values exist before the first tick.
		StartCoroutine(DoAnim());
	}
	
	void OnDisable ()
	{
		if (useReoInit)
		{
			StopAllCoroutines();
			init = false;
		}
	}
	
	void Init ()
	{
		if (setDefaultValues)
		{
			SetDef();
			setDefaultValues=false;
		}
		RandomOffsets();
		
		animX.Rand();
		animY.Rand();
		animR.Rand();
		init = true;
	}

	void RandomOffsets ()
	{	
		offsets.x.x = Random.Range(offsets.x.y, offsets.x.z);
		offsets.y.x = Random.Range(offsets.y.y, offsets.y.z);
		
		// The base position includes the random offset, so each tick adds curve motion on top of a
		// shifted start rather than the transform's original position.
		Vector2 tv = transform.localPosition;
		startPos = new Vector2(tv.x + offsets.x.x, tv.y + offsets.y.x); 
		
		offsets.r.x = Random.Range(offsets.r.y, offsets.r.z);
		speed.x = Random.Range(speed.y, speed.z);
	}

	public IEnumerator DoAnim ()
	{
		// Only runs while playing; in edit mode the coroutine ends at once and the object stays
		// where it is.
		if (Application.isPlaying  && enabled)
		{
			if (setDefaultValues)
			{
				SetDef();
				setDefaultValues=false;
			}
			// speedDelta is the phase step per tick before each Animset's own time scale; e.g.
			// speed.x 0.2 and frequency 0.1 give 0.02.
			float speedDelta = speed.x * frequency;
			
			float tempX = animX.curve.Evaluate(animX.Value(speedDelta)) * animX.scaleAnim.x;
			float tempY = animY.curve.Evaluate(animY.Value(speedDelta)) * animY.scaleAnim.x;
			Vector2 tempVector = new Vector2 (tempX, tempY);
			
			transform.localPosition = startPos + tempVector;
			
			float tempR = offsets.r.x + animR.curve.Evaluate(animR.Value(speedDelta)) * animR.scaleAnim.x;
			transform.localEulerAngles=new Vector3(0,0,tempR);
         
            // Waits in unscaled time, so Time.timeScale does not slow the wobble, then starts the
            // next tick as a new coroutine.
            yield return new WaitForSecondsRealtime(frequency);
            
			StartCoroutine(DoAnim());
			yield return null;
		}
	}
	
	[System.Serializable]
	public class Animset
	{

		public AnimationCurve curve;

		float value;
		
		[Tooltip("Cмещение кривой. нужен для рассинхрона объектов между собой(не допускает отрицательные значения!)")]
		public Vector3 offset; // curve, min, max
		
		[Tooltip("Продолжительность. вытягивает кривую по (X), задает зависимость от Speed")]
		public Vector3 scaleTimeAnim; // actual, min, max
		
		[Tooltip("Множитель, задает насколько велико колебание объекта относительно стартовой позиции")]
		public Vector3 scaleAnim; // actual, min, max
		
		void NormVal() {value=value%1;}

	
		/// <summary>
		/// Returns the current phase and only then advances it, so the first sample uses the random
		/// offset; e.g. phase 0.995 with step 0.01 returns 0.995 and stores 0.005.
		/// </summary>
		public float Value (float add) {
			float val=value; 
			value+=add*scaleTimeAnim.x; 
			NormVal(); 
			return val;
		}

		public void Rand ()
		{
			offset.x = Random.Range(offset.y, offset.z);
            if (offset.x < 0) {
				// C# % keeps the dividend's sign, so a negative pick is flipped before wrapping:
				// -1.3 becomes 0.3.
				offset.x = -offset.x % 1; 
			}

			value = offset.x; 
			
			scaleTimeAnim.x = Random.Range(scaleTimeAnim.y, scaleTimeAnim.z);
			scaleAnim.x = Random.Range(scaleAnim.y, scaleAnim.z);
		}
	}
	
	[System.Serializable]
	public class Vector3Container
	{
		[Tooltip("(актуальное, минимальный лимит, максимальный лимит)")]
		public Vector3 x;
		[Tooltip("(актуальное, минимальный лимит, максимальный лимит)")]
		public Vector3 y;
		[Tooltip("(актуальное, минимальный лимит, максимальный лимит)")]
		public Vector3 r;
	}
	
	void SetDef()
	{
		offsets.x=new Vector3(0,-0.25f,0.25f);
		offsets.y=new Vector3(0,-0.25f,0.25f);
		offsets.r=new Vector3(0,0f,360);
		
		animX.offset=new Vector3(0,0,1);
		animX.scaleTimeAnim=new Vector3(0,0.01f,1);
		animX.scaleAnim=new Vector3(0,0.05f,0.5f);
			
		animY.offset=new Vector3(0,0,1);
		animY.scaleTimeAnim=new Vector3(0,0.01f,1);
		animY.scaleAnim=new Vector3(0,0.05f,0.5f);

		animR.offset=new Vector3(0,0,1);
		animR.scaleTimeAnim=new Vector3(0,0.2f,1);
		animR.scaleAnim=new Vector3(0,0f,60);
		
		speed = new Vector3 (0, 0.1f, 0.35f);
		
		frequency=1/12f;
	}
}
