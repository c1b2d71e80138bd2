/*
 * Steps one disk through its scan schedule, keyed on the tick value. Tick 0 spins up to 5000, tick
 * 9 slows to 300, and ticks 15 and 30 each scan into RawCounts and append results. Tick 15 adds
 * chlorine rows chosen by CurrentSample, including combined chlorine for samples 0 and 1, then
 * alkalinity, and then pH fed by alkalinity's Value. Tick 30 adds per-sample hardness, salt for
 * sample 1 only, and then iron, copper, cyanuric acid and boron-bead results.
 */
using AllaTec.UniversalTestFactorCodes;
using System.Collections.Generic;
using WaterLinkConnectServer.DeviceAPI;

namespace WaterLinkConnectServer.Devices.SpinClassic.Discs
{
    /// <summary>
    /// The class is internal, since it has no access modifier.
    /// </summary>
    class Disk26742BIO : SpinDisk
    {
        public override void runTestSeries(int tick, List<TestResult> results)
        {
            if (tick == 0)
            {
                Meter.set_spin_speed(5000); //Start Disk spinning
            }
            else if (9 == tick)
            {
                // The speed stays at 300 after this; this class never sets it to 0.
                Meter.set_spin_speed(300);
            }
            else if (15 == tick)
            {
                // The scan is stored before the chlorine tests read their results for this tick.
                RawCounts = Meter.run_scan();
                // Samples 0 and 1 use identical free and total chlorine calls. Total chlorine
                // takes 6 as its first argument, where Disk202 uses 7. Sample 2 gets only free
                // chlorine, with the flag set to true.
                switch (CurrentSample)
                {
                    case 0:
                        TestResult testFCL = runFCLTest(2, 11, new double[] { -0.020295, 4.055, 0.36527, 0.34468 }, false, 0);
                        // Total chlorine needs free chlorine's Value, so free chlorine runs first.
                        TestResult testTCL = runTCLTest(6, 11, new double[] { -0.14978, 4.2288, -0.1445, 0.31963 }, testFCL.Value, true, 0);
                        results.Add(testFCL);
                        results.Add(testTCL);
                        // Combined chlorine is total minus free. For example, 4.00 − 3.25 = 0.75,
                        // shown with 2 decimals.
                        results.Add(new TestResult()
                        {
                            Name = "Combined Cl",
                            FactorCode = TestFactorCode.Chlorine,
                            Units = "ppm",
                            State = "=",
                            Value = testTCL.Value - testFCL.Value,
                            Decimals = 2
                        });
                        break;
                    case 1:
                        TestResult testFCL1 = runFCLTest(2, 11, new double[] { -0.020295, 4.055, 0.36527, 0.34468 }, false, 0);
                        TestResult testTCL1 = runTCLTest(6, 11, new double[] { -0.14978, 4.2288, -0.1445, 0.31963 }, testFCL1.Value, true, 0);
                        results.Add(testFCL1);
                        results.Add(testTCL1);
                        results.Add(new TestResult()
                        {
                            Name = "Combined Cl",
                            FactorCode = TestFactorCode.Chlorine,
                            Units = "ppm",
                            State = "=",
                            Value = testTCL1.Value - testFCL1.Value,
                            Decimals = 2
                        });
                        break;
                    case 2:
                        results.Add(runFCLTest(2, 11, new double[] { 0.037128, 14.159, -1.0963, 0.55932 }, true, 0));
                        break;
                    default:
                        break;
                }

                // The pH table is built after chlorine, so rows appear as chlorine, then
                // alkalinity, then pH.
                Dictionary<int, double[]> cals_pH = new Dictionary<int, double[]>(4);
                cals_pH.Add(40, new double[] { 6.22949, 4.83038, -4.0049, 1.34407 });
                cals_pH.Add(80, new double[] { 6.28081, 2.9239, -1.15137, 0.19121 });
                cals_pH.Add(120, new double[] { 6.23477, 3.23593, -1.78586, 0.46703 });
                cals_pH.Add(200, new double[] { 6.29424, 2.80984, -1.4919, 0.41843 });
                TestResult testALK = runALKTest(3, 11, new double[] { -25.570, 506.3, -728.7, 452 }, 0);
                results.Add(testALK);
                // pH uses the alkalinity Value, which keeps runALKTest ahead of this call.
                results.Add(runpHavgTest(1, 11, cals_pH, testALK.Value, 0));
            }
            else if (30 == tick)
            {
                // A second scan overwrites RawCounts before the tick 30 tests.
                RawCounts = Meter.run_scan();
                // Hardness takes 5 as its first argument here, where Disk202 uses 6. Samples 0 and
                // 2 share coefficients, and sample 1 also adds a two-term salt result.
                switch (CurrentSample)
                {
                    case 0:
                        results.Add(runHARDCOTest(5, 11, new double[] { -10.243, 354.03, -307.03, 202.8 }));
                        break;
                    case 1:
                        results.Add(runHARDCOTest(5, 11, new double[] { -6.9602, 358.95, -203.6, 159.05 }));
                        results.Add(runSALTTest(4, 11, new double[] { -1016.3, 2054 }));
                        break;
                    case 2:
                        results.Add(runHARDCOTest(5, 11, new double[] { -10.243, 354.03, -307.03, 202.8 }));
                        break;
                    default:
                        break;
                }

                results.Add(runFETest(8, 11, new double[] { -0.02386, 2.481, 0.19 }));
                // Copper takes 7 as its first argument on this disk.
                results.Add(runCUTest(7, 11, new double[] { 0, 8.633, -0.4238 }));
                // Cyanuric acid runs for every sample, unlike Disk202 to Disk204, which skip
                // sample 2.
                results.Add(runCYATest(10, 11, new double[] { 1.5111, 78.656, -16.793, 27.12 }));
                // The boron-bead result is the last row; this branch leaves the spin speed
                // unchanged.
                results.Add(runBORBeadTest(9, 11, new double[] { -10.994, 32.138, 6.3945 }));
            }
        }
    }
}
