// Stand-in for the Google Play Games plug-in (GooglePlayGames, GooglePlayGames.BasicApi): Activate
// installs the platform as Social.Active; its local player signs in, ReportScore keeps the best score
// for each leaderboard id, and the leaderboard "UI" is a log line of the stored scores.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder { public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration(); }
    }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
    /// <summary>Only the namespace is used.</summary>
    public interface ISavedGameClient { }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        static PlayGamesClientConfiguration configuration;
        readonly Dictionary<string, long> best = new Dictionary<string, long>();
        bool signedIn;

        public static PlayGamesPlatform Instance { get; internal set; }
        public static void InitializeInstance(PlayGamesClientConfiguration config) => configuration = config;
        public static PlayGamesPlatform Activate() => (PlayGamesPlatform)(Social.Active = Instance ??= new PlayGamesPlatform());

        public ILocalUser localUser => this;
        public bool authenticated => signedIn;
        public void Authenticate(Action<bool> callback) { signedIn = true; callback(true); }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!best.TryGetValue(board, out long old) || score > old) best[board] = score;
            callback(true);
        }

        public void ShowLeaderboardUI() =>
            Debug.Log("Leaderboard: " + string.Join(", ", best.Select(entry => entry.Key + " " + entry.Value)));
    }
}
