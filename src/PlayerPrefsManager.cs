/*
 * Stores the audio, music and high-score settings in PlayerPrefs under fixed keys. Audio and music
 * read as 1 (on) until first toggled, and the high score reads as 0 until it is set.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms.GameCenter;

public class PlayerPrefsManager : MonoBehaviour {

	const string AUDIO_ON_KEY = "ED_audio";
	const string MUSIC_ON_KEY = "ED_music";
	const string HIGHSCORE_KEY = "ED_high_score";
	const string LEADERBOARD_ID = "YOUR_LEADERBOARD_ID";

	/// <summary>
	/// Any stored value above 0 counts as on, so a toggle always writes 0 or 1.
	/// </summary>
	public static void ToggleMusic(){
		if (PlayerPrefs.GetInt (MUSIC_ON_KEY, 1) > 0) {
			PlayerPrefs.SetInt (MUSIC_ON_KEY, 0);
		} else {
			PlayerPrefs.SetInt (MUSIC_ON_KEY, 1);
		}
	}

	public static int GetMusicOn(){
		return PlayerPrefs.GetInt (MUSIC_ON_KEY, 1);
	}

	public static void ToggleAudio(){
		if (PlayerPrefs.GetInt (AUDIO_ON_KEY, 1) > 0) {
			PlayerPrefs.SetInt (AUDIO_ON_KEY, 0);
		} else {
			PlayerPrefs.SetInt (AUDIO_ON_KEY, 1);
		}
	}

	public static int GetAudioOn(){
		return PlayerPrefs.GetInt (AUDIO_ON_KEY, 1);
	}

	/// <summary>
	/// Only a strictly higher score is saved and reported to the active social platform, whose
	/// result is logged asynchronously. The return value tells the caller whether a new record was
	/// set.
	/// </summary>
	public static bool SetHighScore(int highscore){
		if (highscore > PlayerPrefs.GetInt (HIGHSCORE_KEY)) {
			PlayerPrefs.SetInt (HIGHSCORE_KEY, highscore);
			Social.Active.ReportScore(highscore, LEADERBOARD_ID, success => {
				Debug.Log(success ? "Reported score successfully" : "Failed to report score");
			});
			return true;
		}
		return false;
	}

	public static int GetHighScore(){
		return PlayerPrefs.GetInt (HIGHSCORE_KEY);
	}
}
