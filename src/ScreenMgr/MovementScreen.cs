/*
 * Slides the first child in from 800 units above its anchor to the anchor, and back up to 800 to
 * hide it, over 0.3 s in unscaled time.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace ScreenMgr
{
    public class MovementScreen : BaseScreen
    {
        public override void OnAnimationIn()
        {
            var rectTransform = this.transform.GetChild(0).GetComponent<RectTransform>();
            // Reset first so each show starts from the same off-screen position.
            rectTransform.anchoredPosition = new Vector2(0, 800);
            LeanTween.moveY(rectTransform, 0, 0.3f).setEase(LeanTweenType.easeOutCirc).setIgnoreTimeScale(true).setOnComplete(OnAnimationInEnd);
        }

        public override void OnAnimationOut()
        {
            var rectTransform = this.transform.GetChild(0).GetComponent<RectTransform>();
            LeanTween.moveY(rectTransform,800, 0.3f).setEase(LeanTweenType.easeOutCubic).setIgnoreTimeScale(true).setOnComplete(OnAnimationOutEnd);
        }
    }
}
