using System;

namespace WaterLinkConnectServer.Devices.SpinTouch
{
    /// <summary>
    /// Only the first 13 codes are explicit; later ones count up from 12, so insert new discs only
    /// before DISC_NULL.
    /// </summary>
    public enum TDiscNums
    {
        /// <summary>
        /// Trailing comments list each well's test in disc order.
        /// </summary>
        DISC_101 = 0,	//	DIN		Chlorine,		CC		Total ALK		Bromine,			CC		pH			BIS				Biguanide		Cyanuric Acid	LR	PR						//
        DISC_102 = 1,	//	CC		Free Chlorine,	Total ALK		CC		Bromine			CC		Bicarb		pH			Biguanide		DIN				Cyanuric Acid OR, 
        DISC_201 = 2,	//	CC		Hardness		CC		Hardness		CC		Copper,			DIN		pH			pH Buffered		Biguanide		Iron			Cyanuric Acid 	CC ALT A,	
        DISC_202 = 3,
        DISC_301 = 4,	//	CC		PW Free Chlorine		Total Alk		PW Combined Chlorine			pH BUG pH			pH BUF		Biguanide				Biguanide ALT 
        DISC_302 = 5,	//	CC		Free Chlorine			Total Alk		CC		Combined chlorine		pH			pH			Biguanide Low Range		Biguanide 	CC ALT B	
        DISC_401 = 6,	//	BIS		MPS	QTAM Absent 				BIS		MPS	QTAM Moderate			BIS		MPS		QTAM Max		Cyanuric Acid OR W MM		Cyanuric Acid BR
        DISC_402 = 7,	//	BIS		QTAM MPS	Absent 						BIS		QTAM MPS	Moderate				BIS		QTAM MPS	MAX
        DISC_501 = 8,	//	DIN		Free Chlorine		Total Alk		CC		Combined Chlorine		pH			pH			Biguanide		DIN			Biguanide - ALT
        DISC_601 = 9,	//	CC		Free Chlorine		Total Alk		CC		Total Chlorine			pH			pH		Iron						Biguanide		CC		ALT	
        DISC_DW11 = 10,//	dn Iron	   		up Iron			dn 	Manganese  	  	up 	Manganese  	dn  Lead 	up  Lead	Sulfites (WS)	df Hardness rn All	up Hardness	h2s	
        DISC_26723BIO = 11,
        DISC_26725BIO = 12,
        /// <summary>
        /// From here values are implicit: Q101 is 13, Q102 is 14, and so on.
        /// </summary>
        DISC_Q101,		
        DISC_Q102,
        DISC_CW801,
        DISC_MCD,
        DISC_103,
        DISC_203,
        DISC_303,
        /// <summary>
        /// Kept as a placeholder, so removing it would shift every code after it.
        /// </summary>
        DISC_503_Deprecated,
        DISC_603_Deprecated,
        DISC_DW12,
        DISC_26742BIO,
        DISC_26744BIO,
        DISC_104,
        DISC_204,
        DISC_304,
        DISC_CW802,
        DISC_DW21,
        DISC_DW13,
        DISC_701,
        DISC_Q103,
        DISC_FF103,
        DISC_FX103,
        DISC_26743BIO,
        DISC_801,
        DISC_Q104,
        DISC_FF104,
        DISC_FX104,
        DISC_Q203,
        DISC_FF203,
        DISC_FX203,
        DISC_BC803,
        /// <summary>
        /// Sentinel marking the end of the list; it must stay last.
        /// </summary>
        DISC_NULL

    }
}
