/*
 * Drives one pooled star object from the moment it is enabled until it is hit and shrinks away.
 * While alive, Update moves it to its assigned destination, then makes it wander between random
 * waypoints, while it pulses in scale and spins. A ball collision sets the shared pitch, adds the
 * brick to the ConstellationBuilder's current constellation, and adds the returned count to the
 * paddle's score. It then starts the shrink coroutine and a pooled smoke puff. After `done` is set
 * and `starParticles[1]` has died out, the brick deactivates itself and the puff.
 */
using UnityEngine;
using System.Collections.Generic;
using MovementEffects;

public class Brick : MonoBehaviour {

	#region Public Variables
	public GameObject smoke;
	public ConstellationFall fall;
	public SpriteRenderer[] starSprites;
	public ConstellationBuilder builder;
	public ParticleSystem[] starParticles;
	public LevelManager levelManager;
	public Paddle paddle;
	public AudioSource audioSource;
	public CircleCollider2D myCollider;
	public Transform myTrans;
	public Vector2 destination; //where the Brick wants to move to
	#endregion

	#region Private Variables
	/// <summary>
	/// Stays false until the brick first reaches `destination`; after that, Update picks random
	/// waypoints through `nextDest` instead.
	/// </summary>
	private bool hasHitDest;
	private Transform puff;
	public bool done;
	private bool scaleUp;
	private float wid;
	private Vector3 maxScale = new Vector3(0.5437895f, 0.5437895f, 1);
	private Vector3 minScale = new Vector3(0.4078421f, 0.4078421f, 1);
	private Vector3 backMaxScale = new Vector3(0.5516841f, 0.5516841f, 1);
	private Vector3 backMinScale = new Vector3(0.33101046f, 0.33101046f, 1);
	private float rotNum;
	private Vector3 rotSpeed;
	/// <summary>
	/// Vector2.zero means "no waypoint chosen yet". Every waypoint has a y of at least 2, so a real
	/// waypoint can never be mistaken for this marker.
	/// </summary>
	private Vector2 nextDest = Vector2.zero;
	private Vector2 rightPos;
	private Vector2 leftPos;
	public bool isDieing;
	#endregion
	/// <summary>
	/// Bounds come from the camera's half-width. For example, orthographicSize 5 and aspect 0.5625
	/// give a half-width of 2.8125, so wandering stays within ±1.8125 and the edge limits are
	/// ±3.0625.
	/// </summary>
	void Start () {
		wid = paddle.mainCam.orthographicSize * paddle.mainCam.aspect - 1.0f;
		rightPos = new Vector2(paddle.mainCam.orthographicSize * paddle.mainCam.aspect + 0.25f, 0.0f);
		leftPos = new Vector2(-rightPos.x, 0.0f);
	}
	/// <summary>
	/// Resets all per-life state, because the object is reused by being deactivated in Update and
	/// enabled again.
	/// </summary>
	void OnEnable () {
		done = false;
		isDieing = false;
		hasHitDest = false;
		for (int i = 0; i < starParticles.Length; i++) {
			starParticles [i].Play ();
		}
		foreach (SpriteRenderer ss in starSprites) {
			ss.enabled = true;
		}
		myCollider.enabled = true;
		myTrans.localScale = minScale;
		scaleUp = true;
		rotNum = Random.Range (45.0f, 55.0f);
		// Random.Range(0, 2) returns 0 or 1, so the spin is 45–55 degrees per second with an even
		// chance of either direction.
		rotNum *= Random.Range (0, 2) > 0 ? -1.0f : 1.0f;
		rotSpeed = new Vector3 (0, 0, rotNum);
	}
	//move to destination, if you're not dieing already
	void Update () {
		if (!isDieing) {
			if (!hasHitDest) {
				myTrans.position = Vector3.MoveTowards (myTrans.position, destination, 1.0f*Time.deltaTime);
				if (Mathf.Abs (Vector2.SqrMagnitude ((Vector2)myTrans.position - destination)) < 0.001f) {
					hasHitDest = true;
				}
			} else {
				if (nextDest.Equals (Vector2.zero)) {
					// On a coin flip, the brick either crosses horizontally to the opposite side
					// at ±wid with a random height of 2–5, or moves vertically to y 5 or y 2 at a
					// random x.
					if (Random.Range (0, 2) == 0) {
						if (myTrans.position.x < 0) {
							nextDest.x = this.wid;
							nextDest.y = Random.Range (2.0f, 5f);
						} else {
							nextDest.x = -this.wid;
							nextDest.y = Random.Range (2.0f, 5f);
						}

					} else {
						if (myTrans.position.y < 3.5) {
							nextDest.x = Random.Range (-this.wid, this.wid);
							nextDest.y = 5;
						} else {
							nextDest.x = Random.Range (-this.wid, this.wid);
							nextDest.y = 2;
						}
					}
				} else {
					// Once within about 0.03 units, the brick snaps onto the waypoint and clears
					// it, so the next frame picks a new one.
					if (Mathf.Abs (Vector2.SqrMagnitude ((Vector2)myTrans.position - nextDest)) < 0.001f) {
						myTrans.position = nextDest;
						nextDest = Vector2.zero;
					} else {
						myTrans.position = Vector3.MoveTowards (myTrans.position, nextDest, 1.0f*Time.deltaTime);
					}
				}
			}
			if (scaleUp) {
				myTrans.localScale = Vector3.MoveTowards (myTrans.localScale, maxScale, Time.deltaTime / 3);
				// The back sprite's scale follows the main pulse's progress. At a main scale of
				// 0.4758 the fraction is 0.5, so the back sprite sits halfway between its own
				// limits. This needs at least three entries in `starSprites`.
				starSprites [2].transform.localScale = Vector3.Slerp (backMinScale, backMaxScale, ((myTrans.localScale.x - minScale.x) / (maxScale.x - minScale.x)));
				if (myTrans.localScale.x > maxScale.x - 0.002f) {
					myTrans.localScale = maxScale;
					scaleUp = false;
				}
			} else {
				myTrans.localScale = Vector3.MoveTowards (myTrans.localScale, minScale, Time.deltaTime / 3);
				starSprites [2].transform.localScale = Vector3.Slerp (backMaxScale, backMinScale, ((maxScale.x - myTrans.localScale.x) / (maxScale.x - minScale.x)));
				if (myTrans.localScale.x < minScale.x + 0.002f) {
					myTrans.localScale = minScale;
					scaleUp = true;
				}
			}

			rotSpeed.z = rotNum * Time.deltaTime;
			myTrans.Rotate (rotSpeed);
		} else {
			// Waits for the death particles to finish before pooling the object. `puff` must
			// already be set, which PuffSmoke does on the hit.
			if (done && !starParticles [1].IsAlive ()) {
				myTrans.parent = null;
				this.gameObject.SetActive (false);
				puff.gameObject.SetActive (false);
				puff = null;
			}
		}
	}
	//If a ball hits it, add to the constellation
	void OnCollisionEnter2D (Collision2D collision) {
		//adjust pitch for playing sound
		this.audioSource.pitch = this.levelManager.pitches [this.levelManager.curPitchIndex]; 
		// Reads the pitch first, then steps the shared index by 2 and bounces at the ends. With
		// five pitches the sequence runs 0, 2, 4, then 6 exceeds 4, so it becomes 2 and the
		// direction flips; on the way down, -2 becomes 2 and the direction flips back.
		if (this.levelManager.pitchUp == 0) {
			this.levelManager.curPitchIndex += 2;
			if (this.levelManager.curPitchIndex > this.levelManager.pitches.Length - 1) {
				this.levelManager.curPitchIndex -= 4;
				this.levelManager.pitchUp = 1;
			}
		} else {
			this.levelManager.curPitchIndex -= 2;
			if (this.levelManager.curPitchIndex < 0) {
				this.levelManager.curPitchIndex += 4;
				this.levelManager.pitchUp = 0;
			}
		}
		// Only a brick strictly between the off-screen edge limits is added where it is.
		// Otherwise, it is first moved 0.35 units inside the nearer limit.
		if (this.myTrans.position.x > this.leftPos.x && this.myTrans.position.x < this.rightPos.x) {
			int numConst = this.builder.AddToConstellation (this);
			this.paddle.AddToScore (numConst);
			if (numConst > 1) {
				GameObject popUp = ObjectPooler.Instance.GetPooledObject("X");
				// The score popup goes below bricks above y 5 and above all others.
				popUp.transform.position = myTrans.position + new Vector3(0, myTrans.position.y > 5.0f ? -0.35f : 0.35f, 0);
				popUp.GetComponent<ScorePopUpAnimation> ().GetReady (numConst);
			}
			this.isDieing = true;
			for (int i = 0; i < starParticles.Length; i++) {
				starParticles [i].Stop ();
			}
			Timing.RunCoroutine (AnimateBubble (), "8");
			this.myCollider.enabled = false;
		} else { //if it is on the edge, it hops to the inner edge
			float xNum = 0;
			Vector3 tempPos = myTrans.position;
			if (tempPos.x < leftPos.x) {
				xNum = leftPos.x + 0.35f;
			} else {
				xNum = rightPos.x - 0.35f;
			}
			myTrans.position = new Vector3 (xNum, tempPos.y, tempPos.z);
			int numConst = this.builder.AddToConstellation (this);
			this.paddle.AddToScore (numConst);
			if (numConst > 1) {
				GameObject popUp = ObjectPooler.Instance.GetPooledObject("X");
				popUp.transform.position = myTrans.position + new Vector3(0, myTrans.position.y > 5.0f ? -0.35f : 0.35f, 0);
				popUp.GetComponent<ScorePopUpAnimation> ().GetReady (numConst);
			}
			this.isDieing = true;
			for (int i = 0; i < starParticles.Length; i++) {
				starParticles [i].Stop ();
			}
			Timing.RunCoroutine (AnimateBubble (), "8");
			this.myCollider.enabled = false;
		}
		PuffSmoke ();
		if (!this.levelManager.audioIsMuted) {
			this.audioSource.Play ();
		}
	}
	/// <summary>
	/// Takes a pooled "S" object, parents it to this brick's fall group, and plays it at the
	/// brick's position.
	/// </summary>
	void PuffSmoke () {
		puff = ObjectPooler.Instance.GetPooledObject ("S").transform;
		this.puff.parent = fall.transform;
		if (this.puff != null) {
			this.puff.position = this.myTrans.position;
			this.puff.rotation = Quaternion.identity;
			this.puff.gameObject.SetActive (true);
			this.puff.GetComponent<ParticleSystem> ().Play ();
		}
	}
	IEnumerator<float> AnimateBubble () {
		while (true) {
			// The step is `Max(Min(..., 0.0001), 0.05)`, which works out to 0.05 per tick. Once x
			// drops below 0.4, the scale snaps to zero.
			this.myTrans.localScale = Vector3.MoveTowards (this.myTrans.localScale, Vector3.zero, Mathf.Max(Mathf.Min ((1.0f - this.fall.randVal) * 0.15f, 0.0001f), 0.05f));
			if (this.myTrans.localScale.x < 0.4f) {
				myTrans.localScale = Vector3.zero;
				yield break;
			}
			yield return 0.0f;
		}
	}
}
