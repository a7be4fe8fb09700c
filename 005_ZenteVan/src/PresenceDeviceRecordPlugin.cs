/*
 * Binds the native calls for a presence device record: reading its device type, getting a
 * separately owned list of its title records, and releasing the record.
 */
using System;
using System.Runtime.InteropServices;

namespace ZenteVan
{
    public class PresenceDeviceRecordPlugin
    {
        #region DLL Imports

        /// <summary>
        /// Gives the device type as the raw unsigned value from the native side, with no managed
        /// enum applied here.
        /// </summary>
        [DllImport("ZenteVan", CallingConvention = CallingConvention.StdCall)]
        public static extern uint PresenceDeviceRecord_DeviceType(IntPtr self);

        /// <summary>
        /// The titles running on the device, as a new list that PresenceTitleRecordsList_Dispose
        /// releases.
        /// </summary>
        [DllImport("ZenteVan", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr PresenceDeviceRecord_PresenceTitleRecords(IntPtr self);

        [DllImport("ZenteVan", CallingConvention = CallingConvention.StdCall)]
        public static extern void PresenceDeviceRecord_Dispose(IntPtr self);

        #endregion
    }
}
