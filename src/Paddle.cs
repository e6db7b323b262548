/*
 * Moves a paddle along a circular arc in each LateUpdate. It takes x from the first touch or the
 * mouse, clamps it to ±totalWidth and sets y to 0.2 plus the square root of the radius squared
 * minus x squared. A collision sets blowbackTime and rotationTime, which the move methods count
 * down over the next frames into a short dip and an extra tilt; the collision also picks the next
 * pitch index on levelMan. AnimateIn slides the paddle in from the right and holds off input
 * movement through isAnimatingIn until it lands at x 0. AddToScore changes totalScore at once
 * while increaseScore counts the shown text up one point at a time, and these coroutines share the
 * "e" tag so StopCos can cancel them together.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using MovementEffects;

public class Paddle : MonoBehaviour {

	public Transform myTrans;
	public TextMeshProUGUI scoreText;
	public int score = 0;
	public AudioSource paddleCollisionSource;
	public TrailRenderer trail;
	public ConstellationBuilder builder;
	public Ball ball;
	public LevelManager levelMan;
	public Transform shakable;
	public Camera mainCam;
    /// <summary>
    /// Seconds of blowback left. A collision sets it to 0.2 and the move methods count it down past
    /// zero, treating values above 0.1 and values between 0 and 0.1 as two phases.
    /// </summary>
    public float blowbackTime;
    /// <summary>
    /// Same two-phase countdown as blowbackTime, but it drives the extra tilt, with rotateLeft
    /// choosing its sign.
    /// </summary>
    private float rotationTime;
    private float lastX;
    /// <summary>
    /// Limit of local x in each direction, and also the divisor that turns |x| into a 0..1 fraction
    /// for the shine offset and the hit-side margin.
    /// </summary>
    public float totalWidth;
    public bool isAnimatingIn;
    /// <summary>
    /// Makes increaseScore coroutines run one after another, so overlapping AddToScore calls do not
    /// fight over the text scale.
    /// </summary>
    private bool isIncreasingScore;
    public bool isReadyToDoAnimation;
    public Transform shineSprite;
    public bool didMove;
    public EdgeCollider2D myCollider;
    private float rotationCo;

    private float xPos;

	//mouse position relative to pd block
	private float mousePosInBlockX;
	private float mousePosInBlockY;
	private float actualMouseX;
	private Vector3 paddlePos;

	/// <summary>
	/// Real score, updated at once by AddToScore; score only catches up as the count-up animation
	/// runs.
	/// </summary>
	private int totalScore;
	private bool rotateLeft = true;

	public TrailRenderer myTrail;
	/// <summary>
	/// Elapsed time of the impact flipbook. It is shared with PaddleImpactCo, so a new impact
	/// restarts the clock of one already playing.
	/// </summary>
	private float dt;
	//impact
	public SpriteRenderer sr;
	public Sprite s0;
	public Sprite s1;
	public Sprite s2;
	public Sprite s3;
	Vector3 vector12 = new Vector3(1.25f,1.25f,1.25f);
	Vector3 vector11 = new Vector3(1.1f,1.1f,1.1f);
	private Vector3 tempVec = Vector3.zero;

	private float blowbackCo = 2;
	private float randSpeed = 0.2f;

	void LateUpdate() {

		if (!isAnimatingIn) {
			if(Input.touchSupported){
				MoveWithTouch ();
			}else{
				MoveWithMouse ();
			}

			// Movement is measured against lastX from the end of the previous LateUpdate, so a
			// change of more than 0.01 in one frame counts as moving.
			if(Mathf.Abs(myTrans.position.x - lastX) > 0.01f){
				didMove = true;
			}else{
				didMove = false;
			}
		}

        // The shine shrinks fast toward 0.07 during blowback, more slowly toward 0.07 while
        // moving, and grows toward 0.4 at rest. randSpeed only switches once the scale crosses a
        // threshold, so until then it keeps its last value.
        if (blowbackTime > 0) {
            if (shineSprite.localScale.x < 0.12f) {
                randSpeed = 0.01f;
            }
            shineSprite.localScale = Vector3.one * Mathf.Lerp(shineSprite.localScale.x, 0.07f, (randSpeed * 4));
        } else {
            if (didMove) {
                if (shineSprite.localScale.x < 0.12f) {
                    randSpeed = 0.025f;
                }
                shineSprite.localScale = Vector3.one * Mathf.Lerp(shineSprite.localScale.x, 0.07f, randSpeed);
            } else {
                if (shineSprite.localScale.x > 0.5f) {
                    randSpeed = 0.015f;
                }
                shineSprite.localScale = Vector3.one * Mathf.Lerp(shineSprite.localScale.x, 0.4f, randSpeed);
            }
        }
        // The shine slides to the side opposite the paddle in proportion to its distance from
        // centre; with x at half of totalWidth on the right, it sits at -0.2.
        shineSprite.localPosition = new Vector3(Mathf.Lerp(0, myTrans.position.x > 0 ? -0.4f : 0.4f, Mathf.Abs(myTrans.position.x) / totalWidth), 0.07022476f, shineSprite.localPosition.z);

        // Stored last so that the next frame's didMove compares against this frame's position.
        lastX = myTrans.position.x;
	}

	public void DoAnimation(bool shouldWait) {

		//set animating in to true to avoid any paddle movement
		isAnimatingIn = true;
		// The "e" tag lets StopCos kill this intro along with any score animations.
		Timing.RunCoroutine (AnimateIn (shouldWait), "e");
	}

	IEnumerator<float> AnimateIn(bool shouldWait) {

		// When asked to wait, it polls every 0.03 s for isReadyToDoAnimation and clears the flag
		// on release, so each time the flag is set it releases one intro.
		if (shouldWait) {
			while (!isReadyToDoAnimation) {
				yield return Timing.WaitForSeconds(0.03f);
			}
			isReadyToDoAnimation = false;
		}

		// Starts past the right limit by the sprite width plus 2, at the arc height of a radius-6
		// circle for x equal to totalWidth.
		myTrans.localPosition = new Vector3 (totalWidth + GetComponentInChildren<SpriteRenderer> ().bounds.size.x + 2, 0.2f + Mathf.Sqrt(36 - Mathf.Abs(totalWidth * totalWidth)), 0);
		yield return 0f;
		gameObject.SetActive (true);

        while(true) {

            // Eases x toward 0 by the fraction Time.deltaTime * 3 of the remaining distance; at 60
            // fps that is about 5 percent per frame, so the paddle slows as it nears centre.
            actualMouseX = Mathf.Lerp(myTrans.position.x, 0, Time.deltaTime * 3);
            mousePosInBlockY = 0.2f + Mathf.Sqrt(36 - Mathf.Abs(actualMouseX / myTrans.parent.localScale.x * (actualMouseX / myTrans.parent.localScale.x)));
            bool shouldBreak = false;
            // Snaps to 0 and ends the intro once local x is within 0.05. Before that,
            // StartTutorial is called on every frame in which world x is within 0.25.
            if (Mathf.Abs(myTrans.localPosition.x) < 0.05f) {

                actualMouseX = 0;
                shouldBreak = true;

            } else if (Mathf.Abs(myTrans.position.x) < 0.25f) {

                levelMan.setupGame.StartTutorial();
            }

            tempVec.x = actualMouseX;
            tempVec.y = mousePosInBlockY;
            paddlePos = tempVec;
            myTrans.localPosition = paddlePos;

            //do not allow any blowback while animating in.
            paddlePos = myTrans.localPosition;
            // The local position is set first to get the arc height; world x is then replaced by
            // the eased value while world y is kept.
            paddlePos.x = actualMouseX;
            paddlePos.y = myTrans.position.y;
            myTrans.position = paddlePos;
            // Tilts by -(x/9)*90 degrees, the same rule used in normal movement, so an x of 3
            // gives -30 degrees.
            myTrans.rotation = Quaternion.Euler(0, 0, -(paddlePos.x / 9) * 90);

            if (shouldBreak) {
                // Clearing isAnimatingIn hands the paddle back to input movement in LateUpdate.
                isAnimatingIn = false;
                yield break;
            }

            yield return 0f;
        }

	}

	public void Disapper() {
		ball.gameObject.SetActive (false);
		gameObject.SetActive (false);
	}

	void MoveWithTouch(){
		
		
		// With no touch, the paddle keeps its current x but still runs the blowback and tilt
		// countdowns, so a hit still dips and tilts it.
		if (Input.touchCount >= 1) {
			
			mousePosInBlockX = Input.GetTouch(0).position.x / Screen.width * (mainCam.orthographicSize * mainCam.aspect * 2);
			// Same screen-to-local mapping as MoveWithMouse, but without the shakable offset.
			actualMouseX = Mathf.Clamp ((mousePosInBlockX - (mainCam.orthographicSize * mainCam.aspect)) / myTrans.parent.localScale.x, -totalWidth, totalWidth);

			//CHECK BLOWBACK
			blowbackCo = 0;
			// Traced from a blowbackTime of 0.2: blowbackCo falls from 2 to 0 as the time drops to
			// 0.1, then starts again at 1 and climbs back to 2 at 0 while the time runs at half
			// speed. The trail is hidden during the first phase.
			if (blowbackTime > (.1f)) {
				myTrail.enabled =false;
				blowbackCo = 2 * ((blowbackTime - .1f) / .1f);
				blowbackTime = blowbackTime - Time.deltaTime;
			} else if(blowbackTime>0) {
				blowbackCo = 2 - 1 * (blowbackTime / .1f);
				blowbackTime = blowbackTime - (Time.deltaTime / 2);
			}else{
				myTrail.enabled =true;
				blowbackCo = 2;
				blowbackTime = blowbackTime - Time.deltaTime;
			}

			//END CHECK BLOWBACK

			mousePosInBlockY = (0.2f + Mathf.Sqrt((36 - 2 + blowbackCo) - Mathf.Abs (actualMouseX*actualMouseX)));

			tempVec.x = actualMouseX;
			tempVec.y = mousePosInBlockY;
			paddlePos = tempVec;

			//CHECK FOR ROTATION
			rotationCo = 0;
			// Traced from a rotationTime of 0.2: rotationCo grows from 0 to 15 degrees by 0.1,
			// then shrinks back to 0 as the countdown runs at half speed.
			if (rotationTime > (.1f)) {
				if(rotateLeft){
					rotationCo = 15 * (Mathf.Abs(rotationTime-.2f) / .1f);
				}else{
					rotationCo = -15 * (Mathf.Abs(rotationTime-.2f) / .1f);
				}
				rotationTime = rotationTime - Time.deltaTime;
			} else if(rotationTime>0) {
				if(rotateLeft){
					rotationCo = 15 * (rotationTime / .1f);
				}else{
					rotationCo = -15 * ( rotationTime/ .1f);
				}

				rotationTime = rotationTime - (Time.deltaTime/2);
			}else{
				rotationCo = 0;
				rotationTime = rotationTime - Time.deltaTime;
			}
			//END CHECK FOR ROTATION
			myTrans.localPosition = paddlePos;
			myTrans.rotation = Quaternion.Euler(new Vector3(0,0,-((paddlePos.x) / 9) * 90 + rotationCo));

		} else {
			// Without a touch, x is taken from the current local position.
			actualMouseX = myTrans.localPosition.x;

			blowbackCo = 0;
			if (blowbackTime > (.1f)) {
				blowbackCo = 2 * ((blowbackTime - .1f) / .1f);
				blowbackTime = blowbackTime - Time.deltaTime;
			} else if(blowbackTime>0) {
				blowbackCo = 2 - 1 * (blowbackTime / .1f);
				blowbackTime = blowbackTime - (Time.deltaTime / 2);
			}else{
				blowbackCo = 2;
				blowbackTime = blowbackTime - Time.deltaTime;
			}

			// The squared radius is 34 plus blowbackCo, so it lies between 34 and 36. At x 0 the
			// paddle sits at 6.2 at rest and about 6.03 at the deepest blowback.
			mousePosInBlockY = (0.2f + Mathf.Sqrt((36 - 2 + blowbackCo) - Mathf.Abs (actualMouseX*actualMouseX)));

			tempVec.x = actualMouseX;
			tempVec.y = mousePosInBlockY;
			paddlePos = tempVec;

			//CHECK FOR ROTATION
			rotationCo = 0;
			if (rotationTime > (.1f)) {
				if(rotateLeft){
					rotationCo = 15 * (Mathf.Abs(rotationTime-.2f) / .1f);
				}else{
					rotationCo = -15 * (Mathf.Abs(rotationTime-.2f) / .1f);
				}
				rotationTime = rotationTime - Time.deltaTime;
			} else if(rotationTime>0) {
				if(rotateLeft){
					rotationCo = 15 * (rotationTime / .1f);
				}else{
					rotationCo = -15 * ( rotationTime/ .1f);
				}

				// Here the second tilt phase counts down at full speed, unlike the touch and mouse
				// paths.
				rotationTime = rotationTime - Time.deltaTime;
			}else{
				rotationCo = 0;
				rotationTime = rotationTime - Time.deltaTime;
			}
			//END CHECK FOR ROTATION
			myTrans.localPosition = paddlePos;
			myTrans.rotation = Quaternion.Euler(new Vector3(0,0,-((paddlePos.x) / 9) * 90 + rotationCo));
		}
	}

	void MoveWithMouse(){
		
		// Maps the pointer to world units as its fraction across the screen times the visible
		// width, orthographicSize * aspect * 2. The next line subtracts half that width and
		// divides by the parent scale; with size 5, aspect 0.5 and the pointer three quarters
		// across, 3.75 - 2.5 gives 1.25.
		mousePosInBlockX = Input.mousePosition.x / Screen.width * (mainCam.orthographicSize * mainCam.aspect * 2);

		actualMouseX = Mathf.Clamp ((mousePosInBlockX - (mainCam.orthographicSize * mainCam.aspect)) / myTrans.parent.localScale.x, -totalWidth, totalWidth);

		// Subtracts the shake offset so the paddle stays under the pointer while the shakable
		// transform moves. Because this comes after the clamp, x can pass ±totalWidth by that
		// offset.
		actualMouseX = actualMouseX - (shakable.position.x / myTrans.parent.localScale.x);

		//CHECK BLOWBACK
		blowbackCo = 0;
		if (blowbackTime > (.1f)) {
			myTrail.enabled =false;
			blowbackCo = 2 * ((blowbackTime - .1f) / .1f);
			blowbackTime = blowbackTime - Time.deltaTime;
		} else if(blowbackTime>0) {
			blowbackCo = 2 - 1 * (blowbackTime / .1f);
			blowbackTime = blowbackTime - (Time.deltaTime/2);
		}else{
			myTrail.enabled =true;
			blowbackCo = 2;
			blowbackTime = blowbackTime - Time.deltaTime;
		}

		//END CHECK BLOWBACK

		mousePosInBlockY = ( 0.2f + Mathf.Sqrt ((36 - 2 + blowbackCo) - Mathf.Abs (actualMouseX*actualMouseX)));

		tempVec.x = actualMouseX;
		tempVec.y = mousePosInBlockY;
		paddlePos = tempVec;

		//CHECK FOR ROTATION
		rotationCo = 0;
		if (rotationTime > (.1f)) {
			if(rotateLeft){
				rotationCo = 15 * (Mathf.Abs(rotationTime-.2f) / .1f);
			}else{
				rotationCo = -15 * (Mathf.Abs(rotationTime-.2f) / .1f);
			}
			rotationTime = rotationTime - Time.deltaTime;
		} else if(rotationTime>0) {
			if(rotateLeft){
				rotationCo = 15 * (rotationTime / .1f);
			}else{
				rotationCo = -15 * ( rotationTime/ .1f);
			}

			rotationTime = rotationTime - (Time.deltaTime/2);
		}else{
			rotationCo = 0;
			rotationTime = rotationTime - Time.deltaTime;
		}
		//END CHECK FOR ROTATION
		myTrans.localPosition = paddlePos;
		// The final tilt is the position tilt plus rotationCo; at x -4.5 with a leftward tilt at
		// its peak, it reaches 45 + 15 = 60 degrees.
		myTrans.rotation = Quaternion.Euler(new Vector3(0,0,-((paddlePos.x) / 9) * 90 + rotationCo));
	}

	public void LoseLife() {
		levelMan.ShowGameOverMenu();
	}

	/// <summary>
	/// Resets both the real and the shown score; the text is formatted to three digits, so 0 shows
	/// as 000.
	/// </summary>
	public void ResetScore() {
		score = 0;
		totalScore = 0;
		scoreText.text = score.ToString("000");
	}

	public int GetScore() {
		return totalScore;
	}

	/// <summary>
	/// totalScore changes at once, so GetScore is exact straight away, while the visible count
	/// waits for increaseScore.
	/// </summary>
	public void AddToScore(int num){
		totalScore = totalScore + num;
		Timing.RunCoroutine (increaseScore (num),"e");
	}

	IEnumerator<float> increaseScore(int num){

		// Waits for any earlier count-up to finish, so calls adding 2 and then 3 from 0 show 1, 2
		// and then 3, 4, 5 in order.
		while (isIncreasingScore) {
			yield return 0f;
		}
		score = score + num;
		isIncreasingScore = true;
		// Steps i through each new value; with score 10 and num 3 it shows 011, 012 and 013,
		// pulsing the text for each.
		for(int i = score-num+1; i<=score;i++){
			while(scoreText.rectTransform.localScale.x<=1.23f){
				// Grows toward 1.25 at a rate scaled by (0.2 + 0.1*num)*30, so larger additions
				// pulse faster.
				scoreText.rectTransform.localScale = Vector3.Slerp (scoreText.rectTransform.localScale, vector12,  (0.2f + 0.1f*num) * 30 * Time.deltaTime);
				yield return 0f;
			}
			scoreText.rectTransform.localScale = vector12;
			scoreText.text = i.ToString ("000");
			while (true) {
				// Between steps the text only shrinks to 1.1 before the next pulse, and it settles
				// fully to 1 after the last step.
				if (i<score&&scoreText.rectTransform.localScale.x < 1.1f) {
					scoreText.rectTransform.localScale = vector11;
					break;
				} else if (scoreText.rectTransform.localScale.x < 1.02f) {
					scoreText.rectTransform.localScale = Vector3.one;
					break;
				}
				scoreText.rectTransform.localScale = Vector3.Slerp (scoreText.rectTransform.localScale, Vector3.one, Time.deltaTime * 15);
				yield return 0f;
			}
		}
		isIncreasingScore = false;
	}


	public void StopCos() {
		// A killed count-up never clears isIncreasingScore, so clearing it here keeps later
		// increaseScore calls from waiting on it forever.
		Timing.KillCoroutines ("e");
		isIncreasingScore = false;
	}


	void OnCollisionEnter2D (Collision2D collision){

        // Moves the impact sprite to the x of the first contact and to a local height of 0.1 on
        // the paddle.
        xPos = collision.contacts[0].point.x;
        sr.transform.position = new Vector3(xPos, sr.transform.position.y, 0);
		sr.transform.localPosition = new Vector3(sr.transform.localPosition.x, 0.1f, 0);

        DoImpact ();

        if (!levelMan.audioIsMuted) {
            paddleCollisionSource.pitch = Random.Range(0.8f, 1.2f);
            paddleCollisionSource.Play();
        }
        // Starts the 0.2-second blowback countdown that the move methods read.
        blowbackTime = 0.2f;
		//CHECK FOR ANGLE


		if( xPos < myTrans.position.x -((totalWidth - Mathf.Abs(transform.position.x) + (0.4f)) / totalWidth * .4f)){
			// Reached when the hit lies left of the paddle by more than (totalWidth - |x| +
			// 0.4)/totalWidth*0.4; the mirror test on the right tilts right. With totalWidth 4
			// that margin is 0.44 at centre and 0.04 at an edge, and hits inside it leave the tilt
			// unchanged.
			rotationTime = .2f;
			rotateLeft = true;
		}else if( xPos > myTrans.position.x + (((totalWidth - Mathf.Abs(transform.position.x)) + 0.4f) / totalWidth * .4f)){
			rotationTime = .2f;
			rotateLeft = false;
		}



		//END CHECK FOR ANGLE


		builder.CloseConstellation ();

		// An index of 6 moves to 7. Otherwise a new index is drawn between a lower bound 2 or 4
		// below and an upper bound 2 or 4 above, both clamped to 0..5, and the integer
		// Random.Range excludes the upper bound; from 3, the result falls in 0..4 or 1..4.
		if (levelMan.curPitchIndex == 6) {
			levelMan.curPitchIndex = 7;
		} else {
			levelMan.curPitchIndex = Random.Range(Mathf.Clamp((Random.Range(0,2) > 0) ? levelMan.curPitchIndex - 2 : levelMan.curPitchIndex - 4,0,5),Mathf.Clamp((Random.Range(0,2)>0) ? levelMan.curPitchIndex + 2 : levelMan.curPitchIndex + 4,0,5));
		}
		// pitchUp is 0 for indices below 4 and 1 otherwise.
		if (levelMan.curPitchIndex < 4) {
			levelMan.pitchUp = 0;
		} else {
			levelMan.pitchUp = 1;
		}
	}

	public void DoImpact(){
		// Resets the shared clock before starting, so the flipbook begins at s0.
		dt = 0;
		Timing.RunCoroutine (PaddleImpactCo ());
	}

	IEnumerator<float> PaddleImpactCo(){
		sr.sprite= s0;
		sr.enabled = true;
		while (true) {
			dt = dt + Time.deltaTime;
			// Frames change every 0.075 s through s0, s1, s2 and s3, and the sprite is hidden
			// after 0.3 s.
			if (dt > (0.3f)) {
				sr.sprite = null;
				sr.enabled = false;
				yield break;
			} else if (dt > (0.225f)) {
				sr.sprite = s3;
			} else if (dt > (0.15f)) {
				sr.sprite = s2;
			} else if (dt > (0.075f)) {
				sr.sprite= s1;
			}else{
				sr.sprite= s0;
			}

			yield return 0f;
		}
	}

}
