/*
 * Carries out one disk run as a tick-driven schedule. Tick 0 spins up to 5000, tick 9 slows to
 * 300, tick 15 scans and adds chlorine, alkalinity and pH, and tick 30 scans, adds hardness, iron,
 * copper, cyanuric acid and boron, then sets the speed to 0. Other ticks do nothing. CurrentSample
 * picks the chlorine coefficients and the hardness array, and alkalinity's Value feeds pH. The
 * calls match Disk26722BIO apart from the cyanuric acid coefficients.
 */
using AllaTec.UniversalTestFactorCodes;
using System.Collections.Generic;
using WaterLinkConnectServer.DeviceAPI;

namespace WaterLinkConnectServer.Devices.SpinClassic.Discs
{
    /// <summary>
    /// Test helpers, RawCounts and CurrentSample are inherited members, since they are used without
    /// being declared in this class.
    /// </summary>
    public class Disk26723BIO : SpinDisk
    {
        public override void runTestSeries(int tick, List<TestResult> results)
        {
            if (tick == 0)
            {
                Meter.set_spin_speed(5000); //Start Disk spinning
            }
            else if (9 == tick)
            {
                // Speed is held at 300 from tick 9 until the stop at the end of tick 30.
                Meter.set_spin_speed(300);
            }
            else if (15 == tick)
            {
                // The new scan in RawCounts comes before every test call at tick 15.
                RawCounts = Meter.run_scan();

                Dictionary<int, double[]> cals_pH = new Dictionary<int, double[]>(4);
                cals_pH.Add(40, new double[] { 6.22949, 4.83038, -4.0049, 1.34407 });
                cals_pH.Add(80, new double[] { 6.28081, 2.9239, -1.15137, 0.19121 });
                cals_pH.Add(120, new double[] { 6.23477, 3.23593, -1.78586, 0.46703 });
                cals_pH.Add(200, new double[] { 6.29424, 2.80984, -1.4919, 0.41843 });
                // Alkalinity is computed ahead of the chlorine switch because pH needs its Value
                // later, but it is appended after the chlorine rows.
                TestResult testALK = runALKTest(6, 11, new double[] { -25.570, 506.3, -728.7, 452 }, 0);
                // Samples 0 and 1 add free and then total chlorine, with no combined row. Sample 2
                // adds free chlorine alone. Any other value adds nothing here.
                switch (CurrentSample)
                {
                    case 0:
                        TestResult testFCL0 = runFCLTest(2, 11, new double[] { -0.05311, 4.25893, 0.20859, 0.36556 }, false, 0);
                        results.Add(testFCL0);
                        // Free chlorine's Value is passed to total chlorine, so their order is
                        // fixed.
                        results.Add(runTCLTest(7, 11, new double[] { -0.03803, 4.0811, 0.0889, 0.19548 }, testFCL0.Value, true, 0));
                        break;
                    case 1:
                        TestResult testFCL = runFCLTest(2, 11, new double[] { -0.05311, 4.25893, 0.20859, 0.36556 }, false, 0);
                        results.Add(testFCL);
                        results.Add(runTCLTest(7, 11, new double[] { -0.03803, 4.0811, 0.0889, 0.19548 }, testFCL.Value, true, 0));
                        break;
                    case 2:
                        TestResult testFCL1 = runFCLTest(2, 11, new double[] { 0.056475, 15.236, -2.8442, 1.1431 }, true, 0);
                        results.Add(testFCL1);
                        break;
                    default:
                        break;
                }

                results.Add(testALK);
                // pH depends on the alkalinity Value and is the last row of this tick.
                results.Add(runpHavgTest(1, 11, cals_pH, testALK.Value, 0));
            }
            else if (30 == tick)
            {
                RawCounts = Meter.run_scan();
                // A one-entry table under key 0, holding the same coefficients for samples 0, 1
                // and 2.
                Dictionary<int, double[]> cals = new Dictionary<int, double[]>(1);

                // Sample 1 gets its own A array. Samples 0 and 2 share one, and an unknown sample
                // leaves A empty.
                double[] A = new double[] { };

                switch (CurrentSample)
                {
                    case 0:
                        cals.Add(0, new double[] { -4.7047, 536.25, -612.5, 535.53 });
                        A = new double[] { 0, 1645, -1850.2, 1260.1 };
                        break;
                    case 1:
                        cals.Add(0, new double[] { -4.7047, 536.25, -612.5, 535.53 });
                        A = new double[] { 0, 1450.7, -1087.9, 862.6 };
                        break;
                    case 2:
                        cals.Add(0, new double[] { -4.7047, 536.25, -612.5, 535.53 });
                        A = new double[] { 0, 1645, -1850.2, 1260.1 };
                        break;
                    default:
                        break;
                }
                // Hardness gets a zero decimal as its last argument, since this disk passes no
                // boron value into it.
                results.Add(runHARDTest(4, 11, cals, 5, A, new decimal(0)));
                results.Add(runFETest(8, 11, new double[] { -0.02386, 2.481, 0.19 }));
                results.Add(runCUTest(3, 11, new double[] { 0, 8.633, -0.4238 }));
                // Cyanuric acid runs for every sample here. These coefficients are the only
                // difference from Disk26722BIO.
                results.Add(runCYATest(10, 11, new double[] { 1.5111, 78.656, -16.793, 27.12 }));
                results.Add(runBORTest(9, 11, new double[] { 193.7777958738, -654.5586997556, 847.4521906134, -410.9225996854 }));
                // The disk is stopped only after all tick 30 results have been appended.
                Meter.set_spin_speed(0);
            }
        }
    }
}
