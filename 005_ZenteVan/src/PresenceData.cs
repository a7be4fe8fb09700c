using System;

namespace ZenteVan
{
    /// <summary>
    /// Owns a native PresenceData made by PresenceService.CreatePresenceData: the rich presence
    /// string id and the service configuration it belongs to.
    /// </summary>
    public class PresenceData : UnityAOT.IWrappedObject, System.IDisposable
    {
        public PresenceData(System.IntPtr self)
        {
            SetNativePtr(self);
        }

        public void SetNativePtr(IntPtr self) { m_Self = self; }
        public IntPtr GetNativePtr() { return m_Self; }

        ~PresenceData()
        {
            Dispose();
        }

        public void Dispose()
        {
            if (m_Self != IntPtr.Zero)
            {
                PresenceDataPlugin.PresenceData_Dispose(m_Self);
                m_Self = System.IntPtr.Zero;
            }
        }

        private IntPtr m_Self = System.IntPtr.Zero;
    }
}
