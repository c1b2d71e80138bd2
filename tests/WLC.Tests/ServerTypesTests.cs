/*
 * Tests of server-side types: Disk402's absorbance and polynomial maths, its free chlorine and pH
 * tests with their limits, MeterStateV2's firmware strings and its conversion to the v1 state, and
 * how each MeterStatus name survives a JavaScriptSerializer round trip. DiscWith fills one sample
 * well and well 11 at one wavelength so each disc test comes from a single count ratio.
 */
using System;
using System.Collections.Generic;
using System.Web.Script.Serialization;
using AllaTec.UniversalTestFactorCodes;
using WaterLinkConnectServer.DeviceAPI;
using WaterLinkConnectServer.Devices.SpinClassic.Discs;
using WLCTypes.Server;
using WLCTypes.Server.V2;
using Xunit;

namespace WLC.Tests
{
    public class ServerTypesTests
    {
        private static Disk402 DiscWith(int nm, int sampleWell, int sampleCount, int blankCount)
        {
            var disc = new Disk402();
            // RawCounts is indexed by wavelength and then by well. Well 11 holds the blank that
            // the tests pass as the blank well.
            disc.RawCounts[nm][sampleWell] = sampleCount;
            disc.RawCounts[nm][11] = blankCount;
            return disc;
        }

        [Fact]
        public void AbsorbanceIsMinusLog10OfSampleOverBlankWithZeroCountsAsPointOne()
        {
            var disc = new Disk402();
            // abs(500, 1000) = -log10(0.5) = 0.30103. A zero count counts as 0.1, so abs(0, 1000)
            // = -log10(0.0001) = 4 and abs(1000, 0) = -log10(10000) = -4.
            Assert.Equal(0.30103, disc.abs(500, 1000), 5);
            Assert.Equal(4.0, disc.abs(0, 1000), 9);
            Assert.Equal(-4.0, disc.abs(1000, 0), 9);
            // Constants run from the constant term up: 1 + 2*2 + 3*2^2.
            Assert.Equal(17.0, disc.polly(new double[] { 1, 2, 3 }, 2), 9);
        }

        [Fact]
        public void FreeChlorineClampsNegativeToZeroAndFlagsOverFifteen()
        {
            // With these constants the result is 10 times the absorbance.
            double[] tenPerAbsorbance = { 0, 10 };

            // Counts 100 over 1000 give absorbance 1, so the value is 10 ppm, inside the range,
            // with state "=".
            var inRange = DiscWith(525, 2, 100, 1000).runFCLTest(2, 11, tenPerAbsorbance);
            Assert.Equal(10m, Math.Round(inRange.Value, 6));
            Assert.Equal("=", inRange.State);
            Assert.Equal(TestFactorCode.FCL, inRange.FactorCode);

            // Counts 10 over 1000 give absorbance 2, so the value is 20. It stays at 20 but is
            // flagged "+".
            var over = DiscWith(525, 2, 10, 1000).runFCLTest(2, 11, tenPerAbsorbance);
            Assert.Equal(20m, Math.Round(over.Value, 6));
            Assert.Equal("+", over.State);

            // Counts 2000 over 1000 give absorbance -0.301, so the raw value of -3.01 is clamped
            // to 0 with state "=".
            var negative = DiscWith(525, 2, 2000, 1000).runFCLTest(2, 11, tenPerAbsorbance);
            Assert.Equal(0m, negative.Value);
            Assert.Equal("=", negative.State);

            // The extra true reports the same reading as Bromine with the BR factor code.
            var bromine = DiscWith(525, 2, 100, 1000).runFCLTest(2, 11, tenPerAbsorbance, true);
            Assert.Equal("Bromine", bromine.Name);
            Assert.Equal(TestFactorCode.BR, bromine.FactorCode);
        }

        [Fact]
        public void PhIsClampedIntoSixPointThreeToEightPointSix()
        {
            // With these constants the result is 7 plus the absorbance.
            double[] sevenPlusAbsorbance = { 7, 1 };

            // Equal counts give absorbance 0, so pH is 7.
            var inRange = DiscWith(568, 1, 1000, 1000).runpHTest(1, 11, sevenPlusAbsorbance);
            Assert.Equal(7m, Math.Round(inRange.Value, 6));
            Assert.Equal("=", inRange.State);

            // Absorbance 2 gives 9, which is clamped to 8.6 and flagged "+".
            var high = DiscWith(568, 1, 10, 1000).runpHTest(1, 11, sevenPlusAbsorbance);
            Assert.Equal(8.6m, high.Value);
            Assert.Equal("+", high.State);

            // Counts 100000 over 1000 give absorbance -2, so the raw 5 is clamped to 6.3 and
            // flagged "-".
            var low = DiscWith(568, 1, 100000, 1000).runpHTest(1, 11, sevenPlusAbsorbance);
            Assert.Equal(6.3m, low.Value);
            Assert.Equal("-", low.State);
        }

        [Fact]
        public void FirmwareNumbersReadAsVersionsAndToV1ReportsTheOfferedCalls()
        {
            var state = new MeterStateV2
            {
                Name = "WaterLink Spin",
                Status = MeterStatus.RequiresUpdate,
                CurrentFirmware = 0x0203,
                AvailFirmware = 0x030A,
                UpdateOptions = new List<APIOptionV2> { new APIOptionV2 { Name = "Update Meter", URL = "/update" } }
            };

            // The high byte is the major number and the low byte the minor, both in decimal, so
            // 0x0203 reads as 2.3 and 0x030A as 3.10.
            Assert.Equal("2.3", state.CurrentFirmwareString);
            Assert.Equal(new Version(3, 10), Version.Parse(state.AvailFirmwareString));
            // Parsed as Version, the numbers compare numerically, so 3.10 is newer than 2.3.
            Assert.True(Version.Parse(state.CurrentFirmwareString) < Version.Parse(state.AvailFirmwareString));

            MeterState v1 = state.ToV1();
            // The v1 update and calibrate routes run only in Connected or Ready.
            Assert.Equal(MeterStatus.Connected, v1.Status);
            Assert.Equal("WaterLink Spin", v1.Name);
            // Only UpdateOptions were offered, so the update call is the only one v1 reports as
            // possible. Both firmware numbers pass through unchanged.
            Assert.True(v1.CanDoUpdate);
            Assert.False(v1.CanDoWatertest);
            Assert.False(v1.CanGetLog);
            Assert.False(v1.CanDoCalibrate);
            Assert.Equal(0x030A, v1.AvailableFirmware);
            Assert.Equal(0x0203, v1.CurentFirmware);
        }

        [Theory]
        [InlineData("OFFLINE", "Idle")]
        [InlineData("Offline", "Init")]
        [InlineData("READY", "Complete")]
        [InlineData("Ready", "Complete")]
        [InlineData("BUSY", "Busy")]
        [InlineData("UPDATING", "Updating")]
        [InlineData("UPTODATE", "Connected")]
        [InlineData("RequiresUpdate", "Connected")]
        [InlineData("ERROR", "Error")]
        [InlineData("MeterError", "Error")]
        public void StateSetByADriverReachesTheClientUnderItsName(string driverName, string clientName)
        {
            // Enum.Parse is case-sensitive, so OFFLINE and Offline are separate members.
            var driverSets = (MeterStatus)Enum.Parse(typeof(MeterStatus), driverName);
            var serializer = new JavaScriptSerializer();
            string json = serializer.Serialize(new ServiceStateV2
            {
                APIVersion = 2,
                APIVersionString = "2.0",
                Applications = new List<AppDetailsV2>(),
                Meter = new MeterStateV2 { Status = driverSets }
            });

            var read = serializer.Deserialize<ServiceStateV2>(json);
            // JavaScriptSerializer writes enums as numbers, so only the value survives the round
            // trip. Each pair passes only when the driver's name and the client's name share one
            // value.
            Assert.Equal((MeterStatus)Enum.Parse(typeof(MeterStatus), clientName), read.Meter.Status);
        }
    }
}
