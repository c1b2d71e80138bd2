/*
 * Checks the disc classes' result calculations by running each disc's two scans against a fixed
 * grid of readings that the emulated meter library reads from a file. Before each test, the
 * constructor rewrites that file and sets the process-wide variables. This undoes edits made by
 * earlier tests. It constructs a SpinClassicDevice only while SpinDisk.Meter is null. Run sets the
 * static sample, runs ticks 15 and 30 into one list and formats each result as name, factor code,
 * rounded value and state. The shared collection keeps these tests apart from others that set the
 * same variables.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using WaterLinkConnectServer;
using WaterLinkConnectServer.DeviceAPI;
using WaterLinkConnectServer.Devices.SpinClassic;
using WaterLinkConnectServer.Devices.SpinClassic.Discs;
using Xunit;

namespace WLC.Tests
{
    /// <summary>
    /// The discs' two scans (ticks 15 and 30) through SpinClassicDevice.run_scan over the WLSDLL
    /// stand-in, which reads the 48 counts (428, 525, 568, 635 nm; wells 1-12, blank in 11).
    /// </summary>
    [Collection("Emulated meter")]
    public class SpinDiscTests
    {
        /// <summary>
        /// One row per LED and twelve columns for wells 1-12, with wells 11 and 12 at 1000; row 3
        /// well 2 reads 501 and row 4 well 4 reads 950.
        /// </summary>
        private const string Readings =
            "945 890 835 780 725 670 615 560 505 450 1000 1000\n" +
            "932 877 822 767 712 657 602 547 492 437 1000 1000\n" +
            "919 501 809 754 699 644 589 534 479 424 1000 1000\n" +
            "906 851 796 950 686 631 576 521 466 411 1000 1000\n";

        /// <summary>
        /// One file for the whole process, rewritten by every constructor.
        /// </summary>
        private static readonly string ReadingsFile = Path.Combine(Path.GetTempPath(), "wlc-discs-" + Guid.NewGuid().ToString("N") + ".txt");

        /// <summary>
        /// Runs before each test, so a test that edits the file never affects the next one.
        /// </summary>
        public SpinDiscTests()
        {
            File.WriteAllText(ReadingsFile, Readings);
            Environment.SetEnvironmentVariable("WLC_EMULATED_METER", "spinclassic");
            Environment.SetEnvironmentVariable("WLC_WLS_READINGS", ReadingsFile);
            WLCLogger.LogDirectory = Path.Combine(Path.GetTempPath(), "wlc-tests-logs");
            AllaTecMeter.Log = new WLCLogger();
            // SpinDisk.Meter is static, so a device is constructed only while it is still null.
            if (null == SpinDisk.Meter)
                new SpinClassicDevice(IntPtr.Zero);
        }

        /// <summary>Both scans of a disc, each result rounded to its decimals as DoWaterTest does.</summary>
        private static string[] Run(SpinDisk disc, int sample)
        {
            // A static field, so every later runTestSeries call reads this sample; the tests use 0
            // to 3.
            SpinDisk.CurrentSample = sample;
            var results = new List<TestResult>();
            // Both ticks append to the same list, so results keep their scan order.
            disc.runTestSeries(15, results);
            disc.runTestSeries(30, results);
            // Values are rounded to each result's Decimals; a result with no value prints -1 and
            // the state "#".
            return results.Select(r => string.Format("{0} {1} {2} {3}", r.Name, r.FactorCode, Math.Round(r.Value, r.Decimals), r.State)).ToArray();
        }

        [Fact]
        public void ChlorineSampleGivesFreeTotalAndCombinedChlorine()
        {
            Assert.Equal(new[]
            {
                "Free Cl FCL 0.21 =",
                "Total Cl TCL 0.62 =",
                "Combined Cl CHLORINE 0.41 =",
                "Alkalinity ALK 60 =",
                "pH PH 6.4 =",
                "Hardness HARD 53 =",
                "Iron FETOT 0.6 =",
                "Copper CU 0.8 =",
                "Stabilizer CYA 31 =",
            }, Run(new Disk101(), 0));
        }

        [Fact]
        public void SeawaterSampleReadsFreeChlorineOnTheBromineCurveAndSkipsTotalAndStabilizer()
        {
            // With sample 2 the same disc gives bromine in place of the three chlorine results and
            // no stabilizer.
            Assert.Equal(new[]
            {
                "Bromine BR 0.84 =",
                "Alkalinity ALK 60 =",
                "pH PH 6.4 =",
                "Hardness HARD 53 =",
                "Iron FETOT 0.6 =",
                "Copper CU 0.8 =",
            }, Run(new Disk101(), 2));
        }

        [Fact]
        public void BiguanideDiscGivesBiguanideAndShock()
        {
            Assert.Equal(new[]
            {
                "Biguanide BIG 36 =",
                "Alkalinity ALK 37 =",
                "pH PH 6.4 =",
                "Hardness CA_HARD 20 =",
                "Iron FETOT 0.6 =",
                "Copper CU 0.8 =",
                "Borate BOR 26 =",
                "Biguanide Shock SHOCK 18 =",
            }, Run(new Disk402(), 3));
        }

        [Fact]
        public void CombinedChlorineOfTheWedgeDiscsAndDisc801TakesTheChlorineCode()
        {
            // Well 1 darker at 428 and 568 nm, so the first wedge of 501 and 503 reports.
            File.WriteAllText(ReadingsFile, Readings.Replace("945 ", "100 ").Replace("919 ", "100 "));
            // Disk801 is looked up by name in the same assembly and namespace as Disk501.
            var disk801 = (SpinDisk)Activator.CreateInstance(typeof(Disk501).Assembly.GetType(typeof(Disk501).Namespace + ".Disk801"));
            foreach (var disc in new[] { new Disk501(), new Disk503(), disk801 })
                Assert.Contains(Run(disc, 0), r => r.StartsWith("Combined Cl CHLORINE "));
        }

        [Fact]
        public void SaltAndBorateWellsReadingAsTheBlankGiveNoValueAndKeepTheOtherResults()
        {
            // 568 nm well 4 (salt) and 525 nm well 9 (borate) read as the blank well 11.
            File.WriteAllText(ReadingsFile, Readings.Replace(" 754 ", " 1000 ").Replace(" 492 ", " 1000 "));
            // Skip(5) drops the first five results, so only the results listed here are compared.
            Assert.Equal(new[]
            {
                "Hardness CA_HARD 0 =",
                "Salt SALT -1 #",
                "Iron FETOT 0.6 =",
                "Copper CU 1.3 =",
                "Stabilizer CYA 31 =",
                "Borate BOR -1 #",
            }, Run(new Disk302(), 1).Skip(5).ToArray());
        }
    }
}
