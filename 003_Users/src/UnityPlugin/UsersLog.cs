/*
 * Forwards log messages to the native Users library through two P/Invoke entry points, marshalling
 * each message as a UTF-16 wide string with the stdcall calling convention.
 */
using System.Runtime.InteropServices;

namespace UnityPlugin
{
    public class UsersLog
    {
        [DllImport("Users", EntryPoint = "LogCallbackException", CallingConvention = CallingConvention.StdCall)]
        public static extern void LogCallbackException([MarshalAs(UnmanagedType.LPWStr)] string message);

        [DllImport("Users", EntryPoint = "LogError", CallingConvention = CallingConvention.StdCall)]
        public static extern void LogError([MarshalAs(UnmanagedType.LPWStr)] string message);
    }
}
