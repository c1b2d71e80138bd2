/*
 * Converts one reading reported by the meter (a Tresults) into the TestResult form used by this
 * server, so readings computed on the device are reported like the SpinDisk results computed here.
 * A blank reading becomes a placeholder result. Any other reading is labelled from its test type
 * through a switch, and its value is then rounded to that type's decimal count.
 */
using AllaTec.UniversalTestFactorCodes;
using WaterLinkConnectServer.DeviceAPI;

namespace WaterLinkConnectServer.Devices.SpinClassic
{
    public class WLSResult : TestResult
    {
        /// <summary>
        /// Leaves every field at the TestResult defaults; callers fill it themselves.
        /// </summary>
        public WLSResult()
        { }

        /// <summary>
        /// Only the meter's testType and measValue are read.
        /// </summary>
        public WLSResult(Tresults meterResult)
        {
            // Blank wells carry no analyte, so they get the same "#" and -1 placeholder that
            // SpinDisk results start with before a value is computed.
            if (meterResult.testType == TTestConstants.BLANK)
            {
                this.State = "#";
                this.Value = -1;
                this.Name = null;
            }
            else
            {
                // Set before the switch, so every non-blank reading is flagged "="; unlike the
                // SpinDisk run methods, there is no range check, clamping or "+"/"-" state here.
                State = "=";
                switch (meterResult.testType)
                {
                    case TTestConstants.FCL:
                        FactorCode = TestFactorCode.FCL;
                        Name = "Free Cl";
                        Decimals = 2;
                        Units = "ppm";
                        break;
                    case TTestConstants.TCL:
                        FactorCode = TestFactorCode.TCL;
                        Name = "Total Cl";
                        Decimals = 2;
                        Units = "ppm";
                        break;
                    case TTestConstants.BR:
                        FactorCode = TestFactorCode.BR;
                        Name = "Bromine";
                        Decimals = 2;
                        Units = "ppm";
                        break;
                    case TTestConstants.BIG:
                        FactorCode = TestFactorCode.BIG;
                        Name = "Biguanide";
                        Decimals = 0;
                        Units = "ppm";
                        break;
                    case TTestConstants.SHOCK:
                        FactorCode = TestFactorCode.SHOCK;
                        Name = "Biguanide Shock";
                        Decimals = 0;
                        Units = "ppm";
                        break;
                    case TTestConstants.PH:
                        FactorCode = TestFactorCode.PH;
                        Name = "pH";
                        Decimals = 1;
                        Units = string.Empty;
                        break;
                    case TTestConstants.ALK:
                        FactorCode = TestFactorCode.ALK;
                        Name = "Alkalinity";
                        Decimals = 0;
                        Units = "ppm";
                        break;
                    // The high-range and low-range hardness types both map to the single HARD
                    // factor code, so a consumer cannot tell which range produced the value.
                    case TTestConstants.HARDHR:
                        FactorCode = TestFactorCode.HARD;
                        Name = "Hardness";
                        Decimals = 0;
                        Units = "ppm";
                        break;
                    case TTestConstants.HARDLR:
                        FactorCode = TestFactorCode.HARD;
                        Name = "Hardness";
                        Decimals = 0;
                        Units = "ppm";
                        break;
                    case TTestConstants.CYA:
                        FactorCode = TestFactorCode.CYA;
                        Name = "Stabilizer";
                        Decimals = 0;
                        Units = "ppm";
                        break;
                    case TTestConstants.IRON:
                        FactorCode = TestFactorCode.FETOT;
                        Name = "Iron";
                        Decimals = 1;
                        Units = "ppm";
                        break;
                    case TTestConstants.COPPER:
                        FactorCode = TestFactorCode.CU;
                        Name = "Copper";
                        Decimals = 1;
                        Units = "ppm";
                        break;
                    case TTestConstants.BOR:
                        FactorCode = TestFactorCode.BOR;
                        Name = "Borate";
                        Decimals = 0;
                        Units = "ppm";
                        break;
                    case TTestConstants.PHOS:
                        FactorCode = TestFactorCode.PHOS;
                        Name = "Phosphate";
                        Decimals = 0;
                        Units = "ppb";
                        break;
                }
                // Must come after the switch, because the rounding uses the Decimals value the
                // case just set. For example, an FCL measValue of 0.125 with Decimals 2 rounds to
                // 0.12, since Math.Round on decimals sends midpoints to the even digit.
                this.Value = System.Math.Round(System.Convert.ToDecimal(meterResult.measValue), this.Decimals);
            }
        }
    }
}
