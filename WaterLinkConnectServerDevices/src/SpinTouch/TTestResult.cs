/*
 * One test result packed into six bytes: a type byte, a decimal-count byte, then a four-byte
 * float.
 */
using System;
using System.Runtime.InteropServices;

namespace WaterLinkConnectServer.Devices.SpinTouch
{
    /// <summary>
    /// Pack = 1 removes padding, so Value starts at byte 2 rather than 4.
    /// </summary>
    [StructLayout (LayoutKind.Sequential, Pack = 1)]
    public struct TTestResult
    {
        [MarshalAs (UnmanagedType.U1)]
        public byte TestType;
        [MarshalAs (UnmanagedType.U1)]
        public byte Decimals;
        [MarshalAs (UnmanagedType.R4)]
        public Single Value;
    }
}
