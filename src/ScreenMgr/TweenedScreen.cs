/*
 * Shows the screen by making its canvas group opaque and popping each descendant in with a random
 * duration and delay; hides it by fading the alpha to zero over 0.5 s.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ScreenMgr
{
    public class TweenedScreen : BaseScreen
    {
        public override void OnAnimationIn()
        {
            canvasGroup.alpha = 1;

            var rectTransforms = GetComponentsInChildren<RectTransform>();
            foreach(var obj in rectTransforms)
            {
                if (obj.transform == this.transform)
                    continue;

                obj.localScale = new Vector3(0, 0, 0);
                LeanTween.scale(obj.gameObject, Vector3.one, Random.Range(0.2f, 0.7f)).setDelay(Random.Range(0f, 0.6f)).setEase(LeanTweenType.easeOutBack);
            }

            // Fixed timing: the end callback fires at 0.5 s though children may take up to 1.3 s.
            LeanTween.delayedCall(0.5f, OnAnimationInEnd);
        }

        public override void OnAnimationOut()
        {
            LeanTween.value(this.gameObject, x => canvasGroup.alpha = x, 1, 0, 0.5f).setEase(LeanTweenType.easeOutCubic).setOnComplete(OnAnimationOutEnd);
        }
    }
}
