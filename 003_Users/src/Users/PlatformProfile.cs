using System;
using System.Runtime.InteropServices;

namespace Users
{
    /// <summary>
    /// Mirrors a native struct of the console-specific profile; the IntPtr fields point to
    /// native-owned UTF-16 strings and an int array, read on each property access.
    /// </summary>
    public struct PlatformProfile
    {
        private IntPtr _onlineHash;
        public string OnlineHash
        {
            get
            {
                return Marshal.PtrToStringUni(_onlineHash);
            }
        }

        private IntPtr _applicationDisplayName;
        public string ApplicationDisplayName
        {
            get
            {
                return Marshal.PtrToStringUni(_applicationDisplayName);
            }
        }

        private IntPtr _gameDisplayName;
        public string GameDisplayName
        {
            get
            {
                return Marshal.PtrToStringUni(_gameDisplayName);
            }
        }

        private IntPtr _privileges;
        private int PrivilegeCount;
        /// <summary>
        /// Null when native gives no array.
        /// </summary>
        public int[] Privileges
        {
            get
            {
                if (_privileges == IntPtr.Zero)
                    return null;
                int[] privileges = new int[PrivilegeCount];
                Marshal.Copy(_privileges, privileges, 0, PrivilegeCount);
                return privileges;
            }
        }

        public int AgeGroup;
        public UInt32 GamerScore;
        public Int32 Reputation;
        [MarshalAs(UnmanagedType.U1)]
        public bool IsGuest;
        /// <summary>
        /// Id of the sponsoring user; negative when there is none.
        /// </summary>
        public int SponsorId;
    }
}
