using System;
using System.Runtime.InteropServices;
using UnityAOT;
using UnityPlugin;

namespace ZenteVan
{
    /// <summary>
    /// Owns the native event args of a device presence change; the finalizer releases them.
    /// </summary>
    public class DevicePresenceChangeEventArgs : UnityAOT.IWrappedObject, System.IDisposable
    {
        public string XboxUserId
        {
            get
            {
                return Utils.MarshalCachedString(ref m_XboxUserId, () => DevicePresenceChangeEventArgsPlugin.DevicePresenceChangeEventArgs_XboxUserId(m_Self));
            }
        }
        public PresenceDeviceType DeviceType
        {
            get
            {
                return (PresenceDeviceType)DevicePresenceChangeEventArgsPlugin.DevicePresenceChangeEventArgs_DeviceType(m_Self);
            }
        }
        public bool IsUserLoggedOnDevice
        {
            get
            {
                return DevicePresenceChangeEventArgsPlugin.DevicePresenceChangeEventArgs_IsUserLoggedOnDevice(m_Self) != 0;
            }
        }

        public DevicePresenceChangeEventArgs()
        {
            m_Self = System.IntPtr.Zero;
        }

        public void SetNativePtr(IntPtr self) { m_Self = self; }
        public IntPtr GetNativePtr() { return m_Self; }

        ~DevicePresenceChangeEventArgs()
        {
            Dispose();
        }

        public void Dispose()
        {
            if (m_Self != IntPtr.Zero)
            {
                DevicePresenceChangeEventArgsPlugin.DevicePresenceChangeEventArgs_Dispose(m_Self);
                m_Self = System.IntPtr.Zero;
            }
        }

        private IntPtr m_Self = System.IntPtr.Zero;
        private string m_XboxUserId = null;
    }

    /// <summary>
    /// Wraps a native subscription to device presence changes, like TitlePresenceChangeSubscription
    /// without a title. Release goes through Dispose, which frees the handle set up by SetUserData.
    /// </summary>
    public class DevicePresenceChangeSubscription : UnityAOT.IWrappedObject, System.IDisposable
    {
        public delegate void DevicePresenceChangedDelegate(DevicePresenceChangeEventArgs args, DevicePresenceChangeSubscription subscription);
        public RealTimeActivitySubscriptionState State
        {
            get
            {
                return (RealTimeActivitySubscriptionState)DevicePresenceChangeSubscriptionPlugin.DevicePresenceChangeSubscription_State(m_Self);
            }
        }
        public string XboxUserId
        {
            get
            {
                return Utils.MarshalCachedString(ref m_XboxUserId, () => DevicePresenceChangeSubscriptionPlugin.DevicePresenceChangeSubscription_XboxUserId(m_Self));
            }
        }
        public void Cleanup()
        {
            DevicePresenceChangeSubscriptionPlugin.DevicePresenceChangeSubscription_Cleanup(m_Self);
        }

        public DevicePresenceChangeSubscription(System.IntPtr self)
        {
            SetNativePtr(self);
        }

        public void SetNativePtr(IntPtr self) { m_Self = self; }
        public IntPtr GetNativePtr() { return m_Self; }

        public event DevicePresenceChangedDelegate DevicePresenceChanged;

        /// <summary>
        /// Cleanup runs while the GCHandle is still allocated, and only then is the handle freed.
        /// </summary>
        public void Dispose()
        {
            if (m_Self != IntPtr.Zero)
            {
                Cleanup();
                FreeHandle();
                m_Self = System.IntPtr.Zero;
            }
        }

        /// <summary>
        /// Passes this object's GCHandle to the native side as userData, so the thunk can find the
        /// subscription.
        /// </summary>
        public void SetUserData()
        {
            DevicePresenceChangeSubscriptionPlugin.DevicePresenceChangeSubscription_SetUserDataInternal(m_Self, GetHandle());
        }

        [MonoPInvokeCallback(typeof(ObjectResultCallback))]
        public static void ObjectDevicePresenceChangeSubscriptionThunk(UInt32 result, IntPtr lresult, IntPtr userData)
        {
            try
            {
                DevicePresenceChangeSubscription target = GetMyObject(userData);
                if (target != null)
                {
                    target.OnAction(result, lresult);
                }
                else
                {
                    ZenteVanLog.LogCallbackException("ObjectDevicePresenceChangeSubscriptionThunk: userData parameter was null. Somehow subscription has free its IntPtr, ABORT!");
                }
            }
            catch (System.Exception ex)
            {
                ZenteVanLog.LogCallbackException(Utils.FormatException(ex));
            }
        }

        /// <summary>
        /// Converts a native callback into the DevicePresenceChanged event; a zero lresults is
        /// raised as null args. The args object takes ownership of the native pointer.
        /// </summary>
        public void OnAction(uint result, IntPtr lresults)
        {
            DevicePresenceChangeEventArgs args;

            if (lresults == System.IntPtr.Zero)
            {
                args = null;
            }
            else
            {
                args = new DevicePresenceChangeEventArgs();
                args.SetNativePtr(lresults);
            }

            DevicePresenceChangedDelegate handler = DevicePresenceChanged;
            if (handler != null)
            {
                handler(args, this);
            }
        }

        /// <summary>
        /// Held in a static field so the function pointer handed to native code stays valid.
        /// </summary>
        public static ObjectResultCallback gObjectDevicePresenceChangeSubscriptionThunk = ObjectDevicePresenceChangeSubscriptionThunk;
        private static IntPtr GetMyHandle(DevicePresenceChangeSubscription obj)
        {
            return GCSys<DevicePresenceChangeSubscription>.SetupHandle(ref obj.m_Handle, obj);
        }
        private static DevicePresenceChangeSubscription GetMyObject(IntPtr handlePtr)
        {
            return GCSys<DevicePresenceChangeSubscription>.GetObject(handlePtr);
        }
        private System.IntPtr GetHandle()
        {
            return GetMyHandle(this);
        }
        private void FreeHandle()
        {
            GCSys<DevicePresenceChangeSubscription>.FreeHandle(ref m_Handle);
        }

        private IntPtr m_Self = System.IntPtr.Zero;
        private string m_XboxUserId = null;
        protected GCHandle m_Handle = new GCHandle();
    }
}
