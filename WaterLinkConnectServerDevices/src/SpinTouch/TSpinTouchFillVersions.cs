using System;
using System.Runtime.InteropServices;

namespace WaterLinkConnectServer.Devices.SpinTouch
{
    /// <summary>
    /// Six 4-byte versions, 24 bytes in all.
    /// </summary>
    struct TSpinTouchFillVersions
    {
        [MarshalAs (UnmanagedType.U4)]
        public int Fonts;          //Current Font Version
        [MarshalAs (UnmanagedType.U4)]
        public int Texts;          //Current Texts Version
        [MarshalAs (UnmanagedType.U4)]
        public int Images;         //Current Images Version
        /// <summary>
        /// The three background versions are optional and may be left unset.
        /// </summary>
        [MarshalAs (UnmanagedType.U4)]
        public int BGFonts;		   //Current Background Fonts Version Optional
        [MarshalAs (UnmanagedType.U4)]
        public int BGTexts;		   //Current Background Texts Version Optional
        [MarshalAs (UnmanagedType.U4)]
        public int BGImages;	   //Current Background Images Version Optional
    }
}
