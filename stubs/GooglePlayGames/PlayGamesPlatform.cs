// Stand-in for the Play Games plugin's platform and the games service behind it: it signs in a local
// player when asked, keeps the achievements and each leaderboard's best score reported to it, prints
// a line for each report, and its achievement and leaderboard screens print what it holds.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        public static PlayGamesPlatform Instance = new PlayGamesPlatform();

        public List<string> achievements = new List<string>();
        public Dictionary<string, long> bestScores = new Dictionary<string, long>();

        public bool authenticated { get; private set; }
        public ILocalUser localUser => this;

        /// <summary>Makes this platform the one that Social calls reach.</summary>
        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public bool IsAuthenticated() => authenticated;

        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            Console.WriteLine("[Play Games] signed in");
            callback(true);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (progress >= 100 && !achievements.Contains(achievementID)) achievements.Add(achievementID);
            Console.WriteLine("[Play Games] achievement " + achievementID + " " + progress + "%");
            callback(true);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!bestScores.TryGetValue(board, out var best) || score > best) bestScores[board] = score;
            Console.WriteLine("[Play Games] score " + score + " on " + board);
            callback(true);
        }

        public void ShowAchievementsUI()
        {
            Console.WriteLine("[Play Games] achievements: " + (achievements.Count == 0 ? "none" : string.Join(", ", achievements)));
        }

        public void ShowLeaderboardUI()
        {
            Console.WriteLine("[Play Games] leaderboards: " + (bestScores.Count == 0 ? "none" : string.Join(", ", bestScores.Select(s => s.Key + " best " + s.Value))));
        }
    }
}
