/*
 * Scales the whole screen from zero to full over 0.5 s and back to zero over 0.3 s, in scaled
 * time, so a zero time scale halts it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ScreenMgr
{
    public class SimpleTweenScreen : BaseScreen
    {
        public override void OnAnimationIn()
        {
            LeanTween.scale(this.transform.gameObject, Vector3.one, 0.5f).setFrom(0).setEase(LeanTweenType.easeOutBack).setOnComplete(OnAnimationInEnd);
        }

        public override void OnAnimationOut()
        {
            LeanTween.scale(this.transform.gameObject, Vector3.zero,0.3f).setEase(LeanTweenType.easeOutCubic).setOnComplete(OnAnimationOutEnd);
        }
    }
}
