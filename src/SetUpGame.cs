/*
 * Runs the game's start and stop flow and a looping on-screen tutorial. Start sizes the side walls
 * to the camera view. StartGame begins play once: it shows the paddle, drops the ball, fades out
 * the tutorial and disables the button that was pressed, and ActivateButton can later re-enable
 * that button. StartTutorial launches the PlayTutorial coroutine, which fades a hint in and then
 * swings a demo paddle and hand along an arc. StopTutorial only raises a flag; the coroutine reads
 * it each frame, fades everything out and ends itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MovementEffects;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SetUpGame : MonoBehaviour
{
    /// <summary>
    /// Moved in Start to just outside the left and right edges of the camera view.
    /// </summary>
    public Transform leftWallCollider;
    public Transform rightWallCollider;
    public bool hasStarted;
    public Ball ball;

    /// <summary>
    /// One colour whose alpha is shared by both tutorial sprites, so they always fade together.
    /// </summary>
    private Color currColor = Color.white;
    public AudioSource myAudio;
    public EnemySpawner spawner;
    public Paddle paddle;

    public SpriteRenderer tutorialSprite;
    public Button myButton;

    /// <summary>
    /// Blocks a second StartTutorial while one is running; StopTutorial clears it.
    /// </summary>
    private bool isRunningTut;
    /// <summary>
    /// Read by PlayTutorial every frame; while true, the coroutine fades alpha toward 0 instead of
    /// animating normally.
    /// </summary>
    private bool fadeOut;
    public Transform paddleTutorial;
    public Transform handTutorial;
    public SpriteRenderer paddleSprite;

    /// <summary>
    /// Local position of the demo paddle at the top of its arc; 0.2 + sqrt(36 - 0²) = 6.2, so it
    /// lies on the same arc PlayTutorial uses.
    /// </summary>
    private Vector3 paddleOrigin = new Vector3(0f, 6.2f, 0f);
    private Vector3 handOrigin = new Vector3(0.5f, -4.75f, 0f);
    /// <summary>
    /// World-space end points of the left and right swings; x is compared against thresholds just
    /// short of them.
    /// </summary>
    private Vector3 paddleGoal1 = new Vector3(-1.5f, -3f, 0f);
    private Vector3 paddleGoal2 = new Vector3(2f, -3.148f, 0f);
    void Start()
    {
        // Half the view width plus 0.5; for example, orthographicSize 5 and aspect 0.5625 give 5 ×
        // 0.5625 + 0.5 = 3.3125, and the left wall mirrors this at -3.3125.
        Vector2 rightWallPos = new Vector2(paddle.mainCam.orthographicSize * paddle.mainCam.aspect + 0.5f, 0);
        Vector2 leftWallPos = new Vector2(-rightWallPos.x, 0);
        leftWallCollider.position = leftWallPos;
        // Shifts each collider's centre 29.5 units outward from its wall transform.
        leftWallCollider.GetComponent<BoxCollider2D>().offset = new Vector2(-29.5f, 0);
        rightWallCollider.position = rightWallPos;
        rightWallCollider.GetComponent<BoxCollider2D>().offset = new Vector2(29.5f, 0);
    }

    public void StartGame(Button b)
    {
        // Runs only once per round and only from a button that is active and enabled; StopGame
        // resets hasStarted for the next round.
        if (!hasStarted && b.isActiveAndEnabled)
        {
            paddle.gameObject.SetActive(true);
            // Cuts short the paddle's entry animation so play starts from a settled paddle.
            if (paddle.isAnimatingIn)
            {
                paddle.StopCos();
                paddle.isAnimatingIn = false;
            }
            ball.DropBall();
            StopTutorial();
            hasStarted = true;
            // Disables only the Button component, so the object stays visible but ignores presses
            // until ActivateButton.
            b.enabled = false;

            // Remembers the first button used, so ActivateButton re-enables that same one later.
            if(myButton == null)
            {
                myButton = b;
            }

        }

    }

    public void ActivateButton()
    {
        if(myButton != null)
        {
            myButton.enabled = true;
        }
    }

    public void StopGame()
    {
        // Clearing hasStarted lets StartGame run again once the button is re-enabled.
        hasStarted = false;
        spawner.StopSpawning();
    }

    public void StartTutorial()
    {
        if (!isRunningTut)
        {
            // Sizes the demo paddle at 45% of the real paddle's x scale, on both x and y.
            paddleSprite.transform.localScale = new Vector3(paddle.transform.localScale.x * 0.45f, paddle.transform.localScale.x * 0.45f, 0);
            isRunningTut = true;
            // Starts fully transparent so PlayTutorial can fade in from zero.
            currColor.a = 0;
            tutorialSprite.color = currColor;
            tutorialSprite.enabled = true;
            fadeOut = false;
            // Kills any earlier tutorial coroutine under the same tag before starting a new one,
            // so only one ever drives the sprites.
            Timing.KillCoroutines("`");
            Timing.RunCoroutine(PlayTutorial(), "`");
        }
    }

    public void StopTutorial()
    {
        // Does no cleanup itself; PlayTutorial sees the flag, fades alpha to 0 and disables the
        // sprites.
        fadeOut = true;
        isRunningTut = false;
    }
    /// <summary>
    /// Resets the demo, waits, fades the sprites in to half alpha, then loops four swings (left,
    /// back, right, back) with a 0.5 s pause, until fadeOut drives alpha below 0.01.
    /// </summary>
    IEnumerator<float> PlayTutorial()
    {
        float tilt = 0;
        paddleTutorial.rotation = Quaternion.identity;
        paddleTutorial.localPosition = paddleOrigin;
        handTutorial.position = handOrigin;
        // Sprites stay at alpha 0 during this delay; StopTutorial during it only shows effect
        // after the wait.
        yield return Timing.WaitForSeconds(1.2f);
        tutorialSprite.enabled = true;
        paddleSprite.enabled = true;
        Vector3 tempVec = Vector3.zero;
        while (true)
        {
            if (!fadeOut)
            {
                // Moves a fraction deltaTime × 1.5 of the remaining way to 0.5 each frame; at 60
                // fps that is 0.025, so the first frame from 0 gives 0.0125.
                currColor.a = Mathf.Lerp(tutorialSprite.color.a, 0.5f, Time.deltaTime * 1.5f);
                // Easing never exactly reaches 0.5, so the fade snaps to 0.5 once past 0.42 and
                // leaves the loop.
                if (currColor.a > 0.42f)
                {
                    currColor.a = 0.5f;
                    tutorialSprite.color = currColor;
                    paddleSprite.color = currColor;
                    break;

                }
                else
                {
                    tutorialSprite.color = currColor;
                    paddleSprite.color = currColor;
                }
            }
            else
            {
                //make sure that paddle fades out if fadeout is true when it's the first time it's lerping
                currColor.a = Mathf.MoveTowards(currColor.a, 0, Time.deltaTime/2);
                tutorialSprite.color = currColor;
                paddleSprite.color = currColor;
                if(currColor.a < paddleSprite.color.a)
                {
                    paddleSprite.color = currColor;
                    tutorialSprite.color = currColor;
                }
                // Ending here resets fadeOut and hides both sprites, leaving them ready for the
                // next StartTutorial.
                if (tutorialSprite.color.a < 0.01f)
                {
                    fadeOut = false;
                    tutorialSprite.enabled = false;
                    paddleSprite.enabled = false;
                    yield break;
                }
            }
                yield return 0f;
        }
        // Each phase below eases toward a target, snaps to it past a threshold, then starts the
        // next phase.
        while (true)
        {
            while (true)
            {
                // Uses the current position each frame, so movement slows as the target nears;
                // hence the threshold below.
                paddleTutorial.position = Vector3.Slerp(paddleTutorial.position, paddleGoal1, Time.deltaTime*1.5f);
                tempVec.x = paddleTutorial.localPosition.x;
                // Puts the paddle on a circle of radius 6 centred at local (0, 0.2); x = -1.5
                // gives y ≈ 6.01. The square root is only real for local x between -6 and 6.
                tempVec.y = 0.2f + Mathf.Sqrt(36 - Mathf.Abs(paddleTutorial.localPosition.x * paddleTutorial.localPosition.x));
                paddleTutorial.localPosition = tempVec;
                // Hand follows 0.5 to the right of the paddle's local x at a fixed world y of
                // -4.75, matching handOrigin when x is 0.
                tempVec.x += 0.5f;
                tempVec.y = -4.75f;
                handTutorial.position = tempVec;
                // Tilts 10 degrees per unit of local x, against its sign; local x = -1.5 gives +15
                // degrees.
                tilt = -(paddleTutorial.localPosition.x / 9) * 90;
                paddleTutorial.rotation = Quaternion.Euler(0, 0, tilt);
                // Threshold sits just before paddleGoal1's x = -1.5; the snap then puts the paddle
                // back on the arc with matching hand and tilt.
                if (paddleTutorial.position.x < -1.42f)
                {
                    paddleTutorial.position = paddleGoal1;
                    tempVec.x = paddleTutorial.localPosition.x;
                    tempVec.y = 0.2f + Mathf.Sqrt(36 - Mathf.Abs(paddleTutorial.localPosition.x * paddleTutorial.localPosition.x));
                    paddleTutorial.localPosition = tempVec;
                    tempVec.x += 0.5f;
                    tempVec.y = -4.75f;
                    handTutorial.position = tempVec;
                    tilt = -(paddleTutorial.localPosition.x / 9) * 90;
                    paddleTutorial.rotation = Quaternion.Euler(0, 0, tilt);
                    break;
                }
                else
                {
                    yield return 0f;
                    // Fade is checked only after a frame yield, so a frame that hits the threshold
                    // skips fading.
                    if (fadeOut)
                    {
                        currColor.a = Mathf.MoveTowards(currColor.a, 0, Time.deltaTime / 2);
                        tutorialSprite.color = currColor;
                        paddleSprite.color = currColor;
                        if (currColor.a < paddleSprite.color.a)
                        {
                            paddleSprite.color = currColor;
                            tutorialSprite.color = currColor;
                        }
                        if (tutorialSprite.color.a < 0.01f)
                        {
                            fadeOut = false;
                            tutorialSprite.enabled = false;
                            paddleSprite.enabled = false;
                            yield break;
                        }

                    }
                }
            }
            while (true)
            {
                // Eases back toward the top of the arc in local space, at the same rate as the
                // outward swing.
                paddleTutorial.localPosition = Vector3.Slerp(paddleTutorial.localPosition, paddleOrigin, Time.deltaTime * 1.5f);
                tempVec.x = paddleTutorial.localPosition.x;
                tempVec.y = 0.2f + Mathf.Sqrt(36 - Mathf.Abs(paddleTutorial.localPosition.x * paddleTutorial.localPosition.x));
                paddleTutorial.localPosition = tempVec;
                tempVec.x += 0.5f;
                tempVec.y = -4.75f;
                handTutorial.position = tempVec;
                tilt = -(paddleTutorial.localPosition.x / 9) * 90;
                paddleTutorial.rotation = Quaternion.Euler(0, 0, tilt);
                // Passing x = -0.08 counts as reaching the centre, where the paddle snaps to
                // paddleOrigin.
                if (paddleTutorial.position.x > -0.08f)
                {
                    paddleTutorial.localPosition = paddleOrigin;
                    tempVec.x = paddleTutorial.localPosition.x;
                    tempVec.y = 0.2f + Mathf.Sqrt(36 - Mathf.Abs(paddleTutorial.localPosition.x * paddleTutorial.localPosition.x));
                    paddleTutorial.localPosition = tempVec;
                    tempVec.x += 0.5f;
                    tempVec.y = -4.75f;
                    handTutorial.position = tempVec;
                    tilt = -(paddleTutorial.localPosition.x / 9) * 90;
                    paddleTutorial.rotation = Quaternion.Euler(0, 0, tilt);
                    break;
                }
                else
                {
                    yield return 0f;
                    if (fadeOut)
                    {
                        currColor.a = Mathf.MoveTowards(currColor.a, 0, Time.deltaTime / 2);
                        tutorialSprite.color = currColor;
                        paddleSprite.color = currColor;
                        if (currColor.a < paddleSprite.color.a)
                        {
                            paddleSprite.color = currColor;
                            tutorialSprite.color = currColor;
                        }
                        if (tutorialSprite.color.a < 0.01f)
                        {
                            fadeOut = false;
                            tutorialSprite.enabled = false;
                            paddleSprite.enabled = false;
                            yield break;
                        }
                    }
                }
            }
            while (true)
            {
                // Same swing as the first phase, aimed right at paddleGoal2.
                paddleTutorial.position = Vector3.Slerp(paddleTutorial.position, paddleGoal2, Time.deltaTime * 1.5f);
                tempVec.x = paddleTutorial.localPosition.x;
                tempVec.y = 0.2f + Mathf.Sqrt(36 - Mathf.Abs(paddleTutorial.localPosition.x * paddleTutorial.localPosition.x));
                paddleTutorial.localPosition = tempVec;
                tempVec.x += 0.5f;
                tempVec.y = -4.75f;
                handTutorial.position = tempVec;
                tilt = -(paddleTutorial.localPosition.x / 9) * 90;
                paddleTutorial.rotation = Quaternion.Euler(0, 0, tilt);
                // Threshold sits just before paddleGoal2's x = 2.
                if (paddleTutorial.position.x > 1.92f)
                {
                    paddleTutorial.position = paddleGoal2;
                    tempVec.x = paddleTutorial.localPosition.x;
                    tempVec.y = 0.2f + Mathf.Sqrt(36 - Mathf.Abs(paddleTutorial.localPosition.x * paddleTutorial.localPosition.x));
                    paddleTutorial.localPosition = tempVec;
                    tempVec.x += 0.5f;
                    tempVec.y = -4.75f;
                    handTutorial.position = tempVec;
                    tilt = -(paddleTutorial.localPosition.x / 9) * 90;
                    paddleTutorial.rotation = Quaternion.Euler(0, 0, tilt);
                    break;
                }
                else
                {
                    yield return 0f;
                    if (fadeOut)
                    {
                        currColor.a = Mathf.MoveTowards(currColor.a, 0, Time.deltaTime / 2);
                        tutorialSprite.color = currColor;
                        paddleSprite.color = currColor;
                        if (currColor.a < paddleSprite.color.a)
                        {
                            paddleSprite.color = currColor;
                            tutorialSprite.color = currColor;
                        }
                        if (tutorialSprite.color.a < 0.01f)
                        {
                            fadeOut = false;
                            tutorialSprite.enabled = false;
                            paddleSprite.enabled = false;
                            yield break;
                        }

                    }
                }
            }
            while (true)
            {
                // The final return uses factor 3 instead of 1.5, so it closes the gap about twice
                // as fast per frame.
                paddleTutorial.localPosition = Vector3.Slerp(paddleTutorial.localPosition, paddleOrigin, Time.deltaTime * 3f);
                tempVec.x = paddleTutorial.localPosition.x;
                tempVec.y = 0.2f + Mathf.Sqrt(36 - Mathf.Abs(paddleTutorial.localPosition.x * paddleTutorial.localPosition.x));
                paddleTutorial.localPosition = tempVec;
                tempVec.x += 0.5f;
                tempVec.y = -4.75f;
                handTutorial.position = tempVec;
                tilt = -(paddleTutorial.localPosition.x / 9) * 90;
                paddleTutorial.rotation = Quaternion.Euler(0, 0, tilt);
                if (paddleTutorial.position.x < 0.08f)
                {
                    paddleTutorial.localPosition = paddleOrigin;
                    tempVec.x = paddleTutorial.localPosition.x;
                    tempVec.y = 0.2f + Mathf.Sqrt(36 - Mathf.Abs(paddleTutorial.localPosition.x * paddleTutorial.localPosition.x));
                    paddleTutorial.localPosition = tempVec;
                    tempVec.x += 0.5f;
                    tempVec.y = -4.75f;
                    handTutorial.position = tempVec;
                    tilt = -(paddleTutorial.localPosition.x / 9) * 90;
                    paddleTutorial.rotation = Quaternion.Euler(0, 0, tilt);
                    break;
                }
                else
                {
                    yield return 0f;
                    if (fadeOut)
                    {
                        currColor.a = Mathf.MoveTowards(currColor.a, 0, Time.deltaTime / 2);
                        tutorialSprite.color = currColor;
                        paddleSprite.color = currColor;
                        if (currColor.a < paddleSprite.color.a)
                        {
                            paddleSprite.color = currColor;
                            tutorialSprite.color = currColor;
                        }
                        if (tutorialSprite.color.a < 0.01f)
                        {
                            fadeOut = false;
                            tutorialSprite.enabled = false;
                            paddleSprite.enabled = false;
                            yield break;
                        }
                    }
                }
            }
            // Pauses at the top before the four-phase cycle repeats.
            yield return Timing.WaitForSeconds(0.5f);
        }
    }
}
