using System;
using System.Runtime.InteropServices;

namespace UnityAOT
{
    /// <summary>
    /// Marks a static method that native code calls back through a delegate; Unity's AOT compiler
    /// needs it to make the method callable from native code.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type type)
        {
        }
    }

    /// <summary>
    /// Completion of a native call that yields an object: result is the HRESULT, lresult the native
    /// handle of the object (zero for none).
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate void ObjectResultCallback(uint result, IntPtr lresult, IntPtr userData);

    /// <summary>
    /// Completion of a native action: result is 0 on success, status an AsyncStatus value.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate void GenericActionCallback(uint result, uint status, IntPtr userData);

    /// <summary>
    /// Completion of a native call that yields a string, passed as a UTF-16 pointer.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate void GenericStringCallback(uint result, IntPtr value, IntPtr userData);

    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate void GenericNoticeCallback(IntPtr userData);

    /// <summary>
    /// A managed object wrapping one native object handle.
    /// </summary>
    public interface IWrappedObject
    {
        void SetNativePtr(IntPtr self);
        IntPtr GetNativePtr();
    }

    /// <summary>
    /// GCHandle bookkeeping for objects whose handle travels through native code as userData.
    /// </summary>
    public static class GCSys<T> where T : class
    {
        public static IntPtr SetupHandle(ref GCHandle handle, T obj)
        {
            if (!handle.IsAllocated)
            {
                handle = GCHandle.Alloc(obj);
            }
            return GCHandle.ToIntPtr(handle);
        }

        public static void FreeHandle(ref GCHandle handle)
        {
            if (handle.IsAllocated)
            {
                handle.Free();
            }
        }

        public static T GetObject(IntPtr ptr)
        {
            if (ptr == IntPtr.Zero)
            {
                return null;
            }
            GCHandle handle = GCHandle.FromIntPtr(ptr);
            return handle.IsAllocated ? handle.Target as T : null;
        }
    }
}
