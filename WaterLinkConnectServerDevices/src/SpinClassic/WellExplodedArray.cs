using System.Runtime.InteropServices;

namespace WaterLinkConnectServer.Devices.SpinClassic
{
    public struct WellExplodedArray
    {
        /// <summary>
        /// Holds 48 values; the divider shifts each well's position by 4.
        /// </summary>
        [MarshalAs (UnmanagedType.ByValArray, SizeConst = 48)]
        public int[] wells;			//index of array offset by 4 due to divider
    }
}
