/*
 * Moves a planet vertically in world space. GoUp places it below and Rise eases it up to MAX_VEC,
 * after which Update bounces it between MAX_VEC and MIN_VEC. GoDown stops the bounce and Fall
 * eases it down until below the given minimum, then hides it. The "upCo" and "downCo" coroutines
 * each kill the other on start. Because tempVec only ever has y written, every move puts x and z
 * at 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MovementEffects;

public class OverPlanetController : MonoBehaviour 
{
    private Vector3 MAX_VEC = new Vector3(0, -1.5f, 0);
    private Vector3 MIN_VEC = new Vector3(0, -2.5f, 0);

    private Vector3 tempVec = Vector3.zero;
    private bool shouldBounce, goingUp;
    public float bounceSpeed;

    public Transform myTrans;

    void Update()
    {
        if(shouldBounce)
        {
            if(goingUp)
            {
                // Aiming 0.2 past each bound lets the eased Lerp actually cross it, since Lerp
                // alone only nears its target.
                tempVec.y = Mathf.Lerp(myTrans.position.y, MAX_VEC.y + 0.2f, 1f*Time.deltaTime);
                myTrans.position = tempVec;
                if(myTrans.position.y > MAX_VEC.y)
                {
                    myTrans.position = MAX_VEC;
                    goingUp = false;
                }
            }
            else
            {
                tempVec.y = Mathf.Lerp(myTrans.position.y, MIN_VEC.y - 0.2f, 1.2f*Time.deltaTime);
                myTrans.position = tempVec;
                if(myTrans.position.y < MIN_VEC.y)
                {
                    myTrans.position = MIN_VEC;
                    goingUp = true;
                }
            }
        }
    }

    public void GoUp()
    {
        Timing.KillCoroutines("downCo");
        // The x of -2.25 holds only until Rise's first write resets x to 0.
        myTrans.position = new Vector3(-2.25f, -5, 0);
        Timing.RunCoroutine(Rise(), "upCo");
    }

    IEnumerator<float> Rise()
    {
        while(true)
        {
            tempVec.y = Mathf.Lerp(myTrans.position.y, MAX_VEC.y + 0.2f, Time.deltaTime*2f);
            myTrans.position = tempVec;
            if(myTrans.position.y > MAX_VEC.y)
            {
                myTrans.position = MAX_VEC;
                shouldBounce = true;
                yield break;
            }
            yield return 0f;
        }
    }

    public void GoDown(float min)
    {
        Timing.KillCoroutines("upCo");
        Timing.RunCoroutine(Fall(min), "downCo");
    }

    IEnumerator<float> Fall(float min)
    {
        // Clearing the flag first stops Update from also moving the planet.
        shouldBounce = false;
        yield return 0f;
        while(true)
        {
            // The target y is -5.2, which the eased fall never quite reaches, so the loop ends
            // only if min lies above -5.2.
            tempVec.y = Mathf.Lerp(myTrans.position.y, MIN_VEC.y - 2.7f, Time.deltaTime*2.5f);
            myTrans.position = tempVec;
            if(myTrans.position.y < min)
            {
                gameObject.SetActive(false);
                // Parks it at y -5, out of the bounce range, while hidden.
                myTrans.position = MIN_VEC - new Vector3(0,2.5f,0);
                yield break;
            }
            yield return 0f;
        }
    }
}
