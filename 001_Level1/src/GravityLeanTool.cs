/*
 * Rotates a target around z toward endEulerAngles while tilt input is enabled. After begin, device
 * tilt turns it at 80 degrees per second, or a tap on its SpriteTouch calls manualTrigger, which
 * stops tilt control and lets Update spin it the rest of the way itself. Either path ends with end
 * hiding the lean indicator and with onFinished being raised.
 */
using UnityEngine;

public class GravityLeanTool : MonoBehaviour {

	public Transform target;
	[Tooltip("限制的旋转角度（欧拉），左+，右-")]

	public float endEulerAngles = 0;
	public event System.Action onFinished;

	private bool _enableRotate = false;

	private float _endEulerAngles = 0;
	// Use this for initialization
	void Start () {
		if (!target) {
			target = transform;
		}
		if (endEulerAngles < 0) {
			// localEulerAngles.z is reported in 0 to 360, so a negative limit is moved into that
			// range; -30 becomes 330.
			_endEulerAngles = 360 + endEulerAngles;
		}else{
			_endEulerAngles = endEulerAngles;
		}
	}

	private bool _isManualTrigger = false;

	public bool enableSpriteTouchTrigger = true;

	void showIndicator()
	{
		bool isLeft = endEulerAngles < 0;
		Messenger.DispatchEvent<Vector3,bool>("EVENT_SHOW_LEAN", transform.position,isLeft);
	}
	void hideIndicator()
	{
		Messenger.DispatchEvent("EVENT_HIDE_LEAN");
	}

	void onTouchDown()
	{
		manualTrigger();
	}

	public void begin()
	{
		showIndicator ();
		_enableRotate = true;

		if(enableSpriteTouchTrigger){
			SpriteTouch st = GetComponent<SpriteTouch> ();
			if (st != null) {
				// The tap listener is added on each begin and removed in end, so begin and end are
				// expected to come in pairs.
				GetComponent<SpriteTouch> ().onDown.AddListener (onTouchDown);
				GetComponent<SpriteTouch> ().enabled = true;
			}
		}
	}
	public void end()
	{
		
		if(enableSpriteTouchTrigger){
			SpriteTouch st = GetComponent<SpriteTouch> ();
			if (st != null) {
				GetComponent<SpriteTouch>().onDown.RemoveListener (onTouchDown);
			}
		}
		_enableRotate = false;
		hideIndicator ();
	}

	public void manualTrigger()
	{
		end ();
		_isManualTrigger = true;
	}
	
	// Update is called once per frame
	void Update () {
		if (_enableRotate) {
			float deltaValue = Time.deltaTime * 80;
			// Tilt has to pass 0.1 in the direction that matches the sign of the limit; tilt the
			// other way does nothing.
			if (Input.acceleration.x > 0.1f && endEulerAngles < 0) {
				target.Rotate(Vector3.back,deltaValue);
			}else if (Input.acceleration.x < -0.1f && endEulerAngles > 0) {
				target.Rotate(Vector3.forward,deltaValue);
			}
			// The gap is a plain difference without wrap-around; the rotation finishes when it is
			// under 1 degree.
			float realAngle = Mathf.Abs (target.localEulerAngles.z - _endEulerAngles);
			if (realAngle < 1) {
				end ();
				if (onFinished != null)
					onFinished ();
			}
		}else if(_isManualTrigger){
			// The tap spin runs at 300 degrees per second, never past the gap left, and stops within 2 degrees.
			float deltaValue = Mathf.Min (Time.deltaTime * 300, Mathf.Abs (target.localEulerAngles.z - _endEulerAngles));
			// The sign and size of the difference pick the direction; with z at 10 and the limit
			// at 330, the difference is 320, so the target turns back through 0 to reach 330.
			if (_endEulerAngles - target.localEulerAngles.z > 0) {
				if (_endEulerAngles - target.localEulerAngles.z < 180) {
					target.Rotate(Vector3.forward,deltaValue);
				}else{
					target.Rotate(Vector3.back,deltaValue);
				}
			}else{
				target.Rotate(Vector3.back,deltaValue);
			}
			float realAngle = Mathf.Abs (target.localEulerAngles.z - _endEulerAngles);
			if (realAngle < 2) {
				_isManualTrigger = false;
				end ();
				if (onFinished != null)
					onFinished ();
			}
		}
	}

}
