/*
 * Runs one disk's tick schedule without looking at CurrentSample. Spin is set to 5000 at tick 0
 * and 300 at tick 9. Tick 15 scans and adds BIG, alkalinity and pH, with alkalinity's Value
 * feeding pH. Tick 30 scans, computes a boron-bead result whose Value feeds a hardness test with a
 * five-entry table, then adds iron, copper, boron and shock and stops the disk. It matches
 * Disk26724BIO except for the boron call.
 */
using AllaTec.UniversalTestFactorCodes;
using System.Collections.Generic;
using WaterLinkConnectServer.DeviceAPI;

namespace WaterLinkConnectServer.Devices.SpinClassic.Discs
{
    public class Disk26725BIO : SpinDisk
    {
        public override void runTestSeries(int tick, List<TestResult> results)
        {
            if (tick == 0)
            {
                Meter.set_spin_speed(5000); //Start Disk spinning
            }
            else if (9 == tick)
            {
                Meter.set_spin_speed(300);
            }
            else if (15 == tick)
            {
                RawCounts = Meter.run_scan();

                Dictionary<int, double[]> cals_pH = new Dictionary<int, double[]>(4);
                cals_pH.Add(40, new double[] { 6.22949, 4.83038, -4.0049, 1.34407 });
                cals_pH.Add(80, new double[] { 6.28081, 2.9239, -1.15137, 0.19121 });
                cals_pH.Add(120, new double[] { 6.23477, 3.23593, -1.78586, 0.46703 });
                cals_pH.Add(200, new double[] { 6.29424, 2.80984, -1.4919, 0.41843 });


                // Alkalinity is computed first because pH needs its Value; BIG is still appended
                // ahead of it.
                TestResult testALK = runALKTest(6, 11, new double[] { -44.179, 403.75998, -435.83857, 276.62664 }, 0);
                results.Add(runBIGTest(2, 11, new double[] { -54.1129810662, 510.8065195049, -963.1149142844, 855.493753729 }));
                results.Add(testALK);
                results.Add(runpHavgTest(1, 11, cals_pH, testALK.Value, 0));
            }
            else if (30 == tick)
            {
                RawCounts = Meter.run_scan();
                // runBORBeadTest with a three-term set replaces the four-term runBORTest of
                // Disk26724BIO. Its Value must exist before hardness runs.
                TestResult testBOR = runBORBeadTest(9, 11, new double[] { -10.994, 32.138, 6.3945 });

                // Five hardness coefficient sets keyed 0 to 80 in steps of 20. Add throws on a
                // repeated key.
                Dictionary<int, double[]> cals = new Dictionary<int, double[]>(5);

                double[] A = new double[] { };

                cals.Add(0, new double[] { -4.7047, 536.25, -612.5, 535.53 });
                cals.Add(20, new double[] { -3.0351, 472.37, -183.84, 240.76 });
                cals.Add(40, new double[] { -5.1576, 668.95, -808.17, 886.57 });
                cals.Add(60, new double[] { -2.7553, 642.75, -425.78, 542.28 });
                cals.Add(80, new double[] { 1.6889, 720.17, -652.62, 1027.9 });
                A = new double[] { 0, 1450.7, -1087.9, 862.6 };

                // Hardness gets the table, the integer 5, A and the boron Value, so the boron call
                // must stay above this line.
                results.Add(runHARDTest(4, 11, cals, 5, A, testBOR.Value));
                results.Add(runFETest(8, 11, new double[] { -0.02386, 2.481, 0.19 }));
                results.Add(runCUTest(3, 11, new double[] { 0, 8.633, -0.4238 }));
                // Boron is listed after copper even though it was computed first.
                results.Add(testBOR);
                results.Add(runSHOCKTest(7, 11, new double[] { 0, 100.9217784330 }));
                // Stops the disk after all tick 30 results have been added.
                Meter.set_spin_speed(0);
            }
        }
    }
}
