/*
 * Shows a message box: on show the message, title and button strings are copied into the linked
 * text fields, then the first child pops from zero to full scale over 0.5 s and shrinks back over
 * 0.3 s, in unscaled time.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ScreenMgr
{
    public class Popup : BaseScreen
    {
        [SerializeField] Text textMessage;
        [SerializeField] Text textTitle;
        [SerializeField] Text textButton;
        public string Message;
        public string Title;
        public string ButtonText;

        /// <summary>
        /// The texts are copied only when shown, and the text fields are optional.
        /// </summary>
        public override void OnShow()
        {
            if(textMessage != null)
            {
                textMessage.text = Message;
            }
            if(textTitle != null)
            {
                textTitle.text = Title;
            }
            if(textButton != null)
            {
                textButton.text = ButtonText;
            }
        }

        public override void OnAnimationIn()
        {
            // Zeroing first makes each show start from nothing rather than the scale left by the
            // last exit.
            this.transform.GetChild(0).localScale = new Vector3(0, 0, 0);
            LeanTween.scale(this.transform.GetChild(0).gameObject, Vector3.one,0.5f).setEase(LeanTweenType.easeOutBack).setOnComplete(OnAnimationInEnd).setIgnoreTimeScale(true);
        }
    
        public override void OnAnimationOut()
        {
            LeanTween.scale(this.transform.GetChild(0).gameObject, Vector3.zero, 0.3f).setEase(LeanTweenType.easeOutCubic).setOnComplete(OnAnimationOutEnd).setIgnoreTimeScale(true);
        }
    }
}
