/*
 * Activates Google Play Games as the active Social platform, sets its default leaderboard and
 * signs the user in. On success it loads achievements, logs their count and reports full progress
 * on one achievement. ShowLeaderboard opens the platform's leaderboard screen.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class SocialExample : MonoBehaviour
{
    static System.Action<bool> rq;


    void Start()
    {
        // Must run before the Social calls below so they go through Google Play Games.
        PlayGamesPlatform.Activate();
        PlayGamesPlatform.Instance.SetDefaultLeaderboardForUI("YOUR_LEADERBOARD_ID");
        Social.Active.Authenticate(Social.localUser, ProcessAuthentication);
    }

    void ProcessAuthentication(bool success)
    {
        if (success)
        {
            Debug.Log("Authenticated, checking achievements");

            // Request loaded achievements, and register a callback for processing them
            Social.Active.LoadAchievements(ProcessLoadedAchievements);
        }
        else
            Debug.Log("Failed to authenticate");
    }

    // This function gets called when the LoadAchievement call completes
    void ProcessLoadedAchievements(IAchievement[] achievements)
    {

        // An empty array is only logged; progress is still reported afterwards.
        if (achievements.Length == 0)
            Debug.Log("Error: no achievements found");
        else
            Debug.Log("Got " + achievements.Length + " achievements");

        // 100.0 reports the achievement as fully complete; the callback only logs the result.
        Social.ReportProgress("Achievement01", 100.0, result => {
            if (result)
                Debug.Log("Successfully reported achievement progress");
            else
                Debug.Log("Failed to report achievement");
        });
    }

    public void ShowLeaderboard()
    {
        Social.ShowLeaderboardUI();
    }

}
