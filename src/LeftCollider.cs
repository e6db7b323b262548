/*
 * When a B-tagged object hits after the ball has started, this plays a boom and shakes the camera
 * along dirVec, both scaled by horizontal impact speed.
 */
using UnityEngine;

public class LeftCollider : MonoBehaviour {
	public AudioSource boomSound;
	public CameraShake shake;
	public Ball ball;
	public LevelManager levelMan;

	public Vector3 dirVec;

	public void OnCollisionEnter2D(Collision2D other) {
		if (other.gameObject.CompareTag("B") && ball.hasStarted) {
			if (!levelMan.audioIsMuted) {
			boomSound.PlayOneShot (boomSound.clip, Mathf.Abs (other.relativeVelocity.x) / 15);
			}
			shake.ShakeDir (dirVec, Mathf.Abs(other.relativeVelocity.x));
		}
	}
}
