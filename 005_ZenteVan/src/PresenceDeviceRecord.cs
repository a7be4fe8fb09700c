using System;

namespace ZenteVan
{
    /// <summary>
    /// Owns one native device entry of a presence record: the device type and the titles running
    /// on it.
    /// </summary>
    public class PresenceDeviceRecord : UnityAOT.IWrappedObject, System.IDisposable
    {
        public PresenceDeviceType DeviceType
        {
            get
            {
                return (PresenceDeviceType)PresenceDeviceRecordPlugin.PresenceDeviceRecord_DeviceType(m_Self);
            }
        }
        /// <summary>
        /// Wrapped once and then reused; the list frees its own native handle.
        /// </summary>
        public PresenceTitleRecordList PresenceTitleRecords
        {
            get
            {
                if (null == m_PresenceTitleRecords)
                {
                    m_PresenceTitleRecords = new PresenceTitleRecordList(PresenceDeviceRecordPlugin.PresenceDeviceRecord_PresenceTitleRecords(m_Self));
                }
                return m_PresenceTitleRecords;
            }
        }

        public PresenceDeviceRecord(System.IntPtr self)
        {
            SetNativePtr(self);
        }

        public void SetNativePtr(IntPtr self) { m_Self = self; }
        public IntPtr GetNativePtr() { return m_Self; }

        ~PresenceDeviceRecord()
        {
            Dispose();
        }

        public void Dispose()
        {
            if (m_Self != IntPtr.Zero)
            {
                PresenceDeviceRecordPlugin.PresenceDeviceRecord_Dispose(m_Self);
                m_Self = System.IntPtr.Zero;
            }
        }

        private IntPtr m_Self = System.IntPtr.Zero;
        private PresenceTitleRecordList m_PresenceTitleRecords = null;
    }
}
