using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace Tests.Plugins
{
    /// <summary>
    /// Points the native stand-ins at a data file and waits for their asynchronous completions.
    /// </summary>
    static class StandIn
    {
        [DllImport("libc", EntryPoint = "setenv")]
        static extern int SetEnv(string name, string value, int overwrite);

        public static string Sample { get { return Path.Combine(AppContext.BaseDirectory, "sample.txt"); } }

        /// <summary>
        /// The native side reads CONSOLE_DATA through getenv, which Environment.SetEnvironmentVariable does not reach.
        /// </summary>
        public static void UseData(string path)
        {
            SetEnv("CONSOLE_DATA", path, 1);
        }

        public static bool WaitFor(Func<bool> done)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!done())
            {
                if (watch.ElapsedMilliseconds > 5000)
                {
                    return false;
                }
                Thread.Sleep(5);
            }
            return true;
        }
    }
}
