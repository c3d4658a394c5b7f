using UnityEngine;

namespace ScreenMgr
{
    /// <summary>
    /// A screen the ScreenManager shows and hides. Showing activates it, then OnShow and
    /// OnAnimationIn run; hiding runs OnAnimationOut, whose end deactivates it.
    /// </summary>
    [RequireComponent(typeof(CanvasGroup))]
    public class BaseScreen : MonoBehaviour
    {
        public CanvasGroup canvasGroup
        {
            get { return GetComponent<CanvasGroup>(); }
        }

        public void Show()
        {
            gameObject.SetActive(true);
            OnShow();
            OnAnimationIn();
        }

        public void Hide()
        {
            OnAnimationOut();
        }

        public virtual void OnShow()
        {
        }

        /// <summary>
        /// Without an animation the screen is in at once.
        /// </summary>
        public virtual void OnAnimationIn()
        {
            OnAnimationInEnd();
        }

        public virtual void OnAnimationOut()
        {
            OnAnimationOutEnd();
        }

        public virtual void OnAnimationInEnd()
        {
        }

        public virtual void OnAnimationOutEnd()
        {
            gameObject.SetActive(false);
        }
    }
}
