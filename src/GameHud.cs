using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The match HUD: score, coins, stage progress, and the boss and stage clear texts that fade in and
/// out on real time, since the game is frozen or slowed while they show.
/// </summary>
public class GameHud : MonoBehaviour
{
    public Text txtScore;
    public Text txtCoin;
    public Image imgStageProgress;
    public Text txtBossIntro;
    public Text txtStageClear;

    public void Initialize()
    {
        SetScore(0);
        SetCoin(0);
        SetStageProgress(0);
        txtBossIntro.gameObject.SetActive(false);
        txtStageClear.gameObject.SetActive(false);
    }

    public void SetScore(int score)
    {
        txtScore.text = score.ToString();
    }

    public void SetCoin(int coins)
    {
        txtCoin.text = coins.ToString();
    }

    public void SetStageProgress(float progress)
    {
        imgStageProgress.fillAmount = progress;
    }

    public void ShowBossIntroText(float fadeTime)
    {
        FadeIn(txtBossIntro, fadeTime);
    }

    public void HideBossIntroText(float fadeTime)
    {
        FadeOut(txtBossIntro, fadeTime);
    }

    public void ShowStageClearText(float fadeTime)
    {
        FadeIn(txtStageClear, fadeTime);
    }

    public void HideStageClearText(float fadeTime)
    {
        FadeOut(txtStageClear, fadeTime);
    }

    private void FadeIn(Text text, float fadeTime)
    {
        text.SetAlpha(0);
        text.gameObject.SetActive(true);
        LeanTween.value(text.gameObject, a => text.SetAlpha(a), 0, 1, fadeTime).setIgnoreTimeScale(true);
    }

    private void FadeOut(Text text, float fadeTime)
    {
        LeanTween.value(text.gameObject, a => text.SetAlpha(a), 1, 0, fadeTime).setIgnoreTimeScale(true).setOnComplete(() => text.gameObject.SetActive(false));
    }
}
