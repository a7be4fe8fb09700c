/*
 * Ties a managed completion object to a native asynchronous call. The caller passes GetHandle's
 * pointer to native code as userData. When a completion thunk such as GenericActionThunk or
 * GetStringAsyncThunk runs, it turns userData back into the op with GetMyObject and calls
 * Complete, which stores the result, sets IsComplete and runs the user callback; the thunk then
 * frees the handle. Validate frees the handle at once when the native call never started.
 * GetObjectAsyncOp wraps a returned native pointer in a new T, while GetPODAsyncOp and
 * GetStringAsyncOp store the value as given.
 */
using System;
using System.Runtime.InteropServices;
using UnityPlugin;

namespace UnityAOT
{
    /// <summary>
    /// An asynchronous native call. Its GCHandle goes to native code as userData and comes back in
    /// the completion thunk, which resolves it with GetMyObject, completes the op and frees it.
    /// </summary>
    public abstract class AsyncOp<TOp> where TOp : AsyncOp<TOp>
    {
        /// <summary>
        /// Allocated on the first GetHandle call, it keeps the op reachable while only native code
        /// refers to it, until FreeHandle.
        /// </summary>
        private GCHandle m_Handle;
        private uint m_Result;
        private bool m_IsComplete;

        public uint Result { get { return m_Result; } protected set { m_Result = value; } }
        public bool IsComplete { get { return m_IsComplete; } protected set { m_IsComplete = value; } }

        public IntPtr GetHandle()
        {
            // Calling this twice returns the same pointer, because SetupHandle allocates only when
            // no handle is allocated yet.
            return GCSys<TOp>.SetupHandle(ref m_Handle, (TOp)this);
        }

        public void FreeHandle()
        {
            GCSys<TOp>.FreeHandle(ref m_Handle);
        }

        /// <summary>
        /// Gives the op back when the native call started; otherwise no callback will come, so the
        /// handle is freed and null returned.
        /// </summary>
        public TOp Validate(bool started)
        {
            if (started)
            {
                return (TOp)this;
            }
            FreeHandle();
            return null;
        }

        public static TOp GetMyObject(IntPtr userData)
        {
            // A zero userData gives null, and the thunks skip a null op.
            return GCSys<TOp>.GetObject(userData);
        }
    }

    public class ActionAsyncOp : AsyncOp<ActionAsyncOp>
    {
        public delegate void ActionAsyncCallback(ActionAsyncOp op);

        private ActionAsyncCallback m_Callback;
        private Action<string> m_Logger;
        private uint m_Status;

        public uint Status { get { return m_Status; } }

        public ActionAsyncOp(ActionAsyncCallback callback, Action<string> logger)
        {
            m_Callback = callback;
            m_Logger = logger;
        }

        public void Complete(uint result, uint status)
        {
            Result = result;
            m_Status = status;
            IsComplete = true;
            if (m_Callback != null)
            {
                try
                {
                    m_Callback(this);
                }
                catch (Exception ex)
                {
                    if (m_Logger != null)
                    {
                        // Exceptions from the user callback are caught here and passed to the
                        // logger, or dropped when there is none, so they never reach the native
                        // caller.
                        m_Logger(Utils.FormatException(ex));
                    }
                }
            }
        }

        /// <summary>
        /// The delegate is held in a static field so the one handed to native code stays reachable
        /// and is not collected while callbacks may still arrive.
        /// </summary>
        public static readonly GenericActionCallback GenericActionThunk = OnGenericAction;

        [MonoPInvokeCallback(typeof(GenericActionCallback))]
        private static void OnGenericAction(uint result, uint status, IntPtr userData)
        {
            ActionAsyncOp op = null;
            try
            {
                op = GetMyObject(userData);
                if (op != null)
                {
                    op.Complete(result, status);
                    // Freeing the handle after Complete releases the op to the collector once
                    // native code is done with it.
                    op.FreeHandle();
                }
            }
            catch (Exception ex)
            {
                if (op != null && op.m_Logger != null)
                {
                    op.m_Logger(Utils.FormatException(ex));
                }
                else
                {
                    // With no op or no logger, the exception goes to standard error rather than
                    // escaping into native code.
                    Console.Error.WriteLine(Utils.FormatException(ex));
                }
            }
        }
    }

    public class GetObjectAsyncOp<T> : AsyncOp<GetObjectAsyncOp<T>> where T : class, IWrappedObject, new()
    {
        public delegate void GetObjectAsyncCallback(GetObjectAsyncOp<T> op);

        private GetObjectAsyncCallback m_Callback;
        private T m_Value;

        /// <summary>
        /// The object the native call produced; null when it gave none.
        /// </summary>
        public T Value { get { return m_Value; } }

        public GetObjectAsyncOp(GetObjectAsyncCallback callback)
        {
            m_Callback = callback;
        }

        public void Complete(uint result, IntPtr lresult)
        {
            Result = result;
            // A zero pointer leaves Value null. Otherwise a new T wraps the handle through
            // SetNativePtr, which is why T needs a parameterless constructor.
            if (lresult != IntPtr.Zero)
            {
                T value = new T();
                value.SetNativePtr(lresult);
                m_Value = value;
            }
            // IsComplete is set before the callback runs, so a callback that checks it sees true.
            IsComplete = true;
            if (m_Callback != null)
            {
                m_Callback(this);
            }
        }
    }

    public class GetPODAsyncOp<T> : AsyncOp<GetPODAsyncOp<T>>
    {
        public delegate void GetPODAsyncCallback(GetPODAsyncOp<T> op);

        private GetPODAsyncCallback m_Callback;
        private T m_Value;

        public T Value { get { return m_Value; } }

        public GetPODAsyncOp(GetPODAsyncCallback callback)
        {
            m_Callback = callback;
        }

        public void Complete(uint result, T value)
        {
            Result = result;
            m_Value = value;
            IsComplete = true;
            if (m_Callback != null)
            {
                m_Callback(this);
            }
        }
    }

    public class GetStringAsyncOp : AsyncOp<GetStringAsyncOp>
    {
        public delegate void GetStringAsyncCallback(GetStringAsyncOp op);

        private GetStringAsyncCallback m_Callback;
        private string m_Value;

        public string Value { get { return m_Value; } }

        public GetStringAsyncOp(GetStringAsyncCallback callback)
        {
            m_Callback = callback;
        }

        public void Complete(uint result, string value)
        {
            Result = result;
            m_Value = value;
            IsComplete = true;
            if (m_Callback != null)
            {
                m_Callback(this);
            }
        }

        public static readonly GenericStringCallback GetStringAsyncThunk = OnGetString;

        [MonoPInvokeCallback(typeof(GenericStringCallback))]
        private static void OnGetString(uint result, IntPtr value, IntPtr userData)
        {
            try
            {
                GetStringAsyncOp op = GetMyObject(userData);
                if (op != null)
                {
                    // PtrToStringUni gives null for a zero pointer, so Value can be null on
                    // completion.
                    op.Complete(result, Marshal.PtrToStringUni(value));
                    op.FreeHandle();
                }
            }
            catch (Exception ex)
            {
                // No exception may cross back into native code.
                Console.Error.WriteLine(Utils.FormatException(ex));
            }
        }
    }
}
