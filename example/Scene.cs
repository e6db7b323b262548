// The scene a Unity editor would hold, built in code: the game's objects with their components,
// references and inspector values. Sprites are blank placeholders with a size. The tests build this
// same scene.

using System.Collections.Generic;
using DigitalRuby.FastLineRenderer;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the references Host needs into the objects Build creates; Build makes every object, sets
/// its inspector values and wires the components to one another.
/// </summary>
public class Scene
{
	public Camera camera;
	public Transform shakable;
	public LevelManager levelManager;
	public UIEarthController earth;
	public Paddle paddle;
	public Ball ball;
	public SetUpGame setupGame;
	public EnemySpawner spawner;
	public ConstellationBuilder builder;
	public ConstellationKeeper keeper;
	public CameraShake shake;
	public Purchaser purchaser;
	public SocialExample social;
	public GameObject leftWall, rightWall, topWall;
	public Button play, more, leaderboard, back, audio, music, restore, rate, tap, replay, menu, share;
	/// <summary>
	/// Filled in the price-tag loop of Build; Host exposes these as buy0 to buy3.
	/// </summary>
	public Button[] buy = new Button[4];

	/// <summary>
	/// Position is local to the parent, so a child's world position adds to its parent's; a null
	/// parent leaves the object at the root.
	/// </summary>
	static GameObject Obj (string name, Transform parent, float x = 0, float y = 0)
	{
		var go = new GameObject (name);
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3 (x, y, 0);
		return go;
	}

	/// <summary>
	/// Gives the object a square sprite named after it, size by size.
	/// </summary>
	static SpriteRenderer SpriteObj (string name, Transform parent, float size, float x = 0, float y = 0)
	{
		var sr = Obj (name, parent, x, y).AddComponent<SpriteRenderer> ();
		sr.sprite = new Sprite (name, size, size);
		return sr;
	}

	static ParticleSystem Particles (string name, Transform parent)
	{
		return Obj (name, parent).AddComponent<ParticleSystem> ();
	}

	static AudioSource Sound (string name, Transform parent)
	{
		var source = Obj (name, parent).AddComponent<AudioSource> ();
		source.clip = new AudioClip (name);
		return source;
	}

	/// <summary>
	/// Like Obj but with a RectTransform, for objects under the canvas.
	/// </summary>
	static GameObject UI (string name, Transform parent, float x = 0, float y = 0)
	{
		var go = new GameObject (name, typeof(RectTransform));
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3 (x, y, 0);
		return go;
	}

	/// <summary>
	/// White text; texts built with alpha 0 start invisible, and Host's Shown reports any alpha
	/// below 0.99.
	/// </summary>
	static TextMeshProUGUI Text (string name, Transform parent, string text = "", float alpha = 1)
	{
		var t = UI (name, parent).AddComponent<TextMeshProUGUI> ();
		t.text = text;
		t.color = new Color (1, 1, 1, alpha);
		return t;
	}

	/// <summary>
	/// Buttons built with interactable false (back, menu, share) are refused by Host.Press until
	/// the game changes that flag.
	/// </summary>
	static Button ButtonOn (GameObject go, bool interactable = true)
	{
		var b = go.AddComponent<Button> ();
		b.interactable = interactable;
		return b;
	}

	/// <summary>
	/// Makes count sprites of 2 by 2 named name0, name1, and so on; the explosion gets Explosion0
	/// to Explosion7.
	/// </summary>
	static Sprite[] Sprites (string name, int count)
	{
		var sprites = new Sprite[count];
		for (int i = 0; i < count; i++)
			sprites [i] = new Sprite (name + i, 2, 2);
		return sprites;
	}

	/// <summary>
	/// By MarsController's own loop, the object eases toward myPos2, snaps to it once the squared
	/// distance drops below 0.001, does the same toward myPos1, and repeats; both targets are local
	/// positions on the y axis.
	/// </summary>
	static MarsController Mars (GameObject moon, float y1, float y2)
	{
		var mars = moon.AddComponent<MarsController> ();
		mars.myTrans = moon.transform;
		mars.myPos1 = new Vector3 (0, y1, 0);
		mars.myPos2 = new Vector3 (0, y2, 0);
		return mars;
	}

	public static Scene Build ()
	{
		var s = new Scene ();
		// A portrait screen; with orthographicSize 5 the view is 10 units tall and 5 × 1080/1920 =
		// 2.8125 units in half-width.
		Screen.width = 1080;
		Screen.height = 1920;

		var cam = new GameObject ("Main Camera");
		// Sits at z -10 on the axis, looking at the z = 0 plane where every object is placed.
		cam.tag = "MainCamera";
		cam.transform.position = new Vector3 (0, 0, -10);
		s.camera = cam.AddComponent<Camera> ();
		s.camera.orthographicSize = 5;

		// Prefabs live under an inactive holder, so they never run; the pool copies them.
		var prefabs = new GameObject ("Prefabs");
		prefabs.SetActive (false);
		// Most gameplay objects sit under this root, which receives the CameraShake component and
		// is handed as "shakable" to the paddle, falls and keeper.
		var world = new GameObject ("Shakable");
		s.shakable = world.transform;
		Transform w = world.transform;
		var canvasObj = UI ("Canvas", null);
		// At this scale one canvas unit is 0.0052 world units: the title's y of 500 lands 2.6
		// units up, and the price tags' x of ±365 lands about ±1.9.
		canvasObj.transform.localScale = new Vector3 (0.0052f, 0.0052f, 1);
		var canvas = canvasObj.AddComponent<Canvas> ();
		Transform c = canvasObj.transform;

		// The earth, with the paddle as its child.
		var earthObj = Obj ("Earth", w, 0, -1.2f);
		var earthSprite = SpriteObj ("EarthSurface", earthObj.transform, 11.5f);
		// The EarthController sits on the surface sprite, not on the Earth root.
		earthSprite.gameObject.AddComponent<EarthController> ().myTrans = earthSprite.transform;
		var fog = SpriteObj ("Fog", earthObj.transform, 12f).gameObject.AddComponent<FogCircleController> ();
		fog.myTrans = fog.transform;
		var aura = SpriteObj ("Aura", earthObj.transform, 5.5f);
		// The start scale of 2.35 is midway between the pulse's 2.25 and 2.45.
		aura.transform.localScale = Vector3.one * 2.35f;
		var auraPulse = aura.gameObject.AddComponent<ScalePulse> ();
		auraPulse.myTrans = aura.transform;
		auraPulse.minScale = 2.25f;
		auraPulse.maxScale = 2.45f;
		auraPulse.pulseSpeed = 0.1f;
		var topGlare = SpriteObj ("TopGlare", earthObj.transform, 12f);
		var bottomGlare = SpriteObj ("BottomGlare", earthObj.transform, 12f);
		var aurora = SpriteObj ("Aurora", earthObj.transform, 13f);
		// The aurora starts inactive.
		aurora.gameObject.SetActive (false);
		earthObj.AddComponent<CircleCollider2D> ();

		// Local y 6.2 under the earth at -1.2 puts the paddle at world y 5.0, below the top wall
		// at 5.6.
		var paddleObj = Obj ("Paddle", earthObj.transform, 0, 6.2f);
		// Tags used here: P for the paddle, B for the asteroid and the star, F for the
		// constellation, S for smoke and X for the pop-up; EarthCollider reacts to B.
		paddleObj.tag = "P";
		var paddleSprite = paddleObj.AddComponent<SpriteRenderer> ();
		paddleSprite.sprite = new Sprite ("Paddle", 1.6f, 0.4f);
		var paddle = s.paddle = paddleObj.AddComponent<Paddle> ();
		paddle.myTrans = paddleObj.transform;
		paddle.myCollider = paddleObj.AddComponent<EdgeCollider2D> ();
		// A single TrailRenderer is stored in both fields.
		paddle.trail = paddle.myTrail = paddleObj.AddComponent<TrailRenderer> ();
		paddle.shineSprite = SpriteObj ("Shine", paddleObj.transform, 1f).transform;
		paddle.sr = SpriteObj ("Impact", paddleObj.transform, 1f);
		paddle.sr.enabled = false;
		paddle.s0 = new Sprite ("Impact0", 1, 1);
		paddle.s1 = new Sprite ("Impact1", 1, 1);
		paddle.s2 = new Sprite ("Impact2", 1, 1);
		paddle.s3 = new Sprite ("Impact3", 1, 1);
		paddle.paddleCollisionSource = Sound ("PaddleSound", paddleObj.transform);
		paddle.mainCam = s.camera;
		paddle.shakable = w;
		// The paddle starts inactive, so Describe omits it until the game activates it.
		paddleObj.SetActive (false);

		// Placed at the paddle's local spot with its renderer off; SetUpGame receives both its
		// transform and its renderer.
		var tutorialPaddle = SpriteObj ("TutorialPaddle", earthObj.transform, 1.6f, 0, 6.2f);
		tutorialPaddle.enabled = false;
		var hand = SpriteObj ("TutorialHand", w, 0.8f, 0.5f, -4.75f);
		hand.enabled = false;
		var wiggle = hand.gameObject.AddComponent<WiggleRotate> ();
		wiggle.myTrans = hand.transform;
		wiggle.minRot = -10;
		wiggle.maxRot = 10;
		wiggle.speed = 30;

		// The asteroid.
		var ballObj = Obj ("Asteroid", w, 0, 6.3f);
		ballObj.tag = "B";
		var ball = s.ball = ballObj.AddComponent<Ball> ();
		ball.myTrans = ballObj.transform;
		ball.myBody = ballObj.AddComponent<Rigidbody2D> ();
		ball.myCollider = ballObj.AddComponent<CircleCollider2D> ();
		ball.rotateTrans = SpriteObj ("AsteroidSprite", ballObj.transform, 0.8f).transform;
		// The tails are parented to the world root rather than the asteroid, so they do not
		// inherit its motion.
		ball.tail1 = SpriteObj ("Tail1", w, 0.6f).transform;
		ball.tail2 = SpriteObj ("Tail2", w, 0.5f).transform;
		ball.myTailParticles = Particles ("TailParticles", ballObj.transform);
		ballObj.SetActive (false);

		// Walls, the top collider and the earth's collider.
		var boom = Sound ("Boom", w);
		var shake = s.shake = world.AddComponent<CameraShake> ();
		shake.myTrans = w;
		shake.ball = ball;
		shake.shakeAmount = 0.1f;
		shake.shakeDuration = 0.1f;
		s.leftWall = Obj ("LeftWall", w);
		s.rightWall = Obj ("RightWall", w);
		// The left and right walls start at x 0; their transforms go to SetUpGame, and Host.Hit
		// takes each wall's contact x from its current position.
		s.topWall = Obj ("TopWall", w, 0, 5.6f);
		var walls = new[] { s.leftWall, s.rightWall, s.topWall };
		// Indexed in step with walls: left -x, right +x, top +y, which point outward, the opposite
		// of the normals Host.Hit sends.
		var directions = new[] { new Vector3 (-1, 0, 0), new Vector3 (1, 0, 0), new Vector3 (0, 1, 0) };
		var wallScripts = new List<LeftCollider> ();
		// All three walls use the same LeftCollider script, differing only by dirVec.
		for (int i = 0; i < 3; i++) {
			walls [i].AddComponent<BoxCollider2D> ();
			var wall = walls [i].AddComponent<LeftCollider> ();
			wall.boomSound = boom;
			wall.shake = shake;
			wall.ball = ball;
			wall.dirVec = directions [i];
			wallScripts.Add (wall);
		}
		// Has to follow the loop, because GetComponent returns null until the BoxCollider2D has
		// been added.
		ball.topCollider = s.topWall.GetComponent<BoxCollider2D> ();
		// Per EarthCollider, a B-tagged collider reaching the earth while ball.hasStarted calls
		// paddle.LoseLife.
		var earthCollider = earthObj.AddComponent<EarthCollider> ();
		earthCollider.paddle = paddle;
		earthCollider.ball = ball;

		// Stars: the pool with its prefabs, the spawner, the constellations.
		var star = new GameObject ("Star");
		star.tag = "B";
		star.transform.parent = prefabs.transform;
		var brick = star.AddComponent<Brick> ();
		brick.myTrans = star.transform;
		brick.myCollider = star.AddComponent<CircleCollider2D> ();
		brick.audioSource = Sound ("StarSound", star.transform);
		// Glow, core and back sprites; glow and back are made translucent just below.
		brick.starSprites = new[] { SpriteObj ("StarGlow", star.transform, 1.2f), SpriteObj ("StarCore", star.transform, 0.6f), SpriteObj ("StarBack", star.transform, 1f) };
		brick.starSprites [0].color = new Color (1, 1, 1, 0.302f);
		brick.starSprites [2].color = new Color (1, 1, 1, 0.5f);
		brick.starParticles = new[] { Particles ("StarSparkle", star.transform), Particles ("StarBurst", star.transform) };

		var fall = new GameObject ("Constellation");
		fall.tag = "F";
		fall.transform.parent = prefabs.transform;
		var fallScript = fall.AddComponent<ConstellationFall> ();
		fallScript.myTrans = fall.transform;
		fallScript.shakable = w;

		var smoke = new GameObject ("Smoke");
		smoke.tag = "S";
		smoke.transform.parent = prefabs.transform;
		smoke.AddComponent<ParticleSystem> ();

		var popUp = new GameObject ("PopUp");
		popUp.tag = "X";
		popUp.transform.parent = prefabs.transform;
		var popUpScript = popUp.AddComponent<ScorePopUpAnimation> ();
		popUpScript.myTrans = popUp.transform;
		popUpScript.myTextMesh = popUp.AddComponent<TextMesh> ();
		popUpScript.scaleRate = 9;
		popUpScript.alphaRate = 1.5f;

		var lines = new GameObject ("ConstellationLines");
		lines.transform.parent = prefabs.transform;
		var lineRenderer = lines.AddComponent<FastLineRenderer> ();
		lineRenderer.StartCapScale = 1.5f;
		// The fade component starts disabled on the line prefab.
		lineRenderer.lineFade = lines.AddComponent<lineFade> ();
		lineRenderer.lineFade.enabled = false;

		var pooler = new GameObject ("ObjectPooler").AddComponent<ObjectPooler> ();
		// The pool starts empty; itemsToPool lists star, fall, smoke and pop-up in that order,
		// while the line prefab goes to the builder instead.
		pooler.pooledObjects = new List<GameObject> ();
		pooler.itemsToPool = new List<GameObject> { star, fall, smoke, popUp };

		// Becomes keeper.displayTest, whose FastLineRenderers Describe lists as sky
		// constellations.
		var display = Obj ("ConstellationDisplay", w);
		var keeper = s.keeper = Obj ("ConstellationKeeper", w).AddComponent<ConstellationKeeper> ();
		keeper.displayTest = display;
		keeper.shakable = w;
		var builder = s.builder = Obj ("ConstellationBuilder", w).AddComponent<ConstellationBuilder> ();
		builder.constPrefab = lines;
		builder.keeper = keeper;
		paddle.builder = builder;
		paddle.ball = ball;

		// The children of this object are what Host.LiveStars reads and what the level manager
		// gets as liveStars.
		var spawner = s.spawner = Obj ("LiveStars", w).AddComponent<EnemySpawner> ();
		spawner.myTrans = spawner.transform;
		spawner.paddle = paddle;
		spawner.builder = builder;
		ball.spawner = spawner;
		ball.paddle = paddle;

		// Menu planets and moons.
		var moonObj = Obj ("Moon", w);
		var moon = moonObj.AddComponent<MoonController> ();
		moon.myTrans = moonObj.transform;
		moon.sr1 = SpriteObj ("MoonBody", moonObj.transform, 1f);
		moon.sr2 = SpriteObj ("MoonShade", moonObj.transform, 1f);
		moon.sr3 = SpriteObj ("MoonIcon", moonObj.transform, 0.6f);
		moon.playSprite = new Sprite ("Play", 0.6f, 0.6f);
		moon.backSprite = new Sprite ("Back", 0.6f, 0.6f);
		moon.darkColor = new Color (0.45f, 0.45f, 0.55f, 1);

		// OptionsPlanet moves between local y -5 and -4.4; audio and music move between 4.75 and
		// 4.6, and refresh between -5 and -4.85.
		var optionsMoon = SpriteObj ("OptionsPlanet", w, 1f).gameObject;
		var marsController = Mars (optionsMoon, -5f, -4.4f);
		var leaderboardMoon = SpriteObj ("LeaderboardPlanet", w, 1f).gameObject;
		var gameCenter = leaderboardMoon.AddComponent<GameCenterPlanetsController> ();
		gameCenter.myTrans = leaderboardMoon.transform;
		gameCenter.purpleSprite = SpriteObj ("PurplePlanet", leaderboardMoon.transform, 1f);
		gameCenter.purplePlanet = gameCenter.purpleSprite.transform;
		// Sorting order 2 draws the purple planet above sprites at the default order 0.
		gameCenter.purpleSprite.sortingOrder = 2;
		gameCenter.myTrail = gameCenter.purplePlanet.gameObject.AddComponent<TrailRenderer> ();
		gameCenter.purpleColor1 = new Color (0.8f, 0.6f, 1, 1);
		gameCenter.purpleColor2 = new Color (0.4f, 0.3f, 0.6f, 1);

		var audioMoon = SpriteObj ("AudioMoon", w, 1f).gameObject;
		var audioMars = Mars (audioMoon, 4.75f, 4.6f);
		// The audio, music and refresh moons are buttons as well as movers; they are deactivated
		// near the end of Build, so Press refuses them at first.
		s.audio = ButtonOn (audioMoon);
		var musicMoon = SpriteObj ("MusicMoon", w, 1f).gameObject;
		var musicMars = Mars (musicMoon, 4.75f, 4.6f);
		s.music = ButtonOn (musicMoon);
		var refreshMoon = SpriteObj ("RefreshMoon", w, 1f).gameObject;
		var refreshMars = Mars (refreshMoon, -5f, -4.85f);
		s.restore = ButtonOn (refreshMoon);

		// Placed at (-2.25, -5) with two child planets; deactivated near the end of Build.
		var overPlanets = SpriteObj ("GameOverPlanets", w, 1f, -2.25f, -5f).gameObject;
		var overPlanetController = overPlanets.AddComponent<OverPlanetController> ();
		overPlanetController.myTrans = overPlanets.transform;
		var overPlanet1 = SpriteObj ("GameOverPlanet1", overPlanets.transform, 1f);
		var overPlanet2 = SpriteObj ("GameOverPlanet2", overPlanets.transform, 1f);

		// The earth controller goes on the Earth root and receives the moons, their buttons and
		// their movers, along with the starfields and the explosion.
		var earth = s.earth = earthObj.AddComponent<UIEarthController> ();
		earth.myTrans = earthObj.transform;
		earth.earthSprite = earthSprite;
		earth.auraSprite = aura;
		earth.auraSP = auraPulse;
		earth.topGlareEarth = topGlare;
		earth.bottomGlareEarth = bottomGlare;
		earth.auroraMain = aurora.transform;
		earth.paddle = paddle;
		earth.optionsMoon = optionsMoon.transform;
		earth.leaderboardMoon = leaderboardMoon.transform;
		earth.audioMoon = audioMoon.transform;
		earth.audioButton = s.audio;
		earth.musicMoon = musicMoon.transform;
		earth.musicButton = s.music;
		earth.refreshMoon = refreshMoon.transform;
		earth.refreshButton = s.restore;
		earth.marsController = marsController;
		earth.gameCenterController = gameCenter;
		earth.audioMarsController = audioMars;
		earth.musicMarsController = musicMars;
		earth.refreshMarsController = refreshMars;
		earth.overPlanet1 = overPlanet1.transform;
		earth.overPlanet2 = overPlanet2.transform;
		earth.starfield1 = Obj ("Starfield1", w).transform;
		earth.starfield2 = Obj ("Starfield2", w).transform;
		earth.starfield1particles = earth.starfield1.gameObject.AddComponent<ParticleSystem> ();
		earth.starfield2particles = earth.starfield2.gameObject.AddComponent<ParticleSystem> ();
		earth.starfield3particlestrans = Particles ("Starfield3", w).transform;
		earth.explosionParticles = Particles ("EarthExplosion", w);

		// The canvas: menus, texts and buttons.
		var titleText = UI ("Title", c, 0, 500);
		var titleLine = Text ("TitleText", titleText.transform, "", 0);
		var instruction = Text ("InstructionText", titleText.transform, "", 0);
		// The start menu's buttons over the moon and the planets: closing the menu takes them away.
		var startMenu = UI ("StartMenu", c);
		s.play = ButtonOn (UI ("PlayButton", startMenu.transform));
		s.more = ButtonOn (UI ("OptionsButton", startMenu.transform));
		s.leaderboard = ButtonOn (UI ("LeaderboardButton", startMenu.transform));
		var gameMenu = UI ("GameMenu", c);
		// Canvas offset (-160, 53) inside the game menu; the score text starts as "000".
		var inGameScore = UI ("InGameScore", gameMenu.transform, -160, 53);
		var inGameScoreText = Text ("ScoreText", inGameScore.transform, "000");
		s.tap = ButtonOn (UI ("TapButton", gameMenu.transform));
		// Deactivating the game menu also deactivates the tap button, so "press tap" fails until
		// the menu is shown.
		gameMenu.SetActive (false);
		var optionsMenu = UI ("OptionsMenu", c);
		var optionsTitle = Text ("OptionsTitle", optionsMenu.transform, "", 0);
		var optionsInstruction = Text ("OptionsInstruction", optionsMenu.transform, "", 0);
		var thanks = Text ("ThanksText", optionsMenu.transform, "", 0);
		var tags = new RectTransform[4];
		var prices = new TextMeshProUGUI[4];
		var tagParticles = new ParticleSystem[4];
		for (int i = 0; i < 4; i++) {
			// Tags alternate sides: 0 and 2 at x -365, 1 and 3 at x 365, all at y 0.
			var tagObj = UI ("Price" + i, optionsMenu.transform, i % 2 == 0 ? -365 : 365, 0);
			tags [i] = (RectTransform)tagObj.transform;
			prices [i] = Text ("PriceText" + i, tagObj.transform);
			tagParticles [i] = Particles ("PriceParticles" + i, tagObj.transform);
			// Each price tag is also its buy button, so buying works only while the options menu
			// is active.
			s.buy [i] = ButtonOn (tagObj);
		}
		// Back starts non-interactable even inside the options menu.
		s.back = ButtonOn (UI ("BackButton", optionsMenu.transform), false);
		s.rate = ButtonOn (UI ("RateButton", optionsMenu.transform));
		optionsMenu.SetActive (false);
		var scoresMenu = UI ("ScoresMenu", c);
		var scoreLabel = Text ("ScoreLabel", scoresMenu.transform, "", 0);
		var highScoreLabel = Text ("HighScoreLabel", scoresMenu.transform, "", 0);
		// The final and high score texts start as "00" at alpha 0.
		var scoreText = Text ("FinalScore", scoresMenu.transform, "00", 0);
		var highScoreText = Text ("HighScore", scoresMenu.transform, "00", 0);
		scoresMenu.SetActive (false);
		var gameOverMenu = UI ("GameOverMenu", c);
		s.replay = ButtonOn (UI ("ReplayButton", gameOverMenu.transform));
		// Menu and share start non-interactable, while replay does not.
		s.menu = ButtonOn (UI ("MainMenuButton", gameOverMenu.transform), false);
		s.share = ButtonOn (UI ("ShareButton", gameOverMenu.transform), false);
		gameOverMenu.SetActive (false);
		// Describe reads the in-game score from this text.
		paddle.scoreText = inGameScoreText;

		var shootingStarObj = SpriteObj ("ShootingStar", w, 0.5f).gameObject;
		var shootingStar = shootingStarObj.AddComponent<HighScoreShootingStar> ();
		shootingStar.myTrans = shootingStarObj.transform;
		shootingStar.scoreText = highScoreText;
		shootingStar.myAudio = Sound ("CountSound", w);
		shootingStar.highScoreSmoke = Particles ("HighScoreSmoke", w).gameObject;
		shootingStar.highScoreSmoke.SetActive (false);
		// The shooting star and its smoke start inactive.
		shootingStarObj.SetActive (false);

		var setupObj = Obj ("SetUpGame", w);
		var setupGame = s.setupGame = setupObj.AddComponent<SetUpGame> ();
		setupGame.leftWallCollider = s.leftWall.transform;
		setupGame.rightWallCollider = s.rightWall.transform;
		setupGame.ball = ball;
		setupGame.spawner = spawner;
		setupGame.paddle = paddle;
		setupGame.tutorialSprite = hand;
		setupGame.handTutorial = hand.transform;
		setupGame.paddleTutorial = tutorialPaddle.transform;
		setupGame.paddleSprite = tutorialPaddle;
		ball.setupgame = setupGame;

		// The level manager, on the explosion, with the store, sign-in and share beside it.
		var managerObj = Obj ("LevelManager", w, 0, -5.5f);
		var explosion = managerObj.AddComponent<SpriteRenderer> ();
		explosion.enabled = false;
		var lm = s.levelManager = managerObj.AddComponent<LevelManager> ();
		lm.myTrans = managerObj.transform;
		lm.explosionRenderer = explosion;
		lm.explosionSprites = Sprites ("Explosion", 8);
		lm.gameMenu = gameMenu;
		lm.startMenu = startMenu;
		lm.optionsMenu = optionsMenu;
		lm.gameOverMenu = gameOverMenu;
		lm.scoresMenu = scoresMenu;
		lm.scoreLabelText = scoreLabel;
		lm.highScoreLabelText = highScoreLabel;
		lm.scoreText = scoreText;
		lm.highScoreText = highScoreText;
		lm.thanksText = thanks;
		lm.inGameScore = (RectTransform)inGameScore.transform;
		lm.earthUIController = earth;
		lm.titleText = titleText;
		lm.starstruckText = titleLine;
		lm.instructionText = instruction;
		lm.earthSprite = earthSprite;
		lm.liveStars = spawner.transform;
		lm.keeper = keeper;
		lm.unishare = managerObj.AddComponent<NativeShare> ();
		lm.gameOverPlanets = overPlanets;
		lm.gameOverPlanetsController = overPlanetController;
		lm.shake = shake;
		lm.setupGame = setupGame;
		lm.paddle = paddle;
		lm.earthExplosionParticles = earth.explosionParticles;
		lm.titleParticles = Particles ("TitleParticles", w);
		lm.instructionParticles = Particles ("InstructionParticles", w);
		lm.optionsInstructionParticles = Particles ("OptionsInstructionParticles", w);
		lm.optionsTitleParticles = Particles ("OptionsTitleParticles", w);
		lm.optionsThanksParticles = Particles ("OptionsThanksParticles", w);
		lm.optionsBackButton = s.back;
		// Tags, texts and particles go in array order: index 0 to the 199 fields, 1 to 299, 2 to
		// 399 and 3 to 499.
		lm.options199 = tags [0];
		lm.options299 = tags [1];
		lm.options399 = tags [2];
		lm.options499 = tags [3];
		lm.text199 = prices [0];
		lm.text299 = prices [1];
		lm.text399 = prices [2];
		lm.text499 = prices [3];
		lm.options199Particles = tagParticles [0];
		lm.options299Particles = tagParticles [1];
		lm.options399Particles = tagParticles [2];
		lm.options499Particles = tagParticles [3];
		lm.overShare = s.share;
		lm.overMainMenu = s.menu;
		lm.optionsInstructionText = optionsInstruction;
		lm.optionsTitleText = optionsTitle;
		lm.moreButton = s.more;
		lm.playButton = s.play;
		lm.leaderboardButton = s.leaderboard;
		lm.moonController = moon;
		lm.soundMoon = audioMoon;
		lm.refreshMoon = refreshMoon;
		lm.mySource = Sound ("Click", w);
		lm.audioSprite = new Sprite ("AudioIcon", 0.5f, 0.5f);
		lm.musicSprite = new Sprite ("MusicIcon", 0.5f, 0.5f);
		lm.xSprite = new Sprite ("XIcon", 0.5f, 0.5f);
		lm.audioTopper = SpriteObj ("AudioTopper", audioMoon.transform, 0.5f);
		lm.musicTopper = SpriteObj ("MusicTopper", musicMoon.transform, 0.5f);
		// Audio and music share the same color.
		lm.audioColor = new Color (1, 0.45f, 0.45f, 1);
		lm.musicColor = new Color (1, 0.45f, 0.45f, 1);
		lm.audioParticles = Particles ("AudioParticles", audioMoon.transform);
		lm.musicParticles = Particles ("MusicParticles", musicMoon.transform);
		lm.shootingStar = shootingStar;
		lm.ssBase = Sound ("MusicBase", w);
		lm.ssMenu = Sound ("MusicMenu", w);
		lm.ssOptions = Sound ("MusicOptions", w);
		lm.ssOver = Sound ("MusicGameOver", w);
		// All four music sources start disabled; Describe lists only the enabled ones as playing.
		foreach (var stem in new[] { lm.ssBase, lm.ssMenu, lm.ssOptions, lm.ssOver })
			stem.enabled = false;
		lm.myCanvas = canvas;
		// These objects are deactivated after the level manager holds references to them.
		audioMoon.SetActive (false);
		musicMoon.SetActive (false);
		refreshMoon.SetActive (false);
		overPlanets.SetActive (false);

		// The purchaser and social components share the manager's object.
		s.purchaser = managerObj.AddComponent<Purchaser> ();
		s.purchaser.levelMan = lm;
		s.social = managerObj.AddComponent<SocialExample> ();
		// The references back to the level manager are set once it exists; the three walls get it
		// through the list filled in the wall loop.
		shootingStar.levelMan = lm;
		ball.levelManager = lm;
		paddle.levelMan = lm;
		spawner.levelManager = lm;
		shake.levelMan = lm;
		foreach (var wall in wallScripts)
			wall.levelMan = lm;
		return s;
	}
}
