/*
 * Pops each direct child in from zero to its own saved scale in unscaled time; the exit ends at
 * once.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ScaleObjectScreen : ScreenMgr.BaseScreen
{
    public override void OnAnimationIn()
    {
        for (int i = 0; i < this.transform.childCount; i++)
        {
            var scale = this.transform.GetChild(i).localScale;
            this.transform.GetChild(i).localScale = new Vector3(0, 0, 0);
            // OnAnimationInEnd runs once per child, and not at all without children.
            LeanTween.scale(this.transform.GetChild(i).gameObject,scale, 0.3f).setEase(LeanTweenType.easeOutBack).setOnComplete(OnAnimationInEnd).setIgnoreTimeScale(true);
        }
    }

    public override void OnAnimationOut()
    {
        OnAnimationOutEnd();
    }
}
