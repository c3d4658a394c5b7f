/*
 * Wraps the ads service: it starts the service when the singleton wakes, plays plain or rewarded
 * videos when they are ready, and reports a rewarded result through the static
 * onWatchVideoCompleted callback.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Events;


public class UnityAdsManager : Singleton<UnityAdsManager> {
    public static UnityAction<bool> onWatchVideoCompleted;

    public string iOSID = "YOUR_IOS_GAME_ID";
    public string androidID = "YOUR_ANDROID_GAME_ID";
    public string rewardedVideo = "rewardedVideo";

    private VideoLocation m_VideoLocation;

    void Awake() {
        Advertisement.Initialize(androidID);
    }

    public void ShowVideo() {
        Debug.Log("ShowVideo");
        if (Advertisement.IsReady()) {
            Advertisement.Show();
        }
    }

    /// <summary>
    /// Logs the view to analytics before checking readiness; when the placement is not ready
    /// nothing plays and no result is reported.
    /// </summary>
    public void ShowRewardedVideo(VideoLocation location = VideoLocation.Revive) {
        Debug.Log("ShowRewardedVideo " + location);
        m_VideoLocation = location;
        Singleton<FBAnalytics>.Instance.WatchVideoAds(location);
        ShowOptions options = new ShowOptions();
        options.resultCallback = ShowRewardVideoCallback;
        if (Advertisement.IsReady(rewardedVideo)) {
            Advertisement.Show(rewardedVideo, options);
        }
    }
    void ShowRewardVideoCallback(ShowResult result) {
        switch (result) {
            case ShowResult.Finished:                
                Debug.Log("Ad Finished. Rewarding player...");
                if (onWatchVideoCompleted != null) onWatchVideoCompleted(true);
                break;
            // A skipped video counts as a failure, so listeners get false and no reward.
            case ShowResult.Skipped:            
            case ShowResult.Failed:
                Debug.Log("Ad failed");
                if (onWatchVideoCompleted != null) onWatchVideoCompleted(false);
                break;
        }
    }

    public bool IsShowing() {
        return Advertisement.isShowing;
    }

    /// <summary>
    /// Checks the default placement, not the rewarded one named above.
    /// </summary>
    public bool IsReady() {
        return Advertisement.IsReady();
    }
}
