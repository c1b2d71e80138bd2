/*
 * Native layout of three ints; Smart3BTDevice reads element 0 as available firmware.
 */
using System.Runtime.InteropServices;

namespace WaterLinkConnectServer.Devices.Smart3BT
{
    public struct BootloadVersions
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public int[] Versions;
    }
}
