// Stands in for the Steam client behind Steamworks.NET's SteamAPI, SteamUtils and SteamFriends; its data lives in the folder named by STEAM_STANDIN_DIR.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Steamworks
{
    public static class SteamAPI
    {
        private static ulong s_LastCall;
        private static readonly Dictionary<ulong, object> s_Answers = new Dictionary<ulong, object>();
        private static readonly Dictionary<ulong, CallResult> s_Waiting = new Dictionary<ulong, CallResult>();

        /// <summary>
        /// The stand-in client is always running.
        /// </summary>
        public static bool Init()
        {
            return true;
        }

        public static void Shutdown()
        {
            s_Answers.Clear();
            s_Waiting.Clear();
        }

        /// <summary>
        /// Hands every answered call to the CallResult waiting for it.
        /// </summary>
        public static void RunCallbacks()
        {
            foreach (ulong call in new List<ulong>(s_Waiting.Keys))
            {
                object answer;
                if (s_Answers.TryGetValue(call, out answer))
                {
                    CallResult result = s_Waiting[call];
                    s_Waiting.Remove(call);
                    s_Answers.Remove(call);
                    result.Deliver(answer, false);
                }
            }
        }

        /// <summary>
        /// Starts a call whose answer is already known; a null answer is never delivered.
        /// </summary>
        internal static SteamAPICall_t Post(object answer)
        {
            s_LastCall++;
            if (answer != null)
                s_Answers[s_LastCall] = answer;
            return new SteamAPICall_t(s_LastCall);
        }

        internal static void Await(SteamAPICall_t call, CallResult result)
        {
            s_Waiting[call.m_SteamAPICall] = result;
        }

        /// <summary>
        /// Folder holding the cloud files, achievements and leaderboards: STEAM_STANDIN_DIR, or
        /// Steam under the game's persistent data folder.
        /// </summary>
        internal static string Folder
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("STEAM_STANDIN_DIR");
                if (string.IsNullOrEmpty(dir))
                    dir = Path.Combine(Application.persistentDataPath, "Steam");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }
    }

    public static class SteamUtils
    {
        /// <summary>
        /// The app id from steam_appid.txt next to the game, as the client reads it for a
        /// development build; 0 without that file.
        /// </summary>
        public static AppId_t GetAppID()
        {
            string file = Path.Combine(AppContext.BaseDirectory, "steam_appid.txt");
            uint id = 0;
            if (File.Exists(file))
                uint.TryParse(File.ReadAllText(file).Trim(), out id);
            return new AppId_t(id);
        }
    }

    public static class SteamFriends
    {
        /// <summary>
        /// The signed-in user's name: STEAM_PERSONA, or the system user name.
        /// </summary>
        public static string GetPersonaName()
        {
            string name = Environment.GetEnvironmentVariable("STEAM_PERSONA");
            return string.IsNullOrEmpty(name) ? Environment.UserName : name;
        }
    }
}
