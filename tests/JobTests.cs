/*
 * Each test starts the game's scene with Play.Launch, optionally with a culture name and a
 * callback that presets PlayerPrefs, and gets back a Host whose scene field reaches the game's
 * objects. The test then drives the game through that Host with ToMenu, StartRound, Press, Hit,
 * Run, Frames, Until and GameOver. It checks object fields, PlayerPrefs values and the printed
 * lines that Play.Log returns. Sounds and opened URLs are checked through those lines, since
 * AudioSource and Application.OpenURL print them, and Engine.messages is cleared first where only
 * later output should count.
 */
using System.IO;
using System.Linq;
using DigitalRuby.FastLineRenderer;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

// One short test for each job in shared/jobs.md, run from the start's scene.
public class JobTests
{
	[Fact]
	public void LaunchShowsTheMenuInTheMachinesLanguage ()
	{
		Host host = Play.Launch (culture: "de-DE");
		LevelManager lm = host.scene.levelManager;
		host.ToMenu ();
		Assert.Equal ("Verbinde die Sterne\n<i>Beschütze die Erde</i>", lm.instructionText.text);
		Assert.Equal ("2,29 €", lm.text199.text);
		Assert.Equal ("5,49 €", lm.text499.text);
		Assert.Equal ("00", lm.highScoreText.text);
		Assert.Same (lm.audioSprite, lm.audioTopper.sprite);
		Assert.Same (lm.musicSprite, lm.musicTopper.sprite);
		// The condition compares floats exactly, so it holds only once the alpha is exactly 1 and
		// the scale exactly 0.55f, not while they are merely close.
		host.Until (() => lm.starstruckText.color.a == 1 && host.scene.earth.myTrans.localScale.x == 0.55f);
		Assert.Equal (new Vector3 (0, -1.2f, 0), host.scene.earth.myTrans.position);
		// A squared distance of at most 0.04 keeps the moon within 0.2 units of its parent's
		// origin.
		Assert.InRange (Vector3.SqrMagnitude (lm.moonController.myTrans.localPosition), 0, 0.04f);
	}

	[Fact]
	public void PlayMovesTheEarthAndATapDropsTheAsteroid ()
	{
		Host host = Play.Launch ();
		Scene s = host.scene;
		host.ToMenu ();
		// 540 is half the default Screen.width of 1080, the middle of the screen.
		host.Run ("mouse 540");
		Assert.True (host.Press ("play"));
		host.Until (() => s.paddle.gameObject.activeSelf);
		// Before sliding in, the paddle sits further right than its own totalWidth; the next wait
		// ends with it at x 0 to three decimal places.
		Assert.True (s.paddle.myTrans.localPosition.x > s.paddle.totalWidth);
		host.Until (() => !s.paddle.isAnimatingIn);
		Assert.Equal (0, s.paddle.myTrans.localPosition.x, 3);
		Assert.True (s.setupGame.tutorialSprite.enabled);
		Assert.True (host.Press ("tap"));
		// The asteroid is sent back toward the middle: a ball at x 1.5 must get a negative x
		// velocity, and one at x -1.5 a positive one.
		Assert.Equal (-System.Math.Sign (s.ball.myTrans.position.x), System.Math.Sign (s.ball.myBody.velocity.x));
		Assert.NotEqual (1, Mathf.Abs (s.ball.myBody.velocity.x));
		host.Frames (2);
		// The height two frames after the tap is kept, so that a lower height once the ball has
		// started shows that it falls.
		float y = s.ball.myTrans.position.y;
		host.Until (() => s.ball.hasStarted);
		Assert.True (s.ball.myTrans.position.y < y);
		Assert.True (s.setupGame.hasStarted);
		Assert.Equal (3, host.LiveStars ().Count);
		host.Until (() => s.earth.myTrans.localScale == s.earth.myGameScale);
		// The earth's top edge, its centre plus half its sprite height, must end at -3; a centre
		// at -3.5 with a half-height of 0.5 passes.
		Assert.Equal (-3, s.earth.myTrans.position.y + s.earth.earthSprite.bounds.extents.y, 3);
	}

	[Fact]
	public void ThePaddleFollowsThePointerAlongItsArc ()
	{
		Host host = Play.Launch ();
		Scene s = host.scene;
		host.StartRound ();
		// 1080 is the right edge of the default 1080-wide screen.
		host.Run ("mouse 1080");
		host.Frames (1);
		float width = s.paddle.totalWidth;
		// At the right edge the paddle's x is held at totalWidth and its y lies on a circle of
		// radius 6 about (0, 0.2): for a width of 3, y is 0.2 + √27 ≈ 5.396 and the z rotation is
		// 360 - 3 / 9 * 90 = 330 degrees.
		Assert.Equal (width, s.paddle.myTrans.localPosition.x, 3);
		Assert.Equal (0.2f + Mathf.Sqrt (36 - width * width), s.paddle.myTrans.localPosition.y, 3);
		Assert.Equal (360 - width / 9 * 90, s.paddle.myTrans.rotation.eulerAngles.z, 2);
		// After touch 0 the paddle must sit at -totalWidth, the mirror of the right-edge case.
		host.Run ("touch 0");
		host.Frames (1);
		Assert.Equal (-width, s.paddle.myTrans.localPosition.x, 3);
	}

	[Fact]
	public void TheAsteroidBouncesOffThePaddle ()
	{
		Host host = Play.Launch ();
		Scene s = host.scene;
		host.StartRound ();
		host.Hit ("star", 1);
		Brick star = s.builder.GetComponentsInChildren<Brick> () [0];
		// The ball is put two units below the origin under the paddle and sent down and right at
		// (8, -20), so it is heading into the paddle when the hit is made.
		s.ball.myTrans.position = new Vector3 (s.paddle.myTrans.position.x, -2, 0);
		s.ball.myBody.velocity = new Vector2 (8, -20);
		Assert.True (host.Hit ("paddle"));
		// The star hit before is marked done by the paddle hit, which also shows the paddle's
		// sprite and sets a blowback time of 0.2.
		Assert.True (star.done);
		Assert.True (s.paddle.sr.enabled);
		Assert.Equal (0.2f, s.paddle.blowbackTime);
		host.Frames (1);
		// One frame after the bounce the asteroid is squashed to (0.7, 0.4); the waits then need y
		// back at 0.8 and a non-zero velocity, which must be exactly 15 upward with at most 3
		// sideways.
		Assert.Equal (new Vector3 (0.7f, 0.4f, 1), s.ball.myTrans.localScale);
		host.Until (() => s.ball.myTrans.localScale.y == 0.8f);
		host.Until (() => s.ball.myBody.velocity != Vector2.zero);
		Assert.InRange (s.ball.myBody.velocity.x, -3, 3);
		Assert.Equal (15, s.ball.myBody.velocity.y);
	}

	[Fact]
	public void StarsSpawnMoreWhenFewAreAlive ()
	{
		Host host = Play.Launch ();
		Scene s = host.scene;
		host.StartRound ();
		// This is half the view width: with orthographicSize 5 and the default 1080 by 1920 screen
		// it is 5 * 0.5625 = 2.8125, so each star's target x must lie within ±2.3125.
		float edge = s.camera.orthographicSize * s.camera.aspect;
		foreach (Transform t in host.LiveStars ()) {
			Brick b = t.GetComponent<Brick> ();
			Assert.InRange (b.destination.y, 2, 5);
			Assert.InRange (b.destination.x, -edge + 0.5f, edge - 0.5f);
		}
		host.Until (() => host.LiveStars ().Count == 4);
		// Three of the four stars are taken out, and the count must climb back to four.
		for (int i = 0; i < 3; i++)
			host.Hit ("star", 1);
		host.Until (() => host.LiveStars ().Count == 4, 130);
		host.Frames (600);
		// More than four stars may be alive; the first four must stay between heights 2 and 5,
		// with 0.01 of slack for float error.
		foreach (Transform t in host.LiveStars ().Take (4))
			Assert.InRange (t.position.y, 1.99f, 5.01f);
	}

	[Fact]
	public void StarsHitInAChainScoreByTheirCount ()
	{
		Host host = Play.Launch ();
		Scene s = host.scene;
		host.StartRound ();
		host.Hit ("star", 1);
		Transform second = host.LiveStars () [0];
		host.Hit ("star", 1);
		// Two stars in one chain score 1 + 2 = 3.
		Assert.Equal (3, s.paddle.GetScore ());
		FastLineRenderer lines = s.builder.GetComponentInChildren<FastLineRenderer> ();
		Assert.Equal (3, lines.segments.Count);
		GameObject popUp = ObjectPooler.Instance.pooledObjects.First (o => o.CompareTag ("X"));
		Assert.True (popUp.activeSelf);
		// The pooled object tagged X shows the chain length as its text, here X2.
		Assert.Equal ("X2", popUp.GetComponent<TextMesh> ().text);
		Assert.Contains (ObjectPooler.Instance.pooledObjects, o => o.CompareTag ("S") && o.activeSelf);
		Assert.False (second.GetComponent<Brick> ().myCollider.enabled);
		// The score text is padded to three digits, so 3 shows as 003.
		host.Until (() => s.paddle.scoreText.text == "003");
		Assert.Equal (Vector3.zero, second.localScale);
	}

	[Fact]
	public void AWallBoomsAndJoltsTheCamera ()
	{
		Host host = Play.Launch ();
		Scene s = host.scene;
		host.StartRound ();
		// Earlier lines are cleared so the check below only sees output from this hit.
		Engine.messages.Clear ();
		// Moving left at 12 units per second with no vertical speed, the ball meets the left wall.
		s.ball.myBody.velocity = new Vector2 (-12, 0);
		Assert.True (host.Hit ("left"));
		// PlayOneShot prints the volume with two decimals, so 0.8 reads 0.80.
		Assert.Contains ("sound: Boom at volume 0.80", Play.Log ());
		host.Frames (5);
		// Five frames later the camera's shake offset points right and the ball has turned to move
		// right.
		Assert.True (s.shakable.localPosition.x > 0);
		Assert.True (s.ball.myBody.velocity.x > 0);
	}

	[Fact]
	public void TheEarthHitEndsTheRoundAndPacksTheConstellations ()
	{
		Host host = Play.Launch ();
		Scene s = host.scene;
		LevelManager lm = s.levelManager;
		host.StartRound ();
		// Two stars and a paddle hit, then one more star and another paddle hit, give the score of
		// 1 + 2 + 1 = 4 and the two constellations checked below, one of them with three segments.
		host.Hit ("star", 1);
		host.Hit ("star", 1);
		host.Hit ("paddle");
		host.Hit ("star", 1);
		host.Frames (20);
		host.Hit ("paddle");
		host.GameOver ();
		Assert.False (s.paddle.gameObject.activeSelf);
		Assert.Equal (new Vector3 (s.levelManager.myTrans.localScale.x, s.levelManager.myTrans.localScale.x, 1), s.levelManager.myTrans.localScale);
		// The end screen pads to two digits, unlike the three-digit score shown during play.
		Assert.Equal ("04", lm.scoreText.text);
		Assert.Equal (4, PlayerPrefsManager.GetHighScore ());
		host.Until (() => lm.highScoreText.text == "04");
		FastLineRenderer[] sky = s.keeper.displayTest.GetComponentsInChildren<FastLineRenderer> ();
		Assert.Equal (2, sky.Length);
		Assert.All (sky, l => Assert.True (l.gameObject.activeInHierarchy));
		Assert.Equal (3, sky.Single (l => l.segments.Count == 3).segments.Count);
		host.Until (() => lm.gameOverPlanets.activeSelf && lm.moonController.gameObject.activeSelf);
		s.social.ShowLeaderboard ();
		Assert.Contains ("local player 4", Play.Log ());
	}

	[Fact]
	public void ReplayStartsANewRoundAndCountsTheTurn ()
	{
		Host host = Play.Launch ();
		Scene s = host.scene;
		host.StartRound ();
		host.GameOver ();
		host.Run ("mouse 540");
		Assert.True (host.Press ("replay"));
		host.Until (() => !s.levelManager.scoresMenu.activeSelf && s.paddle.gameObject.activeSelf && Mathf.Abs (s.paddle.myTrans.localPosition.x) < 0.1f);
		Assert.Equal ("000", s.paddle.scoreText.text);
		Assert.True (host.Press ("tap"));
		host.Until (() => s.setupGame.hasStarted && s.ball.hasStarted);
		host.Run ("pause");
		// The first round and the replay make two turns.
		Assert.Equal (2, PlayerPrefs.GetInt ("NumTurns"));
	}

	[Fact]
	public void BackToTheMenuFadesTheConstellationsAndBringsTheTitle ()
	{
		Host host = Play.Launch ();
		Scene s = host.scene;
		host.StartRound ();
		host.Hit ("star", 1);
		host.Hit ("paddle");
		host.GameOver ();
		// One star chain leaves one constellation, and going to the menu must take it away.
		Assert.Equal (1, s.keeper.displayTest.transform.childCount);
		Assert.True (host.Press ("menu"));
		host.Until (() => s.keeper.displayTest.transform.childCount == 0);
		host.Until (() => s.levelManager.starstruckText.color.a == 1 && s.earth.myTrans.localScale.x == 0.55f);
		Assert.True (s.levelManager.titleText.activeSelf);
		Assert.Equal (new Vector3 (0, -1.2f, 0), s.earth.myTrans.position);
		Assert.True (host.Press ("play"));
	}

	[Fact]
	public void OptionsShowThePriceTagsAndBackReturns ()
	{
		Host host = Play.Launch ();
		Scene s = host.scene;
		LevelManager lm = s.levelManager;
		host.ToMenu ();
		Assert.True (host.Press ("options"));
		host.Until (() => s.back.interactable && s.audio.interactable && s.audio.transform.position.y > 4.5f);
		Assert.True (lm.optionsMenu.activeSelf);
		Assert.True (lm.options199.gameObject.activeSelf);
		// Without a culture argument the price shows as $4.99, not in the euro form of the German
		// launch.
		Assert.Equal ("$4.99", lm.text499.text);
		Assert.False (lm.thanksText.gameObject.activeSelf);
		Assert.True (host.Press ("back"));
		host.Until (() => !lm.optionsMenu.activeSelf && s.play.interactable && !s.audio.gameObject.activeSelf);
		Assert.True (lm.startMenu.activeSelf);
	}

	[Fact]
	public void SoundAndMusicTogglesAreStoredAndSilence ()
	{
		Host host = Play.Launch ();
		Scene s = host.scene;
		LevelManager lm = s.levelManager;
		host.ToMenu ();
		host.Press ("options");
		host.Until (() => s.audio.interactable);
		Assert.True (host.Press ("audio"));
		// Toggling stores 0 under ED_audio at once, before the topper's animation ends.
		Assert.Equal (0, PlayerPrefs.GetInt ("ED_audio"));
		host.Until (() => lm.audioTopper.sprite == lm.xSprite && lm.audioTopper.color.a == 1);
		Assert.True (host.Press ("music"));
		Assert.Equal (0, PlayerPrefs.GetInt ("ED_music"));
		host.Until (() => !lm.ssBase.enabled && !lm.ssOptions.enabled);
		Engine.messages.Clear ();
		host.Press ("back");
		host.Until (() => s.play.interactable);
		// Both AudioSource print formats begin with sound:, so no such line may appear while sound
		// and music are off.
		Assert.DoesNotContain ("sound:", Play.Log ());
		host.Press ("options");
		host.Until (() => s.music.interactable);
		Assert.True (host.Press ("music"));
		// Turning music back on re-enables the base source at full volume.
		host.Until (() => lm.ssBase.enabled && lm.ssBase.volume == 1);
	}

	[Fact]
	public void TheStoreAnswersUnpaidUnlessTheTestPays ()
	{
		Host host = Play.Launch ();
		Scene s = host.scene;
		LevelManager lm = s.levelManager;
		Assert.Contains ("OnInitialized: PASS", Play.Log ());
		host.ToMenu ();
		host.Press ("options");
		// This waits for the options to finish arriving, with the price button at exactly 288.5.
		host.Until (() => s.restore.interactable && lm.optionsTitleText.color.a > 0.99f && lm.options199.anchoredPosition.x == 288.5f);
		Assert.True (host.Press ("buy0"));
		// By default the store declines the payment and ads stay on.
		Assert.Contains ("PurchaseFailureReason: PaymentDeclined", Play.Log ());
		Assert.True (lm.shouldShowAds);
		Assert.True (host.Press ("restore"));
		Assert.Contains ("RestorePurchases FAIL. Not supported on this platform", Play.Log ());
		host.Frames (10);
		Assert.NotEqual (Quaternion.identity, s.restore.transform.localRotation);
		// From here the store accepts payment, so pressing buy2 stores 4 under ads and turns ads
		// off.
		StandInStore.pays = true;
		Assert.True (host.Press ("buy2"));
		Assert.Equal (4, PlayerPrefs.GetInt ("ads"));
		Assert.False (lm.shouldShowAds);
		host.Until (() => !lm.options199.gameObject.activeSelf);
		Assert.True (lm.thanksText.gameObject.activeSelf);
	}

	[Fact]
	public void AnAdShowsBetweenGamesPastTheThresholds ()
	{
		// The callback stores a high score of 20 and 5 turns, enough for an ad when play is
		// pressed; the pause afterwards shows NumTurns set back to 0.
		Host host = Play.Launch (() => {
			PlayerPrefs.SetInt ("ED_high_score", 20);
			PlayerPrefs.SetInt ("NumTurns", 5);
		});
		host.ToMenu ();
		Assert.True (host.Press ("play"));
		Assert.Contains ("Heyzap: interstitial ad shown", Play.Log ());
		host.Run ("pause");
		Assert.Equal (0, PlayerPrefs.GetInt ("NumTurns"));
	}

	[Fact]
	public void ShareHandsTheLocalisedHighScoreToTheShareSheet ()
	{
		// With a stored high score of 42 and a French culture, the shared text must be the two
		// localised halves around 42.
		Host host = Play.Launch (() => PlayerPrefs.SetInt ("ED_high_score", 42), "fr-FR");
		host.StartRound ();
		host.GameOver ();
		Assert.True (host.Press ("share"));
		Assert.Contains ("share sheet: " + host.scene.levelManager.sharingStringP1 + "42" + host.scene.levelManager.sharingStringP2, Play.Log ());
		Assert.StartsWith ("Je joue", host.scene.levelManager.sharingStringP1.TrimStart ());
	}

	[Fact]
	public void RateOpensTheStorePage ()
	{
		Host host = Play.Launch ();
		host.ToMenu ();
		// Press returns false while the rate button is not on screen, and true once the options
		// are open.
		Assert.False (host.Press ("rate"));
		host.Press ("options");
		host.Until (() => host.scene.back.interactable);
		Assert.True (host.Press ("rate"));
		Assert.Contains ("Application.OpenURL: market://details?id=", Play.Log ());
	}

	[Fact]
	public void ThePlayerSignsInAndTheLeaderboardShowsTheReportedScore ()
	{
		Host host = Play.Launch ();
		Assert.Contains ("local player signed in", Play.Log ());
		Assert.Contains ("Successfully reported achievement progress", Play.Log ());
		host.StartRound ();
		host.Hit ("star", 1);
		host.GameOver ();
		Assert.Contains ("Reported score successfully", Play.Log ());
		host.Press ("menu");
		host.Until (() => host.scene.leaderboard.interactable && host.scene.play.interactable);
		Assert.True (host.Press ("leaderboard"));
		Assert.Contains ("leaderboard YOUR_LEADERBOARD_ID: local player 1", Play.Log ());
	}

	[Fact]
	public void PauseKeepsTheTurnCountForTheNextLaunch ()
	{
		// Both launches share one temporary file: the first leaves one turn stored after the
		// pause, the second reads it back and stores 2, and SetInt writes the key=value line the
		// check looks for.
		string file = Path.GetTempFileName ();
		Host host = Play.Launch (() => PlayerPrefs.Open (file));
		host.ToMenu ();
		host.Press ("play");
		host.Run ("pause");
		host = Play.Launch (() => PlayerPrefs.Open (file));
		host.ToMenu ();
		host.Press ("play");
		host.Run ("pause");
		Assert.Contains ("NumTurns=2", File.ReadAllText (file));
		File.Delete (file);
	}
}
