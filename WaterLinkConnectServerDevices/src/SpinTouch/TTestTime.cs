/*
 * Eight one-byte fields holding a test's date and clock time, marshaled in declared order with
 * nothing wider than a byte.
 */
using System.Runtime.InteropServices;

namespace WaterLinkConnectServer.Devices.SpinTouch
{
    struct TTestTime
    {
        /// <summary>
        /// As a byte, year holds at most 255, so it cannot store a four-digit year.
        /// </summary>
        [MarshalAs(UnmanagedType.I1)]
        public byte year;
        [MarshalAs(UnmanagedType.I1)]
        public byte month;
        [MarshalAs(UnmanagedType.I1)]
        public byte day;
        [MarshalAs(UnmanagedType.I1)]
        public byte hr;
        [MarshalAs(UnmanagedType.I1)]
        public byte min;
        [MarshalAs(UnmanagedType.I1)]
        public byte sec;
        [MarshalAs(UnmanagedType.I1)]
        public byte pm;
        [MarshalAs(UnmanagedType.I1)]
        public byte b24;
    }

}
