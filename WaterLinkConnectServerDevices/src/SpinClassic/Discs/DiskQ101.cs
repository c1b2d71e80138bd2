/*
 * Turns scans of a spinning disc into a list of water test results, one tick at a time through
 * runTestSeries. On set ticks that method changes spin speed. On ticks 15, 30 and 60 it takes a
 * fresh RawCounts scan and runs the test methods, each of which reads its wells, maps them through
 * polly with its constants and returns a TestResult. The alk and ph fields carry tick-15 results
 * forward, so tick 30 depends on tick 15 having run. Well 11 is the blank for every test.
 */
using System;
using System.Collections.Generic;
using WaterLinkConnectServer.DeviceAPI;

namespace WaterLinkConnectServer.Devices.SpinClassic.Discs
{
    class DiskQ101 : SpinDisk
    {
        public DiskQ101()
        {
            // length is set to 61, and the last step in runTestSeries happens at tick 60.
            length = 61;
        }

        /// <summary>
        /// Set at tick 15 and read at tick 30, where alk.Value picks the pH curves and ph is either
        /// reported or replaced.
        /// </summary>
        TestResult ph, alk;
        public override TestResult runPHOSTest(int sampleWell, int blankWell, double[] constants)
        {

            TestResult r = new TestResult { Name = "Phosphate", Decimals = 1, Units = "ppm", Value = -1, State = "#" };

            double raw = abs(RawCounts[635][sampleWell], RawCounts[635][blankWell]);

            // The polly result is divided by 1000, so a curve value of 900 reports 0.9 ppm.
            r.Value = Convert.ToDecimal(polly(constants, raw)) / 1000;

            // Every test flags the same way: negatives become 0 with "=", values above the limit
            // (1.8 here) get "+", and the rest get "=".
            if (0 > r.Value)
            {
                r.Value = 0;
                r.State = "=";
            }
            else if (1.8M < r.Value)
                r.State = "+";
            else r.State = "=";

            return r;
        }

        public TestResult runALKTest(int sampleWell, int blankWell, double[] constants)
        {

            TestResult r = new TestResult { Name = "Carbonate Hardness", Decimals = 0, Units = "ppm", Value = -1, State = "#" };

            double raw = polly(constants, abs(RawCounts[635][sampleWell], RawCounts[635][blankWell]));

            // Adds an offset that grows as raw falls through 5-wide bands, each including its
            // lower bound: 40 to under 45 gets +2, down to 20 to under 25 gets +10. Values of 45
            // and up, values below 20 and NaN pass unchanged. For example, raw 32 becomes 38.
            r.Value =
                !(45 <= raw) && !(40 > raw) ? Convert.ToDecimal(raw + 2) :
                !(40 <= raw) && !(35 > raw) ? Convert.ToDecimal(raw + 4) :
                !(35 <= raw) && !(30 > raw) ? Convert.ToDecimal(raw + 6) :
                !(30 <= raw) && !(25 > raw) ? Convert.ToDecimal(raw + 8) :
                !(25 <= raw) && !(20 > raw) ? Convert.ToDecimal(raw + 10) :
                Convert.ToDecimal(raw);

            if (0 > r.Value)
            {
                r.Value = 0;
                r.State = "=";
            }
            else if (250 < r.Value)
                r.State = "+";
            else r.State = "=";

            return r;

        }

        public TestResult runpHTest(int prSample, int blankWell, Dictionary<int, double[]> prConstants, int lrSample, double[] lrConstants, int hrSample, double[] hrConstants, decimal alk)
        {
            TestResult result = new TestResult { Name = "pH", Decimals = 1, Units = "", Value = -1, State = "#" };

            double prRaw = abs(RawCounts[568][prSample], RawCounts[568][blankWell]);

            double prX = prRaw;

            // Picks or averages the curves keyed 40, 80, 120 and 200 by alk. For example, alk 50
            // averages 40 and 120, alk 150 uses 120 alone, and alk above 160 averages 120 and 200.
            // A missing key throws KeyNotFoundException.
            double prResult =
                55 >= alk ? (polly(prConstants[40], prX) + polly(prConstants[120], prX)) / 2
                : (55 < alk) && (100 >= alk) ? (polly(prConstants[80], prX) + polly(prConstants[120], prX)) / 2
                : (100 < alk) && (160 >= alk) ? polly(prConstants[120], prX)
                : (polly(prConstants[120], prX) + polly(prConstants[200], prX)) / 2;

            // Ratio of the readings under keys 568 and 428. Its natural log feeds polly here,
            // while the hr ratio below is used directly.
            double lrRaw = abs(RawCounts[568][lrSample], RawCounts[568][blankWell]) / abs(RawCounts[428][lrSample], RawCounts[428][blankWell]);

            double lrLogX = Math.Log(lrRaw);

            double lrResult = polly(lrConstants, lrLogX);

            double hrRaw = abs(RawCounts[568][hrSample], RawCounts[568][blankWell]) / abs(RawCounts[428][hrSample], RawCounts[428][blankWell]);

            double hrX = hrRaw;

            double hrResult = polly(hrConstants, hrX);

            // prResult is kept within 6.75 to 8.0 inclusive. Above 8 the hr result is used, and
            // below 6.75 or NaN the lr result. A non-finite chosen value makes Convert.ToDecimal
            // throw OverflowException. There is no clamping here.
            result.Value = 6.75 <= prResult && 8.0 >= prResult ? Convert.ToDecimal(prResult) : 8 < prResult ? Convert.ToDecimal(hrResult) : Convert.ToDecimal(lrResult);
            result.State = "=";
            return result;
        }

        public TestResult runNITRATETest(int sampleWell, int nitWell, int blankWell, double[] constants)
        {

            TestResult r = new TestResult { Name = "Nitrate", Decimals = 0, Units = "ppm", Value = -1, State = "#" };

            // The nitWell reading, scaled by 0.75, is subtracted from the sample reading.
            // runTestSeries passes well 10, the nitrite sample well.
            r.Value = Convert.ToDecimal(polly(constants, abs(RawCounts[525][sampleWell], RawCounts[525][blankWell]) - 0.75 * abs(RawCounts[525][nitWell], RawCounts[525][blankWell])));

            if (0 > r.Value)
            {
                r.Value = 0;
                r.State = "=";
            }
            else if (40 < r.Value)
                r.State = "+";
            else r.State = "=";

            return r;

        }

        public TestResult runNITRITETest(int sampleWell, int blankWell, double[] constants)
        {

            TestResult r = new TestResult { Name = "Nitrite", Decimals = 2, Units = "ppm", Value = -1, State = "#" };

            r.Value = Convert.ToDecimal(polly(constants, abs(RawCounts[525][sampleWell], RawCounts[525][blankWell])));

            if (0 > r.Value)
            {
                r.Value = 0;
                r.State = "=";
            }
            else if (5 < r.Value)
                r.State = "+";
            else r.State = "=";

            return r;

        }

        public TestResult runAMMONIATest(int sampleWell, int blankWell, double[] constants)
        {

            TestResult r = new TestResult { Name = "Ammonia", Decimals = 2, Units = "ppm", Value = -1, State = "#" };

            // Ammonia and hardness both read key 568 and differ only in wells, constants and upper
            // limit (3 versus 450).
            r.Value = Convert.ToDecimal(polly(constants, abs(RawCounts[568][sampleWell], RawCounts[568][blankWell])));

            if (0 > r.Value)
            {
                r.Value = 0;
                r.State = "=";
            }
            else if (3 < r.Value)
                r.State = "+";
            else r.State = "=";

            return r;

        }

        public TestResult runHARDTest(int sampleWell, int blankWell, double[] constants)
        {

            TestResult r = new TestResult { Name = "General Hardness", Decimals = 0, Units = "ppm", Value = -1, State = "#" };

            r.Value = Convert.ToDecimal(polly(constants, abs(RawCounts[568][sampleWell], RawCounts[568][blankWell])));

            if (0 > r.Value)
            {
                r.Value = 0;
                r.State = "=";
            }
            else if (450 < r.Value)
                r.State = "+";
            else r.State = "=";

            return r;

        }

        /// <summary>
        /// Called once per tick, and ticks without a branch do nothing.
        /// </summary>
        public override void runTestSeries(int tick, List<TestResult> results)
        {
            // Rebuilt on every call, and its keys match the alk bands in runpHTest.
            Dictionary<int, double[]> constants = new Dictionary<int, double[]>(4);
            constants.Add(40, new double[] { 6.22949, 4.83038, -4.00490, 1.34407 });
            constants.Add(80, new double[] { 6.28081, 2.92390, -1.15137, 0.19121 });
            constants.Add(120, new double[] { 6.23477, 3.23593, -1.78586, 0.46703 });
            constants.Add(200, new double[] { 6.29424, 2.80984, -1.49190, 0.41843 });
            if (0 == tick)
            {
                Meter.set_spin_speed(5000);
            }
            else if (9 == tick)
            {
                Meter.set_spin_speed(300);
            }
            else if (15 == tick)
            {
                RawCounts = Meter.run_scan();
                // alk is computed first because its Value selects the pH curves. Only alk is
                // reported now, while ph waits for tick 30.
                alk = runALKTest(7, 11, new double[] { -25.570, 506.300, -728.700, 452.000 });
                ph = runpHTest(1, 11, constants, 2, new double[] { 5.7470005919, 0.4362102911, 0.0103517431, 7.8601530046 * Math.Pow(10, -4) }, 3, new double[] { 7.4149, 0.8617, -0.1537, 0.0098 }, alk.Value);
                results.Add(alk);
            }
            else if (30 == tick)
            {
                RawCounts = Meter.run_scan();
                results.Add(runHARDTest(6, 11, new double[] { -4.7047, 536.25, -612.5, 535.53 }));
                results.Add(runPHOSTest(5, 11, new double[] { -321.10, 6345.6 }));
                // A tick-15 pH above 8.0 is recomputed from this tick's scan using the stored alk.
                // If tick 15 never ran, ph is null and this throws NullReferenceException.
                if (8.0M < ph.Value)
                {
                    results.Add(runpHTest(1, 11, constants, 2, new double[] { 5.7470005919, 0.4362102911, 0.0103517431, 7.8601530046 * Math.Pow(10, -4) }, 3, new double[] { 7.4149, 0.8617, -0.1537, 0.0098 }, alk.Value));
                }
                else results.Add(ph);
            }
            else if (60 == tick)
            {
                RawCounts = Meter.run_scan();
                results.Add(runAMMONIATest(9, 11, new double[] { 3.882, -12.264, 14.769, -6.459 }));
                results.Add(runNITRITETest(10, 11, new double[] { 0, 4.1062, -0.4335 }));
                results.Add(runNITRATETest(8, 10, 11, new double[] { -0.7376, 91.054 }));
                Meter.set_spin_speed(0);
            }
        }
    }
}
