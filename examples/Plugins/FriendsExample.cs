/*
 * Runs the friends, dialog and relationship calls for the first signed-in user. Each call is
 * followed by a Program.WaitFor on a flag set by an event handler, on a callback, or on an op's
 * IsComplete. Relationship results are read page by page, two at a time, until a result reports no
 * next page.
 */
using System;
using System.Linq;
using Friends;
using UnityAOT;
using Users;

namespace Examples.Plugins
{
    /// <summary>
    /// Friends jobs for the first signed-in user: refresh and read the friends list, open the
    /// profile-card and send-invites dialogs, and page through the social relationships.
    /// </summary>
    static class FriendsExample
    {
        public static void Run()
        {
            UsersManager.Create();
            FriendsManager.Create();
            int user = UsersManager.Users.First(u => u.IsSignedIn).Id;

            bool refreshed = false;
            // The handler is subscribed before the refresh is requested, so the completion event
            // sets the flag the wait needs.
            FriendsManager.OnFriendsListRefreshComplete += (userId, type, friends) => refreshed = true;
            FriendsManager.RefreshFriendsListForUser(user);
            Program.WaitFor(() => refreshed);
            Console.WriteLine("friends of user {0}: {1} (cached: {2})", user, FriendsManager.GetNumFriendsForUser(user), FriendsManager.IsFriendsListForUserCached(user));
            foreach (FriendProfile f in FriendsManager.GetFriendsListForUser(user))
            {
                Console.WriteLine("  {0} xuid={1} gamerscore={2} name=\"{3}\"", f.Gamertag, f.XboxUserId, f.Gamerscore, f.ApplicationDisplayName);
            }

            // These are nullable so the wait can tell a pending dialog from a finished one; the
            // profile handler keeps only the status.
            AsyncStatus? profile = null;
            ActionAsyncOp invites = null;
            FriendsManager.OnProfileDialogComplete += (status, code) => profile = status;
            FriendProfile first = FriendsManager.GetFriendsListForUser(user).FirstOrDefault();
            if (first == null)
                Console.WriteLine("no friend to show a profile card for");
            else
                FriendsManager.ShowProfileCardForUser(user, first.XboxUserId);
            FriendsManager.ShowSendInvitesForUser(user, op => invites = op);
            // Without a friend no profile card is opened, so the wait then asks only for the
            // invites op.
            Program.WaitFor(() => (profile != null || first == null) && invites != null);
            Console.WriteLine("profile card closed: {0}; invites closed: {1}", first == null ? "none shown" : profile.ToString(), (AsyncStatus)invites.Status);

            var favorites = SocialRelationships.GetSocialRelationshipsFilteredAsync(user, SocialRelationship.Favorite);
            Program.WaitFor(() => favorites.IsComplete);
            Console.WriteLine("favorites: {0}", string.Join(", ", favorites.Value.Items.Select(r => r.XboxUserId)));

            var page = SocialRelationships.GetSocialRelationshipsFilteredRangeAsync(user, SocialRelationship.All, 0, 2);
            // Each pass waits for its page, prints it, then asks that result for the next two.
            // When HasNext is false, page becomes null and the loop stops, so n counts pages from
            // 1.
            for (int n = 1; page != null; n++)
            {
                Program.WaitFor(() => page.IsComplete);
                XboxSocialRelationshipResult result = page.Value;
                Console.WriteLine("relationships page {0} of total {1}:", n, result.TotalCount);
                foreach (XboxSocialRelationship r in result.Items)
                {
                    Console.WriteLine("  {0} favorite={1} following={2} networks=[{3}]", r.XboxUserId, r.IsFavorite, r.IsFollowingCaller, string.Join(",", r.SocialNetworks));
                }
                page = result.HasNext ? result.GetNextAsync(2) : null;
            }
        }
    }
}
