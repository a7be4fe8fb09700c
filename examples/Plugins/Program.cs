using System;
using System.Threading;

namespace Examples.Plugins
{
    /// <summary>
    /// Plays a game's part: creates one plugin's managers against the native stand-ins and the data
    /// file named by CONSOLE_DATA, runs its jobs and prints what comes back.
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            string plugin = args.Length > 0 ? args[0].ToLowerInvariant() : "";
            switch (plugin)
            {
                case "consoleutils": ConsoleUtilsExample.Run(); break;
                case "friends": FriendsExample.Run(); break;
                case "users": UsersExample.Run(); break;
                case "presence": PresenceExample.Run(); break;
                default:
                    Console.Error.WriteLine("usage: Plugins consoleutils|friends|users|presence");
                    return 2;
            }
            return 0;
        }

        /// <summary>
        /// Waits for an asynchronous completion, as a game's frame loop would poll for it.
        /// </summary>
        public static void WaitFor(Func<bool> done)
        {
            for (int i = 0; i < 500 && !done(); i++)
            {
                Thread.Sleep(10);
            }
        }
    }
}
