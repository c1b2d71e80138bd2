using System;

namespace WaterLinkConnectServer.Devices.SpinTouch
{
    /// <summary>
    /// Values are consecutive indexes from 0 into the device setting table, so order matters.
    /// </summary>
    enum TEEPROMValueEnum
    {
        ee_BacklightPwr = 0,    //Backlight Brightness
        ee_BluetoothEnabled,    //Bluetooth Enabled
        ee_LogEnabled,          //Log Enabled
        ee_SetDiscType,         //User Set the disc type
        ee_SetSanitizerType,    //User Set the sanitizer type
        ee_IndLEDPower,         //User Set the LED power
        ee_BLEVerMaj,           //Bluetooth Version Major
        ee_BLEVerMin,           //Bluetooth Version Minor
        ee_QCTestLength,        //Set the length of time the Spin Waits for a QC disc to be tested
        ee_BacklightTime,       //Set backlight time
        ee_AutoOffTime,         //Set the Auto off timer
        /// <summary>
        /// Stored as parts that have to be combined into one number.
        /// </summary>
        ee_NextLogNum,          //LogNumber this needs to be built into a value
        ee_Language,            //Current Language
        ee_PowerSaveMode,           //wthether we are in power save mode
        ee_MarketType,          //Pool/Spa or Drinking Water
        ee_LogAutoSave,         //Autosave Logs
        ee_BLEPrintFastConn,    //Use a fast connection timing
        ee_DWHardnessUnits,     //DW Hardness units
        ee_UseDefaultBlank,     //Instead of using a run blank, use the sampled blanked
        /// <summary>
        /// Index mapping for the counter: 0=101 through 3=104, 4=301 through 7=304, 8=401, 9=402.
        /// </summary>
        ee_TestCounter,         //A Counter of each disc test result 0=101, 1=102, 2=103, 3=104, 4=301, 5=302, 6=303, 7=304, 8=401, 9=402
        /// <summary>
        /// Setting this overrides the Spin type stored in EEPROM.
        /// </summary>
        ee_SpecialVersion,      //A Spin Type that overrides the EEPROM
        /// <summary>
        /// When on, an over or under range result shows with a ~.
        /// </summary>
        ee_OFUEnabled,          //Turning On the Over or Under flag results in a ~ value
        ee_OverRangeDisplayEnabled, //Return the Over Range Value Instead of  the Expected Result including > <
        ee_DisablePCShowSplash, //Does not tell windows app to show splash
        ee_ShowMainMenuMarket,
        ee_LogTagsEnabled,      //Enables columns in csv
        ee_CapRamp,
        ee_DWNitrateUnits,      //DW Nitrate Units
        ee_DefaultBlanksInARow, //Number of Default Blanks
        ee_PEBoardType,           //whether or not this is a PE board	IGNORE
        /// <summary>
        /// Sentinel marking the count of settings; it must stay last.
        /// </summary>
        ee_NULL,        //Should be last value
    }
}
