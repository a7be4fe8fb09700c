using System;
using ConsoleUtils;
using UnityAOT;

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
            const int user = 1;
            ConsoleUtilsManager.Create();
            Console.WriteLine("online state: " + ConsoleUtilsManager.GetOnlineState());

            BandwidthMeasurements bandwidth = null;
            ConsoleUtilsManager.OnNewBandwidthDataAvailable += info => bandwidth = info;
            ConsoleUtilsManager.RequestBandwidthInfoRefresh();
            Program.WaitFor(() => bandwidth != null);
            if (bandwidth != null)
            {
                Console.WriteLine("bandwidth: up " + bandwidth.uploadBPS + " bps, down " + bandwidth.downloadBPS + " bps");
            }

            ActionAsyncOp epg = ConsoleUtilsManager.ShowEpg(user);
            Console.WriteLine("EPG shown, popup visible: " + ConsoleUtilsManager.IsPopupVisible);
            Program.WaitFor(() => epg == null || epg.IsComplete);
            Console.WriteLine("EPG closed with result " + (epg == null ? "(not started)" : epg.Result.ToString()) + ", popup visible: " + ConsoleUtilsManager.IsPopupVisible);

            string[] friends = { "2814000000000002", "2814000000000003" };
            GetObjectAsyncOp<PeopleList> picker = ConsoleUtilsManager.ShowPeoplePickerUIAsync(user, "Invite whom?", friends, friends, 1, 1);
            Program.WaitFor(() => picker == null || picker.IsComplete);
            if (picker != null && picker.Value != null)
            {
                Console.WriteLine("people picked: " + string.Join(", ", picker.Value));
            }

            GetPODAsyncOp<bool> snap = ConsoleUtilsManager.TrySnapSelf();
            Program.WaitFor(() => snap == null || snap.IsComplete);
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
            LicenseInformation licence = CurrentApp.LicenseInformation;
            if (licence != null)
            {
                Console.WriteLine("licence: active " + licence.IsActive + ", trial " + licence.IsTrial);
                foreach (var product in licence.ProductLicenses)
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
                Console.WriteLine("purchase request: result 0x" + purchase.Result.ToString("X8"));
            }
            CurrentApp.Destroy();
        }
    }
}
