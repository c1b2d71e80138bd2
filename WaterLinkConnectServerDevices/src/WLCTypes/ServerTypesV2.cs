/*
 * Version 2 types for the meter state, action results and service state. MeterStateV2 keeps one
 * option list per action. ToV1 turns each list into a yes/no flag of the v1 MeterState.
 * APIOptionV2 compares by value. Firmware integers are split into "major.minor" text for display.
 */
using System.Collections.Generic;
using System.Linq;
using WaterLinkConnectServer.DeviceAPI;

namespace WLCTypes.Server.V2
{
    public class APIOptionV2
    {
        public string Name { get; set; }
        public string URL { get; set; }
        public List<string> Tags { get; set; } = new List<string>();

        public APIOptionV2()
        {
        }

        /// <summary>
        /// Copy constructor: Tags gets its own list, so editing the copy's tags leaves the
        /// original's unchanged.
        /// </summary>
        public APIOptionV2(APIOptionV2 other)
        {
            Name = other.Name;
            URL = other.URL;
            Tags = new List<string>(other.Tags);
        }

        public override bool Equals(object obj)
        {
            // Tag order matters: tags ["a","b"] and ["b","a"] make two options unequal even with
            // the same Name and URL.
            return obj is APIOptionV2 other && Name == other.Name && URL == other.URL && Tags.SequenceEqual(other.Tags);
        }

        public override int GetHashCode()
        {
            // Tags are left out of the hash, so equal options still hash alike. A null Name or URL
            // hashes as an empty string.
            return (Name ?? string.Empty).GetHashCode() ^ (URL ?? string.Empty).GetHashCode();
        }

        /// <summary>
        /// The client's option boxes show this.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }

    public class MeterTaskV2
    {
        public string Name { get; set; } = "Idle";
        public int Progress { get; set; }
    }

    public class MeterStateV2
    {
        public MeterStatus Status { get; set; }
        public string Name { get; set; }
        public int Progress { get; set; }
        public MeterTaskV2 Task { get; set; } = new MeterTaskV2();
        public List<APIOptionV2> WaterTestOptions { get; set; } = new List<APIOptionV2>();
        public List<APIOptionV2> LogOptions { get; set; } = new List<APIOptionV2>();
        public List<APIOptionV2> UpdateOptions { get; set; } = new List<APIOptionV2>();
        public List<APIOptionV2> CalibrateOptions { get; set; } = new List<APIOptionV2>();
        /// <summary>
        /// Firmware versions as the meters report them: major in the bits above 8, minor in bits 0-7.
        /// </summary>
        public int AvailFirmware { get; set; }
        public int CurrentFirmware { get; set; }

        public string AvailFirmwareString
        {
            get { return VersionString(AvailFirmware); }
        }

        public string CurrentFirmwareString
        {
            get { return VersionString(CurrentFirmware); }
        }

        private static string VersionString(int number)
        {
            // Example: 515 (0x0203) gives 515 >> 8 = 2 and 515 & 0xFF = 3, so "2.3".
            return string.Format("{0}.{1}", number >> 8, number & 0xFF);
        }

        public MeterState ToV1()
        {
            // Code is always 0 in the v1 form. Each Can flag is true when its option list has at
            // least one entry, e.g. an empty UpdateOptions gives CanDoUpdate false.
            return new MeterState
            {
                Status = Status,
                Name = Name,
                Code = 0,
                CanDoUpdate = 0 < UpdateOptions.Count,
                CanDoWatertest = 0 < WaterTestOptions.Count,
                CanGetLog = 0 < LogOptions.Count,
                CanDoCalibrate = 0 < CalibrateOptions.Count,
                AvailableFirmware = AvailFirmware,
                CurentFirmware = CurrentFirmware
            };
        }

        public string Summaraize()
        {
            // Name, status, current/available firmware, overall progress, task name and progress,
            // then the size of each option list, e.g. "M1 InProgress FW:1.2/1.3 40% Idle 0%
            // Options W:2 L:1 U:0 C:0".
            return string.Format("{0} {1} FW:{2}/{3} {4}% {5} {6}% Options W:{7} L:{8} U:{9} C:{10}", Name, Status, CurrentFirmwareString, AvailFirmwareString,
                Progress, Task.Name, Task.Progress, WaterTestOptions.Count, LogOptions.Count, UpdateOptions.Count, CalibrateOptions.Count);
        }
    }

    public class ErrorListV2
    {
        public int Code { get; set; }
        public int Source { get; set; }
        public string Timestamp { get; set; }
        public string Details { get; set; }
        public SeverityLevel Severity { get; set; }
    }

    public class APIActionResponseV2
    {
        /// <summary>
        /// Both lists start empty rather than null, so a new response with nothing added still has
        /// lists that can be counted and read.
        /// </summary>
        public List<TestResult> TestResults { get; set; } = new List<TestResult>();
        public List<ErrorListV2> Errors { get; set; } = new List<ErrorListV2>();
    }

    public class AppDetailsV2
    {
    }

    public class ServiceStateV2
    {
        public int APIVersion { get; set; }
        public string APIVersionString { get; set; }
        public string ServiceVersionString { get; set; }
        public List<AppDetailsV2> Applications { get; set; }
        public MeterStateV2 Meter { get; set; }
    }
}
