/*
 * Sends presence queries, presence updates and change subscriptions to the native ZenteVan
 * library. Each async method creates an operation object around the caller's callback and passes
 * that operation's handle to the native call as userData. It also passes a static thunk delegate.
 * When the native side finishes, the thunk turns userData back into the operation, completes it
 * with the native result and frees the handle. The two Subscribe methods create a native
 * subscription first and attach the managed handler afterwards.
 */
using System;
using UnityAOT;
using UnityPlugin;

namespace ZenteVan
{
    public class PresenceService
    {
        /// <summary>
        /// The native call's bool result goes to op.Validate, and whatever Validate returns is what
        /// the caller gets back.
        /// </summary>
        public static GetObjectAsyncOp<PresenceRecord> GetPresenceAsync(int userId, string xboxUserId, GetObjectAsyncOp<PresenceRecord>.GetObjectAsyncCallback callback = null)
        {
            var op = new GetObjectAsyncOp<PresenceRecord>(callback);
            // The handle from op.GetHandle is what ObjectGetPresenceAsyncThunk later passes to
            // GetMyObject to find this same operation.
            return op.Validate(PresenceServicePlugin.PresenceService_GetPresenceAsync(userId, xboxUserId, gObjectGetPresenceAsyncThunk, op.GetHandle()));
        }

        /// <summary>
        /// Unlike the Get methods, both Set methods pass ZenteVanLog.LogCallbackException to their
        /// operation and complete through the shared ActionAsyncOp.GenericActionThunk.
        /// </summary>
        public static ActionAsyncOp SetPresenceAsync(int userId, bool isUserActiveInTitle, PresenceData presenceData, ActionAsyncOp.ActionAsyncCallback callback)
        {
            var op = new ActionAsyncOp(callback, ZenteVanLog.LogCallbackException);
            // A null presenceData is sent to the native side as IntPtr.Zero instead of failing on
            // GetNativePtr.
            return op.Validate(PresenceServicePlugin.PresenceService_SetPresenceAsync(userId, isUserActiveInTitle, presenceData != null ? presenceData.GetNativePtr() : IntPtr.Zero, ActionAsyncOp.GenericActionThunk, op.GetHandle()));
        }

        public static ActionAsyncOp SetPresenceUserActiveAsync(int userId, bool isUserActiveInTitle, ActionAsyncOp.ActionAsyncCallback callback)
        {
            var op = new ActionAsyncOp(callback, ZenteVanLog.LogCallbackException);
            return op.Validate(PresenceServicePlugin.PresenceService_SetPresenceUserActiveAsync(userId, isUserActiveInTitle, ActionAsyncOp.GenericActionThunk, op.GetHandle()));
        }

        public static GetObjectAsyncOp<PresenceRecordList> GetPresenceForMultipleUsersAsync(int userId, string[] xboxUserId, GetObjectAsyncOp<PresenceRecordList>.GetObjectAsyncCallback callback = null)
        {
            var op = new GetObjectAsyncOp<PresenceRecordList>(callback);
            // The count comes from the array itself, so three ids send 3 and a null array sends a
            // count of 0 instead of throwing.
            return op.Validate(PresenceServicePlugin.PresenceService_GetPresenceForMultipleUsersAsync(userId, xboxUserId, (uint)(xboxUserId?.Length ?? 0), gObjectGetPresenceForMultipleUsersAsyncThunk, op.GetHandle()));
        }

        /// <summary>
        /// deviceTypes is a raw pointer whose length numDeviceTypes the caller must supply, whereas
        /// the title id count is taken from titleIds.Length (0 when titleIds is null).
        /// </summary>
        public static GetObjectAsyncOp<PresenceRecordList> GetPresenceForMultipleUsersAsyncEx(int userId, string[] xboxUserId, IntPtr deviceTypes, uint numDeviceTypes, uint[] titleIds, PresenceDetailLevel detailLevel, bool onlineOnly, bool broadcastingOnly, GetObjectAsyncOp<PresenceRecordList>.GetObjectAsyncCallback callback = null)
        {
            var op = new GetObjectAsyncOp<PresenceRecordList>(callback);
            return op.Validate(PresenceServicePlugin.PresenceService_GetPresenceForMultipleUsersAsyncEx(userId, xboxUserId, (uint)(xboxUserId?.Length ?? 0), deviceTypes, numDeviceTypes, titleIds, (uint)(titleIds?.Length ?? 0), detailLevel, onlineOnly, broadcastingOnly, gObjectGetPresenceForMultipleUsersAsyncExThunk, op.GetHandle()));
        }

        public static GetObjectAsyncOp<PresenceRecordList> GetPresenceForSocialGroupAsync(int userId, SocialGroupType socialGroup, GetObjectAsyncOp<PresenceRecordList>.GetObjectAsyncCallback callback = null)
        {
            var op = new GetObjectAsyncOp<PresenceRecordList>(callback);
            return op.Validate(PresenceServicePlugin.PresenceService_GetPresenceForSocialGroupAsync(userId, socialGroup, gObjectGetPresenceForSocialGroupAsyncThunk, op.GetHandle()));
        }

        /// <summary>
        /// Sends the same filters as GetPresenceForMultipleUsersAsyncEx, but it picks users by
        /// social group and owner id instead of by an id list.
        /// </summary>
        public static GetObjectAsyncOp<PresenceRecordList> GetPresenceForSocialGroupAsyncEx(int userId, SocialGroupType socialGroup, string socialGroupOwnerXboxuserId, IntPtr deviceTypes, uint numDeviceTypes, uint[] titleIds, PresenceDetailLevel detailLevel, bool onlineOnly, bool broadcastingOnly, GetObjectAsyncOp<PresenceRecordList>.GetObjectAsyncCallback callback = null)
        {
            var op = new GetObjectAsyncOp<PresenceRecordList>(callback);
            return op.Validate(PresenceServicePlugin.PresenceService_GetPresenceForSocialGroupAsyncEx(userId, socialGroup, socialGroupOwnerXboxuserId, deviceTypes, numDeviceTypes, titleIds, (uint)(titleIds?.Length ?? 0), detailLevel, onlineOnly, broadcastingOnly, gObjectGetPresenceForSocialGroupAsyncExThunk, op.GetHandle()));
        }

        /// <summary>
        /// Returns null when the native side gives back a zero pointer, and the caller must check
        /// for that before using the result.
        /// </summary>
        public static PresenceData CreatePresenceData(string serviceConfigurationId, string presenceId, string[] presenceTokenIds)
        {
            // presenceTokenIds may be null, and in that case a count of 0 is sent.
            IntPtr instancePtr = PresenceServicePlugin.PresenceService_CreatePresenceData(serviceConfigurationId, presenceId, presenceTokenIds, (uint)(presenceTokenIds?.Length ?? 0));
            if (instancePtr == IntPtr.Zero)
                return null;
            return new PresenceData(instancePtr);
        }

        /// <summary>
        /// Takes a raw native callback and userData. A zero pointer from the native side becomes a
        /// null subscription instead of a wrapper.
        /// </summary>
        public static DevicePresenceChangeSubscription SubscribeToDevicePresenceChangeInternal(int localUserId, string xboxUserId, ObjectResultCallback callback, IntPtr userData)
        {
            IntPtr instancePtr = PresenceServicePlugin.PresenceService_SubscribeToDevicePresenceChangeInternal(localUserId, xboxUserId, callback, userData);
            if (instancePtr == IntPtr.Zero)
                return null;
            return new DevicePresenceChangeSubscription(instancePtr);
        }

        /// <summary>
        /// Works like SubscribeToDevicePresenceChangeInternal, but also passes a title id so the
        /// native subscription is limited to that title.
        /// </summary>
        public static TitlePresenceChangeSubscription SubscribeToTitlePresenceChangeInternal(int localUserId, string xboxUserId, uint titleId, ObjectResultCallback callback, IntPtr userData)
        {
            IntPtr instancePtr = PresenceServicePlugin.PresenceService_SubscribeToTitlePresenceChangeInternal(localUserId, xboxUserId, titleId, callback, userData);
            if (instancePtr == IntPtr.Zero)
                return null;
            return new TitlePresenceChangeSubscription(instancePtr);
        }

        /// <summary>
        /// The attribute marks this static method as a native callback target, which ahead-of-time
        /// compiled runtimes need before native code can call into it.
        /// </summary>
        [MonoPInvokeCallback(typeof(ObjectResultCallback))]
        public static void ObjectGetPresenceAsyncThunk(uint result, IntPtr lresult, IntPtr userData)
        {
            try
            {
                // GetMyObject turns the userData handle back into the operation created by
                // GetPresenceAsync. A null result skips completion.
                var op = AsyncOp<GetObjectAsyncOp<PresenceRecord>>.GetMyObject(userData);
                if (op != null)
                {
                    op.Complete(result, lresult);
                    // The handle is freed only after Complete, so it stays valid while the
                    // operation delivers its result.
                    op.FreeHandle();
                }
            }
            catch (Exception e)
            {
                // Exceptions are caught and logged here so that none of them escapes back into the
                // native caller.
                ZenteVanLog.LogCallbackException(Utils.FormatException(e));
            }
        }
        /// <summary>
        /// The multiple-users and social-group thunks have the same body; each recovers a
        /// GetObjectAsyncOp of PresenceRecordList from userData.
        /// </summary>
        [MonoPInvokeCallback(typeof(ObjectResultCallback))]
        public static void ObjectGetPresenceForMultipleUsersAsyncThunk(uint result, IntPtr lresult, IntPtr userData)
        {
            try
            {
                var op = AsyncOp<GetObjectAsyncOp<PresenceRecordList>>.GetMyObject(userData);
                if (op != null)
                {
                    op.Complete(result, lresult);
                    op.FreeHandle();
                }
            }
            catch (Exception e)
            {
                ZenteVanLog.LogCallbackException(Utils.FormatException(e));
            }
        }
        [MonoPInvokeCallback(typeof(ObjectResultCallback))]
        public static void ObjectGetPresenceForMultipleUsersAsyncExThunk(uint result, IntPtr lresult, IntPtr userData)
        {
            try
            {
                var op = AsyncOp<GetObjectAsyncOp<PresenceRecordList>>.GetMyObject(userData);
                if (op != null)
                {
                    op.Complete(result, lresult);
                    op.FreeHandle();
                }
            }
            catch (Exception e)
            {
                ZenteVanLog.LogCallbackException(Utils.FormatException(e));
            }
        }
        [MonoPInvokeCallback(typeof(ObjectResultCallback))]
        public static void ObjectGetPresenceForSocialGroupAsyncThunk(uint result, IntPtr lresult, IntPtr userData)
        {
            try
            {
                var op = AsyncOp<GetObjectAsyncOp<PresenceRecordList>>.GetMyObject(userData);
                if (op != null)
                {
                    op.Complete(result, lresult);
                    op.FreeHandle();
                }
            }
            catch (Exception e)
            {
                ZenteVanLog.LogCallbackException(Utils.FormatException(e));
            }
        }
        [MonoPInvokeCallback(typeof(ObjectResultCallback))]
        public static void ObjectGetPresenceForSocialGroupAsyncExThunk(uint result, IntPtr lresult, IntPtr userData)
        {
            try
            {
                var op = AsyncOp<GetObjectAsyncOp<PresenceRecordList>>.GetMyObject(userData);
                if (op != null)
                {
                    op.Complete(result, lresult);
                    op.FreeHandle();
                }
            }
            catch (Exception e)
            {
                ZenteVanLog.LogCallbackException(Utils.FormatException(e));
            }
        }

        /// <summary>
        /// These static fields hold the thunk delegates for as long as the class is loaded. This
        /// keeps them from being garbage collected while native code still holds their function
        /// pointers.
        /// </summary>
        static ObjectResultCallback gObjectGetPresenceAsyncThunk = new ObjectResultCallback(ObjectGetPresenceAsyncThunk);
        static ObjectResultCallback gObjectGetPresenceForMultipleUsersAsyncThunk = new ObjectResultCallback(ObjectGetPresenceForMultipleUsersAsyncThunk);
        static ObjectResultCallback gObjectGetPresenceForMultipleUsersAsyncExThunk = new ObjectResultCallback(ObjectGetPresenceForMultipleUsersAsyncExThunk);
        static ObjectResultCallback gObjectGetPresenceForSocialGroupAsyncThunk = new ObjectResultCallback(ObjectGetPresenceForSocialGroupAsyncThunk);
        static ObjectResultCallback gObjectGetPresenceForSocialGroupAsyncExThunk = new ObjectResultCallback(ObjectGetPresenceForSocialGroupAsyncExThunk);

         /// <summary>
         /// Registers with the shared device thunk and IntPtr.Zero as userData. The managed handler
         /// and user data are added only once the native subscription exists.
         /// </summary>
         public static DevicePresenceChangeSubscription SubscribeToDevicePresenceChange(int localUserId, string xboxUserId, DevicePresenceChangeSubscription.DevicePresenceChangedDelegate callback)
         {
             var subscription = SubscribeToDevicePresenceChangeInternal(localUserId, xboxUserId, DevicePresenceChangeSubscription.gObjectDevicePresenceChangeSubscriptionThunk, IntPtr.Zero);

             // When the native subscription fails, the handler is never attached and the caller
             // gets null.
             if (subscription != null)
             {
                 subscription.DevicePresenceChanged += callback;
                 // SetUserData runs after the handler is attached, and this order must stay as it
                 // is.
                 subscription.SetUserData();
             }

             return subscription;
         }

         /// <summary>
         /// Follows the same order as SubscribeToDevicePresenceChange: it subscribes natively, then
         /// attaches TitlePresenceChanged, then calls SetUserData.
         /// </summary>
         public static TitlePresenceChangeSubscription SubscribeToTitlePresenceChange(int localUserId, string xboxUserId, uint titleId, TitlePresenceChangeSubscription.TitlePresenceChangedDelegate callback)
         {
             var subscription = SubscribeToTitlePresenceChangeInternal(localUserId, xboxUserId, titleId, TitlePresenceChangeSubscription.gObjectTitlePresenceChangeSubscriptionThunk, IntPtr.Zero);

             if (subscription != null)
             {
                 subscription.TitlePresenceChanged += callback;
                 subscription.SetUserData();
             }

             return subscription;
         }
    }
}
