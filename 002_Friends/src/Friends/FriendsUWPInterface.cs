/*
 * Wraps the native social-relationship queries and the objects they return. Each
 * SocialRelationships method creates a GetObjectAsyncOp, passes its handle as userData together
 * with a preallocated static delegate to a native start function, and returns the op; when the
 * native side finishes, the matching thunk maps userData back to the op, completes it with the
 * result code and native result pointer, and frees the handle. XboxSocialRelationship holds one
 * native pointer and reads its fields through P/Invoke on demand, caching the user id string and
 * the social-networks list. The two list classes plug per-element creation, length and disposal
 * into WrappedCachedList through native accessors.
 */
using System;
using System.Runtime.InteropServices;
using UnityAOT;
using UnityPlugin;

namespace Friends
{   
    /// <summary>
    /// SocialNetworksList
    /// </summary>
    public class SocialNetworksList: WrappedCachedList<string>
    {   
        /// <summary>
        /// The native list pointer goes to the base class; the overrides below read it back as
        /// m_Self for every native call.
        /// </summary>
        public SocialNetworksList(IntPtr self): base(self)
        {
        }

        /// <summary>
        /// Without a pointer, m_Self is left to the base class, and DisposeChild only calls native
        /// code when m_Self is nonzero.
        /// </summary>
        public SocialNetworksList(): base()
        {
        }

        ~SocialNetworksList()
        {
            // Releases the native list when the wrapper is collected; because DisposeChild zeroes
            // m_Self, running it again does nothing.
            DisposeChild();
        }

        /// <summary>
        /// Expects i in the range 0 to Length minus 1; the cast to uint turns a negative i into a
        /// very large index, for example -1 becomes 4294967295.
        /// </summary>
        protected override string CreateIthElement(int i)
        {
            // The native accessor returns a pointer to a UTF-16 string, so PtrToStringUni copies
            // it into a managed string.
            return Marshal.PtrToStringUni(XboxSocialRelationshipPlugin.XboxSocialRelationship_SocialNetworks_GetAt(m_Self, (uint)i));
        }

        protected override void SetupLength()
        {
            // The count comes from the native list each time this runs rather than being computed
            // in managed code.
            Length = XboxSocialRelationshipPlugin.XboxSocialRelationship_SocialNetworks_Length(m_Self);
        }

        protected override void DisposeChild()
        {
            // Guarding on a nonzero pointer keeps the native dispose from being called on a list
            // that was never set or was already released.
            if (m_Self != IntPtr.Zero)
            {
                XboxSocialRelationshipPlugin.XboxSocialRelationship_SocialNetworks_Dispose(m_Self);
                // Zeroing the pointer right after the native dispose is what makes later calls,
                // including the finalizer's, no-ops.
                m_Self = IntPtr.Zero;
            }
        }

    }
    
    /// <summary>
    /// SocialRelationshipsPlugin
    /// </summary>
    public class SocialRelationshipsPlugin
    {
        // SocialRelationships.GetSocialRelationshipsFilteredRangeAsync
        [DllImport("Friends", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.U1)]
        public static extern bool SocialRelationships_GetSocialRelationshipsFilteredRangeAsync(int requestingUserId, SocialRelationship socialRelationshipFilter, uint startIndex, uint maxItems, ObjectResultCallback callback, IntPtr userData);

        // SocialRelationships.GetSocialRelationshipsFilteredAsync
        [DllImport("Friends", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.U1)]
        public static extern bool SocialRelationships_GetSocialRelationshipsFilteredAsync(int requestingUserId, SocialRelationship socialRelationshipFilter, ObjectResultCallback callback, IntPtr userData);

        // SocialRelationships.GetSocialRelationshipsAsync
        [DllImport("Friends", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.U1)]
        public static extern bool SocialRelationships_GetSocialRelationshipsAsync(int requestingUserId, ObjectResultCallback callback, IntPtr userData);

        // SocialRelationships.GetSocialRelationshipsByXUIDAsync
        [DllImport("Friends", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.U1)]
        public static extern bool SocialRelationships_GetSocialRelationshipsByXUIDAsync(int requestingUserId, [MarshalAs(UnmanagedType.LPWStr)] string xboxUserId, ObjectResultCallback callback, IntPtr userData);
    }
    // XboxSocialRelationshipResult.Items
    public class XboxSocialRelationshipResultPlugin
    {
        /// <summary>
        /// Returns the native items collection of a relationship result.
        /// </summary>
        [DllImport("Friends", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr XboxSocialRelationshipResult_Items(IntPtr self);
        
        /// <summary>
        /// XboxSocialRelationshipList calls this and the next two with its own wrapped pointer to
        /// get the count, read one item and release the collection.
        /// </summary>
        [DllImport("Friends", CallingConvention = CallingConvention.StdCall)]
        public static extern uint XboxSocialRelationshipResult_Items_Length(IntPtr self);
        
        /// <summary>
        /// Each returned item pointer is wrapped in a new XboxSocialRelationship by
        /// XboxSocialRelationshipList.CreateIthElement.
        /// </summary>
        [DllImport("Friends", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr XboxSocialRelationshipResult_Items_GetAt(IntPtr self, uint idx);
        
        [DllImport("Friends", CallingConvention = CallingConvention.StdCall)]
        public static extern void XboxSocialRelationshipResult_Items_Dispose(IntPtr self);
        
        // XboxSocialRelationshipResult.TotalCount
        [DllImport("Friends", CallingConvention = CallingConvention.StdCall)]
        public static extern uint XboxSocialRelationshipResult_TotalCount(IntPtr self);
        
        // XboxSocialRelationshipResult.HasNext
        [DllImport("Friends", CallingConvention = CallingConvention.StdCall)]
        public static extern int XboxSocialRelationshipResult_HasNext(IntPtr self);
        
        // XboxSocialRelationshipResult.Dispose
        [DllImport("Friends", CallingConvention = CallingConvention.StdCall)]
        public static extern void XboxSocialRelationshipResult_Dispose(IntPtr self);
        
        // XboxSocialRelationshipResult.GetNextAsync
        [DllImport("Friends", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.U1)]
        public static extern bool XboxSocialRelationshipResult_GetNextAsync(IntPtr self, uint maxItems, ObjectResultCallback callback, IntPtr userData);
    }
    
    /// <summary>
    /// XboxSocialRelationshipPlugin
    /// </summary>
    public class XboxSocialRelationshipPlugin
    {
        /// <summary>
        /// Returns a pointer to the relationship's user id string, which the XboxUserId property
        /// turns into a cached managed string.
        /// </summary>
        [DllImport("Friends", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr XboxSocialRelationship_XboxUserId(IntPtr self);
        
        // XboxSocialRelationship.IsFavorite
        [DllImport("Friends", CallingConvention = CallingConvention.StdCall)]
        public static extern int XboxSocialRelationship_IsFavorite(IntPtr self);
        
        // XboxSocialRelationship.IsFollowingCaller
        [DllImport("Friends", CallingConvention = CallingConvention.StdCall)]
        public static extern int XboxSocialRelationship_IsFollowingCaller(IntPtr self);
        
        // XboxSocialRelationship.SocialNetworks
        [DllImport("Friends", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr XboxSocialRelationship_SocialNetworks(IntPtr self);
        
        /// <summary>
        /// This and the next two take the pointer returned by
        /// XboxSocialRelationship_SocialNetworks, which SocialNetworksList wraps as m_Self.
        /// </summary>
        [DllImport("Friends", CallingConvention = CallingConvention.StdCall)]
        public static extern uint XboxSocialRelationship_SocialNetworks_Length(IntPtr self);
        
        [DllImport("Friends", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr XboxSocialRelationship_SocialNetworks_GetAt(IntPtr self, uint idx);
        
        [DllImport("Friends", CallingConvention = CallingConvention.StdCall)]
        public static extern void XboxSocialRelationship_SocialNetworks_Dispose(IntPtr self);
        
        // XboxSocialRelationship.Dispose
        [DllImport("Friends", CallingConvention = CallingConvention.StdCall)]
        public static extern void XboxSocialRelationship_Dispose(IntPtr self);
    }

    /// <summary>
    /// SocialRelationships
    /// </summary>
    public class SocialRelationships
    {
        // derived from SocialRelationships.GetSocialRelationshipsFilteredRangeAsync
        public static GetObjectAsyncOp<XboxSocialRelationshipResult> GetSocialRelationshipsFilteredRangeAsync(int requestingUserId, SocialRelationship socialRelationshipFilter, uint startIndex, uint maxItems, GetObjectAsyncOp<XboxSocialRelationshipResult>.GetObjectAsyncCallback callback = null)
        {
            // The optional callback is stored on the op; a null callback still yields an op the
            // caller can hold on to.
            var activeOp = new GetObjectAsyncOp<XboxSocialRelationshipResult>(callback);
            // The static delegate field is passed instead of the method group so no new delegate
            // is allocated per call, and the op handle travels through native code as userData so
            // the thunk can find this op again; Validate receives the native start result before
            // the op is returned.
            return activeOp.Validate(SocialRelationshipsPlugin.SocialRelationships_GetSocialRelationshipsFilteredRangeAsync(requestingUserId, socialRelationshipFilter, startIndex, maxItems, gObjectGetSocialRelationshipsFilteredRangeAsyncThunk, activeOp.GetHandle()));
        }

        // created from SocialRelationships.GetSocialRelationshipsFilteredRangeAsync
        [MonoPInvokeCallback(typeof(ObjectResultCallback))]
        public static void ObjectGetSocialRelationshipsFilteredRangeAsyncThunk(UInt32 result, IntPtr lresult, IntPtr userData)
        {
            // Runs on the native callback path, so every exception is caught here and reported
            // through the native logger rather than being allowed to unwind into native code.
            try
            {
                // Maps the userData handle back to the op created by
                // GetSocialRelationshipsFilteredRangeAsync; the null check covers a handle that no
                // longer resolves to an op.
                var asyncOp = AsyncOp<GetObjectAsyncOp<XboxSocialRelationshipResult>>.GetMyObject(userData);
                if (asyncOp != null)
                {
                    // Completing first and freeing the handle second means the op is still
                    // reachable through its handle while its completion runs.
                    asyncOp.Complete(result, lresult);
                    asyncOp.FreeHandle();
                }
            }
            catch (Exception e)
            {
                // Utils.FormatException turns the exception into a message string for the native
                // LogCallbackException entry point.
                Log.LogCallbackException(Utils.FormatException(e));
            }

        }
        
        // derived from SocialRelationships.GetSocialRelationshipsFilteredAsync
        public static GetObjectAsyncOp<XboxSocialRelationshipResult> GetSocialRelationshipsFilteredAsync(int requestingUserId, SocialRelationship socialRelationshipFilter, GetObjectAsyncOp<XboxSocialRelationshipResult>.GetObjectAsyncCallback callback = null)
        {
            // Same start pattern as the range query, without a start index or item limit.
            var activeOp = new GetObjectAsyncOp<XboxSocialRelationshipResult>(callback);
            return activeOp.Validate(SocialRelationshipsPlugin.SocialRelationships_GetSocialRelationshipsFilteredAsync(requestingUserId, socialRelationshipFilter, gObjectGetSocialRelationshipsFilteredAsyncThunk, activeOp.GetHandle()));
        }

        // created from SocialRelationships.GetSocialRelationshipsFilteredAsync
        [MonoPInvokeCallback(typeof(ObjectResultCallback))]
        public static void ObjectGetSocialRelationshipsFilteredAsyncThunk(UInt32 result, IntPtr lresult, IntPtr userData)
        {
            try
            {
                // Resolves the op created by GetSocialRelationshipsFilteredAsync from the handle
                // passed as userData.
                var asyncOp = AsyncOp<GetObjectAsyncOp<XboxSocialRelationshipResult>>.GetMyObject(userData);
                if (asyncOp != null)
                {
                    asyncOp.Complete(result, lresult);
                    // The handle is freed only after Complete, and only when it resolved to an op.
                    asyncOp.FreeHandle();
                }
            }
            catch (Exception e)
            {
                Log.LogCallbackException(Utils.FormatException(e));
            }

        }
        
        // derived from SocialRelationships.GetSocialRelationshipsAsync
        public static GetObjectAsyncOp<XboxSocialRelationshipResult> GetSocialRelationshipsAsync(int requestingUserId, GetObjectAsyncOp<XboxSocialRelationshipResult>.GetObjectAsyncCallback callback = null)
        {
            // Same start pattern with no filter, requesting every relationship of the requesting
            // user.
            var activeOp = new GetObjectAsyncOp<XboxSocialRelationshipResult>(callback);
            return activeOp.Validate(SocialRelationshipsPlugin.SocialRelationships_GetSocialRelationshipsAsync(requestingUserId, gObjectGetSocialRelationshipsAsyncThunk, activeOp.GetHandle()));
        }

        // created from SocialRelationships.GetSocialRelationshipsAsync
        [MonoPInvokeCallback(typeof(ObjectResultCallback))]
        public static void ObjectGetSocialRelationshipsAsyncThunk(UInt32 result, IntPtr lresult, IntPtr userData)
        {
            try
            {
                // Resolves the op created by GetSocialRelationshipsAsync from the userData handle.
                var asyncOp = AsyncOp<GetObjectAsyncOp<XboxSocialRelationshipResult>>.GetMyObject(userData);
                if (asyncOp != null)
                {
                    asyncOp.Complete(result, lresult);
                    asyncOp.FreeHandle();
                }
            }
            catch (Exception e)
            {
                Log.LogCallbackException(Utils.FormatException(e));
            }

        }

        // derived from SocialRelationships.GetSocialRelationshipsByXUIDAsync
        public static GetObjectAsyncOp<XboxSocialRelationshipResult> GetSocialRelationshipsByXUIDAsync(int requestingUserId, string xboxUserId, GetObjectAsyncOp<XboxSocialRelationshipResult>.GetObjectAsyncCallback callback = null)
        {
            // The user id string is marshalled as a null-terminated UTF-16 string by the LPWStr
            // attribute on the native import.
            var activeOp = new GetObjectAsyncOp<XboxSocialRelationshipResult>(callback);
            return activeOp.Validate(SocialRelationshipsPlugin.SocialRelationships_GetSocialRelationshipsByXUIDAsync(requestingUserId, xboxUserId, gObjectGetSocialRelationshipsByXUIDAsyncThunk, activeOp.GetHandle()));
        }

        // created from SocialRelationships.GetSocialRelationshipsByXUIDAsync
        [MonoPInvokeCallback(typeof(ObjectResultCallback))]
        public static void ObjectGetSocialRelationshipsByXUIDAsyncThunk(UInt32 result, IntPtr lresult, IntPtr userData)
        {
            try
            {
                // Resolves the op created by GetSocialRelationshipsByXUIDAsync from the userData
                // handle.
                var asyncOp = AsyncOp<GetObjectAsyncOp<XboxSocialRelationshipResult>>.GetMyObject(userData);
                if (asyncOp != null)
                {
                    asyncOp.Complete(result, lresult);
                    asyncOp.FreeHandle();
                }
            }
            catch (Exception e)
            {
                Log.LogCallbackException(Utils.FormatException(e));
            }

        }
        // for performance we must preallocate these so that the allocations do not occur inside a callback loop
        static ObjectResultCallback gObjectGetSocialRelationshipsFilteredRangeAsyncThunk = ObjectGetSocialRelationshipsFilteredRangeAsyncThunk;
        /// <summary>
        /// Holding each delegate in a static field also keeps it reachable while native code still
        /// has the function pointer, which a temporary delegate would not guarantee.
        /// </summary>
        static ObjectResultCallback gObjectGetSocialRelationshipsFilteredAsyncThunk = ObjectGetSocialRelationshipsFilteredAsyncThunk;
        static ObjectResultCallback gObjectGetSocialRelationshipsAsyncThunk = ObjectGetSocialRelationshipsAsyncThunk;
        static ObjectResultCallback gObjectGetSocialRelationshipsByXUIDAsyncThunk = ObjectGetSocialRelationshipsByXUIDAsyncThunk;
    }
    
    /// <summary>
    /// XboxSocialRelationship
    /// </summary>
    public class XboxSocialRelationship: IWrappedObject, IDisposable
    {
        /// <summary>
        /// Zero means this wrapper has no native object, either from the default constructor or
        /// after Dispose.
        /// </summary>
        IntPtr m_Self;

        /// <summary>
        /// Filled on the first XboxUserId read and returned from then on.
        /// </summary>
        private string m_XboxUserId;
        /// <summary>
        /// Created on the first SocialNetworks read; the list owns the native networks pointer and
        /// releases it in its own finalizer.
        /// </summary>
        private SocialNetworksList m_SocialNetworks;

        // corresponds to XboxSocialRelationship.XboxUserId
        public string XboxUserId
        {
            get {
                // m_XboxUserId is passed by ref so Utils.MarshalCachedString can store the result
                // there; the lambda supplies the native string pointer for the current m_Self.
                return Utils.MarshalCachedString(ref m_XboxUserId, () => {
                    return XboxSocialRelationshipPlugin.XboxSocialRelationship_XboxUserId(m_Self);
                });
            }
        }
        
        // corresponds to XboxSocialRelationship.IsFavorite
        public bool IsFavorite {
            get {
                // The native flag is an int, and only exactly 1 counts as true; any other value,
                // including 2, reads as false.
                return XboxSocialRelationshipPlugin.XboxSocialRelationship_IsFavorite(m_Self) == 1;
            }
        }
        
        // corresponds to XboxSocialRelationship.IsFollowingCaller
        public bool IsFollowingCaller {
            get {
                return XboxSocialRelationshipPlugin.XboxSocialRelationship_IsFollowingCaller(m_Self) == 1;
            }
        }
        
        // corresponds to XboxSocialRelationship.SocialNetworks
        public SocialNetworksList SocialNetworks {
            get {
                // The null check means the native SocialNetworks call is made once per instance,
                // and later reads return the same list object.
                if (m_SocialNetworks == null)
                {
                    m_SocialNetworks = new SocialNetworksList(XboxSocialRelationshipPlugin.XboxSocialRelationship_SocialNetworks(m_Self));
                }
                return m_SocialNetworks;
            }
        }
        
        // constructor for use inside of a callback context
        public XboxSocialRelationship(IntPtr self)
        {
            // The wrapper takes over the pointer: Dispose and the finalizer release it through
            // XboxSocialRelationship_Dispose.
            SetNativePtr(self);
        }
        
        // default constructor for dummy use outside of callback contexts
        public XboxSocialRelationship()
        {
            // With a zero pointer, Dispose skips the native call.
            m_Self = IntPtr.Zero;
        }

        // interface intended for use only within Your project, not the caller's
        // Modifies the instance so that it wraps a different native pointer.
        public void SetNativePtr(IntPtr self)
        {
            // The previous pointer is overwritten without being released, so whoever set it stays
            // responsible for freeing it.
            this.m_Self = self;
        }

        // interface intended for use only within Your project, not the caller's
        public IntPtr GetNativePtr()
        {
            return m_Self;
        }

        /// <summary>
        /// The destructor calls Dispose.
        /// </summary>
        ~XboxSocialRelationship()
        {
            // Lets the garbage collector release the native object when the wrapper was never
            // disposed explicitly.
            Dispose();
        }

        public void Dispose() {
            // Only a nonzero pointer is passed to the native dispose, and zeroing it afterwards
            // makes repeated Dispose calls harmless.
            if (m_Self != IntPtr.Zero)
            {
                XboxSocialRelationshipPlugin.XboxSocialRelationship_Dispose(m_Self);   
                m_Self = IntPtr.Zero;
            }
        }
    }

    ///<summary>
    /// XboxSocialRelationshipList
    ///</summary>
    public class XboxSocialRelationshipList: WrappedCachedList<XboxSocialRelationship>
    {   
        /// <summary>
        /// The pointer is expected to be a native items collection, since every override passes
        /// m_Self to the XboxSocialRelationshipResult_Items accessors.
        /// </summary>
        public XboxSocialRelationshipList(IntPtr self): base(self)
        {
        }

        public XboxSocialRelationshipList(): base()
        {
        }

        ~XboxSocialRelationshipList()
        {
            // Releases the native items collection on collection of the wrapper; DisposeChild
            // zeroes m_Self so a second run does nothing.
            DisposeChild();
        }

        protected override XboxSocialRelationship CreateIthElement(int i)
        {
            // Each call builds a new wrapper around the item pointer for index i, and that wrapper
            // releases the pointer when it is disposed or finalized.
            return new XboxSocialRelationship(XboxSocialRelationshipResultPlugin.XboxSocialRelationshipResult_Items_GetAt(m_Self, (uint)i));
        }

        protected override void SetupLength()
        {
            // The count is read from the native collection through the items length accessor.
            Length = XboxSocialRelationshipResultPlugin.XboxSocialRelationshipResult_Items_Length(m_Self);
        }

        protected override void DisposeChild()
        {
            // The same zero-check-then-zero pattern as SocialNetworksList keeps the native dispose
            // to at most one call per pointer.
            if (m_Self != IntPtr.Zero)
            {
                XboxSocialRelationshipResultPlugin.XboxSocialRelationshipResult_Items_Dispose(m_Self);   
                m_Self = IntPtr.Zero;
            }
        }
    }
}
