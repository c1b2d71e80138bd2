/*
 * A packed record of twelve results, their time, and disc and sanitizer bytes, placed between two
 * 32-bit signature words.
 */
using System;
using System.Runtime.InteropServices;

namespace WaterLinkConnectServer.Devices.SpinTouch
{
    /// <summary>
    /// With Pack = 1 the size is 4 + 72 + 8 + 3 + 4 = 91 bytes.
    /// </summary>
    [StructLayout (LayoutKind.Sequential, Pack = 1)]
    struct _Test
    {					
        private UInt32 startsig;

        [MarshalAs (UnmanagedType.ByValArray, SizeConst = 12)]
        public TTestResult[] TestResult;

        public TTestTime TestTime;

        public byte ValidResults;
        public byte DiscType;
        public byte Sanitizer;
        private UInt32 endsig;

    }

}
