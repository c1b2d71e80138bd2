/*
 * Runs a two-scan test sequence on a spinning disc, one step per runTestSeries call keyed on the
 * tick. Ticks 0 and 9 set the spin speed. Tick 15 scans and adds chlorine, then alkalinity and pH.
 * Tick 30 scans again and adds hardness, salt for sample 1, iron, copper, stabiliser and borate. A
 * CurrentSample other than 0, 1 or 2 gets no chlorine, hardness or salt results.
 */
using System.Collections.Generic;
using AllaTec.UniversalTestFactorCodes;
using WaterLinkConnectServer.DeviceAPI;

namespace WaterLinkConnectServer.Devices.SpinClassic.Discs
{
    /// <summary>
    /// Two-scan disc. There is no motor stop in its tick-30 branch.
    /// </summary>
    class Disk303 : SpinDisk
    {
        /// <summary>
        /// Nothing happens for ticks other than 0, 9, 15 and 30.
        /// </summary>
        public override void runTestSeries(int tick, List<TestResult> results)
        {
            if (tick == 0)
                SpinDisk.Meter.set_spin_speed(5000);

            if (tick == 9)
                SpinDisk.Meter.set_spin_speed(300);

            if (tick == 15)
            {
                // The scan comes first in the branch, before any test call.
                RawCounts = SpinDisk.Meter.run_scan();

                // With no default case, an unmatched CurrentSample skips straight to alkalinity
                // and pH.
                switch (CurrentSample)
                {
                    case 0:
                        {
                            // Free chlorine uses a three-term curve here, unlike the four-term
                            // curves of samples 0 and 1 on the other discs.
                            TestResult flResult = runFCLTest(2, 11, new double[] { -0.031197, 4.1519, 1.5095 }, false);
                            // Total chlorine takes the free chlorine Value, so it must follow
                            // runFCLTest.
                            TestResult tclResult = runTCLTest(7, 11, new double[] { -0.1969, 5.0017, -0.6324, 0.3939 }, flResult.Value, true);
                            results.Add(flResult);
                            results.Add(tclResult);

                            // Combined chlorine is total minus free, for example 3.00 - 2.20 =
                            // 0.80 ppm.
                            results.Add(new TestResult { Name = "Combined Cl", FactorCode = TestFactorCode.CHLORINE, Units = "ppm", State = "=", Value = tclResult.Value - flResult.Value, Decimals = 2 });
                        }
                        break;
                    case 1:
                        {
                            // Case 1 repeats case 0 with the same arguments.
                            TestResult flResult = runFCLTest(2, 11, new double[] { -0.031197, 4.1519, 1.5095 }, false);
                            TestResult tclResult = runTCLTest(7, 11, new double[] { -0.1969, 5.0017, -0.6324, 0.3939 }, flResult.Value, true);
                            results.Add(flResult);
                            results.Add(tclResult);

                            results.Add(new TestResult { Name = "Combined Cl", FactorCode = TestFactorCode.CHLORINE, Units = "ppm", State = "=", Value = tclResult.Value - flResult.Value, Decimals = 2 });
                        }
                        break;
                    case 2:
                        results.Add(runFCLTest(2, 11, new double[] { 0.087541, 14.27877, -2.29894, 1.182999 }, true));
                        break;
                }
                // The dictionary is built fresh on each call after the chlorine switch. A repeated
                // key here would make Add throw.
                Dictionary<int, double[]> pHAvgFix = new Dictionary<int, double[]>(4);
                pHAvgFix.Add(40, new double[] { 6.22949, 4.83038, -4.0049, 1.34407 });
                pHAvgFix.Add(80, new double[] { 6.28081, 2.9239, -1.15137, 0.19121 });
                pHAvgFix.Add(120, new double[] { 6.23477, 3.23593, -1.78586, 0.46703 });
                pHAvgFix.Add(200, new double[] { 6.29424, 2.80984, -1.4919, 0.41843 });


                // Alkalinity is added after the chlorine results and just before pH, which uses
                // its value.
                TestResult alkResult = runALKTest(3, 11, new double[] { -25.57, 506.3, -728.7, 452 });
                results.Add(alkResult);
                results.Add(runpHavgTest(1, 11, pHAvgFix, alkResult.Value));
            }
            else if (tick == 30)
            {
                // The tick 30 scan overwrites RawCounts before any second-pass test is called.
                RawCounts = SpinDisk.Meter.run_scan();

                Dictionary<int, double[]> HardFix = new Dictionary<int, double[]>(1);
                // Hardness is added right away in each case, so sample 1 lists hardness before
                // salt.
                switch (CurrentSample)
                {
                    case 0:
                        results.Add(runHARDCOTest(6, 11, new double[] { -10.243, 354.03, -307.03, 202.8 }));
                        break;
                    case 1:
                        results.Add(runHARDCOTest(6, 11, new double[] { -6.9602, 358.95, -203.6, 159.05 }));
                        // Salt uses a two-term curve on this disc.
                        results.Add(runSALTTest(4, 11, new double[] { -1016.3, 2054 }));
                        break;
                    case 2:
                        results.Add(runHARDCOTest(6, 11, new double[] { -10.243, 354.03, -307.03, 202.8 }));
                        break;
                }
                // Iron and copper run for every sample with fixed curves.
                results.Add(runFETest(8, 11, new double[] { -0.02386, 2.481, 0.19 }));
                results.Add(runCUTest(5, 11, new double[] { 0d, 8.633, -0.4238 }));
                // Stabiliser runs for every CurrentSample except 2, including unmatched values.
                if (CurrentSample != 2)
                    results.Add(runCYATest(10, 11, new double[] { 1.5111, 78.656, -16.793, 27.12 }));
                // Borate is run inline and reported last.
                results.Add(runBORBeadTest(9, 11, new double[] { -10.994, 32.138, 6.3945 }));
            }
        }
    }
}
