/*
 * Mirrors one console user in managed fields, copying them from the native common and platform
 * profiles looked up by the user's native index. Refresh reads the common profile and, only if
 * that succeeds, PlatformSpecificRefresh reads the platform profile; the constructor runs this
 * chain once. UsersManager keeps Index current and raises the removal and display-info events
 * through the two internal notify methods.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using XboxOne;

namespace Users
{
    public class User
    {
        public delegate void UserEventDelegate();
        public event UserEventDelegate OnUserRemoved;
        public event UserEventDelegate OnDisplayInfoChanged;

        /// <summary>
        /// If the common profile lookup fails, every field keeps its previous value, and the
        /// platform profile is not read either.
        /// </summary>
        public void Refresh()
        {
            CommonProfile commonProfile = new CommonProfile();
            bool gotProfile = UsersManager.GetCommonProfile(Index, out commonProfile);
            if (gotProfile)
            {
                OnlineID = commonProfile.OnlineID;
                UID = commonProfile.UID;
                Id = commonProfile.Id;
                IsSignedIn = commonProfile.IsSignedIn;
                PlatformSpecificRefresh();
            }
        }

        /// <summary>
        /// Read from native on the first PlatformSpecificRefresh only. After that, UsersManager
        /// patches it in place when pairings change. It is null when the native query fails or the
        /// platform is not Xbox One.
        /// </summary>
        public List<UInt64> pairedControllerIds = new List<UInt64>();
        private bool shouldQueryControllerIdsFromNative = true;

        internal User(int index)
        {
            Index = index;
            Refresh();
        }

        internal void NotifyOfUserRemoval()
        {
            if (OnUserRemoved != null)
                OnUserRemoved();
        }

        internal void NotifyOfDisplayInfoChange()
        {
            if (OnDisplayInfoChanged != null)
                OnDisplayInfoChanged();
        }

        public bool HasSponsor
        {
            get
            {
                // A negative SponsorId means no sponsor; the field is only written by
                // PlatformSpecificRefresh.
                return SponsorId >= 0;
            }
        }

        public bool IsSignedInLiveUser
        {
            get
            {
                return IsSignedIn && !IsGuest && !HasSponsor;
            }
        }

        public bool IsSponsoredGuest
        {
            get
            {
                return IsSignedIn && IsGuest && HasSponsor;
            }
        }

        public void PlatformSpecificRefresh()
        {
            PlatformProfile profile = new PlatformProfile();

            bool gotProfile = UsersManager.GetPlatformProfile(Index, out profile);

            // The flag is cleared even when the query returns null, so a failed query is not
            // retried for this User object.
            if (shouldQueryControllerIdsFromNative)
            {
                pairedControllerIds = UsersManager.GetPairedControllerIds(Index);
                shouldQueryControllerIdsFromNative = false;
            }

            // The profile fields are updated only when the native lookup succeeded.
            if (!gotProfile)
                return;
            OnlineHash = profile.OnlineHash;
            ApplicationDisplayName = profile.ApplicationDisplayName;
            GameDisplayName = profile.GameDisplayName;
            int[] privileges = profile.Privileges;
            // A null native array stays null rather than becoming an empty array.
            if (privileges == null)
            {
                Privileges = null;
            }
            else
            {
                Privileges = new XboxOnePrivileges[privileges.Length];
                for (int i = 0; i < privileges.Length; i++)
                {
                    // Each native int is cast straight to the enum, so the native numbering and
                    // the enum numbering must match.
                    Privileges[i] = (XboxOnePrivileges)privileges[i];
                }
            }
            AgeGroup = (XboxOneAgeGroup)profile.AgeGroup;
            GamerScore = profile.GamerScore;
            Reputation = profile.Reputation;
            IsGuest = profile.IsGuest;
            SponsorId = profile.SponsorId;
        }

        #region XBoxOne Shared Props
        /// <summary>
        /// This is the user's position in the native plugin's list. UsersManager rewrites it when
        /// users come and go, and it holds -1 while a user is being dropped.
        /// </summary>
        public int Index;
        public string OnlineID;
        public string UID;
        public int Id;
        public bool IsSignedIn;
        #endregion

        #region XBoxOne Specific Props
        public string OnlineHash;
        public string ApplicationDisplayName;
        public string GameDisplayName;
        public XboxOnePrivileges[] Privileges;
        public XboxOneAgeGroup AgeGroup;
        public UInt32 GamerScore;
        public Int32 Reputation;
        public bool IsGuest;
        public int SponsorId;
        #endregion
    }
}
