/*
 * Shows a floating "X" multiplier label that grows in, then fades and drifts upward before
 * deactivating itself. GetReady resets the text, colour, scale and flags, then starts PopUp, which
 * runs a grow phase and then a fade phase from these fields.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MovementEffects;

public class ScorePopUpAnimation : MonoBehaviour {

	private float currScale;
	public float scaleRate;
	public Transform myTrans;
	private bool isScaling = true;

	private float currAlpha = 1;
	private Color transparent = new Color(.98f,.91f,1,0);
	public float alphaRate;
	public TextMesh myTextMesh;

	public void GetReady(int num){
		myTextMesh.text = "X" + num;
		myTextMesh.color = new Color (.98f,.91f,1f,.9f);
		myTextMesh.transform.localScale = Vector3.zero;
		this.gameObject.SetActive (true);
		isScaling = true;
		currAlpha = 1;
		currScale = 0;
		Timing.RunCoroutine (PopUp ());
	}

	IEnumerator<float> PopUp() {

		while (true) {
			if (isScaling) {
				// Eases scale from currScale toward 1 by the fraction Time.deltaTime * 9 each
				// frame, and snaps to 1 once past 0.99.
				if (myTrans.localScale.x > .99f) {
					myTrans.localScale = Vector3.one;
					isScaling = false;
				} else {


					myTrans.localScale = Vector3.Slerp (new Vector3 (currScale, currScale, 1), Vector3.one, Time.deltaTime * 9);
						currScale = myTrans.localScale.x;
				}
			} else {
				// The fade lowers alpha by alphaRate per second while the label rises one unit per
				// second; with an alphaRate of 2 it lasts about half a second.
				if (currAlpha < 0) {
					myTextMesh.color = transparent;
					break;
				}
				myTextMesh.color = new Color (.98f, .91f, 1, currAlpha*.9f);
				currAlpha = currAlpha - (Time.deltaTime * alphaRate);
				myTrans.position = new Vector3 (myTrans.position.x, myTrans.position.y + Time.deltaTime, 0);
			}
			yield return 0f;
		}
		this.gameObject.SetActive (false);
	}
}
