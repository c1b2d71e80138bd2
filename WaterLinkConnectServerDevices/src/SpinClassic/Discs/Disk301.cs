/*
 * Turns two meter scans of a spinning disc into TestResult entries, one step per runTestSeries
 * call keyed on the tick. Ticks 0 and 9 set the spin speed. Tick 15 scans and adds chlorine,
 * alkalinity and pH results. Tick 30 scans again, adds hardness, iron, copper, stabiliser and
 * borate, then sets the speed to 0. CurrentSample picks the curves and the optional tests, and
 * results land in the caller's list in the order of the Add calls.
 */
using System.Collections.Generic;
using AllaTec.UniversalTestFactorCodes;
using WaterLinkConnectServer.DeviceAPI;

namespace WaterLinkConnectServer.Devices.SpinClassic.Discs
{
    /// <summary>
    /// Same two-scan flow as the other discs. Here the chlorine samples also report combined
    /// chlorine as a derived value.
    /// </summary>
    public class Disk301 : SpinDisk
    {
        /// <summary>
        /// Every step tests for one exact tick, so a call with any other tick leaves results and
        /// the meter untouched.
        /// </summary>
        public override void runTestSeries(int tick, List<TestResult> results)
        {
            if (tick == 0)
                SpinDisk.Meter.set_spin_speed(5000);

            if (tick == 9)
                SpinDisk.Meter.set_spin_speed(300);

            if (tick == 15)
            {
                // RawCounts is assigned before any test call in this branch, so every run call
                // below comes after the tick 15 scan.
                RawCounts = SpinDisk.Meter.run_scan();

                TestResult combinedChlorine = new TestResult();
                TestResult clResult = new TestResult();
                // A new dictionary is built on each tick 15 call, so curves never carry over
                // between calls. Dictionary.Add throws on a repeated key, so each of 40, 80, 120
                // and 200 may appear only once.
                Dictionary<int, double[]> pHAvgFix = new Dictionary<int, double[]>(4);
                pHAvgFix.Add(40, new double[] { 6.22949, 4.83038, -4.0049, 1.34407 });
                pHAvgFix.Add(80, new double[] { 6.28081, 2.9239, -1.15137, 0.19121 });
                pHAvgFix.Add(120, new double[] { 6.23477, 3.23593, -1.78586, 0.46703 });
                pHAvgFix.Add(200, new double[] { 6.29424, 2.80984, -1.4919, 0.41843 });

                // Alkalinity is computed before the sample switch so its value can pick the pH
                // curve.
                TestResult alkResult = runALKTest(7, 11, new double[] { -25.57, 506.3, -728.7, 452 });

                // Each case body has its own braces so it can declare its own flResult and
                // tclResult. With no default case, a CurrentSample other than 0, 1 or 2 adds no
                // chlorine results, and only alkalinity and pH follow.
                switch (CurrentSample)
                {
                    case 0:
                        {
                            // Free chlorine must be computed before total chlorine, because its
                            // Value is passed into runTCLTest.
                            TestResult flResult = runFCLTest(2, 11, new double[] { -0.05311, 4.25893, 0.20859, 0.36556 }, false);
                            TestResult tclResult = runTCLTest(6, 11, new double[] { -0.14978, 4.2288, -0.1445, 0.31963 }, flResult.Value, true);
                            results.Add(flResult);
                            results.Add(tclResult);

                            // Combined chlorine is total minus free, for example 2.50 - 1.80 =
                            // 0.70 ppm. It is not clamped, so a total below free gives a negative
                            // value.
                            results.Add(new TestResult { Name = "Combined Cl", FactorCode = TestFactorCode.CHLORINE, Units = "ppm", State = "=", Value = tclResult.Value - flResult.Value, Decimals = 2 });
                        }
                        break;
                    // Case 1 passes exactly the same arguments as case 0, so both samples give the
                    // same chlorine entries for the same scan.
                    case 1:
                        {
                            TestResult flResult = runFCLTest(2, 11, new double[] { -0.05311, 4.25893, 0.20859, 0.36556 }, false);
                            TestResult tclResult = runTCLTest(6, 11, new double[] { -0.14978, 4.2288, -0.1445, 0.31963 }, flResult.Value, true);
                            results.Add(flResult);
                            results.Add(tclResult);

                            results.Add(new TestResult { Name = "Combined Cl", FactorCode = TestFactorCode.CHLORINE, Units = "ppm", State = "=", Value = tclResult.Value - flResult.Value, Decimals = 2 });
                        }
                        break;
                    // Sample 2 runs free chlorine only, so no combined value is produced.
                    case 2:
                        {
                            TestResult flResult = runFCLTest(2, 11, new double[] { 0.056475, 15.236, -2.8442, 1.1431 }, true);
                            results.Add(flResult);
                        }
                        break;
                }
                // For samples 0 and 1 the list order is free, total, combined, alkalinity, pH. For
                // sample 2 it is free, alkalinity, pH.
                results.Add(alkResult);
                results.Add(runpHavgTest(1, 11, pHAvgFix, alkResult.Value));
            }
            else if (tick == 30)
            {
                // The second scan overwrites the tick 15 counts. No chlorine or pH test runs after
                // it.
                RawCounts = SpinDisk.Meter.run_scan();

                // Borate is computed here but not passed to hardness. Hardness gets 0M instead.
                TestResult borResult = runBORBeadTest(9, 11, new double[] { -10.994, 32.138, 6.3945 });
                Dictionary<int, double[]> HardFix = new Dictionary<int, double[]>(5);
                // bValues starts empty, so an unmatched CurrentSample reaches runHARDTest with an
                // empty HardFix and an empty bValues.
                double[] bValues = new double[] { };
                // Samples 0 and 2 use identical hardness curves. Sample 1 has its own curves and b
                // values.
                switch (CurrentSample)
                {
                    case 0:
                        HardFix.Add(0, new double[] { -4.7047, 536.25, -612.5, 535.53 });
                        HardFix.Add(20, new double[] { -3.0351, 472.37, -183.84, 240.76 });
                        HardFix.Add(40, new double[] { -5.1576, 668.95, -808.17, 886.57 });
                        HardFix.Add(60, new double[] { -2.7553, 642.75, -425.78, 542.28 });
                        HardFix.Add(80, new double[] { 1.6889, 720.17, -652.62, 1027.9 });
                        bValues = new double[] { 0, 1645, -1850.2, 1260.1 };
                        break;
                    case 1:
                        HardFix.Add(0, new double[] { -24.968, 780.88, -764.7, 674.58 });
                        HardFix.Add(20, new double[] { -20, 775.81, -487.17, 468.72 });
                        HardFix.Add(40, new double[] { -25.13, 1058.8, -1579.2, 1904.2 });
                        HardFix.Add(60, new double[] { -28.988, 1264.4, -2042.9, 2549.2 });
                        HardFix.Add(80, new double[] { -27.196, 1414.4, -2621.3, 3619.1 });
                        bValues = new double[] { 0, 1450.7, -1087.9, 862.6 };
                        break;
                    case 2:
                        HardFix.Add(0, new double[] { -4.7047, 536.25, -612.5, 535.53 });
                        HardFix.Add(20, new double[] { -3.0351, 472.37, -183.84, 240.76 });
                        HardFix.Add(40, new double[] { -5.1576, 668.95, -808.17, 886.57 });
                        HardFix.Add(60, new double[] { -2.7553, 642.75, -425.78, 542.28 });
                        HardFix.Add(80, new double[] { 1.6889, 720.17, -652.62, 1027.9 });
                        bValues = new double[] { 0, 1645, -1850.2, 1260.1 };
                        break;
                }
                // The borate input is fixed at 0M for this disc.
                results.Add(runHARDTest(4, 11, HardFix, 5, bValues, 0M));
                results.Add(runFETest(8, 11, new double[] { -0.02386, 2.481, 0.19 }));
                results.Add(runCUTest(3, 11, new double[] { 0, 8.633, -0.4238 }));
                // Stabiliser is skipped for sample 2.
                if (CurrentSample != 2)
                    results.Add(runCYATest(10, 11, new double[] { 1.5111, 78.656, -16.793, 27.12 }));
                // Borate is added after stabiliser, so for sample 2 the order is hardness, iron,
                // copper, borate.
                results.Add(borResult);

                // Motor stops after all second-pass results are added.
                SpinDisk.Meter.set_spin_speed(0);
            }
        }
    }
}
