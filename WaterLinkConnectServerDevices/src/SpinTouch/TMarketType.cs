/*
 * Market categories numbered from 0; mktNULL closes the list and equals six, the count of real
 * entries.
 */
namespace WaterLinkConnectServer.Devices.SpinTouch
{
    enum TMarketType
    {
        mktPOOL_SPA = 0,
        mktDRINKING,
        mktAPI_AQUARIUM,
        mktCOOLING,
        mktAllaTec_FF_AQ,
        mktAllaTec_FX,
        mktNULL
    }
}
