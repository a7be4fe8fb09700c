/*
 * Checks FriendsManager and SocialRelationships against the native Friends library reading
 * sample.txt. Each test instance calls StandIn.UseData and then FriendsManager.Create. Friends
 * lists arrive through the static OnFriendsListRefreshComplete event and can afterwards be read
 * back per user and social group. Relationship queries return async ops whose Value is an
 * XboxSocialRelationshipResult, and the Xuids helper flattens a result to its XUID strings in
 * order for comparison. A private export counts the callback exceptions managed code has logged,
 * so a test can check that a completion did not throw.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Friends;
using UnityAOT;
using Xunit;

namespace Tests.Plugins
{
    public class FriendsTests
    {
        // Test-only export of the stand-in: how many callback exceptions managed code has logged.
        [DllImport("Friends")]
        static extern int LoggedCallbackExceptionCount();

        public FriendsTests()
        {
            StandIn.UseData(StandIn.Sample);
            FriendsManager.Create();
        }

        static string[] Xuids(XboxSocialRelationshipResult result)
        {
            return result.Items.Select(r => r.XboxUserId).ToArray();
        }

        // F1
        [Fact]
        public void RefreshedFriendsListReadsBackAsProfiles()
        {
            FriendsList reported = null;
            FriendsManager.OnFriendsListRefreshCompleteDelegate handler = (user, type, friends) => reported = friends;
            FriendsManager.OnFriendsListRefreshComplete += handler;
            try
            {
                // User 1 has no cached list before the refresh. The list handed to the event must
                // be the very object GetFriendsListForUser returns later, holding the three sample
                // friends in order.
                Assert.False(FriendsManager.IsFriendsListForUserCached(1));
                Assert.True(FriendsManager.RefreshFriendsListForUser(1));
                Assert.True(StandIn.WaitFor(() => reported != null));

                Assert.True(FriendsManager.IsFriendsListForUserCached(1));
                Assert.Equal(3, FriendsManager.GetNumFriendsForUser(1));
                FriendsList list = FriendsManager.GetFriendsListForUser(1);
                Assert.Same(reported, list);
                Assert.Equal(new[] { "MossWalker", "TideCaller", "AshPicker" }, list.Select(f => f.Gamertag));
                FriendProfile first = list[0];
                Assert.Equal(1, first.OwnerUserId);
                Assert.Equal("Moss Walker", first.ApplicationDisplayName);
                Assert.Equal("2814000000000011", first.XboxUserId);
                Assert.Equal("840", first.Gamerscore);
                Assert.Equal("http://pictures.example/11g", first.GameDisplayPictureResizeUri);
                // Only the default group was refreshed, so the Favorites list for the same user is
                // still null.
                Assert.Null(FriendsManager.GetFriendsListForUser(1, SocialGroupType.Favorites));
            }
            finally
            {
                FriendsManager.OnFriendsListRefreshComplete -= handler;
            }
        }

        // F2
        [Fact]
        public void ProfileCardAndInvitesDialogsCloseWithSuccess()
        {
            AsyncStatus? profile = null, invites = null;
            ActionAsyncOp invitesOp = null;
            // Each handler stores the status when code is 0 and Error otherwise. A nonzero code
            // therefore fails the Completed assertion instead of passing unnoticed.
            FriendsManager.OnAsyncOpDelegate onProfile = (status, code) => profile = code == 0 ? status : AsyncStatus.Error;
            FriendsManager.OnAsyncOpDelegate onInvites = (status, code) => invites = code == 0 ? status : AsyncStatus.Error;
            FriendsManager.OnProfileDialogComplete += onProfile;
            FriendsManager.OnInvitesDialogComplete += onInvites;
            try
            {
                FriendsManager.ShowProfileCardForUser(1, "2814000000000011");
                // The invites call also hands its op to a callback. The wait needs both dialog
                // events and that op before it returns.
                FriendsManager.ShowSendInvitesForUser(1, op => invitesOp = op);
                Assert.True(StandIn.WaitFor(() => profile != null && invites != null && invitesOp != null));

                Assert.Equal(AsyncStatus.Completed, profile);
                Assert.Equal(AsyncStatus.Completed, invites);
                Assert.Equal(0u, invitesOp.Result);
                Assert.Equal((uint)AsyncStatus.Completed, invitesOp.Status);
            }
            finally
            {
                FriendsManager.OnProfileDialogComplete -= onProfile;
                FriendsManager.OnInvitesDialogComplete -= onInvites;
            }
        }

        // F3
        [Fact]
        public void SocialRelationshipQueriesAnswerFilteredRangedAndByXuid()
        {
            // All four queries for user 1 run at once. The ranged query with arguments 1 and 1
            // returns only the second of the three relationships, yet its TotalCount still reports
            // 3.
            var all = SocialRelationships.GetSocialRelationshipsAsync(1);
            var favorites = SocialRelationships.GetSocialRelationshipsFilteredAsync(1, SocialRelationship.Favorite);
            var range = SocialRelationships.GetSocialRelationshipsFilteredRangeAsync(1, SocialRelationship.All, 1, 1);
            var byXuid = SocialRelationships.GetSocialRelationshipsByXUIDAsync(1, "2814000000000012");
            Assert.True(StandIn.WaitFor(() => all.IsComplete && favorites.IsComplete && range.IsComplete && byXuid.IsComplete));

            Assert.Equal(new[] { "2814000000000011", "2814000000000012", "2814000000000013" }, Xuids(all.Value));
            Assert.Equal(new[] { "2814000000000011" }, Xuids(favorites.Value));
            // The single favorite must also be marked IsFollowingCaller and carry exactly one
            // social network, LegacyXboxLive.
            XboxSocialRelationship favorite = favorites.Value.Items[0];
            Assert.True(favorite.IsFavorite);
            Assert.True(favorite.IsFollowingCaller);
            Assert.Equal(new[] { "LegacyXboxLive" }, favorite.SocialNetworks);
            Assert.Equal(new[] { "2814000000000012" }, Xuids(range.Value));
            Assert.Equal(3u, range.Value.TotalCount);
            Assert.Equal(new[] { "2814000000000012" }, Xuids(byXuid.Value));
            Assert.False(byXuid.Value.Items[0].IsFavorite);
        }

        [Fact]
        public void SocialGroupTheEnumDoesNotDefineIsIgnored()
        {
            var seen = new List<SocialGroupType>();
            FriendsManager.OnFriendsListRefreshCompleteDelegate handler = (user, type, friends) => seen.Add(type);
            FriendsManager.OnFriendsListRefreshComplete += handler;
            try
            {
                int logged = LoggedCallbackExceptionCount();
                // Group 7 is outside the enum, yet the refresh call still returns true. Its
                // completion must neither reach the handler nor add to the logged exception count,
                // which is read beforehand for comparison.
                Assert.True(FriendsManager.RefreshFriendsListForUser(1, (SocialGroupType)7));
                Assert.True(FriendsManager.RefreshFriendsListForUser(1, SocialGroupType.Favorites));
                // Completions arrive in order, so group 7 has been delivered once Favorites arrives.
                Assert.True(StandIn.WaitFor(() => seen.Count > 0));

                Assert.Equal(new[] { SocialGroupType.Favorites }, seen);
                Assert.Equal(logged, LoggedCallbackExceptionCount());
            }
            finally
            {
                FriendsManager.OnFriendsListRefreshComplete -= handler;
            }
        }

        [Fact]
        public void PagesFollowHasNextAndGetNextAsync()
        {
            // Paging starts at 0 with pages of 2, and GetNextAsync is followed for as long as
            // HasNext holds. Three relationships give a page of two and a page of one, and once
            // the last page is reached GetNextAsync returns null.
            var op = SocialRelationships.GetSocialRelationshipsFilteredRangeAsync(1, SocialRelationship.All, 0, 2);
            Assert.True(StandIn.WaitFor(() => op.IsComplete));
            XboxSocialRelationshipResult page = op.Value;
            var pages = new List<string[]> { Xuids(page) };
            while (page.HasNext)
            {
                var next = page.GetNextAsync(2);
                Assert.True(StandIn.WaitFor(() => next.IsComplete));
                page = next.Value;
                pages.Add(Xuids(page));
            }

            Assert.Equal(new[] { new[] { "2814000000000011", "2814000000000012" }, new[] { "2814000000000013" } }, pages);
            Assert.Equal(3u, page.TotalCount);
            Assert.Null(page.GetNextAsync(2));
        }
    }
}
