/*
 * Start tweens local position and rotation to targetPos and targetAngles over one second with
 * linear easing. When the tweens finish, SmoothFollow is turned on and IsAnimDone reports true.
 */
using UnityEngine;

public class CameraMove : MonoBehaviour {
	public Vector3 targetPos;
	public Vector3 targetAngles;
	private bool isAnimDone;
	
	void Start () {
		isAnimDone = false;
		
		iTween.MoveTo(gameObject,iTween.Hash("time",1f,"islocal",true,"x",targetPos.x,"y",targetPos.y,"z",targetPos.z,"easetype",iTween.EaseType.linear,
		                                     "onCompleteTarget",gameObject,"onComplete","MovementComplete"));
		iTween.RotateTo(gameObject,iTween.Hash("time",1f,"islocal",true,"x",targetAngles.x,"y",targetAngles.y,"z",targetAngles.z,"easetype",iTween.EaseType.linear,
		                                     "onCompleteTarget",gameObject,"onComplete","MovementComplete"));
	}
	
	/// <summary>
	/// Both tweens name this callback, so it may run twice without harm. It needs a SmoothFollow on
	/// the same object.
	/// </summary>
	void MovementComplete() {
		isAnimDone = true;
		gameObject.GetComponent<SmoothFollow>().enabled = true;
	}
	
	public bool IsAnimDone {
		get { return isAnimDone; }
	}
}
