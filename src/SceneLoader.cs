/*
 * Drives a loading overlay by tweening a full-screen image's alpha and loading scenes
 * asynchronously while filling a progress bar. The fade tweens run on unscaled time. The overlay's
 * GameObject is switched on before any fade or load and switched off only when a fade-out
 * completes. LoadScene waits two seconds, loads the scene, invokes its callback and then fades
 * out.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SceneLoader : MonoBehaviour
{
    private const float FADE_DURATION = 0.3f;

    public Image fillBar;
    public RawImage fadeImage;

    private AsyncOperation m_Async = null;

    // Use this for initialization
    public void Start()
    {
        fillBar.fillAmount = 0;
    }

    void FadeIn(Action onCompleted = null, float time = FADE_DURATION)
    {
        gameObject.SetActive(true);
        if (fadeImage != null)
        {
            // Ignoring time scale keeps the fade running even when Time.timeScale is zero; with no
            // fadeImage, no tween starts and onCompleted is never called.
            LeanTween.value(fadeImage.gameObject, SetFadeAlpha, 0, 1, time).setIgnoreTimeScale(true).setOnComplete(() =>
            {
                if (onCompleted != null)
                    onCompleted();
            });
        }
    }

    void FadeOut(Action onCompleted = null)
    {
        if (fadeImage != null)
        {
            LeanTween.value(fadeImage.gameObject, SetFadeAlpha, 1, 0, FADE_DURATION).setIgnoreTimeScale(true).setOnComplete(() =>
            {
                if (onCompleted != null)
                    onCompleted();
                // The callback runs before deactivation, so it still sees the overlay active.
                gameObject.SetActive(false);
            });
        }
    }

    void SetFadeAlpha(float alpha)
    {
        Color color = fadeImage.color;
        color.a = alpha;
        fadeImage.color = color;
    }

    public void PopupFade(Action onCompleted)
    {
        gameObject.SetActive(true);
        // Chains a full fade-in into a fade-out, so onCompleted fires once the image is back to
        // transparent.
        FadeIn(() =>
        {
            FadeOut(onCompleted);
        }, FADE_DURATION);
    }

    public void ShowLoading(Action onCompleted = null, float time = FADE_DURATION)
    {
        FadeIn(onCompleted, time);
    }

    public void HideLoading(Action onCompleted = null)
    {
        FadeOut(onCompleted);
    }


    IEnumerator loadLevel(string sceneName, Action onCompleted = null)
    {
        yield return new WaitForSeconds(2f);
        m_Async = SceneManager.LoadSceneAsync(sceneName);
        while (!m_Async.isDone)
        {
            // Unity reports load progress up to 0.9 before scene activation, so dividing by 0.9
            // stretches that to a full bar: 0.45 becomes 0.5.
            float progress = Mathf.Clamp01(m_Async.progress / 0.9f);
            fillBar.fillAmount = progress;
            if (Mathf.Approximately(m_Async.progress, 0.9f))
            {
            }
            yield return null;
        }
        if (onCompleted != null)
            onCompleted();
        
        FadeOut(null);
        yield return 0;
    }

    public void LoadScene(string sceneName, Action onCompleted = null)
    {
        gameObject.SetActive(true);
        // Activation must come first because Unity cannot start a coroutine on an inactive
        // GameObject.
        StartCoroutine(loadLevel(sceneName, onCompleted));
    }
    
}
