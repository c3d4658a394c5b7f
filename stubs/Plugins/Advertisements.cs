// Stand-in for the Unity Ads plug-in (UnityAdsManager), a plain ad service: ads are ready once it
// is initialized, and a shown video plays to its end at once and reports Finished.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        static bool s_Initialized;

        /// <summary>A video ends as soon as it is shown, so none is ever on screen between frames.</summary>
        public static bool isShowing { get { return false; } }

        public static void Initialize(string gameId)
        {
            Debug.Log("Ads initialized for " + gameId);
            s_Initialized = true;
        }

        public static bool IsReady()
        {
            return s_Initialized && !isShowing;
        }

        public static bool IsReady(string placementId)
        {
            return IsReady();
        }

        public static void Show()
        {
            Show(null, null);
        }

        public static void Show(string placementId, ShowOptions options)
        {
            if (!IsReady())
            {
                options?.resultCallback?.Invoke(ShowResult.Failed);
                return;
            }
            Debug.Log("Ad shown: " + (placementId ?? "video"));
            options?.resultCallback?.Invoke(ShowResult.Finished);
        }
    }
}
