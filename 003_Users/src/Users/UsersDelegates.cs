using System;
using System.Runtime.InteropServices;

namespace Users
{
    /// <summary>
    /// A user was added to or removed from the console's user list.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate void OnUserChangeDelegate(int id, [MarshalAs(UnmanagedType.U1)] bool wasAdded);

    /// <summary>
    /// Something about the user with this id changed (signed in, signed out, display info).
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate void OnUserObjectHasChangedDelegate(int id);

    /// <summary>
    /// deferral is the platform's raw sign-out deferral handle.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate void OnUserSignOutStartedDelegate(int id, IntPtr deferral);

    /// <summary>
    /// resultType is 1 when a user signed in and 0 when none did (userId -1).
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate void OnSignInCompleteDelegate(int resultType, int userId);

    /// <summary>
    /// A controller moved from one user to another; either id is -1 for no user.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate void OnControllerPairingChangedNativeCallback([MarshalAs(UnmanagedType.LPWStr)] string controllerType, UInt64 controllerId, int previousUserId, int userId);

    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate void AppCurrentUserChangedCallback();
}
