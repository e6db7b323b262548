/*
 * Animates two bodies with endless coroutines. selfCo (tag "5") eases myTrans toward myPos2 and
 * then back to myPos1, each leg ending once squared distance is under 0.001. purpleCo (tag "6")
 * swings purplePlanet between x 1.9 and −1.9 along a shallow curve. On that leg it grows and tints
 * toward purpleColor1 near the center, then returns small in purpleColor2. Negating the sprite's
 * sorting order and switching the trail's order at each leg changes their draw order for that leg.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MovementEffects;

public class GameCenterPlanetsController : MonoBehaviour {
	public Transform myTrans;
	public Transform purplePlanet;
	public SpriteRenderer purpleSprite;

	public Color purpleColor1;
	public Color purpleColor2;

	public Vector3 myPos1 = new Vector3 (2.3f, -5.2f, 0f);
	public Vector3 myPos2 = new Vector3 (2.3f, -4.6f, 0f);
	float yellowAng;
	Vector3 purplePos1 = new Vector3 (1.9f, 0, 0);
	Vector3 purplePos2 = new Vector3 (-1.9f, 0, 0);

	Vector3 yellowOffset;
	Vector3 minScale = 0.22f*Vector3.one;
	Vector3 maxScale = 0.28f*Vector3.one;

	float yellowSpeed = 0.3f;
	float yellowRadius = 0.9f;

	public TrailRenderer myTrail;

	void Start () {
		StartMoving ();

		Timing.RunCoroutine (purpleCo (),"6");
	}

	public void StopMoving(){
		Timing.KillCoroutines ("5");
	}
	public void StartMoving(){
		Timing.KillCoroutines ("5");
		Timing.RunCoroutine (selfCo (),"5");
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
	IEnumerator<float> purpleCo(){
		Vector3 curVal = purplePlanet.localPosition;
		while (true) {
			purpleSprite.sortingOrder *= -1;
			myTrail.sortingOrder = 4;
			while (true) {
				// Each frame covers a frame-rate-dependent fraction of the remaining distance. y
				// comes from |x|: −0.5 at the center and about −0.025 at x 1.9.
				curVal = Vector3.Slerp (curVal, purplePos2, Time.deltaTime * 2.0f);
				curVal.y = -0.5f + Mathf.Abs (curVal.x) * (1f / 4);
				purplePlanet.localPosition = curVal;
				// y is cleared so the next Slerp and the scale and colour factors work on x alone.
				curVal.y = 0;
				// (2−|x|)/2 is 1 at the center, giving maxScale and purpleColor1, and 0.05 at x
				// 1.9.
				purplePlanet.localScale = Vector3.Slerp (minScale, maxScale, (2-Mathf.Abs(curVal.x))/2);
				purpleSprite.color = Color.Lerp (purpleColor2, purpleColor1, (2-Mathf.Abs(curVal.x))/2);

				// Measured on the displayed position, y offset included; the leg ends within about
				// 0.55 units (√0.3).
				if (Mathf.Abs (Vector3.SqrMagnitude (purplePlanet.localPosition - purplePos2)) < 0.3f) {
					break;
				} else {
					yield return 0;
				}
			}
			purpleSprite.sortingOrder *= -1;
			myTrail.sortingOrder = -8;
			while (true) {
				curVal = Vector3.Slerp (curVal, purplePos1, Time.deltaTime * 2.3f);
				// The extra (2−|x|)/2 lifts the return path to y 0.5 at the center, above the
				// outgoing arc.
				curVal.y = -0.5f + Mathf.Abs (curVal.x) * (1f / 4) + (2-Mathf.Abs(curVal.x))/2;
				purplePlanet.localPosition = curVal;
				curVal.y = 0;
				purplePlanet.localScale = minScale ;
				purpleSprite.color = purpleColor2;

				if (Mathf.Abs (Vector3.SqrMagnitude (purplePlanet.localPosition - purplePos1)) < 0.3f) {
					break;
				} else {
					yield return 0;
				}
			}
			yield return 0;
		}
	}
}
