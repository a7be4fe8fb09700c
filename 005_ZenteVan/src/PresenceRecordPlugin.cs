/*
 * Declares the native accessors for one presence record. They read its user state and user id, and
 * they reach its device records in two ways. One way returns the whole device record list as a
 * pointer, released by its own Dispose call. The other indexes the record directly through Length
 * and GetAt.
 */
using System;
using System.Runtime.InteropServices;

namespace ZenteVan
{
    public class PresenceRecordPlugin
    {
        #region DLL Imports

        [DllImport("ZenteVan", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr PresenceRecord_PresenceDeviceRecords(IntPtr self);

        [DllImport("ZenteVan", CallingConvention = CallingConvention.StdCall)]
        public static extern uint PresenceRecord_PresenceDeviceRecords_Length(IntPtr self);

        /// <summary>
        /// Indexes the record's device records directly, with idx from zero up to the value of the
        /// Length call minus 1.
        /// </summary>
        [DllImport("ZenteVan", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr PresenceRecord_PresenceDeviceRecords_GetAt(IntPtr self, uint idx);

        [DllImport("ZenteVan", CallingConvention = CallingConvention.StdCall)]
        public static extern void PresenceRecord_PresenceDeviceRecords_Dispose(IntPtr self);

        /// <summary>
        /// The user state is returned as a raw unsigned value from the native side.
        /// </summary>
        [DllImport("ZenteVan", CallingConvention = CallingConvention.StdCall)]
        public static extern uint PresenceRecord_UserState(IntPtr self);

        /// <summary>
        /// Returns the user id as a native text pointer that the caller converts.
        /// </summary>
        [DllImport("ZenteVan", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr PresenceRecord_XboxUserId(IntPtr self);

        [DllImport("ZenteVan", CallingConvention = CallingConvention.StdCall)]
        public static extern void PresenceRecord_Dispose(IntPtr self);

        #endregion
    }
}
