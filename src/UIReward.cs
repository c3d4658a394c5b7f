/*
 * Offers GameSettings.COIN_REWARD coins for a rewarded video: the yes button starts the video if
 * one is ready, and the completion event either adds the coins and shows a success popup or shows
 * a failure popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIReward : MonoBehaviour
{
    public Text txtCoinReward;

    private void OnEnable()
    {
        txtCoinReward.text = GameSettings.COIN_REWARD.ToString();
        // Subscribed only while enabled, so only completions that arrive while this screen is
        // enabled reach the handler.
        UnityAdsManager.onWatchVideoCompleted += OnWatchVideoCompleted;
    }

    private void OnDisable()
    {
        UnityAdsManager.onWatchVideoCompleted -= OnWatchVideoCompleted;
    }
    public void BtnClose()
    {
       // Closing is blocked while a video plays.
       if(Singleton<UnityAdsManager>.Instance.IsShowing())
            return;
        Singleton<UIManager>.Instance.HideCurrent();
    }

    public void BtnYes()
    {
        if(Singleton<UnityAdsManager>.Instance.IsReady())
        {
            Singleton<UnityAdsManager>.Instance.ShowRewardedVideo(VideoLocation.Reward);
        }
        else
        {
            Singleton<UIManager>.Instance.ShowPopup("No Ads",
                                "Sorry. No video ads avaiable!",
                                "OK", 0);
        }
    }

    private void OnWatchVideoCompleted(bool value)
    {
        Debug.Log("OnWatchVideoCompleted " + value);
        // On false no coins are added.
        if(value)
        {
            Singleton<Profile>.Instance.AddCoins(GameSettings.COIN_REWARD);
            Singleton<UIManager>.Instance.ShowPopup("Congrats","You got " + GameSettings.COIN_REWARD + " coins!",
                                "OK", 0);
        }
        else
        {
            Singleton<UIManager>.Instance.ShowPopup("Fail","Sorry. Plz try again!",
                                "OK", 0);
        }
    }
}
