using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using WaterLinkConnectServer;
using WaterLinkConnectServer.DeviceAPI;
using WaterLinkConnectServer.Devices.SpinTouch;
using WLCTypes.Server;
using Xunit;

namespace WLC.Tests
{
    /// <summary>
    /// SpinTouchDevice through the STDLL stand-in (stubs/STDLL.c) emulating an attached meter.
    /// The emulated meter is picked by one process-wide environment variable and the drivers keep
    /// static state, so every test that picks an emulated meter belongs to this collection.
    /// </summary>
    [Collection("Emulated meter")]
    public class SpinTouchTests
    {
        // Stored tests: 3:07:45 pm on a 12-hour clock, 12:30 on a 24-hour clock, 12:05:02 am.
        private const string Logs =
            "2026-03-14 03:07:45,1,0,0,0,1,2.46,1,5,7.43,1,6,118.6,0\n" +
            "2026-03-15 12:30:00,0,1,2,2,3,4.128,2,7,251.4,0\n" +
            "2026-03-16 12:05:02,0,0,0,0,1,0.555,2\n";

        private static readonly string LogsFile = Path.Combine(Path.GetTempPath(), "wlc-st-logs-" + Guid.NewGuid().ToString("N") + ".txt");

        public SpinTouchTests()
        {
            File.WriteAllText(LogsFile, Logs);
            Environment.SetEnvironmentVariable("WLC_EMULATED_METER", "spintouch");
            Environment.SetEnvironmentVariable("WLC_ST_LOGS", LogsFile);
            WLCLogger.LogDirectory = Path.Combine(Path.GetTempPath(), "wlc-tests-logs");
            AllaTecMeter.Log = new WLCLogger();
        }

        [Fact]
        public void GetLogTurnsStoredTestsIntoResults()
        {
            List<TestResult> results;
            using (var meter = new SpinTouchDevice(IntPtr.Zero))
            {
                results = meter.GetLog().TestResults;
            }

            // The meter holds three tests with three, two and one valid results.
            Assert.Equal(6, results.Count);
            TestResult first = results[0];
            Assert.Equal("FCL", first.Name);
            Assert.Equal(2.5m, first.Value);   // 2.46 stored with one decimal
            Assert.Equal(1, first.Decimals);
            Assert.Equal("2026-03-14 15:07:45.000", first.TimeStamp);   // 3 pm gives 15
            Assert.Equal("2026-03-15 12:30:00.000", results[3].TimeStamp);   // a 24-hour time stays
            Assert.Equal(4.13m, results[3].Value);
            Assert.Equal("2026-03-16 00:05:02.000", results[5].TimeStamp);   // 12 am gives 0
        }

        [Fact]
        public void UpdateGoesThroughUpdatingBackToReady()
        {
            using var meter = new SpinTouchDevice(IntPtr.Zero);
            Assert.Equal(MeterStatus.RequiresUpdate, meter.Ping().Status);
            var seen = new HashSet<MeterStatus>();

            Task update = Task.Run(() => meter.UpdateDevice(FWType.Normal));
            while (!update.IsCompleted)
            {
                seen.Add(meter.Ping().Status);
                Thread.Sleep(1);
            }
            update.Wait();
            for (int i = 0; i < 50 && MeterStatus.Ready != meter.Ping().Status; i++)
            {
                Thread.Sleep(100);
            }

            Assert.Contains(MeterStatus.Updating, seen);
            Assert.Equal(MeterStatus.Ready, meter.Ping().Status);
            Assert.Equal(meter.Ping().AvailFirmwareString, meter.Ping().CurrentFirmwareString);
            Assert.Empty(meter.Ping().UpdateOptions);
            Assert.NotEmpty(meter.Ping().LogOptions);
        }
    }
}
