using System;
using System.Collections.Generic;
using System.Linq;
using WaterLinkConnectServer.DeviceAPI;
using AllaTec.UniversalTestFactorCodes;

namespace WaterLinkConnectServer.Devices.SpinClassic
{
    /// <summary>
    /// Per-wedge absorbance pair; nothing in this file reads or writes it, so its fields carry no
    /// rule here.
    /// </summary>
    public struct Wedge
    {
        public double A428A568 { get; set; }

        public double A635 { get; set; }
    }
    /// <summary>
    /// Base for a disk layout. Holds light counts per wavelength and well, and turns them into
    /// results. Subclasses decide which wells hold which test through runTestSeries.
    /// </summary>
    public abstract class SpinDisk
    {
        /// <summary>
        /// Meter and CurrentSample are static, so every SpinDisk instance shares them. Setting them
        /// for one disk changes them for all.
        /// </summary>
        public static SpinClassicDevice Meter { get; set; }
        public static int CurrentSample { get; set; }
        public int length { get; set; }
        public Dictionary<int, Dictionary<int, int>> RawCounts { get; set; }

        public SpinDisk()
        {
            // Counts are keyed first by wavelength in nm, then by well number. Every test method
            // indexes this directly, so a missing wavelength or well throws KeyNotFoundException
            // instead of giving a result.
            RawCounts = new Dictionary<int, Dictionary<int, int>>();

            RawCounts.Add(428, new Dictionary<int, int>());
            // Wells are numbered 1 to 12, not 0 to 11. Every wavelength gets all twelve wells,
            // each starting at a count of zero.
            for (int i = 1; i <= 12; i++)
                RawCounts[428].Add(i, 0);

            RawCounts.Add(525, new Dictionary<int, int>());
            for (int i = 1; i <= 12; i++)
                RawCounts[525].Add(i, 0);

            RawCounts.Add(568, new Dictionary<int, int>());
            for (int i = 1; i <= 12; i++)
                RawCounts[568].Add(i, 0);

            RawCounts.Add(635, new Dictionary<int, int>());
            for (int i = 1; i <= 12; i++)
                RawCounts[635].Add(i, 0);

            // Set here and not read anywhere in this file.
            length = 31;
        }


        /// <summary>
        /// Used to calculate the absorbance per Beer - Lambert law. 
        /// </summary>
        /// <param name="sample">sample raw count</param>
        /// <param name="blank">blank raw count</param>
        /// <returns>absorbance</returns>
        public double abs(int sample, int blank)
        {
            // A count of zero or less is replaced with 0.1 so the ratio never divides by zero or
            // takes the log of zero. For example, sample 0 against blank 1000 gives 0.1/1000 =
            // 1e-4, which is an absorbance of 4.
            double transmittance = (sample > 0 ? Convert.ToDouble(sample) : 0.1) / (blank > 0 ? Convert.ToDouble(blank) : 0.1);

            // Both operands are at least 0.1 at this point, so this guard only matters if that
            // substitution is ever changed.
            if (transmittance <= 0)
                transmittance = .00000000001;

            // Absorbance is -log10(sample/blank). A sample of 500 against a blank of 1000 gives
            // about 0.301. A sample brighter than the blank gives a negative absorbance, and
            // nothing here clamps it.
            return -Math.Log10(transmittance);

        }

        /// <summary>
        /// The function that performs the polynomial calculations on an absorbance reader count. 
        /// </summary>
        /// <param name="constants">array of powers in descending order</param>
        /// <param name="x">the absorbance value of the sample</param>
        /// <returns>result of the polynomial calculation</returns>
        public double polly(double[] constants, double x)
        {
            // An empty constants array gives 0.
            double value = 0;

            // The index is the power of x, so constants run from the constant term upward, not in
            // the descending order the summary claims. For example, {1, 2, 3} at x = 2 gives 1 + 4
            // + 12 = 17.
            for (int i = 0; i < constants.Length; i++)
            {
                value += constants[i] * Math.Pow(x, Convert.ToDouble(i));
            }

            return value;
        }
        #region run tests

        /// <summary>
        /// Test run for Free Chlorine Samples.
        /// </summary>
        /// <param name="sampleWell">the well in the spin that has the sample</param>
        /// <param name="blankWell">the well in the spin that has the blank</param>
        /// <param name="constants">the constants in the polynomial to be processed</param>
        /// <param name="isBromine">a true/false that determines if bromine was the test being run.</param>
        /// <returns>the test results as a Test Result Object</returns>
        public TestResult runFCLTest(int sampleWell, int blankWell, double[] constants, bool isBromine = false, int wedge = 0)
        {
            TestResult results = new TestResult()
            {
                Name = "Free Cl",
                FactorCode = TestFactorCode.FCL,
                Decimals = 2,
                Units = "ppm",
                Value = -1,
                State = "#"
            };

            // The wedge number only changes the display name; it does not pick different wells or
            // constants.
            if (wedge != 0)
            {
                results.Name = string.Format("Free Cl - {0}", wedge);
            }

            // Free and total chlorine are both read at 525 nm.
            double abs = this.abs(this.RawCounts[525][sampleWell], this.RawCounts[525][blankWell]);
            results.Value = Convert.ToDecimal(this.polly(constants, abs));

            // Bromine uses the same 525 nm reading and the same constants path. Only the name and
            // factor code change, and they overwrite any wedge suffix.
            if (isBromine)
            {
                results.Name = "Bromine";
                results.FactorCode = TestFactorCode.BR;
            }


            // A negative result is clamped to 0 and still counts as in range. Above 15 ppm the
            // value is kept as is and flagged "+".
            if (0 > results.Value)
            {
                results.Value = 0;
                results.State = "=";
            }
            else if (15 < results.Value)
            {
                results.State = "+";
            }
            else
            {
                results.State = "=";
            }

            return results;
        }

        /// <summary>
        /// Test run for Total Chlorine Samples.
        /// </summary>
        /// <param name="sampleWell">the well in the spin that has the sample</param>
        /// <param name="blankWell">the well in the spin that has the blank</param>
        /// <param name="constants">the constants in the polynomial to be processed</param>
        /// <param name="fcl">the value of the free chlorine test (if used)</param>
        /// <param name="useFCL">true/false that determines if FCL values are to be used when the TCL value is lower than the FCL value.</param>
        /// <returns>the test results as a Test Result Object</returns>
        public TestResult runTCLTest(int sampleWell, int blankWell, double[] constants, decimal fcl, bool useFCl = true, int wedge = 0)
        {
            TestResult results = new TestResult()
            {
                Name = "Total Cl",
                FactorCode = TestFactorCode.TCL,
                Decimals = 2,
                Units = "ppm",
                Value = -1,
                State = "#"
            };

            if (wedge != 0)
            {
                results.Name = string.Format("Total Cl - {0}", wedge);
            }

            // Nothing stops this reading a different well from the FCL test, so the two can
            // disagree.
            double abs = this.abs(this.RawCounts[525][sampleWell], this.RawCounts[525][blankWell]);
            results.Value = Convert.ToDecimal(this.polly(constants, abs));

            // Total chlorine cannot be reported below free chlorine. This floor applies before the
            // negative clamp, so a negative fcl can still end up as 0.
            if (useFCl && results.Value < fcl)
                results.Value = fcl;

            if (0 > results.Value)
            {
                results.Value = 0;
                results.State = "=";
            }
            else if (15 < results.Value)
            {
                results.State = "+";
            }
            else
            {
                results.State = "=";
            }

            return results;
        }

        /// <summary>
        /// Test run for Phenol Red Samples.
        /// </summary>
        /// <param name="sampleWell">the well in the spin that has the sample</param>
        /// <param name="blankWell">the well in the spin that has the blank</param>
        /// <param name="constants">the constants in the polynomial to be processed</param>
        /// <returns>the test results as a Test Result Object</returns>
        public virtual TestResult runpHTest(int sampleWell, int blankWell, double[] constants)
        {
            TestResult results = new TestResult()
            {
                Name = "pH",
                FactorCode = TestFactorCode.PH,
                Decimals = 1,
                Units = "",
                Value = -1,
                State = "#"
            };

            // pH uses 568 nm and is clamped into 6.3 to 8.6. Unlike the other tests, values
            // outside that band are replaced with the limit, and a low value gets the "-" flag.
            double abs = this.abs(this.RawCounts[568][sampleWell], this.RawCounts[568][blankWell]);
            results.Value = Convert.ToDecimal(this.polly(constants, abs));

            if ((decimal)6.3 > results.Value)
            {
                results.Value = (decimal)6.3;
                results.State = "-";
            }
            else if ((decimal)8.6 < results.Value)
            {
                results.Value = (decimal)8.6;
                results.State = "+";
            }
            else
            {
                results.State = "=";
            }

            return results;
        }

        /// <summary>
        /// Test run for Phenol Red variable constants
        /// </summary>
        /// <param name="sampleWell">the well in the spin that has the sample</param>
        /// <param name="blankWell">the well in the spin that has the blank</param>
        /// <param name="constants">the constants in the polynomial to be processed</param>
        /// <returns>the test results as a Test Result Object</returns>
        public TestResult runpHavgTest(int sampleWell, int blankWell, Dictionary<int, double[]> constants, decimal alk, int wedge = 0)
        {
            TestResult results = new TestResult()
            {
                Name = "pH",
                FactorCode = TestFactorCode.PH,
                Decimals = 1,
                Units = "",
                Value = -1,
                State = "#"

            };
            if (wedge != 0)
            {
                results.Name = string.Format("pH - {0}", wedge);
            }

            double abs = this.abs(this.RawCounts[568][sampleWell], this.RawCounts[568][blankWell]);
            // The alkalinity band picks the calibration curves, and every band averages in the 120
            // curve. Up to 55 it averages the 40 and 120 curves; above 55 up to 100 it averages 80
            // and 120; above 100 up to 160 it uses 120 alone; above 160 it averages 200 and 120.
            // The constants dictionary must hold keys 40, 80, 120 and 200 for whichever band
            // applies.
            results.Value = alk <= 55 ? Convert.ToDecimal((this.polly(constants[40], abs) + this.polly(constants[120], abs)) / 2) :
                                        (alk > 55 && alk <= 100) ? Convert.ToDecimal((this.polly(constants[80], abs) + this.polly(constants[120], abs)) / 2) :
                                            (alk > 100 && alk <= 160) ? Convert.ToDecimal(this.polly(constants[120], abs)) :
                                                Convert.ToDecimal((this.polly(constants[200], abs) + this.polly(constants[120], abs)) / 2);

            if ((decimal)6.3 > results.Value)
            {
                results.Value = (decimal)6.3;
                results.State = "-";
            }
            else if ((decimal)8.6 < results.Value)
            {
                results.Value = (decimal)8.6;
                results.State = "+";
            }
            else
            {
                results.State = "=";
            }

            return results;
        }

        public TestResult runpHTest(int prSample, int blankWell, Dictionary<int, double[]> prConstants, /*PhenolRedRun*/ int lrSample, double[] lrConstants, /*Low Rage Run */ int hrSample, double[] hrConstants, /*High Range Run*/ decimal alk)
        {
            TestResult results = new TestResult()
            {
                Name = "pH",
                FactorCode = TestFactorCode.PH,
                Decimals = 1,
                Units = "",
                Value = -1,
                State = "#"
            };

            double abs = this.abs(this.RawCounts[568][prSample], this.RawCounts[568][blankWell]);
            // Same alkalinity banding as runpHavgTest, kept as a double so it can pick the method
            // below.
            var avg = alk <= 55 ? ((this.polly(prConstants[40], abs) + this.polly(prConstants[120], abs)) / 2) :
                                (alk > 55 && alk <= 100) ? ((this.polly(prConstants[80], abs) + this.polly(prConstants[120], abs)) / 2) :
                                    (alk > 100 && alk <= 160) ? this.polly(prConstants[120], abs) :
                                                                (this.polly(prConstants[200], abs) + this.polly(prConstants[120], abs)) / 2;

            // The low-range value uses the natural log of the 568/428 absorbance ratio, while the
            // high range below uses the raw ratio. Both reuse the phenol-red blank well.
            var lr = this.polly(lrConstants, Math.Log(this.abs(this.RawCounts[568][lrSample], this.RawCounts[568][blankWell]) / this.abs(this.RawCounts[428][lrSample], this.RawCounts[428][blankWell])));
            var hr = this.polly(hrConstants, this.abs(this.RawCounts[568][hrSample], this.RawCounts[568][blankWell]) / this.abs(this.RawCounts[428][hrSample], this.RawCounts[428][blankWell]));

            // The phenol-red average decides which reading is reported. Below 6.75 the low-range
            // value is used; from 6.75 to 8.0 the average itself; above 8.0 the high-range value.
            // A picked reading that is not a number (a 428 absorbance of 0, or the log of a negative
            // ratio) keeps the placeholder; any other is never clamped and is flagged "=".
            var picked = 6.75 <= avg ? (8.0 >= avg ? avg : hr) : lr;
            if (double.IsNaN(picked) || double.IsInfinity(picked))
                return results;
            results.Value = Convert.ToDecimal(picked);

            results.State = "=";

            return results;
        }

        /// <summary>
        /// Test run for Nitrate Samples.
        /// </summary>
        /// <param name="sampleWell">the well in the spin that has the sample</param>
        /// <param name="nitWell">the well in the spin that has the nitrate well</param>
        /// <param name="blankWell">the well in the spin that has the blank</param>
        /// <param name="constants">the constants in the polynomial to be processed</param>
        /// <returns>the test results as a Test Result Object</returns>
        public TestResult runNITRATETest(int sampleWell, int nitWell, int blankWell, double[] constants)
        {
            TestResult results = new TestResult()
            {
                Name = "Nitrate",
                FactorCode = TestFactorCode.NO3,
                Decimals = 0,
                Units = "ppm",
                Value = -1,
                State = "#"
            };
            double sampleAbs = this.abs(this.RawCounts[525][sampleWell], this.RawCounts[525][blankWell]);
            // 75% of the absorbance from the nitrite well is subtracted from the sample, so the
            // curve sees only the part not due to nitrite.
            double nitAbs = 0.75 * this.abs(this.RawCounts[525][nitWell], this.RawCounts[525][blankWell]);
            results.Value = Convert.ToDecimal(this.polly(constants, (sampleAbs - nitAbs)));

            if (0 > results.Value)
            {
                results.Value = 0;
                results.State = "=";
            }
            else if (40 < results.Value)
            {
                results.State = "+";
            }
            else
            {
                results.State = "=";
            }

            return results;
        }

        /// <summary>
        /// Test run for Nitrite Samples.
        /// </summary>
        /// <param name="sampleWell">the well in the spin that has the sample</param>
        /// <param name="blankWell">the well in the spin that has the blank</param>
        /// <param name="constants">the constants in the polynomial to be processed</param>
        /// <returns>the test results as a Test Result Object</returns>
        public TestResult runNITRITETest(int sampleWell, int blankWell, double[] constants)
        {
            TestResult results = new TestResult()
            {
                Name = "Nitrite",
                FactorCode = TestFactorCode.NO2,
                Decimals = 2,
                Units = "ppm",
                Value = -1,
                State = "#"
            };

            double abs = this.abs(this.RawCounts[525][sampleWell], this.RawCounts[525][blankWell]);
            results.Value = Convert.ToDecimal(this.polly(constants, abs));

            if (0 > results.Value)
            {
                results.Value = 0;
                results.State = "=";
            }
            else if (5 < results.Value)
            {
                results.State = "+";
            }
            else
            {
                results.State = "=";
            }

            return results;
        }

        /// <summary>
        /// Test run for Ammonia Samples.
        /// </summary>
        /// <param name="sampleWell">the well in the spin that has the sample</param>
        /// <param name="blankWell">the well in the spin that has the blank</param>
        /// <param name="constants">the constants in the polynomial to be processed</param>
        /// <returns>the test results as a Test Result Object</returns>
        public TestResult runAMMONIATest(int sampleWell, int blankWell, double[] constants)
        {
            TestResult results = new TestResult()
            {
                Name = "Ammonia",
                FactorCode = TestFactorCode.NH4,
                Decimals = 2,
                Units = "ppm",
                Value = -1,
                State = "#"
            };

            double abs = this.abs(this.RawCounts[568][sampleWell], this.RawCounts[568][blankWell]);
            results.Value = Convert.ToDecimal(this.polly(constants, abs));

            if (0 > results.Value)
            {
                results.Value = 0;
                results.State = "=";
            }
            else if (3 < results.Value)
            {
                results.State = "+";
            }
            else
            {
                results.State = "=";
            }

            return results;
        }

        /// <summary>
        /// Test run for Alkalinity Samples.
        /// </summary>
        /// <param name="sampleWell">the well in the spin that has the sample</param>
        /// <param name="blankWell">the well in the spin that has the blank</param>
        /// <param name="constants">the constants in the polynomial to be processed</param>
        /// <returns>the test results as a Test Result Object</returns>
        public virtual TestResult runALKTest(int sampleWell, int blankWell, double[] constants, int wedge = 0)
        {
            TestResult results = new TestResult()
            {
                Name = "Alkalinity",
                FactorCode = TestFactorCode.ALK,
                Decimals = 0,
                Units = "ppm",
                Value = -1,
                State = "#"
            };
            if (wedge != 0)
            {
                results.Name = string.Format("Alkalinity - {0}", wedge);
            }

            // This variable holds the ppm from the curve, not an absorbance. Step corrections are
            // added to it next.
            double ppm = this.polly(constants, this.abs(this.RawCounts[635][sampleWell], this.RawCounts[635][blankWell]));
            // The fixed amount added depends on the 5 ppm band the curve result falls in. The
            // bands 0 to 25 add 2, 4, 6, 8 and 10. The bands 25 to 45 add 8, 6, 4 and 2 going
            // upward. A result of 45 or more, or below 0, is left unchanged. For example, 12
            // becomes 18 and 42 becomes 44.
            results.Value = ppm >= 40 && ppm < 45 ? Convert.ToDecimal(ppm + 2) :
                                            (ppm >= 35 && ppm < 40) ? Convert.ToDecimal(ppm + 4) :
                                                (ppm >= 30 && ppm < 35) ? Convert.ToDecimal(ppm + 6) :
                                                    (ppm >= 25 && ppm < 30) ? Convert.ToDecimal(ppm + 8) :
                                                        (ppm >= 0 && ppm < 5) ? Convert.ToDecimal(ppm + 2) :
                                                            (ppm >= 5 && ppm < 10) ? Convert.ToDecimal(ppm + 4) :
                                                                (ppm >= 10 && ppm < 15) ? Convert.ToDecimal(ppm + 6) :
                                                                    (ppm >= 15 && ppm < 20) ? Convert.ToDecimal(ppm + 8) :
                                                                        (ppm >= 20 && ppm < 25) ? Convert.ToDecimal(ppm + 10) :
                                                                            Convert.ToDecimal(ppm);

            if (0 > results.Value)
            {
                results.Value = 0;
                results.State = "=";
            }
            else if (250 < results.Value)
            {
                results.State = "+";
            }
            else
            {
                results.State = "=";
            }

            return results;
        }

        /// <summary>
        /// Test run for Cyanuric Acid Samples.
        /// </summary>
        /// <param name="sampleWell">the well in the spin that has the sample</param>
        /// <param name="blankWell">the well in the spin that has the blank</param>
        /// <param name="constants">the constants in the polynomial to be processed</param>
        /// <returns>the test results as a Test Result Object</returns>
        public TestResult runCYATest(int sampleWell, int blankWell, double[] constants)
        {
            TestResult results = new TestResult()
            {
                Name = "Stabilizer",
                FactorCode = TestFactorCode.CYA,
                Decimals = 0,
                Units = "ppm",
                Value = -1,
                State = "#"
            };

            double abs = this.abs(this.RawCounts[635][sampleWell], this.RawCounts[635][blankWell]);
            results.Value = Convert.ToDecimal(this.polly(constants, abs));

            if (0 > results.Value)
            {
                results.Value = 0;
                results.State = "=";
            }
            else if (150 < results.Value)
            {
                results.State = "+";
            }
            else
            {
                results.State = "=";
            }

            return results;
        }

        /// <summary>
        /// Test run for Total Iron Samples.
        /// </summary>
        /// <param name="sampleWell">the well in the spin that has the sample</param>
        /// <param name="blankWell">the well in the spin that has the blank</param>
        /// <param name="constants">the constants in the polynomial to be processed</param>
        /// <returns>the test results as a Test Result Object</returns>
        public TestResult runFETest(int sampleWell, int blankWell, double[] constants)
        {
            TestResult results = new TestResult()
            {
                Name = "Iron",
                FactorCode = TestFactorCode.FETOT,
                Decimals = 1,
                Units = "ppm",
                Value = -1,
                State = "#"
            };

            double abs = this.abs(this.RawCounts[525][sampleWell], this.RawCounts[525][blankWell]);
            results.Value = Convert.ToDecimal(this.polly(constants, abs));

            if (0 > results.Value)
            {
                results.Value = 0;
                results.State = "=";
            }
            else if (3 < results.Value)
            {
                results.State = "+";
            }
            else
            {
                results.State = "=";
            }

            return results;
        }

        /// <summary>
        /// Test run for Copper Samples.
        /// </summary>
        /// <param name="sampleWell">the well in the spin that has the sample</param>
        /// <param name="blankWell">the well in the spin that has the blank</param>
        /// <param name="constants">the constants in the polynomial to be processed</param>
        /// <returns>the test results as a Test Result Object</returns>
        public TestResult runCUTest(int sampleWell, int blankWell, double[] constants)
        {
            TestResult results = new TestResult()
            {
                Name = "Copper",
                FactorCode = TestFactorCode.CU,
                Decimals = 1,
                Units = "ppm",
                Value = -1,
                State = "#"
            };

            double abs = this.abs(this.RawCounts[568][sampleWell], this.RawCounts[568][blankWell]);
            results.Value = Convert.ToDecimal(this.polly(constants, abs));

            if (0 > results.Value)
            {
                results.Value = 0;
                results.State = "=";
            }
            else if (3 < results.Value)
            {
                results.State = "+";
            }
            else
            {
                results.State = "=";
            }

            return results;
        }

        /// <summary>
        /// Test run for BIG Samples.
        /// </summary>
        /// <param name="sampleWell">the well in the spin that has the sample</param>
        /// <param name="blankWell">the well in the spin that has the blank</param>
        /// <param name="constants">the constants in the polynomial to be processed</param>
        /// <returns>the test results as a Test Result Object</returns>
        public TestResult runBIGTest(int sampleWell, int blankWell, double[] constants)
        {
            TestResult results = new TestResult()
            {
                Name = "Biguanide",
                FactorCode = TestFactorCode.BIG,
                Decimals = 0,
                Units = "ppm",
                Value = -1,
                State = "#"
            };

            double abs = this.abs(this.RawCounts[568][sampleWell], this.RawCounts[568][blankWell]);
            results.Value = Convert.ToDecimal(this.polly(constants, abs));

            if (0 > results.Value)
            {
                results.Value = 0;
                results.State = "=";
            }
            else if (70 < results.Value)
            {
                results.State = "+";
            }
            else
            {
                results.State = "=";
            }

            return results;
        }

        /// <summary>
        /// Test run for BIG Shock Samples.
        /// </summary>
        /// <param name="sampleWell">the well in the spin that has the sample</param>
        /// <param name="blankWell">the well in the spin that has the blank</param>
        /// <param name="constants">the constants in the polynomial to be processed</param>
        /// <returns>the test results as a Test Result Object</returns>
        public TestResult runSHOCKTest(int sampleWell, int blankWell, double[] constants)
        {
            TestResult results = new TestResult()
            {
                Name = "Biguanide Shock",
                FactorCode = TestFactorCode.SHOCK,
                Decimals = 0,
                Units = "ppm",
                Value = -1,
                State = "#"
            };

            double abs = this.abs(this.RawCounts[428][sampleWell], this.RawCounts[428][blankWell]);
            results.Value = Convert.ToDecimal(this.polly(constants, abs));

            if (0 > results.Value)
            {
                results.Value = 0;
                results.State = "=";
            }
            else if (250 < results.Value)
            {
                results.State = "+";
            }
            else
            {
                results.State = "=";
            }

            return results;
        }

        /// <summary>
        /// Test run for PHOS Samples.
        /// </summary>
        /// <param name="sampleWell">the well in the spin that has the sample</param>
        /// <param name="blankWell">the well in the spin that has the blank</param>
        /// <param name="constants">the constants in the polynomial to be processed</param>
        /// <returns>the test results as a Test Result Object</returns>
        public virtual TestResult runPHOSTest(int sampleWell, int blankWell, double[] constants)
        {
            TestResult results = new TestResult()
            {
                Name = "Phosphate",
                FactorCode = TestFactorCode.PHOS,
                Decimals = 0,
                Units = "ppb",
                Value = -1,
                State = "#"
            };

            double abs = this.abs(this.RawCounts[635][sampleWell], this.RawCounts[635][blankWell]);
            results.Value = Convert.ToDecimal(this.polly(constants, abs));

            if (0 > results.Value)
            {
                results.Value = 0;
                results.State = "=";
            }
            else if (1750 < results.Value)
            {
                results.State = "+";
            }
            else
            {
                results.State = "=";
            }

            return results;
        }

        /// <summary>
        /// Test run for BOR Samples.
        /// </summary>
        /// <param name="sampleWell">the well in the spin that has the sample</param>
        /// <param name="blankWell">the well in the spin that has the blank</param>
        /// <param name="constants">the constants in the polynomial to be processed</param>
        /// <returns>the test results as a Test Result Object</returns>
        public TestResult runBORTest(int sampleWell, int blankWell, double[] constants)
        {
            TestResult results = new TestResult()
            {
                Name = "Borate",
                FactorCode = TestFactorCode.BOR,
                Decimals = 0,
                Units = "ppm",
                Value = -1,
                State = "#"
            };

            double abs = this.abs(this.RawCounts[568][sampleWell], this.RawCounts[568][blankWell]);
            results.Value = Convert.ToDecimal(this.polly(constants, abs));

            if (0 > results.Value)
            {
                results.Value = 0;
                results.State = "=";
            }
            else if (60 < results.Value)
            {
                results.State = "+";
            }
            else
            {
                results.State = "=";
            }

            return results;
        }
        /// <summary>
        /// Test run for BORT Samples.
        /// </summary>
        /// <param name="sampleWell">the well in the spin that has the sample</param>
        /// <param name="blankWell">the well in the spin that has the blank</param>
        /// <param name="constants">the constants in the polynomial to be processed</param>
        /// <returns>the test results as a Test Result Object</returns>
        public TestResult runBORBeadTest(int sampleWell, int blankWell, double[] constants)
        {
            TestResult results = new TestResult()
            {
                Name = "Borate",
                FactorCode = TestFactorCode.BOR,
                Decimals = 0,
                Units = "ppm",
                Value = -1,
                State = "#"
            };

            // The ratio of the 428 to 525 nm absorbances is the curve input. If the 525 absorbance
            // is 0, this gives Infinity or NaN, and the result keeps its -1 and "#" placeholder.
            double abs = this.abs(this.RawCounts[428][sampleWell], this.RawCounts[428][blankWell]) / this.abs(this.RawCounts[525][sampleWell], this.RawCounts[525][blankWell]);
            if (double.IsNaN(abs) || double.IsInfinity(abs))
                return results;
            results.Value = Convert.ToDecimal(this.polly(constants, abs));

            if (0 > results.Value)
            {
                results.Value = 0;
                results.State = "=";
            }
            else if (60 < results.Value)
            {
                results.State = "+";
            }
            else
            {
                results.State = "=";
            }

            return results;
        }


        /// <summary>
        /// Test run for Saltwater Samples.
        /// </summary>
        /// <param name="sampleWell">the well in the spin that has the sample</param>
        /// <param name="blankWell">the well in the spin that has the blank</param>
        /// <param name="constants">the constants in the polynomial to be processed</param>
        /// <returns>the test results as a Test Result Object</returns>
        public TestResult runSALTTest(int sampleWell, int blankWell, double[] constants)
        {
            TestResult results = new TestResult()
            {
                Name = "Salt",
                FactorCode = TestFactorCode.SALT,
                Decimals = 0,
                Units = "ppm",
                Value = -1,
                State = "#"
            };

            // Same ratio approach using 428 over 568 nm; a 568 absorbance of 0 likewise leaves the
            // placeholder result.
            double abs = this.abs(this.RawCounts[428][sampleWell], this.RawCounts[428][blankWell]) / this.abs(this.RawCounts[568][sampleWell], this.RawCounts[568][blankWell]);
            if (double.IsNaN(abs) || double.IsInfinity(abs))
                return results;
            results.Value = Convert.ToDecimal(this.polly(constants, abs));

            if (0 > results.Value)
            {
                results.Value = 0;
                results.State = "=";
            }
            else if (5000 < results.Value)
            {
                results.State = "+";
            }
            else
            {
                results.State = "=";
            }

            return results;
        }

        /// <summary>
        /// Test run for Hardness Calcuim Samples.
        /// </summary>
        /// <param name="sampleWell">the well in the spin that has the sample</param>
        /// <param name="blankWell">the well in the spin that has the blank</param>
        /// <param name="constants">the constants in the polynomial to be processed</param>
        /// <returns>the test results as a Test Result Object</returns>
        public TestResult runHARDCOTest(int sampleWell, int blankWell, double[] constants)
        {
            TestResult results = new TestResult()
            {
                Name = "Hardness",
                FactorCode = TestFactorCode.CA_HARD,
                Decimals = 0,
                Units = "ppm",
                Value = -1,
                State = "#"
            };

            // Subtracts 1.3 times the 635 nm absorbance from the 568 reading before applying the
            // curve.
            double abs = this.abs(this.RawCounts[568][sampleWell], this.RawCounts[568][blankWell]) - 1.3 * this.abs(this.RawCounts[635][sampleWell], this.RawCounts[635][blankWell]);
            results.Value = Convert.ToDecimal(this.polly(constants, abs));

            if (0 > results.Value)
            {
                results.Value = 0;
                results.State = "=";
            }
            else if (810 < results.Value)
            {
                results.State = "+";
            }
            else
            {
                results.State = "=";
            }

            return results;
        }

        /// <summary>
        /// Test run for Hardness Samples.
        /// </summary>
        /// <param name="sampleWell">the well in the spin that has the sample</param>
        /// <param name="blankWell">the well in the spin that has the blank</param>
        /// <param name="constants">the constants in the polynomial to be processed</param>
        /// <returns>the test results as a Test Result Object</returns>
        public TestResult runHARDTest(int sampleWell, int blankWell, Dictionary<int, double[]> constants, int sampleHigh, double[] constantsHigh, decimal bor = -1)
        {
            TestResult results = new TestResult()
            {
                Name = "Hardness",
                FactorCode = TestFactorCode.HARD,
                Decimals = 0,
                Units = "ppm",
                Value = -1,
                State = "#"
            };
            double abs = this.abs(this.RawCounts[568][sampleWell], this.RawCounts[568][blankWell]);

            int min;
            int max;

            // Borate selects or blends the low-range hardness curves, which are keyed 0, 20, 40,
            // 60 and 80. Zero or below (including the default -1) uses curve 0 alone, and above 80
            // uses curve 80 alone.
            if (0 >= bor)
            {
                min = 0;
                max = 0;
            }
            else if (20 >= bor)
            {
                min = 0;
                max = 20;
            }
            else if (40 >= bor)
            {
                min = 20;
                max = 40;
            }
            else if (60 >= bor)
            {
                min = 40;
                max = 60;
            }
            else if (80 >= bor)
            {
                min = 60;
                max = 80;
            }
            else
            {
                min = 80;
                max = 80;
            }
            decimal lr;
            decimal hr;
            if (min == max)
            {
                lr = Convert.ToDecimal(this.polly(constants[min], abs));
            }
            else
            {
                double maxMinDelta = max - min;
                double bordelta = Convert.ToDouble(bor) - min;
                // Linear blend between the two neighbouring curves, weighted by where borate falls
                // between them. For example, bor 30 gives half of curve 20 plus half of curve 40.
                lr = Convert.ToDecimal(((max - Convert.ToDouble(bor)) * this.polly(constants[min], abs) / maxMinDelta) + ((bordelta * this.polly(constants[max], abs)) / maxMinDelta));
            }

            // The high-range sample well shares the low-range blank well.
            hr = Convert.ToDecimal(this.polly(constantsHigh, this.abs(this.RawCounts[568][sampleHigh], this.RawCounts[568][blankWell])));

            // The high-range reading wins whenever it is above 400, and is flagged "+" only above
            // 1200. Otherwise the low-range value is used while it stays under 450. Beyond that
            // the high-range value is reported with "+".
            if ((decimal)400.0 < hr)
            {
                if ((decimal)1200.0 < hr)
                {
                    results.Value = hr;
                    results.State = "+";
                }
                else
                {
                    results.Value = hr;
                    results.State = "=";
                }
            }
            else if (0 > lr)
            {
                results.Value = 0;
                results.State = "=";
            }
            else if ((decimal)450.0 > lr)
            {
                results.Value = lr;
                results.State = "=";
            }
            else
            {
                results.Value = hr;
                results.State = "+";
            }
            return results;
        }


        /// <summary>
        /// Test run for Magnesium Hardness Samples.
        /// </summary>
        /// <param name="sampleWell">the well in the spin that has the sample</param>
        /// <param name="blankWell">the well in the spin that has the blank</param>
        /// <param name="constants">the constants in the polynomial to be processed</param>
        /// <returns>the test results as a Test Result Object</returns>
        public TestResult runMAGTest(int sampleWell, int blankWell, double ALK, double HARD, double[] constants)
        {
            TestResult results = new TestResult()
            {
                Name = "Magnesium Hardness",
                FactorCode = TestFactorCode.MG_HARD,
                Decimals = 0,
                Units = "ppm",
                Value = -1,
                State = "#"
            };

            // The 568 nm absorbance is scaled by alkalinity before the curve is applied. The
            // result is then capped at the total hardness passed in, so magnesium never exceeds
            // it.
            double ppm = this.polly(constants, (this.abs(this.RawCounts[568][sampleWell], this.RawCounts[568][blankWell]) * ALK));
            results.Value = Convert.ToDecimal(Math.Min(ppm, HARD));
            if (0 > results.Value)
            {
                results.Value = 0;
                results.State = "=";
            }
            else if (5000 < results.Value)
            {
                results.State = "+";
            }
            else
            {
                results.State = "=";
            }

            return results;
        }
        #endregion

        /// <summary>
        /// Subclasses run their disk's tests at this tick and append the results to the list.
        /// </summary>
        public abstract void runTestSeries(int tick, List<TestResult> results);
    }
}
