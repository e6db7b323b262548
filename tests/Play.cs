using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

// Launches the start's own scene afresh and drives it as the start does.
static class Play
{
	// A new launch: a fresh engine and preferences, and the game's static state as in a new
	// process. setup runs before the scene is built (stored preferences, the store paying).
	public static Host Launch (Action setup = null, string culture = "en-US")
	{
		CultureInfo.CurrentCulture = new CultureInfo (culture);
		Engine.Reset ();
		var flags = BindingFlags.NonPublic | BindingFlags.Static;
		typeof(Purchaser).GetField ("m_StoreController", flags).SetValue (null, null);
		typeof(Purchaser).GetField ("m_StoreExtensionProvider", flags).SetValue (null, null);
		((IList)typeof(ConstellationBuilder).GetField ("currConst", flags).GetValue (null)).Clear ();
		setup?.Invoke ();
		return new Host ();
	}

	// Runs frames until done holds; no script may have thrown on the way.
	public static void Until (this Host host, Func<bool> done, int maxFrames = 3000)
	{
		for (int i = 0; i < maxFrames && !done (); i++)
			host.Frames (1);
		Assert.Empty (Engine.errors);
		Assert.True (done (), "not reached in " + maxFrames + " frames");
	}

	public static void ToMenu (this Host host)
	{
		host.Until (() => host.scene.play.interactable && host.scene.more.interactable);
	}

	// From launch to a running round: play, wait for the paddle, tap.
	public static void StartRound (this Host host)
	{
		host.ToMenu ();
		Assert.True (host.Press ("play"));
		host.Until (() => host.scene.paddle.gameObject.activeSelf && !host.scene.paddle.isAnimatingIn);
		Assert.True (host.Press ("tap"));
		host.Until (() => host.scene.ball.hasStarted);
	}

	// From the game-over screen to the next running round, tapping as soon as tap is on.
	public static void Replay (this Host host)
	{
		Assert.True (host.Press ("replay"));
		host.Until (() => host.scene.paddle.gameObject.activeSelf && host.scene.tap.isActiveAndEnabled);
		Assert.True (host.Press ("tap"));
		host.Until (() => host.scene.ball.hasStarted && host.LiveStars ().Count > 0);
	}

	public static void GameOver (this Host host)
	{
		Assert.True (host.Hit ("earth"));
		host.Until (() => host.scene.menu.interactable && host.scene.levelManager.gameOverMenu.activeInHierarchy);
	}

	public static string Log ()
	{
		return string.Join ("\n", Engine.messages);
	}
}
