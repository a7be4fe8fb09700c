// Stands in for Steam's stats servers (Steamworks.NET's SteamUserStats): achievements and leaderboards kept in files in the stand-in's folder.
using System.Collections.Generic;
using System.IO;

namespace Steamworks
{
    /// <summary>
    /// achievements.txt lists the stored achievements, one name a line. leaderboards.txt lists the
    /// boards in the order they were first looked up (a board's handle is its line number), each
    /// with this user's score once one was uploaded: "LEADERBOARD_1 5230". The game's boards hold
    /// times, so a lower score ranks better.
    /// </summary>
    public static class SteamUserStats
    {
        private static readonly HashSet<string> s_Unstored = new HashSet<string>();

        public static bool SetAchievement(string pchName)
        {
            s_Unstored.Add(pchName);
            return true;
        }

        /// <summary>
        /// Sends the achievements set since the last store.
        /// </summary>
        public static bool StoreStats()
        {
            List<string> stored = ReadLines("achievements.txt");
            foreach (string name in s_Unstored)
                if (!stored.Contains(name))
                    stored.Add(name);
            s_Unstored.Clear();
            WriteLines("achievements.txt", stored);
            return true;
        }

        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            pbAchieved = s_Unstored.Contains(pchName) || ReadLines("achievements.txt").Contains(pchName);
            return true;
        }

        /// <summary>
        /// Answers on the next SteamAPI.RunCallbacks with the board's handle.
        /// </summary>
        public static SteamAPICall_t FindLeaderboard(string pchLeaderboardName)
        {
            List<string> boards = ReadLines("leaderboards.txt");
            int index = boards.FindIndex(line => line.Split(' ')[0] == pchLeaderboardName);
            if (index < 0)
            {
                boards.Add(pchLeaderboardName);
                WriteLines("leaderboards.txt", boards);
                index = boards.Count - 1;
            }
            LeaderboardFindResult_t result = new LeaderboardFindResult_t();
            result.m_hSteamLeaderboard = new SteamLeaderboard_t((ulong)(index + 1));
            result.m_bLeaderboardFound = 1;
            return SteamAPI.Post(result);
        }

        /// <summary>
        /// KeepBest keeps the lower of the old and new score; ForceUpdate replaces it. A handle that
        /// names no board is refused with the invalid call handle.
        /// </summary>
        public static SteamAPICall_t UploadLeaderboardScore(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardUploadScoreMethod eLeaderboardUploadScoreMethod, int nScore, int[] pScoreDetails, int cScoreDetailsCount)
        {
            List<string> boards = ReadLines("leaderboards.txt");
            int index = (int)hSteamLeaderboard.m_SteamLeaderboard - 1;
            if (index < 0 || index >= boards.Count)
                return new SteamAPICall_t(0);
            string[] line = boards[index].Split(' ');
            bool keepOld = line.Length > 1 && eLeaderboardUploadScoreMethod == ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest && int.Parse(line[1]) <= nScore;
            if (!keepOld)
            {
                boards[index] = line[0] + " " + nScore;
                WriteLines("leaderboards.txt", boards);
            }
            return SteamAPI.Post(null);
        }

        private static List<string> ReadLines(string file)
        {
            string path = Path.Combine(SteamAPI.Folder, file);
            List<string> lines = new List<string>();
            if (File.Exists(path))
                foreach (string line in File.ReadAllLines(path))
                    if (line.Trim().Length > 0)
                        lines.Add(line.Trim());
            return lines;
        }

        private static void WriteLines(string file, List<string> lines)
        {
            File.WriteAllLines(Path.Combine(SteamAPI.Folder, file), lines);
        }
    }
}
