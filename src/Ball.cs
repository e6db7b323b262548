/*
 * Drives a bouncing ball. DropBall puts it at a random x above the play area and lets it fall;
 * once it is below y 5, the top collider comes back on, hasStarted is set and the spawner
 * restarts. Each hit on an object tagged "P" sets a new velocity from paddle score bands, then
 * runs SquashDown, which freezes the body, plays squash and stretch scaling, and restores the
 * saved velocity. The flags isDropping, isSquashing and paused stop Update from rotating the ball
 * and moving the tails during those phases.
 */
using UnityEngine;
using MovementEffects;
using System.Collections.Generic;

public class Ball : MonoBehaviour
{
    public Paddle paddle;
    public SetUpGame setupgame;
    public LevelManager levelManager;
    public BoxCollider2D topCollider;
    public EnemySpawner spawner;
    public Rigidbody2D myBody;
    public bool hasStarted;
    public Transform tail1;
    public Transform tail2;
    public Vector3 lastPos = new Vector3();
    public Vector3 tailPos1 = new Vector3();
    public Vector3 tailPos2 = new Vector3();
    public Vector3 tailPos3 = new Vector3();
    public ParticleSystem myTailParticles;

    private bool isSquashing = false;
    private bool isDropping = false;
    private bool paused = false;
    private Vector3 normal = new Vector3(0.6f, 0.6f, 1);
    private Vector3 squash = new Vector3(0.7f, 0.4f, 1);
    private Vector3 stretch = new Vector3(0.4f, 0.8f, 1);
    public Transform myTrans;
    public Transform rotateTrans;
    public CircleCollider2D myCollider;
    private float gravityMult = 1;

private void Update()
{
    if(!isSquashing && !isDropping)
    {
        if(myBody.velocity != Vector2.zero)
        {
            // Atan2 gives the travel angle in degrees, and subtracting 90 points the sprite's up
            // axis along the velocity. For example, a velocity of (0, 5) gives 90 - 90 = 0, so
            // there is no rotation.
            rotateTrans.rotation = Quaternion.AngleAxis(Mathf.Atan2(myBody.velocity.y,myBody.velocity.x) * 180 / Mathf.PI - 90, Vector3.forward);
        }
    

        if(!paused)
        {
            // Shifts the position history once per frame, so tail2 trails two frames behind the
            // ball and tail1 trails one frame behind.
            tailPos2 = tailPos1;
            tailPos1 = lastPos;
            lastPos = rotateTrans.position;
            tail1.position = tailPos1;
            tail2.position = tailPos2;
        }
    }
}



public void DropBall()
{
    gravityMult = 1;
    myCollider.enabled = true;
    Timing.RunCoroutine(DropAsteroid());
}

IEnumerator<float> DropAsteroid()
{
    // The start x lies within ±paddle.totalWidth, and the horizontal push always points toward the
    // centre: a negative x gives a positive speed.
    myTrans.position = new Vector3(Random.Range(-paddle.totalWidth,paddle.totalWidth),6.3f,0);
    isDropping = true;
    topCollider.enabled = false;
    myBody.velocity = new Vector2(Random.Range(0.1f,15f) * (myTrans.position.x < 0 ? 1 : -1) , 0);
    myTrans.rotation = Quaternion.identity;
    myTrans.localScale = Vector3.one * 0.6f;
    paddle.myCollider.enabled = true;
    isSquashing = false;
    // Setting all three history points to the start point stops the tails from streaking from the
    // ball's previous spot.
    tailPos2 = myTrans.position;
    tailPos1 = myTrans.position;
    lastPos = myTrans.position;
    myBody.gravityScale = gravityMult;
    yield return 0f;

    // The object is activated only after one frame has passed with its new position and velocity
    // already set.
    gameObject.SetActive(true);

    // Polls once per frame until the ball falls below y 5. Calling stop and then start on the
    // spawner restarts spawning.
    while(true)
    {
        yield return 0f;
        if(myTrans.position.y < 5)
        {
            break;
        }
    }

    topCollider.enabled = true;
    hasStarted = true;
    isDropping = false;
    spawner.StopSpawning();
    spawner.StartSpawning();
}

Vector2 tweak = new Vector2();
float cap = 15;
float score;
float min;

Vector2 newvec = new Vector2();
void OnCollisionEnter2D(Collision2D collision)
{
    // Requiring hasStarted means paddle contacts during the drop are ignored.
    if(hasStarted && collision.gameObject.CompareTag("P"))
    {
        tweak = Vector2.zero;
        cap = 15;

        score = paddle.GetScore();
        min = 11.25f;
        // Higher score bands widen the random tweak, raise the cap and lower gravity. For example,
        // score 4 gives min 11.25 + 0.2 = 11.45 and cap 15, while score 120 gives min 12.2, cap 24
        // and gravityScale 0.5.
        if(score < 10)
        {
            tweak = new Vector2(Random.Range(-0.1f,0.1f),Random.Range(0f,0.2f));
            cap = 15 ;
            gravityMult = 1;
            min = 11.25f + 0.05f * score;
        }
        else if(score < 15)
        {
            tweak = new Vector2(Random.Range(-0.1f,0.1f),Random.Range(0f,0.2f));
            cap = 15;
            min = 11.8f;
            gravityMult = 1;
        }
        else if(score < 25)
        {
            tweak = new Vector2(Random.Range(-0.1f,0.1f),Random.Range(0f,0.2f));
            cap = 15;
            min = 12f;
            gravityMult = 1;
        }
        else if(score < 50)
        {
            tweak = new Vector2(Random.Range(-0.2f,0.2f),Random.Range(0f,0.3f));
            cap = 18;
            min = 12.05f;
            gravityMult = 1;
        }
        else if(score < 75)
        {
            tweak = new Vector2(Random.Range(-0.3f,0.3f),Random.Range(0f,0.4f));
            cap = 21;
            min = 12.1f;
            gravityMult = 0.85f;
        }
        else if(score < 100)
        {
            tweak = new Vector2(Random.Range(-0.4f,0.4f),Random.Range(0f,0.5f));
            cap = 24;
            min = 12.15f;
            gravityMult = 0.65f;
        }
        else if(score < 150)
        {
            tweak = new Vector2(Random.Range(-0.4f,0.4f),Random.Range(0f,0.5f));
            cap = 24;
            min = 12.2f;
            gravityMult = 0.5f;
        }
        else if(score < 200)
        {
            tweak = new Vector2(Random.Range(-0.5f,0.5f),Random.Range(0f,0.6f));
            cap = 25;
            min = 12.25f;
            gravityMult = 0.35f;
        }
        else
        {
            tweak = new Vector2(Random.Range(-0.5f,0.5f),Random.Range(0f,0.6f));
            cap = 30;
            min = 12.3f;
            gravityMult = 0.2f;
        }

        // Example: an incoming velocity of (2.9, -13) plus a tweak of (0.05, 0.1) gives (2.95,
        // -12.9). The y clamp then lifts it to min, so the ball always leaves upward at a speed
        // between min and cap, with x held within ±3.
        newvec = myBody.velocity + tweak;
        newvec.x = Mathf.Clamp(newvec.x, -3,3);
        newvec.y = Mathf.Clamp(newvec.y, min, cap);

        myBody.velocity = newvec;

        // Kills any squash still running so two coroutines never drive the body and scale at once.
        // The new one is tagged "squash" so the next hit can kill it as well.
        Timing.KillCoroutines("squash");
        myTailParticles.Play();
        paused = false;

        myBody.mass = 1;
        myBody.gravityScale = gravityMult;
        myTrans.localScale = Vector3.one * 0.6f;
        // SquashDown copies myBody.velocity before zeroing it, so the clamped velocity set just
        // above is the one it restores.
        Timing.RunCoroutine(SquashDown(collision.contacts[0].point, collision.relativeVelocity), "squash");
    }
}

Vector2 velox = new Vector2();
float angvelox;
Vector3 amt;
float yInc;
Vector3 squashPos;
Vector3 stretchPos;
float speedVal;
float angle;
float squashVal;

public IEnumerator<float> SquashDown(Vector2 point, Vector2 relVel)
{
    myTrans.rotation = paddle.transform.rotation;
    myTrans.position = point;
    rotateTrans.rotation = Quaternion.identity;
    isSquashing = true;
    // Velocity and angular velocity are saved, and the paddle collider is disabled while the body
    // is frozen, so the ball cannot hit again mid-animation.
    velox = myBody.velocity;
    angvelox = myBody.angularVelocity;
    paddle.myCollider.enabled = false;
    myBody.mass = 0;
    myBody.gravityScale = 0;
    myBody.velocity = Vector2.zero;
    myBody.angularVelocity = 0;

    squashPos = myTrans.localPosition;
    squashPos.y -= 0.15f;
    // Both squash and stretch offsets shift sideways with the relative velocity, with the squash
    // shift a third of the stretch shift (divided by 15 instead of 5).
    squashPos.x += relVel.x * Time.deltaTime / 15;

    stretchPos = myTrans.position;
    stretchPos.x += relVel.x * Time.deltaTime / 5;

    // Faster upward exits animate faster, and the floor is 0.85. For example, y 13.5 gives 1.5, so
    // each frame's easing step is 0.55 × 1.5 = 0.825.
    speedVal = Mathf.Max(velox.y / 9,0.85f);

    squashVal = 0;
    tail1.gameObject.SetActive(false);
    tail2.gameObject.SetActive(false);
    while(true)
    {
        // squashVal closes a fixed fraction of its gap to 1 each frame. With speedVal 1 it goes 0
        // → 0.55 → 0.7975, and so on. Lerp clamps t at 1, so a speedVal of about 1.82 or more
        // finishes in one frame.
        squashVal = Vector3.Lerp(Vector3.one * squashVal, Vector3.one, .55f * speedVal).x;
        myTrans.localScale = Vector3.Lerp(myTrans.localScale, squash, squashVal);
        myTrans.localPosition = Vector3.Lerp(myTrans.localPosition, squashPos, squashVal);

        // Past 0.98 the loop snaps the ball to its exact target scale and position before leaving.
        if(squashVal > 0.98f)
        {
            myTrans.localScale = squash;
            myTrans.localPosition = squashPos;
            yield return 0f;
            break;
        }
        yield return 0f;
    }

    angle = Mathf.Atan2(velox.y,velox.x) * 180 / Mathf.PI - 90;
    myTrans.rotation = Quaternion.AngleAxis(angle, Vector3.forward); 

    squashVal = 0;
    // The travel angle is handed to rotateTrans, and myTrans is reset to identity.
    rotateTrans.rotation = myTrans.rotation;
    myTrans.rotation = Quaternion.identity;
    while(true)
    {
        // Uses the same easing as the squash stage, at a faster rate of 0.75.
        squashVal = Vector3.Lerp(Vector3.one * squashVal, Vector3.one, .75f * speedVal).x;
        myTrans.localScale = Vector3.Lerp(myTrans.localScale, stretch, squashVal);
        myTrans.localPosition = Vector3.Lerp(myTrans.localPosition, stretchPos, squashVal);

        if(squashVal > 0.98f)
        {
            myTrans.localPosition = stretchPos;
            myTrans.localScale = stretch;
            yield return 0f;
            break;
        }

        yield return 0f;
    }

    myBody.mass = 1;
    myBody.gravityScale = gravityMult;
    myBody.angularVelocity = angvelox;
    myBody.velocity = velox;

    while(true)
    {
        // Scale closes 20% of its gap to normal each frame.
        myTrans.localScale = Vector3.Lerp(myTrans.localScale, normal, 0.2f);

        // Once the ball has nearly recovered and the tails are hidden, the history is reset to the
        // current position and the flags are cleared so Update resumes.
        if(myTrans.localScale.y < 0.65f && !tail1.gameObject.activeInHierarchy)
        {
            rotateTrans.rotation = myTrans.rotation;
            myTrans.rotation = Quaternion.identity;
            lastPos = rotateTrans.position;
            tailPos1 = lastPos;
            tailPos2 = lastPos;
            tail1.position = lastPos;
            tail2.position = lastPos;
            isSquashing = false;
            paused = false;
        }

        // Below 0.61 the ball snaps to normal scale, turns the paddle collider back on, shows the
        // tails and ends the coroutine.
        if(myTrans.localScale.y < 0.61f)
        {
            myTrans.localScale = normal;
            paddle.myCollider.enabled = true;
            tail1.gameObject.SetActive(true);
            tail2.gameObject.SetActive(true);
            yield break;
        }

        yield return 0f;
    }
}







}
