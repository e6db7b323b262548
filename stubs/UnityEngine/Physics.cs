// Stand-in for Unity's 2D physics: a Rigidbody2D moves its object by its velocity under gravity
// times gravityScale every frame; colliders only have enabled and offset, and Engine.Collide
// delivers a Collision2D when the start asks.

namespace UnityEngine
{
	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float angularVelocity;
		public float mass = 1;
		public float gravityScale = 1;

		internal void Simulate (float deltaTime)
		{
			velocity = velocity + Engine.gravity * (gravityScale * deltaTime);
			transform.position = transform.position + (Vector3)(velocity * deltaTime);
		}
	}

	public class Collider2D : Behaviour
	{
		public Vector2 offset;
	}

	public class BoxCollider2D : Collider2D
	{
	}

	public class CircleCollider2D : Collider2D
	{
	}

	public class EdgeCollider2D : Collider2D
	{
	}

	public struct ContactPoint2D
	{
		public Vector2 point;
	}

	public class Collision2D
	{
		public GameObject gameObject { get; }
		public Vector2 relativeVelocity { get; }
		public ContactPoint2D[] contacts { get; }

		internal Collision2D (GameObject other, Vector2 relativeVelocity, Vector2 point)
		{
			gameObject = other;
			this.relativeVelocity = relativeVelocity;
			contacts = new[] { new ContactPoint2D { point = point } };
		}
	}
}
