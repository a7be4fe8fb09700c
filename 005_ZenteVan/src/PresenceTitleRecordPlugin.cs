/*
 * Binds the native getters for one title record running on a device: its broadcast record, active
 * flag, presence text, title id, name, view state and last-modified value. It also binds a call to
 * release the record.
 */
using System;
using System.Runtime.InteropServices;

namespace ZenteVan
{
    public class PresenceTitleRecordPlugin
    {
        #region DLL Imports

        /// <summary>
        /// Returns a native broadcast record pointer that the PresenceBroadcastRecordPlugin getters
        /// can read.
        /// </summary>
        [DllImport("ZenteVan", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr PresenceTitleRecord_BroadcastRecord(IntPtr self);

        /// <summary>
        /// The active flag comes back as an int, so callers test it against zero.
        /// </summary>
        [DllImport("ZenteVan", CallingConvention = CallingConvention.StdCall)]
        public static extern int PresenceTitleRecord_IsTitleActive(IntPtr self);

        /// <summary>
        /// The presence and title name getters return native text pointers, not managed strings.
        /// </summary>
        [DllImport("ZenteVan", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr PresenceTitleRecord_Presence(IntPtr self);

        [DllImport("ZenteVan", CallingConvention = CallingConvention.StdCall)]
        public static extern uint PresenceTitleRecord_TitleId(IntPtr self);

        [DllImport("ZenteVan", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr PresenceTitleRecord_TitleName(IntPtr self);

        /// <summary>
        /// The view state is the raw unsigned value from the native side.
        /// </summary>
        [DllImport("ZenteVan", CallingConvention = CallingConvention.StdCall)]
        public static extern uint PresenceTitleRecord_TitleViewState(IntPtr self);

        /// <summary>
        /// The last-modified value is an unsigned 64-bit number whose unit is set by the native
        /// side.
        /// </summary>
        [DllImport("ZenteVan", CallingConvention = CallingConvention.StdCall)]
        public static extern ulong PresenceTitleRecord_LastModifiedDate(IntPtr self);

        [DllImport("ZenteVan", CallingConvention = CallingConvention.StdCall)]
        public static extern void PresenceTitleRecord_Dispose(IntPtr self);

        #endregion
    }
}
