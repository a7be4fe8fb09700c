using System;
using System.Runtime.InteropServices;

namespace Users
{
    /// <summary>
    /// Accessors for a native PNG picture produced by Get*PictureAsync.
    /// </summary>
    public class PicturePngDataPlugin
    {
        #region DLL Imports

        /// <summary>
        /// Points to Length bytes owned by the native object.
        /// </summary>
        [DllImport("Users", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr PicturePngData_Data(IntPtr self);

        [DllImport("Users", CallingConvention = CallingConvention.StdCall)]
        public static extern uint PicturePngData_Length(IntPtr self);

        [DllImport("Users", CallingConvention = CallingConvention.StdCall)]
        public static extern void PicturePngData_Dispose(IntPtr self);

        #endregion
    }

    /// <summary>
    /// Owns one native PNG picture. The finalizer calls Dispose, and the zero check makes repeated
    /// disposal do nothing.
    /// </summary>
    public class PicturePngData : UnityAOT.IWrappedObject, IDisposable
    {
        /// <summary>
        /// The PNG file bytes, copied from native once.
        /// </summary>
        public byte[] Data
        {
            get
            {
                if (m_Data == null && m_Self != IntPtr.Zero)
                {
                    m_Data = new byte[PicturePngDataPlugin.PicturePngData_Length(m_Self)];
                    Marshal.Copy(PicturePngDataPlugin.PicturePngData_Data(m_Self), m_Data, 0, m_Data.Length);
                }
                return m_Data;
            }
        }

        public PicturePngData()
        {
            m_Self = IntPtr.Zero;
        }

        public void SetNativePtr(IntPtr self) { m_Self = self; }
        public IntPtr GetNativePtr() { return m_Self; }

        ~PicturePngData()
        {
            Dispose();
        }

        public void Dispose()
        {
            if (m_Self != IntPtr.Zero)
            {
                PicturePngDataPlugin.PicturePngData_Dispose(m_Self);
                m_Self = IntPtr.Zero;
            }
        }

        private IntPtr m_Self = IntPtr.Zero;
        private byte[] m_Data = null;
    }
}
