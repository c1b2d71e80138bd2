/*
 * Four signed 16-bit values, one for each LED named in the fields, marshaled in declared order.
 */
using System;
using System.Runtime.InteropServices;

namespace WaterLinkConnectServer.Devices.SpinClassic
{
    struct TDefaultBlanks
    {
        [MarshalAs (UnmanagedType.I2)]
        public Int16 led428;
        [MarshalAs (UnmanagedType.I2)]
        public Int16 led525;
        [MarshalAs (UnmanagedType.I2)]
        public Int16 led568;
        [MarshalAs (UnmanagedType.I2)]
        public Int16 led635;
    }
}
