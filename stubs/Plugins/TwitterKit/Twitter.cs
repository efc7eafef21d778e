// Stands in for Twitter Kit for Unity (TwitterKit.Unity.Twitter): no Twitter here, so nobody is signed in and
// LogIn always fails (sign-in never succeeds).
using System;

namespace TwitterKit.Unity
{
    public static class Twitter
    {
        private static bool initialized;

        /// <summary>The signed-in session: none.</summary>
        public static TwitterSession Session
        {
            get { return null; }
        }

        public static void AwakeInit()
        {
        }

        public static void Init()
        {
            initialized = true;
        }

        public static void LogIn(Action<TwitterSession> successCallback, Action<ApiError> failureCallback)
        {
            failureCallback(new ApiError(initialized ? "sign-in is not available" : "not initialized"));
        }

        public static void LogOut()
        {
        }
    }
}
