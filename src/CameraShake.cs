/*
 * Moves the camera's local position in short kicks and random jitter, using MEC Timing coroutines.
 * Every shake runs under the tag "d", so starting one kills any other and first resets the
 * transform. `isRunning` marks the decaying random shake from Shake. `isColliding` marks a
 * directional kick from ShakeLeft, ShakeRight or ShakeUp; while it is set, ShakeDir ignores new
 * requests. StopAll kills the "d" coroutines, clears both flags and resets rotation. Each
 * coroutine does nothing unless `ball.hasStarted` is true.
 */
using UnityEngine;
using System.Collections.Generic;
using MovementEffects;

public class CameraShake : MonoBehaviour {
	#region Public Variables
	public bool debugMode;
	public Ball ball;
	public float shakeAmount;
	public float shakeDuration;
	public Transform myTrans;
	public bool smooth = true;
	public float smoothAmount = 5f;
	public LevelManager levelMan;
	#endregion
	#region Private Variables
	private float shakePercentage;
	private float startAmount;
	private float startDuration;
	/// <summary>
	/// Position that the transform is put back to before each new shake starts. It is never changed
	/// from zero here.
	/// </summary>
	private Vector3 mainPos = Vector3.zero;
	private bool isRunning;
	private bool isColliding;
	#endregion
	/// <summary>
	/// Because the coroutine is killed instead of finishing, both flags must be cleared here, or
	/// later shakes would stay blocked.
	/// </summary>
	public void StopAll () {
		this.isRunning = false;
		this.isColliding = false;
		Timing.KillCoroutines ("d");
		myTrans.localRotation = Quaternion.identity;
	}
	/// <summary>
	/// Captures the current amount and duration as start values. A new Shake starts only when none
	/// is running, so a call during a shake just updates these values.
	/// </summary>
	private void ShakeCamera () {
		startAmount = shakeAmount;
		startDuration = shakeDuration;
		if (!isRunning) {
			Timing.KillCoroutines ("d");
			isColliding = false;
			myTrans.position = mainPos;
			myTrans.rotation = Quaternion.identity;
			Timing.RunCoroutine (Shake (), "d");
		}
	}
	/// <summary>
	/// Shakes the camera in a direction.
	/// </summary>
	/// <param name="dir">Direction.</param>
	/// <param name="vel">Velocity.</param>
	public void ShakeDir (Vector2 dir, float vel) {
		// Each branch kills the current coroutine and resets the transform before starting its
		// kick. Nothing happens while an earlier kick still has `isColliding` set.
		this.shakeDuration = 0.5f;
		if (dir.Equals (Vector2.left) && !this.isColliding) {
			Timing.KillCoroutines ("d");
			this.isRunning = false;
			myTrans.position = mainPos;
			myTrans.rotation = Quaternion.identity;
			Timing.RunCoroutine (ShakeLeft (vel / 2.0f), "d");
		} else if (dir.Equals (Vector2.right) && !this.isColliding) {
			Timing.KillCoroutines ("d");
			this.isRunning = false;
			myTrans.position = mainPos;
			myTrans.rotation = Quaternion.identity;
			Timing.RunCoroutine (ShakeRight(vel / 2.0f), "d");
		} else if (!this.isColliding) { //going up
			Timing.KillCoroutines ("d");
			this.isRunning = false;
			myTrans.position = mainPos;
			myTrans.rotation = Quaternion.identity;
			// Above a score of 50, the upward kick divides velocity by 2.5 instead of 1.75, giving
			// a smaller kick.
			if (this.levelMan.paddle.GetScore () > 50)
				Timing.RunCoroutine (ShakeUp (vel / 2.5f), "d");
			else
				Timing.RunCoroutine (ShakeUp (vel / 1.75f), "d");
		}
	}
	/// <summary>
	/// Shakes the camera with specified amount and duration.
	/// Generalized.
	/// </summary>
	/// <param name="amount">Amount.</param>
	/// <param name="duration">Duration.</param>
	public void ShakeCamera (float amount, float duration) {
		// The `amount` argument is not stored. Shake sets its own amount when it starts.
		shakeDuration = duration;
		startDuration = shakeDuration;
		if (!isRunning) {
			Timing.KillCoroutines ("d");
			isColliding = false;
			myTrans.position = mainPos;
			myTrans.rotation = Quaternion.identity;
			Timing.RunCoroutine (Shake (), "d");
		}
	}
	/// <summary>
	/// Starts at amount 3 and duration 0.1. Each frame the duration decays by a factor of (1 -
	/// deltaTime), and the amount scales by duration / startDuration. At 60 fps, dropping from 0.1
	/// to below 0.01 takes about 137 frames (roughly 2.3 s). After that, the camera eases back to
	/// zero.
	/// </summary>
	IEnumerator<float> Shake () {
		this.shakeAmount = 3;
		this.startAmount = this.shakeAmount;
		this.shakeDuration = 0.1f;
		// If the ball has not started, the coroutine ends at once and `isRunning` stays false.
		if (this.ball.hasStarted) {
			isRunning = true;
			while (true) {
				Vector3 currentPos = myTrans.localPosition;
				if (shakeDuration < 0.01f) {
					myTrans.localPosition = Vector3.Lerp(currentPos, Vector3.zero, Time.deltaTime*0.5f);
					if (Mathf.Abs (Vector3.SqrMagnitude (currentPos)) < 0.0001f) {
						myTrans.localPosition = Vector3.zero;
						break;
					}
				} else {
					// The offset uses the amount from before this frame's decay is applied.
					Vector3 offset = Random.insideUnitCircle * shakeAmount;
					shakePercentage = shakeDuration/startDuration;
					shakeAmount = startAmount * shakePercentage;
					shakeDuration = Mathf.Lerp(shakeDuration, 0f, Time.deltaTime);
					if(smooth){
						myTrans.localPosition = Vector3.Lerp(currentPos, offset, Time.deltaTime*smoothAmount);
					}else{
						myTrans.localPosition = offset;
					}
				}
				yield return 0.0f;
			}
			myTrans.localPosition = Vector3.zero;
			isRunning = false;
		}
	}
	/// <summary>
	/// Makes three overshooting moves on x, then returns to zero. For vel 20, ShakeDir passes 10,
	/// halved here to 5, giving targets -0.2, 0.13, -0.09 and then 0. The first target is capped at
	/// -0.5, which is reached once vel is 50 or more.
	/// </summary>
	IEnumerator<float> ShakeRight (float mult) {
		mult *= 0.5f;
		if (ball.hasStarted) {
			this.isColliding = true;
			Vector3 rightPos1 = new Vector3 (Mathf.Clamp (-0.04f * mult, -0.5f, 0), 0, 0);
			Vector3 leftPos1 = new Vector3 (-rightPos1.x * 0.65f, 0, 0);
			Vector3 rightPos2 = new Vector3 (rightPos1.x * 0.45f, 0, 0);
			Vector3 currentPos;
			while (true) {
				currentPos = myTrans.localPosition;
				// Each leg eases toward its target with a factor of deltaTime × 12, 11, 10 and
				// then 8. It snaps once within about 0.0316 units (squared distance 0.001).
				if (Mathf.Abs (Vector3.SqrMagnitude (myTrans.localPosition - rightPos1)) > 0.001f) {
					myTrans.localPosition = Vector3.Lerp (currentPos, rightPos1, Time.deltaTime * 12);
					yield return 0.0f;
				} else {
					myTrans.localPosition = rightPos1;
					break;
				}
			}
			while (true) {
				currentPos = myTrans.localPosition;
				if (Mathf.Abs (Vector3.SqrMagnitude (myTrans.localPosition - leftPos1)) > 0.001f) {
					myTrans.localPosition = Vector3.Lerp (currentPos, leftPos1, Time.deltaTime * 11);
					yield return 0.0f;
				} else {
					myTrans.localPosition = leftPos1;
					break;
				}
			}
			while (true) {
				currentPos = myTrans.localPosition;
				if (Mathf.Abs (Vector3.SqrMagnitude (myTrans.localPosition - rightPos2)) > 0.001f) {
					myTrans.localPosition = Vector3.Lerp (currentPos, rightPos2, Time.deltaTime * 10);
					yield return 0.0f;
				} else {
					myTrans.localPosition = rightPos2;
					break;
				}
			}
			while (true) {
				currentPos = myTrans.localPosition;
				if (Mathf.Abs (Vector3.SqrMagnitude (myTrans.localPosition - Vector3.zero)) > 0.001f) {
					myTrans.localPosition = Vector3.Lerp (currentPos, Vector3.zero, Time.deltaTime * 8);
					yield return 0.0f;
				} else {
					myTrans.localPosition = Vector3.zero;
					this.isColliding = false;
					yield break;
				}
			}
		}
	}
	/// <summary>
	/// Mirrors ShakeRight, so the first target is positive x, capped at 0.5.
	/// </summary>
	IEnumerator<float> ShakeLeft (float mult) {
		mult *= 0.5f;
		if (ball.hasStarted) {
			this.isColliding = true;
			Vector3 leftPos1 = new Vector3 (Mathf.Clamp (0.04f * mult, 0, 0.5f), 0, 0);
			Vector3 rightPos1 = new Vector3 (-leftPos1.x * 0.65f, 0, 0);
			Vector3 leftPos2 = new Vector3 (leftPos1.x * 0.45f, 0, 0);
			Vector3 currentPos;
			while (true) {
				currentPos = myTrans.localPosition;
				if (Mathf.Abs (Vector3.SqrMagnitude (myTrans.localPosition - leftPos1)) > 0.001f) {
					myTrans.localPosition = Vector3.Lerp (currentPos, leftPos1, Time.deltaTime * 12);
					yield return 0.0f;
				} else {
					myTrans.localPosition = leftPos1;
					break;
				}
			}
			while (true) {
				currentPos = myTrans.localPosition;
				if (Mathf.Abs (Vector3.SqrMagnitude (myTrans.localPosition - rightPos1)) > 0.001f) {
					myTrans.localPosition = Vector3.Lerp (currentPos, rightPos1, Time.deltaTime * 11);
					yield return 0.0f;
				} else {
					myTrans.localPosition = rightPos1;
					break;
				}
			}
			while (true) {
				currentPos = myTrans.localPosition;
				if (Mathf.Abs (Vector3.SqrMagnitude (myTrans.localPosition - leftPos2)) > 0.001f) {
					myTrans.localPosition = Vector3.Lerp (currentPos, leftPos2, Time.deltaTime * 10);
					yield return 0.0f;
				} else {
					myTrans.localPosition = leftPos2;
					break;
				}
			}
			while (true) {
				currentPos = myTrans.localPosition;
				if (Mathf.Abs (Vector3.SqrMagnitude (myTrans.localPosition - Vector3.zero)) > 0.001f) {
					myTrans.localPosition = Vector3.Lerp (currentPos, Vector3.zero, Time.deltaTime * 8);
					yield return 0.0f;
				} else {
					myTrans.localPosition = Vector3.zero;
					this.isColliding = false;
					yield break;
				}
			}
		}
	}
	/// <summary>
	/// For vel 35 and a score of 50 or less, ShakeDir passes 20, scaled here to 8, giving y targets
	/// -0.32, 0.16, -0.128 and then 0. The first target is capped at -0.4.
	/// </summary>
	IEnumerator<float> ShakeUp (float mult) {
		mult *= 0.4f;
		if (ball.hasStarted) {
			this.isColliding = true;
			Vector3 upPos1 = new Vector3 (0, Mathf.Clamp (-0.04f * mult, -0.4f, 0), 0);
			Vector3 downPos1 = new Vector3 (0, -upPos1.y * 0.5f, 0);
			Vector3 upPos2 = new Vector3 (0, upPos1.y * 0.4f, 0);
			Vector3 currentPos;
			while (true) {
				currentPos = myTrans.localPosition;
				if (Mathf.Abs (Vector3.SqrMagnitude (myTrans.localPosition - upPos1)) > 0.001f) {
					myTrans.localPosition = Vector3.Lerp (currentPos, upPos1, Time.deltaTime * 12);
					yield return 0.0f;
				} else {
					myTrans.localPosition = upPos1;
					break;
				}
			}
			while (true) {
				currentPos = myTrans.localPosition;
				if (Mathf.Abs (Vector3.SqrMagnitude (myTrans.localPosition - downPos1)) > 0.001f) {
					myTrans.localPosition = Vector3.Lerp (currentPos, downPos1, Time.deltaTime * 11);
					yield return 0.0f;
				} else {
					myTrans.localPosition = downPos1;
					break;
				}
			}
			while (true) {
				currentPos = myTrans.localPosition;
				if (Mathf.Abs (Vector3.SqrMagnitude (myTrans.localPosition - upPos2)) > 0.001f) {
					myTrans.localPosition = Vector3.Lerp (currentPos, upPos2, Time.deltaTime * 10);
					yield return 0.0f;
				} else {
					myTrans.localPosition = upPos2;
					break;
				}
			}
			// Only this final leg clears `isColliding`, so new directional kicks stay blocked
			// until the camera has settled.
			while (true) {
				currentPos = myTrans.localPosition;
				if (Mathf.Abs (Vector3.SqrMagnitude (myTrans.localPosition - Vector3.zero)) > 0.001f) {
					myTrans.localPosition = Vector3.Lerp (currentPos, Vector3.zero, Time.deltaTime * 8);
					yield return 0.0f;
				} else {
					myTrans.localPosition = Vector3.zero;
					this.isColliding = false;
					yield break;
				}
			}
		}
	}
}
