/*
 * Mirrors a native friend profile record, with a pointer field for each profile value followed by
 * an integer owner user id.
 */
using System;

namespace Friends
{
    public struct _FriendProfile
    {
        public IntPtr ApplicationDisplayName;
        public IntPtr ApplicationDisplayPictureResizeUri;
        public IntPtr GameDisplayName;
        public IntPtr GameDisplayPictureResizeUri;
        public IntPtr Gamertag;
        public IntPtr XboxUserId;
        public IntPtr Gamerscore;
        public Int32 OwnerUserId;
    }
}
