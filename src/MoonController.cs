/*
 * Animates the moon sprite group between a main-menu pose, an options pose, a game-over pose and a
 * parked spot below, plus an idle vertical bob. Each public entry point kills every coroutine
 * tagged "j" and starts a new one under the same tag, so an earlier transition or the bob stops
 * writing the transform before the next begins. Transitions chain by starting further "j"
 * coroutines, and each appearing routine ends by resetting the bob endpoints and restarting
 * pulseCo. Start fills overMaxScale and overPos2 from the camera aspect, so the game-over pose
 * depends on it having run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MovementEffects;

public class MoonController : MonoBehaviour 
{

    /// <summary>
    /// The one transform every routine moves and scales; all targets below are local positions.
    /// </summary>
    public Transform myTrans;

    /// <summary>
    /// Tinted toward darkColor while receding and back to white while appearing; all three
    /// renderers always switch sorting layers together.
    /// </summary>
    public SpriteRenderer sr1;

    public SpriteRenderer sr2;

    /// <summary>
    /// Its sprite and scale are swapped between playSprite/playScale and backSprite/backScale by
    /// AppearMain and AppearOptions.
    /// </summary>
    public SpriteRenderer sr3;

    public Sprite playSprite;

    public Sprite backSprite;

    public Color darkColor;

    /// <summary>
    /// Upper and lower endpoints of pulseCo's bob, set to the rest position plus and minus
    /// incrementVec, or twice it for the main pose; at the main rest (0,0,0) they are (0,0.2,0) and
    /// (0,-0.2,0).
    /// </summary>
    private Vector3 myPos1;
    private Vector3 myPos2;

    private Vector3 mainMinScale1 = new Vector3(1.5f, 1.5f, 1f);

    private Vector3 mainMinScale2 = new Vector3(1.2f, 1.2f, 1f);

    private Vector3 mainMaxScale = new Vector3(3f, 3f, 1f);

    private Vector3 optionsMaxScale = new Vector3(2.7f, 2.7f, 1f);

    /// <summary>
    /// Replaced in Start by a value from the camera aspect.
    /// </summary>
    private Vector3 overMaxScale = Vector3.one;

    /// <summary>
    /// Left point the moon recedes to; arrival is tested as x &lt; -7.48.
    /// </summary>
    private Vector3 mainMinPos1 = new Vector3(-7.5f, 2f, 0f);

    /// <summary>
    /// Parked spot below the view, used between transitions.
    /// </summary>
    private Vector3 mainMinPos2 = new Vector3(0f, -4.5f, 0f);

    private Vector3 mainMaxPos1 = new Vector3(7.5f, 2f, 0f);

    private Vector3 mainMaxPos2 = Vector3.zero;

    private Vector3 overPos1 = new Vector3(-6.75f, 3f, 0f);

    /// <summary>
    /// Its y is replaced in Start by a value from the camera aspect.
    /// </summary>
    private Vector3 overPos2 = new Vector3(0f, 4.5f, 0f);

    /// <summary>
    /// Only steered toward: loops that use it stop once x passes -4, short of its x of -2.
    /// </summary>
    private Vector3 overPos3 = new Vector3(-2f, 4f, 0f);

    private Vector3 optionsMaxPos = new Vector3(-2.5f, -2f, 0f);

    private Vector3 playScale = new Vector3(0.325f, 0.325f, 1f);

    private Vector3 backScale = new Vector3(0.48797655f,0.48797655f, 1f);

    private Vector3 incrementVec = new Vector3(0f, .1f, 0f);

    /// <summary>
    /// Rate for pulseCo; each frame covers a fraction deltaTime*1.5 of the remaining gap.
    /// </summary>
    private float speed = 1.5f;

	// Use this for initialization
	void Start () 
    {
        // Start the bob around the position the scene placed the moon at.
        myPos1 = myTrans.localPosition + incrementVec*2;
        myPos2 = myTrans.localPosition - incrementVec*2;
        Timing.RunCoroutine(pulseCo(), "j");

        // With aspect 0.5625, (1-0.5625)*3 = 1.3125, so the scale is 1.3125; any aspect above 2/3
        // gives under 1 and Max keeps it at 1.
        overMaxScale = new Vector3(Mathf.Max(1f, (1f-Camera.main.aspect)*3f), Mathf.Max((1f-Camera.main.aspect)*3f, 1f), 1f);

        // With aspect 0.5625 this gives y = 4 + 0.73125 = 4.73125.
        overPos2.y = 4f + Camera.main.aspect*1.3f;
	}

    public void DisappearFromMain()
    {
        // Stops the bob and any running transition so they do not keep writing myTrans alongside
        // the new one.
        Timing.KillCoroutines("j");
        Timing.RunCoroutine(DisappearMain(0), "j");
    }

    public void DisappearOptions()
    {
        Timing.KillCoroutines("j");
        Timing.RunCoroutine(DisappearMain(1), "j");
    }

    public void DisappearToGame()
    {
        Timing.KillCoroutines("j");
        Timing.RunCoroutine(DisappearMain(2), "j");
    }

    public void DisappearGameOver(bool shouldAppear)
    {
        Timing.KillCoroutines("j");
        // Reactivates the object, which the non-appearing path of DisappearOver switches off at
        // its end.
        gameObject.SetActive(true);
        Timing.RunCoroutine(DisappearOver(shouldAppear), "j");
    }

    public void AppearToGameOver()
    {
        Timing.KillCoroutines("j");
        Timing.RunCoroutine(AppearOver(),"j");
    }

    /// <summary>
    /// With shouldAppear the moon slides left to overPos1, moves right until x passes -4, then
    /// chains into AppearMain; otherwise it drifts to mainMinPos1, parks at mainMinPos2 and
    /// deactivates.
    /// </summary>
    IEnumerator<float> DisappearOver(bool shouldAppear)
    {
        if(shouldAppear)
        {
            while(true)
            {
                // Vector3.Slerp interpolates direction and length as seen from the local origin,
                // so the path can arc; the fraction deltaTime*6 of the remaining gap per frame
                // means the approach only nears the target, hence the tolerance test.
                myTrans.localPosition = Vector3.Slerp(myTrans.localPosition, overPos1, Time.deltaTime*6f);
                myTrans.localScale = Vector3.Slerp(myTrans.localScale, mainMinScale2, Time.deltaTime*6f);
                sr1.color = Color.Lerp(sr1.color, darkColor, Time.deltaTime*2f);
                // Arrival assumes the moon comes from the right; if it is already left of -6.73
                // the test passes on the first frame.
                if(myTrans.localPosition.x < overPos1.x + 0.02f)
                {
                    myTrans.localScale = mainMinScale2;
                    myTrans.localPosition = overPos1;
                    break;
                }
                yield return 0f;
            }

            // Receding moves all three renderers off the UI layer.
            sr1.sortingLayerName = "Default";
            sr2.sortingLayerName = "Default";
            sr3.sortingLayerName = "Default";

            while(true)
            {
                // MoveTowards moves at a constant 5 units per second, unlike the eased Slerp
                // before it.
                myTrans.localPosition = Vector3.MoveTowards(myTrans.localPosition, overPos3, Time.deltaTime*5f);
                myTrans.localScale = Vector3.MoveTowards(myTrans.localScale, Vector3.one, Time.deltaTime*6f);
                if(myTrans.localPosition.x > -4f)
                {
                    // Snaps to mainMinScale1 so AppearMain starts from that scale.
                    myTrans.localScale = mainMinScale1;
                    myTrans.localPosition = overPos3;
                    break;
                }
                yield return 0f;
            }

            Timing.RunCoroutine(AppearMain(),"j");
        }
        else
        {
            while(true)
            {
                // Lerp with t = deltaTime covers about 1.7% of the gap per frame at 60 fps, so
                // this exit is slow.
                myTrans.localPosition = Vector3.Lerp(myTrans.localPosition, mainMinPos1, Time.deltaTime);
                myTrans.localScale = Vector3.Slerp(myTrans.localScale, mainMinScale2, Time.deltaTime*2f);
                sr1.color = Color.Lerp(sr1.color, darkColor, Time.deltaTime*2f);
                if(myTrans.localPosition.x < mainMinPos1.x + 0.02f)
                {
                    myTrans.localScale = mainMinScale2;
                    myTrans.localPosition = mainMinPos1;
                    break;
                }
                yield return 0f;
            }

            sr1.sortingLayerName = "Default";
            sr2.sortingLayerName = "Default";
            sr3.sortingLayerName = "Default";

            // Leaves it at the parked spot and scale that later appearing routines expect.
            myTrans.localScale = mainMinScale2;
            myTrans.localPosition = mainMinPos2;
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// next chooses what follows: 0 opens options and 1 returns to main. Any other value,
    /// such as 2 when entering the game, leaves the moon parked below.
    /// </summary>
    IEnumerator<float> DisappearMain(int next)
    {
        while(true)
        {
            // First leg: eased slide to the left point while shrinking and darkening.
            myTrans.localPosition = Vector3.Lerp(myTrans.localPosition, mainMinPos1, Time.deltaTime*10f);
            myTrans.localScale = Vector3.Slerp(myTrans.localScale, mainMinScale1, Time.deltaTime*12f);
            sr1.color = Color.Lerp(sr1.color, darkColor, Time.deltaTime*5f);
            if(myTrans.localPosition.x < mainMinPos1.x + 0.02f)
            {
                myTrans.localScale = mainMinScale1;
                myTrans.localPosition = mainMinPos1;
                break;
            }
            yield return 0f;
        }

        sr1.sortingLayerName = "Default";
        sr2.sortingLayerName = "Default";
        sr3.sortingLayerName = "Default";

        // Second leg: constant-speed move toward overPos3 until x passes -4.
        while(true)
        {
            myTrans.localPosition = Vector3.MoveTowards(myTrans.localPosition, overPos3, Time.deltaTime*8f);
            myTrans.localScale = Vector3.MoveTowards(myTrans.localScale, mainMinScale2, Time.deltaTime*2f);
            sr1.color = Color.Lerp(sr1.color, darkColor, Time.deltaTime*9f);
            if(myTrans.localPosition.x > -4f)
            {
                myTrans.localScale = mainMinScale2;
                // Snaps to mainMinPos2, not overPos3, so the next appearing routine starts from
                // the parked spot.
                myTrans.localPosition = mainMinPos2;
                break;
            }
            yield return 0f;
        }

        if(next == 0)
        {
            Timing.RunCoroutine(AppearOptions(), "j");
        }
        else if(next == 1)
        {
            Timing.RunCoroutine(AppearMain(), "j");
        }
    }

    /// <summary>
    /// After a half-second pause, the moon jumps to (5,0,0), takes the back icon and eases left and
    /// down into the options pose, then starts the bob.
    /// </summary>
    IEnumerator<float> AppearOptions()
    {
        yield return Timing.WaitForSeconds(0.5f);
        // Starting right of optionsMaxPos makes the x < -2.48 arrival test valid.
        myTrans.localPosition = new Vector3(5, 0, 0);

        sr1.sortingLayerName = "UI";
        sr2.sortingLayerName = "UI"; 
        sr3.sortingLayerName = "UI";

        sr3.transform.localScale = backScale;
        sr3.sprite = backSprite;

        while(true)
        {
            myTrans.localPosition = Vector3.Lerp(myTrans.localPosition, optionsMaxPos, Time.deltaTime*3f);
            myTrans.localScale = Vector3.Slerp(myTrans.localScale, optionsMaxScale, Time.deltaTime*4f);
            sr1.color = Color.Lerp(sr1.color, Color.white, Time.deltaTime*4f);

            if(myTrans.localPosition.x < optionsMaxPos.x + 0.02f)
            {
                myTrans.localScale = optionsMaxScale;
                myTrans.localPosition = optionsMaxPos;
                // A single incrementVec gives a bob of plus or minus 0.1, half that of the main
                // pose.
                myPos1 = myTrans.localPosition + incrementVec;
                myPos2 = myTrans.localPosition - incrementVec;
                sr1.color = Color.white;
                Timing.RunCoroutine(pulseCo(), "j");
                // Ends this routine; the bob carries on under the same tag.
                yield break;
            }
            yield return 0f;
        }
    }

    IEnumerator<float> AppearMain()
    {
        // The play icon is set before the pause so it is in place when the moon shows.
        sr3.transform.localScale = playScale;
        sr3.sprite = playSprite;

        yield return Timing.WaitForSeconds(0.4f);
        // First leg runs right from (4,3,0) at 7.5 units per second until x passes 7.48, then
        // snaps to mainMaxPos1.
        myTrans.localPosition = new Vector3(4, 3, 0);

        while(true)
        {
            myTrans.localPosition = Vector3.MoveTowards(myTrans.localPosition, mainMaxPos1, Time.deltaTime*7.5f);
            myTrans.localScale = Vector3.MoveTowards(myTrans.localScale, mainMinScale1, Time.deltaTime*8f);
            sr1.color = Color.Lerp(sr1.color, Color.white, Time.deltaTime*4f);

            if(myTrans.localPosition.x > mainMaxPos1.x - 0.02f)
            {
                myTrans.localScale = mainMinScale1;
                myTrans.localPosition = mainMaxPos1;
                break;
            }
            yield return 0f;
        }
        // The UI layer is taken only after the first leg, for the swing in to the center.
        sr1.sortingLayerName = "UI";
        sr2.sortingLayerName = "UI"; 
        sr3.sortingLayerName = "UI";

        while(true)
        {
            // Second leg eases from x 7.5 toward the origin and up to scale 3; coming from the
            // right makes x < 0.02 the arrival test.
            myTrans.localPosition = Vector3.Slerp(myTrans.localPosition, mainMaxPos2, Time.deltaTime*3f);
            myTrans.localScale = Vector3.Slerp(myTrans.localScale, mainMaxScale, Time.deltaTime*4f);
            sr1.color = Color.Lerp(sr1.color, Color.white, Time.deltaTime*5f);

            if(myTrans.localPosition.x < mainMaxPos2.x + 0.02f)
            {
                myTrans.localScale = mainMaxScale;
                myTrans.localPosition = mainMaxPos2;
                myPos1 = myTrans.localPosition + incrementVec*2;
                myPos2 = myTrans.localPosition - incrementVec*2;
                sr1.color = Color.white;
                Timing.RunCoroutine(pulseCo(), "j");
                yield break;
            }
            yield return 0f;
        }
    }

    IEnumerator<float> AppearOver()
    {
        myTrans.localPosition = mainMinPos2;

        sr1.sortingLayerName = "UI";
        sr2.sortingLayerName = "UI"; 
        sr3.sortingLayerName = "UI";

        // Starting right of overPos2 (x 0) makes the x < 0.02 arrival test valid.
        myTrans.localPosition = new Vector3(6, 3, 0);

        while(true)
        {
            myTrans.localPosition = Vector3.Lerp(myTrans.localPosition, overPos2, Time.deltaTime*3f);
            myTrans.localScale = Vector3.Slerp(myTrans.localScale, overMaxScale, Time.deltaTime*4f);
            sr1.color = Color.Lerp(sr1.color, Color.white, Time.deltaTime*4f);

            if(myTrans.localPosition.x < overPos2.x + 0.02f)
            {
                myTrans.localScale = overMaxScale;
                myTrans.localPosition = overPos2;
                // Bob of plus or minus 0.1 around the game-over pose.
                myPos1 = myTrans.localPosition + incrementVec;
                myPos2 = myTrans.localPosition - incrementVec;
                sr1.color = Color.white;
                Timing.RunCoroutine(pulseCo(), "j");
                yield break;
            }
            yield return 0f;
        }
    }

    /// <summary>
    /// Endless bob: eases toward myPos2 until within 0.01 units (squared distance 0.0001), snaps,
    /// eases toward myPos1 the same way, snaps, waits a frame and repeats; it runs until the "j"
    /// tag is killed.
    /// </summary>
    IEnumerator<float> pulseCo()
    {
        while(true)
        {
            myTrans.localPosition = Vector3.Slerp(myTrans.localPosition, myPos2, Time.deltaTime*speed);
            if(Mathf.Abs(Vector3.SqrMagnitude(myTrans.localPosition-myPos2)) < 0.0001f)
            {
                myTrans.localPosition = myPos2;
            }
            else
            {
                yield return 0f;
                // Re-enters the outer loop, so the lower leg repeats each frame until close
                // enough.
                continue;
            }
            while(true)
            {
                myTrans.localPosition = Vector3.Slerp(myTrans.localPosition, myPos1, Time.deltaTime*speed);
                if(Mathf.Abs(Vector3.SqrMagnitude(myTrans.localPosition-myPos1)) < 0.0001f)
                {
                    myTrans.localPosition = myPos1;
                    break;
                }
                yield return 0f;
            }
            yield return 0f;
        }
    }
}
