/*
 * Mirrors one native test log record, which GetLog reads with Marshal.PtrToStructure at the
 * address the library returns. Field order, types and MarshalAs sizes define the byte layout, so
 * reordering or resizing any field shifts every later field. Year is added to 2000, Decimals sets
 * the rounding, UnitCode selects units by firmware major version, and records whose Concentration
 * is NaN are skipped.
 */
using System.Runtime.InteropServices;

namespace WaterLinkConnectServer.Devices.Smart3BT
{
    public struct TTestLogStruct
    {
        [MarshalAs(UnmanagedType.R4)]
        public float Blank;
        [MarshalAs(UnmanagedType.R4)]
        public float Sample;
        [MarshalAs(UnmanagedType.R4)]
        public float Absorbance;
        [MarshalAs(UnmanagedType.R4)]
        public float Concentration;
        [MarshalAs(UnmanagedType.R4)]
        public float Transmittance;
        [MarshalAs(UnmanagedType.U2)]
        public char LogNum;
        [MarshalAs(UnmanagedType.U1)]
        public byte WLChan;
        [MarshalAs(UnmanagedType.U1)]
        public byte UnitCode;
        [MarshalAs(UnmanagedType.U1)]
        public byte Decimals;
        [MarshalAs(UnmanagedType.U1)]
        public byte unicode_size;
        [MarshalAs(UnmanagedType.U1)]
        public byte TestNum;
        /// <summary>
        /// A fixed block of 40 elements; GetLog turns it into a string and strips the null chars
        /// that pad a shorter name.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 40)]
        public char[] TestName;
        [MarshalAs(UnmanagedType.U1)]
        public byte Year;
        [MarshalAs(UnmanagedType.U1)]
        public byte Month;
        [MarshalAs(UnmanagedType.U1)]
        public byte Day;
        /// <summary>
        /// Hour is 1-12 or 0-23, depending on Is24HourFormat. IsPm is read only in 12-hour mode.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public byte Hour;
        [MarshalAs(UnmanagedType.U1)]
        public byte Minute;
        [MarshalAs(UnmanagedType.U1)]
        public byte Second;
        [MarshalAs(UnmanagedType.U1)]
        public byte IsPm;
        [MarshalAs(UnmanagedType.U1)]
        public byte Is24HourFormat;
    }
}
