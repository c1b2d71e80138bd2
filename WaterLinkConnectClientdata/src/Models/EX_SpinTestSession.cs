/*
 * Holds one pivoted export row: results sharing a timestamp, location and meter, mapped from test
 * name to value.
 */
using System;
using System.Collections.Generic;

namespace WaterLinkConnectClient.data.Models
{
    internal class EX_SpinTestSession
    {
        public string Location { get; set; }
        public string meter { get; set; }
        public DateTime Timestamp { get; set; }

        public Dictionary<string, decimal> Tests { get; set; }
    }
}
