/*
 * V1 answer types. ServiceData and MasterState group the service details, the v1 meter state and
 * the water test options. TestResponse takes the v1 result shape from a v2 APIActionResponseV2.
 */
using System.Collections.Generic;
using WaterLinkConnectServer.DeviceAPI;
using WLCTypes.Server.V2;

namespace WaterLinkConnectServer.ServiceAPI
{
    public class AppEntry
    {
    }

    public class ServiceData
    {
        public string ServiceVersion { get; set; }
        public string ApiVersion { get; set; }
        public string Docs { get; set; }
        public List<AppEntry> Apps { get; set; }
    }

    /// <summary>
    /// The v1 about/all answer.
    /// </summary>
    public class MasterState
    {
        public ServiceData Service { get; set; }
        public MeterState Meter { get; set; }
        public WaterTestOptions Options { get; set; }
    }

    /// <summary>
    /// The v1 answer to a water test or log request.
    /// </summary>
    public class TestResponse
    {
        public List<TestResult> TestResults { get; set; }
        public List<ErrorListV2> Errors { get; set; }

        /// <summary>
        /// Leaves both lists null.
        /// </summary>
        public TestResponse()
        {
        }

        public TestResponse(APIActionResponseV2 response)
        {
            // Shares the v2 response's lists instead of copying them, so later changes through
            // either object show in both.
            TestResults = response.TestResults;
            Errors = response.Errors;
        }
    }
}
