/*
 * Runs one disc's test series through runTestSeries, acting only at ticks 0, 9, 15 and 30. Tick 15
 * scans and reports chlorine, then ALK and pH. Tick 30 scans again and reports pool-only SALT,
 * hardness from two wells, FE, CU and, except for seawater, CYA. CurrentSample picks the constant
 * sets and decides which chlorine and SALT results appear.
 */
using System.Collections.Generic;
using AllaTec.UniversalTestFactorCodes;

namespace WaterLinkConnectServer.Devices.SpinClassic.Discs
{
    class Disk104:SpinDisk
    {
        public override void runTestSeries(int tick, List<DeviceAPI.TestResult> results)
        {
            if (0 == tick)
                Meter.set_spin_speed(5000); //Run two spins to get splatter off window
            else if (9 == tick)
                Meter.set_spin_speed(300); //Take reading>>too fast no likey
            else if (15 == tick)
            {
                // Every test in this block reads the tick-15 scan.
                RawCounts = Meter.run_scan();

                // A CurrentSample other than 0, 1 or 2 adds no chlorine results.
                switch (CurrentSample)
                {
                    case 0: //Freshwater
                        DeviceAPI.TestResult FreshwaterFreeCl = runFCLTest(2, 11, new double[] { -0.020295, 4.0550, 0.36527, 0.34468 }, false);
                        // On this disc TCL reads well 8; it receives the free value just computed,
                        // so FCL must run first.
                        DeviceAPI.TestResult FreshwaterTotalCl = runTCLTest(8, 11, new double[] { -0.14978, 4.2288, -0.1445, 0.31963 }, FreshwaterFreeCl.Value);
                        results.Add(FreshwaterFreeCl);
                        results.Add(FreshwaterTotalCl);

                        // Derived as total minus free, e.g. 1.10 total and 0.80 free give 0.30.
                        results.Add(new DeviceAPI.TestResult
                        {
                            Name = "Combined Cl",
                            FactorCode = TestFactorCode.CHLORINE,
                            Units = "ppm",
                            State = "=",
                            Value = (FreshwaterTotalCl.Value - FreshwaterFreeCl.Value),
                            Decimals = 2
                        });
                        break;
                    case 1: //Poolwater
                        DeviceAPI.TestResult PoolFreeCl = runFCLTest(2, 11, new double[] { -0.020295, 4.0550, 0.36527, 0.34468 }, false);
                        DeviceAPI.TestResult PoolTotalCl = runTCLTest(8, 11, new double[] { -0.14978, 4.2288, -0.1445, 0.31963 }, PoolFreeCl.Value);
                        results.Add(PoolFreeCl);
                        results.Add(PoolTotalCl);

                        results.Add(new DeviceAPI.TestResult
                        {
                            Name = "Combined Cl",
                            FactorCode = TestFactorCode.CHLORINE,
                            Units = "ppm",
                            State = "=",
                            Value = (PoolTotalCl.Value - PoolFreeCl.Value),
                            Decimals = 2
                        });
                        break;
                    case 2: //Seawater
                        // Seawater uses its own FCL constants and passes true; it gets no TCL or
                        // combined value.
                        results.Add(runFCLTest(2, 11, new double[] { 0.037128, 14.159, -1.0963, 0.55932 }, true));
                        break;
                }

                DeviceAPI.TestResult FreeCl = new DeviceAPI.TestResult();
                DeviceAPI.TestResult TotalCl = new DeviceAPI.TestResult();
                Dictionary<int, double[]> phConstants = new Dictionary<int, double[]>(4);

                phConstants.Add(40, new double[] { 6.22949, 4.83038, -4.00490, 1.34407 }); //ph Poly Constants for 40 mg/L carb hard
                phConstants.Add(80, new double[] { 6.28081, 2.92390, -1.15137, 0.19121 }); //ph Poly Constants for 80
                phConstants.Add(120, new double[] { 6.23477, 3.23593, -1.78586, 0.46703 }); //ph Poly Constants for 120
                phConstants.Add(200, new double[] { 6.29424, 2.80984, -1.49190, 0.41843 }); //ph Poly Constants for 200

                // ALK reads well 3; its Value is the input to the pH test added next.
                DeviceAPI.TestResult tempAlk = runALKTest(3, 11, new double[] { -25.57, 506.3, -728.7, 452 }, 0);

                results.Add(tempAlk);
                results.Add(runpHavgTest(1, 11, phConstants, tempAlk.Value));

            }
            else if (30 == tick)
            {
                // The tick-30 scan replaces the tick-15 counts for everything below.
                RawCounts = Meter.run_scan();
                Dictionary<int, double[]> hardnessCOConstants = new Dictionary<int, double[]>(1);
                // Starts empty; for a CurrentSample other than 0, 1 or 2, both constant holders
                // stay empty when passed to runHARDTest.
                double[] soiHardnessConstants = new double[] { };
                // Fresh water and seawater share both hardness sets. Pool water has its own and
                // also gets SALT from well 4, added before hardness, so pool results run SALT,
                // hardness, FE, CU, CYA.
                switch (CurrentSample)
                {
                    case 0: //Freshwater
                        hardnessCOConstants.Add(0, new double[] { 0.26895, 681.71, -609.09, 465.68 });
                        soiHardnessConstants = new double[] { 0.0, 1645.0, -1850.2, 1260.1 }; //SOIHARD
                        break;
                    case 1: //Poolwater
                        hardnessCOConstants.Add(0, new double[] { -12.545, 1013.7, -1032.2, 813.66 });
                        soiHardnessConstants = new double[] { 0.0, 1450.7, -1087.9, 862.6 }; //SOIHARD
                        results.Add(runSALTTest(4, 11, new double[] { -1016.3, 2054.0 })); //4th calb (24May2019) SOI SALT Conductivity < 5000 PPK
                        break;
                    case 2: //Seawater
                        hardnessCOConstants.Add(0, new double[] { 0.26895, 681.71, -609.09, 465.68 });
                        soiHardnessConstants = new double[] { 0.0, 1645.0, -1850.2, 1260.1 }; //SOIHARD
                        break;
                }
                // Well 6 is passed with the dictionary constants and well 7 with the second
                // constant set.
                results.Add(runHARDTest(6, 11, hardnessCOConstants, 7, soiHardnessConstants, 0));
                // FE reads well 9 on this disc, and CU reads well 5.
                results.Add(runFETest(9, 11, new double[] { -0.02386, 2.481, 0.19 }));
                results.Add(runCUTest(5, 11, new double[] { 0.0, 8.633, -0.4238 }));

                // CYA reads well 10 and is the last result for non-seawater samples.
                if (CurrentSample != 2) //not seawater
                    results.Add(runCYATest(10, 11, new double[] { 1.5111, 78.656, -16.793, 27.12 }));
            }
        }
    }
}
