/*
 * Fixed-offset layout for a status block exchanged with native code: twelve one-byte flags and
 * values at offsets 0 to 11, a 32-bit switch word at 12, and two 16-bit speed readings at 16 and
 * 18.
 */
using System;
using System.Runtime.InteropServices;

namespace WaterLinkConnectServer.Devices.SpinClassic
{
    /// <summary>
    /// Explicit layout pins every field to its byte offset, so compiler padding cannot shift a
    /// field away from where the native block keeps it.
    /// </summary>
    [StructLayout (LayoutKind.Explicit)]
    public struct TDLLStatusData
    {
        [FieldOffset (0), MarshalAs (UnmanagedType.I1)]
        public byte Direction;
        [FieldOffset (1), MarshalAs (UnmanagedType.I1)]
        public byte Started;
        [FieldOffset (2), MarshalAs (UnmanagedType.I1)]
        public byte Stopped;
        [FieldOffset (3), MarshalAs (UnmanagedType.I1)]
        public byte SpdMode;
        [FieldOffset (4), MarshalAs (UnmanagedType.I1)]
        public byte PMWVal;
        [FieldOffset (5), MarshalAs (UnmanagedType.I1)]
        public byte SeekBoost;
        [FieldOffset (6), MarshalAs (UnmanagedType.I1)]
        public byte Error;
        [FieldOffset (7), MarshalAs (UnmanagedType.I1)]
        public byte State;
        [FieldOffset (8), MarshalAs (UnmanagedType.I1)]
        public byte SpeedConstant;
        [FieldOffset (9), MarshalAs (UnmanagedType.I1)]
        public byte Decelerate;
        [FieldOffset (10), MarshalAs (UnmanagedType.I1)]
        public byte VoltMon;
        [FieldOffset (11), MarshalAs (UnmanagedType.I1)]
        public byte TicksToLock;
        [FieldOffset (12), MarshalAs (UnmanagedType.I4)]
        public Int32 Switches;
        [FieldOffset (16), MarshalAs (UnmanagedType.I2)]
        public Int16 CurSpeed;
        [FieldOffset (18), MarshalAs (UnmanagedType.I2)]
        public Int16 AvgTachValue;
        /// <summary>
        /// With a byte at offset 48, the marshaled size is at least 49 bytes, although offsets 20
        /// to 47 have no named field.
        /// </summary>
        [FieldOffset (48), MarshalAs (UnmanagedType.I1)]
        public byte buffer;
    };
}
