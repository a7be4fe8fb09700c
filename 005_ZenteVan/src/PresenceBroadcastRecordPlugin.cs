/*
 * Exposes the native ZenteVan functions for reading a presence broadcast record. Each getter takes
 * the record's native pointer as self. Text fields come back as raw pointers, and the numeric
 * fields come back as unsigned values. A separate Dispose entry point releases the native record.
 */
using System;
using System.Runtime.InteropServices;

namespace ZenteVan
{
    public class PresenceBroadcastRecordPlugin
    {
        #region DLL Imports

        /// <summary>
        /// The broadcast id, provider and session getters all return IntPtr, so converting them to
        /// managed strings falls to the caller.
        /// </summary>
        [DllImport("ZenteVan", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr PresenceBroadcastRecord_BroadcastId(IntPtr self);

        [DllImport("ZenteVan", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr PresenceBroadcastRecord_Provider(IntPtr self);

        [DllImport("ZenteVan", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr PresenceBroadcastRecord_Session(IntPtr self);

        /// <summary>
        /// The start time arrives as an unsigned 64-bit value, and the unit is fixed by the native
        /// side.
        /// </summary>
        [DllImport("ZenteVan", CallingConvention = CallingConvention.StdCall)]
        public static extern ulong PresenceBroadcastRecord_StartTime(IntPtr self);

        [DllImport("ZenteVan", CallingConvention = CallingConvention.StdCall)]
        public static extern uint PresenceBroadcastRecord_ViewerCount(IntPtr self);


        [DllImport("ZenteVan", CallingConvention = CallingConvention.StdCall)]
        public static extern void PresenceBroadcastRecord_Dispose(IntPtr self);

        #endregion
    }
}
