/*
 * Binds the native calls that walk a list of presence records by count and index, and the call
 * that releases the list.
 */
using System;
using System.Runtime.InteropServices;

namespace ZenteVan
{
    public class PresenceRecordListPlugin
    {
        #region DLL Imports

        [DllImport("ZenteVan", CallingConvention = CallingConvention.StdCall)]
        public static extern uint PresenceRecordList_Length(IntPtr self);

        /// <summary>
        /// idx is zero-based, so valid values run from 0 to Length minus 1; a list of 3 takes 0, 1
        /// and 2.
        /// </summary>
        [DllImport("ZenteVan", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr PresenceRecordList_GetAt(IntPtr self, uint idx);

        [DllImport("ZenteVan", CallingConvention = CallingConvention.StdCall)]
        public static extern void PresenceRecordList_Dispose(IntPtr self);

        #endregion
    }
}
