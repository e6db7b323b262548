// The host's part: runs the engine's frames and turns typed commands (button presses, pointer,
// collisions, pause) into what Unity would deliver, then describes what the game shows.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using DigitalRuby.FastLineRenderer;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Host owns the built scene and a table of named buttons; Run parses one typed command, dispatches
/// it to Frames, Press, Hit or the Input fields, then appends the engine's queued messages and a
/// text description of the scene.
/// </summary>
public class Host
{
	/// <summary>
	/// Each Engine.Frame call advances by this fixed step, so "frames 60" steps one second of game
	/// time.
	/// </summary>
	public const float FrameTime = 1 / 60f;
	public readonly Scene scene;
	/// <summary>
	/// Maps each command name to its Button and the action it fires; Press and Describe both use
	/// the button's interactable and active state to decide whether the name is usable.
	/// </summary>
	readonly Dictionary<string, (Button button, Action press)> buttons;

	public Host ()
	{
		// The table below reads components out of the built scene, so Build has to run before the
		// table is filled.
		scene = Scene.Build ();
		Engine.Load ();
		Scene s = scene;
		LevelManager lm = s.levelManager;
		buttons = new Dictionary<string, (Button, Action)> {
			// The lambdas capture the locals lm and s, so each press calls into this same scene.
			["play"] = (s.play, () => lm.StartGame (true)),
			["options"] = (s.more, lm.ShowOptionsMenu),
			["leaderboard"] = (s.leaderboard, s.social.ShowLeaderboard),
			["back"] = (s.back, () => lm.ShowStartMenu (false)),
			["audio"] = (s.audio, lm.toggleAudioMute),
			["music"] = (s.music, lm.toggleMusicMute),
			["restore"] = (s.restore, s.purchaser.RestorePurchases),
			["rate"] = (s.rate, lm.AndroidRate),
			["tap"] = (s.tap, () => s.setupGame.StartGame (s.tap)),
			["replay"] = (s.replay, () => lm.StartGame (false)),
			["menu"] = (s.menu, () => lm.ShowStartMenu (true)),
			["share"] = (s.share, lm.ShareScreenshot),
		};
		// Adds buy0 to buy3, one for each price tag built in Scene.Build.
		for (int i = 0; i < 4; i++) {
			// The copy is needed because a for-loop variable is shared across iterations; without
			// it every lambda would see the final value 4 and index past the four purchases.
			int index = i;
			buttons ["buy" + i] = (s.buy [i], () => s.purchaser.BuyNoAds (index));
		}
		// Runs one frame before any command, so the first "state" output already reflects a frame.
		Frames (1);
	}

	/// <summary>
	/// Zero or a negative count runs no frames.
	/// </summary>
	public void Frames (int count)
	{
		for (int i = 0; i < count; i++)
			Engine.Frame (FrameTime);
	}

	// Presses a button as Unity would: only while it is interactable and active.
	public bool Press (string name)
	{
		// An unknown name throws KeyNotFoundException; Run checks ContainsKey before calling this.
		var (button, press) = buttons [name];
		if (!button.interactable || !button.isActiveAndEnabled)
			return false;
		press ();
		return true;
	}

	/// <summary>
	/// Collects the spawner's direct children that are active in the hierarchy, in child order;
	/// inactive pooled children are skipped. Hit and Describe number these from 1 in this order.
	/// </summary>
	public List<Transform> LiveStars ()
	{
		var stars = new List<Transform> ();
		Transform t = scene.spawner.transform;
		for (int i = 0; i < t.childCount; i++)
			if (t.GetChild (i).gameObject.activeInHierarchy)
				stars.Add (t.GetChild (i));
		return stars;
	}

	// The asteroid's collision with something, delivered by the engine.
	public bool Hit (string what, int star = 0)
	{
		Scene s = scene;
		GameObject ball = s.ball.gameObject;
		Vector3 at = s.ball.myTrans.position;
		// An unrecognised target falls through to false.
		switch (what) {
		case "paddle":
			// The contact point is the asteroid's x at the paddle's height, and the normal runs
			// from the earth's centre through it; with the earth at (0, -1.2) and the point at (3,
			// 5) the normal is (3, 6.2) normalised.
			Vector3 point = new Vector3 (at.x, s.paddle.myTrans.position.y, 0);
			return Engine.Collide (ball, s.paddle.gameObject, point, Dir (point - s.earth.myTrans.position));
		case "star":
			List<Transform> stars = LiveStars ();
			// Star numbers are 1-based, as Describe prints them; 0, the value when no number was
			// typed, or a number past the count gives false.
			if (star < 1 || star > stars.Count)
				return false;
			Transform t = stars [star - 1];
			return Engine.Collide (ball, t.gameObject, t.position, Dir (at - t.position));
		case "left":
			// Wall normals point back into the play area (left +x, right -x, top -y), and the
			// contact sits on the wall's line at the asteroid's other coordinate.
			return Engine.Collide (ball, s.leftWall, new Vector2 (s.leftWall.transform.position.x, at.y), new Vector2 (1, 0));
		case "right":
			return Engine.Collide (ball, s.rightWall, new Vector2 (s.rightWall.transform.position.x, at.y), new Vector2 (-1, 0));
		case "top":
			return Engine.Collide (ball, s.topWall, new Vector2 (at.x, s.topWall.transform.position.y), new Vector2 (0, -1));
		case "earth":
			// The contact point is the asteroid's own position.
			return Engine.Collide (ball, s.earth.gameObject, at, Dir (at - s.earth.myTrans.position));
		}
		return false;
	}

	// The contact normal, pointing from the thing hit toward the asteroid.
	static Vector2 Dir (Vector3 v)
	{
		// Only x and y count; a zero vector yields straight up (0, 1) instead of dividing by zero.
		// For example, (3, 4) has length 5 and gives (0.6, 0.8).
		float m = Mathf.Sqrt (v.x * v.x + v.y * v.y);
		return m > 0 ? new Vector2 (v.x / m, v.y / m) : new Vector2 (0, 1);
	}

	// Runs one typed command and returns what the game then shows; null for quit.
	public string Run (string line)
	{
		// A null separator splits on any whitespace and empty entries are dropped, so extra spaces
		// are harmless; a blank line returns "" with no description at all.
		string[] words = line.Trim ().Split ((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return "";
		string note = null;
		float number = 0;
		// The second word must parse as an invariant-culture float; if it does not, "frames",
		// "mouse" and "touch" fail their guards and fall to the help text.
		bool numbered = words.Length > 1 && float.TryParse (words [1], NumberStyles.Float, CultureInfo.InvariantCulture, out number);
		int star = 0;
		switch (words [0]) {
		case "frames" when numbered:
			// The cast truncates toward zero, so "frames 2.7" runs 2 frames.
			Frames ((int)number);
			break;
		case "press":
			// A missing or unknown name answers with the list of every button name.
			if (words.Length < 2 || !buttons.ContainsKey (words [1]))
				note = "buttons: " + string.Join (" ", buttons.Keys);
			else if (!Press (words [1]))
				note = words [1] + " is not interactable now";
			break;
		case "mouse" when numbered:
			// Mouse input turns touch support off and puts the pointer at the given x with y 0;
			// "touch" turns support on with a single touch at x, and "untouch" empties the touches
			// but leaves support on.
			Input.touchSupported = false;
			Input.mousePosition = new Vector3 (number, 0, 0);
			break;
		case "touch" when numbered:
			Input.touchSupported = true;
			Input.touches = new[] { new Touch { position = new Vector2 (number, 0) } };
			break;
		case "untouch":
			Input.touches = new Touch[0];
			break;
		// With no third word, star stays 0; a third word that is not an integer fails the guard,
		// so "hit star x" prints the command list.
		case "hit" when words.Length < 3 || int.TryParse (words [2], NumberStyles.Integer, CultureInfo.InvariantCulture, out star):
			// A bare "hit" skips Hit entirely and reports no collision.
			if (words.Length < 2 || !Hit (words [1], star))
				note = "no collision";
			break;
		case "pause":
			Engine.Pause ();
			break;
		case "state":
			// No action: the output is just the messages and the description.
			break;
		case "quit":
			// A null return ends the read loop in Program.Main.
			return null;
		default:
			note = "commands: frames N, press NAME, mouse X, touch X, untouch, hit paddle|star N|left|right|top|earth, pause, state, quit";
			break;
		}
		// The output order is the note, then the messages, then the description.
		var output = new StringBuilder ();
		if (note != null)
			output.AppendLine (note);
		output.Append (Messages ());
		output.Append (Describe ());
		return output.ToString ();
	}

	// Every line printed since the last command; repeats of a line are counted.
	public string Messages ()
	{
		var output = new StringBuilder ();
		// Collapses runs of equal adjacent lines: ["a", "a", "b"] prints "> a (x2)" and "> b",
		// while non-adjacent repeats are listed separately.
		for (int i = 0; i < Engine.messages.Count;) {
			int j = i;
			while (j < Engine.messages.Count && Engine.messages [j] == Engine.messages [i])
				j++;
			output.AppendLine ("> " + Engine.messages [i] + (j - i > 1 ? " (x" + (j - i) + ")" : ""));
			i = j;
		}
		// Clearing the list means each line is printed after one command only.
		Engine.messages.Clear ();
		return output.ToString ();
	}

	static string F (float f)
	{
		return f.ToString ("0.00", CultureInfo.InvariantCulture);
	}

	static string Shown (TextMeshProUGUI t)
	{
		// Newlines are shown as \n so each text stays on one line, and alpha is reported only when
		// it is below 0.99.
		return "\"" + t.text.Replace ("\n", "\\n") + "\"" + (t.color.a < 0.99f ? " (alpha " + F (t.color.a) + ")" : "");
	}

	public string Describe ()
	{
		Scene s = scene;
		LevelManager lm = s.levelManager;
		var o = new StringBuilder ();
		var menus = new List<string> ();
		// Menus are listed in this fixed order, whatever order they were opened in.
		foreach (var (name, go) in new[] { ("start", lm.startMenu), ("title", lm.titleText), ("game", lm.gameMenu), ("options", lm.optionsMenu), ("scores", lm.scoresMenu), ("game-over", lm.gameOverMenu) })
			if (go.activeInHierarchy)
				menus.Add (name);
		// Uses the same test as Press, so every name listed here can be pressed.
		o.AppendLine ("menus: " + string.Join (" ", menus) + "   buttons: " + string.Join (" ", buttons.Where (b => b.Value.button.interactable && b.Value.button.isActiveAndEnabled).Select (b => b.Key)));
		if (lm.titleText.activeInHierarchy)
			o.AppendLine ("title: " + Shown (lm.starstruckText) + "  " + Shown (lm.instructionText));
		if (lm.optionsMenu.activeInHierarchy) {
			o.AppendLine ("options: " + Shown (lm.optionsTitleText) + "  " + Shown (lm.optionsInstructionText));
			if (lm.thanksText.gameObject.activeInHierarchy)
				o.AppendLine ("thanks: " + Shown (lm.thanksText));
		}
		// The "(not shown)" flag depends only on the first tag's object, and all four texts are
		// printed either way.
		o.AppendLine ("price tags" + (lm.options199.gameObject.activeInHierarchy ? "" : " (not shown)") + ": " + string.Join ("  ", new[] { lm.text199, lm.text299, lm.text399, lm.text499 }.Select (t => t.text)));
		if (lm.scoresMenu.activeInHierarchy)
			o.AppendLine (lm.scoreLabelText.text + ": " + Shown (lm.scoreText) + "  " + lm.highScoreLabelText.text + ": " + Shown (lm.highScoreText));
		if (lm.gameMenu.activeInHierarchy)
			o.AppendLine ("score: " + s.paddle.scoreText.text + " (" + s.paddle.GetScore () + ")");
		// The high score is printed both as displayed and as stored by PlayerPrefsManager; music
		// counts as on when GetMusicOn is above 0, and only the enabled music sources are listed
		// with their volumes.
		o.AppendLine ("high score: " + lm.highScoreText.text + " (stored " + PlayerPrefsManager.GetHighScore () + ")   sound: " + (lm.audioIsMuted ? "off" : "on") + " (" + lm.audioTopper.sprite.name + ")   music: " + (PlayerPrefsManager.GetMusicOn () > 0 ? "on" : "off") + " (" + lm.musicTopper.sprite.name + ")"
			+ ", playing: " + string.Join (" ", new[] { lm.ssBase, lm.ssMenu, lm.ssOptions, lm.ssOver }.Where (a => a.enabled).Select (a => a.name + " " + F (a.volume)))
			+ "   ads: " + (lm.shouldShowAds ? "on" : "removed"));
		// The paddle and asteroid parts appear only while those objects are active.
		Transform e = s.earth.myTrans;
		o.AppendLine ("earth: at " + e.position + " scale " + F (e.localScale.x)
			+ (s.paddle.gameObject.activeInHierarchy ? "   paddle: at " + s.paddle.myTrans.position + " tilt " + F (Angle (s.paddle.myTrans.rotation.eulerAngles.z)) : "")
			+ (s.ball.gameObject.activeInHierarchy ? "   asteroid: at " + s.ball.myTrans.position + " velocity " + s.ball.myBody.velocity : "")
			+ "   round: " + (s.setupGame.hasStarted ? "running" : "not running"));
		var planets = new List<string> ();
		// Each moon or planet is listed only while it is active.
		foreach (var t in new[] { lm.moonController.myTrans, s.earth.optionsMoon, s.earth.leaderboardMoon, s.audio.transform, s.music.transform, s.restore.transform, lm.gameOverPlanets.transform })
			if (t.gameObject.activeInHierarchy)
				planets.Add (t.gameObject.name + " " + t.position);
		o.AppendLine ("planets: " + string.Join ("  ", planets));
		List<Transform> stars = LiveStars ();
		if (stars.Count > 0)
			o.AppendLine ("stars: " + string.Join ("  ", stars.Select ((t, i) => (i + 1) + " " + t.position)));
		var chains = new List<string> ();
		foreach (var f in s.builder.GetComponentsInChildren<FastLineRenderer> ())
			chains.Add (f.segments.Count / 2 + 1 + (f.segments.Count > 1 ? " stars" : " star"));
		if (chains.Count > 0)
			o.AppendLine ("falling constellations: " + string.Join (", ", chains));
		var sky = new List<string> ();
		// Inactive renderers are skipped; a chain is reported by the starts of its first and last
		// segments, and a single star by its transform position.
		foreach (var f in s.keeper.displayTest.GetComponentsInChildren<FastLineRenderer> ())
			if (f.gameObject.activeInHierarchy)
				sky.Add ((f.segments.Count / 2 + 1) + (f.segments.Count > 1 ? " stars from " + (Vector2)f.segments [0].start + " to " + (Vector2)f.segments [f.segments.Count - 1].start : " star at " + (Vector2)f.transform.position) + " alpha " + f.TintColor.a);
		if (sky.Count > 0)
			o.AppendLine ("sky constellations: " + string.Join ("  ", sky));
		return o.ToString ();
	}

	/// <summary>
	/// Maps the 0 to 360 range that eulerAngles returns onto -180 to 180: 350 becomes -10, and 180
	/// stays 180.
	/// </summary>
	static float Angle (float degrees)
	{
		return degrees > 180 ? degrees - 360 : degrees;
	}
}
