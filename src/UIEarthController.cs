/*
 * Animates the Earth sprite, its moons, the starfields and the glare sprites between three
 * layouts: main menu, gameplay and the moon options screen. Start works out camera-relative
 * positions and scales once and writes their x values into the moon controllers. ToMainMenuEarth,
 * ToGameEarth and ToMoon each kill the coroutine tagged "a" and then start one eased transition
 * under that same tag. Each transition eases values every frame. It finishes when the Earth's
 * squared scale distance to its target drops below 1e-7, then snaps everything to exact values and
 * starts or stops the moon controllers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MovementEffects;

public class UIEarthController : MonoBehaviour {

	/// <summary>
	/// Set in Start from the Earth sprite's bounds at game scale; GameEarth eases the Earth toward
	/// it.
	/// </summary>
	Vector3 myGamePos;
	/// <summary>
	/// Start overwrites this with aspect*2, so a value set in the Inspector does not last past
	/// Start.
	/// </summary>
	public Vector3 myGameScale;

	/// <summary>
	/// Earth target for the options layout, filled in by Start; MoonEarth eases toward it.
	/// </summary>
	Vector3 myMoonPos;
	Vector3 myMoonScale;

	private Vector3 refreshOptionsPos;
	private Vector3 refreshOptionsScale;

	private Vector3 musicOptionsPos;
	public Vector3 musicOptionsScale;

	private Vector3 audioOptionsPos;
	private Vector3 audioOptionsScale;

	private Vector3 leaderboardPos;
	private Vector3 leaderboardScale;

	private Vector3 moonMainMenuPos;
	private Vector3 moonMainMenuScale;


	public Transform audioMoon;
	public Button audioButton;

	public Transform leaderboardMoon;

	public Transform starfield1;
	public Transform starfield2;

	public ParticleSystem starfield1particles;
	public ParticleSystem starfield2particles;
	public Transform starfield3particlestrans;

	public Paddle paddle;

	public Transform optionsMoon;

	/// <summary>
	/// Offsets from the Earth to the options and leaderboard moons, taken in Start from the Earth's
	/// starting x. MainMenuEarth and GameEarth subtract them from the Earth's position so that both
	/// moons follow it.
	/// </summary>
	private Vector3 earthMoonOffset;
	private Vector3 earthLeaderboardOffset;

	public Transform myTrans;

	public Transform musicMoon;
	public Button musicButton;

	public Transform refreshMoon;
	public Button refreshButton;

	/// <summary>
	/// Start overwrites only the x of each controller's myPos1 and myPos2, so their y values stay
	/// as set elsewhere. The transitions call StartMoving and StopMoving on them.
	/// </summary>
	public MarsController marsController;
	public GameCenterPlanetsController gameCenterController;
	public MarsController musicMarsController;
	public MarsController refreshMarsController;
	public MarsController audioMarsController;

	public Transform overPlanet1;
	public Transform overPlanet2;

	public SpriteRenderer auraSprite;
	public ScalePulse auraSP;
	public SpriteRenderer earthSprite;
	public ParticleSystem explosionParticles;
	public Transform auroraMain;

	public SpriteRenderer topGlareEarth;
	public SpriteRenderer bottomGlareEarth;

	/// <summary>
	/// Fixed world-space targets; unlike the fields filled in by Start, these do not scale with
	/// screen width.
	/// </summary>
	private Vector3 myMainMenuPos = new Vector3(0f,-1.2f,0f);
	private Vector3 myMainMenuScale = new Vector3(0.55f, 0.55f,1f);
	private Vector3 moonOptionsPos = new Vector3(0f,-1f,0f);
	private Vector3 moonOptionsScale = new Vector3(3.75f, 3.75f,1f);

	private Vector3 leaderboardOptionsPos = new Vector3(5f,6f,0f);
	private Vector3 leaderboardOptionsScale = new Vector3(0.3f, 0.3f,1f);

	/// <summary>
	/// Parking spots for the three option moons on the main menu; MainMenuEarthAndMoon moves the
	/// moons here before hiding them.
	/// </summary>
	private Vector3 audioHidePos = new Vector3(-7.5f,-5f,0f);
	private Vector3 audioHideScale = new Vector3(2f, 2f,1f);

	private Vector3 mainMenuStarScale1 = new Vector3(0.9f,0.9f,1f);
	private Vector3 mainMenuStarScale2 = new Vector3(0.95f,0.95f,1f);

	private Vector3 refreshMainPos = new Vector3(5f,-8f,0f);
	private Vector3 refreshMainScale = new Vector3(2f, 2f,1f);

	public Vector3 musicShrinkScale = new Vector3(0.9f,0.9f,1f);
	private Vector3 musicMainPos = new Vector3(-8.5f,7.5f,0f);
	public Vector3 musicMainScale = new Vector3(1.5f,1.5f,1f);

	/// <summary>
	/// Layout depends on the camera, so positions scale with screen width. halfWidth is the
	/// half-width of the view in world units; e.g. orthographicSize 5 at aspect 1.6 gives 8,
	/// placing the menu moons at x = -5.6 and 5.6.
	/// </summary>
	void Start () {

		float halfWidth = paddle.mainCam.orthographicSize * paddle.mainCam.aspect;
		float aspect = paddle.mainCam.aspect;

		// The shape module wraps the particle system itself, so setting radius here makes the
		// explosion span the full half-width.
		var particleShape = explosionParticles.shape;

		particleShape.radius = halfWidth;

		moonMainMenuPos = new Vector3(halfWidth * -0.7f, -5.0f, 0f);
		leaderboardPos = new Vector3(halfWidth * 0.7f, -5.2f, 0f);
		optionsMoon.localPosition = moonMainMenuPos;
		leaderboardMoon.localPosition = leaderboardPos;

		// Uses the Earth's position before any transition has run. With the Earth at x 0 and
		// halfWidth 8, the offset is (5.6, 3.8, 0), so the options moon sits 5.6 left of the Earth
		// and 3.8 below it.
		earthMoonOffset = new Vector3(myTrans.position.x - moonMainMenuPos.x, 3.8f, 0f);
		earthLeaderboardOffset = new Vector3(myTrans.position.x - leaderboardPos.x, 4f, 0f);
		audioOptionsPos = new Vector3(halfWidth * -0.7f, 4.75f, 0f);
		musicOptionsPos = new Vector3(0f, 4.75f, 0f);
		refreshOptionsPos = new Vector3(halfWidth * 0.7f, -5.0f, 0f);

		marsController.myPos1.x = moonMainMenuPos.x;
		marsController.myPos2.x = moonMainMenuPos.x;

		gameCenterController.myPos1.x = leaderboardPos.x;
		gameCenterController.myPos2.x = leaderboardPos.x;

		audioMarsController.myPos1.x = audioOptionsPos.x;
		musicMarsController.myPos1.x = musicOptionsPos.x;
		refreshMarsController.myPos1.x = refreshOptionsPos.x;

		audioMarsController.myPos2.x = audioOptionsPos.x;
		musicMarsController.myPos2.x = musicOptionsPos.x;
		refreshMarsController.myPos2.x = refreshOptionsPos.x;

		overPlanet1.position = new Vector3(halfWidth * 0.7f,-5.1f, 0f);
		overPlanet2.position = new Vector3(halfWidth * -0.6f,-5.1f, 0f);

		starfield1particles.playbackSpeed = 0.25f;
		starfield2particles.playbackSpeed = 0.4f;

		starfield3particlestrans.localScale = Vector3.one*0.08f;
		// Game scale grows with aspect. Dividing the paddle scale by it keeps the product of the
		// two at 1.125; for example, aspect 0.5625 gives a game scale of 1.125 and a paddle scale
		// of 1.
		myGameScale = new Vector3(aspect*2f, aspect*2f,1f);
		// The Earth takes its game size here so that the sprite bounds read next match that size.
		// It is collapsed to zero only after these measurements.
		myTrans.localScale = myGameScale;
		myGamePos = new Vector3(0f,-earthSprite.bounds.extents.y-3.0f,0f);
		paddle.myTrans.localScale = new Vector3(1.125f / myGameScale.x,1.125f / myGameScale.x,1f);
		// Half the view width minus half the paddle sprite's width, divided by the game scale x.
		paddle.totalWidth = ((paddle.mainCam.orthographicSize * paddle.mainCam.aspect) -  (paddle.GetComponentInChildren<SpriteRenderer>().bounds.size.x/2f))/myGameScale.x;
		// The Earth starts invisible at zero scale, and whichever transition runs first grows it.
		myTrans.localScale = Vector3.zero;
		paddle.myTrans.localScale = new Vector3(1.125f / myGameScale.x,1.125f / myGameScale.x,1f);
		myMoonScale = new Vector3(0.4f,0.4f,1f);
		myMoonPos = new Vector3(halfWidth,+5.8f,0f);
		// 1.5 times aspect, but never below 1. Aspect 0.5625 gives 0.84, which is clamped to 1,
		// while aspect 1.6 gives 2.4. The three option moons and the menu options moon share this
		// value, and the leaderboard moon uses 0.6 of it.
		audioOptionsScale = new Vector3(Mathf.Max(1f,aspect*1.5f), Mathf.Max(aspect*1.5f, 1f), 1);
		refreshOptionsScale = audioOptionsScale;
		musicOptionsScale = audioOptionsScale;
		moonMainMenuScale = audioOptionsScale;
		leaderboardScale = moonMainMenuScale * 0.6f;

		overPlanet1.localScale = audioOptionsScale;
		overPlanet2.localScale = audioOptionsScale/2f;
		optionsMoon.localScale = moonMainMenuScale;
		leaderboardMoon.localScale = leaderboardScale;
	}

	/// <summary>
	/// Game-to-menu transition. It shows the aura, the glares and the two menu-moon controllers,
	/// then eases the Earth, the starfields and the glare colours toward their menu values.
	/// </summary>
	IEnumerator<float> MainMenuEarth()
	{
		auraSP.enabled = true;

		// The aura's scale is reset only when GameEarth has hidden it, so an aura that is still
		// visible keeps its current scale.
		if(!auraSprite.gameObject.activeSelf)
		{
			auraSprite.transform.localScale = Vector3.one*2.35f;
			auraSprite.gameObject.SetActive(true);
		}
		topGlareEarth.gameObject.SetActive(true);
		bottomGlareEarth.gameObject.SetActive(true);

		marsController.gameObject.SetActive(true);
		gameCenterController.gameObject.SetActive(true);

		Color topGlareColor = new Color(1,1,1,0.135f);
		Color bottomGlareColor = new Color(6f/255f, 24f/255f, 41f/255f,0.565f);

		while(true)
		{
			#region posstuff
			// Each frame closes a fraction of the remaining gap: at 60 fps, deltaTime*2 is about
			// 0.033, or roughly 3% per frame. The values approach their targets but never reach
			// them, which is why the finish branch snaps them.
			myTrans.position = Vector3.Slerp(myTrans.position,myMainMenuPos, Time.deltaTime*2f);
			starfield1.localScale = Vector3.Slerp(starfield1.localScale,mainMenuStarScale1, Time.deltaTime*2f);
			starfield2.localScale = Vector3.Slerp(starfield2.localScale,mainMenuStarScale2, Time.deltaTime*2f);
			// playbackSpeed and main.simulationSpeed are the same setting, so this eases from the
			// current speed.
			starfield1particles.playbackSpeed = Mathf.Lerp(starfield1particles.main.simulationSpeed,0.25f, Time.deltaTime*1.5f);
			starfield2particles.playbackSpeed = Mathf.Lerp(starfield2particles.main.simulationSpeed,0.4f, Time.deltaTime*2f);
			starfield3particlestrans.localScale = Mathf.Lerp(starfield3particlestrans.localScale.x,0.08f, Time.deltaTime*1.5f) * Vector3.one; 

			#endregion

			// Completion depends only on the Earth's scale; position, starfields and colours are
			// snapped when it finishes.
			float scalediff = Vector3.SqrMagnitude(myTrans.localScale - myMainMenuScale);
			topGlareEarth.color = Color.Lerp(topGlareEarth.color, topGlareColor, Time.deltaTime*2f);
			bottomGlareEarth.color = Color.Lerp(bottomGlareEarth.color, bottomGlareColor, Time.deltaTime*2f);

			// A squared distance of 1e-7 means every scale component is within about 3e-4 of its
			// target.
			if(scalediff < 0.0000001f)
			{
				myTrans.localScale = myMainMenuScale;
				starfield1particles.playbackSpeed = 0.25f;
				starfield2particles.playbackSpeed = 0.4f;

				starfield3particlestrans.localScale = Vector3.one*0.08f;
				myTrans.position = myMainMenuPos;
				starfield1.localScale = mainMenuStarScale1;
				starfield2.localScale = mainMenuStarScale2;

				// The option moons are hidden and the menu controllers started only once the Earth
				// has fully settled.
				audioMoon.gameObject.SetActive(false);
				refreshMoon.gameObject.SetActive(false);
				musicMoon.gameObject.SetActive(false);

				marsController.StartMoving();
				gameCenterController.StartMoving();

				topGlareEarth.color = topGlareColor;
				bottomGlareEarth.color = bottomGlareColor;
				auroraMain.gameObject.SetActive(false);
				yield break;
			}
			else
			{
				// The aurora is kept off while the bottom glare's alpha is above 0.48; the scale
				// easing is the same in both branches.
				if(bottomGlareEarth.color.a > 0.48f)
				{
					myTrans.localScale = Vector3.Lerp(myTrans.localScale, myMainMenuScale, Time.deltaTime*1.5f);
					auroraMain.gameObject.SetActive(false);
					yield return 0f;
				}
				else
				{
					myTrans.localScale = Vector3.Lerp(myTrans.localScale, myMainMenuScale, Time.deltaTime*1.5f);
					yield return 0f;
				}

				// These lines run after the coroutine resumes, so the moons follow where the Earth
				// was left on the previous frame. The finishing frame skips them because of the
				// yield break.
				optionsMoon.position = myTrans.position - earthMoonOffset;
				leaderboardMoon.position = myTrans.position - earthLeaderboardOffset;
			}
		}
	}
	/// <summary>
	/// Options-to-menu transition. It moves every moon back to its menu spot or parking spot and
	/// eases its scale. Once the Earth settles, it hides the three option moons and restarts the
	/// two menu controllers.
	/// </summary>
	IEnumerator<float> MainMenuEarthAndMoon()
	{
		auraSP.enabled = true;
		if(!auraSprite.gameObject.activeSelf)
		{
			auraSprite.transform.localScale = Vector3.one*2.35f;
			auraSprite.gameObject.SetActive(true);
		}
		while(true)
		{
			myTrans.position = Vector3.Lerp(myTrans.position,myMainMenuPos, Time.deltaTime*2.5f);
			starfield1.localScale = Vector3.Slerp(starfield1.localScale,mainMenuStarScale1, Time.deltaTime*2f);
			starfield2.localScale = Vector3.Slerp(starfield2.localScale,mainMenuStarScale2, Time.deltaTime*2.5f);
			starfield1particles.playbackSpeed = Mathf.Lerp(starfield1particles.main.simulationSpeed,0.25f, Time.deltaTime*1.5f);
			starfield2particles.playbackSpeed = Mathf.Lerp(starfield2particles.main.simulationSpeed,0.4f, Time.deltaTime*2f);
			starfield3particlestrans.localScale = Mathf.Lerp(starfield3particlestrans.localScale.x,0.08f, Time.deltaTime*1.5f) * Vector3.one; 
			optionsMoon.position = Vector3.Slerp(optionsMoon.position, moonMainMenuPos, Time.deltaTime*2.5f);
			audioMoon.position = Vector3.Slerp(audioMoon.position, audioHidePos, Time.deltaTime* 2.5f);
			musicMoon.position = Vector3.Slerp(musicMoon.position, musicMainPos, Time.deltaTime*2.5f);
			refreshMoon.position = Vector3.Slerp(refreshMoon.position, refreshMainPos, Time.deltaTime*2.5f);
			leaderboardMoon.position = Vector3.Slerp(leaderboardMoon.position, leaderboardPos, Time.deltaTime*2.5f);

			float scalediff = Vector3.SqrMagnitude(myTrans.localScale - myMainMenuScale);
			// Snaps every position and scale to its exact target, because the easing alone never
			// lands on it.
			if(scalediff < 0.0000001f)
			{
				myTrans.localScale = myMainMenuScale;
				myTrans.position = myMainMenuPos;
				starfield1particles.playbackSpeed = 0.25f;
				starfield2particles.playbackSpeed = 0.4f;
				starfield3particlestrans.localScale = Vector3.one*0.08f;
				starfield1.localScale = mainMenuStarScale1;
				starfield2.localScale = mainMenuStarScale2;

				optionsMoon.localScale = moonMainMenuScale;
				leaderboardMoon.localScale = leaderboardScale;

				optionsMoon.position = moonMainMenuPos;
				leaderboardMoon.position = leaderboardPos;
				audioMoon.position = audioHidePos;
				audioMoon.localScale = audioHideScale;
				audioMoon.gameObject.SetActive(false);

				musicMoon.position = musicMainPos;
				musicMoon.localScale = musicMainScale;
				musicMoon.gameObject.SetActive(false);

				refreshMoon.position = refreshMainPos;
				refreshMoon.localScale = refreshMainScale;
				refreshMoon.gameObject.SetActive(false);

				marsController.StartMoving();
				gameCenterController.StartMoving();

				yield break;
			}
			else
			{
				if(scalediff < 0.05f)
				{
					myTrans.localScale = Vector3.Lerp(myTrans.localScale, myMainMenuScale, Time.deltaTime*2f);
					optionsMoon.localScale = Vector3.Lerp(optionsMoon.localScale, moonMainMenuScale, Time.deltaTime*2f);
					leaderboardMoon.localScale = Vector3.Lerp(leaderboardMoon.localScale, leaderboardScale, Time.deltaTime*2f);
					audioMoon.localScale = Vector3.Lerp(audioMoon.localScale, audioHideScale, Time.deltaTime*2f);
					musicMoon.localScale = Vector3.Lerp(musicMoon.localScale, musicMainScale, Time.deltaTime*2f);
					refreshMoon.localScale = Vector3.Lerp(refreshMoon.localScale, refreshMainScale, Time.deltaTime*2f);
					yield return 0f;
				}
				else
				{
					myTrans.localScale = Vector3.Lerp(myTrans.localScale, myMainMenuScale, Time.deltaTime*2f);
					optionsMoon.localScale = Vector3.Lerp(optionsMoon.localScale, moonMainMenuScale, Time.deltaTime*2f);
					leaderboardMoon.localScale = Vector3.Lerp(leaderboardMoon.localScale, leaderboardScale, Time.deltaTime*2f);
					audioMoon.localScale = Vector3.Lerp(audioMoon.localScale, audioHideScale, Time.deltaTime*2f);
					musicMoon.localScale = Vector3.Lerp(musicMoon.localScale, musicMainScale, Time.deltaTime*2f);
					refreshMoon.localScale = Vector3.Lerp(refreshMoon.localScale, refreshMainScale, Time.deltaTime*2f);
					yield return 0f;
				}
			}
		}
	}
	/// <summary>
	/// Menu-to-game transition. It grows the Earth to myGameScale at myGamePos, speeds up the
	/// starfields, shrinks the aura and fades the bottom glare to zero alpha.
	/// </summary>
	IEnumerator<float> GameEarth()
	{
		auraSP.enabled = false;
		Vector3 vec11 = new Vector3(1.1f,1.1f,1.1f);
		Color topGlareColor = new Color(0.8f, 0.8f, 1f,0.3f);
		Color bottomGlareColor = new Color(6f/255f, 24f/255f, 41f/255f,0f);
		while(true)
		{
			myTrans.position = Vector3.Slerp(myTrans.position,myGamePos, Time.deltaTime*1.5f);
			starfield1.localScale = Vector3.Slerp(starfield1.localScale,vec11, Time.deltaTime*2f);
			starfield2.localScale = Vector3.Slerp(starfield2.localScale,vec11, Time.deltaTime*2f);
			starfield1particles.playbackSpeed = Mathf.Lerp(starfield1particles.main.simulationSpeed,0.55f, Time.deltaTime*1.5f);
			starfield2particles.playbackSpeed = Mathf.Lerp(starfield2particles.main.simulationSpeed,0.8f, Time.deltaTime*1.5f);
			starfield3particlestrans.localScale = Mathf.Lerp(starfield3particlestrans.localScale.x,0.1f, Time.deltaTime*1.5f) * Vector3.one; 
			// With a factor of 32, t is about 0.53 per frame at 60 fps, so the aura reaches scale
			// 1 much sooner than anything else.
			auraSprite.transform.localScale = Vector3.Slerp(auraSprite.transform.localScale,Vector3.one, Time.deltaTime*32f);
			float scalediff = Vector3.SqrMagnitude(myTrans.localScale - myGameScale);
			topGlareEarth.color = Color.Lerp(topGlareEarth.color, topGlareColor, Time.deltaTime*3f);
			bottomGlareEarth.color = Color.Lerp(bottomGlareEarth.color, bottomGlareColor, Time.deltaTime*3.5f);

			// The paddle flag is raised and the aura hidden while the Earth is still easing, well
			// before the final snap.
			if(scalediff < 0.03f)
			{
				paddle.isReadyToDoAnimation = true;
				auraSprite.gameObject.SetActive(false);
			}
			if(scalediff < 0.0000001f)
			{
				myTrans.localScale = myGameScale;
				starfield1particles.playbackSpeed = 0.55f;
				starfield2particles.playbackSpeed = 0.8f;
				starfield3particlestrans.localScale = Vector3.one*0.1f;
				myTrans.position = myGamePos;
				starfield1.localScale = vec11;
				starfield2.localScale = vec11;
				topGlareEarth.color = topGlareColor;
				bottomGlareEarth.color = bottomGlareColor;
				// Hides the bottom glare and both menu controllers; MainMenuEarth turns them back
				// on.
				bottomGlareEarth.gameObject.SetActive(false);
				marsController.gameObject.SetActive(false);
				gameCenterController.gameObject.SetActive(false);
				auroraMain.gameObject.SetActive(true);
				yield break;
			}
			else
			{
				if(scalediff < 0.03f)
				{
					paddle.isReadyToDoAnimation = true;
					myTrans.localScale = Vector3.Lerp(myTrans.localScale, myGameScale, Time.deltaTime*1.5f);
					yield return 0f;
				}
				else
				{
					// From the menu's settled alpha of 0.565, one frame at 60 fps already brings
					// the glare to about 0.53, so the aurora comes on almost at once.
					if(bottomGlareEarth.color.a < 0.55f)
						auroraMain.gameObject.SetActive(true);
					myTrans.localScale = Vector3.Lerp(myTrans.localScale, myGameScale, Time.deltaTime*1.5f);
					yield return 0f;
				}
				// Reached only after a resume, so the menu moons trail the Earth until the final
				// frame.
				optionsMoon.position = myTrans.position - earthMoonOffset;
				leaderboardMoon.position = myTrans.position - earthLeaderboardOffset;
			}
		}
	}
	/// <summary>
	/// Killing the "a" coroutine first keeps two transitions from driving the same transforms.
	/// fromGame selects the game-to-menu path; otherwise the options-to-menu path runs.
	/// </summary>
	public void ToMainMenuEarth(bool fromGame)
	{
		Timing.KillCoroutines("a");

		if(fromGame)
		{
			// The option buttons are turned off here, and only MoonEarth turns them back on, once
			// it is within 0.05 of its target.
			audioButton.interactable = false;
			musicButton.interactable = false;
			refreshButton.interactable = false;

			Timing.RunCoroutine(MainMenuEarth(), "a");
		}
		else
		{
			// The option-moon controllers are stopped before their moons move back, because
			// MainMenuEarthAndMoon does not stop them.
			refreshMarsController.StopMoving();
			audioMarsController.StopMoving();
			musicMarsController.StopMoving();
			Timing.RunCoroutine(MainMenuEarthAndMoon(), "a");
		}
	}

	/// <summary>
	/// The option moons are hidden and the menu controllers stopped at once, since GameEarth itself
	/// never touches the option moons.
	/// </summary>
	public void ToGameEarth()
	{
		Timing.KillCoroutines("a");
		audioMoon.gameObject.SetActive(false);
		refreshMoon.gameObject.SetActive(false);
		musicMoon.gameObject.SetActive(false);
		marsController.StopMoving();
		gameCenterController.StopMoving();

		Timing.RunCoroutine(GameEarth(), "a");
	}

	/// <summary>
	/// The three option moons are activated before MoonEarth moves them. The aurora is switched off
	/// because the game layout can leave it on.
	/// </summary>
	public void ToMoon()
	{
		Timing.KillCoroutines("a");
		auroraMain.gameObject.SetActive(false);
		marsController.StopMoving();
		gameCenterController.StopMoving();
		audioMoon.gameObject.SetActive(true);
		refreshMoon.gameObject.SetActive(true);
		musicMoon.gameObject.SetActive(true);
		Timing.RunCoroutine(MoonEarth(), "a");
	}

	/// <summary>
	/// Menu-to-options transition. It shrinks the Earth to 0.4 at (halfWidth, 5.8), grows the
	/// options moon to 3.75 at (0, -1), slides the three option moons to the positions computed in
	/// Start and moves the leaderboard moon toward (5, 6).
	/// </summary>
	IEnumerator<float> MoonEarth()
	{
		Vector3 vec11 = new Vector3(1.1f,1.1f,1.1f);
		while(true)
		{
			myTrans.position = Vector3.Lerp(myTrans.position,myMoonPos, Time.deltaTime*2f);
			optionsMoon.position = Vector3.Slerp(optionsMoon.position, moonOptionsPos, Time.deltaTime*2f);
			audioMoon.position = Vector3.Slerp(audioMoon.position, audioOptionsPos, Time.deltaTime* 2.25f);
			musicMoon.position = Vector3.Lerp(musicMoon.position, musicOptionsPos, Time.deltaTime*2.25f);
			refreshMoon.position = Vector3.Slerp(refreshMoon.position, refreshOptionsPos, Time.deltaTime*2.25f);
			// Uses plain deltaTime, so the leaderboard moon moves at about half the rate of the
			// others.
			leaderboardMoon.position = Vector3.Slerp(leaderboardMoon.position, leaderboardOptionsPos, Time.deltaTime);
			starfield1.localScale = Vector3.Slerp(starfield1.localScale,vec11, Time.deltaTime*2f);
			starfield2.localScale = Vector3.Slerp(starfield2.localScale,vec11, Time.deltaTime*2f);
			starfield1particles.playbackSpeed = Mathf.Lerp(starfield1particles.main.simulationSpeed,0.55f, Time.deltaTime*1.5f);
			starfield2particles.playbackSpeed = Mathf.Lerp(starfield2particles.main.simulationSpeed,0.8f, Time.deltaTime*2f);
			starfield3particlestrans.localScale = Mathf.Lerp(starfield3particlestrans.localScale.x,0.1f, Time.deltaTime*1.5f) * Vector3.one; 
			float scalediff = Vector3.SqrMagnitude(myTrans.localScale - myMoonScale);
			if(scalediff < 0.0000001f)
			{
				myTrans.localScale = myMoonScale;
				myTrans.position = myMoonPos;

				optionsMoon.localScale = moonOptionsScale;
				optionsMoon.position = moonOptionsPos;
				audioMoon.position = audioOptionsPos;
				audioMoon.localScale = audioOptionsScale;
				refreshMoon.position = refreshOptionsPos;
				refreshMoon.localScale = refreshOptionsScale;
				musicMoon.position = musicOptionsPos;
				musicMoon.localScale = musicOptionsScale;


				leaderboardMoon.localScale = leaderboardOptionsScale;
				leaderboardMoon.position = leaderboardOptionsPos;
				starfield1particles.playbackSpeed = 0.55f;
				starfield2particles.playbackSpeed = 0.8f;
				starfield3particlestrans.localScale = Vector3.one*0.1f;
				starfield1.localScale = vec11;
				starfield2.localScale = vec11;
				// The option-moon controllers start only after every moon has been snapped to its
				// target.
				refreshMarsController.StartMoving();
				audioMarsController.StartMoving();
				musicMarsController.StartMoving();
				yield break;
			}
			else if(scalediff < 0.05f)
			{
				audioButton.interactable = true;
				musicButton.interactable = true;
				refreshButton.interactable = true;
				myTrans.localScale = Vector3.Lerp(myTrans.localScale, myMoonScale, Time.deltaTime*1.5f);
				optionsMoon.localScale = Vector3.Lerp(optionsMoon.localScale, moonOptionsScale, Time.deltaTime*2f);
				audioMoon.localScale = Vector3.Lerp(audioMoon.localScale, audioOptionsScale, Time.deltaTime*2f);
				refreshMoon.localScale = Vector3.Lerp(refreshMoon.localScale, refreshOptionsScale, Time.deltaTime*2f);
				musicMoon.localScale = Vector3.Lerp(musicMoon.localScale, musicOptionsScale, Time.deltaTime*2f);
				leaderboardMoon.localScale = Vector3.Lerp(leaderboardMoon.localScale, leaderboardOptionsScale, Time.deltaTime*1.5f);
				yield return 0f;
			}
			else
			{
				myTrans.localScale = Vector3.Lerp(myTrans.localScale, myMoonScale, Time.deltaTime*1.5f);
				optionsMoon.localScale = Vector3.Lerp(optionsMoon.localScale, moonOptionsScale, Time.deltaTime*2f);
				audioMoon.localScale = Vector3.Lerp(audioMoon.localScale, audioOptionsScale, Time.deltaTime*2f);
				refreshMoon.localScale = Vector3.Lerp(refreshMoon.localScale, refreshOptionsScale, Time.deltaTime*2f);
				musicMoon.localScale = Vector3.Lerp(musicMoon.localScale, musicOptionsScale, Time.deltaTime*2f);
				leaderboardMoon.localScale = Vector3.Lerp(leaderboardMoon.localScale, leaderboardOptionsScale, Time.deltaTime*1.5f);
				yield return 0f;
			}
		}
	}
}
