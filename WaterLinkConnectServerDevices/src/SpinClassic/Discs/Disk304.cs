/*
 * Runs a two-scan test sequence on a spinning disc, with runTestSeries acting only on ticks 0, 9,
 * 15 and 30. The first two ticks set the spin speed. Tick 15 scans and adds chlorine, alkalinity
 * and pH. Tick 30 scans again and adds salt for sample 1, hardness from a one-entry curve set,
 * borate, copper and stabiliser. CurrentSample chooses the curves and the optional tests, and
 * every result is appended to the caller's list in Add order.
 */
using System.Collections.Generic;
using AllaTec.UniversalTestFactorCodes;
using WaterLinkConnectServer.DeviceAPI;

namespace WaterLinkConnectServer.Devices.SpinClassic.Discs
{
    /// <summary>
    /// Two-scan disc using single-key hardness curves. Its tick-30 branch issues no spin stop.
    /// </summary>
    class Disk304 : SpinDisk
    {

        public override void runTestSeries(int tick, List<TestResult> results)
        {
            if (tick == 0)
                SpinDisk.Meter.set_spin_speed(5000);

            if (tick == 9)
                SpinDisk.Meter.set_spin_speed(300);

            if (tick == 15)
            {
                // The scan comes first, so every test call in this branch follows it.
                RawCounts = SpinDisk.Meter.run_scan();

                // With no default case, a CurrentSample outside 0 to 2 adds only alkalinity and pH
                // in this branch.
                switch (CurrentSample)
                {
                    case 0:
                        {
                            // Samples 0 and 1 share this free chlorine curve and the false flag.
                            TestResult flResult = runFCLTest(2, 11, new double[] { -0.020295, 4.055, 0.36527, 0.34468 }, false);
                            // Total chlorine is read from position 8 and takes the free chlorine
                            // value as an input.
                            TestResult tclResult = runTCLTest(8, 11, new double[] { -0.14978, 4.2288, -0.1445, 0.31963 }, flResult.Value, true);
                            results.Add(flResult);
                            results.Add(tclResult);

                            // Combined chlorine is total minus free and is not clamped at zero.
                            results.Add(new TestResult { Name = "Combined Cl", FactorCode = TestFactorCode.CHLORINE, Units = "ppm", State = "=", Value = tclResult.Value - flResult.Value, Decimals = 2 });
                        }
                        break;
                    case 1:
                        {
                            TestResult flResult = runFCLTest(2, 11, new double[] { -0.020295, 4.055, 0.36527, 0.34468 }, false);
                            TestResult tclResult = runTCLTest(8, 11, new double[] { -0.14978, 4.2288, -0.1445, 0.31963 }, flResult.Value, true);
                            results.Add(flResult);
                            results.Add(tclResult);

                            // This entry is built the same way as in case 0. With total 0.90 and
                            // free 1.10 it would be -0.20 ppm.
                            results.Add(new TestResult { Name = "Combined Cl", FactorCode = TestFactorCode.CHLORINE, Units = "ppm", State = "=", Value = tclResult.Value - flResult.Value, Decimals = 2 });
                        }
                        break;
                    case 2:
                        // Sample 2 adds free chlorine only, with its own curve and the true flag,
                        // and gets no combined entry.
                        results.Add(runFCLTest(2, 11, new double[] { 0.037128, 14.159, -1.0963, 0.55932 }, true));
                        break;
                }
                // The dictionary is built fresh on each call after the chlorine switch. Add throws
                // on a repeated key, so each key may appear only once.
                Dictionary<int, double[]> pHAvgFix = new Dictionary<int, double[]>(4);
                pHAvgFix.Add(40, new double[] { 6.22949, 4.83038, -4.0049, 1.34407 });
                pHAvgFix.Add(80, new double[] { 6.28081, 2.9239, -1.15137, 0.19121 });
                pHAvgFix.Add(120, new double[] { 6.23477, 3.23593, -1.78586, 0.46703 });
                pHAvgFix.Add(200, new double[] { 6.29424, 2.80984, -1.4919, 0.41843 });


                // Alkalinity feeds the pH curve lookup on the next line.
                TestResult alkResult = runALKTest(3, 11, new double[] { -25.570, 506.300, -728.7, 452 });
                results.Add(alkResult);
                results.Add(runpHavgTest(1, 11, pHAvgFix, alkResult.Value));
            }
            else if (tick == 30)
            {
                // The new scan replaces the tick 15 counts before the second-pass tests are
                // called.
                RawCounts = SpinDisk.Meter.run_scan();

                Dictionary<int, double[]> HardFix = new Dictionary<int, double[]>(1);
                // For an unmatched CurrentSample, HardFix and bValues both stay empty when passed
                // to runHARDTest.
                double[] bValues = new double[] { };
                // Each sample gets one hardness curve keyed at 0 plus its own b values. Sample 1
                // also adds salt before hardness.
                switch (CurrentSample)
                {
                    case 0:
                        HardFix.Add(0, new double[] { 0.26895, 681.71, -609.09, 465.68 });
                        bValues = new double[] { 0, 1645, -1850.2, 1260.1 };
                        break;
                    case 1:
                        HardFix.Add(0, new double[] { -12.545, 1013.7, -1032.2, 813.66 });
                        bValues = new double[] { 0, 1450.7, -1087.9, 862.6 };
                        // Salt is added inside the switch, so for sample 1 it comes before
                        // hardness in the list.
                        results.Add(runSALTTest(4, 11, new double[] { -1016.3, 2054 }));
                        break;
                    case 2:
                        HardFix.Add(0, new double[] { 0.26895, 681.71, -609.09, 465.68 });
                        bValues = new double[] { 0, 1645, -1850.2, 1260.1 };
                        break;
                }
                // The borate input to hardness is fixed at 0M.
                results.Add(runHARDTest(6, 11, HardFix, 7, bValues, 0M));
                // Borate and copper run for every sample, after hardness.
                results.Add(runBORBeadTest(9, 11, new double[] { -10.994, 32.138, 6.3945 }));
                results.Add(runCUTest(5, 11, new double[] { 0d, 8.633, -0.4238 }));
                // Sample 2 gets no stabiliser result.
                if (CurrentSample != 2)
                    results.Add(runCYATest(10, 11, new double[] { 1.5111, 78.656, -16.793, 27.12 }));
            }

        }
    }
}
