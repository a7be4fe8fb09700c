/*
 * Declares the native presence service functions that PresenceService calls. The async entry
 * points take a callback and a userData pointer and return a one-byte bool. The create and
 * subscribe entry points return a native pointer instead. Strings are marshalled as UTF-16 and
 * arrays as native pointers with separate counts.
 */
using System;
using System.Runtime.InteropServices;
using UnityAOT;
using UnityPlugin;

namespace ZenteVan
{
    public class PresenceServicePlugin
    {
        #region DLL Imports

        /// <summary>
        /// The one-byte bool return reports whether the native side took the request. The callback
        /// fires later with userData.
        /// </summary>
        [DllImport("ZenteVan", CallingConvention = CallingConvention.StdCall)]
        [return : MarshalAs(UnmanagedType.U1)]
        public static extern bool PresenceService_GetPresenceAsync(int userId, [MarshalAs(UnmanagedType.LPWStr)] string xboxUserId, ObjectResultCallback callback, IntPtr userData);

        /// <summary>
        /// Managed bools are sent as a single byte through I1 so they match the native parameter
        /// size.
        /// </summary>
        [DllImport("ZenteVan", CallingConvention = CallingConvention.StdCall)]
        [return : MarshalAs(UnmanagedType.U1)]
        public static extern bool PresenceService_SetPresenceAsync(int userId, [MarshalAs(UnmanagedType.I1)] bool isUserActiveInTitle, IntPtr presenceData, GenericActionCallback callback, IntPtr userData);

        [DllImport("ZenteVan", CallingConvention = CallingConvention.StdCall)]
        [return : MarshalAs(UnmanagedType.U1)]
        public static extern bool PresenceService_SetPresenceUserActiveAsync(int userId, [MarshalAs(UnmanagedType.I1)] bool isUserActiveInTitle, GenericActionCallback callback, IntPtr userData);

        /// <summary>
        /// The id array is marshalled in one direction only, as an array of UTF-16 string pointers.
        /// numXboxUserId must equal its length because the native side cannot find the size itself.
        /// </summary>
        [DllImport("ZenteVan", CallingConvention = CallingConvention.StdCall)]
        [return : MarshalAs(UnmanagedType.U1)]
        public static extern bool PresenceService_GetPresenceForMultipleUsersAsync(int userId, [In][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr)] string[] xboxUserId, uint numXboxUserId, ObjectResultCallback callback, IntPtr userData);

        /// <summary>
        /// deviceTypes passes straight through as an IntPtr, while titleIds is marshalled as an
        /// array of 32-bit unsigned values with the count numTitleIds.
        /// </summary>
        [DllImport("ZenteVan", CallingConvention = CallingConvention.StdCall)]
        [return : MarshalAs(UnmanagedType.U1)]
        public static extern bool PresenceService_GetPresenceForMultipleUsersAsyncEx(int userId, [In][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr)] string[] xboxUserId, uint numXboxUserId, IntPtr deviceTypes, uint numDeviceTypes, [In][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U4)] uint[] titleIds, uint numTitleIds, PresenceDetailLevel detailLevel, [MarshalAs(UnmanagedType.I1)] bool onlineOnly, [MarshalAs(UnmanagedType.I1)] bool broadcastingOnly, ObjectResultCallback callback, IntPtr userData);

        [DllImport("ZenteVan", CallingConvention = CallingConvention.StdCall)]
        [return : MarshalAs(UnmanagedType.U1)]
        public static extern bool PresenceService_GetPresenceForSocialGroupAsync(int userId, SocialGroupType socialGroup, ObjectResultCallback callback, IntPtr userData);

        /// <summary>
        /// Takes the same filter parameters as the multiple-users Ex call, but with a group type
        /// and owner id in place of the id array.
        /// </summary>
        [DllImport("ZenteVan", CallingConvention = CallingConvention.StdCall)]
        [return : MarshalAs(UnmanagedType.U1)]
        public static extern bool PresenceService_GetPresenceForSocialGroupAsyncEx(int userId, SocialGroupType socialGroup, [MarshalAs(UnmanagedType.LPWStr)] string socialGroupOwnerXboxuserId, IntPtr deviceTypes, uint numDeviceTypes, [In][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U4)] uint[] titleIds, uint numTitleIds, PresenceDetailLevel detailLevel, [MarshalAs(UnmanagedType.I1)] bool onlineOnly, [MarshalAs(UnmanagedType.I1)] bool broadcastingOnly, ObjectResultCallback callback, IntPtr userData);

        /// <summary>
        /// Returns a new native presence data pointer, or zero, which PresenceService turns into
        /// null.
        /// </summary>
        [DllImport("ZenteVan", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr PresenceService_CreatePresenceData([MarshalAs(UnmanagedType.LPWStr)] string serviceConfigurationId, [MarshalAs(UnmanagedType.LPWStr)] string presenceId, [In][MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr)] string[] presenceTokenIds, uint numPresenceTokenIds);

        /// <summary>
        /// Both subscribe functions keep the callback for the life of the subscription, so the
        /// delegate passed here must stay reachable from managed code.
        /// </summary>
        [DllImport("ZenteVan", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr PresenceService_SubscribeToDevicePresenceChangeInternal(int localUserId, [MarshalAs(UnmanagedType.LPWStr)] string xboxUserId, ObjectResultCallback callback, IntPtr userData);

        [DllImport("ZenteVan", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr PresenceService_SubscribeToTitlePresenceChangeInternal(int localUserId, [MarshalAs(UnmanagedType.LPWStr)] string xboxUserId, uint titleId, ObjectResultCallback callback, IntPtr userData);

        #endregion
    }
}
