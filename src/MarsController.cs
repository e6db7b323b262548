using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MovementEffects;

/// <summary>
/// Eases a menu planet or option moon between myPos2 and myPos1 while it is moving. Each instance
/// runs under its own tag, so stopping or starting one leaves the others alone.
/// </summary>
public class MarsController : MonoBehaviour {
	public Transform myTrans;

	public Vector3 myPos1;
	public Vector3 myPos2;

	public void StopMoving(){
		Timing.KillCoroutines ("mars" + GetInstanceID ());
	}
	public void StartMoving(){
		Timing.KillCoroutines ("mars" + GetInstanceID ());
		Timing.RunCoroutine (selfCo (), "mars" + GetInstanceID ());
	}
	IEnumerator<float> selfCo(){
		while (true) {
			myTrans.localPosition = Vector3.Slerp (myTrans.localPosition, myPos2, Time.deltaTime);
			if (Mathf.Abs (Vector3.SqrMagnitude (myTrans.localPosition - myPos2)) < 0.001f) {
				myTrans.localPosition = myPos2;
			} else {
				yield return 0;
				continue;
			}
			while (true) {
				myTrans.localPosition = Vector3.Slerp (myTrans.localPosition, myPos1, Time.deltaTime);
				if (Mathf.Abs (Vector3.SqrMagnitude (myTrans.localPosition - myPos1)) < 0.001f) {
					myTrans.localPosition = myPos1;
					break;
				} else {
					yield return 0;
				}
			}
			yield return 0;
		}
	}
}
