/*
 * Runs the scan schedule for one disk, keyed on the tick number. The speed is 5000 at tick 0 and
 * 300 at tick 9. Ticks 15 and 30 scan into RawCounts and append results; other ticks do nothing.
 * Tick 15 produces chlorine rows chosen by CurrentSample, then alkalinity and pH, with alkalinity
 * feeding pH. Tick 30 builds a per-sample hardness table and a second coefficient array for
 * runHARDTest, then adds phosphate, copper and, except for sample 2, cyanuric acid.
 */
using AllaTec.UniversalTestFactorCodes;
using System.Collections.Generic;
using WaterLinkConnectServer.DeviceAPI;

namespace WaterLinkConnectServer.Devices.SpinClassic.Discs
{
    /// <summary>
    /// The class is internal, since it has no access modifier.
    /// </summary>
    class Disk204 : SpinDisk
    {
        public override void runTestSeries(int tick, List<TestResult> results)
        {
            if (tick == 0)
            {
                // The disk is spun up at tick 0; no results are produced on this tick.
                Meter.set_spin_speed(5000);
            }
            else if (9 == tick)
            {
                Meter.set_spin_speed(300);
            }
            else if (15 == tick)
            {
                // RawCounts is reassigned at each scanning tick, so it only holds the scan from
                // the latest of ticks 15 and 30.
                RawCounts = Meter.run_scan();
                switch (CurrentSample)
                {
                    case 0:
                        TestResult testFCL = runFCLTest(2, 11, new double[] { -0.031197, 4.1519, 1.5095 }, false, 0);
                        // Total chlorine is called with 8 as its first argument, where Disk203
                        // uses 7; the coefficients are otherwise the same. It depends on the
                        // free-chlorine Value computed just above.
                        TestResult testTCL = runTCLTest(8, 11, new double[] { -0.1969, 5.0017, -0.6324, 0.3939 }, testFCL.Value, true, 0);
                        results.Add(testFCL);
                        results.Add(testTCL);
                        // Combined chlorine = TCL.Value − FCL.Value. For example, 2.60 − 2.10 =
                        // 0.50, reported with 2 decimals.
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
                        TestResult testFCL1 = runFCLTest(2, 11, new double[] { -0.031197, 4.1519, 1.5095 }, false, 0);
                        TestResult testTCL1 = runTCLTest(8, 11, new double[] { -0.1969, 5.0017, -0.6324, 0.3939 }, testFCL1.Value, true, 0);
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
                        // For sample 2, the free-chlorine result is added directly without keeping
                        // a local, because no total or combined row needs it.
                        results.Add(runFCLTest(2, 11, new double[] { 0.0875405699, 14.2787698452, -2.2989399175, 1.1829993614 }, true, 0));
                        break;
                    default:
                        break;
                }

                // Shared pH coefficient sets keyed 40, 80, 120 and 200. The capacity of 4 matches
                // the four Add calls.
                Dictionary<int, double[]> cals_pH = new Dictionary<int, double[]>(4);
                cals_pH.Add(40, new double[] { 6.22949, 4.83038, -4.0049, 1.34407 });
                cals_pH.Add(80, new double[] { 6.28081, 2.9239, -1.15137, 0.19121 });
                cals_pH.Add(120, new double[] { 6.23477, 3.23593, -1.78586, 0.46703 });
                cals_pH.Add(200, new double[] { 6.29424, 2.80984, -1.4919, 0.41843 });
                TestResult testALK = runALKTest(3, 11, new double[] { -25.570, 506.3, -728.7, 452 }, 0);
                results.Add(testALK);
                // pH is evaluated with the alkalinity Value, so the ALK call must stay ahead of
                // it.
                results.Add(runpHavgTest(1, 11, cals_pH, testALK.Value, 0));
            }
            else if (30 == tick)
            {
                RawCounts = Meter.run_scan();
                // Holds a single hardness coefficient set under key 0. Which set depends on the
                // sample.
                Dictionary<int, double[]> cals = new Dictionary<int, double[]>(1);

                // Starts empty and stays empty if CurrentSample is not 0, 1 or 2. In that case
                // runHARDTest also gets an empty table.
                double[] A = new double[] { };

                // Samples 0 and 2 share the same table entry and array. Sample 1 uses other values
                // and also adds a salt row.
                switch (CurrentSample)
                {
                    case 0:
                        cals.Add(0, new double[] { 0.26895, 681.71, -609.09, 465.68 });
                        A = new double[] { 0, 1645, -1850.2, 1260.1 };
                        break;
                    case 1:
                        cals.Add(0, new double[] { -12.545, 1013.7, -1032.2, 813.66 });
                        A = new double[] { 0, 1450.7, -1087.9, 862.6 };
                        results.Add(runSALTTest(4, 11, new double[] { -1016.3, 2054 }));
                        break;
                    case 2:
                        cals.Add(0, new double[] { 0.26895, 681.71, -609.09, 465.68 });
                        A = new double[] { 0, 1645, -1850.2, 1260.1 };
                        break;

                    default:
                        break;
                }

                // Hardness gets the table, the integer 7, the per-sample array and a zero decimal
                // as its last argument. The BIO disks pass a boron value in that position.
                results.Add(runHARDTest(6, 11, cals, 7, A, new decimal(0)));

                // Phosphate and copper run for every sample; no iron test is made on this disk.
                results.Add(runPHOSTest(9, 11, new double[] { -471.1, 6345.6 }));
                results.Add(runCUTest(5, 11, new double[] { 0, 8.633, -0.4238 }));
                // Cyanuric acid is left out only for sample 2.
                if (CurrentSample != 2) results.Add(runCYATest(10, 11, new double[] { 1.5111, 78.656, -16.793, 27.12 }));
            }
        }
    }
}
