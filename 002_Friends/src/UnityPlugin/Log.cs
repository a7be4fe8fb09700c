using System.Runtime.InteropServices;

namespace UnityPlugin
{     
    // platform specific log class
    class FriendsLog: Log
    {
    }
    
    // low level logging utilities
    class Log
    {  
        /// <summary>
        /// Native sink for exceptions caught in callbacks; the message crosses as a UTF-16 string.
        /// </summary>
        [DllImport("Friends")]
        public static extern void LogCallbackException([MarshalAs(UnmanagedType.LPWStr)] string message);
    }
    
}
