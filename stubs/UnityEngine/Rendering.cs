// Stand-in for Unity's renderers, particles and audio. Nothing is drawn or heard: they keep what
// the game sets (sprite, colour, sorting, emission, volume, ...), and AudioSource prints what it
// plays. A ParticleSystem is alive from Play until Stop.

namespace UnityEngine
{
	// A blank placeholder sprite with a size in world units.
	public class Sprite : Object
	{
		internal Vector2 size;

		public Sprite (string name, float width, float height)
		{
			this.name = name;
			size = new Vector2 (width, height);
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public int sortingOrder;
		public string sortingLayerName = "Default";
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;

		// The sprite's size times the world scale, around the object's position.
		public Bounds bounds {
			get {
				Vector3 scale = transform.lossyScale;
				Vector2 size = sprite == null ? Vector2.zero : sprite.size;
				return new Bounds (new Vector3 (Mathf.Abs (size.x * scale.x), Mathf.Abs (size.y * scale.y), 0));
			}
		}
	}

	public class TrailRenderer : Renderer
	{
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
	}

	public class Canvas : Behaviour
	{
		public string sortingLayerName = "UI";
	}

	public class ParticleSystem : Component
	{
		bool playing;
		float speed = 1;
		float emissionRate;
		Vector3 shapeScale = Vector3.one;
		float shapeRadius = 1;

		public void Play ()
		{
			playing = true;
		}

		public void Stop ()
		{
			playing = false;
		}

		/// <summary>
		/// This gives false as soon as Stop is called; in Unity a stopped system stays alive until
		/// its remaining particles have died.
		/// </summary>
		public bool IsAlive ()
		{
			return playing;
		}

		public float playbackSpeed {
			get { return speed; }
			set { speed = value; }
		}

		public EmissionModule emission {
			get { return new EmissionModule (this); }
		}

		public ShapeModule shape {
			get { return new ShapeModule (this); }
		}

		public MainModule main {
			get { return new MainModule (this); }
		}

		public struct EmissionModule
		{
			readonly ParticleSystem system;

			internal EmissionModule (ParticleSystem system)
			{
				this.system = system;
			}

			public float rate {
				get { return system.emissionRate; }
				set { system.emissionRate = value; }
			}

			public float rateOverTime {
				get { return system.emissionRate; }
				set { system.emissionRate = value; }
			}
		}

		public struct ShapeModule
		{
			readonly ParticleSystem system;

			internal ShapeModule (ParticleSystem system)
			{
				this.system = system;
			}

			public float radius {
				get { return system.shapeRadius; }
				set { system.shapeRadius = value; }
			}

			public Vector3 scale {
				get { return system.shapeScale; }
				set { system.shapeScale = value; }
			}
		}

		public struct MainModule
		{
			readonly ParticleSystem system;

			internal MainModule (ParticleSystem system)
			{
				this.system = system;
			}

			// The same value as ParticleSystem.playbackSpeed.
			public float simulationSpeed {
				get { return system.speed; }
				set { system.speed = value; }
			}
		}
	}

	public class AudioClip : Object
	{
		public AudioClip (string name)
		{
			this.name = name;
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public float pitch = 1;
		public float time;

		/// <summary>
		/// This prints the component's name, which Attach set to its object's name, not the clip's.
		/// It never checks enabled, while Unity refuses to play a disabled source.
		/// </summary>
		public void Play ()
		{
			Engine.Print (string.Format (System.Globalization.CultureInfo.InvariantCulture, "sound: {0} (pitch {1:F2})", name, pitch));
		}

		public void PlayOneShot (AudioClip clip, float volumeScale)
		{
			Engine.Print (string.Format (System.Globalization.CultureInfo.InvariantCulture, "sound: {0} at volume {1:F2}", clip.name, volumeScale));
		}
	}
}
