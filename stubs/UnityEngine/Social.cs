// Stand-in for Unity's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms): a local player signs in;
// achievements and leaderboard scores are kept in memory for the run.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        string userName { get; }
        string id { get; }
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
    }

    public interface IAchievement
    {
        string id { get; }
        double percentCompleted { get; }
    }

    public interface IScore
    {
        long value { get; }
        string userID { get; }
        int rank { get; }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        sealed class LocalUser : ILocalUser
        {
            public string userName => "local-player";
            public string id => "local-player-id";
            public bool authenticated { get; set; }

            /// <summary>Signs in at once.</summary>
            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                callback?.Invoke(true);
            }
        }

        sealed class Achievement : IAchievement
        {
            public string id { get; set; }
            public double percentCompleted { get; set; }
        }

        sealed class Score : IScore
        {
            public long value { get; set; }
            public string userID { get; set; }
            public int rank { get; set; }
        }

        /// <summary>The stand-in's achievement ids: "achievement_0" .. "achievement_14", one per 20-stage block.</summary>
        internal const int AchievementCount = 15;

        static LocalUser s_user = new LocalUser();
        static readonly Dictionary<string, double> s_progress = new Dictionary<string, double>();
        static readonly Dictionary<string, long> s_scores = new Dictionary<string, long>();

        internal static void ResetState()
        {
            s_user = new LocalUser();
            s_progress.Clear();
            s_scores.Clear();
        }

        public static ILocalUser localUser => s_user;

        /// <summary>Every achievement of the stand-in with its progress; none when signed out.</summary>
        public static void LoadAchievements(Action<IAchievement[]> callback)
        {
            var list = new List<IAchievement>();
            if (s_user.authenticated)
                for (int i = 0; i < AchievementCount; i++)
                {
                    var id = "achievement_" + i;
                    list.Add(new Achievement { id = id, percentCompleted = s_progress.TryGetValue(id, out var p) ? p : 0.0 });
                }
            callback?.Invoke(list.ToArray());
        }

        /// <summary>Keeps the highest progress of a known achievement; fails when signed out or for an unknown id.</summary>
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            bool ok = s_user.authenticated && achievementID != null && achievementID.StartsWith("achievement_", StringComparison.Ordinal)
                && int.TryParse(achievementID.Substring(12), out int n) && n >= 0 && n < AchievementCount;
            if (ok) s_progress[achievementID] = Math.Max(progress, s_progress.TryGetValue(achievementID, out var p) ? p : 0.0);
            callback?.Invoke(ok);
        }

        /// <summary>Keeps this user's best score on that board; fails when signed out.</summary>
        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            bool ok = s_user.authenticated && board != null;
            if (ok && (!s_scores.TryGetValue(board, out var best) || score > best)) s_scores[board] = score;
            callback?.Invoke(ok);
        }

        /// <summary>The board's scores: only this user's (rank 1), if reported.</summary>
        public static void LoadScores(string leaderboardID, Action<IScore[]> callback)
        {
            var list = new List<IScore>();
            if (s_user.authenticated && leaderboardID != null && s_scores.TryGetValue(leaderboardID, out var v))
                list.Add(new Score { value = v, userID = s_user.id, rank = 1 });
            callback?.Invoke(list.ToArray());
        }

        public static void ShowAchievementsUI() => Engine.socialUI.Add("achievements");
    }
}
