using System;
using AllaTec.UniversalTestFactorCodes;

namespace WaterLinkConnectServer.DeviceAPI
{
    public class TestResult
    {
        public string Name { get; set; }
        public TestFactorCode FactorCode { get; set; }
        public decimal Value { get; set; }
        public int Decimals { get; set; }
        public string Units { get; set; }
        /// <summary>
        /// "=" in range, "+" over, "-" under, "#" not measured.
        /// </summary>
        public string State { get; set; }
        public string Tag { get; set; }
        /// <summary>
        /// In the form the client parses, "yyyy-MM-dd HH:mm:ss.fff"; the creation time unless the meter gives one.
        /// </summary>
        public string TimeStamp { get; set; } = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");
    }
}
