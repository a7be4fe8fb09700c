using System;
using UnityPlugin;

namespace ZenteVan
{
    /// <summary>
    /// Owns one native presence record: the user's online state and the devices they are on.
    /// </summary>
    public class PresenceRecord : UnityAOT.IWrappedObject, System.IDisposable
    {
        public string XboxUserId
        {
            get
            {
                return Utils.MarshalCachedString(ref m_XboxUserId, () => PresenceRecordPlugin.PresenceRecord_XboxUserId(m_Self));
            }
        }
        public UserPresenceState UserState
        {
            get
            {
                return (UserPresenceState)PresenceRecordPlugin.PresenceRecord_UserState(m_Self);
            }
        }
        /// <summary>
        /// Wrapped once and then reused; the list frees its own native handle.
        /// </summary>
        public PresenceDeviceRecordList PresenceDeviceRecords
        {
            get
            {
                if (null == m_PresenceDeviceRecords)
                {
                    m_PresenceDeviceRecords = new PresenceDeviceRecordList(PresenceRecordPlugin.PresenceRecord_PresenceDeviceRecords(m_Self));
                }
                return m_PresenceDeviceRecords;
            }
        }

        public PresenceRecord(System.IntPtr self)
        {
            SetNativePtr(self);
        }

        public PresenceRecord()
        {
            m_Self = System.IntPtr.Zero;
        }

        public void SetNativePtr(IntPtr self) { m_Self = self; }
        public IntPtr GetNativePtr() { return m_Self; }

        ~PresenceRecord()
        {
            Dispose();
        }

        public void Dispose()
        {
            if (m_Self != IntPtr.Zero)
            {
                PresenceRecordPlugin.PresenceRecord_Dispose(m_Self);
                m_Self = System.IntPtr.Zero;
            }
        }

        private IntPtr m_Self = System.IntPtr.Zero;
        private string m_XboxUserId = null;
        private PresenceDeviceRecordList m_PresenceDeviceRecords = null;
    }

    /// <summary>
    /// Wraps a native list of presence records, as the multi-user and social-group queries return
    /// it. Each element gets its own native pointer from GetAt.
    /// </summary>
    public class PresenceRecordList : UnityAOT.WrappedCachedList<PresenceRecord>
    {
        public PresenceRecordList() { }

        ~PresenceRecordList()
        {
            DisposeChild();
        }

        protected override PresenceRecord CreateIthElement(int i)
        {
            return new PresenceRecord(PresenceRecordListPlugin.PresenceRecordList_GetAt(m_Self, (uint)i));
        }

        protected override void SetupLength()
        {
            Length = PresenceRecordListPlugin.PresenceRecordList_Length(m_Self);
        }

        protected override void DisposeChild()
        {
            if (m_Self != System.IntPtr.Zero)
            {
                PresenceRecordListPlugin.PresenceRecordList_Dispose(m_Self);
                m_Self = System.IntPtr.Zero;
            }
        }
    }
}
