/*
 * Gives each disc type of the classic device a fixed number from 0 to 21, with no gaps between
 * them. Because the values are explicit, reordering the members keeps each number the same.
 * DISC_501QC repeats the range comment of DISC_501.
 */
namespace WaterLinkConnectServer.Devices.SpinClassic
{
    public enum TDiscNums
    {
        DISC_101 = 0,		//001-0067
        DISC_102 = 1,		//0001-0250
        DISC_201 = 2,		//0001-0096
        DISC_202 = 3,		//N/A
        DISC_301 = 4,		//0001-0046
        DISC_302 = 5,		//0001-0035
        DISC_401 = 6,		//0001-0064
        DISC_402 = 7,		//0001-0068
        DISC_501 = 8,		//0201-0499
        DISC_601 = 9,		//0015-1191
        DISC_501QC = 10,	//0201-0499 QC
        DISC_601QC = 11,	//1400-1403 QC
        DISC_26722BIO = 12, //0501-0600
        DISC_26724BIO = 13, //1501-1600
        DISC_26723BIO = 14, //0101-0300
        DISC_6725BIO = 15,  //0601-0700
        DISC_D101 = 16,
        DISC_D201 = 17,
        DISC_CalCheck = 18,
        DISC_Q101 = 19,
        DISC_AquariumDemo = 20,
        DISC_RDabs = 21
    }
}
