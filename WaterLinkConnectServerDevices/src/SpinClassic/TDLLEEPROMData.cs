using System.Runtime.InteropServices;

namespace WaterLinkConnectServer.Devices.SpinClassic
{
    /// <summary>
    /// Field order is the wire layout; each int takes 4 bytes, and the char arrays marshal as ANSI,
    /// one byte per character.
    /// </summary>
    public struct TDLLEEPROMData
    {
        [MarshalAs (UnmanagedType.I4, SizeConst = 4)]
        public int CheckSum;
        [MarshalAs (UnmanagedType.I4, SizeConst = 4)]
        public int FirmwareVersion;
        [MarshalAs (UnmanagedType.I4, SizeConst = 4)]
        public int EEPROMVersion;
        /// <summary>
        /// Exactly 12 characters are copied with no terminator, so a shorter serial is padded by
        /// the device, not trimmed here.
        /// </summary>
        [MarshalAs (UnmanagedType.ByValArray, SizeConst = 12)]
        public char[] SerialNumber;		//The 12 character CPU serial number string 
        [MarshalAs (UnmanagedType.I4, SizeConst = 4)]
        public int LatestFWVersion;		//Latest Firmware version as per configuration file  
        [MarshalAs (UnmanagedType.I4, SizeConst = 4)]
        public int LatestEEPROMVersion;	//Latest EEPROM version as per configuration file   
        [MarshalAs (UnmanagedType.I4, SizeConst = 4)]
        public int ADCUSBVersion;			//Indicates which ADC chip is attached  
        [MarshalAs (UnmanagedType.I4, SizeConst = 4)]
        public int ADCRangeConfig;			//ADC config register value for analog sampling  
        [MarshalAs (UnmanagedType.I4, SizeConst = 4)]
        public int ADCCLKDivisor;			//Sets the clock speed of the ADC chip		  
        /// <summary>
        /// One angle offset per disk color, so the array must hold exactly 4 entries or marshalling
        /// fails.
        /// </summary>
        [MarshalAs (UnmanagedType.ByValArray, SizeConst = 4)]

        public int[] AngOffs;          //Modifies the nominal encoder angle for each disk color		
        [MarshalAs (UnmanagedType.I4, SizeConst = 4)]
        public int StallSpd;			//Speed below which the motor is considered stalled 
        [MarshalAs (UnmanagedType.I4, SizeConst = 4)]
        public int kp;					//CPR constant for motor speed regulation 
        [MarshalAs (UnmanagedType.I4, SizeConst = 4)]
        public int Ki;					//CPR constant for motor speed regulation	
        [MarshalAs (UnmanagedType.I4, SizeConst = 4)]
        public int CurLimMV;			//VxI point where Spin current limits		
        [MarshalAs (UnmanagedType.I4, SizeConst = 4)]
        public int CurLimGnNdx;			//Gain index for analog current monitor		
        /// <summary>
        /// Four blank values, matching the four LEDs laid out in TDefaultBlanks.
        /// </summary>
        [MarshalAs (UnmanagedType.ByValArray, SizeConst = 4)]
        public int[] DefaultBlank;

    }
}
