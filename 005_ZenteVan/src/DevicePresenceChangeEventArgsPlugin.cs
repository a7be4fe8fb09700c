/*
 * Declares the native ZenteVan entry points that read a device presence change event's user id,
 * device type and logged-on flag from a native pointer, and that release that native object once
 * the caller is done with it.
 */
using System;
using System.Runtime.InteropServices;

namespace ZenteVan
{
    public class DevicePresenceChangeEventArgsPlugin
    {
        #region DLL Imports

        /// <summary>
        /// Returns the user id as a raw pointer rather than a string, so the caller must marshal
        /// the native text itself.
        /// </summary>
        [DllImport("ZenteVan", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr DevicePresenceChangeEventArgs_XboxUserId(IntPtr self);

        [DllImport("ZenteVan", CallingConvention = CallingConvention.StdCall)]
        public static extern uint DevicePresenceChangeEventArgs_DeviceType(IntPtr self);

        /// <summary>
        /// Comes back as an int, not a bool, so callers compare it with zero.
        /// </summary>
        [DllImport("ZenteVan", CallingConvention = CallingConvention.StdCall)]
        public static extern int DevicePresenceChangeEventArgs_IsUserLoggedOnDevice(IntPtr self);

        [DllImport("ZenteVan", CallingConvention = CallingConvention.StdCall)]
        public static extern void DevicePresenceChangeEventArgs_Dispose(IntPtr self);

        #endregion
    }
}
