/*
 * Shows a screen by popping its first child from zero to full scale and hides it by shrinking that
 * child back to zero, both in unscaled time so they run while the game is paused.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ScaleScreen : ScreenMgr.BaseScreen
{
    public override void OnAnimationIn()
    {
        var from = new Color(0, 0, 0, 0);
        var to = new Color(0, 0, 0, 150f/255f);
        LeanTween.value(this.gameObject, from, to, 0.2f).setEase(LeanTweenType.easeOutBack).setIgnoreTimeScale(true);
        this.transform.GetChild(0).localScale = new Vector3(0, 0, 0);
        // The scale tween, not the color tween, reports the end of each animation.
        LeanTween.scale(this.transform.GetChild(0).gameObject, Vector3.one, 0.3f).setEase(LeanTweenType.easeOutBack).setOnComplete(OnAnimationInEnd).setIgnoreTimeScale(true);
    }

    public override void OnAnimationOut()
    {
        var from = new Color(0, 0, 0, 150f / 255f);
        var to = new Color(0, 0, 0, 0);
        LeanTween.value(this.gameObject, from, to, 0.2f).setEase(LeanTweenType.easeOutBack).setIgnoreTimeScale(true);
        LeanTween.scale(this.transform.GetChild(0).gameObject, Vector3.zero, 0.2f).setEase(LeanTweenType.easeOutCubic).setOnComplete(OnAnimationOutEnd).setIgnoreTimeScale(true);
    }
}
