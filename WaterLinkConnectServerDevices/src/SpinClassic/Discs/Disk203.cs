/*
 * Drives one disk through a tick-based run: spin up at tick 0, slow to 300 at tick 9, then scan
 * and evaluate at ticks 15 and 30. Other tick values do nothing. Each scanning tick stores
 * Meter.run_scan() in RawCounts, then appends results for the chemistry tests chosen by
 * CurrentSample. At tick 15, free chlorine feeds total chlorine, and alkalinity feeds pH. At tick
 * 30, hardness and salt vary by sample, while iron, copper and phosphate are always added.
 */
using AllaTec.UniversalTestFactorCodes;
using System.Collections.Generic;
using WaterLinkConnectServer.DeviceAPI;

namespace WaterLinkConnectServer.Devices.SpinClassic.Discs
{
    /// <summary>
    /// The class has no access modifier, so it is internal and only visible inside its assembly,
    /// unlike the public Disk202.
    /// </summary>
    class Disk203 : SpinDisk
    {
        /// <summary>
        /// The method holds no state of its own between calls. The only things it changes are
        /// RawCounts, the meter speed and the results list passed in.
        /// </summary>
        public override void runTestSeries(int tick, List<TestResult> results)
        {
            if (tick == 0)
            {
                // Tick 0 only sets the speed and produces no results.
                Meter.set_spin_speed(5000);
            }
            else if (9 == tick)
            {
                Meter.set_spin_speed(300);
            }
            else if (15 == tick)
            {
                // The scan is taken before any test call in this branch, so every test at this
                // tick follows the same scan.
                RawCounts = Meter.run_scan();
                // Chlorine is handled before alkalinity and pH here, so the list order is chlorine
                // rows, then alkalinity, then pH. Samples 0 and 1 use a three-term free-chlorine
                // set.
                switch (CurrentSample)
                {
                    case 0:
                        TestResult testFCL = runFCLTest(2, 11, new double[] { -0.031197, 4.1519, 1.5095 }, false, 0);
                        // Total chlorine takes the free-chlorine Value, so the two calls must keep
                        // this order.
                        TestResult testTCL = runTCLTest(7, 11, new double[] { -0.1969, 5.0017, -0.6324, 0.3939 }, testFCL.Value, true, 0);
                        results.Add(testFCL);
                        results.Add(testTCL);
                        // Combined chlorine is TCL.Value minus FCL.Value. For example, 1.90 minus
                        // 1.40 gives 0.50, shown with 2 decimals.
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
                        TestResult testTCL1 = runTCLTest(7, 11, new double[] { -0.1969, 5.0017, -0.6324, 0.3939 }, testFCL1.Value, true, 0);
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
                        // Sample 2 gets only a free-chlorine row, from a four-term set with the
                        // flag set to true.
                        TestResult testFCL2 = runFCLTest(2, 11, new double[] { 0.056475, 15.236, -2.8442, 1.1431 }, true, 0);
                        results.Add(testFCL2);
                        break;
                    // An unrecognised sample adds no chlorine rows but still gets alkalinity and
                    // pH below.
                    default:
                        break;
                }

                // The pH table has the same four keys and coefficients as Disk202. Add throws on a
                // duplicate key.
                Dictionary<int, double[]> cals_pH = new Dictionary<int, double[]>(4);
                cals_pH.Add(40, new double[] { 6.22949, 4.83038, -4.0049, 1.34407 });
                cals_pH.Add(80, new double[] { 6.28081, 2.9239, -1.15137, 0.19121 });
                cals_pH.Add(120, new double[] { 6.23477, 3.23593, -1.78586, 0.46703 });
                cals_pH.Add(200, new double[] { 6.29424, 2.80984, -1.4919, 0.41843 });
                TestResult testALK = runALKTest(3, 11, new double[] { -25.570, 506.3, -728.7, 452 }, 0);
                results.Add(testALK);
                // Alkalinity's Value is an input to the pH test, so alkalinity is computed first.
                results.Add(runpHavgTest(1, 11, cals_pH, testALK.Value, 0));
            }
            else if (30 == tick)
            {
                // A second scan at tick 30 replaces RawCounts before the hardness and trace tests
                // run.
                RawCounts = Meter.run_scan();
                switch (CurrentSample)
                {
                    case 0:
                        results.Add(runHARDCOTest(6, 11, new double[] { -10.243, 354.03, -307.03, 202.8 }));
                        break;
                    case 1:
                        results.Add(runHARDCOTest(6, 11, new double[] { -6.9602, 358.95, -203.6, 159.05 }));
                        // The salt set here has two terms, where Disk202 uses four for the same
                        // sample.
                        results.Add(runSALTTest(4, 11, new double[] { -1016.3, 2054 }));
                        break;
                    case 2:
                        results.Add(runHARDCOTest(6, 11, new double[] { -10.243, 354.03, -307.03, 202.8 }));
                        break;
                    default:
                        break;
                }

                // Iron and copper run for every sample value.
                results.Add(runFETest(8, 11, new double[] { -0.02386, 2.481, 0.19 }));
                results.Add(runCUTest(5, 11, new double[] { 0, 8.633, -0.4238 }));
                // Cyanuric acid is added for every sample except 2.
                if (CurrentSample != 2) results.Add(runCYATest(10, 11, new double[] { 1.5111, 78.656, -16.793, 27.12 }));
                // Phosphate uses a different first coefficient from Disk202; the second is the
                // same.
                results.Add(runPHOSTest(9, 11, new double[] { -471.1, 6345.6 }));
            }
        }
    }
}
