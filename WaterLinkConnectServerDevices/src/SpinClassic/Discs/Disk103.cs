/*
 * Runs one disc's test series through runTestSeries, acting only at ticks 0, 9, 15 and 30. Tick 15
 * scans and reports chlorine, then ALK and pH. Tick 30 scans again and reports HCO hardness,
 * pool-only SALT, FE, CU and, except for seawater, CYA. CurrentSample picks constants: samples 0
 * and 1 get FCL, TCL and a derived combined value, while sample 2 gets FCL alone with its own
 * constants.
 */
using System.Collections.Generic;
using AllaTec.UniversalTestFactorCodes;

namespace WaterLinkConnectServer.Devices.SpinClassic.Discs
{
    class Disk103:SpinDisk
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

                // Chlorine is computed before ALK here, and the results come out as chlorine, ALK,
                // pH; other sample values add no chlorine.
                switch (CurrentSample)
                {
                    case 0: //Freshwater
                        // The FCL constants for fresh and pool water have three terms on this
                        // disc; the seawater set has four.
                        DeviceAPI.TestResult FreshwaterFreeCl = runFCLTest(2, 11, new double[] { -0.031197, 4.1519, 1.5095 }, false);
                        // TCL receives the free value just computed, so FCL must run first.
                        DeviceAPI.TestResult FreshwaterTotalCl = runTCLTest(7, 11, new double[] { -0.19690, 5.0017, -0.6324, 0.3939 }, FreshwaterFreeCl.Value);
                        results.Add(FreshwaterFreeCl);
                        results.Add(FreshwaterTotalCl);

                        // Derived as total minus free, e.g. 0.90 total and 0.70 free give 0.20.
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
                        DeviceAPI.TestResult PoolFreeCl = runFCLTest(2, 11, new double[] { -0.031197, 4.1519, 1.5095 }, false);
                        DeviceAPI.TestResult PoolTotalCl = runTCLTest(7, 11, new double[] { -0.19690, 5.0017, -0.6324, 0.3939 }, PoolFreeCl.Value);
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
                        results.Add(runFCLTest(2, 11, new double[] { 0.0875410, 14.27877, -2.298940, 1.182999 }, true)); //stumper constants for seawater
                        break;
                }

                DeviceAPI.TestResult FreeCl = new DeviceAPI.TestResult();
                DeviceAPI.TestResult TotalCl = new DeviceAPI.TestResult();
                Dictionary<int, double[]> phConstants = new Dictionary<int, double[]>(4);

                phConstants.Add(40, new double[] { 6.22949, 4.83038, -4.00490, 1.34407 }); //ph Poly Constants for 40 mg/L carb hard
                phConstants.Add(80, new double[] { 6.28081, 2.92390, -1.15137, 0.19121 }); //ph Poly Constants for 80
                phConstants.Add(120, new double[] { 6.23477, 3.23593, -1.78586, 0.46703 }); //ph Poly Constants for 120
                phConstants.Add(200, new double[] { 6.29424, 2.80984, -1.49190, 0.41843 }); //ph Poly Constants for 200

                // ALK reads well 3, and its Value becomes the input for the pH test that follows.
                DeviceAPI.TestResult tempAlk = runALKTest(3, 11, new double[] { -25.57, 506.3, -728.7, 452 }, 0);

                results.Add(tempAlk);
                results.Add(runpHavgTest(1, 11, phConstants, tempAlk.Value));

            }
            else if (30 == tick)
            {
                // The tick-30 scan replaces the tick-15 counts for everything below.
                RawCounts = Meter.run_scan();

                // Fresh water and seawater share HCO constants. Pool water has its own set and
                // adds SALT from well 4, with a two-term constant set.
                switch (CurrentSample)
                {
                    case 0: //Freshwater
                        results.Add(runHARDCOTest(6, 11, new double[] { -10.243, 354.03, -307.03, 202.8 })); //HCO
                        break;
                    case 1: //Poolwater
                        results.Add(runHARDCOTest(6, 11, new double[] { -6.9602, 358.95, -203.6, 159.05 }));
                        results.Add(runSALTTest(4, 11, new double[] { -1016.3, 2054.0 })); //4th calb (24May2019) SOI SALT Conductivity < 5000 PPK
                        break;
                    case 2: //Seawater
                        results.Add(runHARDCOTest(6, 11, new double[] { -10.243, 354.03, -307.03, 202.8 })); //HCO
                        break;
                }

                // FE reads well 8 and CU well 5 for every sample.
                results.Add(runFETest(8, 11, new double[] { -0.02386, 2.481, 0.19 }));
                results.Add(runCUTest(5, 11, new double[] { 0.0, 8.633, -0.4238 }));
   
                // CYA reads well 10 and is the last result for non-seawater samples.
                if (CurrentSample != 2) //not seawater
                    results.Add(runCYATest(10, 11, new double[] { 1.5111, 78.656, -16.793, 27.12 }));
            }
        }
    }
}
