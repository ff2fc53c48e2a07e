/*
 * Makes the main camera follow the player. At first it eases from where it was placed to targetPos
 * and targetRotation, then records its offset from the target and tells the player the intro
 * finished. From then on, in the back or top view, a mouse drag or one-finger drag orbits it
 * around the target while the joystick is idle, and it eases back to the recorded offset on
 * release. SwitchCamera moves between the back and top views through a Rotating state.
 */
using UnityEngine;

public class KTCamera : MonoBehaviour
{
	public Transform target;
	
	public float speed;
	public bool changeZPos;
	public Vector3 targetPos;
	public Vector3 targetRotation;
	
	public Vector3 topTargetPos;
	public Vector3 topTargetRotation;

	public Transform targetTransform;

	/// <summary>
	/// Camera-minus-target local offsets, recorded by SetUpDiffs each time a view settles;
	/// RevertCamera eases back to the target plus these.
	/// </summary>
	private Vector3 posDiff=Vector3.zero;
	private Vector3 angleDiff=Vector3.zero;

	/// <summary>
	/// Set by each orbit and cleared once the camera is within 0.05 units of its resting offset.
	/// </summary>
	private bool shouldRevert;
	[HideInInspector]
	public bool startingRotation;
	
	private Vector3 rPosDiff=Vector3.zero;
	private Vector3 rAngleDiff=Vector3.zero;
	private float minYPos;
	private float maxYPos;
	private bool isIndependent;
	
	private bool shouldChangeZPos;
	
	private bool rotateEndCamera;
	
	/// <summary>
	/// targetState holds the view being moved toward while state is kCameraRotating.
	/// </summary>
	private Constants.CameraState state;
	private Constants.CameraState targetState;

	private Transform ragdoll;
	private Transform myTransform;
	
	private void Start ()
	{
		state=Constants.CameraState.kCameraStarting;
		startingRotation = true;
		myTransform = transform;	
		SetUpDiffs ();
		SetMinMaxPositions ();
		
	}
	
	private void SetUpDiffs ()
	{
		posDiff = new Vector3 (myTransform.localPosition.x - target.localPosition.x, myTransform.localPosition.y - target.localPosition.y, myTransform.localPosition.z - target.localPosition.z);
		
		// Euler angles run from 0 to 360, so a difference such as 350 - 10 = 340 reaches
		// Quaternion.Euler as the same turn as -20.
		angleDiff = new Vector3 (myTransform.localEulerAngles.x - target.localEulerAngles.x, myTransform.localEulerAngles.y - target.localEulerAngles.y, myTransform.localEulerAngles.z - target.localEulerAngles.z);
	}
	
	private void LateUpdate ()
	{				
		if (target == null)
			return;		
		bool yesRotate=GetToRotate ();
		if (!yesRotate) {
			if(state==Constants.CameraState.kCameraBack||state==Constants.CameraState.kCameraTop)
			{
				CheckForLiveRotation();
			}
		}		
		if(state==Constants.CameraState.kCameraRotating)
		{
			ChangeCameraAngles();
		}
	}
	
	
	#region ROTATIONS
	/// <summary>
	/// Every branch leaves yesRotate false, so LateUpdate always runs the live-rotation check,
	/// which itself returns while startingRotation is set.
	/// </summary>
	private bool GetToRotate ()
	{
		bool yesRotate = false;		
		if (startingRotation) {
			// Each frame covers Time.deltaTime of the remaining distance, about 1.7 percent at 60
			// fps, so the approach slows near the end. Rotation begins within 25 units and snaps
			// to the target below 0.5.
			myTransform.localPosition = Vector3.Lerp (myTransform.localPosition, targetPos, Time.deltaTime * 1f);		
			float distanceVal = Vector3.Distance (targetPos, myTransform.localPosition);
			if (distanceVal <= 25) {
				myTransform.localRotation = Quaternion.Lerp (myTransform.localRotation, Quaternion.Euler (targetRotation), Time.deltaTime * 1f);
				if (distanceVal < 0.5f) {
					myTransform.localEulerAngles = targetRotation;
					myTransform.localPosition = targetPos;
					yesRotate = false;
					startingRotation = false;
					SetUpDiffs ();
					SetMinMaxPositions ();
					GameController.SharedController ().player.CameraRotationComplete ();
					state=Constants.CameraState.kCameraBack;
				} else {
					yesRotate = false;
				}
				
			} else {
				yesRotate = false;
			}		
		} 
		return yesRotate;
	}
	
	private void CheckForPreDefinedRotation ()
	{
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
			myTransform.RotateAround (target.position, Vector3.down, 2.5f);
		} else {
			myTransform.RotateAround (target.position, Vector3.down, 1f);
		}		
	}
	#endregion
	
	private void CheckForLiveRotation ()
	{
		if (startingRotation) {
			return;
		}
		// Desktop orbits while the left mouse button is held; mobile needs exactly one moving
		// touch, and both wait until the joystick is released.
		if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer) {
			if (Input.GetMouseButton (0) && GameController.SharedController ().UsingControls == false) {
				float horizontalMovingVal = Input.GetAxis ("Mouse X");
				RotateCamera (horizontalMovingVal, false);
			} else if (posDiff != Vector3.zero && GameController.SharedController ().UsingControls == false && shouldRevert) {
				RevertCamera ();
			}
		} else {
			if (GameController.SharedController ().UsingControls == false && Input.touchCount == 1) {
				Touch touch = Input.GetTouch (0);
				if (touch.phase == TouchPhase.Moved) {
					// The negated, scaled drag paired with a downward axis turns the same way as a
					// mouse drag about the up axis; a 20-pixel drag gives -2 before speed is
					// applied.
					RotateCamera (-touch.deltaPosition.x * 0.1f, true);
				}
			} else if (posDiff != Vector3.zero && GameController.SharedController ().UsingControls == false && shouldRevert) {
				RevertCamera ();
			}
		}		
	}
	
	private void CheckForRagdollMovement ()
	{
		if (isIndependent) {
			Vector3 rPos = new Vector3 (ragdoll.position.x + rPosDiff.x, ragdoll.position.y + rPosDiff.y, ragdoll.position.z + rPosDiff.z);

			Vector3 rAng = new Vector3 (ragdoll.eulerAngles.x + rAngleDiff.x, ragdoll.eulerAngles.y + rAngleDiff.y, ragdoll.eulerAngles.z + rAngleDiff.z);

			myTransform.position = rPos;

			myTransform.LookAt (ragdoll.position);
		}
	}

	private void DeAttachCamera ()
	{
		// Moves the camera beside the player under the player's parent, switches the target to its
		// parent, and records offsets from that new target.
		myTransform.parent = GameController.SharedController ().player.transform.parent;
		target = target.parent;
		SetUpDiffs ();
	}
		
	private void RotateCamera (float val, bool touch)
	{
		// Orbiting works only in the Started state, so pausing or game over freezes the view.
		if (!GameController.SharedController ().CanInteract || !GameController.SharedController().HasGameStarted) {
			return;
		}
		if (shouldRevert == false) {
			SetMinMaxPositions ();
		}
		Vector3 axle=Vector3.zero;
		Vector3 axleTarget=target.position;
		if (touch) {
			axle = Vector3.down;
		} else {
			axle = Vector3.up;
		}
		// With changeZPos set, the orbit pivots on targetTransform instead of the target.
		if (changeZPos) {
			axleTarget=targetTransform.position;
		}
		myTransform.RotateAround (axleTarget, axle, val * speed);
		shouldRevert = true;
	}
	
	private void RevertCamera ()
	{
		// Keeps the current height and eases x, z and rotation toward the resting offset at three
		// times Time.deltaTime per frame.
		Vector3 posVal = new Vector3 (target.localPosition.x + posDiff.x, transform.localPosition.y, target.localPosition.z + posDiff.z);
		transform.localPosition = Vector3.Lerp (transform.localPosition, posVal, Time.deltaTime * 3);
		Vector3 angVal = new Vector3 (target.localEulerAngles.x + angleDiff.x, target.localEulerAngles.y + angleDiff.y, target.localEulerAngles.z + angleDiff.z);
		myTransform.localRotation = Quaternion.Slerp (myTransform.localRotation, Quaternion.Euler (angVal), Time.deltaTime * 3);		
		float distanceVal = Vector3.Distance (myTransform.localPosition, posVal);
		if (distanceVal < 0.05f) {
			shouldRevert = false;
		}
	}
	
	private void SetMinMaxPositions ()
	{
		// Records a band from 0.9 below to 0.6 above the current height.
		minYPos = myTransform.localPosition.y - 0.9f;
		maxYPos = myTransform.localPosition.y + 0.6f;
	}
	
	private void ChangeCameraAngles ()
	{
		Vector3 viewPos = Vector3.zero;
		Vector3 viewAngles = Vector3.zero;
		if ( targetState== Constants.CameraState.kCameraBack) {
			viewPos = targetPos;
			viewAngles = targetRotation;
		} else if (targetState == Constants.CameraState.kCameraTop) {
			viewPos = topTargetPos;
			viewAngles = topTargetRotation;
		}
		// Eases toward the back or top preset five times faster than the intro; within 0.5 units
		// it snaps, adopts targetState and records new offsets.
		myTransform.localPosition = Vector3.Lerp (myTransform.localPosition, viewPos, Time.deltaTime * 5f);
		myTransform.localRotation = Quaternion.Lerp (myTransform.localRotation, Quaternion.Euler (viewAngles), Time.deltaTime * 5f);		
		float distanceVal = Vector3.Distance (myTransform.localPosition, viewPos);
		print ("distance= " + distanceVal);
		if (distanceVal <= 0.5f) {
			state=targetState;
			myTransform.localPosition = viewPos;
			myTransform.localEulerAngles = viewAngles;
			SetUpDiffs ();
			SetMinMaxPositions ();
		}
	}
	
	public void SwitchCamera ()
	{
		// Calls made while the camera is starting or already rotating are ignored.
		if (state == Constants.CameraState.kCameraBack) {
			state=Constants.CameraState.kCameraRotating;
			targetState=Constants.CameraState.kCameraTop;
		} else if (state == Constants.CameraState.kCameraTop) {
			state=Constants.CameraState.kCameraRotating;
			targetState=Constants.CameraState.kCameraBack;
		}
	}
	
	public void SetupForRagdoll (Transform trg)
	{
		ragdoll = trg;
		// Unlike SetUpDiffs, these offsets are in world space.
		rPosDiff = new Vector3 (transform.position.x - trg.position.x, transform.position.y - trg.position.y, transform.position.z - trg.position.z);
		rAngleDiff = new Vector3 (transform.eulerAngles.x - trg.eulerAngles.x, transform.eulerAngles.y - trg.eulerAngles.y, transform.eulerAngles.z - trg.eulerAngles.z);
		isIndependent = true;
	}
	
	public void RotateEndCamera ()
	{
		rotateEndCamera = true;
	}
}
