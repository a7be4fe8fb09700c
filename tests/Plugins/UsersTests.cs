/*
 * Checks UsersManager and User against the native Users library. Each test instance loads
 * sample.txt and calls UsersManager.Create, while Dispose destroys the manager and detaches the
 * static event handlers the test added. Private StandIn_ exports make the platform sign a user
 * out, remove a user, rename one, pair a controller, report an audio device or change the current
 * user. The matching events arrive a little later, so tests wait for them with StandIn.WaitFor.
 * UseUsers writes other user lines to a temporary file for tests that need a different set of
 * users.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using UnityAOT;
using Users;
using XboxOne;
using Xunit;

namespace Tests.Plugins
{
    public class UsersTests : IDisposable
    {
        // Test-only exports of the stand-in that make the platform raise its events a little later.
        [DllImport("Users")]
        static extern void StandIn_SignOut(int id);
        [DllImport("Users")]
        static extern void StandIn_RemoveUser(int id);
        [DllImport("Users")]
        static extern void StandIn_SetGamertag(int id, [MarshalAs(UnmanagedType.LPWStr)] string gamertag);
        [DllImport("Users")]
        static extern void StandIn_PairController([MarshalAs(UnmanagedType.LPWStr)] string type, ulong controllerId, int userId);
        [DllImport("Users")]
        static extern void StandIn_AudioDevice(int kind, int userId);
        [DllImport("Users")]
        static extern void StandIn_SetAppCurrentUser(int id);
        /// <summary>
        /// Reads back the trace level the native side holds for a user id. The test for
        /// SetTraceLevelForUsersLiveContext uses it to check the value arrived.
        /// </summary>
        [DllImport("Users")]
        static extern int StandIn_GetTraceLevel(int id);

        public UsersTests()
        {
            StandIn.UseData(StandIn.Sample);
            UsersManager.Create();
        }

        // The manager's events are static: drop this test's subscribers.
        public void Dispose()
        {
            UsersManager.Destroy();
            // Only non-public static fields are touched, and only those that are delegate typed
            // and named starting with On. Setting one to null removes every handler on it at once.
            foreach (FieldInfo field in typeof(UsersManager).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
                if (field.Name.StartsWith("On") && typeof(Delegate).IsAssignableFrom(field.FieldType))
                    field.SetValue(null, null);
        }

        static void UseUsers(params string[] lines)
        {
            // Each call overwrites the same temporary file name. Create runs again after UseData
            // so the manager reads the new lines.
            string path = Path.Combine(Path.GetTempPath(), "users-test-data.txt");
            File.WriteAllLines(path, lines);
            StandIn.UseData(path);
            UsersManager.Create();
        }

        // U1
        [Fact]
        public void UserListLookupsAndEventsFollowThePlatform()
        {
            // Sample users 1 and 2 sit at indices 0 and 1. Lookups by id, by tracking id 502 and
            // by XUID must return the same User objects the list holds.
            Assert.Equal(new[] { 1, 2 }, UsersManager.Users.Select(u => u.Id));
            User husk = UsersManager.Users[0], spooner = UsersManager.Users[1];
            Assert.Same(spooner, UsersManager.FindUserById(2));
            Assert.Equal(1, UsersManager.FindUserIdxById(2));
            Assert.Equal(1, UsersManager.FindUserIndexById(2));
            Assert.Same(spooner, UsersManager.FindUserByTrackingId(502));
            Assert.Same(husk, UsersManager.FindUserByXUID("2814000000000001"));
            Assert.Same(husk, UsersManager.GetAppCurrentUser());
            Assert.True(UsersManager.IsSomeoneSignedIn);

            var seen = new List<string>();
            UsersManager.OnSignOutStarted += (id, deferral) => seen.Add("started " + id);
            UsersManager.OnUserSignOut += id => seen.Add("out " + id + " " + (UsersManager.FindUserById(id) != null));
            husk.OnDisplayInfoChanged += () => seen.Add("display " + husk.OnlineID);
            UsersManager.OnAppCurrentUserChanged += () => seen.Add("current " + UsersManager.GetAppCurrentUser().Id);
            // The three exports are called in order. The four events must arrive as sign-out
            // started for 2, sign-out of 2 while it can still be found, a display change already
            // showing the new gamertag, then current user 2.
            StandIn_SignOut(2);
            StandIn_SetGamertag(1, "HuskKing");
            StandIn_SetAppCurrentUser(2);
            Assert.True(StandIn.WaitFor(() => seen.Count == 4));

            Assert.Equal(new[] { "started 2", "out 2 True", "display HuskKing", "current 2" }, seen);
            // Signing out leaves user 2 in the list; the user is only marked as no longer signed
            // in.
            Assert.False(spooner.IsSignedIn);
            Assert.Same(spooner, UsersManager.FindUserById(2));
        }

        // U2
        [Fact]
        public void SignInRequestSignsInTheNextUser()
        {
            var seen = new List<string>();
            UsersManager.OnUsersChanged += (id, added) => seen.Add("changed " + id + " " + added);
            UsersManager.OnUserSignIn += id => seen.Add("in " + id);
            UsersManager.OnSignInComplete += (result, id) => seen.Add("complete " + result + " " + id);

            // RequestSignIn returns at once. A collection forced while the request is pending must
            // not stop its three events from arriving.
            Assert.True(UsersManager.RequestSignIn(AccountPickerOptions.None));
            GC.Collect(); GC.WaitForPendingFinalizers();
            Assert.True(StandIn.WaitFor(() => seen.Count == 3));

            // User 3 is added, then signed in, then the completion reports result 1 together with
            // user id 3.
            Assert.Equal(new[] { "changed 3 True", "in 3", "complete 1 3" }, seen);
            User tent = UsersManager.FindUserById(3);
            Assert.Equal("TentSleeper", tent.OnlineID);
            Assert.True(tent.IsSignedIn);
            Assert.Equal(3, UsersManager.NumUsers);
        }

        // U3
        [Fact]
        public void ProfilesTellLiveUsersFromSponsoredGuests()
        {
            User husk = UsersManager.Users[0], spooner = UsersManager.Users[1];
            Assert.Equal("2814000000000001", husk.UID);
            Assert.Equal("HuskRunner", husk.GameDisplayName);
            // Husk is a signed-in live user with three privileges and a gamerscore of 1250.
            // Spooner is a sponsored guest.
            Assert.Equal(new[] { XboxOnePrivileges.Communications, XboxOnePrivileges.Multiplayer, XboxOnePrivileges.UserGeneratedContent }, husk.Privileges);
            Assert.Equal(XboxOneAgeGroup.Adult, husk.AgeGroup);
            Assert.Equal(1250u, husk.GamerScore);
            Assert.True(husk.IsSignedInLiveUser);
            Assert.False(husk.IsSponsoredGuest);
            Assert.False(spooner.IsSignedInLiveUser);
            Assert.True(spooner.IsSponsoredGuest);

            CommonProfile common;
            PlatformProfile platform;
            // Both profile getters take an index. Index 1 is Spooner, whose sponsor is 1, Husk's
            // id, while index 2 lies past the two users, so GetCommonProfile returns false.
            Assert.True(UsersManager.GetCommonProfile(1, out common));
            Assert.Equal("SpoonerGuest", common.OnlineID);
            Assert.True(UsersManager.GetPlatformProfile(1, out platform));
            Assert.Equal(1, platform.SponsorId);
            Assert.Equal(50, platform.Reputation);
            Assert.False(UsersManager.GetCommonProfile(2, out common));
        }

        // U4
        [Fact]
        public void ControllerPairingMovesTheControllerBetweenUsers()
        {
            User husk = UsersManager.Users[0], spooner = UsersManager.Users[1];
            // GetPairedControllerIds takes an index, and Husk starts with controller 1001. Pairing
            // 1001 to user 2 must report the previous owner 1 and the new owner 2, empty Husk's
            // list, and append 1001 after Spooner's 1002.
            Assert.Equal(new ulong[] { 1001 }, UsersManager.GetPairedControllerIds(0));
            string reported = null;
            UsersManager.OnControllerPairingChanged += (type, id, previous, user) => reported = type + " " + id + " " + previous.Id + " " + user.Id;

            StandIn_PairController("Gamepad", 1001, 2);
            Assert.True(StandIn.WaitFor(() => reported != null));

            Assert.Equal("Gamepad 1001 1 2", reported);
            Assert.Empty(husk.pairedControllerIds);
            Assert.Equal(new ulong[] { 1002, 1001 }, spooner.pairedControllerIds);
            Assert.Equal(new ulong[] { 1002, 1001 }, UsersManager.GetPairedControllerIds(1));
        }

        // U5
        [Fact]
        public void AudioDeviceEventsCarryTheirUser()
        {
            var seen = new List<string>();
            UsersManager.OnAudioDeviceAdded += args => seen.Add("added " + args.User.Id);
            UsersManager.OnAudioDeviceChanged += args => seen.Add("changed " + args.User.Id);
            UsersManager.OnAudioDeviceRemoved += args => seen.Add("removed " + args.User.Id);

            // The first argument selects the event: 0 for added, 1 for changed, 2 for removed,
            // each carrying the User for the given id.
            StandIn_AudioDevice(0, 1);
            StandIn_AudioDevice(1, 2);
            StandIn_AudioDevice(2, 1);
            Assert.True(StandIn.WaitFor(() => seen.Count == 3));

            Assert.Equal(new[] { "added 1", "changed 2", "removed 1" }, seen);
        }

        // U6
        [Fact]
        public void PicturesComeBackAsPng()
        {
            // The gamer picture is requested at Small and the application picture at Large for
            // index 0, with a collection forced while both are pending.
            GetObjectAsyncOp<PicturePngData> gamer = UsersManager.GetGamerPictureAsync(0, Picture.Size.Small, null);
            GetObjectAsyncOp<PicturePngData> app = UsersManager.GetApplicationPictureAsync(0, Picture.Size.Large, null);
            GC.Collect(); GC.WaitForPendingFinalizers();
            Assert.True(StandIn.WaitFor(() => gamer.IsComplete && app.IsComplete));

            byte[] png = gamer.Value.Data;
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png.Take(4));
            Assert.Equal(64, png[19]); // IHDR width, big-endian
            // The offset adds up the 8 signature bytes, the 25-byte IHDR chunk, IDAT's length and
            // type (8), the zlib header (2), a stored deflate block header (5) and the row's
            // filter byte (1). That lands at byte 49, the first pixel's first byte.
            Assert.Equal((byte)'h', png.Skip(8 + 25 + 8 + 2 + 5 + 1).First()); // first pixel: "husk"
            // Bytes 18 and 19 are the low half of the big-endian IHDR width. The Large picture
            // must therefore be 424 wide, which is 1 times 256 plus 168.
            Assert.Equal(424, app.Value.Data[18] * 256 + app.Value.Data[19]);
            // Index 5 has no user, so the request gives a null op.
            Assert.Null(UsersManager.GetGamerPictureAsync(5, Picture.Size.Small, null));
        }

        // U7
        [Fact]
        public void TraceLevelReachesTheUsersLiveContext()
        {
            UsersManager.SetTraceLevelForUsersLiveContext(2, XboxServicesDiagnosticsTraceLevel.Verbose);

            Assert.Equal((int)XboxServicesDiagnosticsTraceLevel.Verbose, StandIn_GetTraceLevel(2));
        }

        [Fact]
        public void RemovingOneUserKeepsTheOtherUsersAndTheirIndices()
        {
            // A third user is signed in first, so the removal of user 1 leaves two survivors to
            // check. Spooner and Tent must shift to indices 0 and 1, and tracking id 503 must
            // still find Tent.
            UsersManager.RequestSignIn(AccountPickerOptions.None);
            Assert.True(StandIn.WaitFor(() => UsersManager.Users.Count == 3));
            User husk = UsersManager.Users[0], spooner = UsersManager.Users[1], tent = UsersManager.Users[2];
            bool removed = false;
            husk.OnUserRemoved += () => removed = true;

            StandIn_RemoveUser(1);
            Assert.True(StandIn.WaitFor(() => removed));

            Assert.Equal(new[] { spooner, tent }, UsersManager.Users);
            Assert.Equal(new[] { 0, 1 }, UsersManager.Users.Select(u => u.Index));
            Assert.Same(tent, UsersManager.FindUserByTrackingId(503));
        }

        [Fact]
        public void FailedPlatformProfileKeepsTheLastProfile()
        {
            User husk = UsersManager.Users[0];
            bool signedOut = false;
            UsersManager.OnUserSignOut += id => signedOut = true;
            StandIn_SignOut(1);
            Assert.True(StandIn.WaitFor(() => signedOut));

            // Refresh runs after the sign-out event. Husk must stay signed out but keep his
            // earlier display name and gamerscore, with SponsorId at -1.
            husk.Refresh();

            Assert.False(husk.IsSignedIn);
            Assert.Equal("HuskRunner", husk.GameDisplayName);
            Assert.Equal(1250u, husk.GamerScore);
            Assert.Equal(-1, husk.SponsorId);
        }

        [Fact]
        public void PairingKeepsControllerListsWithoutSubscribers()
        {
            User spooner = UsersManager.Users[1];

            // No pairing subscriber is added in this test. Spooner's list must gain 1003 all the
            // same.
            StandIn_PairController("Gamepad", 1003, 2);

            Assert.True(StandIn.WaitFor(() => spooner.pairedControllerIds.Contains(1003)));
        }

        [Fact]
        public void PairingEventFiresForAUserWithUnknownControllers()
        {
            // Ten controllers overflow the nine-slot query, so the first user's list stays null.
            UseUsers("user id=1 gamertag=Many xuid=1 signedin=1 sponsor=-1 controllers=1,2,3,4,5,6,7,8,9,10",
                     "user id=2 gamertag=One xuid=2 signedin=1 sponsor=-1 controllers=11");
            User many = UsersManager.Users[0], one = UsersManager.Users[1];
            Assert.Null(many.pairedControllerIds);
            User reported = null;
            UsersManager.OnControllerPairingChanged += (type, id, previous, user) => reported = user;

            // Controller 10 moves from Many, whose list is null, to One. The event must still fire
            // and name One, and One's list must become 11 followed by 10.
            StandIn_PairController("Gamepad", 10, 2);
            Assert.True(StandIn.WaitFor(() => reported != null));

            Assert.Same(one, reported);
            Assert.Equal(new ulong[] { 11, 10 }, one.pairedControllerIds);
        }
    }
}
