/*
 * Runs a ten-second revive countdown that the player can settle with 100 coins or a rewarded
 * video. When it runs out or is closed, the screen hides, the game resumes and
 * CallDelayGameOver(1f) is requested. The ad-completion event is subscribed only while the
 * component is enabled, and the countdown pauses while an ad shows.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRevive : MonoBehaviour
{
    public Text txtDigit;
    private float m_Timer;

    private int m_Number;
    private void OnEnable()
    {
        // Reset on every enable, so each showing restarts at ten.
        m_Timer = 10f;
        UnityAdsManager.onWatchVideoCompleted += OnWatchVideoCompleted;
    }

    private void OnDisable()
    {
        UnityAdsManager.onWatchVideoCompleted -= OnWatchVideoCompleted;
    }

    void Update()
    {
        if (Singleton<UnityAdsManager>.Instance.IsShowing())
            return;

        // Unscaled time keeps the countdown moving even if Time.timeScale is zero.
        m_Timer -= Time.unscaledDeltaTime;
        // Starting at 10, the floor shows 9 after the first frame, and the clamp holds 0 through
        // the last second and below.
        m_Number = Mathf.Clamp(Mathf.FloorToInt(m_Timer), 0, 9);
        txtDigit.text = m_Number.ToString();

        if(m_Timer < 0f)
        {
            BtnClose();
        }
    }

    public void ReviveByCoin()
    {
        if(Singleton<Profile>.Instance.Coins < 100)
        {
            Singleton<UIManager>.Instance.ShowPopup("Not enough coins!",
                                "Oh no! You don't have enough coins.",
                                "OK", 0);
        }
        else
        {
            Singleton<Profile>.Instance.AddCoins(-100);
            Singleton<GameManager>.Instance.Revive();
            Singleton<UIManager>.Instance.HideCurrent();
            Singleton<FBAnalytics>.Instance.OnRevive("ReviveByCoin");
        }
    }

    public void ReviveByAds()
    {
        // The revive itself happens in OnWatchVideoCompleted when the video reports true.
        if(Singleton<UnityAdsManager>.Instance.IsReady())
        {
            Singleton<FBAnalytics>.Instance.OnRevive("ReviveByAds");
            Singleton<UnityAdsManager>.Instance.ShowRewardedVideo(VideoLocation.Revive);
        }
        else
        {
            Singleton<UIManager>.Instance.ShowPopup("No Ads",
                                "Sorry. No video ads avaiable!",
                                "OK", 0);
        }
    }

    public void BtnClose()
    {
        // Ignored while an ad is showing, so a close cannot end the game under a running video.
        if(Singleton<UnityAdsManager>.Instance.IsShowing())
            return;
        
        Singleton<UIManager>.Instance.HideCurrent();
        Singleton<GameManager>.Instance.Resume();
        Singleton<GameManager>.Instance.CallDelayGameOver(1f);
    }
    private void OnWatchVideoCompleted(bool value)
    {
        Debug.Log("OnWatchVideoCompleted " + value);
        // true revives. false closes the screen, resumes and ends the game, the same as declining.
        if(value)
        {
            Singleton<GameManager>.Instance.Revive();
            Singleton<UIManager>.Instance.HideCurrent();
        }
        else
        {
            Singleton<UIManager>.Instance.HideCurrent();
            Singleton<GameManager>.Instance.Resume();
            Singleton<GameManager>.Instance.CallDelayGameOver(1f);
        }
    }
}
