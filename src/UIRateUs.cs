/*
 * Handles the rate prompt's two buttons: yes marks the profile as rated, logs the choice and opens
 * the store page; no logs it and closes the screen.
 */
using UnityEngine;

public class UIRateUs : MonoBehaviour {

	public void BtnYes()
    {

        Singleton<Profile>.Instance.RateUs = true;
        Singleton<SoundManager>.Instance.PlaySfx(SoundType.Click);

        Singleton<FBAnalytics>.Instance.OnClickRateUs("YES");
        Application.OpenURL(AppConfigs.GetMarketUrl());
    }

    public void BtnNo()
    {
        Singleton<SoundManager>.Instance.PlaySfx(SoundType.UIWhoosh);
        Singleton<FBAnalytics>.Instance.OnClickRateUs("NO");
        Singleton<UIManager>.Instance.HideCurrent();
    }
}
