using System;
using System.Collections.Generic;
using System.Collections;
using System.Runtime.InteropServices;
using UnityPlugin;
using UnityAOT;

namespace Friends
{     
    /// <summary>
    /// A list of friends. Although it derives from IEnumerable and defines an indexer property, this list is completely 
    /// immutable, so it does not literally define IList.
    /// </summary>
    public class FriendsList: IEnumerable<FriendProfile>
    {
        /// <summary>
        /// Null when the list was built with a count of zero or less. Length and the enumerator
        /// treat null as empty, but the indexer throws.
        /// </summary>
        FriendProfile[] mFriendData;

        /// <summary>
        /// Every slot is pre-filled with a fresh FriendProfile, so callers can write fields through
        /// the indexer without allocating. A count of zero or less gives an empty list.
        /// </summary>
        public FriendsList(int numFriends)
        {
            if (numFriends > 0)
            {
                mFriendData = new FriendProfile[numFriends];

                for (int i = 0; i < numFriends; i++)
                {
                    mFriendData[i] = new FriendProfile();
                }
            }
            else
                mFriendData = null;
        }

        /// <summary>
        /// Gets an enumerator over the contents of the entire list.
        /// </summary>
        /// <returns></returns>
        public IEnumerator<FriendProfile> GetEnumerator()
        {
            // An empty list yields nothing instead of throwing.
            if (mFriendData == null)
                yield break;

            for (int i = 0; i < mFriendData.Length; i++)
                yield return mFriendData[i];
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// On an empty list the backing array is null and this throws NullReferenceException, so
        /// check Length first.
        /// </summary>
        public FriendProfile this[int i]
        {
            get
            {
                return mFriendData[i];
            }
            set
            {
                mFriendData[i] = value;
            }
        }

        public int Length
        {
            get
            {
                if (mFriendData == null)
                {
                    return 0;
                }
                else
                    return mFriendData.Length;
            }
        }
                                       
    }

    /// <summary>
    /// FriendsManager
    /// </summary>
    public class FriendsManager
    { 
        /// <summary>
        /// result carries the native status and resultCode the native result, cast to int.
        /// </summary>
        public delegate void OnAsyncOpDelegate(AsyncStatus result, int resultCode);
        public delegate void OnFriendsListRefreshCompleteDelegate(int userId, SocialGroupType type, FriendsList friends);

        /// <summary>
        /// Cross-platform create function for FriendsManager
        /// </summary>
        /// <param name="creationFlags"></param>
        public static void Create(int creationFlags = 0)
        {
            // Create must run before any other FriendsManager call, because the cache it allocates
            // is read by GetFriendsListForUser and by the refresh callback.
            FriendsPlugin.InitializePlugin(creationFlags);

            // Calling Create again replaces the cache and drops every list built so far.
            g_KnownFriends = new Dictionary<int, SocialGroupTable>();        
        }

        /// <summary>
        /// Cross-platform destroy function for FriendsManager
        /// </summary>
        public static void Destroy()
        {
        }

        /// <summary>
        /// Gets the number of friends in a given list for a given user.
        /// To get a valid value back, you must have previously called {@link RefreshFriendsListForUser} on the same pair.
        /// </summary>
        /// <returns>The number of friends in the list.</returns>
        /// <param name="userId">The user who owns this list. If the user is not already signed in,
        /// this function may call a blocking call that switches users until the desired one is signed in.</param>
        /// <param name="type">The kind of list. </param>
        public static int GetNumFriendsForUser(int userId, SocialGroupType type = SocialGroupType.Friends)
        {
            // Reads the count straight from native, not from the managed cache.
            return FriendsPlugin.GetNumFriendsForUser(userId, (int) type);
        }

        /// <summary>
        /// Tests whether a given friends list is cached or not.
        /// </summary>
        /// <returns>True if the list is cached, false otherwise.
        /// </returns>
        /// <param name="userId">The user who owns this list. If the user is not already signed in,
        /// this function may call a blocking call that switches users until the desired one is signed in.</param>
        /// <param name="type">The kind of list.</param>
        public static bool IsFriendsListForUserCached(int userId, SocialGroupType type = SocialGroupType.Friends)
        {
            return FriendsPlugin.IsFriendsListForUserCached(userId, (int)type);
        }

        /// <summary>
        /// Immediately returns any cached list that exists for the given user or null.
        /// </summary>
        /// <returns>The cached list with the requested contents, or null if the user has no cached lists.</returns>
        /// <param name="userId">The user who owns this list. If the user is not already signed in,
        /// this function may call a blocking call that switches users until the desired one is signed in.</param>
        /// <param name="type">The kind of list.</param>
        public static FriendsList GetFriendsListForUser(int userId, SocialGroupType type = SocialGroupType.Friends)
        {
            SocialGroupTable table;
            // Null when no refresh has completed for this user. A type that was never refreshed
            // for a known user also returns null, because its slot is still empty.
            if (g_KnownFriends.TryGetValue(userId, out table))
            {
                return table.groups[(int) type];
            }
            else
                return null;
        }
        
        /// <summary>
        /// Updates the contents of the cached list for the given user.
        /// </summary>
        /// <returns>True if the user's list was successfully updated, false otherwise.</returns>
        /// <remarks>
        /// <para>When this call completes, {@link OnFriendsListRefreshComplete} is invoked and contains
        /// the new list data.
        /// </para>
        /// <para>If you only need to fetch benign data, this should be the <b>only</b> 
        /// thing you need to do periodically to keep the friend's list data up-to-date. You can, however,
        /// call this call whenever you like, and it will always fire the event, even if the contents
        /// of the list remain the same or the update fails.</para>
        /// </remarks>
        /// <param name="userId">The user who owns this list. If the user is not already signed in,
        /// this function may call a blocking call that switches users until the desired one is signed in.</param>
        /// <param name="type">The kind of list.</param>
        public static bool RefreshFriendsListForUser(int userId, SocialGroupType type = SocialGroupType.Friends)
        {        
            // This call does not rebuild the managed cache. That happens only when native code
            // invokes the thunk.
            return FriendsPlugin.RefreshFriendsListForUser(userId, (int)type, RefreshFriendsListForUserThunk);
        }
        
        /// <summary>
        /// Called when a list refresh operation has completed.
        /// </summary>
        /// <param name="userId">The caller who owns the friends list.</param>
        /// <param name="type">The social group type of the list.</param>
        /// <param name="profiles">A list of player profiles. Will be empty if the operation failed for some reason.</param>
        public static event OnFriendsListRefreshCompleteDelegate OnFriendsListRefreshComplete;

        /// <summary>
        /// Native code calls this when a refresh finishes.
        /// </summary>
        [MonoPInvokeCallback(typeof(OnAsyncFriendsListOperationComplete))]
        public static void RefreshFriendsListForUserThunk(int userId, int type)
        {
            try
            {
                // Values not defined in SocialGroupType are ignored, and no event fires for them.
                if (!Enum.IsDefined(typeof(SocialGroupType), type))
                    return;

                // Must run before the event, so handlers and later GetFriendsListForUser calls
                // both see the fresh list.
                BuildFriendsList(userId, type);

                if (OnFriendsListRefreshComplete != null)
                {
                    SocialGroupType stype = (SocialGroupType)type;
                    OnFriendsListRefreshComplete(userId, stype, GetFriendsListForUser(userId, stype));
                }
            }
            catch (Exception e)
            {
                // Exceptions must not travel back into native code, so they are reported through
                // the native log.
                Log.LogCallbackException(Utils.FormatException(e));
            }
        }

        /// <summary>
        /// Pops up a built-in profile card associated with the given XUID.
        /// </summary>
        /// <param name="userId">The caller. If the user is not already signed in, this function may 
        /// call a blocking call that switches users until the desired one is signed in.</param>
        /// <param name="xuid">The Xbox Live identifier to pop up.</param>
        public static void ShowProfileCardForUser(int userId, string xuid)
        {
            // The native return value is ignored, and completion is reported only through
            // OnProfileDialogComplete. No userData is passed, so there is no per-call callback.
            FriendsPlugin.ShowProfileCardForUser(userId, xuid, OnProfileDialogCompleteThunk, IntPtr.Zero);
        }

        /// <summary>
        /// Called when a dialog close event has fired.
        /// </summary>
        /// <param name="result">The status of the operation.</param>
        /// <param name="resultCode">The resultCode of the operation (should be 0 if result refers to success at all).</param>
        public static event OnAsyncOpDelegate OnProfileDialogComplete;

        /// <summary>
        /// Native passes result before status, and the event takes them the other way round: status
        /// becomes the AsyncStatus and result the int code.
        /// </summary>
        [MonoPInvokeCallback(typeof(GenericActionCallback))]
        public static void OnProfileDialogCompleteThunk(uint result, uint status, IntPtr userData)
        {
            try
            {
                if (OnProfileDialogComplete != null)
                    OnProfileDialogComplete((AsyncStatus)status, (int)result);
            }
            catch (Exception e)
            {
                Log.LogCallbackException(Utils.FormatException(e));
            }
        }

        /// <summary>
        /// Shows the select players UI so the user can select people to show the invitation to.
        /// </summary>
        /// <param name="userId">The user who intends to send an invitation.</param>
        /// <param name="callback">This is an optional callback you can used in addition to the event handler if you need multiple simultaneous invocations. The event handler is invoked either way.</param>
        /// <remarks>
        /// <para>This will show some kind of dialog, so your use of the suspend/resume multicast events in {@link Lifecycle} must account for the responsiveness of the dialog.</para>
        /// </remarks>
        public static void ShowSendInvitesForUser(int userId, global::UnityAOT.ActionAsyncOp.ActionAsyncCallback callback = null)
        {
            // Without a callback, userData is zero, so the thunk skips the async op lookup and
            // only the event reports completion.
            if (callback == null)
            {
                FriendsPlugin.ShowSendInvitesForUser(userId, OnInvitesDialogCompleteThunk, IntPtr.Zero);
            }
            else
            {
                // The op's handle travels through native code as userData so the thunk can find it
                // again. Validate receives whether the native call was accepted.
                global::UnityAOT.ActionAsyncOp asyncOp = new global::UnityAOT.ActionAsyncOp(callback, Log.LogCallbackException);
                asyncOp.Validate(FriendsPlugin.ShowSendInvitesForUser(userId, OnInvitesDialogCompleteThunk, asyncOp.GetHandle()));
            }
        }

        /// <summary>
        /// Called when an invitation UI close event has fired.
        /// </summary>
        /// <param name="result">The status of the operation.</param>
        /// <param name="resultCode">The resultCode of the operation (should be 0 if result refers to success at all).</param>
        public static event OnAsyncOpDelegate OnInvitesDialogComplete;

        [MonoPInvokeCallback(typeof(GenericActionCallback))]
        public static void OnInvitesDialogCompleteThunk(uint result, uint status, IntPtr userData)
        {
            try
            {
                // The event fires for every invite dialog, before any per-call callback.
                if (OnInvitesDialogComplete != null)
                    OnInvitesDialogComplete((AsyncStatus)status, (int)result);

                // Zero userData means the call was made without a callback.
                if (IntPtr.Zero != userData)
                {
                    var asyncOp = global::UnityAOT.AsyncOp<global::UnityAOT.ActionAsyncOp>.GetMyObject(userData);
                    if (asyncOp != null)
                    {
                        asyncOp.Complete(result, status);
                        // Freed right after Complete so the handle is released once per callback.
                        asyncOp.FreeHandle();
                    }
                }
            }
            catch (Exception e)
            {
                Log.LogCallbackException(Utils.FormatException(e));
            }
        }

        /// <summary>
        /// A null native string becomes an empty string, so every string field filled by
        /// BuildFriendsList is non-null. Other pointers are copied as UTF-16.
        /// </summary>
        private static void SafeMarshal(out string outstr, IntPtr srcstr)
        {
            if (srcstr != IntPtr.Zero)
            {
                outstr = Marshal.PtrToStringUni(srcstr);
            }
            else
                outstr = "";
        }

        /// <summary>
        /// Copies the native list for this user and type into the managed cache, replacing the
        /// previous list. A count of zero or less stores an empty list rather than null, so a
        /// refreshed pair never reads back as null.
        /// </summary>
        private static void BuildFriendsList(int userId, int type)
        {
            if (!g_KnownFriends.ContainsKey(userId))
            {
                g_KnownFriends[userId] = new SocialGroupTable();
            }

            // The count is read once, and entries are then fetched by index 0 to numFriends - 1.
            int numFriends = FriendsPlugin.GetNumFriendsForUser(userId, type);

            if (numFriends > 0)
            {
                FriendsList outbuf = new FriendsList(numFriends);

                // One native struct is reused for every index. Its strings are copied out before
                // the next call overwrites it.
                _FriendProfile outElem = new _FriendProfile();
                for (int i = 0; i < numFriends; i++)
                {
                    FriendsPlugin.GetFriendsListForUser(userId, type, i, out outElem);
                    outbuf[i].OwnerUserId = outElem.OwnerUserId;
                    SafeMarshal(out outbuf[i].ApplicationDisplayName, outElem.ApplicationDisplayName);
                    SafeMarshal(out outbuf[i].ApplicationDisplayPictureResizeUri, outElem.ApplicationDisplayPictureResizeUri);
                    SafeMarshal(out outbuf[i].GameDisplayName, outElem.GameDisplayName);
                    SafeMarshal(out outbuf[i].GameDisplayPictureResizeUri, outElem.GameDisplayPictureResizeUri);
                    SafeMarshal(out outbuf[i].Gamertag, outElem.Gamertag);
                    SafeMarshal(out outbuf[i].XboxUserId, outElem.XboxUserId);
                    SafeMarshal(out outbuf[i].Gamerscore, outElem.Gamerscore);
                }

                // A new list replaces the old one, so references handed out earlier keep their old
                // contents.
                g_KnownFriends[userId].groups[type] = outbuf;
            }
            else
                g_KnownFriends[userId].groups[type] = new FriendsList(0);
        }


        /// <summary>
        /// Keyed by userId. Each value holds one list slot per SocialGroupType, indexed by the
        /// enum's int value. Null until Create runs.
        /// </summary>
        static Dictionary<int, SocialGroupTable> g_KnownFriends;

        // our side cache of the friend's list
        class SocialGroupTable
        {
            public FriendsList this[int i]
            {
                get
                {
                    return groups[i];
                }
                set
                {
                    groups[i] = value;
                }
            }

            /// <summary>
            /// One slot per SocialGroupType value, each null until that type is first refreshed.
            /// Indexing by (int)type requires the enum values to run from 0 to count - 1.
            /// </summary>
            public FriendsList[] groups = new FriendsList[Enum.GetValues(typeof(SocialGroupType)).Length];
        }

    }

    /// <summary>
    /// FriendsPlugin is a C# - C++ bridged interface to the friends system. You should really not use
    /// this directly since these functions are actually bridged functions into the UWP side of things.
    /// FriendsManager is a cleaner C# - native interface, so you will almost certainly want
    /// to use that instead.
    /// </summary>
    public class FriendsPlugin
    {

        #region Plugin APIs
        /// <summary>
        /// Internal plugin initializer. Client code should use FriendsManager.Create instead.
        /// </summary>
        /// <param name="creationFlags">METATYPE: Flags</param>
        /// <returns></returns>
        [DllImport("Friends")]
        public static extern int InitializePlugin(int creationFlags);

        /// <summary>
        /// Internal plugin updater. Client code should not use this.
        /// </summary>
        /// <returns></returns>
        [DllImport("Friends")]
        public static extern int UpdatePlugin();

        /// <summary>
        /// Internal plugin friends list query. Client code should use FriendsManager instead, since it does the conversion
        /// to more natural C# objects and supports lazy loading. 
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="type">METATYPE: Enum</param>
        /// <returns></returns>
        [DllImport("Friends")]
        public static extern int GetNumFriendsForUser(int userId, int type);

        /// <summary>
        /// Internal plugin friends list caching query. Client code should use FriendsManager instead, since it does the conversion
        /// to more natural C# objects and supports lazy loading.
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="type">METATYPE: Enum</param>
        /// <returns></returns>
        [DllImport("Friends")]
        [return: MarshalAs(UnmanagedType.U1)]
        public static extern bool IsFriendsListForUserCached(int userId, int type);

        /// <summary>
        /// Internal plugin friends list query. Client code should use FriendsManager instead, since it does the conversion
        /// to more natural C# objects and supports lazy loading.
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="type">METATYPE: Enum</param>
        /// <param name="idx"></param>
        /// <param name="profileData"></param>
        [DllImport("Friends")]
        public static extern void GetFriendsListForUser(int userId, int type, int idx, out _FriendProfile profileData);

        /// <summary>
        /// Internal plugin friends list refresh. Client code should use FriendsManager instead, since it does the conversion
        /// to more natural C# objects and supports lazy loading.
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="type">METATYPE: Enum</param>
        /// <param name="callback"></param>
        [DllImport("Friends")]
        [return: MarshalAs(UnmanagedType.U1)]
        public static extern bool RefreshFriendsListForUser(int userId, int type, OnAsyncFriendsListOperationComplete callback);

        /// <summary>
        /// Internal plugin dialog pop-up. Client code should use FriendsManager instead, since it does the conversion
        /// to more natural C# objects and supports lazy loading.
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="xuid"></param>
        /// <param name="callback"></param>
        /// <param name="userData"></param>
        [DllImport("Friends", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.U1)]
        public static extern bool ShowProfileCardForUser(int userId, [MarshalAs(UnmanagedType.LPWStr)] string xuid, GenericActionCallback callback, IntPtr userData);

        /// <summary>
        /// Internal plugin dialog pop-up. Client code should use FriendsManager instead, since it does the conversion
        /// to more natural C# objects and supports lazy loading.
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="callback"></param>
        /// <param name="userData"></param>
        [DllImport("Friends", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.U1)]
        public static extern bool ShowSendInvitesForUser(int userId, GenericActionCallback callback, IntPtr userData);

        #endregion
    }
}
