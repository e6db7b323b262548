/*
 * Rocks a transform about the z axis between minRot and maxRot at speed degrees per second,
 * reversing direction each time the angle passes a limit. isDecreasing holds the current
 * direction.
 */
using UnityEngine;

public class WiggleRotate : MonoBehaviour {

	public Transform myTrans;
	public float minRot;
	public float maxRot;
	public float speed;
	private float currRot;

	public bool isDecreasing;

	void Update () {
		if(isDecreasing)
		{
			currRot -= Time.deltaTime * speed;
			myTrans.rotation = Quaternion.Euler(0f,0f,currRot);
			// The rotation is clamped to the limit, but currRot keeps the overshoot, so the next
			// frame resumes from just past the limit.
			if(currRot < minRot)
			{
				myTrans.rotation = Quaternion.Euler(0f,0f,minRot);
				isDecreasing = false;
			}
		}
		else
		{
			currRot += Time.deltaTime * speed;
			myTrans.rotation = Quaternion.Euler(0f,0f,currRot);
			if(currRot > maxRot)
			{
				myTrans.rotation = Quaternion.Euler(0f,0f,maxRot);
				isDecreasing = true;
			}
		}
	}
}
