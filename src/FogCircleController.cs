/*
 * Rotates myTrans about z at increment degrees per second, resetting the angle past 360.
 */
using UnityEngine;
using MovementEffects;
public class FogCircleController : MonoBehaviour {
	float currAng;
	public Transform myTrans;
	public float increment = 30;
	// Update is called once per frame
	void Update () {
		currAng += increment * Time.deltaTime;
		if (currAng > 360) {
			currAng = 0;
		}
		myTrans.localRotation = Quaternion.Euler (0, 0, currAng);
	}
}
