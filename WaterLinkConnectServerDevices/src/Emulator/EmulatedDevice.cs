using WaterLinkConnectServer.DeviceAPI;
using WLCTypes.Server.V2;
using WLCTypes.Server;
using DynamicLua;
using System.Security.Cryptography;
using static WaterLinkConnectServer.DeviceAPI.AllaTecMeter;
using IODynamic;

namespace WaterLinkConnectServer.Devices.Emulator
{
    /// <summary>
    /// Has no members and does not derive from AllaTecMeter.
    /// </summary>
    class EmulatedDevice
    {
        public EmulatedDevice()
        {
        }
    }
}
