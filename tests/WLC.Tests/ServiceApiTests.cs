/*
 * Runs the service as its own mono-service process and tests its HTTP API end to end. ServiceRun
 * gives each run a temporary directory. That directory holds a file-backed registry with the port
 * and log directory, and can also hold a file for the emulated meter. ServiceRun starts the
 * process with its stdout captured into a locked buffer. It then offers helpers for requests,
 * reset connections, origin checks, polling the meter status and shutdown. SpinClassicServiceTests
 * share one SpinClassicService fixture and wait for Ready before each test, while each
 * OtherMeterServiceTests test starts and disposes a run of its own.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web.Script.Serialization;
using WaterLinkConnectServer.DeviceAPI;
using WLCTypes.Server.V2;
using Xunit;

namespace WLC.Tests
{
    /// <summary>
    /// WLCService.exe under mono-service --no-daemon, with a registry store of its own (PORT on a
    /// free loopback port, LOGDIR) and the stand-in meter picked by WLC_EMULATED_METER.
    /// </summary>
    public class ServiceRun : IDisposable
    {
        /// <summary>
        /// Unique per run, so runs never share a registry, lock file, log directory or FIFO;
        /// Dispose deletes it with everything in it.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "wlc-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Appended to from the asynchronous output callback, so every read and write locks on the
        /// builder itself.
        /// </summary>
        readonly StringBuilder output = new StringBuilder();
        readonly Process proc;
        readonly int port;

        /// <param name="fileVariable">a stand-in's variable naming a file, written with fileContents (a FIFO without them)</param>
        public ServiceRun(string meter, string fileVariable = null, string fileContents = null)
        {
            // MONO_REGISTRY_PATH is set to dir/registry below, so this directory is the
            // LocalMachine key the service reads, and values.xml holds its values.
            var key = Path.Combine(dir, "registry", "LocalMachine", "software", "allatec", "wlc");
            Directory.CreateDirectory(key);
            // Binding to port 0 lets the OS choose a free loopback port; its number is read and
            // the listener is stopped so the service can bind it.
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            // LOGDIR points at the run directory, so the service's logs are deleted with it.
            File.WriteAllText(Path.Combine(key, "values.xml"), $"<values><value name=\"PORT\" type=\"int\">{port}</value>" +
                $"<value name=\"LOGDIR\" type=\"string\">{dir}</value></values>");
            // --no-daemon keeps mono-service in the foreground, so proc is the running service and
            // its stdout can be read; the lock file goes in the run directory so runs don't
            // collide.
            var psi = new ProcessStartInfo("mono-service", $"--no-daemon -l:{dir}/lock WLCService.exe")
            {
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory,
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            psi.EnvironmentVariables["MONO_REGISTRY_PATH"] = Path.Combine(dir, "registry");
            psi.EnvironmentVariables["WLC_EMULATED_METER"] = meter;
            // The variable gets the path of a file in the run directory; without contents, mkfifo
            // creates a named pipe and is waited on so the pipe exists before the service starts.
            if (fileVariable != null)
            {
                psi.EnvironmentVariables[fileVariable] = Path.Combine(dir, fileVariable);
                if (fileContents == null) Process.Start("mkfifo", Path.Combine(dir, fileVariable)).WaitForExit();
                else File.WriteAllText(Path.Combine(dir, fileVariable), fileContents);
            }
            // The handler is attached before BeginOutputReadLine so no early line is lost; the end
            // of the stream arrives as null Data and appends an empty line.
            proc = Process.Start(psi);
            proc.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
            proc.BeginOutputReadLine();
        }

        /// <summary>
        /// Returns a snapshot of everything printed so far.
        /// </summary>
        public string Output { get { lock (output) return output.ToString(); } }

        /// <summary>Writes a line to the stand-in's file named by the variable, as `echo line > file` does.</summary>
        public void Echo(string variable, string line) => File.WriteAllText(Path.Combine(dir, variable), line + "\n");

        /// <summary>
        /// Returns false if the service is still running after the given time.
        /// </summary>
        public bool WaitForExit(int milliseconds) => proc.WaitForExit(milliseconds);

        /// <summary>
        /// Error statuses come back as a WebException carrying the response, which is returned like
        /// a success so tests can assert on codes such as 400. A failure with no response, such as
        /// a refused connection while the service starts, is rethrown; WaitFor and the no-meter
        /// test retry on it.
        /// </summary>
        public (HttpStatusCode Code, string Body) Get(string path)
        {
            var req = (HttpWebRequest)WebRequest.Create($"http://127.0.0.1:{port}/wlc/{path}");
            // 180 s covers slow operations such as firmware updates.
            req.Timeout = req.ReadWriteTimeout = 180000;
            HttpWebResponse res;
            try { res = (HttpWebResponse)req.GetResponse(); }
            catch (WebException e) when (e.Response != null) { res = (HttpWebResponse)e.Response; }
            using (res)
            using (var r = new StreamReader(res.GetResponseStream()))
                return (res.StatusCode, r.ReadToEnd());
        }

        /// <summary>
        /// Deserializes the body whatever the status code.
        /// </summary>
        public T Get<T>(string path) => new JavaScriptSerializer().Deserialize<T>(Get(path).Body);

        /// <summary>Sends a request and resets the connection at once, as a client that gives up does.</summary>
        public void Drop(string path)
        {
            // A raw HTTP/1.1 request written by hand, so the socket can be torn down without
            // reading a reply.
            var bytes = Encoding.ASCII.GetBytes($"GET /wlc/{path} HTTP/1.1\r\nHost: 127.0.0.1:{port}\r\n\r\n");
            // Linger enabled with a zero timeout makes disposal reset the connection instead of
            // closing it gracefully, so the service meets a dead client while it is still
            // answering.
            using (var c = new TcpClient("127.0.0.1", port) { LingerState = new LingerOption(true, 0) })
                c.GetStream().Write(bytes, 0, bytes.Length);
        }

        /// <summary>Whether a browser page at http://host:port may read the service's answers.</summary>
        public bool AllowsPagesOf(string host)
        {
            // The origin uses the service's own port; the answer counts only if
            // Access-Control-Allow-Origin repeats that exact origin. An error status throws here
            // instead of returning false.
            var req = (HttpWebRequest)WebRequest.Create($"http://127.0.0.1:{port}/wlc/v2/about");
            req.Headers["Origin"] = $"http://{host}:{port}";
            using (var res = req.GetResponse()) return res.Headers["Access-Control-Allow-Origin"] == req.Headers["Origin"];
        }

        /// <summary>Polls the meter state (the service may still be starting) until it has the status.</summary>
        public MeterStateV2 WaitFor(MeterStatus status, int seconds = 30)
        {
            // Tries every 250 ms until the deadline, about 120 tries for the default 30 s.
            for (var end = DateTime.Now.AddSeconds(seconds); DateTime.Now < end; Thread.Sleep(250))
            {
                // Refused connections while the service starts are swallowed, and a state without
                // a Name doesn't count, so only a named meter in the wanted status ends the wait.
                try
                {
                    var meter = Get<MeterStateV2>("v2/about/meter");
                    if (meter.Name != null && meter.Status == status) return meter;
                }
                catch (WebException) { }
            }
            // The captured output goes into the message to show why the meter never reached the
            // status.
            throw new TimeoutException($"meter not {status}: {Output}");
        }

        /// <summary>Stops the service as the service manager would (SIGTERM to mono-service).</summary>
        public void Stop()
        {
            // Can be called twice, once by a test and again by Dispose.
            if (proc.HasExited) return;
            // A 20 s grace after SIGTERM; then the process is killed, and the last wait makes sure
            // it is gone before the directory is deleted.
            Process.Start("kill", $"-TERM {proc.Id}").WaitForExit();
            if (!proc.WaitForExit(20000)) proc.Kill();
            proc.WaitForExit();
        }

        public void Dispose()
        {
            // Stop comes first so the process no longer uses the directory being deleted.
            Stop();
            Directory.Delete(dir, true);
        }
    }

    /// <summary>
    /// Used as a class fixture: one service run is shared by every test in SpinClassicServiceTests
    /// and disposed after the last one.
    /// </summary>
    public class SpinClassicService : ServiceRun
    {
        // 48 readings, 4 LEDs (428, 525, 568, 635 nm) x 12 wells. All read 1000 but 525 nm well 2
        // (500) and well 7 (400): on the 103 disc, free Cl = p(log10 2) = 1.355 ppm and total
        // Cl = q(log10 2.5) = 1.718 ppm with its curves p and q.
        public SpinClassicService() : base("spinclassic", "WLC_WLS_READINGS",
            string.Join(" ", Enumerable.Range(0, 48).Select(i => i == 13 ? 500 : i == 18 ? 400 : 1000))) { }
    }

    /// <summary>
    /// Tests share one service in no fixed order, so any test may run after the forced update.
    /// </summary>
    public class SpinClassicServiceTests : IClassFixture<SpinClassicService>
    {
        readonly SpinClassicService svc;
        /// <summary>
        /// xUnit builds a new instance for each test, so this wait runs before every test,
        /// including after a forced update.
        /// </summary>
        public SpinClassicServiceTests(SpinClassicService s) { svc = s; svc.WaitFor(MeterStatus.Ready); }

        [Fact]
        public void AboutMeterReportsTheAttachedMeterReady()
        {
            var meter = svc.Get<MeterStateV2>("v2/about/meter");
            Assert.Equal("WaterLink Spin", meter.Name);
            Assert.Equal(MeterStatus.Ready, meter.Status);
            Assert.Contains(meter.WaterTestOptions, o => o.URL == "/watertest?reagent=1,sample=0");
            // A page from a local host is allowed, and one from a foreign host is refused.
            Assert.True(svc.AllowsPagesOf("localhost"));
            Assert.False(svc.AllowsPagesOf("example.com"));
        }

        [Fact]
        public void WaterTestComputesThe103DiscFromTheReadingsAndLogKeepsIt()
        {
            // Per the fixture's readings, free Cl 1.355 rounds to 1.36 and total Cl 1.718 rounds
            // to 1.72; combined is 1.718 − 1.355 = 0.363, which gives 0.36.
            var (code, body) = svc.Get("v2/watertest?reagent=1,sample=0");
            Assert.Equal(HttpStatusCode.OK, code);
            var results = new JavaScriptSerializer().Deserialize<APIActionResponseV2>(body).TestResults;
            var values = results.ToDictionary(r => r.Name, r => r.Value);
            Assert.Equal(1.36m, values["Free Cl"]);
            Assert.Equal(1.72m, values["Total Cl"]);
            Assert.Equal(0.36m, values["Combined Cl"]);
            Assert.Contains("Copper", values.Keys);   // from the second scan (tick 30)

            // The log must list the same names and values, in the same order, as the test just
            // returned.
            var log = svc.Get<APIActionResponseV2>("v2/log").TestResults;
            Assert.Equal(results.Select(r => r.Name + r.Value), log.Select(r => r.Name + r.Value));
        }

        [Fact]
        public void WaterTestWithoutSampleIsABadRequest()
        {
            // The same request without sample is refused.
            Assert.Equal(HttpStatusCode.BadRequest, svc.Get("v2/watertest?reagent=1").Code);
        }

        [Fact]
        public void V1OptionsListThePoolDiscs()
        {
            // The v1 options endpoint lists the discs by their reagent names.
            var discs = svc.Get<WaterTestOptions>("v1/options").ReagentTypes.Select(o => o.Name).ToList();
            Assert.Contains("103 Series Cl/Br Disk", discs);
            Assert.Contains("402 Biguanide Disk", discs);
        }

        [Fact]
        public void ForcedUpdateBootloadsAndTheMeterComesBackReady()
        {
            // The update runs behind the OK, so the meter is polled back to Ready before the
            // bootload line is looked for in the output.
            Assert.Equal(HttpStatusCode.OK, svc.Get("v2/update/force").Code);
            svc.WaitFor(MeterStatus.Ready);
            Assert.Contains("Bootload result code: 0", svc.Output);
        }

        [Fact]
        public void PrototypeMeasureReturnsTheGridOfReadings()
        {
            svc.Drop("v2/prototype?measure=true");   // the service answers the next one all the same
            var (code, body) = svc.Get("v2/prototype?measure=true");
            Assert.Equal(HttpStatusCode.OK, code);
            // The grid is keyed by wavelength and then by well, so the 525 nm row shows well 2's
            // reading of 500.
            Assert.Contains("\"525\":{\"1\":1000,\"2\":500,", body);
        }
    }

    /// <summary>
    /// Each test starts, and disposes, a service with its own meter and file.
    /// </summary>
    public class OtherMeterServiceTests
    {
        [Fact]
        public void Smart3BTLogReturnsTheStoredLogsWithTheFirmwaresUnits()
        {
            // Two stored logs as comma-separated lines; the second is a pH of 7.4.
            using (var svc = new ServiceRun("smart3bt", "WLC_SM3_LOGS",
                "Free Chlorine,1.25,1,2,2024-05-06 14:30:00\npH,7.4,2,1,2024-05-06 12:31:00,0,0\n"))
            {
                Assert.Equal("3.1", svc.WaitFor(MeterStatus.Ready).CurrentFirmwareString);
                var logs = svc.Get<APIActionResponseV2>("v2/log").TestResults;
                Assert.Equal(new[] { "Free Chlorine", "pH" }, logs.Select(r => r.Name));
                Assert.Equal(new[] { "ppm", "pH" }, logs.Select(r => r.Units));  // unit codes 1, 2 of firmware 3
                Assert.Equal(7.4m, logs[1].Value);
                Assert.StartsWith("2024-05-06 00:31:00", logs[1].TimeStamp);  // 12 am of a 12-hour clock

                svc.Drop("v2/log");   // its answer is written while the update below runs
                Assert.Equal(HttpStatusCode.OK, svc.Get("v2/update/force").Code);
                svc.WaitFor(MeterStatus.Ready);
            }
        }

        [Fact]
        public void SpinTouchLogReturnsItsStoredTestsAfterTheUpdate()
        {
            // The expected results show the stored 02:30:00 reported as 14:30:00, and the second
            // line as bromine at 09:15.
            using (var svc = new ServiceRun("spintouch", "WLC_ST_LOGS",
                "2024-05-06 02:30:00,1,0,0,0,5,7.4,1,1,1.25,2\n2024-05-07 09:15:00,0,1,2,2,3,4.5,1\n"))
            {
                // This meter starts needing an update, and its logs are read only once v2/update
                // has brought it to Ready.
                svc.WaitFor(MeterStatus.RequiresUpdate);
                svc.Get("v2/update");
                svc.WaitFor(MeterStatus.Ready);
                var logs = svc.Get<APIActionResponseV2>("v2/log").TestResults;
                Assert.Equal(new[] { "PH 7.4 2024-05-06 14:30:00.000", "FCL 1.25 2024-05-06 14:30:00.000", "BR 4.5 2024-05-07 09:15:00.000" },
                    logs.Select(r => $"{r.Name} {r.Value} {r.TimeStamp}"));
            }
        }

        [Fact]
        public void DeviceArrivalReconnectsTheMeterAndStopEndsTheService()
        {
            // No contents, so WLC_SCM_EVENTS is a named pipe, and each Echo sends one event line.
            using (var svc = new ServiceRun("spinclassic", "WLC_SCM_EVENTS"))
            {
                svc.WaitFor(MeterStatus.Ready);
                svc.Echo("WLC_SCM_EVENTS", "arrival");
                // [\s\S]* spans line breaks, so the two markers may sit on different lines, in
                // this order.
                const string reconnected = @"\+\+\+ Service Device Message \+\+\+[\s\S]*\+\+ SC Connected";
                // Waits up to 40 × 250 ms = 10 s for the reconnection to show.
                for (int i = 0; i < 40 && !Regex.IsMatch(svc.Output, reconnected); i++) Thread.Sleep(250);
                Assert.Matches(reconnected, svc.Output);
                // The service must exit on its own within 20 s after the stop event.
                svc.Echo("WLC_SCM_EVENTS", "stop");
                Assert.True(svc.WaitForExit(20000));
                Assert.Contains("+++ Service Stop +++", svc.Output);
            }
        }

        [Fact]
        public void WithoutAMeterTheServiceAnswersAndStopsCleanly()
        {
            // "none" starts the service with no meter attached.
            using (var svc = new ServiceRun("none"))
            {
                ServiceStateV2 about = null;
                // Up to 60 tries; it sleeps only after a refused connection and ends once a state
                // is read.
                for (int i = 0; i < 60 && about == null; i++)
                    try { about = svc.Get<ServiceStateV2>("v2/about"); } catch (WebException) { Thread.Sleep(250); }
                Assert.Equal("2.0", about.APIVersionString);
                Assert.Null(about.Meter);
                // The v1 root still answers with no meter, reporting Init and an empty name.
                var v1 = svc.Get<MeterState>("v1/");
                Assert.Equal(MeterStatus.Init, v1.Status);
                Assert.Equal("", v1.Name);
                // Stopped explicitly so the output can be checked before Dispose deletes the run
                // directory.
                svc.Stop();
                Assert.Contains("+++ Service Stop +++", svc.Output);
            }
        }
    }
}
