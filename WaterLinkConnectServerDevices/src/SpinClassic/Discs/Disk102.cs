/*
 * Drives one disc's test series through runTestSeries, which acts only at ticks 0, 9, 15 and 30.
 * At tick 15 it scans and reports chlorine, ALK and pH. At tick 30 it scans again and reports HCO
 * hardness, FE, CU and, except for seawater, CYA, then stops the spin. CurrentSample chooses
 * constants and tests: samples 0 and 1 get FCL, TCL and a derived combined value, sample 2 gets
 * FCL alone, and pool water also gets a SALT result.
 */
using System.Collections.Generic;
using AllaTec.UniversalTestFactorCodes;

namespace WaterLinkConnectServer.Devices.SpinClassic.Discs
{
    public class Disk102 : SpinDisk
    {
        public Disk102() : base()
        {
        }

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

                DeviceAPI.TestResult FreeCl = new DeviceAPI.TestResult();
                DeviceAPI.TestResult TotalCl = new DeviceAPI.TestResult();

                Dictionary<int, double[]> phConstants = new Dictionary<int, double[]>(4);

                phConstants.Add(40, new double[] { 6.22949, 4.83038, -4.00490, 1.34407 }); //ph Poly Constants for 40 mg/L carb hard
                phConstants.Add(80, new double[] { 6.28081, 2.92390, -1.15137, 0.19121 }); //ph Poly Constants for 80
                phConstants.Add(120, new double[] { 6.23477, 3.23593, -1.78586, 0.46703 }); //ph Poly Constants for 120
                phConstants.Add(200, new double[] { 6.29424, 2.80984, -1.49190, 0.41843 }); //ph Poly Constants for 200

                // On this disc ALK reads well 3 and TCL reads well 7. It is computed here but
                // added after the chlorine results.
                DeviceAPI.TestResult tempAlk = runALKTest(3, 11, new double[] { -25.57, 506.3, -728.7, 452 }, 0);

                // A CurrentSample other than 0, 1 or 2 adds no chlorine results.
                switch (CurrentSample)
                {
                    case 0: //Freshwater
                        DeviceAPI.TestResult FreshwaterFreeCl = runFCLTest(2, 11, new double[] { -0.020295, 4.0550, 0.36527, 0.34468 }, false);
                        // TCL receives the free value just computed, so FCL must run first.
                        DeviceAPI.TestResult FreshwaterTotalCl = runTCLTest(7, 11, new double[] { -0.14978, 4.2288, -0.1445, 0.31963 }, FreshwaterFreeCl.Value);
                        results.Add(FreshwaterFreeCl);
                        results.Add(FreshwaterTotalCl);

                        // Derived as total minus free, e.g. 2.00 total and 1.40 free give 0.60.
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
                        DeviceAPI.TestResult PoolTotalCl = runTCLTest(7, 11, new double[] { -0.14978, 4.2288, -0.1445, 0.31963 }, PoolFreeCl.Value);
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
                        DeviceAPI.TestResult SeawaterFreeCl = runFCLTest(2, 11, new double[] { 0.037128, 14.159, -1.0963, 0.55932 }, true);
                        results.Add(SeawaterFreeCl);
                        break;
                }


                results.Add(tempAlk);
                // pH takes the ALK Value just computed as an input, and is always the last result
                // of this tick.
                results.Add(runpHavgTest(1, 11, phConstants, tempAlk.Value));

            }
            else if (30 == tick)
            {
                // The tick-30 scan replaces the tick-15 counts for everything below.
                RawCounts = Meter.run_scan();
                Dictionary<int, double[]> hardnessCOConstants = new Dictionary<int, double[]>(1);
                // Fresh water and seawater use identical HCO constants. Only pool water differs,
                // and it also gets a SALT result from well 4, added after its HCO result. Other
                // sample values add neither.
                switch (CurrentSample)
                {
                    case 0: //Freshwater
                        results.Add(runHARDCOTest(6, 11, new double[] { -10.243, 354.03, -307.03, 202.8 })); //HCO
                        break;
                    case 1: //Poolwater
                        results.Add(runHARDCOTest(6, 11, new double[] { -6.9602, 358.95, -203.6, 159.05 }));
                        results.Add(runSALTTest(4, 11, new double[] { -323.78, 4592.5, -3909.9, 19824 })); //SOI SALT < 5 PPK
                        break;
                    case 2: //Seawater
                        results.Add(runHARDCOTest(6, 11, new double[] { -10.243, 354.03, -307.03, 202.8 })); //HCO
                        break;
                }

                // FE reads well 8, CU well 5 and CYA well 10.
                results.Add(runFETest(8, 11, new double[] { -0.02386, 2.481, 0.19 }));
                results.Add(runCUTest(5, 11, new double[] { 0.0, 8.633, -0.4238 }));

                if (CurrentSample != 2) //not seawater
                    results.Add(runCYATest(10, 11, new double[] { 1.5111, 78.656, -16.793, 27.12 }));

                // Stops the spin once the tick-30 results are added.
                Meter.set_spin_speed(0);
            }
        }
    }
}
