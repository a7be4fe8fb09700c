using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using UnityAOT;
using Users;
using XboxOne;

namespace Examples.Plugins
{
    /// <summary>
    /// The console's users: the list and its profiles, a sign-in request, controller pairing,
    /// audio-device and sign-out events, pictures and the live context's trace level.
    /// </summary>
    static class UsersExample
    {
        // Exports of the stand-in (not the platform's) that make the platform raise its events.
        [DllImport("Users")]
        static extern void StandIn_PairController([MarshalAs(UnmanagedType.LPWStr)] string type, ulong controllerId, int userId);
        [DllImport("Users")]
        static extern void StandIn_AudioDevice(int kind, int userId);
        [DllImport("Users")]
        static extern void StandIn_SignOut(int id);

        /// <summary>
        /// A null pairedControllerIds prints as "?", so unknown pairing is told apart from an empty
        /// list.
        /// </summary>
        static void Print(User user)
        {
            Console.WriteLine("  #{0} id={1} {2} xuid={3} signedIn={4} live={5} sponsoredGuest={6} age={7} score={8} controllers=[{9}]",
                user.Index, user.Id, user.OnlineID, user.UID, user.IsSignedIn, user.IsSignedInLiveUser, user.IsSponsoredGuest,
                user.AgeGroup, user.GamerScore, user.pairedControllerIds == null ? "?" : string.Join(",", user.pairedControllerIds));
        }

        public static void Run()
        {
            UsersManager.Create();
            // First throws when no user is signed in, so the run needs at least one; this user
            // gets the audio-device event and the trace level.
            User me = UsersManager.Users.First(u => u.IsSignedIn);
            Console.WriteLine("users (app current: {0}):", UsersManager.GetAppCurrentUser().OnlineID);
            UsersManager.Users.ForEach(Print);

            var events = new List<string>();
            UsersManager.OnUsersChanged += (id, added) => events.Add("users changed: " + id + (added ? " added" : " removed"));
            UsersManager.OnUserSignIn += id => events.Add("signed in: " + id);
            UsersManager.OnUserSignOut += id => events.Add("signed out: " + id);
            UsersManager.OnControllerPairingChanged += (type, id, previous, user) =>
                events.Add("controller " + type + " " + id + ": " + (previous == null ? "-" : previous.OnlineID) + " -> " + (user == null ? "-" : user.OnlineID));
            UsersManager.OnAudioDeviceAdded += args => events.Add("audio device added for " + args.User.OnlineID);

            bool signInDone = false;
            // Subscribing before RequestSignIn means a quick completion is not missed; the flag
            // lets WaitFor stop early.
            UsersManager.OnSignInComplete += (result, id) => { events.Add("sign-in complete: result " + result + ", user " + id); signInDone = true; };
            UsersManager.RequestSignIn(AccountPickerOptions.None);
            Program.WaitFor(() => signInDone);

            // Pairing and sign-out go to another user, when there is one.
            User other = UsersManager.Users.FirstOrDefault(u => u != me);
            int expected = events.Count + (other == null ? 1 : 3);
            if (other == null)
                Console.WriteLine("no other user to pair a controller with or sign out");
            else
                StandIn_PairController("Gamepad", 1001, other.Id);
            StandIn_AudioDevice(0, me.Id);
            if (other != null)
                StandIn_SignOut(other.Id);
            // WaitFor gives up after 500 polls of 10 ms, about 5 seconds, so the list is printed
            // even if fewer events arrived.
            Program.WaitFor(() => events.Count >= expected);
            events.ForEach(e => Console.WriteLine(e));

            Console.WriteLine("users now:");
            UsersManager.Users.ForEach(Print);

            GetObjectAsyncOp<PicturePngData> gamer = UsersManager.GetGamerPictureAsync(0, Picture.Size.Medium, null);
            GetObjectAsyncOp<PicturePngData> app = UsersManager.GetApplicationPictureAsync(0, Picture.Size.Small, null);
            // Both operations are polled together, and Value is read only after the wait.
            Program.WaitFor(() => gamer.IsComplete && app.IsComplete);
            Console.WriteLine("gamer picture: {0} PNG bytes; application picture: {1} PNG bytes", gamer.Value.Data.Length, app.Value.Data.Length);

            UsersManager.SetTraceLevelForUsersLiveContext(me.Id, XboxServicesDiagnosticsTraceLevel.Verbose);
            UsersManager.Destroy();
        }
    }
}
