using System;
using System.Runtime.InteropServices;

namespace UnityPlugin
{
    /// <summary>
    /// Marshalling and logging helpers shared by the plugins.
    /// </summary>
    public static class Utils
    {
        public static string FormatException(Exception ex)
        {
            return ex.GetType().FullName + ": " + ex.Message + "\n" + ex.StackTrace;
        }

        /// <summary>
        /// Reads a native UTF-16 string on every call; a zero pointer gives null.
        /// </summary>
        public static string MarshalString(Func<IntPtr> getter)
        {
            return Marshal.PtrToStringUni(getter());
        }

        /// <summary>
        /// Reads a native UTF-16 string once and serves the cached copy afterwards.
        /// </summary>
        public static string MarshalCachedString(ref string cache, Func<IntPtr> getter)
        {
            if (cache == null)
            {
                cache = MarshalString(getter);
            }
            return cache;
        }

        public static Uri MarshalUri(Func<IntPtr> getter)
        {
            string s = MarshalString(getter);
            return s == null ? null : new Uri(s);
        }

        /// <summary>
        /// Converts a native FILETIME tick count once; default(DateTime) marks a value not read yet.
        /// </summary>
        public static DateTime MarshalCachedDateTime(ref DateTime cache, Func<ulong> getter)
        {
            if (cache == default(DateTime))
            {
                cache = DateTime.FromFileTimeUtc((long)getter());
            }
            return cache;
        }
    }
}
