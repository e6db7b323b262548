using UnityEngine;

/// <summary>
/// On the earth: the round ends when the asteroid reaches it.
/// </summary>
public class EarthCollider : MonoBehaviour {
	public Paddle paddle;
	public Ball ball;

	public void OnCollisionEnter2D(Collision2D other) {
		if (other.gameObject.CompareTag("B") && ball.hasStarted) {
			paddle.LoseLife ();
		}
	}
}
