// Stand-in for the Google Play Games plug-in: Activate makes it the Social platform; sign-in
// answers success; ReportProgress records the achievement on the service's side, which keeps
// it over new instances; ShowAchievementsUI prints those recorded. Nothing reaches a server.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration();
        }
    }
}

namespace GooglePlayGames
{
    using GooglePlayGames.BasicApi;

    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        public static PlayGamesPlatform Instance { get; private set; } = new PlayGamesPlatform();

        /// <summary>Achievement ids reported, with their progress, in order, as the service keeps them.</summary>
        public List<(string id, double progress)> Reported => _service;
        static readonly List<(string id, double progress)> _service = new List<(string, double)>();
        public bool Authenticated { get; private set; }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration) => Instance = new PlayGamesPlatform();

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser => this;

        public void Authenticate(Action<bool> callback)
        {
            Authenticated = true;
            Console.WriteLine("[PlayGames] signed in");
            callback(true);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Reported.Add((achievementID, progress));
            Console.WriteLine("[PlayGames] ReportProgress " + achievementID + " " + progress);
            callback(true);
        }

        public void ShowAchievementsUI()
        {
            Console.WriteLine("[PlayGames] Achievements: " + string.Join(", ", Reported.ConvertAll(r => r.id + " " + r.progress)));
        }
    }
}
