/*
 * On Awake, initialises GameAnalytics, OneSignal and Google Play Games, then signs the player in.
 */
using GameAnalyticsSDK;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;

public class Startup : MonoBehaviour
{
    void Awake()
    {
        GameAnalytics.Initialize();
        
        OneSignal.StartInit("YOUR_ONESIGNAL_APP_ID")
            .EndInit();

        PlayGamesPlatform.InitializeInstance(new PlayGamesClientConfiguration.Builder().Build());
        // Activate the Google Play Games platform
        PlayGamesPlatform.Activate();

        // Log in
        Social.localUser.Authenticate(success =>
        {
            // The event name ends in Success or Fail, depending on the sign-in result.
            Analytics.SendEvent("Social:GooglePlayGamesAuthenticate:" + (success ? "Success" : "Fail"));
        });
    }
}
