using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The Game scene's UI: its screens, the HUD, the hold buttons and the weapon power bar.
/// </summary>
public class UIManager : ScreenMgr.ScreenManager
{
    public GameHud gamehud;
    public HoldButton btnShoot;
    public HoldButton btnLeft;
    public HoldButton btnRight;
    public Image imgPowerBar;

    public void SetPowerBar(float percent)
    {
        imgPowerBar.fillAmount = percent;
    }

    /// <summary>
    /// Shows or hides the HUD with the controls.
    /// </summary>
    public void SetGameHud(bool show)
    {
        gamehud.gameObject.SetActive(show);
        btnShoot.gameObject.SetActive(show);
        btnLeft.gameObject.SetActive(show);
        btnRight.gameObject.SetActive(show);
    }
}
