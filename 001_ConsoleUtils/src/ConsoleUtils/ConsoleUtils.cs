/*
 * Declares stdcall callback delegate types that can be marshalled to native function pointers,
 * plus an online-state enum.
 */
using System;
using System.Runtime.InteropServices;

namespace ConsoleUtils
{
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate void OnOnlineStateChangedDelegate(Int32 state);

    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate void OnConsoleUtilsPopupClosingCallback(UInt32 resultType, UInt32 resultCode);

    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate void OnBandwidthMeasurementRequestDelegate(UInt32 uploadBPS, UInt32 downloadBPS);

    public enum XboxOneOnlineState
    {
        /// <summary>
        /// With no explicit values, members number from zero, so Unknown is 0, Offline 1 and Online
        /// 2.
        /// </summary>
        Unknown,
        Offline,
        Online
    };
}
