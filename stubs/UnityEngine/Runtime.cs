// Stand-in for Unity's runtime services: Time, Screen, Input, Application, Debug, PlayerPrefs and
// the orthographic Camera. The start sets the screen size and the pointer; Debug.Log and
// Application.OpenURL print through Engine; PlayerPrefs are kept in a file once the start opens one.

using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
	}

	public static class Screen
	{
		public static int width { get; set; } = 1080;
		public static int height { get; set; } = 1920;
		public static bool autorotateToLandscapeLeft { get; set; }
		public static bool autorotateToLandscapeRight { get; set; }
		public static bool autorotateToPortrait { get; set; }
		public static bool autorotateToPortraitUpsideDown { get; set; }
	}

	public struct Touch
	{
		public Vector2 position;
	}

	public static class Input
	{
		public static Vector3 mousePosition { get; set; }
		public static bool touchSupported { get; set; }
		public static Touch[] touches = new Touch[0];

		public static int touchCount {
			get { return touches.Length; }
		}

		public static Touch GetTouch (int index)
		{
			return touches [index];
		}

		internal static void Reset ()
		{
			mousePosition = Vector3.zero;
			touchSupported = false;
			touches = new Touch[0];
		}
	}

	public enum RuntimePlatform
	{
		OSXPlayer,
		IPhonePlayer,
		LinuxPlayer
	}

	public static class Application
	{
		public static int targetFrameRate { get; set; }

		public static RuntimePlatform platform {
			// Always LinuxPlayer, whatever machine runs the code.
			get { return RuntimePlatform.LinuxPlayer; }
		}

		public static void OpenURL (string url)
		{
			Engine.Print ("Application.OpenURL: " + url);
		}
	}

	public static class Debug
	{
		public static void Log (object message)
		{
			// A null message throws here; Unity logs it as Null.
			Engine.Print (message.ToString ());
		}
	}

	public static class PlayerPrefs
	{
		static readonly Dictionary<string, int> ints = new Dictionary<string, int> ();
		static string file;

		// The start keeps the preferences in this file, so a later run sees them.
		public static void Open (string path)
		{
			file = path;
			ints.Clear ();
			if (File.Exists (path))
				foreach (string line in File.ReadAllLines (path)) {
					int eq = line.LastIndexOf ('=');
					if (eq > 0)
						ints [line.Substring (0, eq)] = int.Parse (line.Substring (eq + 1), CultureInfo.InvariantCulture);
				}
		}

		internal static void Reset ()
		{
			file = null;
			ints.Clear ();
		}

		public static int GetInt (string key, int defaultValue = 0)
		{
			return ints.TryGetValue (key, out int v) ? v : defaultValue;
		}

		public static void SetInt (string key, int value)
		{
			// With a file open, every SetInt rewrites the whole file as key=value lines at once
			// instead of waiting for a save as Unity does; without Open, values last only until
			// Reset.
			ints [key] = value;
			if (file == null)
				return;
			var lines = new List<string> ();
			foreach (var pair in ints)
				lines.Add (pair.Key + "=" + pair.Value.ToString (CultureInfo.InvariantCulture));
			File.WriteAllLines (file, lines);
		}
	}

	// An orthographic camera looking along +z.
	public class Camera : Behaviour
	{
		public float orthographicSize = 5;

		public float aspect {
			get { return (float)Screen.width / Screen.height; }
		}

		public static Camera main {
			get {
				foreach (Component c in Engine.components)
					if (c is Camera cam && cam.gameObject.CompareTag ("MainCamera") && cam.isActiveAndEnabled)
						return cam;
				return null;
			}
		}

		public Vector3 ViewportToWorldPoint (Vector3 v)
		{
			Vector3 p = transform.position;
			return new Vector3 (p.x + (v.x - 0.5f) * 2 * orthographicSize * aspect, p.y + (v.y - 0.5f) * 2 * orthographicSize, p.z + v.z);
		}
	}
}
