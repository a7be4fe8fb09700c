/*
 * Wraps the native functions that read a presence data object's presence id and service
 * configuration id as raw pointers, and the function that releases that object.
 */
using System;
using System.Runtime.InteropServices;

namespace ZenteVan
{
    public class PresenceDataPlugin
    {
        #region DLL Imports

        [DllImport("ZenteVan", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr PresenceData_PresenceId(IntPtr self);

        [DllImport("ZenteVan", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr PresenceData_ServiceConfigurationId(IntPtr self);

        /// <summary>
        /// Frees the native object behind self, after which that pointer must not be passed to the
        /// getters again.
        /// </summary>
        [DllImport("ZenteVan", CallingConvention = CallingConvention.StdCall)]
        public static extern void PresenceData_Dispose(IntPtr self);
        #endregion
    }
}
