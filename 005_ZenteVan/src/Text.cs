/*
 * Wraps native presence records, title presence subscriptions and string-verification results from
 * the ZenteVan library as managed classes. Each wrapper keeps a native pointer in m_Self and reads
 * properties by passing it to static P/Invoke entry points in the matching Plugin class. Dispose
 * frees that pointer and zeroes m_Self, so later calls skip the free. List classes supply Length
 * and element construction to their base class from native Length and GetAt calls. Asynchronous
 * results come back through static thunks: native code returns a GCHandle given to it as user
 * data, and the thunk resolves it back to the waiting managed object.
 */
using System;
using System.Runtime.InteropServices;
using UnityAOT;
using UnityPlugin;

namespace ZenteVan
{
    /// <summary>
    /// Raw native entry points for a title presence change event; each takes the event's native
    /// pointer, and string results come back as IntPtr for the wrapper to convert.
    /// </summary>
    public class TitlePresenceChangeEventArgsPlugin
    {
        [DllImport("ZenteVan", CallingConvention = CallingConvention.StdCall)]
        public static extern System.IntPtr TitlePresenceChangeEventArgs_XboxUserId(System.IntPtr self);

        [DllImport("ZenteVan", CallingConvention = CallingConvention.StdCall)]
        public static extern uint TitlePresenceChangeEventArgs_TitleId(System.IntPtr self);

        [DllImport("ZenteVan", CallingConvention = CallingConvention.StdCall)]
        public static extern uint TitlePresenceChangeEventArgs_TitleState(System.IntPtr self);

        [DllImport("ZenteVan", CallingConvention = CallingConvention.StdCall)]
        public static extern void TitlePresenceChangeEventArgs_Dispose(System.IntPtr self);

    }

    /// <summary>
    /// Raw native entry points for a title presence subscription; SetUserDataInternal stores any
    /// pointer on the native side, while the wrapper's SetUserData passes a GCHandle so the
    /// callback thunk can find the managed object again.
    /// </summary>
    public class TitlePresenceChangeSubscriptionPlugin
    {
        [DllImport("ZenteVan", CallingConvention = CallingConvention.StdCall)]
        public static extern int TitlePresenceChangeSubscription_State(System.IntPtr self);

        [DllImport("ZenteVan", CallingConvention = CallingConvention.StdCall)]
        public static extern System.IntPtr TitlePresenceChangeSubscription_ResourceUri(System.IntPtr self);

        [DllImport("ZenteVan", CallingConvention = CallingConvention.StdCall)]
        public static extern uint TitlePresenceChangeSubscription_SubscriptionId(System.IntPtr self);

        [DllImport("ZenteVan", CallingConvention = CallingConvention.StdCall)]
        public static extern System.IntPtr TitlePresenceChangeSubscription_XboxUserId(System.IntPtr self);

        [DllImport("ZenteVan", CallingConvention = CallingConvention.StdCall)]
        public static extern uint TitlePresenceChangeSubscription_TitleId(System.IntPtr self);

        [DllImport("ZenteVan", CallingConvention = CallingConvention.StdCall)]
        public static extern void TitlePresenceChangeSubscription_Cleanup(System.IntPtr self);

        [DllImport("ZenteVan", CallingConvention = CallingConvention.StdCall)]
        public static extern void TitlePresenceChangeSubscription_SetUserDataInternal(System.IntPtr self, System.IntPtr userData);

    }

    /// <summary>
    /// Same entry points as the title subscription apart from TitleId, taking a device presence
    /// subscription pointer instead.
    /// </summary>
    public class DevicePresenceChangeSubscriptionPlugin
    {
        [DllImport("ZenteVan", CallingConvention = CallingConvention.StdCall)]
        public static extern int DevicePresenceChangeSubscription_State(System.IntPtr self);

        [DllImport("ZenteVan", CallingConvention = CallingConvention.StdCall)]
        public static extern System.IntPtr DevicePresenceChangeSubscription_ResourceUri(System.IntPtr self);

        [DllImport("ZenteVan", CallingConvention = CallingConvention.StdCall)]
        public static extern uint DevicePresenceChangeSubscription_SubscriptionId(System.IntPtr self);

        [DllImport("ZenteVan", CallingConvention = CallingConvention.StdCall)]
        public static extern System.IntPtr DevicePresenceChangeSubscription_XboxUserId(System.IntPtr self);

        [DllImport("ZenteVan", CallingConvention = CallingConvention.StdCall)]
        public static extern void DevicePresenceChangeSubscription_Cleanup(System.IntPtr self);

        [DllImport("ZenteVan", CallingConvention = CallingConvention.StdCall)]
        public static extern void DevicePresenceChangeSubscription_SetUserDataInternal(System.IntPtr self, System.IntPtr userData);

    }

    /// <summary>
    /// Managed view of a native title presence record; scalar properties call native code on every
    /// read, while strings, the date and the broadcast record go through a private field so the
    /// native call can be deferred.
    /// </summary>
    public class PresenceTitleRecord : UnityAOT.IWrappedObject, System.IDisposable
    {
        public PresenceBroadcastRecord BroadcastRecord
        {
            get
            {
                // The wrapper is built only once a nonzero pointer comes back; if native code
                // returns zero, the field stays null, null is returned, and the next read asks
                // native code again.
                if (null == m_BroadcastRecord)
                {
                    System.IntPtr native = PresenceTitleRecordPlugin.PresenceTitleRecord_BroadcastRecord(m_Self);
                    if (native != System.IntPtr.Zero)
                    {
                        m_BroadcastRecord = new PresenceBroadcastRecord(native);
                    }
                }
                return m_BroadcastRecord;
            }
        }
        public bool IsTitleActive
        {
            get
            {
                // Any nonzero native value counts as active.
                return (PresenceTitleRecordPlugin.PresenceTitleRecord_IsTitleActive(m_Self) != 0);
            }
        }
        public string Presence
        {
            get
            {
                // The field is passed by reference along with a lambda, so the native call runs
                // only when the helper invokes it.
                return Utils.MarshalCachedString(ref m_Presence, () => PresenceTitleRecordPlugin.PresenceTitleRecord_Presence(m_Self));
            }
        }
        public uint TitleId
        {
            get
            {
                return PresenceTitleRecordPlugin.PresenceTitleRecord_TitleId(m_Self);
            }
        }
        public string TitleName
        {
            get
            {
                return Utils.MarshalCachedString(ref m_TitleName, () => PresenceTitleRecordPlugin.PresenceTitleRecord_TitleName(m_Self));
            }
        }
        public PresenceTitleViewState TitleViewState
        {
            get
            {
                // The native uint is cast straight to the enum; a number with no matching member
                // still converts and is returned as that raw value.
                return (PresenceTitleViewState)PresenceTitleRecordPlugin.PresenceTitleRecord_TitleViewState(m_Self);
            }
        }
        public System.DateTime LastModifiedDate
        {
            get
            {
                return Utils.MarshalCachedDateTime(ref m_LastModifiedDate, () => PresenceTitleRecordPlugin.PresenceTitleRecord_LastModifiedDate(m_Self));
            }
        }

        public PresenceTitleRecord(System.IntPtr self)
        {
            SetNativePtr(self);
        }

        /// <summary>
        /// Leaves the pointer zero; a native pointer is attached later through SetNativePtr.
        /// </summary>
        public PresenceTitleRecord()
        {
            m_Self = System.IntPtr.Zero;
        }

        public void SetNativePtr(IntPtr self) { m_Self = self; }
        public IntPtr GetNativePtr() { return m_Self; }

        /// <summary>
        /// The finalizer reuses Dispose; because Dispose zeroes m_Self, an explicit Dispose
        /// followed by finalization frees the native record only once.
        /// </summary>
        ~PresenceTitleRecord()
        {
            Dispose();
        }

        public void Dispose()
        {
            if (m_Self != IntPtr.Zero)
            {
                PresenceTitleRecordPlugin.PresenceTitleRecord_Dispose(m_Self);
                m_Self = System.IntPtr.Zero;
            }
        }

        private IntPtr m_Self = System.IntPtr.Zero;
        private PresenceBroadcastRecord m_BroadcastRecord = null;
        private string m_Presence = null;
        private string m_TitleName = null;
        /// <summary>
        /// A plain DateTime rather than a nullable one, passed by reference to the date helper
        /// alongside the native getter.
        /// </summary>
        private System.DateTime m_LastModifiedDate;
    }

    /// <summary>
    /// Exposes the device records held by a native list pointer; the base class drives SetupLength
    /// and CreateIthElement, and DisposeChild frees the native list.
    /// </summary>
    public class PresenceDeviceRecordList : UnityAOT.WrappedCachedList<PresenceDeviceRecord>
    {
        public PresenceDeviceRecordList(IntPtr self) : base(self) { }
        public PresenceDeviceRecordList() { }

        /// <summary>
        /// The finalizer calls DisposeChild directly, and the zero check there keeps a second
        /// release from reaching native code.
        /// </summary>
        ~PresenceDeviceRecordList()
        {
            DisposeChild();
        }

        /// <summary>
        /// The int index is converted to uint for the native call, and each call builds a new
        /// wrapper around the returned pointer.
        /// </summary>
        protected override PresenceDeviceRecord CreateIthElement(int i)
        {
            return new PresenceDeviceRecord(PresenceRecordPlugin.PresenceRecord_PresenceDeviceRecords_GetAt(m_Self, (uint)i));
        }

        protected override void SetupLength()
        {
            Length = PresenceRecordPlugin.PresenceRecord_PresenceDeviceRecords_Length(m_Self);
        }

        protected override void DisposeChild()
        {
            if (m_Self != System.IntPtr.Zero)
            {
                PresenceRecordPlugin.PresenceRecord_PresenceDeviceRecords_Dispose(m_Self);
                m_Self = System.IntPtr.Zero;
            }
        }
    }

    /// <summary>
    /// Same shape as the device record list, but declares its own native entry points inside the
    /// class.
    /// </summary>
    public class PresenceTitleRecordList : UnityAOT.WrappedCachedList<PresenceTitleRecord>
    {
        [DllImport("ZenteVan", CallingConvention = CallingConvention.StdCall)]
        public static extern uint PresenceTitleRecordsList_Length(System.IntPtr self);

        [DllImport("ZenteVan", CallingConvention = CallingConvention.StdCall)]
        public static extern System.IntPtr PresenceTitleRecordsList_GetAt(System.IntPtr self, uint idx);

        [DllImport("ZenteVan", CallingConvention = CallingConvention.StdCall)]
        public static extern void PresenceTitleRecordsList_Dispose(System.IntPtr self);

        public PresenceTitleRecordList(IntPtr self) : base(self) { }
        public PresenceTitleRecordList() { }

        ~PresenceTitleRecordList()
        {
            DisposeChild();
        }

        protected override PresenceTitleRecord CreateIthElement(int i)
        {
            return new PresenceTitleRecord(PresenceTitleRecordsList_GetAt(m_Self, (uint)i));
        }

        protected override void SetupLength()
        {
            Length = PresenceTitleRecordsList_Length(m_Self);
        }

        protected override void DisposeChild()
        {
            if (m_Self != System.IntPtr.Zero)
            {
                PresenceTitleRecordsList_Dispose(m_Self);
                m_Self = System.IntPtr.Zero;
            }
        }
    }


    /// <summary>
    /// Event payload built by TitlePresenceChangeSubscription.OnAction; it owns a native event
    /// object that Dispose or the finalizer frees.
    /// </summary>
    public class TitlePresenceChangeEventArgs : UnityAOT.IWrappedObject, System.IDisposable
    {
        public string XboxUserId
        {
            get
            {
                return Utils.MarshalCachedString(ref m_XboxUserId, () => TitlePresenceChangeEventArgsPlugin.TitlePresenceChangeEventArgs_XboxUserId(m_Self));
            }
        }
        public uint TitleId
        {
            get
            {
                return TitlePresenceChangeEventArgsPlugin.TitlePresenceChangeEventArgs_TitleId(m_Self);
            }
        }
        public TitlePresenceState TitleState
        {
            get
            {
                // A native value outside TitlePresenceState's members is still cast and returned
                // unchanged.
                return (TitlePresenceState)TitlePresenceChangeEventArgsPlugin.TitlePresenceChangeEventArgs_TitleState(m_Self);
            }
        }

        public TitlePresenceChangeEventArgs(System.IntPtr self)
        {
            SetNativePtr(self);
        }

        public TitlePresenceChangeEventArgs()
        {
            m_Self = System.IntPtr.Zero;
        }

        public void SetNativePtr(IntPtr self) { m_Self = self; }
        public IntPtr GetNativePtr() { return m_Self; }

        ~TitlePresenceChangeEventArgs()
        {
            Dispose();
        }

        public void Dispose()
        {
            if (m_Self != IntPtr.Zero)
            {
                TitlePresenceChangeEventArgsPlugin.TitlePresenceChangeEventArgs_Dispose(m_Self);
                m_Self = System.IntPtr.Zero;
            }
        }

        private IntPtr m_Self = System.IntPtr.Zero;
        private string m_XboxUserId = null;
    }

    /// <summary>
    /// Managed side of a native title presence subscription: native code calls the static thunk
    /// with a GCHandle to this object, the thunk routes to OnAction, and OnAction raises
    /// TitlePresenceChanged. The thunk can reach this object only through the handle that
    /// SetUserData registers.
    /// </summary>
    public class TitlePresenceChangeSubscription : UnityAOT.IWrappedObject, System.IDisposable
    {
        public delegate void TitlePresenceChangedDelegate(TitlePresenceChangeEventArgs args, TitlePresenceChangeSubscription subscription);
        public RealTimeActivitySubscriptionState State
        {
            get
            {
                return (RealTimeActivitySubscriptionState)TitlePresenceChangeSubscriptionPlugin.TitlePresenceChangeSubscription_State(m_Self);
            }
        }
        public string ResourceUri
        {
            get
            {
                return Utils.MarshalCachedString(ref m_ResourceUri, () => TitlePresenceChangeSubscriptionPlugin.TitlePresenceChangeSubscription_ResourceUri(m_Self));
            }
        }
        public uint SubscriptionId
        {
            get
            {
                return TitlePresenceChangeSubscriptionPlugin.TitlePresenceChangeSubscription_SubscriptionId(m_Self);
            }
        }
        public string XboxUserId
        {
            get
            {
                return Utils.MarshalCachedString(ref m_XboxUserId, () => TitlePresenceChangeSubscriptionPlugin.TitlePresenceChangeSubscription_XboxUserId(m_Self));
            }
        }
        public uint TitleId
        {
            get
            {
                return TitlePresenceChangeSubscriptionPlugin.TitlePresenceChangeSubscription_TitleId(m_Self);
            }
        }
        public void Cleanup()
        {
            TitlePresenceChangeSubscriptionPlugin.TitlePresenceChangeSubscription_Cleanup(m_Self);
        }
        public void SetUserDataInternal(System.IntPtr userData)
        {
            TitlePresenceChangeSubscriptionPlugin.TitlePresenceChangeSubscription_SetUserDataInternal(m_Self, userData);
        }

        public TitlePresenceChangeSubscription(System.IntPtr self)
        {
            SetNativePtr(self);
        }

        public TitlePresenceChangeSubscription()
        {
            m_Self = System.IntPtr.Zero;
        }

        public void SetNativePtr(IntPtr self) { m_Self = self; }
        public IntPtr GetNativePtr() { return m_Self; }

        public event TitlePresenceChangedDelegate TitlePresenceChanged;

        /// <summary>
        /// Cleanup reaches the native subscription before the GCHandle it was given as user data is
        /// released, and zeroing m_Self afterwards makes a second Dispose do nothing.
        /// </summary>
        public void Dispose()
        {
            if (m_Self != IntPtr.Zero)
            {
                Cleanup();
                FreeHandle();
                m_Self = System.IntPtr.Zero;
            }
        }

        public void SetUserData()
        {
            // GetHandle goes through GCSys.SetupHandle with m_Handle by reference, and the pointer
            // it yields is what native code hands back to the thunk as userData.
            TitlePresenceChangeSubscriptionPlugin.TitlePresenceChangeSubscription_SetUserDataInternal(m_Self, GetHandle());
        }

        /// <summary>
        /// Static so native code can hold it as a plain function pointer; the attribute marks it
        /// for reverse P/Invoke under ahead-of-time compilation. Every exception is caught and
        /// logged so none propagates into the native caller.
        /// </summary>
        [MonoPInvokeCallback(typeof(ObjectResultCallback))]
        public static void ObjectTitlePresenceChangeSubscriptionThunk(UInt32 result, IntPtr lresult, IntPtr userData)
        {
            try
            {
                // A zero handle and a handle whose target is not a subscription both give null and
                // end in the log branch.
                TitlePresenceChangeSubscription target = GetMyObject(userData);
                if (target != null)
                {
                    target.OnAction(result, lresult);
                }
                else
                {
                    ZenteVanLog.LogCallbackException("ObjectTitlePresenceChangeSubscriptionThunk: userData parameter was null. Somehow subscription has free its IntPtr, ABORT!");
                }
            }
            catch (System.Exception ex)
            {
                ZenteVanLog.LogCallbackException(Utils.FormatException(ex));
            }
        }

        public void OnAction(uint result, IntPtr lresults)
        {
            TitlePresenceChangeEventArgs args;

            // A zero result pointer reaches handlers as null args, so handlers must accept null.
            if (lresults == System.IntPtr.Zero)
            {
                args = null;
            }
            else
            {
                // The new args object takes over the native pointer, and its Dispose or finalizer
                // frees it.
                args = new TitlePresenceChangeEventArgs();
                args.SetNativePtr(lresults);
            }

            // calling back into .NET
            TitlePresenceChangedDelegate handler = TitlePresenceChanged;
            // Copying the event to a local before the null test means a handler removed on another
            // thread between the test and the call cannot cause a null invocation.
            if (handler != null)
            {
                handler(args, this);
            }
        }

        /// <summary>
        /// The static field keeps this delegate reachable, so the function pointer native code
        /// holds for it stays valid.
        /// </summary>
        public static ObjectResultCallback gObjectTitlePresenceChangeSubscriptionThunk = ObjectTitlePresenceChangeSubscriptionThunk;
        private static IntPtr GetMyHandle(TitlePresenceChangeSubscription obj)
        {
            return GCSys<TitlePresenceChangeSubscription>.SetupHandle(ref obj.m_Handle, obj);
        }
        /// <summary>
        /// Reverses GetMyHandle: GCHandle.FromIntPtr recovers the handle, and the as cast yields
        /// null for a target of any other type.
        /// </summary>
        private static TitlePresenceChangeSubscription GetMyObject(IntPtr handlePtr)
        {
            if (handlePtr != System.IntPtr.Zero)
            {
                System.Runtime.InteropServices.GCHandle handle = System.Runtime.InteropServices.GCHandle.FromIntPtr(handlePtr);
                return handle.Target as TitlePresenceChangeSubscription;
            }
            return null;
        }
        private System.IntPtr GetHandle()
        {
            return GetMyHandle(this);
        }
        private void FreeHandle()
        {
            GCSys<TitlePresenceChangeSubscription>.FreeHandle(ref m_Handle);
        }

        private IntPtr m_Self = System.IntPtr.Zero;
        private string m_ResourceUri = null;
        private string m_XboxUserId = null;
        /// <summary>
        /// Starts as an unallocated GCHandle until SetupHandle fills it; SetupHandle and FreeHandle
        /// both receive it by reference.
        /// </summary>
        protected GCHandle m_Handle = new GCHandle();
    }


    /// <summary>
    /// Starts asynchronous string verification: each call creates an operation object, gives native
    /// code its handle as user data together with a static thunk, and the thunk completes and then
    /// releases that operation.
    /// </summary>
    public class StringService
    {
        public static GetObjectAsyncOp<VerifyStringResult> VerifyStringAsync(int userId, string toVerify, GetObjectAsyncOp<VerifyStringResult>.GetObjectAsyncCallback callback = null)
        {
            GetObjectAsyncOp<VerifyStringResult> op = new GetObjectAsyncOp<VerifyStringResult>(callback);

            // The bool returned by the native call goes to op.Validate, and whatever Validate
            // returns is handed back to the caller.
            return op.Validate(StringServicePlugin.StringService_VerifyStringAsync(userId, toVerify, gObjectVerifyStringAsyncThunk, op.GetHandle()));
        }
        public static GetObjectAsyncOp<VerifyStringResultList> VerifyStringsAsync(int userId, string[] toVerify, GetObjectAsyncOp<VerifyStringResultList>.GetObjectAsyncCallback callback = null)
        {
            GetObjectAsyncOp<VerifyStringResultList> op = new GetObjectAsyncOp<VerifyStringResultList>(callback);

            // A null array is sent with a count of 0; for {"a", "bb"} the count passed is 2.
            return op.Validate(StringServicePlugin.StringService_VerifyStringsAsync(userId, toVerify, (uint)(toVerify != null ? toVerify.Length : 0), gObjectVerifyStringsAsyncThunk, op.GetHandle()));
        }

        /// <summary>
        /// Unlike the subscription thunk, an unresolvable userData is ignored without logging.
        /// Complete runs before FreeHandle, so the handle stays valid while the result is delivered
        /// and is released after this first callback.
        /// </summary>
        [MonoPInvokeCallback(typeof(ObjectResultCallback))]
        public static void ObjectVerifyStringAsyncThunk(UInt32 result, IntPtr lresult, IntPtr userData)
        {
            try
            {
                GetObjectAsyncOp<VerifyStringResult> asyncOp = GetObjectAsyncOp<VerifyStringResult>.GetMyObject(userData);
                if (null != asyncOp)
                {
                    asyncOp.Complete(result, lresult);
                    asyncOp.FreeHandle();
                }
            }
            catch (System.Exception ex)
            {
                ZenteVanLog.LogCallbackException(Utils.FormatException(ex));
            }
        }
        /// <summary>
        /// Same flow as the single-string thunk, completing an operation that expects a result
        /// list.
        /// </summary>
        [MonoPInvokeCallback(typeof(ObjectResultCallback))]
        public static void ObjectVerifyStringsAsyncThunk(UInt32 result, IntPtr lresult, IntPtr userData)
        {
            try
            {
                GetObjectAsyncOp<VerifyStringResultList> asyncOp = GetObjectAsyncOp<VerifyStringResultList>.GetMyObject(userData);
                if (null != asyncOp)
                {
                    asyncOp.Complete(result, lresult);
                    asyncOp.FreeHandle();
                }
            }
            catch (System.Exception ex)
            {
                ZenteVanLog.LogCallbackException(Utils.FormatException(ex));
            }
        }


        /// <summary>
        /// Held in static fields so the delegates passed to native code are not collected while a
        /// verification is pending.
        /// </summary>
        private static ObjectResultCallback gObjectVerifyStringAsyncThunk = ObjectVerifyStringAsyncThunk;
        private static ObjectResultCallback gObjectVerifyStringsAsyncThunk = ObjectVerifyStringsAsyncThunk;

    }

    /// <summary>
    /// U1 makes the native bool return a single byte, and LPWStr passes the string as a
    /// null-terminated UTF-16 buffer.
    /// </summary>
    public class StringServicePlugin
    {
        [DllImport("ZenteVan", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.U1)]
        public static extern bool StringService_VerifyStringAsync(int userId,
                                                                        [MarshalAs(UnmanagedType.LPWStr)] string toVerify,
                                                                        ObjectResultCallback callback,
                                                                        IntPtr userData);

        /// <summary>
        /// Each array element is marshaled as its own wide-string pointer, [In] copies the array to
        /// native code only, and numToVerify gives native code the element count.
        /// </summary>
        [DllImport("ZenteVan", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.U1)]
        public static extern bool StringService_VerifyStringsAsync(int userId,
                                                                        [In] [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr)] string[] toVerify,
                                                                        uint numToVerify,
                                                                        ObjectResultCallback callback,
                                                                        IntPtr userData);
    }


    /// <summary>
    /// Raw native entry points for one verification result, each taking that result's native
    /// pointer.
    /// </summary>
    public class VerifyStringResultPlugin
    {
        [DllImport("ZenteVan", CallingConvention = CallingConvention.StdCall)]
        public static extern System.IntPtr VerifyStringResult_FirstOffendingSubstring(System.IntPtr self);

        [DllImport("ZenteVan", CallingConvention = CallingConvention.StdCall)]
        public static extern uint VerifyStringResult_ResultCode(System.IntPtr self);

        [DllImport("ZenteVan", CallingConvention = CallingConvention.StdCall)]
        public static extern void VerifyStringResult_Dispose(System.IntPtr self);

    }

    public class VerifyStringResultListPlugin
    {
        [DllImport("ZenteVan", CallingConvention = CallingConvention.StdCall)]
        public static extern uint VerifyStringResultList_Length(System.IntPtr self);

        [DllImport("ZenteVan", CallingConvention = CallingConvention.StdCall)]
        public static extern System.IntPtr VerifyStringResultList_GetAt(System.IntPtr self, uint idx);

        [DllImport("ZenteVan", CallingConvention = CallingConvention.StdCall)]
        public static extern void VerifyStringResultList_Dispose(System.IntPtr self);

    }

    /// <summary>
    /// Wraps one verification outcome; FirstOffendingSubstring goes through the string helper with
    /// a private field, while ResultCode is read from native code each time.
    /// </summary>
    public class VerifyStringResult : UnityAOT.IWrappedObject, System.IDisposable
    {
        public string FirstOffendingSubstring
        {
            get
            {
                return Utils.MarshalCachedString(ref m_FirstOffendingSubstring, () => VerifyStringResultPlugin.VerifyStringResult_FirstOffendingSubstring(m_Self));
            }
        }
        public VerifyStringResultCode ResultCode
        {
            get
            {
                // Native values 0 to 3 map to Success through UnknownError in declaration order;
                // any other number is returned as an unnamed enum value.
                return (VerifyStringResultCode)VerifyStringResultPlugin.VerifyStringResult_ResultCode(m_Self);
            }
        }

        public VerifyStringResult(System.IntPtr self)
        {
            SetNativePtr(self);
        }

        public VerifyStringResult()
        {
            m_Self = System.IntPtr.Zero;
        }

        public void SetNativePtr(IntPtr self) { m_Self = self; }
        public IntPtr GetNativePtr() { return m_Self; }

        ~VerifyStringResult()
        {
            Dispose();
        }

        public void Dispose()
        {
            if (m_Self != IntPtr.Zero)
            {
                VerifyStringResultPlugin.VerifyStringResult_Dispose(m_Self);
                m_Self = System.IntPtr.Zero;
            }
        }

        private IntPtr m_Self = System.IntPtr.Zero;
        private string m_FirstOffendingSubstring = null;
    }

    /// <summary>
    /// A list of verification results built from native Length and GetAt calls; each element is a
    /// new VerifyStringResult whose own Dispose or finalizer frees its native pointer.
    /// </summary>
    public class VerifyStringResultList : UnityAOT.WrappedCachedList<VerifyStringResult>
    {
        public VerifyStringResultList(IntPtr self) : base(self) { }
        public VerifyStringResultList() { }

        ~VerifyStringResultList()
        {
            DisposeChild();
        }

        protected override VerifyStringResult CreateIthElement(int i)
        {
            return new VerifyStringResult(VerifyStringResultListPlugin.VerifyStringResultList_GetAt(m_Self, (uint)i));
        }

        protected override void SetupLength()
        {
            Length = VerifyStringResultListPlugin.VerifyStringResultList_Length(m_Self);
        }

        protected override void DisposeChild()
        {
            if (m_Self != System.IntPtr.Zero)
            {
                VerifyStringResultListPlugin.VerifyStringResultList_Dispose(m_Self);
                m_Self = System.IntPtr.Zero;
            }
        }
    }

    /// <summary>
    /// The attribute fixes the StdCall convention when this delegate is marshaled to a native
    /// function pointer.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate void OnPresenceSetCallback(bool wasSetOk, int resultCode);

    public delegate void OnWordFilterComplete(bool wasChanged, System.IntPtr result);
    /// <summary>
    /// Members take the implicit values 0 to 3 in order, which the cast in
    /// VerifyStringResult.ResultCode relies on.
    /// </summary>
    public enum VerifyStringResultCode
    {
        Success,
        Offensive,
        TooLong,
        UnknownError
    }


    /// <summary>
    /// Values are explicit and not contiguous, so renumbering or reordering members changes the
    /// integer each name carries.
    /// </summary>
    public enum VirtualKeyboardInputScope
    {
        Default = 0, /// Generic input. 
        Url = 1, /// Virtual keyboard layout for entering URLs. 
        EmailSmtpAddress = 5, /// Virtual keyboard layout for entering SMTP (Simple Mail Transfer Protocol) email addresses. 
        Number = 29, /// Virtual keyboard layout for entering numeric data. 
        Password = 31, /// Device input for entering a password. 
        TelephoneNumber = 32, /// Virtual keyboard layout for entering telephone numbers. 
        Search = 50, /// Virtual keyboard layout for entering a search term. 
    }

    /// <summary>
    /// Callback function definition for receiving a keyboard input result.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate void VirtualKeyboardInputStringCallback(int resultType, int resultCode, System.IntPtr resultData);

}
