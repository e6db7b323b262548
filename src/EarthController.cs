/*
 * Spins myTrans about z at 4.25 degrees per second, wrapping past 360.
 */
using UnityEngine;
using MovementEffects;

public class EarthController : MonoBehaviour {

	public Transform myTrans;
	float ang = 0;
	void Update(){
		ang += 4.25f * Time.deltaTime;
		if (ang > 360) {
			ang -= 360;
		}
		myTrans.rotation = Quaternion.Euler (0, 0, ang);
	}
}
