// Stand-in for Unity's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms): calls go to the
// platform installed as Social.Active; with none installed, authentication answers false.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    /// <summary>
    /// Imitates the Social API by forwarding each call to the platform set in Active; with none
    /// set, authentication and score reports answer false.
    /// </summary>
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
        void ShowLeaderboardUI();
    }
}

namespace UnityEngine
{
    public static class Social
    {
        sealed class NoUser : ILocalUser
        {
            public void Authenticate(Action<bool> callback) => callback(false);
            public bool authenticated => false;
        }

        public static ISocialPlatform Active { get; set; }
        public static ILocalUser localUser => Active?.localUser ?? new NoUser();
        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (Active == null) callback(false); else Active.ReportScore(score, board, callback);
        }
        public static void ShowLeaderboardUI() => Active?.ShowLeaderboardUI();
    }
}
