using System;

namespace WaterLinkConnectServer.Devices.SpinClassic
{

    /// <summary>
    /// Numeric values are exchanged with the device, so existing codes must not be renumbered.
    /// </summary>
    public enum TTestConstants
    {
        BLANK = 0,	//total blank
        FCL = 1,    //Free Chlorine
        TCL = 2,    //total chlorine
        BR = 3,     //Bromine
        BIG = 4,	//Biguanide
        SHOCK = 5,  //Mono-persulfate
        PH = 6,     //Ph and Ph Buffered
        ALK = 7,    //Alkalinity
        HARDHR = 8, //Hardness test
        HARDLR = 9, //Hardness test Low Range
        CYA = 10,    //Cyanuric
        IRON = 11,   //Iron
        COPPER = 12, //Copper
        BOR = 13,	 //Borates
        PHOS = 14,   //Phosphates
        /// <summary>
        /// Combined chlorine sits after the measured tests even though it pairs with FCL and TCL.
        /// </summary>
        CCL = 15,	 //Combined Chlorine
        NULL = 16    //Null

    };

    /// <summary>
    /// numResults says how many of the 20 slots are filled; the rest are unused.
    /// </summary>
    public struct TTestResults
    {
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4, SizeConst = 4)]	//results.numResults
        public int numResults;
        /// <summary>
        /// Always marshals 20 entries regardless of numResults.
        /// </summary>
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 20)]
        public Tresults[] results;

    };
    /// <summary>
    /// Each entry is 4 + 8 + 10 bytes before any padding added by the default sequential layout.
    /// </summary>
    public struct Tresults
    {
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4, SizeConst = 4)]
        public TTestConstants testType;	    //results.testType[n]=
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.R8, SizeConst = 8)]
        public Double	measValue;			//results.measValue[n]=
        /// <summary>
        /// Ten characters with no terminator guaranteed, so a label of 10 characters fills it
        /// completely.
        /// </summary>
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 10)]
        public char[] name;                       //label for the result I.E (FC=, TC=, PW=)

    };
}
