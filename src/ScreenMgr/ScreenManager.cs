using System.Collections.Generic;
using UnityEngine;

namespace ScreenMgr
{
    /// <summary>
    /// Shows its child screens by name, each on top of the last, and hides them back down the
    /// stack. The cancel key hides the current screen.
    /// </summary>
    public class ScreenManager : MonoBehaviour
    {
        public const int POPUP_MORE_COINS = 1;

        public BaseScreen defaultScreen;

        private BaseScreen[] m_Screens;
        private List<BaseScreen> m_Stack = new List<BaseScreen>();
        private int m_PopupType;

        public BaseScreen CurrentScreen
        {
            get { return m_Stack.Count > 0 ? m_Stack[m_Stack.Count - 1] : null; }
        }

        protected virtual void Awake()
        {
            m_Screens = GetComponentsInChildren<BaseScreen>(true);
            foreach (var screen in m_Screens)
            {
                var cancelTrigger = screen.GetComponent<CancelTrigger>();
                if (cancelTrigger != null)
                {
                    cancelTrigger.SetCancelAction(eventData => HideCurrent());
                }
            }
        }

        protected virtual void Start()
        {
            if (defaultScreen != null)
            {
                m_Stack.Add(defaultScreen);
                defaultScreen.Show();
            }
        }

        public void ShowScreen(string screenName)
        {
            foreach (var screen in m_Screens)
            {
                if (screen.name == screenName)
                {
                    m_Stack.Remove(screen);
                    m_Stack.Add(screen);
                    screen.Show();
                    return;
                }
            }
            Debug.LogError("No screen named " + screenName);
        }

        /// <summary>
        /// Hides the top screen; the one below it is current again. The default screen stays.
        /// </summary>
        public void HideCurrent()
        {
            var current = CurrentScreen;
            if (current == null || current == defaultScreen)
            {
                return;
            }
            m_Stack.RemoveAt(m_Stack.Count - 1);
            current.Hide();
        }

        /// <summary>
        /// Shows the "Popup" screen; type POPUP_MORE_COINS opens the coin shop when it is closed.
        /// </summary>
        public void ShowPopup(string title, string message, string buttonText, int type)
        {
            m_PopupType = type;
            foreach (var screen in m_Screens)
            {
                var popup = screen as Popup;
                if (popup != null && popup.name == "Popup")
                {
                    popup.Title = title;
                    popup.Message = message;
                    popup.ButtonText = buttonText;
                }
            }
            ShowScreen("Popup");
        }

        /// <summary>
        /// The popup's button.
        /// </summary>
        public void BtnPopup()
        {
            HideCurrent();
            if (m_PopupType == POPUP_MORE_COINS)
            {
                ShowScreen("IAP");
            }
        }
    }
}
