// Stand-in for the Unity engine (UnityEngine, UnityEngine.SocialPlatforms): Social, reporting through Social.Active.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ISocialPlatform
    {
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
    }
}

namespace UnityEngine
{
    public static class Social
    {
        public static ISocialPlatform Active { get; set; } = new Local();
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) =>
            Active.ReportProgress(achievementID, progress, callback);
        /// <summary>
        /// Unity's public Social class has no Reset. This one puts back the built-in platform.
        /// </summary>
        internal static void Reset() => Active = new Local();

        // No signed-in user: every report fails.
        class Local : ISocialPlatform
        {
            public void ReportProgress(string achievementID, double progress, Action<bool> callback) => callback?.Invoke(false);
        }
    }
}
