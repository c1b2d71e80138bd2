namespace WaterLinkConnectServer.Devices.SpinTouch
{
    /// <summary>
    /// Implicit codes from 0 to 11 as listed; adding a value anywhere but before tsNULL renumbers
    /// the rest.
    /// </summary>
    public enum TSampleNums
    {
        tsChlorine,		//0
        tsSalt,			//1	QC discs and Water analyzer
        tsBromine,		//2
        tsBiguanide,	//3
        tsDWTreated,	//4
        tsAQFresh,		//5
        tsCTCL,			//6	CC test
        tsCTBR,			//7	
        tsDWWell,		//8 Drinking Water
        tsAQSalt,		//9	Aquarium Marine
        tsAQBrackish,	//10
        tsNULL		//11
    }
}
