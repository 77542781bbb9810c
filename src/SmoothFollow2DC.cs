/*
 * Moves the camera after a target and adds screen shake. X is smoothed toward the target's x plus
 * 2 and clamped between startPosition and endPostion. When followY is set, Y rests at a reference
 * height that jumps to the target's y once the target strays 4 units away. A shake pass then
 * jitters the position with decaying intensity. Start also fits the viewport to a centered 16:9
 * rectangle.
 */
using UnityEngine;

public class SmoothFollow2DC : MonoBehaviour {
	public bool followY;
	public float dampTime = 0.15f;
	public float dampTimeY = 0.15f;
	
	public Transform target;
	public float startPosition = -10f;
	public float endPostion = 10f;
	private Vector3 velocity = Vector3.zero;
	
	/// <summary>
	/// Static, so it is shared by every instance; it is set in Start and restores Y during shakes
	/// when followY is off.
	/// </summary>
	public static Vector3 _defaultCameraPos;
	
	private bool _followCam = true;
	
	[HideInInspector]
	public float _yPositionToFollow = 7;
	private bool _moveYAxis = false;
	private float _yPos = 0;
	private float _xPos = 0;
	private bool _yPositionToFollowActive = false;
	
	private APCharacterController _playerCharacterController;
	public float playerMaxY = -12f;
	
	public float extraYValue = 0;
	
	void Awake () {
		useGUILayout = false;	
	}
	
	void Start () {
		_defaultCameraPos = transform.position;
		
		if (target && target.tag == "Player" && target.GetComponent<APCharacterController>() != null)
		{
			_yPositionToFollowActive = true;
			_playerCharacterController = target.GetComponent<APCharacterController>();	
		}
		
		//FORCE CAMERA WIDTH IS____________________________________________
		float targetaspect = 16.0f / 9.0f;
		// Example: on a 4:3 screen scaleheight is 0.75, giving a full-width rect 0.75 high at y
		// 0.125; on 21:9 it is 1.3125, giving width 0.762 at x 0.119.
		float windowaspect = (float)Screen.width / (float)Screen.height;
		float scaleheight = windowaspect / targetaspect;
		
		Camera _c = GetComponent<Camera>();
		
		if (scaleheight < 1.0f) {
			Rect rect = _c.rect;
			rect.width = 1.0f;
			rect.height = scaleheight;
			rect.x = 0;
			rect.y = (1.0f - scaleheight) / 2.0f;
			_c.rect = rect;
		}
		else
		{
			float scalewidth = 1.0f / scaleheight;
			
			Rect rect = _c.rect;
			rect.width = scalewidth;
			rect.height = 1.0f;
			rect.x = (1.0f - scalewidth) / 2.0f;
			rect.y = 0;
			_c.rect = rect;
		}
		//END_____________________________________________________________
	}
	
	void Update () {
		if (target) {
			
			// Following pauses while the target is below playerMaxY or after setNoFollow, but
			// shaking still runs.
			if (!(target.position.y < playerMaxY) && _followCam) {
				if (followY)
					_moveYAxis = Mathf.Abs(target.position.y - _yPositionToFollow) >= 6.5f ? true : false;
				
				float extraY = extraYValue;
				// The offset scales with Time.timeScale: at 0.5 it is halved, and at 0 it
				// vanishes.
				if (extraYValue != 0)
					extraY = extraYValue * Time.timeScale;
				
				if (followY)
					_yPos = _moveYAxis == true ? 
							Mathf.SmoothDamp(transform.position.y, target.position.y + (extraY), ref velocity.y, dampTimeY) : 
							Mathf.SmoothDamp(transform.position.y, _yPositionToFollow + (extraY), ref velocity.y, dampTimeY);
						
				_xPos = Mathf.SmoothDamp(transform.position.x, target.position.x + 2f, ref velocity.x, dampTime);
				
				// A bound of 0 switches that clamp off; for example, startPosition -10 keeps x at
				// -10 or above.
				if (startPosition != 0)
					_xPos = _xPos <= startPosition ? startPosition : _xPos;
				
				if (endPostion != 0)
					_xPos = _xPos >= endPostion ? endPostion : _xPos;
					
				transform.position = new Vector3(_xPos, followY == true ? _yPos : transform.position.y, transform.position.z);
				
				updateYPosToFollow();
			}
		}
	
		DoShakeOnCamera();
	}
	
	public void setNoFollow()
	{
		_followCam = false;	
	}
	
	public void setFollow()
	{
		_followCam = true;	
	}
	
	void updateYPosToFollow()
	{
		if (target.position.y != _yPositionToFollow)
		{
			if (Mathf.Abs(target.position.y - _yPositionToFollow) >= 4f)
			{
				_yPositionToFollow = target.position.y;
			}
		}
	}
	
	/////////////////////////////////////////
	//EarthquakeEffects
	private bool Shaking = false;
	private float ShakeDecay;
	[HideInInspector]
	public float ShakeIntensity;
	private Vector3 originPos;
	
	/// <summary>
	/// Intensity 0.2 falls by 0.01 per frame, so the shake lasts about 20 frames.
	/// </summary>
	public void DoShake () {
		originPos = transform.position;
		ShakeIntensity = 0.2f;
		ShakeDecay = 0.01f;
		Shaking = true;
	}
	
	public void DoShakeBig () {
		originPos = transform.position;
		// Same decay from 0.5, about 50 frames.
		ShakeIntensity = 0.5f;
		ShakeDecay = 0.01f;
		Shaking = true;
	}
	
	public void DoShakeOnCamera()
	{
		if (ShakeIntensity < 0)
			ShakeIntensity = 0;
		
		if(ShakeIntensity > 0){
			Vector3 tempPos = Random.insideUnitSphere;
			tempPos.z = 0;
			
			// Without following, offsets are taken from the position saved when the shake began;
			// with following, they are added on top of that frame's follow step.
			if (!_followCam)
				transform.position = originPos + tempPos * ShakeIntensity;
			else
				transform.position = transform.position + tempPos * ShakeIntensity;
			
			ShakeIntensity -= ShakeDecay;
			
			// Without followY, Y is reset to the starting camera height, so the shake shows only
			// in X.
			if (!followY)
				transform.position = new Vector3(transform.position.x, _defaultCameraPos.y, transform.position.z);
		}
		else if(Shaking){
			Shaking = false;
			
			if (!followY)
				transform.position = new Vector3(transform.position.x, _defaultCameraPos.y, transform.position.z);
		}
	}
}
