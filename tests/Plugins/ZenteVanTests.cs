/*
 * xUnit tests for the ZenteVan presence and string-checking wrappers, run against data that
 * StandIn.UseData loads from a file. The constructor and Dispose both point StandIn back at
 * StandIn.Sample, so every test begins from the same data. Tests that change presence or add data
 * lines call UseCopy first, so their changes go to a temporary copy that Dispose deletes. Every
 * async call passes through a Wait helper, which asserts that the operation exists and that
 * StandIn.WaitFor sees it complete before any result is read.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using UnityAOT;
using Xunit;
using ZenteVan;

namespace Tests.Plugins
{
    /// <summary>
    /// Implements IDisposable so that xUnit calls Dispose after each test on the instance it
    /// created for that test.
    /// </summary>
    public class ZenteVanTests : IDisposable
    {
        // Test-only export of the stand-in: xuid logs on to (or off) a device, as another console would report.
        [DllImport("ZenteVan")]
        static extern void PresenceService_TestDevicePresenceChange([MarshalAs(UnmanagedType.LPWStr)] string xboxUserId, uint deviceType, int isUserLoggedOnDevice);

        /// <summary>
        /// Me is the record that SetPresenceAsync and SetPresenceUserActiveAsync change in Z2, and
        /// whose title change Z3 hears.
        /// </summary>
        const string Me = "2814000000000001", Moss = "2814000000000011", Tide = "2814000000000012", Ash = "2814000000000013";
        const uint GardenRun = 1234567890, Home = 714681658;

        /// <summary>
        /// Stays null unless UseCopy ran, so Dispose deletes a file only when one was made.
        /// </summary>
        string m_Copy;

        public ZenteVanTests()
        {
            StandIn.UseData(StandIn.Sample);
        }

        public void Dispose()
        {
            // Switches back to the sample before deleting, so later calls don't read from a file
            // that no longer exists.
            StandIn.UseData(StandIn.Sample);
            if (m_Copy != null)
            {
                File.Delete(m_Copy);
            }
        }

        // A private copy of the sample (plus extra lines), so presence changes start from the file.
        void UseCopy(string extra = "")
        {
            // The Guid makes the file name unique, so copies made by different tests never
            // overwrite each other.
            m_Copy = Path.Combine(Path.GetTempPath(), "zentevan-" + Guid.NewGuid() + ".txt");
            // Extra lines go after the whole sample, so they come last in the file the calls read.
            File.WriteAllText(m_Copy, File.ReadAllText(StandIn.Sample) + extra);
            StandIn.UseData(m_Copy);
        }

        /// <summary>
        /// Fails the test unless the operation finishes with Result 0, then returns its Value, so
        /// callers can chain property checks on the returned object.
        /// </summary>
        static T Wait<T>(GetObjectAsyncOp<T> op) where T : class, IWrappedObject, new()
        {
            Assert.NotNull(op);
            Assert.True(StandIn.WaitFor(() => op.IsComplete));
            Assert.Equal(0u, op.Result);
            return op.Value;
        }

        /// <summary>
        /// Unlike the generic overload, this one doesn't check Result, so callers assert Result or
        /// Status themselves.
        /// </summary>
        static ActionAsyncOp Wait(ActionAsyncOp op)
        {
            Assert.NotNull(op);
            Assert.True(StandIn.WaitFor(() => op.IsComplete));
            return op;
        }

        /// <summary>
        /// Flattens the titles of every device into one array, in device order, then title order.
        /// </summary>
        static PresenceTitleRecord[] Titles(PresenceRecord record)
        {
            return record.PresenceDeviceRecords.SelectMany(d => d.PresenceTitleRecords).ToArray();
        }

        /// <summary>
        /// Pins the device-type array so its address stays fixed while the native call uses it. The
        /// finally block frees the pin after Wait returns, or when an assertion throws.
        /// </summary>
        static PresenceRecordList GroupEx(PresenceDeviceType[] devices)
        {
            uint[] types = devices.Select(d => (uint)d).ToArray();
            GCHandle pin = GCHandle.Alloc(types, GCHandleType.Pinned);
            try
            {
                return Wait(PresenceService.GetPresenceForSocialGroupAsyncEx(1, SocialGroupType.Friends, null, pin.AddrOfPinnedObject(), (uint)types.Length, null, PresenceDetailLevel.Default, false, false));
            }
            finally
            {
                pin.Free();
            }
        }

        /// <summary>
        /// Keeps list order, so assertions against these arrays also check the order of the
        /// records.
        /// </summary>
        static string[] Xuids(PresenceRecordList list)
        {
            return list.Select(r => r.XboxUserId).ToArray();
        }

        // Z1
        [Fact]
        public void PresenceOfOneUserSeveralUsersAndASocialGroup()
        {
            PresenceRecord moss = Wait(PresenceService.GetPresenceAsync(1, Moss));
            Assert.Equal(Moss, moss.XboxUserId);
            Assert.Equal(UserPresenceState.Online, moss.UserState);
            Assert.Equal(PresenceDeviceType.XboxOne, moss.PresenceDeviceRecords.Single().DeviceType);
            PresenceTitleRecord game = Titles(moss)[0];
            // Moss's titles come back in file order: GardenRun first, then Home.
            Assert.Equal(new[] { GardenRun, Home }, Titles(moss).Select(t => t.TitleId));
            Assert.Equal("Garden Run", game.TitleName);
            Assert.Equal("Crossing the river", game.Presence);
            Assert.True(game.IsTitleActive);
            Assert.Equal(PresenceTitleViewState.FullScreen, game.TitleViewState);
            Assert.Equal(DateTime.FromFileTimeUtc(133500360000000000), game.LastModifiedDate);

            // The third xuid isn't in the friends list, yet it still gets an Offline record, so
            // three xuids give three records.
            PresenceRecordList several = Wait(PresenceService.GetPresenceForMultipleUsersAsync(1, new[] { Tide, Ash, "2814000000000002" }));
            Assert.Equal(new[] { UserPresenceState.Online, UserPresenceState.Offline, UserPresenceState.Offline }, several.Select(r => r.UserState));

            Assert.Equal(new[] { Moss, Tide, Ash }, Xuids(Wait(PresenceService.GetPresenceForSocialGroupAsync(1, SocialGroupType.Friends))));
            // Filtering the friends group to XboxOne leaves only Moss.
            Assert.Equal(new[] { Moss }, Xuids(GroupEx(new[] { PresenceDeviceType.XboxOne })));
            PresenceRecordList exUsers = Wait(PresenceService.GetPresenceForMultipleUsersAsyncEx(1, new[] { Moss, Ash }, IntPtr.Zero, 0, null, PresenceDetailLevel.All, true, false));
            // With these arguments Ash, who is offline, is dropped from the list.
            Assert.Equal(new[] { Moss }, Xuids(exUsers));
        }

        // Z2
        [Fact]
        public void SettingPresenceAndActiveStateChangesOwnRecord()
        {
            UseCopy();
            // The presence id "exploring" comes back on the GardenRun record as the text
            // "Exploring the garden".
            PresenceData data = PresenceService.CreatePresenceData("7a3c0000-1f2e-4d5c-9b8a-0000499602d2", "exploring", new string[0]);
            ActionAsyncOp set = Wait(PresenceService.SetPresenceAsync(1, true, data, null));
            Assert.Equal(0u, set.Result);
            Assert.Equal(1u, set.Status);

            PresenceTitleRecord game = Titles(Wait(PresenceService.GetPresenceAsync(1, Me))).Single(t => t.TitleId == GardenRun);
            Assert.Equal("Garden Run", game.TitleName);
            Assert.Equal("Exploring the garden", game.Presence);
            Assert.True(game.IsTitleActive);

            // Setting the user inactive makes Me Away and marks GardenRun as not active.
            Assert.Equal(0u, Wait(PresenceService.SetPresenceUserActiveAsync(1, false, null)).Result);
            PresenceRecord me = Wait(PresenceService.GetPresenceAsync(1, Me));
            Assert.Equal(UserPresenceState.Away, me.UserState);
            Assert.False(Titles(me).Single(t => t.TitleId == GardenRun).IsTitleActive);
        }

        // Z3
        [Fact]
        public void SubscriptionsHearTitleAndDeviceChanges()
        {
            UseCopy();
            TitlePresenceChangeEventArgs titleChange = null;
            DevicePresenceChangeEventArgs deviceChange = null;
            // Each callback only stores its args, and the test later waits for both to be
            // non-null.
            TitlePresenceChangeSubscription title = PresenceService.SubscribeToTitlePresenceChange(1, Me, GardenRun, (args, sub) => titleChange = args);
            DevicePresenceChangeSubscription device = PresenceService.SubscribeToDevicePresenceChange(1, Ash, (args, sub) => deviceChange = args);
            try
            {
                // Changes are triggered only after both subscriptions report Subscribed.
                Assert.True(StandIn.WaitFor(() => title.State == RealTimeActivitySubscriptionState.Subscribed && device.State == RealTimeActivitySubscriptionState.Subscribed));
                Assert.Equal(Ash, device.XboxUserId);

                // Unlike Z2, this passes null for the string array.
                Wait(PresenceService.SetPresenceAsync(1, true, PresenceService.CreatePresenceData("scid", "exploring", null), null));
                // The final 1 reports Ash as logged on.
                PresenceService_TestDevicePresenceChange(Ash, (uint)PresenceDeviceType.XboxOne, 1);
                Assert.True(StandIn.WaitFor(() => titleChange != null && deviceChange != null));

                Assert.Equal(Me, titleChange.XboxUserId);
                Assert.Equal(GardenRun, titleChange.TitleId);
                Assert.Equal(TitlePresenceState.Started, titleChange.TitleState);
                Assert.Equal(Ash, deviceChange.XboxUserId);
                Assert.Equal(PresenceDeviceType.XboxOne, deviceChange.DeviceType);
                Assert.True(deviceChange.IsUserLoggedOnDevice);
                // Ash, Offline in Z1, is Online after the logon on this copy.
                Assert.Equal(UserPresenceState.Online, Wait(PresenceService.GetPresenceAsync(1, Ash)).UserState);
            }
            finally
            {
                // Disposing both in finally ends the subscriptions even when an assertion fails.
                title.Dispose();
                device.Dispose();
            }
        }

        // Z4
        [Fact]
        public void VerifyingStringsFlagsBlockedWords()
        {
            VerifyStringResult one = Wait(StringService.VerifyStringAsync(1, "What a Stinker you are"));
            Assert.Equal(VerifyStringResultCode.Offensive, one.ResultCode);
            // The reported substring keeps the casing it has in the input.
            Assert.Equal("Stinker", one.FirstOffendingSubstring);

            VerifyStringResultList several = Wait(StringService.VerifyStringsAsync(1, new[] { "Garden party", "numbskull and stinker" }));
            Assert.Equal(new[] { VerifyStringResultCode.Success, VerifyStringResultCode.Offensive }, several.Select(r => r.ResultCode));
            // A string with no blocked word gets Success and a null substring.
            Assert.Null(several[0].FirstOffendingSubstring);
            // Both blocked words appear, and numbskull, which comes first in the string, is the
            // one reported.
            Assert.Equal("numbskull", several[1].FirstOffendingSubstring);
        }

        [Fact]
        public void AnyNonzeroActiveValueCountsAsActive()
        {
            // The added line gives GardenRun active=-1, which the assertion below treats as
            // active.
            UseCopy("titlepresence xuid=2814000000000001 device=7 id=1234567890 name=\"Garden Run\" active=-1 view=1\n");
            PresenceRecord me = Wait(PresenceService.GetPresenceAsync(1, Me));
            Assert.True(Titles(me).Single(t => t.TitleId == GardenRun).IsTitleActive);
        }
    }
}
