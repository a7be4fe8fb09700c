/*
 * Checks ConsoleUtilsManager and CurrentApp against the native ConsoleUtils library. Each test
 * instance points CONSOLE_DATA at sample.txt through StandIn.UseData and then calls
 * ConsoleUtilsManager.Create. Asynchronous calls return op objects or raise static events, and the
 * tests poll them with StandIn.WaitFor, which returns false after five seconds, so every wait sits
 * inside Assert.True. Static event handlers are added before a try and removed in its finally, so
 * a failing assert does not leave them attached for later tests. Two private exports let a test
 * set the online state or mark a product paid from the native side.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using ConsoleUtils;
using UnityAOT;
using Xunit;

namespace Tests.Plugins
{
    public class ConsoleUtilsTests
    {
        // Test-only exports of the ConsoleUtils stand-in.
        [DllImport("ConsoleUtils")]
        static extern void StandIn_SetOnlineState(int state);

        [DllImport("ConsoleUtils")]
        static extern void StandIn_MarkPaid([MarshalAs(UnmanagedType.LPWStr)] string productId);

        const int User = 1;          // signed in, in sample.txt
        /// <summary>
        /// Id 3 is used where a call must fail with a nonzero result, and id 99 where a call must
        /// not start at all and give a null op.
        /// </summary>
        const int SignedOutUser = 3;
        const int UnknownUser = 99;

        public ConsoleUtilsTests()
        {
            StandIn.UseData(StandIn.Sample);
            ConsoleUtilsManager.Create();
        }

        [Fact]
        public void P1_OnlineStateAndItsChangeEvent()
        {
            Assert.Equal(XboxOneOnlineState.Online, ConsoleUtilsManager.GetOnlineState());
            XboxOneOnlineState? heard = null;
            ConsoleUtilsManager.OnlineStateChangedDelegate handler = s => heard = s;
            ConsoleUtilsManager.OnOnlineStateChanged += handler;
            try
            {
                // Setting Offline through the export must reach managed code as an
                // OnOnlineStateChanged event. After the event, GetOnlineState must also report
                // Offline.
                StandIn_SetOnlineState((int)XboxOneOnlineState.Offline);
                Assert.True(StandIn.WaitFor(() => heard != null));
            }
            finally
            {
                ConsoleUtilsManager.OnOnlineStateChanged -= handler;
            }
            Assert.Equal(XboxOneOnlineState.Offline, heard);
            Assert.Equal(XboxOneOnlineState.Offline, ConsoleUtilsManager.GetOnlineState());
        }

        [Fact]
        public void P2_BandwidthMeasurement()
        {
            BandwidthMeasurements got = null;
            ConsoleUtilsManager.OnNewBandwidthDataAvailableDelegate handler = info => got = info;
            ConsoleUtilsManager.OnNewBandwidthDataAvailable += handler;
            try
            {
                // The refresh answers only through the event. The values checked afterwards are
                // the sample's uploadBPS of 2500000 and downloadBPS of 12000000.
                ConsoleUtilsManager.RequestBandwidthInfoRefresh();
                Assert.True(StandIn.WaitFor(() => got != null));
            }
            finally
            {
                ConsoleUtilsManager.OnNewBandwidthDataAvailable -= handler;
            }
            Assert.Equal(2500000u, got.uploadBPS);
            Assert.Equal(12000000u, got.downloadBPS);
        }

        [Fact]
        public void P3_SystemScreensOpenAndCloseWithSuccess()
        {
            bool closing = false;
            OnConsoleUtilsPopupClosingCallback handler = (type, code) => closing = true;
            ConsoleUtilsManager.OnEpgClosing += handler;
            try
            {
                // ShowEpg must complete its op and also raise OnEpgClosing, with IsPopupVisible
                // false once both have happened.
                ActionAsyncOp epg = ConsoleUtilsManager.ShowEpg(User);
                Assert.True(StandIn.WaitFor(() => epg.IsComplete));
                Assert.True(closing);
                Assert.False(ConsoleUtilsManager.IsPopupVisible);
            }
            finally
            {
                ConsoleUtilsManager.OnEpgClosing -= handler;
            }

            // Ten more screens are started together. The wait checks each op for null before
            // IsComplete, so an op that never started holds the wait false until it times out. All
            // ten must then finish with result 0 and leave no popup visible.
            ActionAsyncOp[] ops =
            {
                ConsoleUtilsManager.ShowMiniGuide(User),
                ConsoleUtilsManager.ShowMiniGuideWithCommandUIAsync(User, MiniguideCommand.Party),
                ConsoleUtilsManager.ShowProfileCardUIAsync(User, "2814000000000002"),
                ConsoleUtilsManager.ShowSendInvitesUIAsync(User),
                ConsoleUtilsManager.ShowComposeMessageUIAsync(User, "hi", new[] { "2814000000000002" }),
                ConsoleUtilsManager.LaunchPartyUIAsync(User),
                ConsoleUtilsManager.LaunchKinectSetupUIAsync(User),
                ConsoleUtilsManager.LaunchAchievementsUIAsync(User, ConsoleUtilsManager.TitleIdInt()),
                ConsoleUtilsManager.LaunchRecentPlayersUIAsync(User),
                ConsoleUtilsManager.SnapDefaultBroadcastApp(User),
            };
            Assert.True(StandIn.WaitFor(() => ops.All(op => op != null && op.IsComplete)));
            Assert.All(ops, op => Assert.Equal(0u, op.Result));
            Assert.False(ConsoleUtilsManager.IsPopupVisible);
        }

        [Fact]
        public void P4_PeoplePickerReturnsThePreselectedUpToTheMaximum()
        {
            string[] from = { "2814000000000002", "2814000000000003", "2814000000000004" };
            // The same three XUIDs are passed as both lists, with 1 and 2 as the last two
            // arguments. The result must be the first two of them, in order, and the caller
            // disposes the PeopleList value afterwards.
            GetObjectAsyncOp<PeopleList> op = ConsoleUtilsManager.ShowPeoplePickerUIAsync(User, "Invite whom?", from, from, 1, 2);
            Assert.True(StandIn.WaitFor(() => op.IsComplete));
            Assert.False(ConsoleUtilsManager.IsPeoplePickerUp);
            Assert.Equal(new[] { "2814000000000002", "2814000000000003" }, op.Value.ToArray());
            op.Value.Dispose();
        }

        [Fact]
        public void P5_SnapAnotherAppOrItself()
        {
            // Both snap requests are in flight at once, and each must complete with true.
            GetPODAsyncOp<bool> other = ConsoleUtilsManager.TrySnapOther(User, new Uri("app://friends/list"));
            GetPODAsyncOp<bool> self = ConsoleUtilsManager.TrySnapSelf();
            Assert.True(StandIn.WaitFor(() => other.IsComplete && self.IsComplete));
            Assert.True(other.Value);
            Assert.True(self.Value);
        }

        [Fact]
        public void P6_TokenAndSignatureForSignedInUserOnly()
        {
            // Two POST requests that differ only in their body must give different signatures.
            // User 1's token must contain the XUID 2814000000000001, while the signed-out user 3
            // must get a nonzero result and a null value.
            GetObjectAsyncOp<GetTokenAndSignatureResult> a = ConsoleUtilsManager.GetTokenAndSignatureAsync(User, "POST", "https://example.test/scores", "", "{\"score\":1}");
            GetObjectAsyncOp<GetTokenAndSignatureResult> b = ConsoleUtilsManager.GetTokenAndSignatureAsync(User, "POST", "https://example.test/scores", "", "{\"score\":2}");
            GetObjectAsyncOp<GetTokenAndSignatureResult> signedOut = ConsoleUtilsManager.GetTokenAndSignatureAsync(SignedOutUser, "GET", "https://example.test/scores", "", "");
            Assert.True(StandIn.WaitFor(() => a.IsComplete && b.IsComplete && signedOut.IsComplete));

            Assert.Equal(0u, a.Result);
            Assert.Contains("2814000000000001", a.Value.Token);
            Assert.NotEqual(a.Value.Signature, b.Value.Signature);
            Assert.NotEqual(0u, signedOut.Result);
            Assert.Null(signedOut.Value);
        }

        [Fact]
        public void P7_TitleIdentityAndProtocolActivation()
        {
            // These values come from sample.txt. TitleIdHex is the uppercase hex form of
            // TitleIdInt, since 1234567890 is 0x499602D2. RegisterForProtocolActivation returns
            // nothing, so here it only has to run without throwing.
            Assert.Equal("7a3c0000-1f2e-4d5c-9b8a-0000499602d2", ConsoleUtilsManager.PrimaryServiceConfigId());
            Assert.Equal("TEST.1", ConsoleUtilsManager.SandboxId());
            Assert.Equal("1234567890", ConsoleUtilsManager.TitleId());
            Assert.Equal(1234567890u, ConsoleUtilsManager.TitleIdInt());
            Assert.Equal("499602D2", ConsoleUtilsManager.TitleIdHex());
            Assert.Equal("1.0.4.0", ConsoleUtilsManager.Version());
            ConsoleUtilsManager.RegisterForProtocolActivation();
        }

        [Fact]
        public void P8_StoreListingLicenseAndReceipts()
        {
            Assert.Equal(new Guid("5b1f7c2e-3a4d-4e6f-8a9b-0c1d2e3f4a5b"), CurrentApp.AppId);
            Assert.Equal(new Uri("https://store.example/apps/5b1f7c2e"), CurrentApp.LinkUri);

            LicenseInformation license = CurrentApp.LicenseInformation;
            Assert.Equal("2814000000000001", license.CurrentLicenseUserXuid);
            Assert.Equal(new[] { "chapter-pack" }, license.ProductLicenses.Select(p => p.Key).ToArray());

            // The listing, the receipt and both purchase requests run together. Both purchases
            // must fail with nonzero results, the app receipt must be an empty string, and the
            // license must still be trial and inactive afterwards, including the chapter-pack
            // product.
            GetObjectAsyncOp<ListingInformation> listing = CurrentApp.LoadListingInformationAsync();
            GetStringAsyncOp receipt = CurrentApp.GetAppReceiptAsync(null);
            GetStringAsyncOp app = CurrentApp.RequestAppPurchaseAsync(true, null);
            GetStringAsyncOp product = CurrentApp.RequestProductPurchaseAsync("chapter-pack", true, null);
            Assert.True(StandIn.WaitFor(() => listing.IsComplete && receipt.IsComplete && app.IsComplete && product.IsComplete));
            Assert.Equal("Garden Run", listing.Value.Name);
            Assert.Equal("$9.99", listing.Value.FormattedPrice);
            Assert.Equal("", receipt.Value);
            Assert.NotEqual(0u, app.Result);
            Assert.NotEqual(0u, product.Result);
            Assert.Null(app.Value);
            Assert.False(license.IsActive);
            Assert.True(license.IsTrial);
            Assert.False(license.ProductLicenses["chapter-pack"].IsActive);
        }

        [Fact]
        public void NativeCallThatDoesNotStart_GivesNullOpAndFreesItsHandle()
        {
            // The EPG call is made in a separate method, so the state object is referenced only
            // from the callback and from no local in this frame.
            WeakReference callbackState = ShowEpgForUnknownUser();
            Assert.False(ConsoleUtilsManager.IsEpgUp);
            // For the unknown user, both calls must give null ops and leave neither IsEpgUp nor
            // IsPeoplePickerUp set.
            Assert.Null(ConsoleUtilsManager.ShowPeoplePickerUIAsync(UnknownUser, "", new string[0], new string[0], 0, 1));
            Assert.False(ConsoleUtilsManager.IsPeoplePickerUp);

            // Only a handle still held for the op could keep its callback, and so this state, alive.
            GC.Collect();
            // Waiting for finalizers and then collecting again also reclaims objects that
            // finalizers released, before IsAlive is read.
            GC.WaitForPendingFinalizers();
            GC.Collect();
            Assert.False(callbackState.IsAlive);
        }

        /// <summary>
        /// NoInlining keeps this method's frame separate from the test's. Without it, inlining
        /// could leave state reachable from the caller until the test ends.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static WeakReference ShowEpgForUnknownUser()
        {
            object state = new object();
            // The callback exists only to hold a reference to state through GC.KeepAlive. Because
            // the op is null, the callback is not expected to run.
            Assert.Null(ConsoleUtilsManager.ShowEpg(UnknownUser, op => GC.KeepAlive(state)));
            return new WeakReference(state);
        }

        [Fact]
        public void OnlyTheTestExportMarksPaid_AndTheLicenseChangeIsReported()
        {
            bool changed = false;
            CurrentApp.OnLicenseChangedDelegate handler = () => changed = true;
            // CurrentApp.Create runs before the handler is added. The finally removes the handler,
            // destroys CurrentApp and calls ConsoleUtilsManager.Create again, as the constructor
            // does.
            CurrentApp.Create();
            CurrentApp.OnLicenseChanged += handler;
            try
            {
                // The export is called first with null and then with chapter-pack. After the
                // change event the license must be active and no longer trial, and chapter-pack
                // must be active.
                StandIn_MarkPaid(null);
                StandIn_MarkPaid("chapter-pack");
                Assert.True(StandIn.WaitFor(() => changed));
                LicenseInformation license = CurrentApp.LicenseInformation;
                Assert.True(license.IsActive);
                Assert.False(license.IsTrial);
                Assert.True(license.ProductLicenses["chapter-pack"].IsActive);
            }
            finally
            {
                CurrentApp.OnLicenseChanged -= handler;
                CurrentApp.Destroy();
                ConsoleUtilsManager.Create();
            }
        }
    }
}
