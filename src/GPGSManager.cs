/*
 * Signs the player into Google Play Games and reports a score to a leaderboard. Start waits five
 * seconds before Delay builds a default configuration, activates the platform as Social.Active and
 * calls SignIn. The authentication callback stores the result in the static flag and schedules
 * AddScoreToLeaderboard one second later. ShowLeaderboard opens the leaderboard UI only for an
 * authenticated user.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi.SavedGame;

public class GPGSManager : MonoBehaviour
{
    public static bool isConnectedToGooglePlayServices;
	// Use this for initialization
	void Start ()
    {
        Invoke("Delay", 5f);
    }


    void Delay()
    {
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();
		PlayGamesPlatform.InitializeInstance(config);
		// Activate the Play Games platform. This will make it the default
		// implementation of Social.Active
		PlayGamesPlatform.Activate();
        SignIn();
	}

    private void SignIn()
    {
        // Once the static flag is true, later calls skip authentication.
        if (!isConnectedToGooglePlayServices)
        {
            Social.localUser.Authenticate((bool success) =>
            {
                // Here this parameter success returned success or not .
                isConnectedToGooglePlayServices = success;
                // The report is scheduled whether or not sign-in succeeded.
                Invoke("AddScoreToLeaderboard", 1f);
            });
        }
    }


    void Update ()
    {
		
	}


    public void AddScoreToLeaderboard()
    {
        // Reports the int stored in PlayerPrefs under the key GameManager.instance.TotalCoins,
        // which is 0 if the key is missing; the result of the report is ignored.
        Social.ReportScore(PlayerPrefs.GetInt(GameManager.instance.TotalCoins), "YOUR_LEADERBOARD_ID", (bool success) =>
        {

        });
    }
    public void ShowLeaderboard()
    {
        if (Social.localUser.authenticated)
        {
            Social.ShowLeaderboardUI();
        }
        else
        {
            Debug.LogError("Leaderboard: Error in connecting google play services");
        }
    }
}
