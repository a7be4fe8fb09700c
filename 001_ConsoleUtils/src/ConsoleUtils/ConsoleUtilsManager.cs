/*
 * Wraps a native console plugin for managed callers. It reports online-state changes and bandwidth
 * readings as static events, opens system UI such as the guide, profile card, invites and people
 * picker, requests tokens and snaps, and reads title and sandbox identifiers. Each async call
 * builds an op object and passes the op's handle and a callback thunk to the plugin. The thunks
 * defined here turn that handle back into the op, complete it and free the handle. A popup flag is
 * set when its show call yields an op and is cleared in the matching closing thunk. Create must
 * run before any bandwidth request, because it allocates the object that the bandwidth thunk
 * writes into.
 */
using System;


using UnityAOT;
using UnityPlugin;

namespace ConsoleUtils
{
    public class ConsoleUtilsManager
    {

        /// <summary>
        /// Managed event signature. Native code calls the int-based thunk below, which casts the
        /// value to XboxOneOnlineState before it raises the event.
        /// </summary>
        public delegate void OnlineStateChangedDelegate(XboxOneOnlineState state);
        public delegate void OnNewBandwidthDataAvailableDelegate(BandwidthMeasurements info);


        // onlinestate
        private static OnOnlineStateChangedDelegate gOnOnlineStateChangedThunk = new OnOnlineStateChangedDelegate(OnOnlineStateChangedThunk);

        public static event OnlineStateChangedDelegate OnOnlineStateChanged = null;

        /// <summary>
        /// The attribute lets ahead-of-time compiled builds expose this static method to native
        /// code. The delegate stored in gOnOnlineStateChangedThunk keeps it reachable while the
        /// plugin holds it.
        /// </summary>
        [MonoPInvokeCallback(typeof(OnOnlineStateChangedDelegate))]
        public static void OnOnlineStateChangedThunk(int id)
        {
            // Exceptions thrown by subscribers are caught and sent to the native logger, so they
            // do not unwind into the plugin's calling code.
            try
            {
                if (OnOnlineStateChanged != null)
                {
                    // The int is cast without a range check, so an unknown value reaches handlers
                    // as an unnamed enum value.
                    OnOnlineStateChanged((XboxOneOnlineState)id);
                }
            }
            catch (Exception ex)
            {
                ConsoleUtilsLog.LogCallbackException(Utils.FormatException(ex));
            }
        }


        // bandwidth stuff
        private static BandwidthMeasurements BandwidthInfo;
        /// <summary>
        /// Held in a static field so the delegate passed on each RequestBandwidthInfoRefresh call
        /// stays reachable after that call returns.
        /// </summary>
        private static OnBandwidthMeasurementRequestDelegate gOnBandwidthMeasurementRequestThunk = new OnBandwidthMeasurementRequestDelegate(OnBandwidthMeasurementRequestThunk);

        public static event OnNewBandwidthDataAvailableDelegate OnNewBandwidthDataAvailable = null;

        [MonoPInvokeCallback(typeof(OnBandwidthMeasurementRequestDelegate))]
        public static void OnBandwidthMeasurementRequestThunk(UInt32 upBPS, UInt32 downBPS)
        {
            try
            {
                // BandwidthInfo is null until Create runs. A reading that arrives earlier throws
                // here, and the catch only logs it.
                BandwidthInfo.uploadBPS = upBPS;
                BandwidthInfo.downloadBPS = downBPS;
                if (OnNewBandwidthDataAvailable != null)
                {
                    // Every handler receives the same shared instance, and the next reading
                    // overwrites it in place. A handler that keeps the reference will later see
                    // newer values.
                    OnNewBandwidthDataAvailable(BandwidthInfo);
                }
            }
            catch (Exception ex)
            {
                ConsoleUtilsLog.LogCallbackException(Utils.FormatException(ex));
            }
        }

        // popups

        public static bool IsMiniGuideUp = false;
        /// <summary>
        /// Each flag is set by its show method when Validate returns a non-null op, and is cleared
        /// by its closing thunk.
        /// </summary>
        public static bool IsEpgUp = false;
        public static bool IsSendInvitesUp = false;
        public static bool IsPeoplePickerUp = false;
        public static bool IsProfileCardUp = false;

        /// <summary>
        /// The closing thunks raise these events with status first and result second, which is the
        /// reverse of the thunks' own parameter order. The people picker has no such event.
        /// </summary>
        public static event OnConsoleUtilsPopupClosingCallback OnEpgClosing = null;
        public static event OnConsoleUtilsPopupClosingCallback OnMiniGuideClosing = null;
        public static event OnConsoleUtilsPopupClosingCallback OnSendInvitesClosing = null;
        public static event OnConsoleUtilsPopupClosingCallback OnProfileCardClosing = null;

        /// <summary>
        /// True while any one of the five flags is set.
        /// </summary>
        public static bool IsPopupVisible { get { return IsMiniGuideUp || IsEpgUp || IsSendInvitesUp || IsPeoplePickerUp || IsProfileCardUp; } }

        /// <summary>
        /// Runs before the class is first used, so the online-state callback is registered even if
        /// Create is never called.
        /// </summary>
        static ConsoleUtilsManager()
        {
            ConsoleUtilsPlugin.RegisterOnlineStateChangedCallback(gOnOnlineStateChangedThunk);
        }


        /// <summary>
        /// Each of these delegates is created once and shared by every call of its kind. The
        /// per-call op handle, passed as userData, tells the calls apart.
        /// </summary>
        private static ObjectResultCallback gObjectGetTokenAndSignatureAsyncThunk = new ObjectResultCallback(ObjectGetTokenAndSignatureAsyncThunk);
        private static GenericActionCallback gEpgClosingThunk = new GenericActionCallback(OnEpgClosingThunk);
        private static GenericActionCallback gMiniGuideClosingThunk = new GenericActionCallback(OnMiniGuideClosingThunk);
        private static GenericActionCallback gProfileCardClosingThunk = new GenericActionCallback(OnProfileCardClosingThunk);
        private static GenericActionCallback gSendInvitesClosingThunk = new GenericActionCallback(OnSendInvitesClosingThunk);
        private static ObjectResultCallback gShowPeoplePickerUIThunk = new ObjectResultCallback(ShowPeoplePickerUIThunk);
        private static ConsoleUtilsPlugin.SnapThunk gTrySnapThunk = new ConsoleUtilsPlugin.SnapThunk(TrySnapThunk);

        /// <summary>
        /// creationFlags reaches the plugin unchanged. Each call also replaces BandwidthInfo with a
        /// fresh object, so handlers that hold the old object stop seeing updates.
        /// </summary>
        public static void Create(int creationFlags = 0)
        {
            ConsoleUtilsPlugin.InitializePlugin(creationFlags);
            BandwidthInfo = new BandwidthMeasurements();
        }

        public static XboxOneOnlineState GetOnlineState()
        {
            return (XboxOneOnlineState)ConsoleUtilsPlugin.GetConsoleOnlineState();
        }

        /// <summary>
        /// Returns at once. The reading arrives later through OnBandwidthMeasurementRequestThunk,
        /// which raises OnNewBandwidthDataAvailable.
        /// </summary>
        public static void RequestBandwidthInfoRefresh()
        {
            ConsoleUtilsPlugin.RequestBandwidthMeasurement(gOnBandwidthMeasurementRequestThunk);
        }

        public static GetObjectAsyncOp<GetTokenAndSignatureResult> GetTokenAndSignatureAsync(int userId, string httpMethod, string url, string headers, string body, GetObjectAsyncOp<GetTokenAndSignatureResult>.GetObjectAsyncCallback callback = null)
        {
            // The op's handle goes to native code as userData and comes back to
            // ObjectGetTokenAndSignatureAsyncThunk, which resolves it to this op.
            GetObjectAsyncOp<GetTokenAndSignatureResult> op = new GetObjectAsyncOp<GetTokenAndSignatureResult>(callback);
            return op.Validate(ConsoleUtilsPlugin.GetTokenAndSignatureAsync(userId, httpMethod, url, headers, body, gObjectGetTokenAndSignatureAsyncThunk, op.GetHandle()));
        }

        public static void RegisterForProtocolActivation()
        {
            ConsoleUtilsPlugin.RegisterForProtocolActivation();
        }


        [MonoPInvokeCallback(typeof(ObjectResultCallback))]
        public static void ObjectGetTokenAndSignatureAsyncThunk(uint result, IntPtr lresult, IntPtr userData)
        {
            try
            {
                // If GetMyObject yields null for userData, nothing is completed and no handle is
                // freed.
                GetObjectAsyncOp<GetTokenAndSignatureResult> op = AsyncOp<GetObjectAsyncOp<GetTokenAndSignatureResult>>.GetMyObject(userData);
                if (op != null)
                {
                    op.Complete(result, lresult);
                    // FreeHandle follows Complete, so the handle is released only after the op has
                    // been completed.
                    op.FreeHandle();
                }
            }
            catch (Exception ex)
            {
                ConsoleUtilsLog.LogCallbackException(Utils.FormatException(ex));
            }
        }

        public static ActionAsyncOp ShowEpg(int userid, ActionAsyncOp.ActionAsyncCallback callback = null)
        {
            ActionAsyncOp op = new ActionAsyncOp(callback, ConsoleUtilsLog.LogCallbackException);
            // Validate's result replaces op. A null result leaves IsEpgUp false, so the flag is
            // raised only when the native show call produced an op.
            op = op.Validate(ConsoleUtilsPlugin.ShowEpg(userid, gEpgClosingThunk, op.GetHandle()));
            IsEpgUp = (op != null);
            return op;
        }

        [MonoPInvokeCallback(typeof(GenericActionCallback))]
        public static void OnEpgClosingThunk(uint result, uint status, IntPtr userData)
        {
            try
            {
                // The flag is cleared before handlers run, so a handler that checks IsPopupVisible
                // already sees the guide as closed.
                IsEpgUp = false;
                if (OnEpgClosing != null)
                {
                    OnEpgClosing(status, result);
                }

                // The event has already fired even if this lookup returns null. An op that is
                // found is completed only after the event handlers have run.
                ActionAsyncOp op = AsyncOp<ActionAsyncOp>.GetMyObject(userData);
                if (op != null)
                {
                    op.Complete(result, status);
                    op.FreeHandle();
                }
            }
            catch (Exception ex)
            {
                ConsoleUtilsLog.LogCallbackException(Utils.FormatException(ex));
            }
        }

        public static ActionAsyncOp ShowMiniGuide(int userid, ActionAsyncOp.ActionAsyncCallback callback = null)
        {
            ActionAsyncOp op = new ActionAsyncOp(callback, ConsoleUtilsLog.LogCallbackException);
            op = op.Validate(ConsoleUtilsPlugin.ShowMiniGuide(userid, gMiniGuideClosingThunk, op.GetHandle()));
            IsMiniGuideUp = (op != null);
            return op;
        }

        [MonoPInvokeCallback(typeof(GenericActionCallback))]
        public static void OnMiniGuideClosingThunk(uint result, uint status, IntPtr userData)
        {
            try
            {
                // Same order as the EPG closing thunk: clear the flag, raise the event, then
                // complete the op.
                IsMiniGuideUp = false;
                if (OnMiniGuideClosing != null)
                {
                    OnMiniGuideClosing(status, result);
                }

                ActionAsyncOp op = AsyncOp<ActionAsyncOp>.GetMyObject(userData);
                if (op != null)
                {
                    op.Complete(result, status);
                    op.FreeHandle();
                }
            }
            catch (Exception ex)
            {
                ConsoleUtilsLog.LogCallbackException(Utils.FormatException(ex));
            }
        }

        public static ActionAsyncOp LaunchKinectSetupUIAsync(int userid, ActionAsyncOp.ActionAsyncCallback callback = null)
        {
            ActionAsyncOp op = new ActionAsyncOp(callback, ConsoleUtilsLog.LogCallbackException);
            // The uint cast turns a negative userid into a large value, for example -1 becomes
            // 4294967295. Calls routed to ActionAsyncOp.GenericActionThunk have no popup flag or
            // closing event here.
            op = op.Validate(ConsoleUtilsPlugin.LaunchKinectSetupUIAsync((uint)userid, ActionAsyncOp.GenericActionThunk, op.GetHandle()));
            return op;
        }

        public static ActionAsyncOp LaunchPartyUIAsync(int userid, ActionAsyncOp.ActionAsyncCallback callback = null)
        {
            ActionAsyncOp op = new ActionAsyncOp(callback, ConsoleUtilsLog.LogCallbackException);
            op = op.Validate(ConsoleUtilsPlugin.LaunchPartyUIAsync((uint)userid, ActionAsyncOp.GenericActionThunk, op.GetHandle()));
            return op;
        }

        public static ActionAsyncOp ShowComposeMessageUIAsync(int userid, string defaultMessageText, string[] recipientXuidList, ActionAsyncOp.ActionAsyncCallback callback = null)
        {
            ActionAsyncOp op = new ActionAsyncOp(callback, ConsoleUtilsLog.LogCallbackException);
            // recipientXuidList must not be null: its Length is read before the plugin is called,
            // so a null list throws NullReferenceException here and no catch handles it.
            op = op.Validate(ConsoleUtilsPlugin.ShowComposeMessageUIAsync((uint)userid, defaultMessageText, recipientXuidList, recipientXuidList.Length, ActionAsyncOp.GenericActionThunk, op.GetHandle()));
            return op;
        }

        public static ActionAsyncOp ShowMiniGuideWithCommandUIAsync(int userid, MiniguideCommand command, ActionAsyncOp.ActionAsyncCallback callback = null)
        {
            ActionAsyncOp op = new ActionAsyncOp(callback, ConsoleUtilsLog.LogCallbackException);
            op = op.Validate(ConsoleUtilsPlugin.ShowMiniGuideWithCommandUIAsync(userid, command, ActionAsyncOp.GenericActionThunk, op.GetHandle()));
            return op;
        }

        public static ActionAsyncOp ShowProfileCardUIAsync(int userid, string targetXuid, ActionAsyncOp.ActionAsyncCallback callback = null)
        {
            ActionAsyncOp op = new ActionAsyncOp(callback, ConsoleUtilsLog.LogCallbackException);
            // Routed to gProfileCardClosingThunk rather than the generic thunk, so IsProfileCardUp
            // can be cleared when the card closes.
            op = op.Validate(ConsoleUtilsPlugin.ShowProfileCardUIAsync(userid, targetXuid, gProfileCardClosingThunk, op.GetHandle()));
            IsProfileCardUp = (op != null);
            return op;
        }

        [MonoPInvokeCallback(typeof(GenericActionCallback))]
        public static void OnProfileCardClosingThunk(uint result, uint status, IntPtr userData)
        {
            try
            {
                IsProfileCardUp = false;
                if (OnProfileCardClosing != null)
                {
                    OnProfileCardClosing(status, result);
                }

                ActionAsyncOp op = AsyncOp<ActionAsyncOp>.GetMyObject(userData);
                if (op != null)
                {
                    op.Complete(result, status);
                    op.FreeHandle();
                }
            }
            catch (Exception ex)
            {
                ConsoleUtilsLog.LogCallbackException(Utils.FormatException(ex));
            }
        }

        public static ActionAsyncOp ShowSendInvitesUIAsync(int userid, ActionAsyncOp.ActionAsyncCallback callback = null)
        {
            ActionAsyncOp op = new ActionAsyncOp(callback, ConsoleUtilsLog.LogCallbackException);
            // Like the profile card, this call has its own closing thunk, which clears
            // IsSendInvitesUp and raises OnSendInvitesClosing.
            op = op.Validate(ConsoleUtilsPlugin.ShowSendInvitesUIAsync(userid, gSendInvitesClosingThunk, op.GetHandle()));
            IsSendInvitesUp = (op != null);
            return op;
        }

        [MonoPInvokeCallback(typeof(GenericActionCallback))]
        public static void OnSendInvitesClosingThunk(uint result, uint status, IntPtr userData)
        {
            try
            {
                IsSendInvitesUp = false;
                if (OnSendInvitesClosing != null)
                {
                    OnSendInvitesClosing(status, result);
                }

                ActionAsyncOp op = AsyncOp<ActionAsyncOp>.GetMyObject(userData);
                if (op != null)
                {
                    op.Complete(result, status);
                    op.FreeHandle();
                }
            }
            catch (Exception ex)
            {
                ConsoleUtilsLog.LogCallbackException(Utils.FormatException(ex));
            }
        }

        public static ActionAsyncOp SnapDefaultBroadcastApp(int userid, ActionAsyncOp.ActionAsyncCallback callback = null)
        {
            ActionAsyncOp op = new ActionAsyncOp(callback, ConsoleUtilsLog.LogCallbackException);
            op = op.Validate(ConsoleUtilsPlugin.SnapDefaultBroadcastApp(userid, ActionAsyncOp.GenericActionThunk, op.GetHandle()));
            return op;
        }

        public static ActionAsyncOp LaunchAchievementsUIAsync(int userid, UInt32 titleId, ActionAsyncOp.ActionAsyncCallback callback = null)
        {
            ActionAsyncOp op = new ActionAsyncOp(callback, ConsoleUtilsLog.LogCallbackException);
            op = op.Validate(ConsoleUtilsPlugin.LaunchAchievementsUIAsync((uint)userid, titleId, ActionAsyncOp.GenericActionThunk, op.GetHandle()));
            return op;
        }

        public static ActionAsyncOp LaunchRecentPlayersUIAsync(int userid, ActionAsyncOp.ActionAsyncCallback callback = null)
        {
            ActionAsyncOp op = new ActionAsyncOp(callback, ConsoleUtilsLog.LogCallbackException);
            op = op.Validate(ConsoleUtilsPlugin.LaunchRecentPlayersUIAsync((uint)userid, ActionAsyncOp.GenericActionThunk, op.GetHandle()));
            return op;
        }

        public static GetObjectAsyncOp<PeopleList> ShowPeoplePickerUIAsync(int userId, string promptText, string[] selectFromUserIdList, string[] preselectedUserIdList,
            UInt32 minimumSelectionCount, UInt32 maximumSelectionCount, GetObjectAsyncOp<PeopleList>.GetObjectAsyncCallback callback = null)
        {
            GetObjectAsyncOp<PeopleList> op = new GetObjectAsyncOp<PeopleList>(callback);

            // Both id lists must be non-null because their Length values are read and passed
            // alongside them. An empty array passes a count of 0.
            op = op.Validate(ConsoleUtilsPlugin.ShowPeoplePickerUIAsync((uint)userId, promptText, selectFromUserIdList, selectFromUserIdList.Length, preselectedUserIdList, preselectedUserIdList.Length, minimumSelectionCount, maximumSelectionCount, gShowPeoplePickerUIThunk, op.GetHandle()));
            // IsPeoplePickerUp has no closing event. ShowPeoplePickerUIThunk clears it when the
            // picker returns its result.
            IsPeoplePickerUp = (op != null);
            return op;
        }

        [MonoPInvokeCallback(typeof(ObjectResultCallback))]
        public static void ShowPeoplePickerUIThunk(uint result, IntPtr lresult, IntPtr userData)
        {
            try
            {
                // The flag is cleared before the op lookup, so it drops even if userData no longer
                // resolves or Complete throws.
                IsPeoplePickerUp = false;
                GetObjectAsyncOp<PeopleList> op = AsyncOp<GetObjectAsyncOp<PeopleList>>.GetMyObject(userData);

                if (op != null)
                {
                    op.Complete(result, lresult);
                    op.FreeHandle();
                }
            }
            catch (Exception ex)
            {
                ConsoleUtilsLog.LogCallbackException(Utils.FormatException(ex));
            }
        }

        public static GetPODAsyncOp<bool> TrySnapOther(int userId, Uri uri, GetPODAsyncOp<bool>.GetPODAsyncCallback callback = null)
        {
            GetPODAsyncOp<bool> op = new GetPODAsyncOp<bool>(callback);
            // uri.AbsoluteUri throws InvalidOperationException for a relative Uri, and a null uri
            // throws NullReferenceException. Both happen before the plugin is called.
            return op.Validate(ConsoleUtilsPlugin.TrySnapOther((uint)userId, uri.AbsoluteUri, gTrySnapThunk, op.GetHandle()));
        }

        /// <summary>
        /// Shared by TrySnapOther and TrySnapSelf. The bool lresult is handed to Complete as the
        /// op's value.
        /// </summary>
        [MonoPInvokeCallback(typeof(ConsoleUtilsPlugin.SnapThunk))]
        public static void TrySnapThunk(uint result, bool lresult, IntPtr userData)
        {
            try
            {
                GetPODAsyncOp<bool> op = AsyncOp<GetPODAsyncOp<bool>>.GetMyObject(userData);
                if (op != null)
                {
                    op.Complete(result, lresult);
                    op.FreeHandle();
                }
            }
            catch (Exception ex)
            {
                ConsoleUtilsLog.LogCallbackException(Utils.FormatException(ex));
            }
        }

        public static GetPODAsyncOp<bool> TrySnapSelf(GetPODAsyncOp<bool>.GetPODAsyncCallback callback = null)
        {
            GetPODAsyncOp<bool> op = new GetPODAsyncOp<bool>(callback);
            return op.Validate(ConsoleUtilsPlugin.TrySnapSelf(gTrySnapThunk, op.GetHandle()));
        }

        private static String m_scid;
        public static String PrimaryServiceConfigId()
        {
            // The field is passed by reference so Utils.MarshalCachedString can store the
            // marshalled string in it. The anonymous delegate supplies the native value.
            return Utils.MarshalCachedString(ref m_scid, delegate()
            {
                return ConsoleUtilsPlugin.PrimaryServiceConfigId();
            });
        }

        public static String SandboxId()
        {
            // No cache field is passed here, unlike the neighbouring identifier methods.
            return Utils.MarshalString(delegate()
            {
                return ConsoleUtilsPlugin.SandboxId();
            });
        }

        private static String m_titleid;
        public static String TitleId()
        {
            return Utils.MarshalCachedString(ref m_titleid, delegate()
            {
                return ConsoleUtilsPlugin.TitleId();
            });
        }

        private static String m_titleidhex = null;
        public static String TitleIdHex()
        {
            // A non-null cache is returned as is; the first call fills it from TitleIdInt.
            if (null != m_titleidhex)
            {
                return m_titleidhex;
            }
            
            UInt32 id = TitleIdInt();
            // X8 gives eight upper-case hex digits with leading zeros, so a title id of 123
            // becomes 0000007B.
            m_titleidhex = id.ToString("X8"); 
            
            return m_titleidhex;
        }

        private static UInt32 m_titleidint = 0;
        public static UInt32 TitleIdInt()
        {
            // Zero doubles as the not-yet-read marker, so a title id that really is 0 is parsed
            // again on every call.
            if (0 == m_titleidint)
            {
                // Convert.ToUInt32 parses TitleId as a decimal string, so "123" gives 123.
                // Non-numeric text throws FormatException, and values above 4294967295 throw
                // OverflowException.
                m_titleidint = Convert.ToUInt32(TitleId());
            }

            return m_titleidint;
        }

        private static String m_version;
        public static String Version()
        {
            return Utils.MarshalCachedString(ref m_version, delegate()
            {
                return ConsoleUtilsPlugin.Version();
            });
        }

    }
}
