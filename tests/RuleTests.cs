/*
 * Launches the game's start scene through the Play helpers and checks its rules by pressing menus,
 * faking hits and stepping frames. Every test begins with Play.Launch, which resets the engine,
 * preferences and static state, so tests share nothing and each sets stored preferences inside its
 * setup callback before the scene is built. Each class covers one area: paddle bounces and walls,
 * stars and the pool, constellation drawing and packing, menus, languages and saved settings, and
 * finally purchases and the ad counters. Host.Until also asserts that no script threw, so every
 * wait doubles as an error check.
 */
using System.Collections.Generic;
using System.Linq;
using DigitalRuby.FastLineRenderer;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

// The rules the jobs rest on, through the start's scene.
public class BounceRules
{
	// The asteroid sits above the paddle's middle, so the paddle's face points straight up.
	static Host Round ()
	{
		Host host = Play.Launch ();
		host.Run ("mouse 540");
		host.StartRound ();
		return host;
	}

	static Vector2 Bounce (Host host, Vector2 incoming)
	{
		Scene s = host.scene;
		// A second bounce in the same test waits here until the paddle's collider is enabled
		// again, since a hit sent while it is off would not register.
		host.Until (() => s.paddle.myCollider.enabled);
		// Places the ball directly above the paddle's centre, so the face is hit square and no
		// off-centre kick mixes into the result.
		s.ball.myTrans.position = new Vector3 (s.paddle.myTrans.position.x, -2, 0);
		s.ball.myBody.velocity = incoming;
		Assert.True (host.Hit ("paddle"));
		// Waits for a non-zero velocity and takes it as the outgoing bounce, rather than reading
		// the value in the same frame as the hit.
		host.Until (() => s.ball.myBody.velocity != Vector2.zero);
		return s.ball.myBody.velocity;
	}

	[Theory]
	[InlineData (0, 11.25f, 15, 1)]
	[InlineData (4, 11.45f, 15, 1)]
	[InlineData (12, 11.8f, 15, 1)]
	[InlineData (20, 12f, 15, 1)]
	[InlineData (30, 12.05f, 18, 1)]
	[InlineData (60, 12.1f, 21, 0.85f)]
	[InlineData (80, 12.15f, 24, 0.65f)]
	[InlineData (120, 12.2f, 24, 0.5f)]
	[InlineData (170, 12.25f, 25, 0.35f)]
	[InlineData (250, 12.3f, 30, 0.2f)]
	public void UpwardSpeedIsClampedByTheScoreTier (int score, float min, float cap, float gravity)
	{
		Host host = Round ();
		// The score is raised before either bounce, so both bounces fall in that row's tier.
		host.scene.paddle.AddToScore (score);
		// Slow case: a shallow hit with a sideways push of 20 must come out at exactly the tier's
		// minimum upward speed, with x held to 3. For example, score 30 gives y 12.05 and gravity
		// scale 1.
		Vector2 slow = Bounce (host, new Vector2 (20, -1));
		Assert.Equal (min, slow.y, 4);
		Assert.Equal (3, slow.x);
		Assert.Equal (gravity, host.scene.ball.myBody.gravityScale);
		// Fast case: a hard downward hit must be capped at the tier's ceiling, with x held to -3
		// on the other side. For example, score 250 gives a cap of 30.
		Vector2 fast = Bounce (host, new Vector2 (-20, -60));
		Assert.Equal (cap, fast.y);
		Assert.Equal (-3, fast.x);
	}

	[Theory]
	[InlineData (-1, 15)]
	[InlineData (1, -15)]
	public void AnOffCentreHitKicksThePaddleTowardIt (float side, float kick)
	{
		Host host = Round ();
		Scene s = host.scene;
		float tilt = s.paddle.myTrans.rotation.eulerAngles.z;
		s.ball.myTrans.position = s.paddle.myTrans.position + new Vector3 (side, 0, 0);
		Assert.True (host.Hit ("paddle"));
		host.Frames (7);
		// Turns the angle change into the range -180 to 180 so that wrapping past 0 does not
		// matter. For example, z 345 with tilt 0 gives 885 % 360 = 165, and 165 - 180 = -15.
		float turned = (s.paddle.myTrans.rotation.eulerAngles.z - tilt + 540) % 360 - 180;
		// Multiplying by the kick's sign checks the direction and the size together. A turn near
		// 15 degrees the wrong way would come out negative and fail.
		Assert.InRange (turned * System.Math.Sign (kick), 13.5f, 15.5f);
	}

	[Theory]
	[InlineData (6, 7, 1)]
	[InlineData (0, 0, 0)]
	public void APaddleHitRedrawsThePitch (int index, int low, int pitchUp)
	{
		Host host = Round ();
		LevelManager lm = host.scene.levelManager;
		lm.curPitchIndex = index;
		Assert.True (host.Hit ("paddle"));
		// Starting from index 6, the hit must land on exactly 7. From 0 it only has to land
		// somewhere in 0 to 3, because the test allows any value in that span.
		if (index == 6)
			Assert.Equal (low, lm.curPitchIndex);
		else
			Assert.InRange (lm.curPitchIndex, low, 3);
		Assert.Equal (pitchUp, lm.pitchUp);
	}

	[Fact]
	public void OnlyTheStartedAsteroidEndsTheRoundOnTheEarth ()
	{
		Host host = Play.Launch ();
		Scene s = host.scene;
		host.ToMenu ();
		host.Press ("play");
		host.Until (() => s.paddle.gameObject.activeSelf);
		// Before the tap, no asteroid is falling, so the earth does not answer a hit.
		Assert.False (host.Hit ("earth"));
		host.Press ("tap");
		host.Frames (2);
		Assert.False (s.ball.hasStarted);
		// After the tap but before the ball has started, the earth takes the hit, yet the round
		// stays started.
		Assert.True (host.Hit ("earth"));
		Assert.True (s.setupGame.hasStarted);
		host.Until (() => s.ball.hasStarted);
		// Only once the ball has started does an earth hit end the round, which clears
		// setupGame.hasStarted.
		Assert.True (host.Hit ("earth"));
		Assert.False (s.setupGame.hasStarted);
	}

	[Fact]
	public void ASecondTapDoesNotDropAnotherAsteroid ()
	{
		Host host = Play.Launch ();
		Scene s = host.scene;
		host.ToMenu ();
		host.Press ("play");
		host.Until (() => s.tap.isActiveAndEnabled);
		// StartGame called while tap is disabled must not start anything.
		s.tap.enabled = false;
		s.setupGame.StartGame (s.tap);
		Assert.False (s.setupGame.hasStarted);
		s.tap.enabled = true;
		Assert.True (host.Press ("tap"));
		// The tap answers once, so the second press fails.
		Assert.False (host.Press ("tap"));
		host.Until (() => s.ball.hasStarted);
		float y = s.ball.myTrans.position.y;
		// Even with tap enabled again, a later StartGame must not reset the ball. It keeps
		// falling, so one frame later it sits lower than before.
		s.tap.enabled = true;
		s.setupGame.StartGame (s.tap);
		host.Frames (1);
		Assert.True (s.ball.myTrans.position.y < y);
	}

	[Theory]
	[InlineData ("left", 1, 0)]
	[InlineData ("right", -1, 0)]
	[InlineData ("top", 0, -1)]
	public void EachWallJoltsTheCameraItsOwnWay (string wall, int x, int y)
	{
		Host host = Round ();
		Scene s = host.scene;
		// Points the ball's velocity into the named wall so that the hit counts.
		s.ball.myBody.velocity = new Vector2 (wall == "left" ? -12 : 12, wall == "top" ? 12 : 0);
		Assert.True (host.Hit (wall));
		host.Frames (3);
		Vector3 jolt = s.shakable.localPosition;
		// Rounding to 4 places first makes tiny float noise count as zero, so only the intended
		// axis may show a sign.
		Assert.Equal (x, System.Math.Sign (System.Math.Round (jolt.x, 4)));
		Assert.Equal (y, System.Math.Sign (System.Math.Round (jolt.y, 4)));
		// The shake must settle back to exactly zero within Until's frame limit.
		host.Until (() => s.shakable.localPosition == Vector3.zero);
	}
}

public class StarRules
{
	[Theory]
	[InlineData (0, 0, 2, 0)]
	[InlineData (6, 0, 4, 1)]
	[InlineData (2, 1, 0, 1)]
	[InlineData (1, 1, 3, 0)]
	public void AStarHitStepsThePitchAndBouncesAtBothEnds (int index, int up, int next, int nextUp)
	{
		Host host = Play.Launch ();
		host.StartRound ();
		LevelManager lm = host.scene.levelManager;
		Brick star = host.LiveStars () [0].GetComponent<Brick> ();
		lm.curPitchIndex = index;
		lm.pitchUp = up;
		Assert.True (host.Hit ("star", 1));
		// The star sounds at the pitch for the index as it stood before the hit. Only afterwards
		// does the index step to next, and at either end of the range the direction flips.
		Assert.Equal (lm.pitches [index], star.audioSource.pitch);
		Assert.Equal (next, lm.curPitchIndex);
		Assert.Equal (nextUp, lm.pitchUp);
	}

	[Fact]
	public void ThePoolReusesAnInactiveObjectAndClonesOtherwise ()
	{
		Host host = Play.Launch ();
		ObjectPooler pool = ObjectPooler.Instance;
		GameObject first = pool.GetPooledObject ("S");
		first.SetActive (true);
		GameObject second = pool.GetPooledObject ("S");
		// While the first object is active, the pool hands out a different one, and that one
		// starts inactive.
		Assert.NotSame (first, second);
		Assert.False (second.activeSelf);
		// An object that was handed out but never activated is handed out again.
		Assert.Same (second, pool.GetPooledObject ("S"));
		first.SetActive (false);
		Assert.Same (first, pool.GetPooledObject ("S"));
		// An unknown tag gives null rather than a clone.
		Assert.Null (pool.GetPooledObject ("none"));
	}

	[Fact]
	public void AChainCountsItsStarsAndAnEmptyChainClosesToNothing ()
	{
		Host host = Play.Launch ();
		host.StartRound ();
		ConstellationBuilder builder = host.scene.builder;
		// Closing with no stars added must be harmless. The counts below still start at 1.
		builder.CloseConstellation ();
		List<Transform> stars = host.LiveStars ();
		Assert.Equal (1, builder.AddToConstellation (stars [0].GetComponent<Brick> ()));
		Assert.Equal (2, builder.AddToConstellation (stars [1].GetComponent<Brick> ()));
		builder.CloseConstellation ();
		// A second close in a row must add no extra group either.
		builder.CloseConstellation ();
		Assert.Equal (1, builder.AddToConstellation (stars [2].GetComponent<Brick> ()));
		// Two falls remain: one from the closed chain and one holding the open group with star 2.
		// The empty closes added none.
		Assert.Equal (2, builder.GetComponentsInChildren<ConstellationFall> ().Length);
		Assert.True (stars [1].GetComponent<Brick> ().done);
		Assert.False (stars [2].GetComponent<Brick> ().done);
	}

	[Fact]
	public void AClosedChainsStarsRetireAndAnOpenGroupFallsAway ()
	{
		Host host = Play.Launch ();
		host.StartRound ();
		Brick closed = host.LiveStars () [0].GetComponent<Brick> ();
		// Waits until the star has arrived, within a squared distance of 0.001 (about 0.03 units),
		// so the later distance check starts from rest.
		host.Until (() => Vector2.SqrMagnitude ((Vector2)closed.transform.position - closed.destination) < 0.001f, 1000);
		host.Hit ("star", 1);
		host.Hit ("paddle");
		// The star of the closed chain is deactivated and detached from its group before it is
		// reused.
		host.Until (() => !closed.gameObject.activeSelf);
		Assert.Null (closed.transform.parent);
		host.Until (() => closed.gameObject.activeSelf);
		Vector2 from = closed.transform.position;
		host.Frames (1);
		// After it comes back into use, the star closes on its destination by exactly
		// Host.FrameTime of distance in one frame, checked to 3 decimals.
		Assert.Equal (Mathf.Sqrt (Vector2.SqrMagnitude (from - closed.destination)) - Host.FrameTime, Mathf.Sqrt (Vector2.SqrMagnitude ((Vector2)closed.transform.position - closed.destination)), 3);
		host.Hit ("star", 1);
		// The newest fall holds the star that was just hit and not closed. It must empty itself
		// and then deactivate.
		ConstellationFall open = host.scene.builder.GetComponentsInChildren<ConstellationFall> ().Last ();
		host.Until (() => !open.gameObject.activeSelf, 2000);
		Assert.Equal (0, open.transform.childCount);
	}

	[Fact]
	public void MoreStarsSpawnWhenFewAreAlive ()
	{
		Host host = Play.Launch ();
		host.StartRound ();
		host.Until (() => host.LiveStars ().Count == 4);
		host.Hit ("star", 1);
		host.Hit ("star", 1);
		Assert.Equal (2, host.LiveStars ().Count);
		// With two of four stars gone, the missing ones must be back within 130 frames.
		host.Until (() => host.LiveStars ().Count == 4, 130);
	}

	[Fact]
	public void AScoreStillCountingWhenTheNextRoundStartsLetsTheNewScoreCount ()
	{
		Host host = Play.Launch ();
		Scene s = host.scene;
		host.StartRound ();
		for (int i = 0; i < 12; i++) {
			host.Until (() => host.LiveStars ().Count > 0);
			Assert.True (host.Hit ("star", 1));
		}
		host.GameOver ();
		// Right after game over, the shown score still lags behind the real score, because it is
		// still counting up.
		Assert.NotEqual (s.paddle.GetScore ().ToString ("000"), s.paddle.scoreText.text);
		host.Replay ();
		Assert.True (host.Hit ("star", 1));
		// After the replay, one star must show "001". The old count must not carry on over the new
		// score.
		host.Until (() => s.paddle.scoreText.text == "001");
	}
}

public class ConstellationRules
{
	// Closes a chain of the first count live stars.
	static void Chain (Host host, int count)
	{
		for (int i = 0; i < count; i++)
			Assert.True (host.Hit ("star", 1));
		Assert.True (host.Hit ("paddle"));
		// Waits until the paddle can be hit again, so that the next chain's closing hit registers.
		host.Until (() => host.scene.paddle.myCollider.enabled);
	}

	[Fact]
	public void ASingleStarTwinklesAndPulsesAndAChainTwinkles ()
	{
		Host host = Play.Launch ();
		host.StartRound ();
		Chain (host, 1);
		Chain (host, 2);
		host.GameOver ();
		FastLineRenderer[] sky = host.scene.keeper.displayTest.GetComponentsInChildren<FastLineRenderer> ();
		// The renderers are picked apart by segment count: 1 for the single star and 3 for the
		// two-star chain.
		FastLineRenderer single = sky.Single (l => l.segments.Count == 1), chain = sky.Single (l => l.segments.Count == 3);
		Assert.True (single.lineFade.shouldScale);
		Assert.False (chain.lineFade.shouldScale);
		host.Until (() => single.lineFade.enabled);
		var alphas = new HashSet<byte> ();
		var scales = new HashSet<float> ();
		for (int i = 0; i < 400; i++) {
			host.Frames (1);
			alphas.Add (chain.TintColor.a);
			scales.Add (single.transform.localScale.x);
			Assert.InRange (single.transform.localScale.x, single.lineFade.minScale.x, single.lineFade.maxScale.x);
		}
		// The chain's alpha must dip to 156 or below and also reach 255 again, so it fades in and
		// out rather than staying level.
		Assert.True (alphas.Min () <= 156 && alphas.Max () == 255);
		// More than ten distinct scales over 400 frames shows the single star is pulsing, not
		// jumping between two sizes.
		Assert.True (scales.Count > 10);
	}

	[Fact]
	public void ARoundWithoutConstellationsLeavesTheNextRoundsChainsAlone ()
	{
		Host host = Play.Launch ();
		Scene s = host.scene;
		host.StartRound ();
		host.GameOver ();
		host.Replay ();
		Chain (host, 1);
		FastLineRenderer falling = s.builder.GetComponentInChildren<FastLineRenderer> ();
		host.Frames (10);
		// With no constellations to fade from the last round, the new chain's renderer stays fully
		// opaque, and its fade is never switched on.
		Assert.Equal (255, falling.TintColor.a);
		Assert.False (falling.lineFade.enabled);
	}

	[Fact]
	public void AChainClosedWhileTheSkyFadesClearsTheOldConstellations ()
	{
		Host host = Play.Launch ();
		Scene s = host.scene;
		host.StartRound ();
		Chain (host, 1);
		host.GameOver ();
		host.Replay ();
		// The constellation from the last round is still on display while the sky fades.
		Assert.Equal (1, s.keeper.displayTest.transform.childCount);
		Chain (host, 1);
		// Closing a new chain clears that old display.
		Assert.Equal (0, s.keeper.displayTest.transform.childCount);
	}

	[Fact]
	public void MakeBinGrowsUntilEveryChainFitsWithoutOverlap ()
	{
		Host host = Play.Launch ();
		host.StartRound ();
		for (int i = 0; i < 4; i++) {
			host.Until (() => host.LiveStars ().Count >= 2);
			Chain (host, 2);
		}
		// Four two-star chains are packed into a requested 10 by 10 area.
		Rect[] bins = host.scene.keeper.MakeBin (10, 10);
		Assert.Equal (4, bins.Length);
		// At least one rect reaches past 10, showing that the bin grew to fit.
		Assert.Contains (bins, r => r.xMax > 10 || r.yMax > 10);
		for (int i = 0; i < bins.Length; i++) {
			Assert.True (bins [i].width > 0 && bins [i].height > 0);
			for (int j = i + 1; j < bins.Length; j++)
				Assert.False (bins [i].xMin < bins [j].xMax && bins [j].xMin < bins [i].xMax && bins [i].yMin < bins [j].yMax && bins [j].yMin < bins [i].yMax);
		}
		host.GameOver ();
		// Half the camera's visible width, since an orthographic view spans orthographicSize times
		// aspect on each side of its centre.
		float edge = host.scene.camera.orthographicSize * host.scene.camera.aspect;
		foreach (FastLineRenderer lines in host.scene.keeper.displayTest.GetComponentsInChildren<FastLineRenderer> ())
			foreach (var segment in lines.segments)
				Assert.InRange (segment.start.x, -edge, edge);
	}
}

public class MenuRules
{
	[Fact]
	public void EachOptionMoonMovesOnItsOwnAndStopsOnTheWayBack ()
	{
		Host host = Play.Launch ();
		Scene s = host.scene;
		host.ToMenu ();
		host.Press ("options");
		Transform[] moons = { s.audio.transform, s.music.transform, s.restore.transform };
		// Waits until the earth has shrunk to the options size before sampling where the moons
		// are.
		host.Until (() => s.earth.myTrans.localScale.x == 0.4f);
		float[] before = moons.Select (m => m.localPosition.y).ToArray ();
		host.Frames (30);
		for (int i = 0; i < 3; i++)
			Assert.NotEqual (before [i], moons [i].localPosition.y);
		Vector3 planet = s.earth.optionsMoon.localPosition;
		Assert.Equal (new Vector3 (0, -1, 0), planet);
		host.Press ("back");
		// On the way back, the moons must hide and the options moon must return to y -5.
		host.Until (() => !s.audio.gameObject.activeSelf && s.earth.optionsMoon.localPosition.y > -4.99f);
	}

	[Fact]
	public void PlayAndLeaderboardGoWithTheStartMenu ()
	{
		Host host = Play.Launch ();
		Scene s = host.scene;
		host.StartRound ();
		host.Until (() => !s.levelManager.startMenu.activeSelf);
		// Once the start menu is gone, play and leaderboard no longer respond.
		Assert.False (host.Press ("play"));
		Assert.False (host.Press ("leaderboard"));
		host.GameOver ();
		Assert.False (host.Press ("play"));
		Assert.True (host.Press ("menu"));
		host.ToMenu ();
		Assert.True (host.Press ("options"));
		host.Until (() => s.back.interactable);
		// Leaderboard stays off on the options screen, even though back there is live.
		Assert.False (host.Press ("leaderboard"));
	}

	[Theory]
	[InlineData ("mouse")]
	[InlineData ("touch left")]
	[InlineData ("frames ten")]
	[InlineData ("hit star one")]
	public void TheStartAnswersAMissingNumberWithItsCommands (string command)
	{
		Host host = Play.Launch ();
		// A command with its number missing or not numeric returns the command list instead of
		// failing.
		Assert.StartsWith ("commands:", host.Run (command));
		// The host still works afterwards and reports the start and title menus.
		Assert.Contains ("menus: start title", host.Run ("frames 1"));
	}

	[Theory]
	[InlineData ("fr-FR", "Connecter les étoiles\n<i>Protéger la Terre</i>", "2,29 €")]
	[InlineData ("es-MX", "Conecta las Estrellas\n<i>Protege a la Tierra</i>", "$39.00")]
	[InlineData ("zh-TW", "連接星星\n保衛地球", "NT$ 60")]
	[InlineData ("zh-CN", "连接星星\n保卫地球", "$1.99")]
	[InlineData ("en-GB", "Connect the Stars\n<i>Protect the Earth</i>", "£1.99")]
	[InlineData ("", "Connect the Stars\n<i>Protect the Earth</i>", "$1.99")]
	public void TextsAndPricesFollowTheLanguageAndCurrency (string culture, string instruction, string price)
	{
		// An empty culture is the invariant culture, which falls back to the English text and a
		// $1.99 price.
		Host host = Play.Launch (culture: culture);
		LevelManager lm = host.scene.levelManager;
		Assert.Equal (instruction, lm.instructionText.text);
		Assert.Equal (price, lm.text199.text);
	}

	[Fact]
	public void ArabicTextsAreShapedForDrawing ()
	{
		Host host = Play.Launch (culture: "ar-EG");
		LevelManager lm = host.scene.levelManager;
		Assert.Equal ("\uFEC1\uFE8E\uFED8\uFEE7 \uFEF0\uFEE0\uFECB\uFE83", lm.highScoreLabelText.text);
		Assert.Equal ("EGP37.99", lm.text199.text);
	}

	[Fact]
	public void ToggledSettingsAreReadBackOnTheNextLaunch ()
	{
		Host host = Play.Launch (() => {
			PlayerPrefs.SetInt ("ED_audio", 0);
			PlayerPrefs.SetInt ("ED_music", 0);
			PlayerPrefs.SetInt ("ED_high_score", 7);
		});
		LevelManager lm = host.scene.levelManager;
		Assert.True (lm.audioIsMuted);
		// A stored 0 for audio and for music shows the x sprite on both toppers.
		Assert.Same (lm.xSprite, lm.audioTopper.sprite);
		Assert.Same (lm.xSprite, lm.musicTopper.sprite);
		// The high score is shown with two digits.
		Assert.Equal ("07", lm.highScoreText.text);
		host.ToMenu ();
		Assert.False (lm.ssBase.enabled);
		PlayerPrefsManager.ToggleAudio ();
		// Toggling flips the stored 0 to 1.
		Assert.Equal (1, PlayerPrefsManager.GetAudioOn ());
		PlayerPrefsManager.ToggleMusic ();
		PlayerPrefsManager.ToggleMusic ();
		// Two toggles in a row leave music back at 0.
		Assert.Equal (0, PlayerPrefsManager.GetMusicOn ());
	}

	[Fact]
	public void OnlyABeatenHighScoreIsStoredAndReported ()
	{
		Host host = Play.Launch (() => PlayerPrefs.SetInt ("ED_high_score", 5));
		// Equalling the stored score does not count as beating it.
		Assert.False (PlayerPrefsManager.SetHighScore (5));
		Assert.True (PlayerPrefsManager.SetHighScore (6));
		Assert.Equal (6, PlayerPrefsManager.GetHighScore ());
		// A lower score neither stores nor reports anything, and 6 stays.
		Assert.False (PlayerPrefsManager.SetHighScore (3));
		Assert.Equal (6, PlayerPrefsManager.GetHighScore ());
		Engine.messages.Clear ();
		host.scene.social.ShowLeaderboard ();
		Assert.Contains ("local player 6", Play.Log ());
	}
}

public class StoreAndAdRules
{
	[Theory]
	[InlineData (0, 0, 2)]
	[InlineData (1, 1, 3)]
	[InlineData (2, 2, 4)]
	[InlineData (3, 3, 5)]
	[InlineData (-1, 3, 5)]
	public void EachIndexBuysItsProductAndEachProductItsLevel (int index, int product, int level)
	{
		// The store's pays flag is set before the scene is built, so that purchases succeed.
		Host host = Play.Launch (() => StandInStore.pays = true);
		// Index -1 buys the same product as index 3, and the stored ads level is always the
		// product number plus 2.
		host.scene.purchaser.BuyNoAds (index);
		string[] products = { Purchaser.productNoAds199, Purchaser.productNoAds299, Purchaser.productNoAds399, Purchaser.productNoAds499 };
		Assert.Contains ("ProcessPurchase: PASS. Product: '" + products [product] + "'", Play.Log ());
		Assert.Equal (level, PlayerPrefs.GetInt ("ads"));
	}

	[Fact]
	public void RemovedAdsStayRemovedOnTheNextLaunchAndNoTurnIsCounted ()
	{
		Host host = Play.Launch (() => {
			PlayerPrefs.SetInt ("ads", 3);
			PlayerPrefs.SetInt ("ED_high_score", 50);
			PlayerPrefs.SetInt ("NumTurns", 9);
		});
		LevelManager lm = host.scene.levelManager;
		// A stored ads level of 3 switches ads off from launch.
		Assert.False (lm.shouldShowAds);
		host.ToMenu ();
		host.Press ("play");
		host.Run ("pause");
		Assert.DoesNotContain ("ad shown", Play.Log ());
		// With ads off, starting a game leaves the stored turn count at 9.
		Assert.Equal (9, PlayerPrefs.GetInt ("NumTurns"));
	}

	// numTurns and scoreSum as stored and summed before the start; the turns stored after it.
	[Theory]
	[InlineData (2, 250, true, 0)]
	[InlineData (1, 250, false, 2)]
	[InlineData (1, 350, true, 0)]
	[InlineData (3, 130, true, 0)]
	[InlineData (3, 110, false, 4)]
	[InlineData (4, 50, true, 0)]
	[InlineData (4, 40, false, 5)]
	[InlineData (5, 0, true, 0)]
	public void AnAdShowsByTheFirstThresholdMet (int turns, int scoreSum, bool shown, int turnsAfter)
	{
		Host host = Play.Launch (() => {
			PlayerPrefs.SetInt ("ED_high_score", 20);
			PlayerPrefs.SetInt ("NumTurns", turns);
		});
		LevelManager lm = host.scene.levelManager;
		host.scene.paddle.AddToScore (scoreSum);
		lm.UpdateWinScreen ();
		lm.StartGame (true);
		// Each row sits next to a threshold. For example, 3 turns shows an ad at a score sum of
		// 130 but not at 110, and 1 turn needs more than 250.
		Assert.Equal (shown, Play.Log ().Contains ("interstitial ad shown"));
		host.Run ("pause");
		// A shown ad resets the stored turns to 0. Otherwise the count goes up by one, so 3
		// becomes 4.
		Assert.Equal (turnsAfter, PlayerPrefs.GetInt ("NumTurns"));
	}

	[Fact]
	public void WithNoAdToShowTheCountersWaitForTheNextStart ()
	{
		Host host = Play.Launch (() => {
			PlayerPrefs.SetInt ("ED_high_score", 20);
			PlayerPrefs.SetInt ("NumTurns", 5);
		});
		LevelManager lm = host.scene.levelManager;
		// Showing an interstitial first uses it up, so the next start has none to show.
		Heyzap.HZInterstitialAd.Show ();
		Engine.messages.Clear ();
		lm.StartGame (true);
		Assert.DoesNotContain ("ad shown", Play.Log ());
		host.Run ("pause");
		// With nothing shown, the turn count stays at 5 instead of rising.
		Assert.Equal (5, PlayerPrefs.GetInt ("NumTurns"));
		lm.StartGame (false);
		// The next start, passing false, does show an ad, and the counters then reset to 0.
		Assert.Contains ("interstitial ad shown", Play.Log ());
		host.Run ("pause");
		Assert.Equal (0, PlayerPrefs.GetInt ("NumTurns"));
	}

	[Fact]
	public void BeforeAHighScoreAbove12TurnsAreOnlyCounted ()
	{
		Host host = Play.Launch (() => {
			PlayerPrefs.SetInt ("ED_high_score", 12);
			PlayerPrefs.SetInt ("NumTurns", 7);
		});
		host.scene.levelManager.StartGame (true);
		Assert.DoesNotContain ("ad shown", Play.Log ());
		host.Run ("pause");
		// With a stored high score of 12, no ad is shown and the turns only go up, from 7 to 8.
		Assert.Equal (8, PlayerPrefs.GetInt ("NumTurns"));
	}
}
