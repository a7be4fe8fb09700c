// Stands in for Steam Cloud (Steamworks.NET's SteamRemoteStorage): each cloud file is a file in the stand-in's folder.
using System;
using System.IO;

namespace Steamworks
{
    public static class SteamRemoteStorage
    {
        public static bool IsCloudEnabledForAccount()
        {
            return true;
        }

        public static bool FileExists(string pchFile)
        {
            return File.Exists(Path.Combine(SteamAPI.Folder, pchFile));
        }

        /// <summary>
        /// Reads at most cubDataToRead bytes into pvData and returns how many were read; 0 for a
        /// missing file.
        /// </summary>
        public static int FileRead(string pchFile, byte[] pvData, int cubDataToRead)
        {
            string path = Path.Combine(SteamAPI.Folder, pchFile);
            if (!File.Exists(path))
                return 0;
            byte[] data = File.ReadAllBytes(path);
            int count = Math.Min(data.Length, cubDataToRead);
            Array.Copy(data, pvData, count);
            return count;
        }

        public static bool FileWrite(string pchFile, byte[] pvData, int cubData)
        {
            using (FileStream stream = File.Create(Path.Combine(SteamAPI.Folder, pchFile)))
                stream.Write(pvData, 0, cubData);
            return true;
        }
    }
}
