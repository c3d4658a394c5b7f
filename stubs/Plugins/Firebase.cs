// Stand-in for the Firebase Analytics plug-in (FBAnalytics), a plain analytics service: its
// dependencies are always available, and each event is written to the log, with its parameter,
// while collection is enabled.
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase
{
    public enum DependencyStatus
    {
        Available,
        UnavailableOther
    }

    public static class FirebaseApp
    {
        public static DependencyStatus CheckDependencies()
        {
            // Always Available in this stub, with nothing checked; the real check can report that
            // Google Play services on Android are missing or out of date.
            return DependencyStatus.Available;
        }

        public static Task<DependencyStatus> FixDependenciesAsync()
        {
            return Task.FromResult(DependencyStatus.Available);
        }
    }
}

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public const string UserPropertySignUpMethod = "sign_up_method";

        /// <summary>
        /// Starts false, so nothing is written until collection is switched on, whereas Firebase
        /// Analytics collects by default.
        /// </summary>
        static bool s_Enabled;

        public static void SetAnalyticsCollectionEnabled(bool enabled)
        {
            s_Enabled = enabled;
        }

        public static void SetUserProperty(string name, string property)
        {
            Write("user property " + name + " = " + property);
        }

        public static void SetUserId(string userId)
        {
            Write("user id " + userId);
        }

        public static void LogEvent(string name)
        {
            Write("event " + name);
        }

        public static void LogEvent(string name, string parameterName, string parameterValue)
        {
            Write("event " + name + " " + parameterName + "=" + parameterValue);
        }

        public static void LogEvent(string name, string parameterName, long parameterValue)
        {
            Write("event " + name + " " + parameterName + "=" + parameterValue);
        }

        static void Write(string line)
        {
            if (s_Enabled)
                Debug.Log("Analytics: " + line);
        }
    }
}
