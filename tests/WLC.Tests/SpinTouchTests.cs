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
        public SpinTouchTests()
        {
            Environment.SetEnvironmentVariable("WLC_EMULATED_METER", "spintouch");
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
            Assert.Equal("2026-03-14 15:07:45.45", first.TimeStamp);   // 3:07:45 pm, 12-hour clock
            Assert.Equal("2026-03-15 09:30:00.00", results[3].TimeStamp);   // 24-hour clock
            Assert.Equal(4.13m, results[3].Value);
            Assert.Equal("2026-03-16 11:58:02.02", results[5].TimeStamp);   // 11:58 am stays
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
