using System.Collections.Generic;

namespace WaterLinkConnectServer.DeviceAPI
{
    /// <summary>
    /// The v1 meter state.
    /// </summary>
    public class MeterState
    {
        public MeterStatus Status { get; set; }
        public string Name { get; set; }
        public int Code { get; set; }
        public bool CanDoUpdate { get; set; }
        public bool CanDoWatertest { get; set; }
        public bool CanGetLog { get; set; }
        public bool CanDoCalibrate { get; set; }
        public int AvailableFirmware { get; set; }
        public int CurentFirmware { get; set; }
    }

    /// <summary>
    /// A v1 option: Value is the number the watertest request takes.
    /// </summary>
    public class APIOption
    {
        public string Name { get; set; }
        public int Value { get; set; }
        public List<string> Tags { get; set; }
    }

    public class WaterTestOptions
    {
        public List<APIOption> SampleTypes { get; set; }
        public List<APIOption> ReagentTypes { get; set; }
    }
}
