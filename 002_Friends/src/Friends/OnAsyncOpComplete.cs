/*
 * Declares a stdcall callback that reports a result and a result code.
 */
using System.Runtime.InteropServices;

namespace Friends
{
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate void OnAsyncOpComplete(int result, int resultCode);
}
