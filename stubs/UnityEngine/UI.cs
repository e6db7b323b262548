// Stand-in for Unity's UI Button and TextMesh Pro's TextMeshProUGUI, plus the namespaces the game
// imports without using. Nothing is drawn; a text's bounds are estimated from its characters.

namespace UnityEngine.UI
{
	// The start presses a button by calling the method it is bound to.
	public class Button : Behaviour
	{
		public bool interactable = true;
	}
}

namespace UnityEngine.SceneManagement
{
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
}

namespace TMPro
{
	using UnityEngine;

	public enum FontStyles
	{
		Normal
	}

	public class TextMeshProUGUI : Behaviour
	{
		public string text = "";
		public Color color = Color.white;
		public FontStyles fontStyle;

		public RectTransform rectTransform {
			get { return (RectTransform)transform; }
		}

		public Canvas canvas {
			get { return gameObject.GetComponentInParent<Canvas> (); }
		}

		// About 20 units a character and 40 a line, rich-text tags left out.
		public Bounds bounds {
			get {
				string plain = System.Text.RegularExpressions.Regex.Replace (text, "<[^>]*>", "");
				int longest = 0;
				string[] lines = plain.Split ('\n');
				foreach (string line in lines)
					longest = System.Math.Max (longest, line.Length);
				return new Bounds (new Vector3 (longest * 20, lines.Length * 40, 0));
			}
		}
	}
}
