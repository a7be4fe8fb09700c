using System.Runtime.InteropServices;

namespace UnityPlugin
{
    /// <summary>
    /// Managed front for the native "ZenteVan" library's logging entry point; strings are sent as
    /// UTF-16.
    /// </summary>
    public class ZenteVanLog
    {
        /// <summary>
        /// Used by the presence and string thunks, and as the ActionAsyncOp logger, to report
        /// exceptions that must not reach native code.
        /// </summary>
        [DllImport("ZenteVan", EntryPoint = "LogCallbackException", CallingConvention = CallingConvention.StdCall)]
        public static extern void LogCallbackException([MarshalAs(UnmanagedType.LPWStr)] string message);
    }
}
