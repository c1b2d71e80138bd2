/*
 * Declares an emulated meter derived from AllaTecMeter that holds integer-keyed MeterState maps
 * for a main loop and several series, plus separate lists of water test and log results.
 */
using System.Collections.Generic;
using WaterLinkConnectServer.DeviceAPI;
using WLCTypes.Server;
using WLCTypes.UI;

namespace WaterLinkConnectServer.Devices.Emulator
{
    internal class EmulatorDevice : AllaTecMeter
    {
        Dictionary<int, MeterState> MainLoop;
        Dictionary<int, MeterState> WaterTestSeries;
        Dictionary<int, MeterState> LogSeries;
        Dictionary<int, MeterState> UpodateSeries;
        List<TestResult> WaterTestresults;
        List<TestResult> LogResults;

        public EmulatorDevice(string FilePath)
        {

        }
    }
}
