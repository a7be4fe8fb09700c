/*
 * Holds one user's common profile as filled in by native code: the string fields arrive as raw
 * pointers that are read on demand as ANSI strings. The UID can also be copied out as exactly
 * UIDSize raw bytes.
 */
using System;
using System.Runtime.InteropServices;

namespace Users
{
    public struct CommonProfile
    {
        private IntPtr _onlineID;
        public string OnlineID
        {
            get
            {
                return Marshal.PtrToStringAnsi(_onlineID);
            }
        }

        private IntPtr _UID;
        private int UIDSize;
        public byte[] GetUIDAsByteArray()
        {
            byte[] UserUIDByteArray = new byte[UIDSize];
            Marshal.Copy(_UID, UserUIDByteArray, 0, UIDSize);
            return UserUIDByteArray;
        }
        /// <summary>
        /// Reads the same pointer as GetUIDAsByteArray, but as text that ends at the first zero
        /// byte.
        /// </summary>
        public string UID
        {
            get
            {
                return Marshal.PtrToStringAnsi(_UID);
            }
        }

        public int Id;
        public bool IsSignedIn;
    }
}
