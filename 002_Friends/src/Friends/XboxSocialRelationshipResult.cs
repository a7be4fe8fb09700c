/*
 * Wraps a native handle to a page of social relationship results and reads the total count, the
 * next-page flag and the items through plugin calls. GetNextAsync passes a static thunk and the
 * async op's handle to native code. The thunk later finds the op by that handle, completes it and
 * frees the handle. Dispose or the finalizer releases the native object.
 */
using System;

namespace Friends
{
    public class XboxSocialRelationshipResult : UnityAOT.IWrappedObject, IDisposable
    {
        private IntPtr m_Self;
        private XboxSocialRelationshipList m_Items;

        public XboxSocialRelationshipList Items
        {
            get
            {
                // The list is built on first read and cached, so later reads return the same list.
                if (m_Items == null)
                {
                    m_Items = new XboxSocialRelationshipList(XboxSocialRelationshipResultPlugin.XboxSocialRelationshipResult_Items(m_Self));
                }
                return m_Items;
            }
        }
        public UInt32 TotalCount { get { return XboxSocialRelationshipResultPlugin.XboxSocialRelationshipResult_TotalCount(m_Self); } }
        /// <summary>
        /// The native call returns an integer flag, and only 1 counts as true.
        /// </summary>
        public bool HasNext { get { return XboxSocialRelationshipResultPlugin.XboxSocialRelationshipResult_HasNext(m_Self) == 1; } }
        public UnityAOT.GetObjectAsyncOp<XboxSocialRelationshipResult> GetNextAsync(UInt32 maxItems, UnityAOT.GetObjectAsyncOp<XboxSocialRelationshipResult>.GetObjectAsyncCallback callback = null)
        {
            var asyncOp = new UnityAOT.GetObjectAsyncOp<XboxSocialRelationshipResult>(callback);
            // Validate receives the native call's return value, and the op's handle becomes the
            // user data that the thunk gets back.
            return asyncOp.Validate(XboxSocialRelationshipResultPlugin.XboxSocialRelationshipResult_GetNextAsync(m_Self, maxItems, gObjectGetNextAsyncThunk, asyncOp.GetHandle()));
        }

        public XboxSocialRelationshipResult(IntPtr self)
        {
            SetNativePtr(self);
        }

        public XboxSocialRelationshipResult()
        {
            // This constructor starts without a native object, and SetNativePtr attaches one
            // later.
            m_Self = IntPtr.Zero;
        }

        public void SetNativePtr(IntPtr self)
        {
            m_Self = self;
        }

        public IntPtr GetNativePtr()
        {
            return m_Self;
        }
        
        ~XboxSocialRelationshipResult()
        {
            Dispose();
        }

        public void Dispose()
        {
            // Zeroing the handle after release makes a second Dispose, such as the one from the
            // finalizer, do nothing.
            if (m_Self != IntPtr.Zero)
            {
                XboxSocialRelationshipResultPlugin.XboxSocialRelationshipResult_Dispose(m_Self);
                m_Self = IntPtr.Zero;
            }
        }

        [UnityAOT.MonoPInvokeCallback(typeof(UnityAOT.ObjectResultCallback))]
        public static void ObjectGetNextAsyncThunk(UInt32 result, IntPtr lresult, IntPtr userData)
        {
            try
            {
                var asyncOp = UnityAOT.AsyncOp<UnityAOT.GetObjectAsyncOp<XboxSocialRelationshipResult>>.GetMyObject(userData);
                // A null lookup skips both completion and freeing the handle.
                if (asyncOp != null) { asyncOp.Complete(result, lresult); asyncOp.FreeHandle(); }
            }
            catch (Exception e)
            {
                // The exception is logged instead of being thrown back into native code.
                UnityPlugin.Log.LogCallbackException(UnityPlugin.Utils.FormatException(e));
            }
        }
        /// <summary>
        /// The static field keeps the delegate reachable while native code holds its pointer.
        /// </summary>
        private static UnityAOT.ObjectResultCallback gObjectGetNextAsyncThunk = ObjectGetNextAsyncThunk;
    };
}
