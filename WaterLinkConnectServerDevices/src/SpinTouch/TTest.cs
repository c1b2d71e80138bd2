/*
 * An opaque 128-byte block, marshaled inline as a fixed-size byte array.
 */
using System.Runtime.InteropServices;

namespace WaterLinkConnectServer.Devices.SpinTouch
{
    struct TTest
    {
        [MarshalAs (UnmanagedType.ByValArray, SizeConst = 128)]
        public byte[] buffer;
    }
}
