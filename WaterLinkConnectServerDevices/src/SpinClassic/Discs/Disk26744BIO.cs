/*
 * Acts only on ticks 0, 9, 15 and 30, and any other tick does nothing. The spindle runs at 5000 at
 * tick 0 and drops to 300 at tick 9. Tick 15 stores a scan and appends three results (BIG, ALK, pH
 * average). Tick 30 stores a second scan, appends five results and then stops the spindle.
 */
using System.Collections.Generic;
using AllaTec.UniversalTestFactorCodes;
using WaterLinkConnectServer.DeviceAPI;

namespace WaterLinkConnectServer.Devices.SpinClassic.Discs
{
    public class Disk26744BIO : SpinDisk
    {
        public override void runTestSeries(int tick, List<TestResult> results)
        {
            if (tick == 0)
                SpinDisk.Meter.set_spin_speed(5000);

            if (tick == 9)
                SpinDisk.Meter.set_spin_speed(300);

            if (tick == 15)
            {
                // The run...Test helpers below are given no scan data as arguments, so the scan
                // has to be stored here before any of them runs.
                RawCounts = SpinDisk.Meter.run_scan();

                TestResult alkResult = new TestResult();
                Dictionary<int, double[]> pHAvgFix = new Dictionary<int, double[]>(4);
                pHAvgFix.Add(40, new double[] { 6.22949, 4.83038, -4.0049, 1.34407 });
                pHAvgFix.Add(80, new double[] { 6.28081, 2.9239, -1.15137, 0.19121 });
                pHAvgFix.Add(120, new double[] { 6.23477, 3.23593, -1.78586, 0.46703 });
                pHAvgFix.Add(200, new double[] { 6.29424, 2.80984, -1.4919, 0.41843 });
                // ALK is evaluated ahead of the pH average because runpHavgTest takes
                // alkResult.Value. The list still receives the results in the order BIG, ALK, pH.
                alkResult = runALKTest(4, 11, new double[] { -44.179, 403.75998, -435.83857, 276.62664 });
                results.Add(runBIGTest(2, 11, new double[] { -54.1129810662, 510.8065195049, -963.1149142844, 855.493753729 }));
                results.Add(alkResult);
                results.Add(runpHavgTest(1, 11, pHAvgFix, alkResult.Value));

            }
            else if (tick == 30)
            {
                RawCounts = SpinDisk.Meter.run_scan();

                TestResult borResult = runBORBeadTest(9, 11, new double[] { -10.994, 32.138, 6.3945 });
                Dictionary<int, double[]> HardFix = new Dictionary<int, double[]>(5);

                // This hardness call takes one coefficient array, unlike the keyed table and
                // bValues passed to runHARDTest on the other discs in this document.
                results.Add(runHARDCOTest(7, 11, new double[] { -10.243, 354.03, -307.03, 202.8 }));
                results.Add(runFETest(8, 11, new double[] { -0.02386, 2.481, 0.19 }));
                results.Add(runCUTest(3, 11, new double[] { 0, 8.633, -0.4238 }));
                results.Add(borResult);
                results.Add(runSHOCKTest(6, 11, new double[] { 0, 100.921778433 }));

                // This is the last speed change in the run. It comes after the final scan, so no
                // later tick leaves the spindle turning.
                SpinDisk.Meter.set_spin_speed(0);
            }
        }
    }
}
