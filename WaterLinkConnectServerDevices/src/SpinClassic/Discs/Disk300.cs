/*
 * Follows the same tick schedule as the other discs: spin up at 0, slow at 9, scan at 15 and 30,
 * and stop after the second scan. Here the chlorine and hardness calibrations are chosen by
 * CurrentSample. At tick 15 the FCL/TCL results depend on the sample and are added before ALK and
 * the pH average. At tick 30, BOR is evaluated first because its Value feeds the hardness test,
 * and CYA is left out for sample 2.
 */
using System.Collections.Generic;
using AllaTec.UniversalTestFactorCodes;
using WaterLinkConnectServer.DeviceAPI;

namespace WaterLinkConnectServer.Devices.SpinClassic.Discs
{
    public class Disk300 : SpinDisk
    {
        public override void runTestSeries(int tick, List<TestResult> results)
        {
            if (tick == 0)
                SpinDisk.Meter.set_spin_speed(5000);

            if (tick == 9)
                SpinDisk.Meter.set_spin_speed(300);

            if (tick == 15)
            {
                // The helpers below read no scan passed as an argument, so the scan must be stored
                // before any of them is called.
                RawCounts = SpinDisk.Meter.run_scan();

                TestResult alkResult = new TestResult();
                Dictionary<int, double[]> pHAvgFix = new Dictionary<int, double[]>(4);
                pHAvgFix.Add(40, new double[] { 6.22949, 4.83038, -4.0049, 1.34407 });
                pHAvgFix.Add(80, new double[] { 6.28081, 2.9239, -1.15137, 0.19121 });
                pHAvgFix.Add(120, new double[] { 6.23477, 3.23593, -1.78586, 0.46703 });
                pHAvgFix.Add(200, new double[] { 6.29424, 2.80984, -1.4919, 0.41843 });
                // ALK is evaluated before the switch but added after the chlorine results. Its
                // Value is still needed by runpHavgTest at the end of this branch.
                alkResult = runALKTest(7, 11, new double[] { -25.57, 506.3, -728.7, 452 });

                // Cases 0 and 1 are identical: FCL runs with its final flag false, then TCL uses
                // fclResult.Value, so FCL must come first. Case 2 uses other FCL coefficients with
                // the flag true and adds no TCL. A CurrentSample outside 0 to 2 matches no case
                // and adds neither result.
                switch (CurrentSample)
                {
                    case 0:
                        {
                            TestResult fclResult = runFCLTest(2, 11, new double[] { -0.05311, 4.25893, 0.20859, 0.36556 }, false);
                            TestResult tclResult = runTCLTest(6, 11, new double[] { -0.03803, 4.0811, 0.0889, 0.19548 }, fclResult.Value, true);
                            results.Add(fclResult);
                            results.Add(tclResult);


                        }
                        break;
                    case 1:
                        {
                            TestResult fclResult = runFCLTest(2, 11, new double[] { -0.05311, 4.25893, 0.20859, 0.36556 }, false);
                            TestResult tclResult = runTCLTest(6, 11, new double[] { -0.03803, 4.0811, 0.0889, 0.19548 }, fclResult.Value, true);
                            results.Add(fclResult);
                            results.Add(tclResult);
                        }
                        break;
                    case 2:
                        {
                            // Only this case passes true as the last FCL argument, and it adds a
                            // single chlorine result instead of two.
                            TestResult fclResult = runFCLTest(2, 11, new double[] { 0.056475, 15.236, -2.8442, 1.1431 }, true);
                            results.Add(fclResult);
                        }
                        break;
                }

                results.Add(alkResult);
                results.Add(runpHavgTest(1, 11, pHAvgFix, alkResult.Value));
            }
            else if (tick == 30)
            {
                RawCounts = SpinDisk.Meter.run_scan();

                // BOR is evaluated before the switch because borResult.Value is an argument of
                // runHARDTest. It is nevertheless added to the list last.
                TestResult borResult = runBORTest(9, 11, new double[] { 193.7777958738, -654.5586997556, 847.4521906134, -410.9225996854 });
                Dictionary<int, double[]> HardFix = new Dictionary<int, double[]>(5);
                // This starts as an empty array and is replaced in every listed case. If
                // CurrentSample matches no case, runHARDTest receives this empty array along with
                // an empty HardFix.
                double[] bValues = new double[] { };
                // Cases 0 and 2 load the same five-row table, keyed 0, 20, 40, 60 and 80, and the
                // same bValues. Case 1 loads its own table, and its bValues equal its own row for
                // key 0.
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
                        bValues = new double[] { -24.968, 780.88, -764.7, 674.58 };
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
                // The count 5 passed here matches the five entries each listed case adds to
                // HardFix.
                results.Add(runHARDTest(4, 11, HardFix, 5, bValues, borResult.Value));
                results.Add(runFETest(8, 11, new double[] { -0.02386, 2.481, 0.19 }));
                results.Add(runCUTest(3, 11, new double[] { 0d, 8.633, -0.4238 }));
                // CYA is skipped only for sample 2. Every other value, including values outside
                // the switch cases, still gets a CYA result.
                if (CurrentSample != 2)
                    results.Add(runCYATest(10, 11, new double[] { 1.6880151519, 65.7129127869, -26.1710133909, 14.2813677633 }));
                results.Add(borResult);

                // The spindle is stopped only after every result from the second scan has been
                // appended.
                SpinDisk.Meter.set_spin_speed(0);
            }
        }
    }
}
