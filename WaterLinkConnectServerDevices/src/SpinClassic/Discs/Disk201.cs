/*
 * Drives one disc's test series through runTestSeries, which acts only at ticks 0, 9, 15 and 30.
 * Tick 15 scans and reports chlorine, ALK and pH. Tick 30 scans again and reports hardness from
 * two wells, FE, CU, CYA for non-seawater samples and PHOS, then stops the spin. CurrentSample
 * picks the constants: samples 0 and 1 get FCL, TCL and a derived combined value, sample 2 gets
 * FCL alone, and every test passes well 11 as its second argument.
 */
using System.Collections.Generic;
using AllaTec.UniversalTestFactorCodes;

namespace WaterLinkConnectServer.Devices.SpinClassic.Discs
{
    public class Disk201 : SpinDisk
    {

        public Disk201() : base()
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

                // ALK reads well 7 and is computed first, but is added after the chlorine results,
                // so the order is chlorine, ALK, pH.
                DeviceAPI.TestResult tempAlk = runALKTest(7, 11, new double[] { -25.57, 506.3, -728.7, 452 }, 0);

                // A CurrentSample other than 0, 1 or 2 adds no chlorine results.
                switch (CurrentSample)
                {
                    case 0: //Freshwater
                        DeviceAPI.TestResult FreshwaterFreeCl = runFCLTest(2, 11, new double[] { -0.020295, 4.0550, 0.36527, 0.34468 }, false);
                        // TCL reads well 6 and receives the free value just computed, so FCL must
                        // run first.
                        DeviceAPI.TestResult FreshwaterTotalCl = runTCLTest(6, 11, new double[] { -0.14978, 4.2288, -0.1445, 0.31963 }, FreshwaterFreeCl.Value);
                        results.Add(FreshwaterFreeCl);
                        results.Add(FreshwaterTotalCl);

                        // Derived as total minus free, e.g. 3.00 total and 2.50 free give 0.50.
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
                        DeviceAPI.TestResult PoolTotalCl = runTCLTest(6, 11, new double[] { -0.14978, 4.2288, -0.1445, 0.31963 }, PoolFreeCl.Value);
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
                // pH takes the ALK Value just computed as an input.
                results.Add(runpHavgTest(1, 11, phConstants, tempAlk.Value));
            }
            else if (30 == tick)
            {
                // The tick-30 scan replaces the tick-15 counts for everything below.
                RawCounts = Meter.run_scan();

                // Holds one entry under key 0; fresh water and seawater share both sets, and any
                // other sample value leaves both empty when passed to runHARDTest.
                Dictionary<int, double[]> hardnessCOConstants = new Dictionary<int, double[]>(1);
                double[] soiHardnessConstants = new double[] { };
                switch (CurrentSample)
                {
                    case 0: //Freshwater
                        hardnessCOConstants.Add(0, new double[] { -4.7047, 536.25, -612.5, 535.53 });
                        soiHardnessConstants = new double[] { 0.0, 1645.0, -1850.2, 1260.1 }; //SOIHARD
                        break;
                    case 1: //Poolwater
                        hardnessCOConstants.Add(0, new double[] { -24.968, 780.88, -764.7, 674.58 });
                        soiHardnessConstants = new double[] { 0.0, 1450.7, -1087.9, 862.6 }; //SOIHARD
                        break;
                    case 2: //Seawater
                        hardnessCOConstants.Add(0, new double[] { -4.7047, 536.25, -612.5, 535.53 });
                        soiHardnessConstants = new double[] { 0.0, 1645.0, -1850.2, 1260.1 }; //SOIHARD
                        break;
                }
                // Well 4 is passed with the dictionary constants and well 5 with the second
                // constant set.
                results.Add(runHARDTest(4, 11, hardnessCOConstants, 5, soiHardnessConstants, 0));
                // FE reads well 8 and CU well 3.
                results.Add(runFETest(8, 11, new double[] { -0.02386, 2.481, 0.19 }));
                results.Add(runCUTest(3, 11, new double[] { 0.0, 8.633, -0.4238 }));

                if (CurrentSample != 2) //not seawater
                    results.Add(runCYATest(10, 11, new double[] { 1.5111, 78.656, -16.793, 27.12 }));

                // PHOS is added last, so non-seawater results end with CYA then PHOS, while
                // seawater ends with CU then PHOS.
                results.Add(runPHOSTest(9, 11, new double[] { -321.1, 6345.6 })); //Phosphate poly constants updated for messed up well 9 - /21Feb18/

                // Stops the spin once every tick-30 result is added.
                Meter.set_spin_speed(0);
            }
        }
    }
}
