/*
 * Slides a shooting star in from a fixed home position to the horizontal centre, plays smoke
 * particles and counts the score text up to the stored high score, then slides the star off to the
 * right and hides it along with the smoke. ShootStar starts the Shoot coroutine through Timing,
 * and Shoot calls DoExplode on arrival. DoExplode starts increaseScore as a separate coroutine, so
 * the count-up runs while the star keeps moving. Each count step pulses the text's scale up and
 * back down, playing a sound unless audio is muted.
 */
using UnityEngine;
using TMPro;
using MovementEffects;
using System.Collections.Generic;

public class HighScoreShootingStar : MonoBehaviour {
	public GameObject highScoreSmoke;
	public LevelManager levelMan;
	public TextMeshProUGUI scoreText;
	public AudioSource myAudio;
	public Transform myTrans;
	Vector3 vector12 = new Vector3 (1.2f, 1.2f, 1);
	Vector3 vector11 = new Vector3 (1.1f, 1.1f, 1);
	Vector3 vector2f = new Vector3 (2f, 2f, 1);
	Vector3 tempVec = Vector3.zero;
	Vector3 homeVec = new Vector3(-6f, -3f, 0f);

	public void DoExplode () {
		highScoreSmoke.SetActive (true);
		highScoreSmoke.GetComponent<ParticleSystem> ().Play ();
		Timing.RunCoroutine (increaseScore(PlayerPrefsManager.GetHighScore ()));
	}

	public void ShootStar () {
		// readyForAds is only ever set to true here, once the stored high score exceeds 12.
		if (!levelMan.readyForAds && PlayerPrefsManager.GetHighScore () > 12) {
			levelMan.readyForAds = true;
		}
		Timing.RunCoroutine (Shoot ());
	}

	void Disappear () {
		highScoreSmoke.SetActive (false);
		this.gameObject.SetActive (false);
	}

	IEnumerator<float> Shoot () {
		myTrans.localPosition = homeVec;

		while (true) {
			// x moves at a steady 6 units per second, so the trip from x = -6 takes about one
			// second, while y eases toward -0.5.
			tempVec.x = Mathf.MoveTowards (myTrans.localPosition.x, 0, Time.deltaTime * 6);
			tempVec.y = Mathf.Lerp (myTrans.localPosition.y, -0.5f, Time.deltaTime * 3);
			myTrans.localPosition = tempVec;

			// MoveTowards lands exactly on 0, so this check ends the approach.
			if (tempVec.x > -0.01f) {
				break;
			}

			yield return 0f;
		}

		//play the particles of explosion
		DoExplode();
		//start number counting
		yield return Timing.WaitForSeconds (0.1f);

		while (true) {
			// From x = 0 to 12.5 at 6 units per second takes about 2.1 seconds, while y drifts
			// back toward -3.
			tempVec.x = Mathf.MoveTowards (myTrans.localPosition.x, 12.5f, Time.deltaTime * 6);
			tempVec.y = Mathf.MoveTowards (myTrans.localPosition.y, -3f, Time.deltaTime * 2);
			myTrans.localPosition = tempVec;

			if (tempVec.x > 12.49f) {
				break;
			}

			yield return 0f;
		}

		myTrans.localPosition = homeVec;
		Disappear ();
	}

	IEnumerator<float> increaseScore(int num) {
		// scoreText must hold an integer, or int.Parse throws.
		int score = int.Parse (scoreText.text);
		if (num > score) {
			// The loop counts to num - 1 with small pulses, and the last step to num uses the
			// larger pulse below. For example, a score of 5 and num of 8 show 6 and 7 here and 8
			// afterwards.
			for (int i = score; i < num - 1; i++) {
				if (!levelMan.audioIsMuted) {
			myAudio.Play();
					}
				while (true) {
					if (scoreText.rectTransform.localScale.x > 1.18f) {
						scoreText.rectTransform.localScale = vector12;
						break;
					} else {
						scoreText.rectTransform.localScale = Vector3.Slerp (scoreText.rectTransform.localScale, vector12, 35 * Time.deltaTime);
						yield return 0f;
					}
				}

				score += 1;
				scoreText.text = score.ToString ("00");

				while (true) {
					if (i < num) {
						// Snapping to 1.1 leaves the next pulse starting from there.
						if (scoreText.rectTransform.localScale.x < 1.1f) {
							scoreText.rectTransform.localScale = vector11;
							break;
						}
					}
					scoreText.rectTransform.localScale = Vector3.Slerp (scoreText.rectTransform.localScale, Vector3.one, Time.deltaTime * 15);
					yield return 0f;
				}
			}
			score += 1;
			if (!levelMan.audioIsMuted) {
			myAudio.Play();
					}

			while (true) {
				// Slerp only approaches its target, so the scale snaps once it is close.
				if (scoreText.rectTransform.localScale.x > 1.95f) {
					scoreText.rectTransform.localScale = vector2f;
					break;
				} else {
					scoreText.rectTransform.localScale = Vector3.Slerp (scoreText.rectTransform.localScale, vector2f, 35 * Time.deltaTime);
					yield return 0f;
				}
			}

			scoreText.text = score.ToString ("00");

			while (true) {
				if (scoreText.rectTransform.localScale.x < 1.02f) {
					scoreText.rectTransform.localScale = Vector3.one;
					break;
				} else {
					scoreText.rectTransform.localScale = Vector3.Slerp (scoreText.rectTransform.localScale, Vector3.one, Time.deltaTime * 5);
					yield return 0f;
				}
			}
		}
	}
}
