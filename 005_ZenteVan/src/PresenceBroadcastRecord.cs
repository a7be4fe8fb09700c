/*
 * Wraps one native broadcast handle. Provider is copied out of native memory on first read and
 * cached, ViewerCount is asked of native code on every read, and Dispose or the finalizer hands
 * the handle back once.
 */
using System;
using UnityPlugin;

namespace ZenteVan
{
    /// <summary>
    /// Owns one native broadcast entry of a title record.
    /// </summary>
    public class PresenceBroadcastRecord : UnityAOT.IWrappedObject, System.IDisposable
    {
        public string Provider
        {
            get
            {
                // Once the string is cached, later reads skip native code; a zero pointer gives
                // null, so the next read asks native code again.
                return Utils.MarshalCachedString(ref m_Provider, () => PresenceBroadcastRecordPlugin.PresenceBroadcastRecord_Provider(m_Self));
            }
        }
        public uint ViewerCount
        {
            get
            {
                return PresenceBroadcastRecordPlugin.PresenceBroadcastRecord_ViewerCount(m_Self);
            }
        }

        public PresenceBroadcastRecord(System.IntPtr self)
        {
            SetNativePtr(self);
        }

        public void SetNativePtr(IntPtr self) { m_Self = self; }
        public IntPtr GetNativePtr() { return m_Self; }

        ~PresenceBroadcastRecord()
        {
            Dispose();
        }

        public void Dispose()
        {
            if (m_Self != IntPtr.Zero)
            {
                PresenceBroadcastRecordPlugin.PresenceBroadcastRecord_Dispose(m_Self);
                // Zeroing the pointer makes a second Dispose, such as the finalizer's after an
                // explicit call, do nothing.
                m_Self = System.IntPtr.Zero;
            }
        }

        private IntPtr m_Self = System.IntPtr.Zero;
        private string m_Provider = null;
    }
}
