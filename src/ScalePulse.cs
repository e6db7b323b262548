/*
 * Pulses an object's uniform scale linearly between minScale and maxScale at pulseSpeed per
 * second, reading only the x component.
 */
using UnityEngine;

public class ScalePulse : MonoBehaviour { 

	public float minScale;
	public float maxScale;
	public Transform myTrans;
    float newscale;
    private bool isGoingUp = true;
    public float pulseSpeed = 1;

	void Update () {

        if (isGoingUp) {
            newscale = myTrans.localScale.x + (pulseSpeed * Time.deltaTime);
            myTrans.localScale = Vector3.one * newscale;
        } else {
            newscale = myTrans.localScale.x - (pulseSpeed * Time.deltaTime);
            myTrans.localScale = Vector3.one * newscale;
        }

        // An overshoot is clamped back to the limit and the direction reverses; with speed 1 and
        // limits of 0.8 and 1.2, a full cycle takes 0.8 seconds.
        if (myTrans.localScale.x > maxScale) {
            isGoingUp = false;
            myTrans.localScale = maxScale * Vector3.one;
        } else if (myTrans.localScale.x < minScale) {
            isGoingUp = true;
            myTrans.localScale =  minScale * Vector3.one;
        }
	}
}
