/*
 * Starts Firebase Analytics and provides one method per game event. Start checks the Firebase
 * dependencies and initializes right away when they are available. Otherwise it asks Firebase to
 * fix them and initializes only if that succeeds. Each other method logs one named event, mostly
 * with a single parameter taken from its argument.
 */
using UnityEngine;
using Firebase.Analytics;

public class FBAnalytics : Singleton<FBAnalytics> {
    Firebase.DependencyStatus dependencyStatus = Firebase.DependencyStatus.UnavailableOther;

    void Start()
    {
        dependencyStatus = Firebase.FirebaseApp.CheckDependencies();
        if (dependencyStatus != Firebase.DependencyStatus.Available)
        {
            // The continuation runs when the async fix finishes and checks the status again. If it
            // still fails, InitializeFirebase is never called and only an error is logged.
            Firebase.FirebaseApp.FixDependenciesAsync().ContinueWith(task => {
                dependencyStatus = Firebase.FirebaseApp.CheckDependencies();
                if (dependencyStatus == Firebase.DependencyStatus.Available)
                {
                    InitializeFirebase();
                }
                else
                {
                    Debug.LogError(
                      "Could not resolve all Firebase dependencies: " + dependencyStatus);
                }
            });
        }
        else
        {
            InitializeFirebase();
        }
    }

    void InitializeFirebase()
    {
        Debug.Log("Enabling data collection.");
        FirebaseAnalytics.SetAnalyticsCollectionEnabled(true);

        Debug.Log("Set user properties.");
        // Sets the sign-up method user property to "Google" for every user.
        FirebaseAnalytics.SetUserProperty(FirebaseAnalytics.UserPropertySignUpMethod, "Google");

        // The analytics user ID is the device's unique identifier, so all events from one device
        // share an ID.
        FirebaseAnalytics.SetUserId(SystemInfo.deviceUniqueIdentifier);
    }

    public void OnGameOver(int score)
    {
        // Sends the score as a numeric parameter. Methods such as OnPlayGame and OnStageCleared
        // send their numbers as strings instead.
        FirebaseAnalytics.LogEvent("GameOver", "score", score);
    }

    public void OnPlay(string gameMode)
    {
        FirebaseAnalytics.LogEvent("Play", "mode", gameMode);
    }

    public void OnPlayGame(int tankID)
    {
        FirebaseAnalytics.LogEvent("OnPlayGame", "tank", tankID.ToString());
    }

    public void GamePlayCount(int count)
    {
        FirebaseAnalytics.LogEvent("GamePlayCount", "count", count);
    }

    public void OnStageCleared(int level)
    {
        FirebaseAnalytics.LogEvent("OnStageCleared", "level", level.ToString());
    }

    public void OnClickButton(string btnName)
    {
        FirebaseAnalytics.LogEvent("ClickButton", "button", btnName);
    }

    public void OnClickRateUs(string btnName)
    {
        FirebaseAnalytics.LogEvent("RateUs", "button", btnName);
    }

    public void OnClickPromotion(string btnName)
    {
        FirebaseAnalytics.LogEvent("Promotion", "button", btnName);
    }

    public void BuyNoAds()
    {
        FirebaseAnalytics.LogEvent("BuyNoAds");
    }

    public void RestoreIAP()
    {
        FirebaseAnalytics.LogEvent("RestoreIAP");
    }

    public void OnRevive(string reviveType)
    {
        FirebaseAnalytics.LogEvent("OnRevive", "type", reviveType);
    }

    public void WatchVideoAds(VideoLocation videoLocation)
    {
        // Logs the enum's name as the location, not its number.
        FirebaseAnalytics.LogEvent("WatchVideoAds", "location", videoLocation.ToString());
    }

    public void OnUpgrade(string upgradeType, int level)
    {
        // upgradeType becomes the event name itself, so each kind of upgrade is logged as its own
        // event.
        FirebaseAnalytics.LogEvent(upgradeType, "level", level.ToString());
    }

    public void OnUnlockTank(int tankID)
    {
        FirebaseAnalytics.LogEvent("OnUnlockTank", "tank", tankID.ToString());
    }

    public void OnUnlockMap(int mapID)
    {
        FirebaseAnalytics.LogEvent("OnUnlockMap", "map", mapID.ToString());
    }
    
    public void OnPurchase(string pack)
    {
        FirebaseAnalytics.LogEvent("OnPurchase", "pack", pack);
    }

    public void OnPurchaseSuccessed(string pack)
    {
        FirebaseAnalytics.LogEvent("OnPurchaseSuccessed", "pack", pack);
    }

    public void OnPurchaseFailed(string pack)
    {
        FirebaseAnalytics.LogEvent("OnPurchaseFailed", "pack", pack);
    }
}
