/*
 * Keeps a static list of User objects in step with the native Users plugin and relays the plugin's
 * native callbacks as managed static events. Create initializes the plugin, then builds the single
 * instance, whose constructor registers every callback thunk, and then fills the list; Destroy
 * disposes the instance, which removes the same thunks. Each thunk refreshes or rebuilds the
 * affected User objects before or after raising its event, and it logs any exception through
 * UsersLog rather than letting it reach native code. The profile, controller and picture queries
 * are thin wrappers over the plugin, keyed by native user index.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;
using XboxOne;
using UnityAOT;
using UnityPlugin;

namespace Users
{
    public class UsersManager : IDisposable
    {
        #region Constructor

        /// <summary>
        /// Order matters here. The plugin must be initialized before the constructor registers
        /// callbacks, and the Users list exists only once the constructor has run, so
        /// RefreshUsersList has to come last.
        /// </summary>
        public static void Create(int creationFlags = 0)
        {
            UsersPlugin.InitializePlugin(creationFlags);

            gInstance = new UsersManager();
            RefreshUsersList();
        }

        /// <summary>
        /// This only unregisters the native callbacks. The static Users list and all static event
        /// subscriptions are left as they are, so they survive a later Create.
        /// </summary>
        public static void Destroy()
        {
            if (gInstance != null)
            {
                gInstance.Dispose();
                gInstance = null;
            }
        }

        private static UsersManager gInstance = null;

        #endregion

        #region Callbacks

        public delegate void OnAudioDeviceAddedDelegate(AudioDeviceAddedEventArgs args);
        public delegate void OnAudioDeviceChangedDelegate(AudioDeviceChangedEventArgs args);
        public delegate void OnAudioDeviceRemovedDelegate(AudioDeviceRemovedEventArgs args);

        /// <summary>
        /// The delegates handed to native code are held in static fields so the garbage collector
        /// does not reclaim them while the plugin still calls them. The Remove calls in Dispose
        /// must receive these same instances.
        /// </summary>
        private static OnUserChangeDelegate gOnUserChangedThunk = new OnUserChangeDelegate(OnUsersChangedThunk);
        private static OnUserObjectHasChangedDelegate gOnUserSignInThunk = new OnUserObjectHasChangedDelegate(OnUserSignInThunk);
        private static OnUserObjectHasChangedDelegate gOnUserSignOutThunk = new OnUserObjectHasChangedDelegate(OnUserSignOutThunk);
        private static OnUserObjectHasChangedDelegate gOnDisplayInfoChangedThunk = new OnUserObjectHasChangedDelegate(OnDisplayInfoChangedThunk);
        private static OnUserSignOutStartedDelegate gOnUserSignOutStartedThunk = new OnUserSignOutStartedDelegate(OnUserSignOutStartedThunk);
        private static ObjectResultCallback gOnAudioDeviceAddedThunk = new ObjectResultCallback(OnAudioDeviceAddedThunk);
        private static ObjectResultCallback gOnAudioDeviceChangedThunk = new ObjectResultCallback(OnAudioDeviceChangedThunk);
        private static ObjectResultCallback gOnAudioDeviceRemovedThunk = new ObjectResultCallback(OnAudioDeviceRemovedThunk);
        private static OnSignInCompleteDelegate gRequestSignInOnSignInCompleteThunk = new OnSignInCompleteDelegate(RequestSignInOnSignInCompleteThunk);
        private static ObjectResultCallback gGetPictureAsyncResultThunk = new ObjectResultCallback(GetPictureAsyncResultThunk);

        public static event OnUserChangeDelegate OnUsersChanged;
        public static event OnUserObjectHasChangedDelegate OnUserSignIn;
        public static event OnUserObjectHasChangedDelegate OnUserSignOut;
        public static event OnUserObjectHasChangedDelegate OnDisplayInfoChanged;
        public static event OnSignInCompleteDelegate OnSignInComplete;
        public static event OnUserSignOutStartedDelegate OnSignOutStarted;
        public static event OnAudioDeviceAddedDelegate OnAudioDeviceAdded;
        public static event OnAudioDeviceChangedDelegate OnAudioDeviceChanged;
        public static event OnAudioDeviceRemovedDelegate OnAudioDeviceRemoved;

        [MonoPInvokeCallback(typeof(ObjectResultCallback))]
        public static void OnAudioDeviceAddedThunk(uint hresult, IntPtr lresult, IntPtr userData)
        {
            // Exceptions must not unwind into the native caller, so every thunk catches everything
            // and logs the formatted exception instead.
            try
            {
                // The event args are decoded from the native pointer only when someone is
                // subscribed. The event is raised only if the decoded user id matches a cached
                // User, and that User is refreshed first.
                if (OnAudioDeviceAdded != null)
                {
                    AudioDeviceAddedEventArgs args = new AudioDeviceAddedEventArgs(lresult);
                    args.User = FindUserById(args.UserId);
                    if (args.User != null)
                    {
                        args.User.Refresh();
                        OnAudioDeviceAdded(args);
                    }
                }
            }
            catch (Exception ex)
            {
                UsersLog.LogCallbackException(UnityPlugin.Utils.FormatException(ex));
            }
        }

        [MonoPInvokeCallback(typeof(ObjectResultCallback))]
        public static void OnAudioDeviceChangedThunk(uint hresult, IntPtr lresult, IntPtr userData)
        {
            try
            {
                if (OnAudioDeviceChanged != null)
                {
                    AudioDeviceChangedEventArgs args = new AudioDeviceChangedEventArgs(lresult);
                    args.User = FindUserById(args.UserId);
                    // As in the added thunk, an audio change for an id with no cached User is
                    // dropped without raising the event.
                    if (args.User != null)
                    {
                        args.User.Refresh();
                        OnAudioDeviceChanged(args);
                    }
                }
            }
            catch (Exception ex)
            {
                UsersLog.LogCallbackException(UnityPlugin.Utils.FormatException(ex));
            }
        }

        [MonoPInvokeCallback(typeof(ObjectResultCallback))]
        public static void OnAudioDeviceRemovedThunk(uint hresult, IntPtr lresult, IntPtr userData)
        {
            try
            {
                if (OnAudioDeviceRemoved != null)
                {
                    AudioDeviceRemovedEventArgs args = new AudioDeviceRemovedEventArgs(lresult);
                    args.User = FindUserById(args.UserId);
                    // A removal for an id with no cached User is likewise dropped.
                    if (args.User != null)
                    {
                        args.User.Refresh();
                        OnAudioDeviceRemoved(args);
                    }
                }
            }
            catch (Exception ex)
            {
                UsersLog.LogCallbackException(UnityPlugin.Utils.FormatException(ex));
            }
        }

        [MonoPInvokeCallback(typeof(OnSignInCompleteDelegate))]
        public static void RequestSignInOnSignInCompleteThunk(int resultType, int userId)
        {
            try
            {
                // The user list is updated only when a subscriber exists. Without one, a completed
                // sign-in leaves Users unchanged until another callback updates it.
                if (OnSignInComplete != null)
                {
                    UpdateUserListNonDestructively();
                    OnSignInComplete(resultType, userId);
                }
            }
            catch (Exception ex)
            {
                UsersLog.LogCallbackException(UnityPlugin.Utils.FormatException(ex));
            }
        }


        [MonoPInvokeCallback(typeof(OnUserChangeDelegate))]
        public static void OnUsersChangedThunk(int id, bool wasAdded)
        {
            try
            {
                // The list is updated before the event is raised, so handlers can already find an
                // added user through FindUserById.
                UpdateUserListNonDestructively();
                if (OnUsersChanged != null)
                    OnUsersChanged(id, wasAdded);
            }
            catch (Exception ex)
            {
                UsersLog.LogCallbackException(UnityPlugin.Utils.FormatException(ex));
            }
        }

        [MonoPInvokeCallback(typeof(OnUserObjectHasChangedDelegate))]
        public static void OnUserSignInThunk(int id)
        {
            try
            {
                UpdateUserListNonDestructively();
                if (OnUserSignIn != null)
                    OnUserSignIn(id);
            }
            catch (Exception ex)
            {
                UsersLog.LogCallbackException(UnityPlugin.Utils.FormatException(ex));
            }
        }

        [MonoPInvokeCallback(typeof(OnUserObjectHasChangedDelegate))]
        public static void OnUserSignOutThunk(int id)
        {
            try
            {
                // Here the event is raised before the list is updated, so handlers can still look
                // up the signing-out user, whom the update may remove.
                if (OnUserSignOut != null)
                    OnUserSignOut(id);
                UpdateUserListNonDestructively();
            }
            catch (Exception ex)
            {
                UsersLog.LogCallbackException(UnityPlugin.Utils.FormatException(ex));
            }
        }

        [MonoPInvokeCallback(typeof(OnUserObjectHasChangedDelegate))]
        public static void OnDisplayInfoChangedThunk(int id)
        {
            try
            {
                // The matching User is refreshed and notified before the static event fires, so
                // per-user handlers see the new data first.
                var user = FindUserById(id);
                if (user != null)
                {
                    user.Refresh();
                    user.NotifyOfDisplayInfoChange();
                }
                if (OnDisplayInfoChanged != null)
                    OnDisplayInfoChanged(id);
            }
            catch (Exception ex)
            {
                UsersLog.LogCallbackException(UnityPlugin.Utils.FormatException(ex));
            }
        }

        [MonoPInvokeCallback(typeof(OnUserSignOutStartedDelegate))]
        public static void OnUserSignOutStartedThunk(int id, IntPtr deferral)
        {
            try
            {
                // The deferral pointer is passed to handlers unchanged as an IntPtr.
                if (OnSignOutStarted != null)
                    OnSignOutStarted(id, deferral);
            }
            catch (Exception ex)
            {
                UsersLog.LogCallbackException(UnityPlugin.Utils.FormatException(ex));
            }
        }
        #endregion

        #region Platform Agnosticism

        #region Properties

        public static int NumUsers
        {
            get
            {
                // This is asked of native on every read, so it can differ from Users.Count until
                // the list is next updated.
                return UsersPlugin.GetNumUsers();
            }
        }

        #endregion

        #region Events

        public delegate void GetPictureAsyncResultThunkType(uint result, IntPtr data, IntPtr userData);

        public delegate void OnSignOutStartedDelegate(int userId, SignOutDeferral deferral);

        #endregion

        #region User Management

        public static event OnControllerPairingChangedDelegate OnControllerPairingChanged;
        public delegate void OnControllerPairingChangedDelegate(string controllerType, UInt64 controllerId, User previousUser, User user);

        public delegate void OnAsyncPngReceived(uint hresult, byte[] pngData, int requestId, int userId);
        private static Dictionary<int, OnAsyncPngReceived> ImageLoadingCallbacks = new Dictionary<int, OnAsyncPngReceived>();

        /// <summary>
        /// If the native request fails to start, subscribers are told at once with result 0 and
        /// user id -1, so anyone waiting on OnSignInComplete still gets a completion. The default
        /// controller id, UInt64.MaxValue, is passed through as is.
        /// </summary>
        public static bool RequestSignIn(AccountPickerOptions options, UInt64 controllerId = UInt64.MaxValue)
        {
            bool result = UsersPlugin.RequestSignIn(options, controllerId, gRequestSignInOnSignInCompleteThunk);
            if (!result && OnSignInComplete != null)
            {
                OnSignInComplete(0, -1);
            }
            return result;
        }

        public static bool IsSomeoneSignedIn
        {
            get
            {
                return UsersPlugin.IsSignedIn();
            }
        }

        /// <summary>
        /// Linear search of the cached list by Id, not by native index. It returns the first match,
        /// or null if there is none.
        /// </summary>
        public static User FindUserById(int id)
        {
            for (int i = 0; i < Users.Count; i++)
            {
                if (Users[i].Id == id)
                    return Users[i];
            }
            return null;
        }

        /// <summary>
        /// Returns the position in the managed Users list, unlike FindUserIndexById, which asks
        /// native for the native index.
        /// </summary>
        public static int FindUserIdxById(int id)
        {
            for (int i = 0; i < Users.Count; i++)
            {
                if (Users[i].Id == id)
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Native turns the tracking id into an index, which is then matched against each cached
        /// User's Index. A miss on either side gives null.
        /// </summary>
        public static User FindUserByTrackingId(ulong trackingId)
        {
            return FindUserWithIndex(UsersPlugin.FindUserIndexByTrackingId(trackingId));
        }

        public static bool GetCommonProfile(int idx, out CommonProfile profile)
        {
            return UsersPlugin.GetCommonProfile(idx, out profile);
        }

        public static int FindUserIndexById(int id)
        {
            return UsersPlugin.FindUserIndexById(id);
        }

        /// <summary>
        /// Discards all existing User objects and builds new ones, one per native index from 0 to
        /// NumUsers-1. Handlers attached to the old objects no longer fire, so
        /// UpdateUserListNonDestructively is the way to keep them.
        /// </summary>
        public static void RefreshUsersList()
        {
            Users.Clear();
            int numUsers = NumUsers;
            for (int i = 0; i < numUsers; i++)
            {
                User user = new User(i);
                Users.Add(user);
            }
        }

        /// <summary>
        /// Create must run before any static lookup, since Users is first assigned here.
        /// </summary>
        private UsersManager()
        {
            // pre-register for all callbacks
            UsersPlugin.RegisterUsersChangedCallback(gOnUserChangedThunk);
            UsersPlugin.RegisterUserSignedInCallback(gOnUserSignInThunk);
            UsersPlugin.RegisterUserSignedOutCallback(gOnUserSignOutThunk);
            UsersPlugin.RegisterUserDisplayInfoChangedCallback(gOnDisplayInfoChangedThunk);
            UsersPlugin.RegisterUserSignOutStartedCallback(gOnUserSignOutStartedThunk);
            UsersPlugin.RegisterAudioDeviceAddedCallback(gOnAudioDeviceAddedThunk);
            UsersPlugin.RegisterAudioDeviceChangedCallback(gOnAudioDeviceChangedThunk);
            UsersPlugin.RegisterAudioDeviceRemovedCallback(gOnAudioDeviceRemovedThunk);

            Users = new List<User>();

            // The Xbox One-only callbacks are registered after the common ones.
            PlatformSpecificInit();
        }

        public void Dispose()
        {
            // Cleanup runs in reverse: the platform-specific callbacks go first, then the common
            // ones. Each Remove call gets the same delegate instance that was registered.
            PlatformSpecificCleanup();
            UsersPlugin.RemoveUsersChangedCallback(gOnUserChangedThunk);
            UsersPlugin.RemoveUserSignedInCallback(gOnUserSignInThunk);
            UsersPlugin.RemoveUserSignedOutCallback(gOnUserSignOutThunk);
            UsersPlugin.RemoveUserDisplayInfoChangedCallback(gOnDisplayInfoChangedThunk);
            UsersPlugin.RemoveUserSignOutStartedCallback(gOnUserSignOutStartedThunk);
            UsersPlugin.RemoveAudioDeviceAddedCallback(gOnAudioDeviceAddedThunk);
            UsersPlugin.RemoveAudioDeviceChangedCallback(gOnAudioDeviceChangedThunk);
            UsersPlugin.RemoveAudioDeviceRemovedCallback(gOnAudioDeviceRemovedThunk);
        }

        /// <summary>
        /// Shared by every static member. RefreshUsersList clears this list in place, but
        /// UpdateUserListNonDestructively assigns a new list, so a reference kept to the old list
        /// goes stale.
        /// </summary>
        public static List<User> Users;

        /// <summary>
        /// Matches on the native Index stored in each User, so the result is only correct once
        /// those Index values have been updated.
        /// </summary>
        private static User FindUserWithIndex(int idx)
        {
            for (int i = 0; i < Users.Count; i++)
            {
                if (Users[i].Index == idx)
                    return Users[i];
            }
            return null;
        }

        /// <summary>
        /// Updates the User objects in the UsersManager.Users list, without destroying User objects.
        /// This allows us to preserve User objects in bindings for Unity.
        /// </summary>
        public static void UpdateUserListNonDestructively()
        {
            // Walks backward so that RemoveAt does not shift entries not yet visited. Each User's
            // Index is re-read from native by Id. An Index of -1 means the user is gone, so that
            // user is notified and dropped; any other user is refreshed.
            for (int i = Users.Count - 1; i >= 0; i--)
            {
                Users[i].Index = UsersPlugin.FindUserIndexById(Users[i].Id);
                if (Users[i].Index == -1)
                {
                    Users[i].NotifyOfUserRemoval();
                    Users.RemoveAt(i);
                }
                else
                    Users[i].Refresh();
            }

            // Add new users
            var numUsers = NumUsers;
            // The second pass rebuilds the list in native index order, reusing the surviving User
            // for each index and creating one only where none exists. Example: native reports 3
            // users and surviving users now hold indexes 0 and 2, so index 1 gets a new User while
            // the other two keep their object identity.
            var newUsersList = new List<User>();
            for (int i = 0; i < numUsers; i++)
            {
                User user = FindUserWithIndex(i);
                if (user == null)
                    user = new User(i);
                newUsersList.Add(user);
            }
            Users = newUsersList;
        }

        public static bool GetPlatformProfile(int idx, out PlatformProfile profile)
        {
            return UsersPlugin.GetPlatformProfile(idx, out profile);
        }

        public static List<UInt64> GetPairedControllerIds(int idx)
        {
            // Returns null on any other platform, and also when the native call fails, which is
            // logged.
            if (UsersPlugin.AmXboxOne)
            {
                int actualControllerCount;
                // The buffer holds 9 ids, and the count reported back by native sets how many of
                // them are copied into the list.
                UInt64[] allControllerIdsArray = new UInt64[9];
                bool success = UsersPlugin.GetPairedControllerIds(idx, allControllerIdsArray, 9, out actualControllerCount);
                if (!success)
                {
                    UsersLog.LogError("GetPairedControllerIds failed for user idx " + idx);
                    return null;
                }
                else
                {
                    List<UInt64> allControllerIds = new List<ulong>(actualControllerCount);
                    for (int i = 0; i < actualControllerCount; i++)
                    {
                        allControllerIds.Add(allControllerIdsArray[i]);
                    }
                    return allControllerIds;
                }
            }

            return null;
        }

        [MonoPInvokeCallback(typeof(GetPictureAsyncResultThunkType))]
        public static void GetPictureAsyncResultThunk(uint result, IntPtr data, IntPtr userData)
        {
            try
            {
                // userData is the handle that GetGamerPictureAsync or GetApplicationPictureAsync
                // passed in. It is resolved back to the pending operation, which is completed with
                // the native result and then has its handle released.
                GetObjectAsyncOp<PicturePngData> op = AsyncOp<GetObjectAsyncOp<PicturePngData>>.GetMyObject(userData);
                if (op != null)
                {
                    op.Complete(result, data);
                    op.FreeHandle();
                }
            }
            catch (Exception ex)
            {
                UsersLog.LogCallbackException(UnityPlugin.Utils.FormatException(ex));
            }
        }

        public static GetObjectAsyncOp<PicturePngData> GetGamerPictureAsync(int idx, Picture.Size userPictureSize, GetObjectAsyncOp<PicturePngData>.GetObjectAsyncCallback callback)
        {
            // The operation's handle travels to native as userData and comes back through
            // GetPictureAsyncResultThunk. Validate receives the native call's return value.
            GetObjectAsyncOp<PicturePngData> op = new GetObjectAsyncOp<PicturePngData>(callback);
            return op.Validate(UsersPlugin.GetGamerPictureAsync(idx, userPictureSize, gGetPictureAsyncResultThunk, op.GetHandle()));
        }

        public static GetObjectAsyncOp<PicturePngData> GetApplicationPictureAsync(int idx, Picture.Size userPictureSize, GetObjectAsyncOp<PicturePngData>.GetObjectAsyncCallback callback)
        {
            // Same flow as GetGamerPictureAsync, sharing the same result thunk.
            GetObjectAsyncOp<PicturePngData> op = new GetObjectAsyncOp<PicturePngData>(callback);
            return op.Validate(UsersPlugin.GetApplicationPictureAsync(idx, userPictureSize, gGetPictureAsyncResultThunk, op.GetHandle()));
        }

        public static void SetTraceLevelForUsersLiveContext(int id, XboxServicesDiagnosticsTraceLevel traceLevel)
        {
            UsersPlugin.SetTraceLevelForUsersLiveContext(id, traceLevel);
        }

        /// <summary>
        /// Compares against the UID string cached at the last Refresh, using ordinal string
        /// equality. It returns null if no cached user matches.
        /// </summary>
        public static User FindUserByXUID(string xuid)
        {
            for (int i = 0; i < Users.Count; i++)
            {
                if (Users[i].UID == xuid)
                {
                    return Users[i];
                }
            }
            return null;
        }

        public static User GetAppCurrentUser()
        {
            // Native supplies the id, which must match a cached User; otherwise the result is
            // null.
            return FindUserById(UsersPlugin.GetAppCurrentUserId());
        }

        public delegate void OnRenderThreadEventRequestRequiredDelegate(int eventId);

        #endregion

        #endregion

        #region Platform Specific

        private void PlatformSpecificInit()
        {
            // Controller pairing and app-current-user callbacks are registered only on Xbox One,
            // and cleanup checks the same flag so they are removed only where they were added.
            if (UsersPlugin.AmXboxOne)
            {
                UsersPlugin.RegisterControllerPairingChangedNativeCallback(gOnControllerPairingChangedNativeThunk);
                UsersPlugin.RegisterAppCurrentUserChangedCallback(gAppCurrentUserChangedThunk);
            }
        }

        private void PlatformSpecificCleanup()
        {
            if (UsersPlugin.AmXboxOne)
            {
                UsersPlugin.RemoveControllerPairingChangedNativeCallback(gOnControllerPairingChangedNativeThunk);
                UsersPlugin.RemoveAppCurrentUserChangedCallback(gAppCurrentUserChangedThunk);
            }
        }

        /// <summary>
        /// Held static like the other thunks, so the delegate stays reachable while native code can
        /// call it.
        /// </summary>
        private static OnControllerPairingChangedNativeCallback gOnControllerPairingChangedNativeThunk = new OnControllerPairingChangedNativeCallback(OnControllerPairingChangedThunk);

        [MonoPInvokeCallback(typeof(OnControllerPairingChangedNativeCallback))]
        public static void OnControllerPairingChangedThunk([MarshalAs(UnmanagedType.LPWStr)] string controllerType, UInt64 controllerId, int previousUserId, int userId)
        {
            try
            {
                // Either lookup may give null, and handlers then receive null for that side.
                User previousUser = FindUserById(previousUserId);
                User user = FindUserById(userId);
                // The local controller lists are patched here, subscribed or not, rather than
                // re-queried, since each User reads them from native only once. A null list (the
                // query failed) stays null.
                if (previousUser != null && previousUser.pairedControllerIds != null)
                {
                    previousUser.pairedControllerIds.Remove(controllerId);
                }
                if (user != null && user.pairedControllerIds != null)
                {
                    user.pairedControllerIds.Add(controllerId);
                }
                if (OnControllerPairingChanged != null)
                    OnControllerPairingChanged(controllerType, controllerId, previousUser, user);
            }
            catch (Exception ex)
            {
                UsersLog.LogCallbackException(UnityPlugin.Utils.FormatException(ex));
            }
        }

        /// <summary>
        /// Raised with no arguments, so handlers can call GetAppCurrentUser to find the new user.
        /// </summary>
        public static event AppCurrentUserChangedCallback OnAppCurrentUserChanged;
        private static AppCurrentUserChangedCallback gAppCurrentUserChangedThunk = new AppCurrentUserChangedCallback(OnAppCurrentUserChangedCallbackThunk);

        [MonoPInvokeCallback(typeof(AppCurrentUserChangedCallback))]
        public static void OnAppCurrentUserChangedCallbackThunk()
        {
            try
            {
                if (OnAppCurrentUserChanged != null)
                {
                    OnAppCurrentUserChanged();
                }
            }
            catch (Exception ex)
            {
                UsersLog.LogCallbackException(UnityPlugin.Utils.FormatException(ex));
            }
        }
        #endregion
    }
}
