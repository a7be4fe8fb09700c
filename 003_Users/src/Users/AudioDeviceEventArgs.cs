using System;
using System.Runtime.InteropServices;

namespace Users
{
    /// <summary>
    /// Accessors for the native args of the audio-device added, changed and removed events.
    /// </summary>
    public class AudioDeviceEventArgsPlugin
    {
        #region DLL Imports

        [DllImport("Users", CallingConvention = CallingConvention.StdCall)]
        public static extern int AudioDeviceAddedEventArgs_UserId(IntPtr self);

        [DllImport("Users", CallingConvention = CallingConvention.StdCall)]
        public static extern void AudioDeviceAddedEventArgs_Dispose(IntPtr self);

        [DllImport("Users", CallingConvention = CallingConvention.StdCall)]
        public static extern int AudioDeviceChangedEventArgs_UserId(IntPtr self);

        [DllImport("Users", CallingConvention = CallingConvention.StdCall)]
        public static extern void AudioDeviceChangedEventArgs_Dispose(IntPtr self);

        [DllImport("Users", CallingConvention = CallingConvention.StdCall)]
        public static extern int AudioDeviceRemovedEventArgs_UserId(IntPtr self);

        [DllImport("Users", CallingConvention = CallingConvention.StdCall)]
        public static extern void AudioDeviceRemovedEventArgs_Dispose(IntPtr self);

        #endregion
    }

    /// <summary>
    /// Owns the native args of an audio device added for a user; the finalizer releases them.
    /// </summary>
    public class AudioDeviceAddedEventArgs : IDisposable
    {
        /// <summary>
        /// Id of the user the device belongs to.
        /// </summary>
        public int UserId
        {
            get
            {
                return AudioDeviceEventArgsPlugin.AudioDeviceAddedEventArgs_UserId(m_Self);
            }
        }

        /// <summary>
        /// The tracked user with UserId, set by UsersManager before the event fires.
        /// </summary>
        public User User { get { return m_User; } set { m_User = value; } }

        public AudioDeviceAddedEventArgs(IntPtr self)
        {
            m_Self = self;
        }

        ~AudioDeviceAddedEventArgs()
        {
            Dispose();
        }

        public void Dispose()
        {
            if (m_Self != IntPtr.Zero)
            {
                AudioDeviceEventArgsPlugin.AudioDeviceAddedEventArgs_Dispose(m_Self);
                m_Self = IntPtr.Zero;
            }
        }

        private IntPtr m_Self = IntPtr.Zero;
        private User m_User;
    }

    /// <summary>
    /// Owns the native args of an audio device changed for a user; the finalizer releases them.
    /// </summary>
    public class AudioDeviceChangedEventArgs : IDisposable
    {
        /// <summary>
        /// Id of the user the device belongs to.
        /// </summary>
        public int UserId
        {
            get
            {
                return AudioDeviceEventArgsPlugin.AudioDeviceChangedEventArgs_UserId(m_Self);
            }
        }

        /// <summary>
        /// The tracked user with UserId, set by UsersManager before the event fires.
        /// </summary>
        public User User { get { return m_User; } set { m_User = value; } }

        public AudioDeviceChangedEventArgs(IntPtr self)
        {
            m_Self = self;
        }

        ~AudioDeviceChangedEventArgs()
        {
            Dispose();
        }

        public void Dispose()
        {
            if (m_Self != IntPtr.Zero)
            {
                AudioDeviceEventArgsPlugin.AudioDeviceChangedEventArgs_Dispose(m_Self);
                m_Self = IntPtr.Zero;
            }
        }

        private IntPtr m_Self = IntPtr.Zero;
        private User m_User;
    }

    /// <summary>
    /// Owns the native args of an audio device removed for a user; the finalizer releases them.
    /// </summary>
    public class AudioDeviceRemovedEventArgs : IDisposable
    {
        /// <summary>
        /// Id of the user the device belongs to.
        /// </summary>
        public int UserId
        {
            get
            {
                return AudioDeviceEventArgsPlugin.AudioDeviceRemovedEventArgs_UserId(m_Self);
            }
        }

        /// <summary>
        /// The tracked user with UserId, set by UsersManager before the event fires.
        /// </summary>
        public User User { get { return m_User; } set { m_User = value; } }

        public AudioDeviceRemovedEventArgs(IntPtr self)
        {
            m_Self = self;
        }

        ~AudioDeviceRemovedEventArgs()
        {
            Dispose();
        }

        public void Dispose()
        {
            if (m_Self != IntPtr.Zero)
            {
                AudioDeviceEventArgsPlugin.AudioDeviceRemovedEventArgs_Dispose(m_Self);
                m_Self = IntPtr.Zero;
            }
        }

        private IntPtr m_Self = IntPtr.Zero;
        private User m_User;
    }
}
