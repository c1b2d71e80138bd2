/*
 * Six rows of twelve unsigned 16-bit readings, one row for each number in the field names,
 * marshaled inline as 144 bytes.
 */
using System;
using System.Runtime.InteropServices;

namespace WaterLinkConnectServer.Devices.SpinTouch
{
    struct TouchFullSingle
    {
        /// <summary>
        /// Rows are laid out in declared order, which is not ascending by name, so moving a field
        /// changes which native row it receives.
        /// </summary>
        [MarshalAs (UnmanagedType.ByValArray, SizeConst = 12)]
        public UInt16[] row390;		//2
        [MarshalAs (UnmanagedType.ByValArray, SizeConst = 12)]
        public UInt16[] row525;		//10
        [MarshalAs (UnmanagedType.ByValArray, SizeConst = 12)]
        public UInt16[] row428;		//4
        [MarshalAs (UnmanagedType.ByValArray, SizeConst = 12)]
        public UInt16[] row568;   //8
        [MarshalAs (UnmanagedType.ByValArray, SizeConst = 12)]
        public UInt16[] row470;	   //6
        [MarshalAs (UnmanagedType.ByValArray, SizeConst = 12)]
        public UInt16[] row635;	   //12
    }
}
