/*
 * Walks one signed-in user through the console utility calls in sequence. Each call is started,
 * then waited on with Program.WaitFor until its op completes or the start returned no op, then
 * printed. The Users and ConsoleUtils managers are created before any call, since the user id and
 * title values come from them. CurrentApp is created before the store calls and destroyed at the
 * end.
 */
using System;
using System.Linq;
using ConsoleUtils;
using UnityAOT;
using Users;

namespace Examples.Plugins
{
    /// <summary>
    /// ConsoleUtils as a game uses it: network state, bandwidth, system screens, people picker,
    /// snapping, a signed request, the title identity and the store.
    /// </summary>
    static class ConsoleUtilsExample
    {
        public static void Run()
        {
            UsersManager.Create();
            ConsoleUtilsManager.Create();
            // First throws InvalidOperationException when no user is signed in, which ends the
            // example.
            User me = UsersManager.Users.First(u => u.IsSignedIn);
            int user = me.Id;
            Console.WriteLine("online state: " + ConsoleUtilsManager.GetOnlineState());

            BandwidthMeasurements bandwidth = null;
            // The handler is subscribed before the refresh request so that data arriving at once
            // is not missed; the lambda stores the latest measurement for the wait below.
            ConsoleUtilsManager.OnNewBandwidthDataAvailable += info => bandwidth = info;
            ConsoleUtilsManager.RequestBandwidthInfoRefresh();
            Program.WaitFor(() => bandwidth != null);
            if (bandwidth != null)
            {
                Console.WriteLine("bandwidth: up " + bandwidth.uploadBPS + " bps, down " + bandwidth.downloadBPS + " bps");
            }

            ActionAsyncOp epg = ConsoleUtilsManager.ShowEpg(user);
            // The wait treats a null op as done, so a call that returned no op does not hold the
            // wait on IsComplete.
            Program.WaitFor(() => epg == null || epg.IsComplete);
            Console.WriteLine("EPG closed with result " + (epg == null ? "(not started)" : epg.Result.ToString()) + ", popup visible: " + ConsoleUtilsManager.IsPopupVisible);

            // Collects the UIDs of every other user; with only one user in the list, the array is
            // empty.
            string[] others = UsersManager.Users.Where(u => u != me).Select(u => u.UID).ToArray();
            GetObjectAsyncOp<PeopleList> picker = ConsoleUtilsManager.ShowPeoplePickerUIAsync(user, "Invite whom?", others, others, 1, 1);
            Program.WaitFor(() => picker == null || picker.IsComplete);
            if (picker != null && picker.Value != null)
            {
                Console.WriteLine("people picked: " + string.Join(", ", picker.Value));
            }

            GetPODAsyncOp<bool> snap = ConsoleUtilsManager.TrySnapSelf();
            Program.WaitFor(() => snap == null || snap.IsComplete);
            // A null op and a completed op whose Value is false both print false.
            Console.WriteLine("snapped self: " + (snap != null && snap.Value));

            GetObjectAsyncOp<GetTokenAndSignatureResult> token = ConsoleUtilsManager.GetTokenAndSignatureAsync(user, "POST", "https://example.test/scores", "", "{\"score\":42}");
            Program.WaitFor(() => token == null || token.IsComplete);
            if (token != null && token.Value != null)
            {
                Console.WriteLine("token: " + token.Value.Token + ", signature: " + token.Value.Signature);
            }

            Console.WriteLine("title " + ConsoleUtilsManager.TitleId() + " (0x" + ConsoleUtilsManager.TitleIdHex() + "), version " + ConsoleUtilsManager.Version()
                + ", scid " + ConsoleUtilsManager.PrimaryServiceConfigId() + ", sandbox " + ConsoleUtilsManager.SandboxId());

            CurrentApp.Create();
            LicenseInformation license = CurrentApp.LicenseInformation;
            if (license != null)
            {
                Console.WriteLine("license: active " + license.IsActive + ", trial " + license.IsTrial);
                foreach (var product in license.ProductLicenses)
                {
                    Console.WriteLine("  product " + product.Key + ": active " + product.Value.IsActive);
                }
            }
            GetObjectAsyncOp<ListingInformation> listing = CurrentApp.LoadListingInformationAsync();
            Program.WaitFor(() => listing == null || listing.IsComplete);
            if (listing != null && listing.Value != null)
            {
                Console.WriteLine("listing: " + listing.Value.Name + ", " + listing.Value.FormattedPrice);
            }
            GetStringAsyncOp purchase = CurrentApp.RequestAppPurchaseAsync(true, null);
            Program.WaitFor(() => purchase == null || purchase.IsComplete);
            if (purchase != null)
            {
                // X8 pads the result to eight hex digits, so 5 prints as 0x00000005.
                Console.WriteLine("purchase request: result 0x" + purchase.Result.ToString("X8"));
            }
            // Destroy comes after the purchase wait, once no store op is still pending.
            CurrentApp.Destroy();
        }
    }
}
