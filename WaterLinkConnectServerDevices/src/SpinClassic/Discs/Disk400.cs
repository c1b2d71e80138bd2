/*
 * Runs the shared tick schedule with no per-sample branching: spin up at tick 0, slow at tick 9,
 * scan at ticks 15 and 30, then stop. Tick 15 yields BIG, ALK and pH average results, and the pH
 * average uses alkResult.Value. Tick 30 yields hardness, FE, CU, BOR and SHOCK results. BOR is
 * evaluated first there because the hardness test takes borResult.Value.
 */
using System.Collections.Generic;
using AllaTec.UniversalTestFactorCodes;
using WaterLinkConnectServer.DeviceAPI;

namespace WaterLinkConnectServer.Devices.SpinClassic.Discs
{
    public class Disk400 : SpinDisk
    {
        public override void runTestSeries(int tick, List<TestResult> results)
        {
            if (tick == 0)
                SpinDisk.Meter.set_spin_speed(5000);

            if (tick == 9)
                SpinDisk.Meter.set_spin_speed(300);

            if (tick == 15)
            {
                // The scan is stored before the helpers run, since none of them is handed scan
                // data directly.
                RawCounts = SpinDisk.Meter.run_scan();

                TestResult alkResult = new TestResult();
                // The table is keyed 40, 80, 120 and 200. runpHavgTest receives it together with
                // alkResult.Value, so ALK has to be evaluated before that call.
                Dictionary<int, double[]> pHAvgFix = new Dictionary<int, double[]>(4);
                pHAvgFix.Add(40, new double[] { 6.22949, 4.83038, -4.0049, 1.34407 });
                pHAvgFix.Add(80, new double[] { 6.28081, 2.9239, -1.15137, 0.19121 });
                pHAvgFix.Add(120, new double[] { 6.23477, 3.23593, -1.78586, 0.46703 });
                pHAvgFix.Add(200, new double[] { 6.29424, 2.80984, -1.4919, 0.41843 });
                alkResult = runALKTest(7, 11, new double[] { -44.179, 403.75998, -435.83857, 276.62664 });
                results.Add(runBIGTest(2, 11, new double[] { -54.1129810662, 510.8065195049, -963.1149142844, 855.493753729 }));
                results.Add(alkResult);
                results.Add(runpHavgTest(1, 11, pHAvgFix, alkResult.Value));

            }
            else if (tick == 30)
            {
                RawCounts = SpinDisk.Meter.run_scan();

                // BOR is computed ahead of the hardness test that consumes its Value, but it is
                // appended fourth.
                TestResult borResult = runBORTest(9, 11, new double[] { 193.7777958738, -654.5586997556, 847.4521906134, -410.9225996854 });
                Dictionary<int, double[]> HardFix = new Dictionary<int, double[]>(5);
                double[] bValues = new double[] { };
                // These five rows, keyed 0 to 80 in steps of 20, match the count 5 passed to
                // runHARDTest. The table equals the one Disk300 uses for samples 0 and 2, but the
                // bValues below differ.
                HardFix.Add(0, new double[] { -4.7047, 536.25, -612.5, 535.53 });
                HardFix.Add(20, new double[] { -3.0351, 472.37, -183.84, 240.76 });
                HardFix.Add(40, new double[] { -5.1576, 668.95, -808.17, 886.57 });
                HardFix.Add(60, new double[] { -2.7553, 642.75, -425.78, 542.28 });
                HardFix.Add(80, new double[] { 1.6889, 720.17, -652.62, 1027.9 });
                bValues = new double[] { 0, 1450.7, -1087.9, 862.6 };
                results.Add(runHARDTest(4, 11, HardFix, 5, bValues, borResult.Value));
                results.Add(runFETest(8, 11, new double[] { -0.02386, 2.481, 0.19 }));
                results.Add(runCUTest(3, 11, new double[] { 0d, 8.633, -0.4238 }));
                results.Add(borResult);
                // SHOCK takes a two-element coefficient array. This call is identical to the one
                // in Disk26744BIO.
                results.Add(runSHOCKTest(6, 11, new double[] { 0d, 100.921778433 }));

                // Stopping the spindle is the last step of the run, after all five results from
                // the second scan are in the list.
                SpinDisk.Meter.set_spin_speed(0);
            }
        }
    }
}
