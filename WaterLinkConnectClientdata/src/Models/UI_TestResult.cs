using System;

namespace WaterLinkConnectClient.data.Models
{
    /// <summary>
    /// A simple test result for use in the UI
    /// </summary>
    public class UI_TestResult
    {
        /// <summary>
        /// Stored as text in a fixed format, to the millisecond.
        /// </summary>
        public DateTime Timestamp { get; set; }
        public string Name { get; set; }
        public decimal Value { get; set; }
        public string Units { get; set; }
        public string Location { get; set; }
        public string Meter { get; set; }
        public string State { get; set; }

        public UI_TestResult()
        {
        }
    }
}
