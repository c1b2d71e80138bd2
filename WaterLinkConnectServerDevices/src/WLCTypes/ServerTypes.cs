using System.Collections.Generic;

namespace WLCTypes.Server
{
    /// <summary>
    /// Normal updates only when the meter's firmware is older; any value above it updates regardless.
    /// </summary>
    public enum FWType
    {
        Normal = 0,
        Forced = 1,
        All = 2
    }

    public enum SeverityLevel
    {
        Debug = 0,
        Info = 1,
        Message = 2,
        Warning = 3,
        Error = 4
    }

    /// <summary>
    /// Light counts of one scan by wavelength group and well (string keys, as the JSON serializer wants).
    /// </summary>
    public class MesurmentGrid
    {
        public Dictionary<string, Dictionary<string, int>> Mesurments { get; set; } = new Dictionary<string, Dictionary<string, int>>();

        public void SetMesurment(int group, int well, int value)
        {
            if (!Mesurments.ContainsKey(group.ToString()))
                Mesurments.Add(group.ToString(), new Dictionary<string, int>());
            Mesurments[group.ToString()][well.ToString()] = value;
        }
    }
}
