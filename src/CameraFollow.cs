/*
 * Moves and turns the camera every frame toward one of three targets. In menu mode it goes to a
 * stored menu position. In third-person view it goes to an anchor chosen by CurCameraMode.
 * Otherwise it goes to the first-person anchor. Other code picks the target through
 * SetThirdPersonView, SetFirstPersonView and SetMenuMode, and reaches the component through the
 * static Instance set in Awake.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour 
{
	public static CameraFollow Instance;

	Vector3 _CameraMenuPosition;
	public  Vector3 CameraMenuPosition
	{
		get
		{
			return _CameraMenuPosition;
		}
		set
		{
			_CameraMenuPosition = value;
		}
	}

	public Transform CameraPlaneForwardPosition;
	public Transform CameraPlaneReversePosition;
	public Transform CameraPlaneFirstPersonPosition;
	public Transform CameraLookAt;
	bool isThirdPerson;
	
	public bool PositionLerp = true;
	public float PositionLerpSpeed = 5.0f;
	public bool AngleLerp = true;
	public float LerpSpeedX = 5.0f;
	public float LerpSpeedY = 3.0f;
	public float LerpSpeedZ = 5.0f;

	public int CurCameraMode = 0;
	
	bool isMenuMode = true;
	Camera MainCamera;

	void Awake()
	{
		Instance = this;	
		MainCamera = GetComponent<Camera>();	
		// Wherever the camera starts becomes the menu position it returns to whenever menu mode is
		// on.
		CameraMenuPosition = transform.position;
	}

	void Update ()
	{
		// Once the bike has crashed during third-person play, the camera stops moving and turning
		// and stays where it is.
		if (!isMenuMode && isThirdPerson && Motorcycle_Controller.Instance.crashed) {
			return;
		}
		Vector3 TargetCamPosit = Vector3.zero;
		if(isThirdPerson && !isMenuMode)
		{
			if(Motorcycle_Controller.Instance!=null)
			{
				// Modes 1 and 2 switch PositionLerp off so the camera snaps to its anchor, while
				// mode 0 and any other value switch it back on; the flag therefore also governs
				// every later frame.
				switch(CurCameraMode)
				{
				case 1:
					// FPS mode
					TargetCamPosit = CameraPlaneFirstPersonPosition.position;
					PositionLerp = false;
					break;
				case 2:
					// Flipped Mode
					TargetCamPosit = CameraPlaneReversePosition.position;
					PositionLerp = false;
					break;
				case 0:
				default:
					// Normal Mode
					TargetCamPosit = CameraPlaneForwardPosition.position;
					PositionLerp = true;
					break;
				}
			}
		}
		
		Vector3 desiredPosition = isMenuMode ? CameraMenuPosition : (isThirdPerson ? TargetCamPosit : CameraPlaneFirstPersonPosition.position);
		// At the default speed of 5 and 60 fps, each frame closes about 5/60, or 8%, of the
		// remaining gap, so the camera eases in.
		transform.position = PositionLerp ? Vector3.Lerp(transform.position, desiredPosition, PositionLerpSpeed * Time.deltaTime) : desiredPosition;

		if(isThirdPerson && CameraLookAt != null)
		{
			Vector3 dirFoward = CameraLookAt.position - transform.position;
			// Modes above 0 copy the bike body's rotation and mode 0 aims at CameraLookAt; only
			// pitch is smoothed, while yaw and roll apply at once.
			Vector3 rot = CurCameraMode > 0 ? Motorcycle_Controller.Instance.body.transform.rotation.eulerAngles : Quaternion.LookRotation(dirFoward).eulerAngles;

			transform.rotation = Quaternion.Euler(  Mathf.LerpAngle(transform.rotation.eulerAngles.x, rot.x, LerpSpeedX * Time.deltaTime),  rot.y,  rot.z);
		}
		else if(isMenuMode)
		{
			transform.rotation = Quaternion.Euler(Vector3.zero);
		}
	}

	public void SetThirdPersonView(Transform CamLookView)
	{
		CameraLookAt = CamLookView;
		isThirdPerson = true;
	}

	public void SetFirstPersonView()
	{
		CameraLookAt = null;
		isThirdPerson = false;
	}

	public void SetMenuMode(bool state)
	{
		// Entering menu mode also drops the look target and third-person flag, but leaving it
		// keeps whatever view was set before.
		if(state)
			SetFirstPersonView();

		isMenuMode = state;
	}
}
