/*
 * Drives one test run on a spinning disc through runTestSeries, which acts only on ticks 0, 9, 15
 * and 30. Speed is set at ticks 0 and 9. The tick 15 scan yields chlorine, alkalinity and pH. The
 * tick 30 scan yields hardness, salt for sample 1, iron, copper, stabiliser and borate before the
 * speed is set to 0. CurrentSample selects the curves and which optional tests run, and results
 * are appended in Add order.
 */
using System.Collections.Generic;
using AllaTec.UniversalTestFactorCodes;
using WaterLinkConnectServer.DeviceAPI;

namespace WaterLinkConnectServer.Devices.SpinClassic.Discs
{
    /// <summary>
    /// Two-scan disc. The second pass uses the single-curve hardness test, and only sample 1 gets
    /// salt.
    /// </summary>
    public class Disk302 : SpinDisk
    {
        public override void runTestSeries(int tick, List<TestResult> results)
        {
            if (tick == 0)
                SpinDisk.Meter.set_spin_speed(5000);

            if (tick == 9)
                SpinDisk.Meter.set_spin_speed(300);

            if (tick == 15)
            {
                RawCounts = SpinDisk.Meter.run_scan();

                TestResult combinedChlorine = new TestResult();
                TestResult clResult = new TestResult();
                // The dictionary is rebuilt on each tick 15 call, and Add would throw if a key
                // were repeated.
                Dictionary<int, double[]> pHAvgFix = new Dictionary<int, double[]>(4);
                pHAvgFix.Add(40, new double[] { 6.22949, 4.83038, -4.0049, 1.34407 });
                pHAvgFix.Add(80, new double[] { 6.28081, 2.9239, -1.15137, 0.19121 });
                pHAvgFix.Add(120, new double[] { 6.23477, 3.23593, -1.78586, 0.46703 });
                pHAvgFix.Add(200, new double[] { 6.29424, 2.80984, -1.4919, 0.41843 });



                // Alkalinity comes before the switch so runpHavgTest can use its value.
                TestResult alkResult = runALKTest(3, 11, new double[] { -25.570, 506.300, -728.7, 452 });

                // There is no default case, so any other CurrentSample skips chlorine and adds
                // only alkalinity and pH.
                switch (CurrentSample)
                {
                    case 0:
                        {
                            // Samples 0 and 1 share this free chlorine curve and the false flag.
                            // Sample 2 uses another curve with true.
                            TestResult flResult = runFCLTest(2, 11, new double[] { -0.020295, 4.055, 0.36527, 0.34468 }, false);
                            // Total chlorine is read from position 7 on this disc and needs the
                            // free chlorine value first.
                            TestResult tclResult = runTCLTest(7, 11, new double[] { -0.14978, 4.2288, -0.1445, 0.31963 }, flResult.Value, true);
                            results.Add(flResult);
                            results.Add(tclResult);

                            // Combined chlorine is total minus free and may come out negative.
                            results.Add(new TestResult { Name = "Combined Cl", FactorCode = TestFactorCode.CHLORINE, Units = "ppm", State = "=", Value = tclResult.Value - flResult.Value, Decimals = 2 });
                        }
                        break;
                    case 1:
                        {
                            TestResult flResult = runFCLTest(2, 11, new double[] { -0.020295, 4.055, 0.36527, 0.34468 }, false);
                            TestResult tclResult = runTCLTest(7, 11, new double[] { -0.14978, 4.2288, -0.1445, 0.31963 }, flResult.Value, true);
                            results.Add(flResult);
                            results.Add(tclResult);

                            // This entry is built the same way as in case 0. For example, total
                            // 1.20 and free 1.50 give -0.30 ppm.
                            results.Add(new TestResult { Name = "Combined Cl", FactorCode = TestFactorCode.CHLORINE, Units = "ppm", State = "=", Value = tclResult.Value - flResult.Value, Decimals = 2 });
                        }
                        break;
                    case 2:
                        {
                            TestResult flResult = runFCLTest(2, 11, new double[] { 0.037128, 14.159, -1.0963, 0.55932 }, true);
                            results.Add(flResult);
                        }
                        break;
                }
                results.Add(alkResult);
                results.Add(runpHavgTest(1, 11, pHAvgFix, alkResult.Value));
            }
            else if (tick == 30)
            {
                // The new scan replaces the tick 15 counts before any second-pass test is called.
                RawCounts = SpinDisk.Meter.run_scan();

                // Borate is only reported here and feeds no other test.
                TestResult borResult = runBORBeadTest(9, 11, new double[] { -10.994, 32.138, 6.3945 });
                Dictionary<int, double[]> HardFix = new Dictionary<int, double[]>(5);
                // Only sample 1 adds salt and uses its own hardness curve. Samples 0 and 2 share a
                // curve.
                switch (CurrentSample)
                {
                    // Each case adds hardness at once, so for sample 1 hardness comes before salt.
                    // An unmatched CurrentSample adds neither.
                    case 0:
                        results.Add(runHARDCOTest(6, 11, new double[] { -10.243, 354.03, -307.03, 202.8 }));
                        break;
                    case 1:
                        results.Add(runHARDCOTest(6, 11, new double[] { -6.9602, 358.95, -203.6, 159.05 }));
                        results.Add(runSALTTest(4, 11, new double[] { -323.78, 4592.5, -3909.9, 19824 }));
                        break;
                    case 2:
                        results.Add(runHARDCOTest(6, 11, new double[] { -10.243, 354.03, -307.03, 202.8 }));
                        break;
                }
                // Iron runs for every sample with one fixed curve.
                results.Add(runFETest(8, 11, new double[] { -0.02386, 2.481, 0.19 }));
                // Copper is read from position 5 on this disc.
                results.Add(runCUTest(5, 11, new double[] { 0d, 8.633, -0.4238 }));
                // Every CurrentSample except 2 gets a stabiliser result, including values outside
                // 0 to 2.
                if (CurrentSample != 2)
                    results.Add(runCYATest(10, 11, new double[] { 1.5111, 78.656, -16.793, 27.12 }));
                // Borate was computed at the start of this branch but is added last.
                results.Add(borResult);

                // Spin stops after the second pass.
                SpinDisk.Meter.set_spin_speed(0);
            }
        }
    }
}
