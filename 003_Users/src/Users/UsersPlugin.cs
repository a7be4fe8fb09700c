/*
 * Declares the native Users library's entry points. Two kinds of user key appear. Most queries
 * take idx, a position in native's user list, while the events and FindUserIndexById deal in user
 * ids. An id from an event therefore goes through FindUserIndexById before it can be passed to the
 * profile, controller or picture calls. Event callbacks come in Register and Remove pairs, and the
 * asynchronous calls report through a callback instead of a return value.
 */
using System;
using System.Runtime.InteropServices;
using UnityAOT;
using XboxOne;

namespace Users
{
    /// <summary>
    /// Raw imports of the native "Users" library. Client code should use UsersManager and User,
    /// which turn these into managed objects and events.
    /// </summary>
    public class UsersPlugin
    {
        /// <summary>
        /// This plugin is the console's, so the Xbox One paths (controller pairing, app current
        /// user) are always taken.
        /// </summary>
        public static bool AmXboxOne = true;

        #region DLL Imports

        [DllImport("Users", CallingConvention = CallingConvention.StdCall)]
        public static extern int InitializePlugin(int creationFlags);

        [DllImport("Users", CallingConvention = CallingConvention.StdCall)]
        public static extern int GetNumUsers();

        /// <summary>
        /// False means the sign-in UI was not started, so the callback is not expected.
        /// </summary>
        [DllImport("Users", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.U1)]
        public static extern bool RequestSignIn(AccountPickerOptions options, UInt64 controllerId, OnSignInCompleteDelegate callback);

        [DllImport("Users", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.U1)]
        public static extern bool IsSignedIn();

        /// <summary>
        /// Maps a 64-bit tracking id to the idx that the profile and picture calls expect.
        /// </summary>
        [DllImport("Users", CallingConvention = CallingConvention.StdCall)]
        public static extern int FindUserIndexByTrackingId(UInt64 trackingId);

        /// <summary>
        /// CommonProfile is filled through the out parameter, and the one-byte bool return reports
        /// the call's outcome.
        /// </summary>
        [DllImport("Users", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.U1)]
        public static extern bool GetCommonProfile(int idx, out CommonProfile profile);

        /// <summary>
        /// Returns -1 when no user with that id is on the console.
        /// </summary>
        [DllImport("Users", CallingConvention = CallingConvention.StdCall)]
        public static extern int FindUserIndexById(int id);

        /// <summary>
        /// Only pointers are copied into the struct here, so its string and array properties depend
        /// on the native memory those pointers refer to.
        /// </summary>
        [DllImport("Users", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.U1)]
        public static extern bool GetPlatformProfile(int idx, out PlatformProfile profile);

        /// <summary>
        /// Native fills at most capacity ids into the buffer and the count it wrote.
        /// </summary>
        [DllImport("Users", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.U1)]
        public static extern bool GetPairedControllerIds(int idx, [Out] UInt64[] controllerIds, int capacity, out int count);

        /// <summary>
        /// A true return only means the request started, and the picture arrives later through the
        /// callback. The delegate must stay referenced from managed code until then, because the
        /// function pointer native holds does not keep the delegate from being collected.
        /// </summary>
        [DllImport("Users", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.U1)]
        public static extern bool GetGamerPictureAsync(int idx, Picture.Size size, ObjectResultCallback callback, IntPtr userData);

        /// <summary>
        /// Same contract as the gamer picture: an idx, a size, a callback kept alive until it
        /// fires, and userData handed to native along with it.
        /// </summary>
        [DllImport("Users", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.U1)]
        public static extern bool GetApplicationPictureAsync(int idx, Picture.Size size, ObjectResultCallback callback, IntPtr userData);

        /// <summary>
        /// Takes a user id, not an index, unlike the profile calls.
        /// </summary>
        [DllImport("Users", CallingConvention = CallingConvention.StdCall)]
        public static extern void SetTraceLevelForUsersLiveContext(int id, XboxServicesDiagnosticsTraceLevel traceLevel);

        /// <summary>
        /// Returns a user id, which FindUserIndexById turns into an idx.
        /// </summary>
        [DllImport("Users", CallingConvention = CallingConvention.StdCall)]
        public static extern int GetAppCurrentUserId();

        /// <summary>
        /// Native keeps each function pointer until the matching Remove call, so the caller keeps
        /// the delegate alive and passes the same instance to Remove.
        /// </summary>
        [DllImport("Users", CallingConvention = CallingConvention.StdCall)]
        public static extern void RegisterUsersChangedCallback(OnUserChangeDelegate callback);

        [DllImport("Users", CallingConvention = CallingConvention.StdCall)]
        public static extern void RemoveUsersChangedCallback(OnUserChangeDelegate callback);

        /// <summary>
        /// Signed in, signed out and display-info changed all use OnUserObjectHasChangedDelegate
        /// and pass only an id, so a handler must look the user up itself.
        /// </summary>
        [DllImport("Users", CallingConvention = CallingConvention.StdCall)]
        public static extern void RegisterUserSignedInCallback(OnUserObjectHasChangedDelegate callback);

        [DllImport("Users", CallingConvention = CallingConvention.StdCall)]
        public static extern void RemoveUserSignedInCallback(OnUserObjectHasChangedDelegate callback);

        [DllImport("Users", CallingConvention = CallingConvention.StdCall)]
        public static extern void RegisterUserSignedOutCallback(OnUserObjectHasChangedDelegate callback);

        [DllImport("Users", CallingConvention = CallingConvention.StdCall)]
        public static extern void RemoveUserSignedOutCallback(OnUserObjectHasChangedDelegate callback);

        [DllImport("Users", CallingConvention = CallingConvention.StdCall)]
        public static extern void RegisterUserDisplayInfoChangedCallback(OnUserObjectHasChangedDelegate callback);

        [DllImport("Users", CallingConvention = CallingConvention.StdCall)]
        public static extern void RemoveUserDisplayInfoChangedCallback(OnUserObjectHasChangedDelegate callback);

        [DllImport("Users", CallingConvention = CallingConvention.StdCall)]
        public static extern void RegisterUserSignOutStartedCallback(OnUserSignOutStartedDelegate callback);

        [DllImport("Users", CallingConvention = CallingConvention.StdCall)]
        public static extern void RemoveUserSignOutStartedCallback(OnUserSignOutStartedDelegate callback);

        /// <summary>
        /// The audio-device events use the generic ObjectResultCallback. The AudioDevice*EventArgs
        /// classes take an IntPtr handle to these events' native args and dispose it.
        /// </summary>
        [DllImport("Users", CallingConvention = CallingConvention.StdCall)]
        public static extern void RegisterAudioDeviceAddedCallback(ObjectResultCallback callback);

        [DllImport("Users", CallingConvention = CallingConvention.StdCall)]
        public static extern void RemoveAudioDeviceAddedCallback(ObjectResultCallback callback);

        [DllImport("Users", CallingConvention = CallingConvention.StdCall)]
        public static extern void RegisterAudioDeviceChangedCallback(ObjectResultCallback callback);

        [DllImport("Users", CallingConvention = CallingConvention.StdCall)]
        public static extern void RemoveAudioDeviceChangedCallback(ObjectResultCallback callback);

        [DllImport("Users", CallingConvention = CallingConvention.StdCall)]
        public static extern void RegisterAudioDeviceRemovedCallback(ObjectResultCallback callback);

        [DllImport("Users", CallingConvention = CallingConvention.StdCall)]
        public static extern void RemoveAudioDeviceRemovedCallback(ObjectResultCallback callback);

        /// <summary>
        /// controllerType arrives as an LPWStr and is marshalled to a managed string for the
        /// duration of the call.
        /// </summary>
        [DllImport("Users", CallingConvention = CallingConvention.StdCall)]
        public static extern void RegisterControllerPairingChangedNativeCallback(OnControllerPairingChangedNativeCallback callback);

        [DllImport("Users", CallingConvention = CallingConvention.StdCall)]
        public static extern void RemoveControllerPairingChangedNativeCallback(OnControllerPairingChangedNativeCallback callback);

        /// <summary>
        /// The callback takes no arguments, so GetAppCurrentUserId is how a handler reads the new
        /// current user.
        /// </summary>
        [DllImport("Users", CallingConvention = CallingConvention.StdCall)]
        public static extern void RegisterAppCurrentUserChangedCallback(AppCurrentUserChangedCallback callback);

        [DllImport("Users", CallingConvention = CallingConvention.StdCall)]
        public static extern void RemoveAppCurrentUserChangedCallback(AppCurrentUserChangedCallback callback);

        #endregion
    }
}
