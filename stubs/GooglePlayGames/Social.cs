// Stand-in for UnityEngine.Social (Unity engine) with Google Play Games active: a plain local player whose achievements and scores are kept in memory.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        private class LocalUser : ILocalUser
        {
            public bool authenticated { get; private set; }

            public void Authenticate(Action<bool> callback)
            {
                // Sign-in always succeeds at once here; the real service can fail and answers
                // later.
                authenticated = true;
                callback(true);
            }
        }

        private class Achievement : IAchievement
        {
            public string id { get; set; }
            public double percentCompleted { get; set; }
            public bool completed { get { return percentCompleted >= 100; } }
        }

        private class Score : IScore
        {
            public string leaderboardID { get; set; }
            public long value { get; set; }
        }

        private static readonly Dictionary<string, Achievement> achievements = new Dictionary<string, Achievement>();
        private static readonly List<Score> scores = new List<Score>();

        public static ILocalUser localUser { get; } = new LocalUser();

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Achievement achievement;
            if (!achievements.TryGetValue(achievementID, out achievement))
                achievements[achievementID] = achievement = new Achievement { id = achievementID };
            achievement.percentCompleted = Math.Max(achievement.percentCompleted, progress);
            callback(true);
        }

        public static void LoadAchievements(Action<IAchievement[]> callback)
        {
            callback(new List<IAchievement>(achievements.Values).ToArray());
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            // Every report is kept as its own entry; a real leaderboard keeps each player's best
            // score.
            scores.Add(new Score { leaderboardID = board, value = score });
            callback(true);
        }

        public static void LoadScores(string leaderboardID, Action<IScore[]> callback)
        {
            callback(scores.FindAll(s => s.leaderboardID == leaderboardID).ToArray());
        }

        public static void ShowAchievementsUI()
        {
            Debug.Log("Social: achievements UI (" + achievements.Count + " achievements)");
        }

        public static void ShowLeaderboardUI()
        {
            Debug.Log("Social: leaderboard UI (" + scores.Count + " scores)");
        }
    }
}
