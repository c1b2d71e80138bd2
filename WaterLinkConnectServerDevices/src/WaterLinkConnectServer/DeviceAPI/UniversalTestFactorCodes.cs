namespace AllaTec.UniversalTestFactorCodes
{
    /// <summary>
    /// Factor code of a test result. The discs give combined chlorine CHLORINE, which some of
    /// them name Chlorine.
    /// </summary>
    public enum TestFactorCode
    {
        FCL = 1,
        TCL = 2,
        BR = 3,
        CHLORINE = 4,
        Chlorine = CHLORINE,
        PH = 5,
        ALK = 6,
        HARD = 7,
        CA_HARD = 8,
        MG_HARD = 9,
        CYA = 10,
        CU = 11,
        FETOT = 12,
        BIG = 13,
        SHOCK = 14,
        BOR = 15,
        PHOS = 16,
        SALT = 17,
        NH4 = 18,
        NO2 = 19,
        NO3 = 20,
        FAC_FREE_CHLORINE = 21,
        FAC_HARDNESS_CALC = 22
    }
}
