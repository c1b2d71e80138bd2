/*
 * Runs one disk's measurement sequence, driven by the tick passed in on each call. Tick 0 spins
 * the disk up to 5000 and tick 9 slows it to 300. Ticks 15 and 30 each store a new scan in
 * RawCounts and append test results to the caller's list; every other tick does nothing.
 * CurrentSample (0, 1 or 2) decides which chlorine, hardness and salt tests run and with which
 * coefficient sets. The alkalinity value feeds the pH test, and total minus free chlorine becomes
 * an extra combined-chlorine row.
 */
using AllaTec.UniversalTestFactorCodes;
using System.Collections.Generic;
using WaterLinkConnectServer.DeviceAPI;

namespace WaterLinkConnectServer.Devices.SpinClassic.Discs
{
    /// <summary>
    /// RawCounts, CurrentSample and the run*Test methods are used unqualified but not declared
    /// here, so they are inherited members of the SpinDisk hierarchy.
    /// </summary>
    public class Disk202 : SpinDisk
    {
        /// <summary>
        /// Only exact tick values match, so a tick that is never passed (for example 15) means that
        /// branch's scan and results never happen. Results are only appended to the list, never
        /// cleared.
        /// </summary>
        public override void runTestSeries(int tick, List<TestResult> results)
        {
            if (tick == 0)
            {
                Meter.set_spin_speed(5000);
            }
            else if (9 == tick)
            {
                // The scan at tick 15 comes six ticks after this slowdown.
                Meter.set_spin_speed(300);
            }
            else if (15 == tick)
            {
                // The new scan is stored before any test call in this branch, and tick 30 takes
                // its own scan instead of reusing this one.
                RawCounts = Meter.run_scan();

                // Four pH coefficient sets keyed 40, 80, 120 and 200 go to runpHavgTest as a
                // group. The capacity of 4 matches the entry count, and Dictionary.Add throws if a
                // key is repeated.
                Dictionary<int, double[]> cals_pH = new Dictionary<int, double[]>(4);
                cals_pH.Add(40, new double[] { 6.22949, 4.83038, -4.0049, 1.34407 });
                cals_pH.Add(80, new double[] { 6.28081, 2.9239, -1.15137, 0.19121 });
                cals_pH.Add(120, new double[] { 6.23477, 3.23593, -1.78586, 0.46703 });
                cals_pH.Add(200, new double[] { 6.29424, 2.80984, -1.4919, 0.41843 });
                // Alkalinity is computed before the switch but added only after the chlorine rows,
                // so the list order is chlorine rows, then alkalinity, then pH.
                TestResult testALK = runALKTest(3, 11, new double[] { -25.570, 506.3, -728.7, 452 }, 0);

                // Samples 0 and 1 make identical free and total chlorine calls plus a combined
                // row. Sample 2 uses another free-chlorine coefficient set with the flag true, and
                // adds no total or combined row. Any other value adds no chlorine rows.
                switch (CurrentSample)
                {
                    case 0:
                        TestResult testFCL = runFCLTest(2, 11, new double[] { -0.020295, 4.055, 0.36527, 0.34468 }, false, 0);
                        // Free chlorine is computed first because its Value is an input to the
                        // total chlorine test.
                        TestResult testTCL = runTCLTest(7, 11, new double[] { -0.14978, 4.2288, -0.1445, 0.31963 }, testFCL.Value, true, 0);
                        results.Add(testFCL);
                        results.Add(testTCL);
                        // Combined chlorine is total minus free. For example, TCL 3.20 minus FCL
                        // 2.75 gives 0.45, reported to 2 decimals. Nothing here limits the
                        // difference, so it goes out as computed.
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
                        TestResult testTCL1 = runTCLTest(7, 11, new double[] { -0.14978, 4.2288, -0.1445, 0.31963 }, testFCL1.Value, true, 0);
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
                        TestResult testFCL2 = runFCLTest(2, 11, new double[] { 0.037128, 14.159, -1.0963, 0.55932 }, true, 0);
                        results.Add(testFCL2);
                        break;
                    default:
                        break;
                }

                results.Add(testALK);
                // pH is the last result of this tick and takes the alkalinity Value as input, so
                // runALKTest has to run before it.
                results.Add(runpHavgTest(1, 11, cals_pH, testALK.Value, 0));
            }
            else if (30 == tick)
            {
                // The tick 30 scan replaces the tick 15 contents of RawCounts before the remaining
                // tests run.
                RawCounts = Meter.run_scan();
                // Samples 0 and 2 share one hardness coefficient set and sample 1 uses another.
                // Only sample 1 adds a salt row, here with a four-term set.
                switch (CurrentSample)
                {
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
                    default:
                        break;
                }

                // Iron, copper and phosphate are added for every sample value, including ones
                // outside 0 to 2.
                results.Add(runFETest(8, 11, new double[] { -0.02386, 2.481, 0.19 }));
                results.Add(runCUTest(5, 11, new double[] { 0, 8.633, -0.4238 }));
                // Cyanuric acid is skipped only when CurrentSample is 2.
                if(CurrentSample != 2) results.Add(runCYATest(10, 11, new double[] { 1.5111, 78.656, -16.793, 27.12 }));
                // This branch does not change the spin speed, so the disk stays at the 300 set at
                // tick 9.
                results.Add(runPHOSTest(9, 11, new double[] { -321.1, 6345.6 }));
            }
        }
    }
}
