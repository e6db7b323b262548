/*
 * Runs a Unity game's screen flow: title, options, play and game over. Every transition is a MEC
 * coroutine started with Timing.RunCoroutine, and many carry a string tag so a later call can kill
 * an unfinished animation before starting the opposite one. Start fills in localized text and
 * price labels, restores the sound settings and fades the title in. StartGame and ShowGameOverMenu
 * then drive the play cycle, and ShowStartMenu leads back to the title. Four music AudioSources
 * are crossfaded by copying ssBase.time into whichever layer is being enabled. numTurns and
 * scoreSum, shared across calls, decide when StartGame shows an interstitial or incentivized ad.
 */
using System.Collections;

using System.Collections.Generic;

using UnityEngine;

using UnityEngine.UI;

using MovementEffects;

using TMPro;

using GooglePlayGames;

using GooglePlayGames.BasicApi;

using UnityEngine.SocialPlatforms;

using UnityEngine.Purchasing;

/// <summary>
/// Awake reads the particle-system fields, and Start reads most of the others, so all of them must
/// be assigned before the component is enabled.
/// </summary>
public class LevelManager : MonoBehaviour {

	public GameObject gameMenu;

	public GameObject startMenu;

	public GameObject optionsMenu;

	public GameObject gameOverMenu;

	public GameObject scoresMenu;

	public TextMeshProUGUI scoreLabelText;

	public TextMeshProUGUI highScoreLabelText;

	public TextMeshProUGUI scoreText;

	public TextMeshProUGUI highScoreText;

	public TextMeshProUGUI thanksText;

	public RectTransform inGameScore;

	public UIEarthController earthUIController;

	public GameObject titleText;

	public TextMeshProUGUI starstruckText;

	public SpriteRenderer earthSprite;

	public Transform liveStars;

	public ConstellationKeeper keeper;

	public NativeShare unishare;
	public GameObject gameOverPlanets;
	public OverPlanetController gameOverPlanetsController;

	public CameraShake shake;

	/// <summary>
	/// These four "Down" targets are used by FadeOutScores(false) when a game restarts from the
	/// game-over screen. RevealGameOver moves the labels back to zero before they are shown again.
	/// </summary>
	private Vector2 scoreLabelTextDestDown = new Vector2(0, -250);

	private Vector2 highScoreLabelTextDestDown = new Vector2(0, -250);

	private Vector2 scoreTextDestDown = new Vector2(0, -250);

	private Vector2 highScoreTextDestDown = new Vector2(0, -250);

	/// <summary>
	/// The "Up" targets are used by FadeOutScores(true) when the player returns to the title
	/// screen.
	/// </summary>
	private Vector2 scoreLabelTextDestUp = new Vector2(0, 250);

	private Vector2 highScoreLabelTextDestUp = new Vector2(0, 250);

	private Vector2 scoreTextDestUp = new Vector2(0, 250);

	private Vector2 highScoreTextDestUp = new Vector2(0, 250);

	public SetUpGame setupGame;

	public Paddle paddle;

	public ParticleSystem earthExplosionParticles;

	public ParticleSystem titleParticles;

	/// <summary>
	/// Each EmissionModule is a struct handle cached in Awake. Setting rate on the copy changes the
	/// live particle system, so later coroutines can adjust emission without fetching the module
	/// again.
	/// </summary>
	private ParticleSystem.EmissionModule titleParticlesEmission;

	public Button optionsBackButton;

	/// <summary>
	/// The four price buttons come in pairs. 199 and 399 share one position and rotation, while 299
	/// and 499 get the x-mirrored position and the negated rotation.
	/// </summary>
	public RectTransform options199;

	public RectTransform options299;

	public RectTransform options399;

	public RectTransform options499;

	public Button overShare;

	public Button overMainMenu;

	public TextMeshProUGUI instructionText;

	public ParticleSystem instructionParticles;

	private ParticleSystem.EmissionModule instructionParticlesEmission;

	public ParticleSystem optionsInstructionParticles;

	private ParticleSystem.EmissionModule optionsInstructionParticlesEmission;

	public ParticleSystem optionsTitleParticles;

	private ParticleSystem.EmissionModule optionsTitleParticlesEmission;

	public ParticleSystem optionsThanksParticles;

	private ParticleSystem.EmissionModule optionsThanksParticlesEmission;

	public TextMeshProUGUI optionsInstructionText;

	public TextMeshProUGUI optionsTitleText;

	public TextMeshProUGUI text199;

	public TextMeshProUGUI text299;

	public TextMeshProUGUI text399;

	public TextMeshProUGUI text499;

	/// <summary>
	/// The two share-text halves are assigned per language in SetLanguageString.
	/// </summary>
	public string sharingStringP1;

	public string sharingStringP2;

	public Button moreButton;

	public Button playButton;

	public Button leaderboardButton;

	public ParticleSystem options199Particles;

	public ParticleSystem options299Particles;

	public ParticleSystem options399Particles;

	public ParticleSystem options499Particles;

	public MoonController moonController;

	public GameObject soundMoon;

	public GameObject refreshMoon;

	public AudioSource mySource;

	public Sprite audioSprite;

	public Sprite musicSprite;

	public Sprite xSprite;

	public SpriteRenderer audioTopper;

	public SpriteRenderer musicTopper;

	public Color musicColor;

	public Color audioColor;

	public ParticleSystem musicParticles;

	public ParticleSystem audioParticles;

	/// <summary>
	/// These are the topper offsets and scales used while an icon shows its normal sprite. The
	/// crossed-out sprite sits at the origin and, for music, uses musicXScale.
	/// </summary>
	private Vector3 audioTopperPos = new Vector3(-0.1f, 0.11f, 0);

	private Vector3 musicTopperPos = new Vector3(-0.11f, 0.02f, 0);

	private Vector3 musicTopScale = new Vector3(0.55f, 0.55f, 1);

	private Vector3 musicXScale = new Vector3(0.65f, 0.65f, 1);

	/// <summary>
	/// This is the PlayerPrefs key under which numTurns is saved in OnApplicationPause and read
	/// back in Start.
	/// </summary>
	private const string NUMTURNS_KEY = "NumTurns";

	/// <summary>
	/// numTurns counts game starts since the last ad, and scoreSum totals final scores over the
	/// same span. StartGame compares both against its ad tiers, and only numTurns survives a
	/// restart of the app.
	/// </summary>
	private int numTurns;

	private int scoreSum;

	public Transform constellationsHolder;

	/// <summary>
	/// 1.0594631 raised to the 12th power is about 2, so the last entry is twice the first. The
	/// exponents step 0, 2, 4, 5, 7, 9, 11, 12 across that span.
	/// </summary>
	public float[] pitches = new float[] { 1f, Mathf.Pow(1.0594631f, 2), Mathf.Pow(1.0594631f, 4), Mathf.Pow(1.0594631f, 5), Mathf.Pow(1.0594631f, 7), Mathf.Pow(1.0594631f, 9), Mathf.Pow(1.0594631f, 11), Mathf.Pow(1.0594631f, 12) };

	/// <summary>
	/// StartGame draws curPitchIndex from 0 to 5 and sets pitchUp to 1 only for 4 and 5.
	/// </summary>
	public int curPitchIndex;

	public int pitchUp;

	public SpriteRenderer explosionRenderer;

	public Transform myTrans;

	public Sprite[] explosionSprites;

	/// <summary>
	/// Both mute flags mirror PlayerPrefsManager. They are set in Start and changed only by
	/// toggleAudioMute and toggleMusicMute.
	/// </summary>
	private bool musicIsMuted;

	public bool audioIsMuted;

	public HighScoreShootingStar shootingStar;

	/// <summary>
	/// readyForAds is set once in Start, when the saved high score exceeds 12. A new high score
	/// reached during a session does not enable ads until the next launch.
	/// </summary>
	public bool readyForAds;

	/// <summary>
	/// shouldShowAds goes false when the saved "ads" value is positive, or immediately through
	/// DoRemoveAds.
	/// </summary>
	public bool shouldShowAds = true;

	/// <summary>
	/// These are the layered music tracks. ssBase serves as the time reference, and ssMenu,
	/// ssOptions and ssOver copy ssBase.time when enabled so the layers stay in step while their
	/// volumes crossfade.
	/// </summary>
	public AudioSource ssBase;

	public AudioSource ssMenu;

	public AudioSource ssOptions;

	public AudioSource ssOver;

	public Canvas myCanvas;

	/// <summary>
	/// This is the instruction text's fully opaque color. Fade coroutines copy it and vary only its
	/// alpha.
	/// </summary>
	private Color purpleWhiteOpaque = new Color(0.98f, 0.91f, 1f, 1f);

	/// <summary>
	/// Awake runs before Start, so the emission handles cached here are ready for StartAnimateIn,
	/// which Start launches.
	/// </summary>
	void Awake() {

		Application.targetFrameRate = 60;

		// Clearing all four autorotate flags stops the screen turning on its own while the
		// orientation is set to automatic rotation.
		Screen.autorotateToLandscapeLeft = false;

		Screen.autorotateToPortrait = false;

		Screen.autorotateToPortraitUpsideDown = false;

		Screen.autorotateToLandscapeRight = false;

		titleParticlesEmission = titleParticles.emission;

		instructionParticlesEmission = instructionParticles.emission;

		optionsInstructionParticlesEmission = optionsInstructionParticles.emission;

		optionsTitleParticlesEmission = optionsTitleParticles.emission;

		optionsThanksParticlesEmission = optionsThanksParticles.emission;

		// The ad SDK is started here so that the first interstitial Fetch in Start follows
		// initialization.
		Heyzap.HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", Heyzap.HeyzapAds.FLAG_NO_OPTIONS);

	}

	void Start () {

        // GetInt returns 0 when the key has never been saved, so the turn count starts at zero on
        // first launch.
        numTurns = PlayerPrefs.GetInt(NUMTURNS_KEY);

        // Sizes the explosion transform from the camera aspect. An aspect of 0.5625 gives 0.5625 *
        // 3.5 = 1.96875 on x and y. ExplodeEarth later rescales it from zero.
        myTrans.localScale = new Vector3(paddle.mainCam.aspect * 3.5f, paddle.mainCam.aspect * 3.5f, 1);

		// Texts are localized before StartAnimateIn reads their bounds to size the particle
		// emitters, so a longer translation gets a wider emitter.
		SetLanguageString ();

		// The "00" format pads to at least two digits: 7 shows as "07", while 123 stays "123".
		highScoreText.text = PlayerPrefsManager.GetHighScore ().ToString ("00");

		// Any positive "ads" value, which DoRemoveAds stores, turns ads off. An absent key reads
		// as 0 and keeps them on.
		shouldShowAds = (PlayerPrefs.GetInt ("ads", 0) > 0) ? false : true;

		if (shouldShowAds) {

			// An interstitial is fetched up front so StartGame can find one available later.
			Heyzap.HZInterstitialAd.Fetch();

		}

		// Play and More stay disabled until StartAnimateIn's fade passes 0.9 alpha.
		playButton.interactable = false;

		moreButton.interactable = false;

		// Passing true here, and in the DisappearGameOver call below, sets up the title-screen
		// scene at launch. The meaning of the flag lies in those controllers.
		earthUIController.ToMainMenuEarth (true);

		moonController.DisappearGameOver (true);

		// The music icon's saved state is applied instantly, matching the final frame of
		// TurnMusicOn or TurnMusicOff without animating.
		if (PlayerPrefsManager.GetMusicOn () > 0) {

			musicIsMuted = false;

			musicTopper.sprite = musicSprite;

			musicTopper.transform.localPosition = musicTopperPos;

			musicTopper.transform.localScale = musicTopScale;

			musicTopper.color = Color.white;

		}

		else {

			musicIsMuted = true;

			musicTopper.sprite = xSprite;

			musicTopper.transform.localPosition = Vector3.zero;

			musicTopper.transform.localScale = musicXScale;

			musicTopper.color = musicColor;

		}

		// The sound-effect icon is restored the same way. Unlike the music topper, its scale is
		// left untouched in both states.
		if (PlayerPrefsManager.GetAudioOn () > 0) {

			audioIsMuted = false;

			audioTopper.sprite = audioSprite;

			audioTopper.transform.localPosition = audioTopperPos;

			audioTopper.color = Color.white;

		}

		else {

			audioIsMuted = true;

			audioTopper.sprite = xSprite;

			audioTopper.transform.localPosition = Vector3.zero;

			audioTopper.color = audioColor;

        }

        // mySource is the cue played on each screen change, here and in ShowOptionsMenu,
        // ShowStartMenu and StartGame. It plays only while sound effects are unmuted.
        if (!audioIsMuted) {

			mySource.Play ();

		}

		// A saved high score of 13 or more arms ad display. Below that, StartGame only counts
		// turns.
		if (PlayerPrefsManager.GetHighScore () > 12) {

			readyForAds = true;

		}

		// The "titleFadeIn" tag lets ShowOptionsMenu and StartGame kill this fade if the player
		// leaves before it ends.
		Timing.RunCoroutine (StartAnimateIn (), "titleFadeIn");

	}

    /// <summary>
    /// Saves numTurns so the ad counter carries across launches. scoreSum is not saved and starts
    /// at zero on every launch.
    /// </summary>
    private void OnApplicationPause()

    {

        PlayerPrefs.SetInt(NUMTURNS_KEY, numTurns);

    }

    /// <summary>
    /// Sets every player-facing string, then the four price labels. Language and currency are
    /// chosen independently, so a device can show one language with another currency's prices.
    /// Unknown codes fall back to English text and dollar prices.
    /// </summary>
    private void SetLanguageString() {

		switch (PreciseLocale.GetLanguage ()) {

		case "zh":

            // For Chinese, only the IDs "zh-Hans" and "zh-CN" get the first string set. Any other
            // Chinese ID, whatever its region, takes the second branch.
            if (PreciseLocale.GetLanguageID().Equals("zh-Hans") || PreciseLocale.GetLanguageID().Equals("zh-CN"))
            {

                starstruckText.text = "星座!";

                instructionText.text = "连接星星\n保卫地球";

                optionsInstructionText.text = "如果你喜欢这款游戏，欢迎对我们进行适度打赏。这笔资金将用于为大家开发出更为精美的游戏。";

                optionsTitleText.text = "不添加任何广告";

                scoreLabelText.text = "评分";

                // Only the Chinese branches force the score labels to FontStyles.Normal. Other
                // languages keep whatever style the labels already have.
                scoreLabelText.fontStyle = FontStyles.Normal;

                highScoreLabelText.text = "高的分数";

                highScoreLabelText.fontStyle = FontStyles.Normal;

                sharingStringP1 = " 我在玩星座! 我的最高分是 ";

                sharingStringP2 = "， 什么是你的分数？";

                thanksText.text = "感谢您的支持！";

            }

            else {
                starstruckText.text = "星座!";

                instructionText.text = "連接星星\n保衛地球";

                optionsInstructionText.text = "如果你喜歡這款遊戲，歡迎對我們進行適度打賞。這筆資金將用於為大家開發出更為精美的遊戲。";

                optionsTitleText.text = "不添加任何廣告";

                scoreLabelText.text = "評分";

                scoreLabelText.fontStyle = FontStyles.Normal;

                highScoreLabelText.text = "高的分數";

                highScoreLabelText.fontStyle = FontStyles.Normal;

                sharingStringP1 = "我在玩星座! 我的最高分是 ";

                sharingStringP2 = "， 什麼是你的分數？";

                thanksText.text = "感謝您的支持！";
            }

			break;
		case "da":

			starstruckText.text = "Stjerner";

			instructionText.text = "Forbind stjernere\n<i>Beskyt jorden</i>";

			optionsInstructionText.text = "Jeg ville virkelig sætte pris på hvis du ville betale hvad du synes det er værd så jeg kan fortsætte med at lave smukke spil til dig!";

			optionsTitleText.text = "Fjern alle reklamer";

			scoreLabelText.text = "Score";

			highScoreLabelText.text = "Højeste Score";

			sharingStringP1 = "Jeg spiller Stjerner! Min højeste score er ";

			sharingStringP2 = ", hvad er din?";

			thanksText.text = "Tak for din støtte!";

			break;

		case "nl":

			starstruckText.text = "Sterrenbeelden";

			instructionText.text = "Verbind de sterren\n<i>Bescherm de aarde</i>";

			optionsInstructionText.text = "Ik zou een donatie zeer op prijs stellen. Geef wat je het waard is zodat ik voor jou mooie games kan blijven maken!";

			optionsTitleText.text = "Verwijder de advertenties";

			scoreLabelText.text = "Score";

			highScoreLabelText.text = "High Score";

			sharingStringP1 = "Ik speel Sterrenbeelden! Mijn high score is ";

			sharingStringP2 = ", wat is de jouwe?";

			thanksText.text = "Bedankt voor je ondersteuning!";

			break;

		case "en":

			starstruckText.text = "Seeing Stars";

			instructionText.text = "Connect the Stars\n<i>Protect the Earth</i>";

			optionsInstructionText.text = "I would appreciate it if you would pay what you think the game is worth so that I can continue to make beautiful games for you!";

			optionsTitleText.text = "Remove all Advertisements";

			scoreLabelText.text = "Score";

			highScoreLabelText.text = "High Score";

			sharingStringP1 = "I am playing Seeing Stars! My high score is ";

			sharingStringP2 = ", what is yours?";

			thanksText.text = "Thank you for your support!";

			break;

		case "pl":

			starstruckText.text = "Konstelacje";

			instructionText.text = "Połącz gwiazdy\nChroń Ziemię";

			optionsInstructionText.text = "Byłabym wdzięczna, jeśli chciałbyś wesprzeć mnie dowolną sumą, dzięki temu będę mogła kontynuować tworzenie cudownych gier dla was!";

			optionsTitleText.text = "Usuń wszystkie reklamy";

			scoreLabelText.text = "Wynik:";

			highScoreLabelText.text = "Najwyższy Wynik:";

			sharingStringP1 = "Gram w Konstelacje! Mój najwyższy wynik to ";

			sharingStringP2 = ", jaki jest twój?";

			thanksText.text = "Dziękuję za Twoje wsparcie!";

			break;

		case "hi":

			starstruckText.text = "तारामंडल";

			instructionText.text = "सितारों को आपस में जोडें\nपृथ्वी की रक्षा करें";

			optionsInstructionText.text = "अगर आप जो भी उचित  सोचते हैं वह भुगतान करेंगे तो  मैं इसकी सराहना करता हूं, ताकि  मैं आपके लिए सुंदर खेल बना सकूं!";

			optionsTitleText.text = "सभी विज्ञापन निकालें";

			scoreLabelText.text = "स्कोर:";

			highScoreLabelText.text = "उच्चतम स्कोर:";

			sharingStringP1 = "मैं तारामंडल खेल रहा हूँ! मेरा उच्चतम अंक  ";

			sharingStringP2 = " है, तुम्हारा क्या है?";

			thanksText.text = "आपके सहयोग के लिए धन्यवाद!";

			break;

		case "ar":

			// Every Arabic string in this method, including the currency suffixes further down,
			// goes through ArabicFixer.Fix before it reaches a text field.
			starstruckText.text = ArabicSupport.ArabicFixer.Fix("كوكبة");

			instructionText.text = ArabicSupport.ArabicFixer.Fix("سافر إلى الفضاء\nأحمي الأرض");

			optionsInstructionText.text = ArabicSupport.ArabicFixer.Fix("سأكون ممتنا لو قمت بدفع ما تظن أن\n هذه اللعبة تستحق، حتى أستطيع أن\n أستمر في عمل ألعاب جميلة من أجلكم");

			optionsTitleText.text = ArabicSupport.ArabicFixer.Fix("إزالة جميع الإعلانات");

			scoreLabelText.text = ArabicSupport.ArabicFixer.Fix("مجموع النقاط");

			highScoreLabelText.text = ArabicSupport.ArabicFixer.Fix("أعلى نقاط");

			sharingStringP1 = ArabicSupport.ArabicFixer.Fix("أنا ألعب  كوكبة !أعلى النقاط لدي ");

			sharingStringP2 = ArabicSupport.ArabicFixer.Fix("ماذا عن نقاطك!");

			thanksText.text = ArabicSupport.ArabicFixer.Fix("شكرا لدعمكم!");

			break;

		case "fi":

			starstruckText.text = "Tähtikuvioita";

			instructionText.text = "Yhdistä tähdet\n<i>Suojele maapalloa</i>";

			optionsInstructionText.text = "Arvostaisin kovasti jos maksaisit niin paljon, minkä arvoinen koet pelikokemuksen olevan, jotta voisin jatkaa kauniiden pelien tekemistä Sinua varten!";

			optionsTitleText.text = "Poista kaikki mainokset";

			scoreLabelText.text = "Pisteet";

			highScoreLabelText.text = "Huippupisteet";

			sharingStringP1 = "Pelaan Tähtikuvioita! Huippupisteeni on ";

			sharingStringP2 = ", entä sinun?";

			thanksText.text = "Kiitos tuestasi!";

			break;

		case "fr":

			starstruckText.text = "Étoiles";

			instructionText.text = "Connecter les étoiles\n<i>Protéger la Terre</i>";

			optionsInstructionText.text = "Je serais reconnaissant de bien vouloir payer ce que vous pensez qu'il vaut pour  que je puisse continuer à faire de beaux jeux pour vous!";

			optionsTitleText.text = "Supprimer  les annonces";

			scoreLabelText.text = "Score";

			highScoreLabelText.text = "Score élevé";

			sharingStringP1 = "Je joue à Étoiles! Mon meilleurscoreest ";

			sharingStringP2 = ", c’est quoi le tien?";

			thanksText.text = "Merci pour votre soutien!";

			break;

		case "de":

			starstruckText.text = "Sterne";

			instructionText.text = "Verbinde die Sterne\n<i>Beschütze die Erde</i>";

			optionsInstructionText.text = "Ich würde mich freuen, wenn Du Bezahlst, was Du für angemessen hältst damit ich weiterhin tolle Spiele für euch entwickeln kann";

			optionsTitleText.text = "Werbung entfernen";

			scoreLabelText.text = "Punktzahl";

			highScoreLabelText.text = "Höchste Punktzahl";

			sharingStringP1 = "Ich spiele Sterne! Meine höchste Punktzahl ist ";

			sharingStringP2 = ", was ist deine höchste Punktzahl?";

			thanksText.text = "Danke für Ihre Unterstützung!";

			break;

		case "el":

			starstruckText.text = "Αστέρια";

			instructionText.text = "Ενώστε τα Άστρα\n<i>Προστατέψτε τη Γη</i>";

			optionsInstructionText.text = "Θα το εκτιμούσαμε πραγματικά εάν πληρώνατε ό, τι νομίζετε πως αξίζει το παιχνίδι, ώστε να μπορέσω να συνεχίσω να δημιουργώ για σας όμορφα παιχνίδια!";

			optionsTitleText.text = "Αφαιρέστε όλες τις διαφημίσεις";

			scoreLabelText.text = "Σκορ";

			highScoreLabelText.text = "Υψηλότερο Σκορ";

			sharingStringP1 = "Παίζω Αστέρια! Το υψηλότερο σκορ μου είναι ";

			sharingStringP2 = ", πόσο είναι το δικό σου;";

			thanksText.text = "Σας ευχαριστούμε για την υποστήριξή σας!";

			break;

		case "id":

			starstruckText.text = "Konstelasi";

			instructionText.text = "Hubungkan Bintang\n<i>Lindungi Bumi</i>";

			optionsInstructionText.text = "Saya akan sangat menghargai bila kamu bisa membayar berapa saja yang menurutmu pantas supaya saya terus bisa membuat permainan keren untuk kamu!";

			optionsTitleText.text = "Hapus semua Iklan";

			scoreLabelText.text = "Skor";

			highScoreLabelText.text = "Skor Tertinggi";

			sharingStringP1 = "Saya sedang bermain Konstelasi! Skor tertinggi saya adalah ";

			sharingStringP2 = ", bagaimana denganmu?";

			thanksText.text = "Terima kasih atas dukungan Anda!";

			break;

		case "it":

			starstruckText.text = "Stelle";

			instructionText.text = "Connetti le Stelle\n<i>Proteggi la Terra</i>";

			optionsInstructionText.text = "Apprezzerei molto se potessi pagarmi quello che ritieni giusto in modo da permettermi di continuare a creare bellissimi giochi per te!";

			optionsTitleText.text = "Rimuovi tutta la pubblicità";

			scoreLabelText.text = "Punteggio";

			highScoreLabelText.text = "Record";

			sharingStringP1 = "Sto giocando a Stelle! Il mio punteggio più alto è ";

			sharingStringP2 = ", qual è il tuo?";

			thanksText.text = "Grazie per il vostro sostegno!";

			break;

		case "ja":

			starstruckText.text = "流れ星";

			instructionText.text = "星をつなげて\n地球を守る";

			optionsInstructionText.text = "これからも皆さまのために 美しいゲームを作り続けられるよう お好きな金額をお支払い頂けると 大変有り難いです！";

			optionsTitleText.text = "全ての広告を消去";

			scoreLabelText.text = "スコア";

			highScoreLabelText.text = "ハイスコア";

			sharingStringP1 = "流れ星を再生! 私の高いスコアは";

			sharingStringP2 = ". あなたのスコアは何ですか。";

			thanksText.text = "ご協力ありがとうございます！";

			break;

		case "ko":

			starstruckText.text = "별자리!";

			instructionText.text = "별을 연결하세요\n지구를 보호하세요";

			optionsInstructionText.text = "이 게임이 가치가 있다고 느끼셔서 지불해주시는 것에 정말 감사드립니다 귀하를 위해, 앞으로도 아름다운 게임을 만들도록 노력하겠습니다!";

			optionsTitleText.text = "모든 광고 제거하기";

			scoreLabelText.text = "점수";

			highScoreLabelText.text = "최고 점수";

			sharingStringP1 = "나 지금 별자리!을 하고 있어! 내 최고 점수는 ";

			sharingStringP2 = "점이야! 너는 뭐야?";

			thanksText.text = "당신의 도움을 주셔서 감사합니다！";

			break;

		case "ms":

			starstruckText.text = "Bintang";

			instructionText.text = "Sambung Bintang-bintang\n<i>Lindungi Bumi</i>";

			optionsInstructionText.text = "Saya sangat hargai kalau awak boleh bayar apa yang awak rasa sesuai supaya saya boleh terus membuat permainan-permainan menawan untuk awak!";

			optionsTitleText.text = "Buang semua iklan";

			scoreLabelText.text = "Skor:";

			highScoreLabelText.text = "Skor Tertinggi:";

			sharingStringP1 = "Saya sedang bermain Bintang! Skor tertinggi saya adalah ";

			sharingStringP2 = ", bagaimana pula dengan anda?";

			thanksText.text = "Terima kasih atas sokongan anda!";

			break;

		// The "no", "nb" and "nn" cases assign identical text.
		case "no":

			starstruckText.text = "Stjerner";

			instructionText.text = "Koble stjerner\n<i>Beskytt jorden</i>";

			optionsInstructionText.text = "Jeg setter pris på om du ville betale det du syntes det er verdt slik at jeg kan fortsette å lage vakre spill for deg";

			optionsTitleText.text = "Fjern alle Annonser";

			scoreLabelText.text = "Score";

			highScoreLabelText.text = "High Score";

			sharingStringP1 = "Jeg spiller Stjerner! Min high score er ";

			sharingStringP2 = ", hva er din?";

			thanksText.text = "Takk for støtten!";

			break;

		case "nb":

			starstruckText.text = "Stjerner";

			instructionText.text = "Koble stjerner\n<i>Beskytt jorden</i>";

			optionsInstructionText.text = "Jeg setter pris på om du ville betale det du syntes det er verdt slik at jeg kan fortsette å lage vakre spill for deg";

			optionsTitleText.text = "Fjern alle Annonser";

			scoreLabelText.text = "Score";

			highScoreLabelText.text = "High Score";

			sharingStringP1 = "Jeg spiller Stjerner! Min high score er ";

			sharingStringP2 = ", hva er din?";

			thanksText.text = "Takk for støtten!";

			break;

		case "nn":

			starstruckText.text = "Stjerner";

			instructionText.text = "Koble stjerner\n<i>Beskytt jorden</i>";

			optionsInstructionText.text = "Jeg setter pris på om du ville betale det du syntes det er verdt slik at jeg kan fortsette å lage vakre spill for deg";

			optionsTitleText.text = "Fjern alle Annonser";

			scoreLabelText.text = "Score";

			highScoreLabelText.text = "High Score";

			sharingStringP1 = "Jeg spiller Stjerner! Min high score er ";

			sharingStringP2 = ", hva er din?";

			thanksText.text = "Takk for støtten!";

			break;

		case "pt":

			starstruckText.text = "Estrelas";

			instructionText.text = "Ligue as Estrelas\n<i>Proteja a Terra</i>";

			optionsInstructionText.text = "Eu agradeceria se você pudesse pagar o quanto você acha que ele vale para que eu possa continuar fazendo jogos divertidos para você!";

			optionsTitleText.text = "Remover todas as Propagandas";

			scoreLabelText.text = "Pontuação";

			highScoreLabelText.text = "Pontuação Máxima";

			sharingStringP1 = "Eu estou jogando Estrelas! Minha pontuação máxima é ";

			sharingStringP2 = ", qual é a sua?";

			thanksText.text = "Obrigado pelo seu apoio!";

			break;

		case "ru":

			starstruckText.text = "Звезды";

			instructionText.text = "Соединяйте звезды\nЗащищайте Землю";

			optionsInstructionText.text = "Я был бы признателен, если бы вы Заплатили столько, сколько посчитаете нужным, Чтобы я мог продолжить создавать Прекрасные игры для вас!";

			optionsTitleText.text = "Убрать всю рекламу";

			scoreLabelText.text = "Счёт";

			highScoreLabelText.text = "Рекорд";

			sharingStringP1 = "Я играю в Звезды! Мой рекорд ";

			sharingStringP2 = ", а твой?";

			thanksText.text = "Спасибо за Вашу поддержку!";

			break;

		case "es":

			starstruckText.text = "Estrellas";

			instructionText.text = "Conecta las Estrellas\n<i>Protege a la Tierra</i>";

			optionsInstructionText.text = "Agradecería que si pudieras pagar lo que creas que vale el juego ¡De modo que pueda seguir haciendo hermosos juegos para ti!";

			optionsTitleText.text = "Elimina todos los anuncios";

			scoreLabelText.text = "Puntuación";

			highScoreLabelText.text = "Alta puntuación";

			sharingStringP1 = "¡Estoy jugando Estrellas! Mi puntuación más alta es ";

			sharingStringP2 = ", cuál es la tuya?";

			thanksText.text = "¡Gracias por tu apoyo!";

			break;

		case "sv":

			starstruckText.text = "Stjärnbild";

			instructionText.text = "Kom i kontakt med stjärnorna\nSkydda Jorden";

			optionsInstructionText.text = "Jag hade uppskattat om du betalar vad du själv tror att spelet är värt så att jag kan fortsätta med att skapa underbara spel för dig!";

			optionsTitleText.text = "Ta bort alla annonser";

			scoreLabelText.text = "Poäng";

			highScoreLabelText.text = "Högst poäng";

			sharingStringP1 = "Jag spela Stjärnbild! Mitt högsta poäng är ";

			sharingStringP2 = ", vad är ditt?";

			thanksText.text = "Tack för ditt stöd!";

			break;

		case "th":

			starstruckText.text = "ดาว";

			instructionText.text = "เชื่อมต่อระหว่างดวงดาว\nพิทักษ์โลก";

			optionsInstructionText.text = "เรายินดีอย่างยิ่งหากคุณจะ จ่ายเงินเล่นเกมนี้ เท่าที่คุณคิดว่ามันคุ้มค่ากับสิ่งที่ได้รับ เราจะได้นำไปใช้สร้างสรรค์ เกมสวยๆ ให้คุณได้เล่นต่อไป!";

			optionsTitleText.text = "ลบโฆษณาทั้งหมดออก";

			scoreLabelText.text = "คะแนน";

			highScoreLabelText.text = "คะแนนสูง";

			sharingStringP1 = "ฉันกำลังเล่นเกมดาว! คะแนนของฉันอยู่ที่ ";

			sharingStringP2 = " คะแนนเธออยู่ที่เท่าไหร่?";

			thanksText.text = "ขอบคุณสำหรับการสนับสนุนของคุณ!";

			break;

		case "tr":

			starstruckText.text = "Yıldız";

			instructionText.text = "Yıldızları Bağla\nDünyayı Koru";

			optionsInstructionText.text = "Eğer buna değeceğini düşünüyorsanız Ödeme yaparsanız memnun olurum, Böylece, sizler için muhteşem oyunlar Geliştirmeye devam edebilirim!";

			optionsTitleText.text = "Tüm Reklamları Kaldır";

			scoreLabelText.text = "Puan";

			highScoreLabelText.text = "Yüksek Puan";

			sharingStringP1 = "Yıldız oynuyorum! En yüksek puanım ";

			sharingStringP2 = ", seninki ne?";

			thanksText.text = "Desteğin için teşekkürler!";

			break;

		case "vi":

			starstruckText.text = "Sao";

			instructionText.text = "Hãy kết nối với các vì sao\nBảo vệ trái đất";

			optionsInstructionText.text = "Tôi rất biết ơn nếu bạn có thể  trả một chút tiền cho game. Bạn có thể trả bất kỳ mức nào bạn muốn để tôi có thể tiếp tục làm các game Xinh đẹp khác cho bạn!";

			optionsTitleText.text = "Bỏ tất cả quảng cáo";

			scoreLabelText.text = "Điểm số";

			highScoreLabelText.text = "Số điểm cao nhất";

			sharingStringP1 = "Tôi đang chơi Sao! Số điểm cao nhất của tôi là ";

			sharingStringP2 = ", còn của bạn thì sao?";

			thanksText.text = "Cảm ơn sự hỗ trợ của bạn!";

			break;

		default:

			starstruckText.text = "Seeing Stars";

			instructionText.text = "Connect the Stars\n<i>Protect the Earth</i>";

			optionsInstructionText.text = "I would appreciate it if you would pay what you think the game is worth so that I can continue to make beautiful games for you!";

			optionsTitleText.text = "Remove all Advertisements";

			scoreLabelText.text = "Score";

			highScoreLabelText.text = "High Score";

			sharingStringP1 = "I am playing Seeing Stars! My high score is ";

			sharingStringP2 = ", what is yours?";

			thanksText.text = "Thank you for your support!";

			break;

		}

		// The price labels are fixed literals chosen by currency code in this method. Nothing here
		// reads a price at runtime, so a changed store price needs a matching edit in the case for
		// that currency.
		switch (PreciseLocale.GetCurrencyCode ()) {

		case "USD":

			text199.text = "$1.99";

			text299.text = "$2.99";

			text399.text = "$3.99";

			text499.text = "$4.99";

			break;

		case "AUD":

			text199.text = "$2.99";

			text299.text = "$4.49";

			text399.text = "$5.99";

			text499.text = "$7.99";

			break;

		case "BDT":

			text199.text = "Tk150";

			text299.text = "Tk250";

			text399.text = "Tk320";

			text499.text = "Tk400";

			break;

		case "BGN":

			text199.text = "4,49 лв";

			text299.text = "6,49 лв";

			text399.text = "8,49 лв";

			text499.text = "10,99 лв";

			break;

		case "BOB":

			text199.text = "$b13.99";

			text299.text = "$b20.99";

			text399.text = "$b27.99";

			text499.text = "$b33.99";

			break;

		case "BRL":

			text199.text = "R$5.99";

			text299.text = "R$9.49";

			text399.text = "R$12.99";

			text499.text = "R$15.99";

			break;

		case "EUR":

			text199.text = "2,29 €";

			text299.text = "3,49 €";

			text399.text = "4,49 €";

			text499.text = "5,49 €";

			break;

		case "CAD":

			text199.text = "$2.79";

			text299.text = "$3.99";

			text399.text = "$5.49";

			text499.text = "$6.99";

			break;

		case "CLP":

			text199.text = "$1.300";

			text299.text = "$1.900";

			text399.text = "$2.500";

			text499.text = "$3.500";

			break;

		case "COP":

			text199.text = "$5.900,00";

			text299.text = "$8.900,00";

			text399.text = "$11.900,00";

			text499.text = "$14.900,00";

			break;

		case "CRC":

			text199.text = "₡1,100";

			text299.text = "₡1,700";

			text399.text = "₡2,300";

			text499.text = "₡2,900";

			break;

		case "CZK":

			text199.text = "59,00 Kč";

			text299.text = "89,00 Kč";

			text399.text = "119,00 Kč";

			text499.text = "149,00 Kč";

			break;

		case "DKK":

			text199.text = "17,00 kr";

			text299.text = "25,00 kr";

			text399.text = "35,00 kr";

			text499.text = "45,00 kr";

			break;

		case "DZD":

			// Here the number comes first and the fixed Arabic currency sign is appended after it.
			// LBP and MAD follow the same order.
			text199.text = "225" + ArabicSupport.ArabicFixer.Fix ("د.ج");

			text299.text = "325" + ArabicSupport.ArabicFixer.Fix ("د.ج");

			text399.text = "450" + ArabicSupport.ArabicFixer.Fix ("د.ج");

			text499.text = "550" + ArabicSupport.ArabicFixer.Fix ("د.ج");

			break;

		case "EGP":

			text199.text = "EGP37.99";

			text299.text = "EGP54.99";

			text399.text = "EGP74.99";

			text499.text = "EGP94.99";

			break;

		case "GHS":

			text199.text = "GH¢9.00";

			text299.text = "GH¢15.00";

			text399.text = "GH¢20.00";

			text499.text = "GH¢25.00";

			break;

		case "HKD":

			text199.text = "HK$ 15.00";

			text299.text = "HK$ 23.00";

			text399.text = "HK$ 28.00";

			text499.text = "HK$ 38.00";

			break;

		case "HRK":

			text199.text = "16,99 kn";

			text299.text = "24,99 kn";

			text399.text = "34,99 kn";

			text499.text = "42,99 kn";

			break;

		case "HUF":

			text199.text = "699 Ft";

			text299.text = "1 090 Ft";

			text399.text = "1 490 Ft";

			text499.text = "1 790 Ft";

			break;

		case "INR":

			text199.text = "Rs 160";

			text299.text = "Rs 250";

			text399.text = "Rs 300";

			text499.text = "Rs 400";

			break;

		case "IDR":

			text199.text = "Rp 29ribu";

			text299.text = "Rp 45ribu";

			text399.text = "Rp 59ribu";

			text499.text = "Rp 75ribu";

			break;

		case "ILS":

			text199.text = "NIS 7.90";

			text299.text = "NIS 11.90";

			text399.text = "NIS 15.90";

			text499.text = "NIS 19.90";

			break;

		case "JPY":

			text199.text = "¥240";

			text299.text = "¥360";

			text399.text = "¥480";

			text499.text = "¥600";

			break;

		case "KES":

			text199.text = "KSh200";

			text299.text = "KSh300";

			text399.text = "KSh400";

			text499.text = "KSh500";

			break;

		case "KRW":

			text199.text = "₩2,300";

			text299.text = "₩3,400";

			text399.text = "₩4,500";

			text499.text = "₩5,500";

			break;

		case "KZT":

			text199.text = "699.00₸";

			text299.text = "999.00₸";

			text399.text = "1,390.00₸";

			text499.text = "1,690.00₸";

			break;

		case "LBP":

			text199.text = "3,000" + ArabicSupport.ArabicFixer.Fix ("ل.ل");

			text299.text = "4,500" + ArabicSupport.ArabicFixer.Fix ("ل.ل");

			text399.text = "6,000" + ArabicSupport.ArabicFixer.Fix ("ل.ل");

			text499.text = "7,500" + ArabicSupport.ArabicFixer.Fix ("ل.ل");

			break;

		case "LKR":

			text199.text = "SLRs300";

			text299.text = "SLRs450";

			text399.text = "SLRs600";

			text499.text = "SLRs750";

			break;

		case "MAD":

			text199.text = "18.99" + ArabicSupport.ArabicFixer.Fix ("دراهم");

			text299.text = "27.99" + ArabicSupport.ArabicFixer.Fix ("دراهم");

			text399.text = "36.99" + ArabicSupport.ArabicFixer.Fix ("دراهم");

			text499.text = "46.99" + ArabicSupport.ArabicFixer.Fix ("دراهم");

			break;

		case "MOP":

			text199.text = "MOP$15.99";

			text299.text = "MOP$23.99";

			text399.text = "MOP$31.99";

			text499.text = "MOP$39.99";

			break;

		case "MYR":

			text199.text = "RM7.90";

			text299.text = "RM12.90";

			text399.text = "RM16.90";

			text499.text = "RM19.90";

			break;

		case "MXN":

			text199.text = "$39.00";

			text299.text = "$59.00";

			text399.text = "$79.00";

			text499.text = "$99.00";

			break;

		case "NZD":

			text199.text = "$2.99";

			text299.text = "$4.49";

			text399.text = "$5.99";

			text499.text = "$7.49";

			break;

		case "NGN":

			text199.text = "₦ 600.00";

			text299.text = "₦ 900.00";

			text399.text = "₦ 1,200.00";

			text499.text = "₦ 1,500.00";

			break;

		case "NOK":

			text199.text = "22,00 kr";

			text299.text = "33,00 kr";

			text399.text = "44,00 kr";

			text499.text = "55,00 kr";

			break;

		case "PEN":

			text199.text = "S/ 6.90";

			text299.text = "S/ 9.90";

			text399.text = "S/ 12.90";

			text499.text = "S/ 16.90";

			break;

		case "PKR":

			text199.text = "Rs 200.00";

			text299.text = "Rs 300.00";

			text399.text = "Rs 400.00";

			text499.text = "Rs 500.00";

			break;

		case "PLN":

			text199.text = "8,99 zł";

			text299.text = "13,99 zł";

			text399.text = "18,99 zł";

			text499.text = "23,99 zł";

			break;

		case "PHP":

			text199.text = "₱ 99.00";

			text299.text = "₱ 149.00";

			text399.text = "₱ 199.00";

			text499.text = "₱ 249.00";

			break;

		case "QAR":

			text199.text = "7.29 QAR";

			text299.text = "10.99 QAR";

			text399.text = "14.99 QAR";

			text499.text = "17.99 QAR";

			break;

		case "RON":

			text199.text = "9,99 lei";

			text299.text = "14,99 lei";

			text399.text = "19,99 lei";

			text499.text = "24,99 lei";

			break;

		case "RUB":

			text199.text = "149 p.";

			text299.text = "229 p.";

			text399.text = "299 p.";

			text499.text = "379 p.";

			break;

		case "SAR":

			text199.text = "SR 7.29";

			text299.text = "SR 10.99";

			text399.text = "SR 14.99";

			text499.text = "SR 17.99";

			break;

		case "SGD":

			text199.text = "S$ 2.98";

			text299.text = "S$ 4.48";

			text399.text = "S$ 5.98";

			text499.text = "S$ 6.98";

			break;

		case "ZAR":

			text199.text = "R29.99";

			text299.text = "R49.99";

			text399.text = "R59.99";

			text499.text = "R79.99";

			break;

		case "SEK":

			text199.text = "20,00 kr";

			text299.text = "30,00 kr";

			text399.text = "40,00 kr";

			text499.text = "50,00 kr";

			break;

		case "CHF":

			text199.text = "CHF 2.00";

			text299.text = "CHF 3.00";

			text399.text = "CHF 4.00";

			text499.text = "CHF 5.00";

			break;

		case "TWD":

			text199.text = "NT$ 60";

			text299.text = "NT$ 90";

			text399.text = "NT$ 120";

			text499.text = "NT$ 150";

			break;

		case "TZS":

			text199.text = "4,500.00 TZS";

			text299.text = "6,500.00 TZS";

			text399.text = "8,900.00 TZS";

			text499.text = "10,900.00 TZS";

			break;

		case "THB":

			text199.text = "฿69.00";

			text299.text = "฿99.00";

			text399.text = "฿139.00";

			text499.text = "฿179.00";

			break;

		case "TRY":

			text199.text = "6,99 TL";

			text299.text = "9,99 TL";

			text399.text = "13,99 TL";

			text499.text = "17,99 TL";

			break;

		case "AED":

			text199.text = "AED 7.29";

			text299.text = "AED 10.99";

			text399.text = "AED 14.99";

			text499.text = "AED 17.99";

			break;

		case "GBP":

			text199.text = "£1.99";

			text299.text = "£2.99";

			text399.text = "£3.99";

			text499.text = "£4.99";

			break;

		case "UAH":

			text199.text = "₴49.99";

			text299.text = "₴74.99";

			text399.text = "₴104.99";

			text499.text = "₴129.99";

			break;

		case "VND":

			text199.text = "45.000đ";

			text299.text = "69.000đ";

			text399.text = "89.000đ";

			text499.text = "109.000đ";

			break;

		default:

			// Unlisted currencies show the same dollar strings as "USD".
			text199.text = "$1.99";

			text299.text = "$2.99";

			text399.text = "$3.99";

			text499.text = "$4.99";

			break;

		}

	}

	/// <summary>
	/// Opens the game's store page through Application.OpenURL.
	/// </summary>
	public void AndroidRate() {

		Application.OpenURL("market://details?id=com.FenraNex.SeeingStars");

	}

	/// <summary>
	/// Switches from the title screen to options. The order matters: killing "titleFadeIn" stops
	/// that fade from raising alpha while FadeOutStarstruck lowers it, and killing "optionsOut"
	/// stops an unfinished OptionsAnimateOut from deactivating optionsMenu after OptionsAnimateIn
	/// shows it.
	/// </summary>
	public void ShowOptionsMenu() {

		if (!audioIsMuted) {

			mySource.Play ();

		}

		Timing.KillCoroutines ("titleFadeIn");

		earthUIController.ToMoon ();

		Timing.RunCoroutine (FadeOutStarstruck (false), "titleFadeOut");

		Timing.KillCoroutines ("optionsOut");

		playButton.interactable = false;

		moreButton.interactable = false;

		// The options back button is enabled only at the end of FadeOutStarstruck, so the player
		// cannot leave options before the title has faded out.
		moonController.DisappearFromMain ();

		refreshMoon.SetActive (true);

		soundMoon.SetActive (true);

		Timing.RunCoroutine (OptionsAnimateIn (), "optionsIn");

	}

	/// <summary>
	/// Builds the reversed string by writing character i into slot length - 1 - i, so "abc" gives
	/// "cba" and an empty string gives an empty one.
	/// </summary>
	string ReverseText(string source) {

		char[] rv = new char[source.Length];

		for (int i = 0; i < source.Length; i++) {

			rv [rv.Length - 1 - i] = source [i];

		}

		return new string (rv);

	}

	/// <summary>
	/// Starts the game-over sequence. It places the explosion under the ball's x at y -5.5, then
	/// starts ExplodeEarth, stops play and, after ExplodeEarth's own timing, slides the in-game
	/// score away. ExplodeEarth in turn calls ShowGrey, which reveals the scores.
	/// </summary>
	public void ShowGameOverMenu() {

		shake.ShakeCamera (25f, 0.1f);

		myTrans.position = new Vector3 (paddle.ball.myTrans.position.x, -5.5f, 0);

		Timing.RunCoroutine (ExplodeEarth ());

		setupGame.StopGame ();

		Timing.RunCoroutine (GameScoreAnimateOut ());

	}

	/// <summary>
	/// This fade-in runs once, from Start. It bursts title particles at 400 per second, waits half
	/// a second, then fades the title and instructions up from their current alpha while the menu
	/// music rises with them.
	/// </summary>
	private IEnumerator<float> StartAnimateIn() {

		titleText.SetActive (true);

		titleParticlesEmission.rate = 400f;

		instructionParticlesEmission.rate = 400f;

		yield return Timing.WaitForSeconds (0.5f);

		if (!musicIsMuted) {

			ssBase.volume = 0f;

			ssBase.enabled = true;

			ssMenu.volume = 0f;

			// ssMenu copies ssBase's playback time before enabling, so both layers play in step
			// from the first frame.
			ssMenu.time = ssBase.time;

			ssMenu.enabled = true;

			ssOptions.enabled = false;

			ssOver.enabled = false;

		}

		Color tempColor = Color.white;

		Color purpleWhiteCur = purpleWhiteOpaque;

		// Waiting one frame before reading bounds lets the text assigned in Start be laid out.
		yield return 0f;

		ParticleSystem.ShapeModule titleShape = titleParticles.shape;

		// The emitter scale is the text bounds times the canvas scale. Bounds of 400 by 80 under a
		// canvas scale of 0.01 give an emitter of 4 by 0.8, with z fixed at 1.
		Vector3 emitterSize = starstruckText.bounds.size;

		emitterSize.x *= myCanvas.transform.localScale.x;

		emitterSize.y *= myCanvas.transform.localScale.y;

		emitterSize.z = 1f;

		titleShape.scale = emitterSize;

		ParticleSystem.ShapeModule instructionShape = instructionParticles.shape;

		emitterSize = instructionText.bounds.size;

		emitterSize.x *= myCanvas.transform.localScale.x;

		emitterSize.y *= myCanvas.transform.localScale.y;

		emitterSize.z = 1f;

		instructionShape.scale = emitterSize;

		while (true) {

			// Each frame alpha moves a fraction dt * 1.5 of the remaining gap toward 1. At 60 fps
			// that fraction is 0.025, so the gap shrinks to 0.975 of itself per frame, and getting
			// from 0 to above 0.99 takes about 182 frames, roughly 3 seconds. Since the value
			// never reaches 1 exactly, the 0.99 cutoff snaps it.
			float newAlpha = Mathf.Lerp (starstruckText.color.a, 1, Time.deltaTime * 1.5f);

			if (newAlpha > 0.99f) {

				starstruckText.color = Color.white;

				instructionText.color = purpleWhiteOpaque;

				titleParticlesEmission.rate = 40f;

				instructionParticlesEmission.rate = 30f;

				moreButton.interactable = true;

				playButton.interactable = true;

				if (!musicIsMuted) {

					ssBase.volume = 1f;

					ssMenu.volume = 1f;

				}

				yield break;

			} else if (newAlpha > 0.9f) {

				moreButton.interactable = true;

				playButton.interactable = true;

			} else if(newAlpha > 0.7f) {

				titleParticlesEmission.rate = 40f;

				instructionParticlesEmission.rate = 30f;

			}

			tempColor.a = newAlpha;

			purpleWhiteCur.a = newAlpha;

			starstruckText.color = tempColor;

			instructionText.color = purpleWhiteCur;

			ssBase.volume = newAlpha;

			ssMenu.volume = newAlpha;

			yield return 0f;

		}

	}

	/// <summary>
	/// Fades the title and instructions out, with a 300-per-second particle burst for the first 0.2
	/// s. At 5 * dt per frame (about 0.083 at 60 fps), alpha falls from 1 below 0.02 in roughly 45
	/// frames, about 0.75 s.
	/// </summary>
	private IEnumerator<float> FadeOutStarstruck(bool goDown) {

		titleParticlesEmission.rate = 300f;

		instructionParticlesEmission.rate = 300f;

		yield return Timing.WaitForSeconds (0.2f);

		moreButton.interactable = false;

		Color tempColor = Color.white;

		Color purpleWhiteCur = purpleWhiteOpaque;

		while (true) {

			float newAlpha = Mathf.Lerp (starstruckText.color.a, 0, 5 * Time.deltaTime);

			if (newAlpha < 0.02f) {

				tempColor.a = 0f;

				purpleWhiteCur.a = 0f;

				starstruckText.color = tempColor;

				instructionText.color = purpleWhiteCur;

				titleParticlesEmission.rate = 40f;

				instructionParticlesEmission.rate = 30f;

				// This break leaves only the fade loop. The coroutine goes on to wait for
				// particles and hide the title.
				break;

			} else if (newAlpha < 0.2f) {

				// Particles stop once alpha is under 0.2 so no new ones spawn over text that is
				// almost gone.
				titleParticles.Stop ();

				instructionParticles.Stop ();

			}

			tempColor.a = newAlpha;

			purpleWhiteCur.a = newAlpha;

			starstruckText.color = tempColor;

			instructionText.color = purpleWhiteCur;

			yield return 0f;

		}

		titleParticles.Stop ();

		instructionParticles.Stop ();

		// The wait lasts until every title particle has expired, so deactivating titleText does
		// not cut off ones still in flight.
		while(titleParticles.IsAlive ()) {

			yield return 0f;

		}

		// Ending here with startMenu hidden is why ShowStartMenu kills "titleFadeOut" before it
		// shows startMenu again.
		optionsBackButton.interactable = true;

		titleText.SetActive (false);

		startMenu.SetActive (false);

	}

	/// <summary>
	/// Fades the title back in when returning to the title screen. fromOptions picks which layer
	/// fades out as ssMenu rises: ssOptions when coming from options, ssOver when coming from game
	/// over.
	/// </summary>
	private IEnumerator<float> FadeInStarstruck(bool fromOptions) {

		titleText.SetActive (true);

		titleParticlesEmission.rate = 400f;

		instructionParticlesEmission.rate = 400f;

		if (!musicIsMuted) {

			ssBase.enabled = true;

			ssMenu.volume = 0f;

			// ssMenu copies ssBase's playback time before enabling, so it joins in step.
			ssMenu.time = ssBase.time;

			ssMenu.enabled = true;

		}

		yield return Timing.WaitForSeconds (0.2f);

		Color tempColor = Color.white;

		Color purpleWhiteCur = purpleWhiteOpaque;

		while (true) {

			// The fraction here is 2 * dt, about 0.033 at 60 fps, so from zero alpha the fade
			// takes roughly 137 frames to pass 0.99.
			float newAlpha = Mathf.Lerp (starstruckText.color.a, 1, 2 * Time.deltaTime);

			if (newAlpha > 0.99f) {

				starstruckText.color = Color.white;

				instructionText.color = purpleWhiteOpaque;

				titleParticlesEmission.rate = 40f;

				instructionParticlesEmission.rate = 30f;

				playButton.interactable = true;

				moreButton.interactable = true;

				// The leaderboard button returns only on the final snap, while Play and More come
				// back at 0.986.
				leaderboardButton.interactable = true;

				// Once the crossfade completes, the options and game-over layers are silenced and
				// disabled, leaving ssBase and ssMenu playing.
				if (!musicIsMuted) {

					ssOptions.volume = 0f;

					ssOptions.enabled = false;

					ssOver.volume = 0f;

					ssOver.enabled = false;

					ssMenu.volume = 1f;

				}

				yield break;

			} else if (newAlpha > 0.986f) {

				playButton.interactable = true;

				moreButton.interactable = true;

			} else if(newAlpha > 0.8f) {

				titleParticlesEmission.rate = 40f;

				instructionParticlesEmission.rate = 30f;

			}

			tempColor.a = newAlpha;

			purpleWhiteCur.a = newAlpha;

			starstruckText.color = tempColor;

			instructionText.color = purpleWhiteCur;

			if (fromOptions) {

				ssMenu.volume = newAlpha;

				ssOptions.volume = 1f - newAlpha;

			} else {

				ssMenu.volume = newAlpha;

				ssOver.volume = 1f - newAlpha;

			}

			yield return 0f;

		}

	}

	/// <summary>
	/// Shows the game-over scores. It hides the score panel for 0.3 s, resets the labels to zero
	/// from wherever FadeOutScores left them, writes the score, then fades the four labels up.
	/// </summary>
	private IEnumerator<float> RevealGameOver() {

		scoresMenu.SetActive (false);

		yield return Timing.WaitForSeconds (0.3f);

		scoresMenu.SetActive (true);

		scoreLabelText.rectTransform.anchoredPosition = Vector2.zero;

		highScoreLabelText.rectTransform.anchoredPosition = Vector2.zero;

		scoreText.rectTransform.anchoredPosition = Vector2.zero;

		highScoreText.rectTransform.anchoredPosition = Vector2.zero;

		// UpdateWinScreen also adds the score to scoreSum, so each game over counts exactly once
		// toward StartGame's ad tiers.
		UpdateWinScreen ();

		Color tempColor = Color.white;

		while(true) {

			float newAlpha = Mathf.Lerp (scoreLabelText.color.a, 1, Time.deltaTime * 1.25f);

			if (newAlpha > 0.5f) {

				// The high score is checked once the fade passes 0.5. When SetHighScore returns
				// true, the shooting star is activated and fired.
				if (PlayerPrefsManager.SetHighScore (paddle.GetScore ())) {

					shootingStar.gameObject.SetActive (true);

					shootingStar.ShootStar ();

				}

				while(true) {

					newAlpha = Mathf.Lerp (scoreLabelText.color.a, 1, Time.deltaTime * 1.25f);

					// The inner loop continues the same fade and snaps the labels to opaque white
					// past 0.92.
					if (newAlpha > 0.92f) {

						scoreLabelText.color = Color.white;

						highScoreLabelText.color = Color.white;

						scoreText.color = Color.white;

						highScoreText.color = Color.white;

						break;

					}

					tempColor.a = newAlpha;

					scoreLabelText.color = tempColor;

					highScoreLabelText.color = tempColor;

					scoreText.color = tempColor;

					highScoreText.color = tempColor;

					yield return 0f;

				}

				break;

			}

			tempColor.a = newAlpha;

			scoreLabelText.color = tempColor;

			highScoreLabelText.color = tempColor;

			scoreText.color = tempColor;

			highScoreText.color = tempColor;

			yield return 0f;

		}

		// The game-over buttons become interactable only after the labels are fully shown.
		// FadeOutScores disables them again at its start.
		gameOverMenu.SetActive (true);

		overMainMenu.interactable = true;

		overShare.interactable = true;

		yield return 0f;

		gameOverPlanets.SetActive (true);

		gameOverPlanetsController.GoUp ();

		moonController.gameObject.SetActive (true);

		moonController.AppearToGameOver ();

		setupGame.ActivateButton ();

	}

	/// <summary>
	/// Fades the score labels out while sliding them 250 units. goUp slides them up at 3 * dt for a
	/// return to the title screen; otherwise they slide down at 1 * dt for a restart. Both branches
	/// end by hiding the scores panel and the game-over menu once alpha is below 0.01.
	/// </summary>
	private IEnumerator<float> FadeOutScores(bool goUp) {

		overMainMenu.interactable = false;

		overShare.interactable = false;

		Color tempColor = Color.white;

		if (goUp) {

			// This sets the sorting layer on the canvas that holds highScoreLabelText, so
			// everything on that canvas is drawn in "Live Stars" during the upward fade, then
			// returns to "UI".
			highScoreLabelText.canvas.sortingLayerName = "Live Stars";

			while (true) {

				float newAlpha = Mathf.Lerp (scoreLabelText.color.a, 0, 2 * Time.deltaTime);

				if (newAlpha < 0.01f) {

					tempColor.a = 0f;

					scoreLabelText.color = tempColor;

					highScoreLabelText.color = tempColor;

					scoreText.color = tempColor;

					highScoreText.color = tempColor;

					scoresMenu.SetActive (false);

					gameOverMenu.SetActive (false);

					highScoreLabelText.canvas.sortingLayerName = "UI";

					break;

				}

				tempColor.a = newAlpha;

				scoreLabelText.color = tempColor;

				highScoreLabelText.color = tempColor;

				scoreText.color = tempColor;

				highScoreText.color = tempColor;

				scoreLabelText.rectTransform.anchoredPosition = Vector2.Lerp (scoreLabelText.rectTransform.anchoredPosition, scoreLabelTextDestUp, 3 * Time.deltaTime);

				highScoreLabelText.rectTransform.anchoredPosition = Vector2.Lerp (highScoreLabelText.rectTransform.anchoredPosition, highScoreLabelTextDestUp, 3 * Time.deltaTime);

				scoreText.rectTransform.anchoredPosition = Vector2.Lerp (scoreText.rectTransform.anchoredPosition, scoreTextDestUp, 3 * Time.deltaTime);

				highScoreText.rectTransform.anchoredPosition = Vector2.Lerp (highScoreText.rectTransform.anchoredPosition, highScoreTextDestUp, 3 * Time.deltaTime);

				yield return 0f;

			}

		} else {

			while (true) {

				float newAlpha = Mathf.Lerp (scoreLabelText.color.a, 0, 2 * Time.deltaTime);

				if (newAlpha < 0.01f) {

					tempColor.a = 0f;

					scoreLabelText.color = tempColor;

					highScoreLabelText.color = tempColor;

					scoreText.color = tempColor;

					highScoreText.color = tempColor;

					scoresMenu.SetActive (false);

					gameOverMenu.SetActive (false);

					break;

				}

				tempColor.a = newAlpha;

				scoreLabelText.color = tempColor;

				highScoreLabelText.color = tempColor;

				scoreText.color = tempColor;

				highScoreText.color = tempColor;

				scoreLabelText.rectTransform.anchoredPosition = Vector2.Lerp (scoreLabelText.rectTransform.anchoredPosition, scoreLabelTextDestDown, Time.deltaTime);

				highScoreLabelText.rectTransform.anchoredPosition = Vector2.Lerp (highScoreLabelText.rectTransform.anchoredPosition, highScoreLabelTextDestDown, Time.deltaTime);

				scoreText.rectTransform.anchoredPosition = Vector2.Lerp (scoreText.rectTransform.anchoredPosition, scoreTextDestDown, Time.deltaTime);

				highScoreText.rectTransform.anchoredPosition = Vector2.Lerp (highScoreText.rectTransform.anchoredPosition, highScoreTextDestDown, Time.deltaTime);

				yield return 0f;

			}

		}

	}

	/// <summary>
	/// Killing "earthFogFadeWhite" first stops an earlier EarthFogFadeOut from brightening the
	/// earth back toward white after ShowGrey tints it grey.
	/// </summary>
	public void DoExplodePaddle() {

		Timing.KillCoroutines ("earthFogFadeWhite");

		// The "paddleExplodeStart" tag lets ShowStartMenu and StartGame stop the flight before
		// resetting the paddle.
		Timing.RunCoroutine (ExplodePaddle (), "paddleExplodeStart");

	}

	/// <summary>
	/// Flings the paddle upward and off screen. It aims at a random x within ±totalWidth and y 8,
	/// grows toward a random scale of 1.5 to 2.1, and spins by a fixed random angle each frame. At
	/// 60 fps a 5-degree step is 300 degrees per second, so the spin speed depends on frame rate.
	/// </summary>
	private IEnumerator<float> ExplodePaddle() {

		float xval = Random.Range(-paddle.totalWidth, paddle.totalWidth);

		paddle.isAnimatingIn = true;

		float randScale = Random.Range(1.5f, 2.1f);

		float randAng = Random.Range (-5f, 5f);

		Vector3 tempVec = Vector3.zero;

		while (true) {

			tempVec.x = Mathf.Lerp (paddle.myTrans.position.x, xval, 3f * Time.deltaTime);

			tempVec.y = Mathf.Lerp (paddle.myTrans.position.y, 8f, 3f * Time.deltaTime);

			tempVec.z = 0f;

			paddle.myTrans.position = tempVec;

			float newScale = Mathf.Lerp (paddle.myTrans.localScale.x, randScale, 2f * Time.deltaTime);

			tempVec.x = newScale;

			tempVec.y = newScale;

			tempVec.z = 1f;

			paddle.myTrans.localScale = tempVec;

			paddle.myTrans.rotation = Quaternion.Euler(0f, 0f, paddle.myTrans.rotation.eulerAngles.z + randAng);

			// The target is y 8 but the test is y > 7, so the exponential approach ends well
			// before it reaches the target.
			if (paddle.myTrans.position.y > 7f) {

				paddle.Disapper ();

				paddle.isAnimatingIn = false;

				// Restores the paddle's game scale, 1.125 divided by myGameScale.x on both axes. A
				// myGameScale.x of 1.5 gives 0.75. ShowStartMenu and StartGame apply the same
				// reset.
				tempVec.x = 1.125f / earthUIController.myGameScale.x;

				tempVec.y = 1.125f / earthUIController.myGameScale.x;

				tempVec.z = 1f;

				paddle.myTrans.localScale = tempVec;

				paddle.myTrans.rotation = Quaternion.identity;

				yield break;

			}

			yield return 0f;

		}

	}

	/// <summary>
	/// Slides the in-game score down to (-160, -53) while fading out the previous music layer,
	/// ssMenu from the title screen or ssOver after a game over. curVal climbs from 0 toward 1 at
	/// the same 2 * dt rate.
	/// </summary>
	private IEnumerator<float> GameScoreAnimateIn(bool fromMenu) {

		float curVal = 0f;

		Vector2 tempVec = new Vector2 (-160f, -53f);

		while (true) {

			inGameScore.anchoredPosition = Vector2.Lerp (inGameScore.anchoredPosition, tempVec, 2f * Time.deltaTime);

			curVal =  Mathf.Lerp (curVal, 1f, 2f * Time.deltaTime);

			if (fromMenu) {

				ssMenu.volume = 1f - curVal;

			} else {

				ssOver.volume = 1f - curVal;

			}

			// The end test runs after the yield. Starting from y 53 the gap is 106, and at 60 fps
			// it falls below 3 after about 105 frames, roughly 1.75 s, then snaps to the target.
			yield return 0f;

			if (inGameScore.anchoredPosition.y < -50f) {

				inGameScore.anchoredPosition = tempVec;

				// Only ssOver and ssMenu are disabled, so ssBase keeps playing alone during play.
				if (!musicIsMuted) {

					ssOver.volume = 0f;

					ssOver.enabled = false;

					ssMenu.volume = 0f;

					ssMenu.enabled = false;

				}

				yield break;

			}

		}

	}

	/// <summary>
	/// Moves the score off screen during game over. The 1.2 s wait lets the explosion begin first.
	/// ssOver is then started at zero volume in step with ssBase and raised at 8 * dt while the
	/// label moves to y 53.
	/// </summary>
	private IEnumerator<float> GameScoreAnimateOut() {

		yield return Timing.WaitForSeconds (1.2f);

		float curVal = 0f;

		if (!musicIsMuted) {

			ssOver.volume = 0f;

			ssOver.time = ssBase.time;

			ssOver.enabled = true;

		}

		Vector2 tempVec = new Vector2 (-160f, 53f);

		while (true) {

			inGameScore.anchoredPosition = Vector2.Lerp (inGameScore.anchoredPosition, tempVec, 8f * Time.deltaTime);

			curVal =  Mathf.Lerp (curVal, 1f, 8f * Time.deltaTime);

			ssOver.volume = curVal;

			yield return 0f;

			if (inGameScore.anchoredPosition.y > 50f) {

				inGameScore.anchoredPosition = tempVec;

				// Hiding gameMenu here is why StartGame sets it active again at its end.
				gameMenu.SetActive (false);

				ssOver.volume = 1f;

				yield break;

			}

		}

	}

	/// <summary>
	/// ExplodeEarth calls this once the explosion reaches full size. The 0.5 grey tint stays until
	/// an EarthFogFadeOut from ShowStartMenu or StartGame brightens it back to white.
	/// </summary>
	public void ShowGrey() {

		Timing.RunCoroutine (RevealGameOver ());

		earthSprite.color = new Color (0.5f, 0.5f, 0.5f, 1f);

	}

	/// <summary>
	/// Returns to the title screen. fromGame is true when leaving the game-over screen and false
	/// when leaving options. The saved high score is reported first, and its callback only logs the
	/// result.
	/// </summary>
	public void ShowStartMenu(bool fromGame) {

		Social.ReportScore (PlayerPrefsManager.GetHighScore(), "YOUR_LEADERBOARD_ID", (bool success) => {

			Debug.Log((success) ? "Reported score successfully" : "Failed to report score");

		});

		if (!audioIsMuted) {

			mySource.Play ();

		}

		if (fromGame) {

			gameOverMenu.SetActive (false);

			// The paddle's flight is killed before the reset below, so it cannot overwrite the
			// restored scale and rotation.
			Timing.KillCoroutines ("paddleExplodeStart");

			paddle.Disapper ();

			paddle.isAnimatingIn = false;

			paddle.myTrans.localScale = new Vector3 (1.125f / earthUIController.myGameScale.x, 1.125f / earthUIController.myGameScale.x, 1);

			paddle.myTrans.rotation = Quaternion.identity;

		}

		playButton.interactable = false;

		moreButton.interactable = false;

		leaderboardButton.interactable = false;

		// The tag matches the one DoExplodePaddle kills, so a later game over can stop this
		// brightening.
		Timing.RunCoroutine (EarthFogFadeOut (), "earthFogFadeWhite");

		paddle.Disapper ();

		keeper.Reset (true);

		// Killing "titleFadeOut" stops FadeOutStarstruck from finishing later and deactivating
		// startMenu and titleText, which are shown again at the end of this method.
		Timing.KillCoroutines ("titleFadeOut");

		if (fromGame) {

			earthUIController.ToMainMenuEarth (true);

			// The game-over controllers are dismissed, and the score labels slide up while
			// FadeInStarstruck fades ssOver out.
			gameOverPlanetsController.GoDown (-4.5f);

			moonController.DisappearGameOver (true);

			Timing.RunCoroutine (FadeOutScores(true));

			Timing.RunCoroutine (FadeInStarstruck (false), "titleFadeIn");

		} else {

			// An unfinished OptionsAnimateIn is killed so it cannot keep fading the options back
			// in while OptionsAnimateOut removes them.
			Timing.KillCoroutines ("optionsIn");

			earthUIController.ToMainMenuEarth (false);

			moonController.DisappearOptions ();

			optionsBackButton.interactable = false;

			Timing.RunCoroutine (OptionsAnimateOut (), "optionsOut");

			Timing.RunCoroutine (FadeInStarstruck (true), "titleFadeIn");

		}

		startMenu.SetActive (true);

		// Instruction particles restart here because FadeOutStarstruck stopped them.
		instructionParticles.Play ();

	}

	public void StartExplosionParticles() {

		earthExplosionParticles.Play ();

	}

	/// <summary>
	/// The two coroutines run side by side. Reveal clears the constellations after 0.3 s while
	/// FadeOut drifts and fades the live stars.
	/// </summary>
	public void RevealConstellations() {

		Timing.RunCoroutine (Reveal ());

		Timing.RunCoroutine (FadeOut ());

	}

	private IEnumerator<float> Reveal() {

		yield return Timing.WaitForSeconds (0.3f);

		keeper.ClearConstellations ();

		yield return Timing.WaitForSeconds (5f);

	}

	/// <summary>
	/// Fades the live stars out, then returns each one to its resting look. Every particle system
	/// under each child is stopped first so none keep spawning during the fade.
	/// </summary>
	private IEnumerator<float> FadeOut() {

		for (int i = 0; i < liveStars.childCount; i++) {

			ParticleSystem[] pss = liveStars.GetChild (i).GetComponentsInChildren<ParticleSystem> ();

			for (int j = pss.Length - 1; j >= 0; j--) {

				ParticleSystem ps = pss [j];

				ps.Stop ();

			}

		}

		bool shouldBreak = false;

		Color tempColor = Color.white;

		Vector3 tempVec = new Vector3(0, 0.1f, 0);

		while(true) {

			// Each frame shifts every star up by 0.1 units. Because the step is per frame, the
			// speed is 6 units per second at 60 fps.
			for (int j = liveStars.childCount - 1; j >= 0; j--) {

				liveStars.GetChild (j).position += tempVec;

			}

			for (int i = 0; i < liveStars.childCount; i++) {

				SpriteRenderer[] srs = liveStars.GetChild (i).GetComponentsInChildren<SpriteRenderer> ();

				for (int j = srs.Length - 1; j >= 0; j--) {

					SpriteRenderer sr = srs [j];

					tempColor.r = sr.color.r;

					tempColor.g = sr.color.g;

					tempColor.b = sr.color.b;

					// Each sprite's alpha shrinks by a fraction 2.7 * dt per frame, keeping its
					// RGB. At 60 fps a sprite starting at 0.302 drops below 0.1 in about 24
					// frames.
					tempColor.a = Mathf.Lerp (sr.color.a, 0, 2.7f * Time.deltaTime);

					sr.color = tempColor;

					// The first sprite found below 0.1 ends the fade for every star. The flag
					// breaks the inner sprite loop, then the child loop, then the while loop.
					if (sr.color.a < 0.1f) {

						shouldBreak = true;

						break;

					}

				}

				if (shouldBreak) { break; }

			}

			if (shouldBreak) { break; }

			yield return 0f;

		}

		// Each star is deactivated, and the alphas of its Brick.starSprites are reset: 0.302 at
		// index 0, 0.5 at index 2, and 1 for every other index, so a reactivated star starts from
		// those values.
		for(int j = liveStars.childCount - 1; j >= 0; j--) {

			liveStars.GetChild (j).gameObject.SetActive (false);

			SpriteRenderer[] srs = liveStars.GetChild (j).GetComponent<Brick> ().starSprites;

			for (int i = srs.Length - 1; i >= 0; i--) {

				SpriteRenderer sr = srs [i];

				if (i == 0) {

					tempColor.r = sr.color.r;

					tempColor.g = sr.color.g;

					tempColor.b = sr.color.b;

					tempColor.a = 0.302f;

					sr.color = tempColor;

				} else if (i == 2) {

					tempColor.r = sr.color.r;

					tempColor.g = sr.color.g;

					tempColor.b = sr.color.b;

					tempColor.a = 0.5f;

					sr.color = tempColor;

				} else {

					tempColor.r = sr.color.r;

					tempColor.g = sr.color.g;

					tempColor.b = sr.color.b;

					tempColor.a = 1f;

					sr.color = tempColor;

				}

			}

		}

	}

	/// <summary>
	/// Brightens the earth from its grey game-over tint back to white. Each frame the red channel
	/// closes a dt fraction of its gap to 1 and is copied into green and blue, with alpha kept at
	/// 1. From 0.5 at 60 fps it takes about 233 frames, roughly 3.9 s, to pass 0.99.
	/// </summary>
	private IEnumerator<float> EarthFogFadeOut() {

		bool canExitLoop = true;

		Color tempColor = Color.black;

		while (true) {

			float colorVal = Mathf.Lerp (earthSprite.color.r, 1f, Time.deltaTime);

			// The test reads the color from before this frame's step, so the snap to white comes
			// one frame after the computed value crosses 0.99.
			if (earthSprite.color.r > 0.99f) {

				earthSprite.color = Color.white;

				if (canExitLoop) {

					yield break;

				}

			} else {

				tempColor.r = tempColor.g = tempColor.b = colorVal;

				earthSprite.color = tempColor;

			}

			yield return 0f;

		}

	}

	/// <summary>
	/// Shows the options screen. With ads on it prepares the four price buttons and both option
	/// texts; otherwise it prepares only the thanks text. Everything then fades in as the buttons
	/// slide to x ±288.5, and the menu music crossfades into ssOptions.
	/// </summary>
	private IEnumerator<float> OptionsAnimateIn () {

		bool isReadyToBreak = false;

		bool isReadyToBreak2 = false;

		Color tempColor = Color.white;

		tempColor.a = 0.004f;

		if (shouldShowAds) {

			thanksText.gameObject.SetActive (false);

			options199.gameObject.SetActive (true);

			options299.gameObject.SetActive (true);

			options399.gameObject.SetActive (true);

			options499.gameObject.SetActive (true);

			optionsTitleText.gameObject.SetActive (true);

			optionsInstructionText.gameObject.SetActive (true);

			optionsTitleText.color = tempColor;

			optionsInstructionText.color = tempColor;

		} else {

			thanksText.gameObject.SetActive (true);

			options199.gameObject.SetActive (false);

			options299.gameObject.SetActive (false);

			options399.gameObject.SetActive (false);

			options499.gameObject.SetActive (false);

			optionsTitleText.gameObject.SetActive (false);

			optionsInstructionText.gameObject.SetActive (false);

			thanksText.color = tempColor;

		}

		optionsMenu.SetActive (true);

		options199Particles.Play ();

		options299Particles.Play ();

		options399Particles.Play ();

		options499Particles.Play ();

		optionsBackButton.interactable = false;

		// The three frame waits come before the text bounds below are read, after the objects
		// activated above have had time to update.
		yield return 0f;

		yield return 0f;

		yield return 0f;

		ParticleSystem.ShapeModule titleShape = optionsTitleParticles.shape;

		Vector3 emitterSize = optionsTitleText.bounds.size;

		emitterSize.x *= myCanvas.transform.localScale.x;

		emitterSize.y *= myCanvas.transform.localScale.y;

		emitterSize.z = 1f;

		titleShape.scale = emitterSize;

		ParticleSystem.ShapeModule instructionShape = optionsInstructionParticles.shape;

		emitterSize = optionsInstructionText.bounds.size;

		emitterSize.x *= myCanvas.transform.localScale.x;

		emitterSize.y *= myCanvas.transform.localScale.y;

		emitterSize.z = 1f;

		instructionShape.scale = emitterSize;

		ParticleSystem.ShapeModule thanksShape = optionsThanksParticles.shape;

		emitterSize = thanksText.bounds.size;

		emitterSize.x *= myCanvas.transform.localScale.x;

		emitterSize.y *= myCanvas.transform.localScale.y;

		emitterSize.z = 1f;

		thanksShape.scale = emitterSize;

		// ssOptions copies ssBase's playback time before enabling, so it joins in step at zero
		// volume.
		if (!musicIsMuted) {

			ssOptions.volume = 0f;

			ssOptions.time = ssBase.time;

			ssOptions.enabled = true;

		}

		optionsTitleParticlesEmission.rate = 400f;

		optionsInstructionParticlesEmission.rate = 400f;

		optionsThanksParticlesEmission.rateOverTime = 400f;

		optionsTitleParticles.Play ();

		optionsInstructionParticles.Play ();

		optionsThanksParticles.Play ();

		Vector2 tempVec = Vector2.one;

		tempColor = Color.white;

		while(true) {

			// Both vectors lie on +z, so this Slerp gives z = a + (1 - a) * 4dt. From 0.004 at 60
			// fps the first step reaches about 0.07.
			float newAlpha = Vector3.Slerp (new Vector3(0, 0, optionsTitleText.color.a), new Vector3(0, 0, 1f), 4f * Time.deltaTime).z;

			// The tilt and drop shrink as alpha rises. At alpha 0.5 the buttons lean 7.5 degrees
			// (mirrored pairs opposite) and sit 15 units low. Both reach zero at full alpha.
			float rotVal = (1 - newAlpha) * 15f;

			float posVal = (1 - newAlpha) * -30f;

			options199.localRotation = Quaternion.Euler (0, 0, rotVal);

			options399.localRotation = Quaternion.Euler (0, 0, rotVal);

			options299.localRotation = Quaternion.Euler (0, 0, -rotVal);

			options499.localRotation = Quaternion.Euler (0, 0, -rotVal);

			if (newAlpha > 0.99f) {

				optionsTitleText.color = Color.white;

				optionsInstructionText.color = Color.white;

				thanksText.color = Color.white;

				options199.localRotation = Quaternion.identity;

				options299.localRotation = Quaternion.identity;

				options399.localRotation = Quaternion.identity;

				options499.localRotation = Quaternion.identity;

				optionsTitleParticlesEmission.rate = 40f;

				optionsInstructionParticlesEmission.rate = 30f;

				optionsThanksParticlesEmission.rateOverTime = 40f;

				if (!musicIsMuted) {

					ssMenu.volume = 0f;

					ssMenu.enabled = false;

					ssOptions.volume = 1f;

				}

				// The loop exits only when both conditions hold: alpha past 0.99 and the buttons
				// past x 288. Whichever finishes second exits, and the first only sets its flag.
				if (isReadyToBreak2) { yield break; }

				else { isReadyToBreak = true; }

			} else if (newAlpha > 0.95f) {

				optionsThanksParticlesEmission.rateOverTime = 40f;

				optionsTitleParticlesEmission.rate = 40f;

				optionsInstructionParticlesEmission.rate = 30f;

			}

			tempColor.a = newAlpha;

			optionsTitleText.color = tempColor;

			optionsInstructionText.color = tempColor;

			tempColor.a = newAlpha;

			thanksText.color = tempColor;

			tempVec.x = 289f;

			tempVec.y = 0f;

			// Only options199 is interpolated toward x 289. Its new x then sets all four buttons,
			// with y replaced by the current drop and x negated for 299 and 499.
			options199.anchoredPosition = Vector2.Lerp (options199.anchoredPosition, tempVec, 5f * Time.deltaTime);

			tempVec.x = options199.anchoredPosition.x;

			tempVec.y = posVal;

			options199.anchoredPosition = tempVec;

			options399.anchoredPosition = tempVec;

			tempVec.x *= -1f;

			options299.anchoredPosition = tempVec;

			options499.anchoredPosition = tempVec;

			ssMenu.volume = 1f - newAlpha;

			ssOptions.volume = newAlpha;

			yield return 0.05f;

			// 288 is reached before the 289 target, then the buttons snap to 288.5 with no drop.
			if (options199.anchoredPosition.x > 288f) {

				tempVec.x = 288.5f;

				tempVec.y = 0f;

				options199.anchoredPosition = tempVec;

				options399.anchoredPosition = tempVec;

				tempVec.x *= -1f;

				options299.anchoredPosition = tempVec;

				options499.anchoredPosition = tempVec;

				if (isReadyToBreak) { yield break; }

				else { isReadyToBreak2 = true; }

			}

		}

	}

	/// <summary>
	/// Reverses OptionsAnimateIn. Alpha is read from optionsInstructionText and falls at 10 * dt,
	/// the buttons tilt up to 15 degrees the other way and sink up to 150 units while sliding out.
	/// The menu is hidden once the particles die.
	/// </summary>
	private IEnumerator<float> OptionsAnimateOut() {

		bool isReadyToBreak = false;

		bool isReadyToBreak2 = false;

		optionsTitleParticlesEmission.rate = 300f;

		optionsInstructionParticlesEmission.rate = 300f;

		optionsThanksParticlesEmission.rateOverTime = 300f;

		yield return 0f;

		Vector2 tempVec = Vector2.one;

		Color tempColor = Color.white;

		while (true) {

			float newAlpha = Vector3.Slerp (new Vector3(0, 0, optionsInstructionText.color.a), new Vector3(0, 0, 0), 10f * Time.deltaTime).z;

			float rotVal = (1 - newAlpha) * -15f;

			float posVal = (1 - newAlpha) * -150f;

			options199.localRotation = Quaternion.Euler (0, 0, rotVal);

			options399.localRotation = Quaternion.Euler (0, 0, rotVal);

			options299.localRotation = Quaternion.Euler (0, 0, -rotVal);

			options499.localRotation = Quaternion.Euler (0, 0, -rotVal);

			if(newAlpha < 0.02f) {

				tempColor.a = 0f;

				optionsTitleText.color = tempColor;

				optionsInstructionText.color = tempColor;

				thanksText.color = tempColor;

				// Without ads the price buttons are inactive, so the fade alone ends the loop and
				// the slide condition is not needed.
				if (isReadyToBreak2 || !shouldShowAds) {

					optionsTitleParticlesEmission.rate = 40f;

					optionsInstructionParticlesEmission.rate = 30f;

					optionsThanksParticlesEmission.rateOverTime = 40f;

					options199.localRotation = Quaternion.Euler (Vector3.zero);

					options299.localRotation = Quaternion.Euler (Vector3.zero);

					options399.localRotation = Quaternion.Euler (Vector3.zero);

					options499.localRotation = Quaternion.Euler (Vector3.zero);

					break;

				}

				else { isReadyToBreak = true; }

			}

			else if (newAlpha < 0.2f) {

				optionsTitleParticles.Stop ();

				optionsInstructionParticles.Stop ();

                optionsThanksParticles.Stop();
            }

            tempColor.a = newAlpha;

			optionsTitleText.color = tempColor;

			optionsInstructionText.color = tempColor;

			thanksText.color = tempColor;

            tempVec.x = 1200f;

            tempVec.y = 0f;
            // The Vector2 is widened to Vector3 for Slerp, which turns the direction and blends
            // the length toward (1200, 0). Only the resulting x is kept, since y is overwritten
            // with posVal next.
            options199.anchoredPosition = Vector3.Slerp(options199.anchoredPosition, tempVec, 6f * Time.deltaTime);

            tempVec.x = options199.anchoredPosition.x;

			tempVec.y = posVal;

			options199.anchoredPosition = tempVec;

			options399.anchoredPosition = tempVec;

			tempVec.x *= -1f;

			options299.anchoredPosition = tempVec;

			options499.anchoredPosition = tempVec;

			yield return 0.05f;

			// The slide counts as done at 1100, before the 1200 target. The buttons are then held
			// there, while isReadyToBreak and isReadyToBreak2 make the loop wait for the fade as
			// well.
			if (options199.anchoredPosition.x > 1100f) {

				tempVec.x = 1100f;

				tempVec.y = 0f;

				options199.anchoredPosition = tempVec;

				options399.anchoredPosition = tempVec;

				tempVec.x *= -1f;

				options299.anchoredPosition = tempVec;

				options499.anchoredPosition = tempVec;

				if (isReadyToBreak) {

					break;

				} else {

					isReadyToBreak2 = true;

				}

			}

		}

		// The buttons are parked at x -365 and +365, the positions OptionsAnimateIn slides them
		// from next time.
		tempVec.x = -365f;

		tempVec.y = 0f;

		options199.anchoredPosition = tempVec;

		options399.anchoredPosition = tempVec;

		tempVec.x *= -1f;

		options299.anchoredPosition = tempVec;

		options499.anchoredPosition = tempVec;

		options199Particles.Stop ();

		options299Particles.Stop ();

		options399Particles.Stop ();

		options499Particles.Stop ();

		optionsTitleParticles.Stop ();

		optionsInstructionParticles.Stop ();

		optionsThanksParticles.Stop();

		// The wait lasts until both the options199 and thanks particles have expired before hiding
		// the menu, so fading particles are not cut off.
		while(options199Particles.IsAlive ()) {

			yield return 0f;

		}

		while (optionsThanksParticles.IsAlive ()) {

			yield return 0f;

		}

		optionsMenu.SetActive (false);

	}

	/// <summary>
	/// Starts a round, from the title screen when fromMain is true or from game over otherwise. It
	/// first decides on an ad, then picks the pitch start, resets the scene and starts the matching
	/// music and score transitions.
	/// </summary>
	public void StartGame(bool fromMain) {

		if (shouldShowAds) {
			if (readyForAds) {
				// The tiers are tested in order, and the first match decides. With numTurns 3 and
				// scoreSum 150, the first tier fails (150 is not above 200) and the second fails
				// (150 is not above 300). The third passes (3 > 2 and 150 > 120), so an ad is
				// attempted. Any numTurns above 4 matches the last tier whatever the score.
				if (numTurns > 1 && scoreSum > 200)
				{
					// The interstitial is preferred and the incentivized ad is the fallback. After
					// either is shown, both counters return to zero and the shown type is fetched
					// again.
					if (Heyzap.HZInterstitialAd.IsAvailable()) {
						Heyzap.HZInterstitialAd.Show();

						Heyzap.HZInterstitialAd.Fetch();

						if (!Heyzap.HZIncentivizedAd.IsAvailable()) {
							Heyzap.HZIncentivizedAd.Fetch();
						}

						scoreSum = 0;

						numTurns = 0;
					}
					else if (Heyzap.HZIncentivizedAd.IsAvailable()) {
						Heyzap.HZIncentivizedAd.Show();

						Heyzap.HZInterstitialAd.Fetch();

						Heyzap.HZIncentivizedAd.Fetch();

						scoreSum = 0;

						numTurns = 0;
					}
					else {
						// When a tier matches but no ad is ready, both types are fetched and the
						// counters are left unchanged, so numTurns does not grow and the same tier
						// will match on the next start.
						Heyzap.HZInterstitialAd.Fetch();

						Heyzap.HZIncentivizedAd.Fetch();
					}

				} else if (numTurns > 0 && scoreSum > 300)
				{
					if (Heyzap.HZInterstitialAd.IsAvailable()) {
						Heyzap.HZInterstitialAd.Show();

						Heyzap.HZInterstitialAd.Fetch();

						if (!Heyzap.HZIncentivizedAd.IsAvailable()) {
							Heyzap.HZIncentivizedAd.Fetch();
						}

						scoreSum = 0;

						numTurns = 0;
					}
					else if (Heyzap.HZIncentivizedAd.IsAvailable()) {
						Heyzap.HZIncentivizedAd.Show();

						Heyzap.HZInterstitialAd.Fetch();

						Heyzap.HZIncentivizedAd.Fetch();

						scoreSum = 0;

						numTurns = 0;
					}
					else {
						Heyzap.HZInterstitialAd.Fetch();

						Heyzap.HZIncentivizedAd.Fetch();
					}
				} else if (numTurns > 2 && scoreSum > 120)
				{
					if (Heyzap.HZInterstitialAd.IsAvailable()) {
						Heyzap.HZInterstitialAd.Show();

						Heyzap.HZInterstitialAd.Fetch();

						if (!Heyzap.HZIncentivizedAd.IsAvailable()) {
							Heyzap.HZIncentivizedAd.Fetch();
						}

						scoreSum = 0;

						numTurns = 0;
					}
					else if (Heyzap.HZIncentivizedAd.IsAvailable()) {
						Heyzap.HZIncentivizedAd.Show();

						Heyzap.HZInterstitialAd.Fetch();

						Heyzap.HZIncentivizedAd.Fetch();

						scoreSum = 0;

						numTurns = 0;
					}
					else {
						Heyzap.HZInterstitialAd.Fetch();

						Heyzap.HZIncentivizedAd.Fetch();
					}
				} else if (numTurns > 3 && scoreSum > 40)
				{
					if (Heyzap.HZInterstitialAd.IsAvailable()) {
						Heyzap.HZInterstitialAd.Show();

						Heyzap.HZInterstitialAd.Fetch();

						if (!Heyzap.HZIncentivizedAd.IsAvailable()) {
							Heyzap.HZIncentivizedAd.Fetch();
						}

						scoreSum = 0;

						numTurns = 0;
					}
					else if (Heyzap.HZIncentivizedAd.IsAvailable()) {
						Heyzap.HZIncentivizedAd.Show();

						Heyzap.HZInterstitialAd.Fetch();

						Heyzap.HZIncentivizedAd.Fetch();

						scoreSum = 0;

						numTurns = 0;
					}
					else {
						Heyzap.HZInterstitialAd.Fetch();

						Heyzap.HZIncentivizedAd.Fetch();
					}
				} else if (numTurns > 4)
				{
					if (Heyzap.HZInterstitialAd.IsAvailable()) {
						Heyzap.HZInterstitialAd.Show();

						Heyzap.HZInterstitialAd.Fetch();

						if (!Heyzap.HZIncentivizedAd.IsAvailable()) {
							Heyzap.HZIncentivizedAd.Fetch();
						}

						scoreSum = 0;

						numTurns = 0;
					}
					else if (Heyzap.HZIncentivizedAd.IsAvailable()) {
						Heyzap.HZIncentivizedAd.Show();

						Heyzap.HZInterstitialAd.Fetch();

						Heyzap.HZIncentivizedAd.Fetch();

						scoreSum = 0;

						numTurns = 0;
					}
					else {
						Heyzap.HZInterstitialAd.Fetch();

						Heyzap.HZIncentivizedAd.Fetch();
					}
				} else {
					// numTurns grows only when no tier matches or ads are not yet armed.
					numTurns++;
				}

                // Past the cap, the counters are set to numTurns 5 and scoreSum 0, which puts the
                // next call in the numTurns > 4 tier.
                if (scoreSum > 999999999 || numTurns > 999999999) {
                    numTurns = 5;

                    scoreSum = 0;
                }

			} else {
				numTurns++;
			}
		}

		// Random.Range with int arguments excludes the upper bound, so the index is 0 to 5 and the
		// last two pitches are never a starting index. Two of the six outcomes set pitchUp to 1.
		curPitchIndex = Random.Range (0, 6);
		if (curPitchIndex < 4) {
			pitchUp = 0;
		} else {
			pitchUp = 1;
		}

		if (!fromMain) {
			paddle.isAnimatingIn = false;

			// The paddle is reset before and again after killing "paddleExplodeStart", with the
			// same scale formula ExplodePaddle uses when it lands.
			paddle.myTrans.localScale = new Vector3 (1.125f / earthUIController.myGameScale.x, 1.125f / earthUIController.myGameScale.x, 1f);

			Timing.KillCoroutines ("paddleExplodeStart");

			paddle.Disapper ();
			paddle.isAnimatingIn = false;

			paddle.myTrans.localScale = new Vector3 (1.125f / earthUIController.myGameScale.x, 1.125f / earthUIController.myGameScale.x, 1f);

			paddle.myTrans.rotation = Quaternion.identity;

			// The fog fade undoes ShowGrey's tint, and the tag lets the next DoExplodePaddle stop
			// it.
			Timing.RunCoroutine (EarthFogFadeOut (), "earthFogFadeWhite");

			gameOverPlanetsController.GoDown (-5f);
		}

		// Detaching child 0 each time shrinks childCount by one, so the loop ends when setupGame
		// has no children. The detached objects are moved to the scene root, not destroyed.
		while(setupGame.transform.childCount > 0) {
			setupGame.transform.GetChild (0).parent = null;
		}

		moonController.DisappearGameOver (false);

		keeper.Reset (false);

		shake.StopAll ();

		if (fromMain) {

			if (!audioIsMuted) {

				mySource.Play ();

			}

			// From the title screen the score slides in while ssMenu fades out. The title fade-in
			// is killed so it cannot fight the fade-out started under "titleFadeOut".
			paddle.isReadyToDoAnimation = false;

			earthUIController.ToGameEarth ();

			paddle.DoAnimation (true);

			Timing.KillCoroutines ("titleFadeIn");

			Timing.RunCoroutine (FadeOutStarstruck (true), "titleFadeOut");

			Timing.RunCoroutine (GameScoreAnimateIn(true));

		} else {

			paddle.DoAnimation (false);

			Timing.RunCoroutine (GameScoreAnimateIn (false));

		}

		// ResetScore comes after RevealGameOver has already added the last score to scoreSum, so
		// the finished game is counted before the score clears.
		paddle.ResetScore ();

		if (!fromMain) {

			// On a restart the old score labels slide down while the new round begins.
			Timing.RunCoroutine (FadeOutScores (false));

		}

		gameMenu.SetActive (true);

	}

	/// <summary>
	/// Writes the final score with "00" padding and adds it to scoreSum. RevealGameOver calls it
	/// once per game over, so any extra call would count that score twice toward the ad tiers.
	/// </summary>
	public void UpdateWinScreen() {

		scoreText.text = paddle.GetScore ().ToString ("00");

		scoreSum += paddle.GetScore ();

	}

	public void ShareScreenshot() {

		unishare.Share ();

	}

	/// <summary>
	/// Stores level under "ads". Any positive level keeps ads off on later launches through Start,
	/// while this session stops immediately. Running under "optionsIn" means ShowStartMenu's kill
	/// of that tag also stops this transition.
	/// </summary>
	public void DoRemoveAds(int level) {

		PlayerPrefs.SetInt ("ads", level);

		shouldShowAds = false;

		thanksText.color = new Color(1f, 1f, 1f, 0f);

		thanksText.gameObject.SetActive (true);

		Timing.RunCoroutine (RemoveAdsTransition(), "optionsIn");

	}

	/// <summary>
	/// Like OptionsAnimateOut, but the options menu stays open: the prices slide away while
	/// thanksText fades in at 1 - alpha. Once the option particles have died, the price controls
	/// are replaced by thanksText.
	/// </summary>
	private IEnumerator<float> RemoveAdsTransition() {

		bool isReadyToBreak = false;

		bool isReadyToBreak2 = false;

		optionsTitleParticlesEmission.rate = 300f;

		optionsInstructionParticlesEmission.rate = 300f;

		optionsThanksParticlesEmission.rateOverTime = 300f;

		yield return 0f;

		Vector2 tempVec = Vector2.zero;

		Color tempColor = Color.white;

		while (true) {

			float newAlpha = Vector3.Slerp (new Vector3(0, 0, optionsInstructionText.color.a), Vector3.zero, 10f * Time.deltaTime).z;

			float rotVal = (1 - newAlpha) * -15f;

			float posVal = (1 - newAlpha) * -150f;

			options199.localRotation = Quaternion.Euler (0, 0, rotVal);

			options399.localRotation = Quaternion.Euler (0, 0, rotVal);

			options299.localRotation = Quaternion.Euler (0, 0, -rotVal);

			options499.localRotation = Quaternion.Euler (0, 0, -rotVal);

			if(newAlpha < 0.02f) {

				tempColor.a = 0f;

				optionsTitleText.color = tempColor;

				optionsInstructionText.color = tempColor;

				// Here thanksText snaps to opaque white, the inverse of the fading option texts.
				thanksText.color = Color.white;

				// Both exit checks require the other flag first. Whichever of the fade and the
				// slide finishes second ends the loop, as in OptionsAnimateOut.
				if (isReadyToBreak2) {

					options199.localRotation = Quaternion.Euler (Vector3.zero);

					options299.localRotation = Quaternion.Euler (Vector3.zero);

					options399.localRotation = Quaternion.Euler (Vector3.zero);

					options499.localRotation = Quaternion.Euler (Vector3.zero);

					break;

				}

				optionsTitleParticlesEmission.rate = 40f;

				optionsInstructionParticlesEmission.rate = 30f;

				optionsThanksParticlesEmission.rateOverTime = 40f;

				isReadyToBreak = true;

			}

			else if (newAlpha < 0.2f) {

				optionsTitleParticles.Stop ();

				optionsInstructionParticles.Stop ();

			}

			tempColor.a = newAlpha;

			optionsTitleText.color = tempColor;

			optionsInstructionText.color = tempColor;

			tempColor.a = 1f - newAlpha;

			thanksText.color = tempColor;

			tempVec.x = 1200f;

			tempVec.y = 0f;

			options199.anchoredPosition = Vector3.Slerp (options199.anchoredPosition, tempVec, 6f * Time.deltaTime);

			tempVec.x = options199.anchoredPosition.x;

			tempVec.y = posVal;

			options199.anchoredPosition = tempVec;

			options399.anchoredPosition = tempVec;

			tempVec.x *= -1f;

			options299.anchoredPosition = tempVec;

			options499.anchoredPosition = tempVec;

			yield return 0.05f;

			if (options199.anchoredPosition.x > 1100f) {

				tempVec.x = 1100f;

				tempVec.y = 0f;

				options199.anchoredPosition = tempVec;

				options399.anchoredPosition = tempVec;

				tempVec.x *= -1f;

				options299.anchoredPosition = tempVec;

				options499.anchoredPosition = tempVec;

				if (isReadyToBreak) {

					break;

				} else {

					isReadyToBreak2 = true;

				}

			}

		}

		tempVec.x = -365f;

		tempVec.y = 0f;

		options199.anchoredPosition = tempVec;

		options399.anchoredPosition = tempVec;

		tempVec.x *= -1f;

		options299.anchoredPosition = tempVec;

		options499.anchoredPosition = tempVec;

		options199Particles.Stop ();

		options299Particles.Stop ();

		options399Particles.Stop ();

		options499Particles.Stop ();

		optionsTitleParticles.Stop ();

		optionsInstructionParticles.Stop ();

		// Only options199Particles is waited on before the price controls are deactivated.
		while(options199Particles.IsAlive ()) {

			yield return 0f;

		}

		thanksText.gameObject.SetActive (true);

		options199.gameObject.SetActive (false);

		options299.gameObject.SetActive (false);

		options399.gameObject.SetActive (false);

		options499.gameObject.SetActive (false);

		optionsTitleText.gameObject.SetActive (false);

		optionsInstructionText.gameObject.SetActive (false);

	}

	/// <summary>
	/// Flips the saved setting, then reads it back to decide the state. Killing the ")" tag first
	/// stops an unfinished icon animation from a quick second tap, so only the new direction runs.
	/// </summary>
	public void toggleAudioMute() {

		PlayerPrefsManager.ToggleAudio ();

		if (PlayerPrefsManager.GetAudioOn () > 0) {

			audioIsMuted = false;

			Timing.KillCoroutines (")");

			Timing.RunCoroutine (TurnAudioOn (), ")");

		} else {

			audioIsMuted = true;

			Timing.KillCoroutines (")");

			Timing.RunCoroutine (TurnAudioOff (), ")");

		}

	}

	/// <summary>
	/// The icon animation and FadeMusic share the "?" tag, so one kill stops both before the pair
	/// for the new state starts.
	/// </summary>
	public void toggleMusicMute() {

		PlayerPrefsManager.ToggleMusic ();

		if (PlayerPrefsManager.GetMusicOn () > 0) {

			musicIsMuted = false;

			Timing.KillCoroutines ("?");

			Timing.RunCoroutine (TurnMusicOn (), "?");

			Timing.RunCoroutine (FadeMusic (), "?");

		} else {

			musicIsMuted = true;

			Timing.KillCoroutines ("?");

			Timing.RunCoroutine (TurnMusicOff (), "?");

			Timing.RunCoroutine (FadeMusic (), "?");

		}

	}

	public void doRefreshAnim() {

		Timing.KillCoroutines ("_");

		Timing.RunCoroutine (RefreshCo(), "_");

	}

	/// <summary>
	/// Spins the refresh moon two full turns at 800 degrees per second, about 0.9 s in total. It
	/// shrinks toward musicShrinkScale during the first turn and grows back to musicOptionsScale
	/// during the second. The identity snap between turns matches the 360 degrees the first turn
	/// ends on.
	/// </summary>
	private IEnumerator<float> RefreshCo() {

		float rot2go = 720f;

		while (true) {

			rot2go -= Time.deltaTime * 800f;

			earthUIController.refreshMoon.localRotation = Quaternion.Euler (0, 0, 720f - rot2go);

			earthUIController.refreshMoon.localScale = Vector3.Lerp (earthUIController.refreshMoon.localScale, earthUIController.musicShrinkScale, Time.deltaTime * 4f);

			if (rot2go < 360f) {

				earthUIController.refreshMoon.localRotation = Quaternion.identity;

				break;

			}

			yield return 0f;

		}

		rot2go = 360f;

		while (true) {

			rot2go -= Time.deltaTime * 800f;

			earthUIController.refreshMoon.localRotation = Quaternion.Euler (0, 0, 360f - rot2go);

			earthUIController.refreshMoon.localScale = Vector3.Lerp (earthUIController.refreshMoon.localScale, earthUIController.musicOptionsScale, Time.deltaTime * 5f);

			if (rot2go < 1f) {

				earthUIController.refreshMoon.localScale = earthUIController.musicOptionsScale;

				earthUIController.refreshMoon.localRotation = Quaternion.identity;

				break;

			}

			yield return 0f;

		}

	}

	/// <summary>
	/// Swaps the sound icon back to its normal sprite in two phases. The icon fades to transparent
	/// white while the moon shrinks, then the sprite and offset change and it fades back to opaque
	/// white while the moon grows.
	/// </summary>
	private IEnumerator<float> TurnAudioOn() {

		audioParticles.Play ();

		Color seeThroughWhite = Color.white;

		seeThroughWhite.a = 0f;

		// The 0.1 s wait comes after starting the particle burst and before the icon begins to
		// fade.
		yield return Timing.WaitForSeconds (0.1f);

		while (true){

			audioTopper.color = Color.Lerp (audioTopper.color, seeThroughWhite, Time.deltaTime * 5f);

			earthUIController.audioMoon.localScale = Vector3.Lerp (earthUIController.audioMoon.localScale, earthUIController.musicShrinkScale, Time.deltaTime * 5f);

			// The swap happens below 0.05 alpha, where the changed sprite is hardly visible.
			if (audioTopper.color.a < 0.05f) {

				audioTopper.color = seeThroughWhite;

				break;

			}

			yield return 0f;

		} 

		audioTopper.sprite = audioSprite;

		audioTopper.transform.localPosition = audioTopperPos;

		while (true) {

			audioTopper.color = Color.Lerp (audioTopper.color, Color.white, Time.deltaTime * 8f);

			earthUIController.audioMoon.localScale = Vector3.Lerp (earthUIController.audioMoon.localScale, earthUIController.musicOptionsScale, Time.deltaTime * 9f);

			if (audioTopper.color.a > 0.99f) {

				audioTopper.color = Color.white;

				earthUIController.audioMoon.localScale = earthUIController.musicOptionsScale;

				break;

			}

			yield return 0f;

		}

	}

	/// <summary>
	/// Mirror of TurnAudioOn, ending on the crossed-out sprite tinted audioColor. The second loop
	/// ends only when alpha passes 0.99, so audioColor needs an alpha above 0.99 for this coroutine
	/// to finish.
	/// </summary>
	private IEnumerator<float> TurnAudioOff() {

		audioParticles.Play ();

		Color seeThroughWhite = audioColor;

		seeThroughWhite.a = 0f;

		yield return Timing.WaitForSeconds (0.1f);

		while (true){

			audioTopper.color = Color.Lerp (audioTopper.color, seeThroughWhite, Time.deltaTime * 5f);

			earthUIController.audioMoon.localScale = Vector3.Lerp (earthUIController.audioMoon.localScale, earthUIController.musicShrinkScale, Time.deltaTime * 5f);

			if (audioTopper.color.a < 0.05f) {

				audioTopper.color = seeThroughWhite;

				break;

			}

			yield return 0f;

		} 

		audioTopper.sprite = xSprite;

		audioTopper.transform.localPosition = Vector3.zero;

		while (true) {

			audioTopper.color = Color.Lerp (audioTopper.color, audioColor, Time.deltaTime * 3f);

			earthUIController.audioMoon.localScale = Vector3.Lerp (earthUIController.audioMoon.localScale, earthUIController.musicOptionsScale, Time.deltaTime * 4f);

			if (audioTopper.color.a > 0.99f) {

				audioTopper.color = audioColor;

				earthUIController.audioMoon.localScale = earthUIController.musicOptionsScale;

				break;

			}

			yield return 0f;

		}

	}

	/// <summary>
	/// Same two-phase swap as TurnAudioOn, for the music icon, with one addition: the topper's
	/// scale changes to musicTopScale while it is invisible.
	/// </summary>
	private IEnumerator<float> TurnMusicOn() {

		musicParticles.Play ();

		Color seeThroughWhite = Color.white;

		seeThroughWhite.a = 0f;

		yield return Timing.WaitForSeconds (0.1f);

		while (true){

			musicTopper.color = Color.Lerp (musicTopper.color, seeThroughWhite, Time.deltaTime * 5f);

			earthUIController.musicMoon.localScale = Vector3.Lerp (earthUIController.musicMoon.localScale, earthUIController.musicShrinkScale, Time.deltaTime * 5f);

			if (musicTopper.color.a < 0.05f) {

				musicTopper.color = seeThroughWhite;

				break;

			}

			yield return 0f;

		} 

		musicTopper.sprite = musicSprite;

		musicTopper.transform.localPosition = musicTopperPos;

		musicTopper.transform.localScale = musicTopScale;

		while (true) {

			musicTopper.color = Color.Lerp (musicTopper.color, Color.white, Time.deltaTime * 8f);

			earthUIController.musicMoon.localScale = Vector3.Lerp (earthUIController.musicMoon.localScale, earthUIController.musicOptionsScale, Time.deltaTime * 9f);

			if (musicTopper.color.a > 0.99f) {

				musicTopper.color = Color.white;

				earthUIController.musicMoon.localScale = earthUIController.musicOptionsScale;

				break;

			}

			yield return 0f;

		}

	}

	/// <summary>
	/// Music version of TurnAudioOff, ending on xSprite at musicXScale tinted musicColor.
	/// musicColor likewise needs an alpha above 0.99 for the last loop to end.
	/// </summary>
	private IEnumerator<float> TurnMusicOff() {

		musicParticles.Play ();

		Color seeThroughWhite = musicColor;

		seeThroughWhite.a = 0f;

		yield return Timing.WaitForSeconds (0.1f);

		while (true){

			musicTopper.color = Color.Lerp (musicTopper.color, seeThroughWhite, Time.deltaTime * 5f);

			earthUIController.musicMoon.localScale = Vector3.Lerp (earthUIController.musicMoon.localScale, earthUIController.musicShrinkScale, Time.deltaTime * 5f);

			if (musicTopper.color.a < 0.05f) {

				musicTopper.color = seeThroughWhite;

				break;

			}

			yield return 0f;

		} 

		musicTopper.sprite = xSprite;

		musicTopper.transform.localPosition = Vector3.zero;

		musicTopper.transform.localScale = musicXScale;

		while (true) {

			musicTopper.color = Color.Lerp (musicTopper.color, musicColor, Time.deltaTime * 3f);

			earthUIController.musicMoon.localScale = Vector3.Lerp (earthUIController.musicMoon.localScale, earthUIController.musicOptionsScale, Time.deltaTime * 4f);

			if (musicTopper.color.a > 0.99f) {

				musicTopper.color = musicColor;

				earthUIController.musicMoon.localScale = earthUIController.musicOptionsScale;

				break;

			}

			yield return 0f;

		}

	}

	/// <summary>
	/// Ramps the base and options layers for the new music setting, reading it from
	/// PlayerPrefsManager. Turning music on restarts both from silence in step and reaches 0.95
	/// after about 178 frames at 60 fps, roughly 3 s. Turning it off closes a 2.5 * dt fraction of
	/// the gap each frame, taking about 70 frames, and then disables both sources.
	/// </summary>
	private IEnumerator<float> FadeMusic() {

		float curVal = 0f;

		if (PlayerPrefsManager.GetMusicOn () > 0) {

			ssBase.volume = 0f;

			ssBase.enabled = true;

			ssOptions.volume = 0f;

			ssOptions.enabled = true;

			ssOptions.time = ssBase.time;

			while (true) {

				curVal = Mathf.Lerp (curVal, 1f, Time.deltaTime);

				ssBase.volume = curVal;

				ssOptions.volume = curVal;

				if (curVal > 0.95f) {

					ssBase.volume = 1f;

					ssOptions.volume = 1f;

					yield break;

				}

				yield return 0f;

			}

		} else {

			while (true) {

				curVal = Mathf.Lerp (curVal, 1f, Time.deltaTime * 2.5f);

				ssBase.volume = 1 - curVal;

				ssOptions.volume = 1 - curVal;

				if (curVal > 0.95f) {

					ssBase.volume = 0f;

					ssBase.enabled = false;

					ssOptions.volume = 0f;

					ssOptions.enabled = false;

					yield break;

				}

				yield return 0f;

			}

		}

	}

	private IEnumerator<float> ExplodeEarth() {

		DoExplodePaddle ();

		// The first frame is set while the renderer is still hidden. It appears after the 0.1 s
		// wait.
		explosionRenderer.sprite = explosionSprites [0];

		// The explosion starts from zero scale and grows to fullScale. For example, with aspect
		// 0.5625 and orthographic size 8 the target is 0.5625*8/1.25 = 3.6.
		myTrans.localScale = Vector3.zero;

		yield return Timing.WaitForSeconds (0.1f);

		explosionRenderer.enabled = true;

		// The full size is aspect times orthographic size over 1.25, as in the worked example
		// above.
		Vector3 fullScale = new Vector3 (paddle.mainCam.aspect * paddle.mainCam.orthographicSize / 1.25f, paddle.mainCam.aspect * paddle.mainCam.orthographicSize / 1.25f, 1);

		int currentIndex = 0;

		float dt = 0f;

		StartExplosionParticles ();

		while (true) {

			// Position moves at 15 units per second and scale at 17 per second, so a 3.6 target
			// takes about 0.21 s. Growth ends within 0.01 of full size, then the transform snaps
			// to full size at y -6.
			myTrans.localPosition = Vector3.MoveTowards (myTrans.localPosition, new Vector3 (0,-5.5f,0), Time.deltaTime * 15);

			myTrans.localScale = Vector3.MoveTowards (myTrans.localScale, fullScale, Time.deltaTime * 17);

			if (myTrans.localScale.x > fullScale.x - 0.01f) {

				myTrans.localScale = fullScale;

				myTrans.localPosition = new Vector3 (0, -6f, 0);

				break;

			}

			yield return 0f;

		}

		// The scores start to reveal only once the blast has reached full size.
		ShowGrey ();

		while (true) {

			dt += Time.deltaTime;

			// Frames advance when more than 0.03 s has built up. At 60 fps that is every second
			// frame, about 30 frames per second.
			if (dt > 0.03f) {

				currentIndex++;

				// Reaching frame 5 also triggers RevealConstellations, so explosionSprites must
				// hold at least six sprites or indexing it here fails.
				if (currentIndex == 5) {

					RevealConstellations ();

					explosionRenderer.sprite = explosionSprites [currentIndex];

				} else if (currentIndex > explosionSprites.Length - 1) {

					// The loop ends once the index passes the last sprite, and the renderer is
					// then hidden.
					break;

				} else {

					explosionRenderer.sprite = explosionSprites [currentIndex];

				}

				dt = 0f;

			}

			yield return 0f;

		}

		explosionRenderer.enabled = false;

	}

}
