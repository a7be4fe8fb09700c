/*
 * Runs the presence calls in order for the first signed-in user, using its Users id and UID with
 * the title id from ConsoleUtilsManager. Print walks a record's devices and their titles. A title
 * presence subscription is opened before presence is set, and each set waits on both its op and a
 * change reported through the subscription. The change is reset between the two sets so the second
 * wait needs a fresh event. The subscription is disposed before the string checks.
 */
using System;
using System.Linq;
using ConsoleUtils;
using UnityAOT;
using Users;
using ZenteVan;

namespace Examples.Plugins
{
    /// <summary>
    /// ZenteVan jobs for the first signed-in user (from Users) in our title (from ConsoleUtils): read
    /// the friends' presence (all, then filtered), set one's own presence while subscribed to its
    /// changes, and verify strings.
    /// </summary>
    static class PresenceExample
    {
        static void Print(PresenceRecord r)
        {
            Console.WriteLine("  {0} {1}", r.XboxUserId, r.UserState);
            foreach (PresenceDeviceRecord d in r.PresenceDeviceRecords)
            {
                foreach (PresenceTitleRecord t in d.PresenceTitleRecords)
                {
                    // A title with no BroadcastRecord prints an empty broadcast part.
                    PresenceBroadcastRecord b = t.BroadcastRecord;
                    Console.WriteLine("    {0}: {1} ({2}) active={3} {4} \"{5}\"{6}", d.DeviceType, t.TitleName, t.TitleId, t.IsTitleActive, t.TitleViewState, t.Presence,
                        b == null ? "" : string.Format(" broadcasting on {0} to {1}", b.Provider, b.ViewerCount));
                }
            }
        }

        public static void Run()
        {
            UsersManager.Create();
            ConsoleUtilsManager.Create();
            User me = UsersManager.Users.First(u => u.IsSignedIn);
            int user = me.Id;
            string myXuid = me.UID;
            uint myTitle = ConsoleUtilsManager.TitleIdInt();
            var friends = PresenceService.GetPresenceForSocialGroupAsync(user, SocialGroupType.Friends);
            Program.WaitFor(() => friends.IsComplete);
            Console.WriteLine("friends' presence:");
            foreach (PresenceRecord r in friends.Value)
            {
                Print(r);
            }

            // Asks again with a one-element array holding our title id, at detail level Title,
            // which covers the user, the devices and the titles.
            var online = PresenceService.GetPresenceForSocialGroupAsyncEx(user, SocialGroupType.Friends, null, IntPtr.Zero, 0, new[] { myTitle }, PresenceDetailLevel.Title, true, false);
            Program.WaitFor(() => online.IsComplete);
            Console.WriteLine("friends online in our title: {0}", string.Join(", ", online.Value.Select(r => r.XboxUserId)));

            TitlePresenceState? change = null;
            TitlePresenceChangeSubscription subscription = PresenceService.SubscribeToTitlePresenceChange(user, myXuid, myTitle, (args, sub) => change = args.TitleState);
            // Presence is set only after the subscription reports Subscribed, so the change caused
            // by the set below can be seen.
            Program.WaitFor(() => subscription.State == RealTimeActivitySubscriptionState.Subscribed);
            Console.WriteLine("subscribed to {0}", subscription.ResourceUri);

            PresenceData data = PresenceService.CreatePresenceData(ConsoleUtilsManager.PrimaryServiceConfigId(), "exploring", null);
            var set = PresenceService.SetPresenceAsync(user, true, data, null);
            Program.WaitFor(() => set.IsComplete && change != null);
            Console.WriteLine("set presence: result {0}; our title {1}", set.Result, change);
            var mine = PresenceService.GetPresenceAsync(user, myXuid);
            Program.WaitFor(() => mine.IsComplete);
            Print(mine.Value);

            // Cleared so that the next wait ends only on a change that came after this point.
            change = null;
            var away = PresenceService.SetPresenceUserActiveAsync(user, false, null);
            Program.WaitFor(() => away.IsComplete && change != null);
            Console.WriteLine("set inactive: result {0}; our title {1}", away.Result, change);
            subscription.Dispose();

            var one = StringService.VerifyStringAsync(user, "Meet me by the old stinker tree");
            var several = StringService.VerifyStringsAsync(user, new[] { "Garden party", "You numbskull" });
            Program.WaitFor(() => one.IsComplete && several.IsComplete);
            // Joins the single result and the list results into one sequence, so every result
            // prints the same way.
            foreach (VerifyStringResult r in new[] { one.Value }.Concat(several.Value))
            {
                Console.WriteLine("verify: {0} {1}", r.ResultCode, r.FirstOffendingSubstring);
            }
        }
    }
}
