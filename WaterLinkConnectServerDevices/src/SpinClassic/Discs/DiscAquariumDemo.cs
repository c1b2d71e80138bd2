/*
 * Runs a timed series of water tests on a spinning disc. runTestSeries is called with a tick count
 * and acts only at ticks 0, 9, 15, 30 and 60: it sets spin speeds, and at the last three it takes
 * a fresh scan into RawCounts and computes results from it. Each run...Test method compares a
 * sample well with a blank well on one channel, turns the result into a value with abs, polly and
 * the given constants, then clamps or flags it. The ph and alk fields carry the tick-15 results
 * into tick 30, so tick 15 must run first in each series.
 */
using System;
using System.Collections.Generic;
using WaterLinkConnectServer.Devices.SpinClassic;

namespace WaterLinkConnectServer.Devices.SpinClassic.Discs
{
    class DiscAquariumDemo:SpinDisk
    {
        /// <summary>
        /// Set at tick 15 and read at tick 30, where its Value decides whether pH is reported as
        /// stored or measured again from the second scan.
        /// </summary>
        private DeviceAPI.TestResult ph;
        /// <summary>
        /// Set at tick 15, reported then, and reused at tick 30 as the alkalinity input if pH is
        /// recomputed.
        /// </summary>
        private DeviceAPI.TestResult alk;
    
        public DiscAquariumDemo():base()
        {
            // Replaces the inherited length; the last step of runTestSeries acts at tick 60.
            length = 61;
        }

        public override DeviceAPI.TestResult runPHOSTest(int sampleWell, int blankWell, double[] constants)
        {
            // Every path below overwrites both Value and State, so callers never receive the -1
            // and "#" defaults from this method.
            DeviceAPI.TestResult result = new DeviceAPI.TestResult
            {
                Name = "Phosphate",
                Decimals = 1,
                Units = "ppm",
                Value = -1,
                State = "#"
            };

            // Sample against blank on channel 635 of the current scan, so RawCounts must already
            // hold a scan.
            double absorbance = abs(RawCounts[635][sampleWell], RawCounts[635][blankWell]);

            // polly's output is scaled down by 1000, e.g. 900 becomes 0.9 ppm.
            result.Value = Convert.ToDecimal(polly(constants, absorbance))/(decimal)1000.0;

            // Negative readings are reported as 0 with "="; readings above 1.8 keep their value
            // but are flagged "+", so 2.5 stays 2.5 with "+", while 1.8 itself is "=".
            if (0 > result.Value)
            {
                result.Value = 0;
                result.State = "=";
            }
            else if ((decimal)1.8 < result.Value)
            {
                result.State = "+";
            }
            else
                result.State = "=";

            return result;
        }

        public DeviceAPI.TestResult runALKTest(int sampleWell, int blankWell, double[] constants)
        {
            DeviceAPI.TestResult result = new DeviceAPI.TestResult
            {
                Name = "Carbonate Hardness",
                Decimals = 0,
                Units = "ppm",
                Value = -1,
                State = "#",
            };

            double absorbance = abs(RawCounts[635][sampleWell], RawCounts[635][blankWell]);

            // y is the unadjusted reading; the step table below is applied to it before clamping.
            var y = polly(constants, absorbance);

            // Readings from 20 up to but not including 45 are raised by a step that grows as y
            // falls: [40,45) +2, [35,40) +4, [30,35) +6, [25,30) +8, [20,25) +10. For y = 32 the
            // result is 38, while 45 and 19 pass through unchanged. The steps make the mapping
            // jump at each edge, e.g. 39.9 gives 43.9 but 40 gives 42.
            result.Value = 45 > y && 40 <= y ? Convert.ToDecimal(y + 2) :
                           40 > y && 35 <= y ? Convert.ToDecimal(y + 4) :
                           35 > y && 30 <= y ? Convert.ToDecimal(y + 6) :
                           30 > y && 25 <= y ? Convert.ToDecimal(y + 8) :
                           25 > y && 20 <= y ? Convert.ToDecimal(y + 10) :
                                               Convert.ToDecimal(y);

            // Negative values become 0 with "="; values above 250 are kept and flagged "+".
            if (0 > result.Value)
            {
                result.Value = 0;
                result.State = "=";
            }
            else if (250 < result.Value)
            {
                result.State = "+";
            }
            else
                result.State = "=";

            return result;
        }

        /// <summary>
        /// Produces pH from three estimates. pr comes from one well's absorbance, with its curves
        /// picked by alk. lr and hr come from the ratio of channel-568 to channel-428 absorbance in
        /// two other wells.
        /// </summary>
        public DeviceAPI.TestResult runpHTest(int prSample, int blankWell, Dictionary<int, double[]> prConstants, int lrSample, double[] lrConstants, 
                                              int hrSample, double[] hrConstants, decimal alk)
        {
            DeviceAPI.TestResult result = new DeviceAPI.TestResult
            {
                Name = "pH",
                Decimals = 1,
                Units = "",
                Value = -1,
                State = "#",
            };

            // One absorbance, the pr well against the blank on channel 568, is shared by every pr
            // branch below.
            double absorbance = abs(RawCounts[568][prSample], RawCounts[568][blankWell]);
            // alk picks the curves. Up to 55 averages the 40 and 120 curves, above 55 to 100 the
            // 80 and 120 curves, above 100 to 160 the 120 curve alone, and above 160 the 200 and
            // 120 curves. For alk = 70, pr = (polly(prConstants[80], a) + polly(prConstants[120],
            // a)) / 2. Every key a branch reads must exist, or the dictionary throws
            // KeyNotFoundException; key 120 is read in all branches.
            double pr = alk <= 55 ? (polly(prConstants[40], absorbance) + polly(prConstants[120], absorbance)) / 2.0 :
                        alk > 55 && alk <= 100 ? (polly(prConstants[80], absorbance) + polly(prConstants[120], absorbance)) / 2.0 :
                        alk > 100 && alk <= 160 ? polly(prConstants[120], absorbance) :
                                                                    (polly(prConstants[200], absorbance) + polly(prConstants[120], absorbance)) / 2.0;

             // lr passes the natural log of the absorbance ratio to polly; a zero or negative
             // ratio makes the log NaN or negative infinity.
             double lr = polly(lrConstants, Math.Log(abs(RawCounts[568][lrSample], RawCounts[568][blankWell]) / abs(RawCounts[428][lrSample], RawCounts[428][blankWell])));

             // hr uses the same kind of ratio from its own well, without the log.
             double hr = polly(hrConstants, abs(RawCounts[568][hrSample], RawCounts[568][blankWell]) / abs(RawCounts[428][hrSample], RawCounts[428][blankWell]));

             // A pr from 6.75 to 8.0 inclusive is reported as it is; above 8.0 hr replaces it, and
             // below 6.75 lr does, so pr = 8.2 yields hr. lr and hr are both computed first either
             // way. Convert.ToDecimal throws OverflowException if the chosen estimate is NaN or
             // infinite.
             result.Value = 6.75 <= pr ? (8.0 >= pr ? Convert.ToDecimal(pr) : Convert.ToDecimal(hr)) :
                                         Convert.ToDecimal(lr);
            // pH is the one result here that is never clamped or flagged "+": its State is always
            // "=".
            result.State = "=";

            return result;
        }

        public DeviceAPI.TestResult runNITRATETest(int sampleWell, int nitWell, int blankWell, double[] constants)
        {
            DeviceAPI.TestResult result = new DeviceAPI.TestResult
            {
                Name = "Nitrate",
                Decimals = 0,
                Units = "ppm",
                Value = -1,
                State = "#"
            };

            // 0.8 times the absorbance of well nitWell is subtracted from the sample's before
            // polly. For example, absorbances of 0.5 and 0.25 give 0.5 - 0.2 = 0.3 as polly's
            // input.
            result.Value = Convert.ToDecimal(polly(constants, abs(RawCounts[525][sampleWell], RawCounts[525][blankWell]) - 0.8 * abs(RawCounts[525][nitWell], RawCounts[525][blankWell])));

            // Negative values become 0; values above 40 are kept and flagged "+".
            if (0 > result.Value)
            {
                result.Value = 0;
                result.State = "=";
            }
            else if (40 < result.Value)
            {
                result.State = "+";
            }
            else
                result.State = "=";

            return result;
        }

        public DeviceAPI.TestResult runNITRITETest(int sampleWell, int blankWell, double[] constants)
        {
            DeviceAPI.TestResult result = new DeviceAPI.TestResult
            {
                Name = "Nitrite",
                Decimals = 2,
                Units = "ppm",
                Value = -1,
                State = "#"
            };

            // Nitrite uses channel 525 with plain sample-against-blank absorbance; no other well
            // is subtracted.
            result.Value = Convert.ToDecimal(polly(constants, abs(RawCounts[525][sampleWell], RawCounts[525][blankWell])));

            // Negative values become 0; values above 5 are kept and flagged "+".
            if (0 > result.Value)
            {
                result.Value = 0;
                result.State = "=";
            }
            else if (5 < result.Value)
            {
                result.State = "+";
            }
            else
                result.State = "=";

            return result;
        }

        public DeviceAPI.TestResult runAMMONIATest(int sampleWell, int blankWell, double[] constants)
        {
            DeviceAPI.TestResult result = new DeviceAPI.TestResult
            {
                Name = "Ammonia",
                Decimals = 2,
                Units = "ppm",
                Value = -1,
                State = "#"
            };

            // Channel 568, with the same sample-against-blank scheme as nitrite.
            result.Value = Convert.ToDecimal(polly(constants, abs(RawCounts[568][sampleWell], RawCounts[568][blankWell])));

            // Negative values become 0; values above 3 are kept and flagged "+".
            if (0 > result.Value)
            {
                result.Value = 0;
                result.State = "=";
            }
            else if (3 < result.Value)
            {
                result.State = "+";
            }
            else
                result.State = "=";

            return result;
        }

        public DeviceAPI.TestResult runHARDTest(int sampleWell, int blankWell, double[] constants)
        {
            DeviceAPI.TestResult result = new DeviceAPI.TestResult
            {
                Name = "General Hardness",
                Decimals = 0,
                Units = "ppm",
                Value = -1,
                State = "#"
            };

            // Channel 568 again; the same absorbance scheme as ammonia, with different constants.
            result.Value = Convert.ToDecimal(polly(constants, abs(RawCounts[568][sampleWell], RawCounts[568][blankWell])));

            // Negative values become 0; values above 450 are kept and flagged "+".
            if (0 > result.Value)
            {
                result.Value = 0;
                result.State = "=";
            }
            else if (450 < result.Value)
            {
                result.State = "+";
            }
            else
                result.State = "=";

            return result;
        }

        public override void runTestSeries(int tick, List<DeviceAPI.TestResult> results)
        {
            // Rebuilt on every tick, though only ticks 15 and 30 read it; its keys are the alk
            // levels runpHTest branches on.
            Dictionary<int, double[]> phConstants = new Dictionary<int, double[]>(4);

            phConstants.Add(40, new double[] { 6.22949, 4.83038, -4.00490, 1.34407 }); //ph Poly Constants for 40 mg/L carb hard
            phConstants.Add(80, new double[] { 6.28081, 2.92390, -1.15137, 0.19121 }); //ph Poly Constants for 80
            phConstants.Add(120, new double[] { 6.23477, 3.23593, -1.78586, 0.46703 }); //ph Poly Constants for 120
            phConstants.Add(200, new double[] { 6.29424, 2.80984, -1.49190, 0.41843 }); //ph Poly Constants for 200

            // Ticks other than 0, 9, 15, 30 and 60 do nothing.
            if (0 == tick)
                Meter.set_spin_speed(5000); //Run two spins to get splatter off window
            else if (9 == tick)
                Meter.set_spin_speed(300); //Take reading>>too fast no likey
            else if (15 == tick)
            {
                // Each scan replaces RawCounts, so every result in a block is computed from that
                // block's scan.
                RawCounts = Meter.run_scan();
                // alk has to be computed before pH because its Value selects the pH curves.
                alk = runALKTest(7, 11, new double[] { -25.57, 506.3, -728.7, 452 });
                ph = runpHTest(1, 11, phConstants,
                               2, new double[] { 5.74700059190, 0.4362102911, 0.0103517431, 7.8601530046 * Math.Pow(10, -4) },
                               3, new double[] { 7.4149, 0.8617, -0.1537, 0.0098 }, alk.Value);
                // Only alk is reported at this tick; ph waits in its field until tick 30.
                results.Add(alk);
            }
            else if (30 == tick)
            {
                RawCounts = Meter.run_scan();
                results.Add(runHARDTest(6, 11, new double[] { -4.7047, 536.25, -612.5, 535.53 }));
                results.Add(runPHOSTest(5, 11, new double[] { -321.1, 6345.6 }));
                // A stored pH above 8.0 is measured again from the tick-30 scan using the tick-15
                // alkalinity; otherwise the tick-15 pH is reported. Either way pH is added after
                // hardness and phosphate. ph must have been set at tick 15 first.
                if ((decimal)8.0 < ph.Value)
                {
                    results.Add(runpHTest(1, 11, phConstants,
                               2, new double[] { 5.74700059190, 0.4362102911, 0.0103517431, 7.8601530046 * Math.Pow(10, -4) },
                               3, new double[] { 7.4149, 0.8617, -0.1537, 0.0098 }, alk.Value));
                }
                else
                    results.Add(ph);

            }
            else if (60 == tick)
            {
                RawCounts = Meter.run_scan();
                // Full result order is carbonate hardness; then general hardness, phosphate and
                // pH; then ammonia, nitrite and nitrate.
                results.Add(runAMMONIATest(9, 11, new double[] { 6.0509, -17.977, 21.08, -9.0977 }));
                results.Add(runNITRITETest(10, 11, new double[] { 0, 3.9192, -0.35035 }));
                results.Add(runNITRATETest(8, 10, 11, new double[] { 0, 77.483 })); //nitWell=10, blank=11
                // Stops the spin after the final scan; no later tick acts.
                Meter.set_spin_speed(0);
            }
        }
    }
}
