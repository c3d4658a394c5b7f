/*
 * Opens the mail client with a prefilled mailto link built from the inspector's address, subject
 * and body, after a click sound.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Email : MonoBehaviour
{
    public string email = "feedback@studio.example";
    public string subject = "[FunnySoccer] Feedback";
    public string body = "Request some features: \n";

    public void SendEmail()
    {
        Singleton<SoundManager>.Instance.PlaySfx(SoundType.Click, false);
        string escapedSubject = MyEscapeURL(subject);
        string escapedBody = MyEscapeURL(body);
        Application.OpenURL("mailto:" + email + "?subject=" + escapedSubject + "&body=" + escapedBody);
    }
    string MyEscapeURL(string url)
    {
        return WWW.EscapeURL(url).Replace("+", "%20");
    }
}
