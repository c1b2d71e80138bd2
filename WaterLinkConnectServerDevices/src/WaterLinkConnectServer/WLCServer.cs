/*
 * Runs a local HTTP service that finds a connected meter through a fixed list of device drivers
 * and exposes its status, water tests, log retrieval, firmware updates and calibration as JSON
 * under the /wlc/ path. The constructor reads logging and port settings from the registry, wires
 * four BackgroundWorkers and a one-second scan timer, and Start then opens the listener and begins
 * accepting requests. The timer pings the drivers until one reports a status other than Init and
 * stores it in the shared activeMeter and mState fields, which the request handlers read.
 * APIRequest answers quick requests inline. Long actions go to a worker, which receives the open
 * HttpListenerResponse and writes and closes it in its completion handler, while the listener is
 * re-armed at once. URLs containing v2 get V2 payloads and all others get V1 shapes, and each
 * worker picks its payload from the version number passed in its argument array.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Ports;
using System.Net;
using System.Reflection;
using System.Text;
using System.Timers;
using System.Web.Script.Serialization;
using WaterLinkConnectServer.Devices;
using WaterLinkConnectServer.Devices.Smart3BT;
using WaterLinkConnectServer.Devices.SpinClassic;
using WaterLinkConnectServer.Devices.SpinTouch;
using WaterLinkConnectServer.DeviceAPI;
using WaterLinkConnectServer.ServiceAPI;
using WLCTypes.Server;
using WLCTypes.Server.V2;
using Microsoft.Win32;
using System.Text.RegularExpressions;

namespace WaterLinkConnectServer
{
    /// <summary>
    /// Holds the driver list, logger and detected meter in static fields, so every instance shares
    /// them. Instance fields hold the listener, the timer, the workers and the last meter snapshot.
    /// </summary>
    public class WLCServer
    {
        /// <summary>
        /// List of all devices that have  drivers .
        /// </summary>
        private static List<AllaTecMeter> mList;
        /// <summary>
        /// The last device that was found and connected
        /// </summary>
        private static AllaTecMeter activeMeter;
        /// <summary>
        /// Each worker runs one kind of long meter action away from the listener callback. A
        /// BackgroundWorker throws on a second RunWorkerAsync while it is still busy, so at most
        /// one action of each kind runs at a time.
        /// </summary>
        private BackgroundWorker meterRunTestWroker;
        private BackgroundWorker meterGetLogWorker;
        private BackgroundWorker meterUpdateFirmwareWorker;
        private BackgroundWorker meterCalibrationWorker;
        /// <summary>
        /// Bound to the two loopback prefixes built in the constructor. Each accepted request
        /// arrives in APIRequest, which arms the next receive itself.
        /// </summary>
        private HttpListener APIListener;
        /// <summary>
        /// Holds only the first pending receive, started in Start. Later receives are begun in
        /// APIRequest without storing their handle here.
        /// </summary>
        private IAsyncResult APIRequestResult;
        /// <summary>
        /// Static and handed to AllaTecMeter.Log in the constructor, so the server and the drivers
        /// write to the same logger. It is replaced each time a WLCServer is constructed.
        /// </summary>
        public static WLCLogger Log { get; set; }
        private String logPath;
        /// <summary>
        /// Scans for a meter once a second until one is adopted. The water test worker stops it for
        /// the length of a test, and the test completion handler starts it again.
        /// </summary>
        private System.Timers.Timer MeterWatcher;
        /// <summary>
        /// Snapshot of the active meter as returned by Ping. It is assigned only in the constructor
        /// and in MeterWatcher_Elapsed when a meter is first adopted, and the request handlers read
        /// it to decide which actions are offered and allowed.
        /// </summary>
        private MeterStateV2 mState;
        private ServiceData ServiceInfo { get; set; }
        private List<String> ComPorts;

        /// <summary>
        /// Passed by value to each driver when the constructor builds the driver list, so it must
        /// be set before a WLCServer is created. Changing it later does not reach drivers that are
        /// already built.
        /// </summary>
        public static IntPtr ServiceHandle { get; set; }

        /// <summary>
        /// Configures the logger before anything logs, then builds the workers, listener, timer and
        /// drivers. Nothing listens or scans until Start runs.
        /// </summary>
        public WLCServer()
        {
            // Gives the request handlers a non-null snapshot before the scanner has run.
            mState = new MeterStateV2();
            Log = new WLCLogger();
            // Registry.GetValue returns the supplied default when the value is missing but null
            // when the key itself is absent, so the next line covers both a missing key and an
            // empty value.
            WLCLogger.LogDirectory = Registry.GetValue(@"HKEY_LOCAL_MACHINE\Software\ALLATEC\WLC", "LOGDIR", @"C:\WaterLink Conect Logs") as String;
            if (string.IsNullOrEmpty(WLCLogger.LogDirectory)) { WLCLogger.LogDirectory = @"C:\WaterLink Conect Logs"; }
            // The archive sits inside the log directory; for example, a log directory of D:\Logs
            // gives D:\Logs\Archive.
            WLCLogger.ArchiveDirectory = Path.Combine(WLCLogger.LogDirectory, "Archive");
            WLCLogger.FileName = "wlcLog";
            // Spans of one day for the current file and seven days for the archive are handed to
            // the logger unchanged.
            WLCLogger.FileTTL = new TimeSpan(1, 0, 0, 0);
            WLCLogger.ArchiveTTL = new TimeSpan(7, 0, 0, 0);
            // The stored value is unboxed straight to LogLevel. The ?? fallback matters only when
            // the key is absent, since a missing value already yields the Monitor default.
            WLCLogger.SupressionLevel = (LogLevel)(Registry.GetValue(@"HKEY_LOCAL_MACHINE\Software\ALLATEC\WLC", "LOGLEVEL", LogLevel.Monitor) ?? LogLevel.Monitor);
            AllaTecMeter.Log = WLCServer.Log;
            

            // This service description is what the V1 about/all request returns. Apps starts empty
            // with a capacity of three.
            ServiceInfo = new ServiceData()
            {
                ServiceVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString(),
                ApiVersion = "1.0",
                Docs = "https://help.vendor.example/docs/SmartlabServiceAPI_1_0.pdf.pdf",
                Apps = new List<AppEntry>(3)
            };
            ComPorts = new List<string>();

            // Meter run Test
            meterRunTestWroker = new BackgroundWorker();
            meterRunTestWroker.WorkerReportsProgress = true;
            // DoWork runs on a pool thread and leaves its output in e.Result, which the completed
            // handler reads back by position. The array layouts differ between workers and are
            // described on each handler.
            meterRunTestWroker.DoWork += new DoWorkEventHandler(MeterRunTestWroker_DoWork);
            meterRunTestWroker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(MeterRunTestWroker_RunWorkerCompleted);

            // Get Meter Log
            meterGetLogWorker = new BackgroundWorker();
            meterGetLogWorker.DoWork += new DoWorkEventHandler(MeterGetLogWorker_DoWork);
            meterGetLogWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(MeterGetLogWorker_RunWorkerCompleted);

            //Update FW
            meterUpdateFirmwareWorker = new BackgroundWorker();
            meterUpdateFirmwareWorker.DoWork += new DoWorkEventHandler(MeterUpdateFirmwareWorker_DoWork);
            meterUpdateFirmwareWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(MeterUpdateFirmwareWorker_RunWorkerCompleted);

            // Device Calibration 
            meterCalibrationWorker = new BackgroundWorker();
            meterCalibrationWorker.DoWork += new DoWorkEventHandler(MeterCalibrationWorker_DoWork);
            meterCalibrationWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(MeterCalibrationWorker_RunWorkerCompleted);

            // Start the API server
            APIListener = new HttpListener();
            APIListener.Prefixes.Add(String.Format("http://{0}:{1}/wlc/", @"127.0.0.1", Registry.GetValue(@"HKEY_LOCAL_MACHINE\Software\ALLATEC\WLC", "PORT", 80) ?? 80));
            APIListener.Prefixes.Add(String.Format("http://{0}:{1}/wlc/", @"localhost", Registry.GetValue(@"HKEY_LOCAL_MACHINE\Software\ALLATEC\WLC", "PORT", 80) ?? 80));
            Log.Write(String.Format("???? Listening on port {0} ????", Registry.GetValue(@"HKEY_LOCAL_MACHINE\Software\ALLATEC\WLC", "PORT", 80) ?? 80), LogLevel.Error);

            // Set up the device scanner
            MeterWatcher = new System.Timers.Timer(1000);
            MeterWatcher.Elapsed += new ElapsedEventHandler(MeterWatcher_Elapsed);
            MeterWatcher.AutoReset = true;

            // Add all de core device LIbraries
            mList = new List<AllaTecMeter>
            {
                 // Device 1
                new SpinTouchDevice(ServiceHandle),
                // Device 2
                new SpinClassicDevice(ServiceHandle),
                // Device 3
                new Smart3BTDevice(ServiceHandle),
            };
        }

        /// <summary>
        /// Sends the calibration answer. e.Result is { response, API version, APIActionResponseV2 }
        /// as built by MeterCalibrationWorker_DoWork. The whole body sits in one try, so a failure
        /// while building or writing the answer is logged here.
        /// </summary>
        private void MeterCalibrationWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                var response = (e.Result as object[])[0] as HttpListenerResponse;
                var serializer = new JavaScriptSerializer();
                var os = response.OutputStream;
                string xmit = string.Empty;

                // Version 2 gets the calibration result itself. Any other value, including the 1
                // sent by V1 requests, gets a fresh Ping of the active meter in V1 form instead of
                // the result.
                switch ((int)(e.Result as object[])[1])
                {
                    default:
                        {
                            xmit = serializer.Serialize(activeMeter.Ping().ToV1());
                            break;
                        }
                    case 2:
                        {
                            xmit = serializer.Serialize((APIActionResponseV2)(e.Result as object[])[2]);
                            break;
                        }
                }

                // ContentLength64 must be set before the first write. Closing the stream finishes
                // the response that the request handler left open.
                byte[] buffer = Encoding.UTF8.GetBytes(xmit);
                response.ContentLength64 = buffer.Length;
                os.Write(buffer, 0, buffer.Length);
                os.Close();

                Log.Write(String.Format("<-- CAL - {0} - {1} --", DateTime.Now.ToString(), response.StatusCode), LogLevel.Monitor);

                // Errors are logged only after the response is sent, so logging cannot delay the
                // client. Element 2 is the same result object that version 2 serialized above.
                if (0 < ((e.Result as object[])[2] as APIActionResponseV2).Errors.Count)
                {
                    foreach (ErrorListV2 err in ((e.Result as object[])[2] as APIActionResponseV2).Errors)
                    {
                        Log.Write(String.Format(@"--_- Error -{0} - Code:{1} Severity:{2}", err.Details, err.Code, err.Severity), LogLevel.Error);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Write(ex.Message, LogLevel.Error);
                Log.Write(ex.StackTrace, LogLevel.Debug);
            }
        }

        /// <summary>
        /// Runs a calibration. The argument is { meter, response, API version }, but the meter used
        /// is the shared activeMeter, not element 0.
        /// </summary>
        private void MeterCalibrationWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            var response = (e.Argument as object[])[1] as HttpListenerResponse;
            APIActionResponseV2 result;

            try
            {
                // CalibrateDevice returns its response first, and completion is detected by the
                // polling loop that follows.
                result = activeMeter.CalibrateDevice();
                 DateTime waitStart = DateTime.Now;
                MeterStatus loadStatus;
                // Pings every 500 ms until the status leaves Busy, with no time limit. For
                // example, three Busy pings followed by Ready means four sleeps, about 2 seconds.
                do
                {
                    System.Threading.Thread.Sleep(500);
                    loadStatus = activeMeter.Ping().Status;
                } while (MeterStatus.Busy == loadStatus);

                // If the final state is Error, the client gets 409 Conflict but still receives the
                // calibration response. Any other non-Busy status keeps the default 200.
                if (MeterStatus.Error == loadStatus)
                {
                    response.StatusCode = (int)HttpStatusCode.Conflict;
                }
            }
            catch (Exception)
            {
                // A throw from CalibrateDevice or Ping also answers 409, with a newly constructed
                // APIActionResponseV2 in place of the result, so the completion handler still has
                // an object to serialize.
                response.StatusCode = (int)HttpStatusCode.Conflict;
                result = new APIActionResponseV2();
            }
            // Reorders the values to { response, API version, result } for the completion handler.
            e.Result = new object[] { response, (e.Argument as object[])[2], result };
        }

        /// <summary>
        /// Sends the firmware update answer using the same e.Result layout as calibration: {
        /// response, API version, APIActionResponseV2 }. Unlike the calibration handler, only the
        /// stream write is inside a try.
        /// </summary>
        private void MeterUpdateFirmwareWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            var response = (e.Result as object[])[0] as HttpListenerResponse;
            var serializer = new JavaScriptSerializer();
            var os = response.OutputStream;
            string xmit = string.Empty;

            // Makes the same choice as the calibration handler: version 2 gets the update result,
            // and other versions get a fresh ping in V1 form.
            switch ((int)(e.Result as object[])[1])
            {
                default:
                    {
                        xmit = serializer.Serialize(activeMeter.Ping().ToV1());
                        break;
                    }
                case 2:
                    {
                        xmit = serializer.Serialize((APIActionResponseV2)(e.Result as object[])[2]);
                        break;
                    }
            }

            byte[] buffer = Encoding.UTF8.GetBytes(xmit);
            response.ContentLength64 = buffer.Length;
            try
            {
                os.Write(buffer, 0, buffer.Length);
                os.Close();
            }
            catch (Exception ex)
            {
                Log.Write(ex.Message, LogLevel.Error);
            }

            Log.Write(String.Format("<-- FW - {0} - {1} --", DateTime.Now.ToString(), response.StatusCode), LogLevel.Monitor);
            if (0 < ((e.Result as object[])[2] as APIActionResponseV2).Errors.Count)
            {
                foreach (ErrorListV2 err in ((e.Result as object[])[2] as APIActionResponseV2).Errors)
                {
                    Log.Write(String.Format(@"--_- Error -{0} - Code:{1} Severity:{2}", err.Details, err.Code, err.Severity), LogLevel.Error);
                }
            }
        }

        /// <summary>
        /// Starts a firmware update on activeMeter. The argument is { meter, response, API version,
        /// FWType }, and element 3 is Normal or Forced as chosen by the request handler.
        /// </summary>
        private void MeterUpdateFirmwareWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                APIActionResponseV2 response = activeMeter.UpdateDevice((WLCTypes.Server.FWType)(e.Argument as Object[])[3]);
                bool updating;
                // Polls the shared mState every 500 ms and stops once its status is neither
                // Updating nor Init. The loop reads the field rather than pinging, so it ends only
                // when mState holds some other status.
                do
                {
                    System.Threading.Thread.Sleep(500);
                    updating = MeterStatus.Updating == mState.Status || mState.Status == MeterStatus.Init;
                } while (updating);
                // Uses the same { response, API version, result } layout as the calibration
                // worker.
                e.Result = new object[] { (e.Argument as object[])[1] as HttpListenerResponse, (int)(e.Argument as object[])[2], response };
            }
            catch (Exception ex)
            {
                Log.Write(ex.Message, LogLevel.Error);
                ((e.Argument as object[])[1] as HttpListenerResponse).StatusCode = (int)HttpStatusCode.Conflict;
                // On failure, the status was set to 409 just above, and a newly constructed
                // response object stands in for the update result.
                e.Result = new object[] { (e.Argument as object[])[1] as HttpListenerResponse, (int)(e.Argument as object[])[2], new APIActionResponseV2() };
            }
        }

        /// <summary>
        /// Handles a scanner tick. While there is no state, or the state is Init, it pings each
        /// driver in list order and adopts the first one whose status is not Init. Once a meter is
        /// adopted, later ticks do nothing.
        /// </summary>
        private void MeterWatcher_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                if (null == mState || MeterStatus.Init == mState.Status)
                {
                    // Driver order from the constructor sets the detection priority:
                    // SpinTouchDevice, then SpinClassicDevice, then Smart3BTDevice. If a driver
                    // throws from Ping, the scan ends for this tick, the catch logs it, and the
                    // next tick starts again from the first driver.
                    for (int idx = 0; idx < mList.Count; idx++)
                    {
                        if (MeterStatus.Init != mList[idx].Ping().Status)
                        {
                            activeMeter = mList[idx];
                            // Pings the chosen driver a second time and stores that answer, not
                            // the one tested above.
                            mState = activeMeter.Ping();
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Write(ex.Message, LogLevel.Error);
                Log.Write(ex.StackTrace, LogLevel.Error);
            }
        }

        /// <summary>
        /// The listener must be started before BeginGetContext. The first receive is armed here and
        /// every later one by APIRequest itself. The scanner starts after the listener, so early
        /// requests can find no active meter.
        /// </summary>
        public void Start()
        {
            Log.Write(String.Format("+++ Service Starting ver {0} ++", Assembly.GetExecutingAssembly().GetName().Version.ToString()), LogLevel.Monitor);
            APIListener.Start();
            APIRequestResult = APIListener.BeginGetContext(new AsyncCallback(APIRequest), APIListener);            
            MeterWatcher.Start();

            Log.Write("+++ Service Started ++", LogLevel.Monitor);

        }
        /// <summary>
        /// Stops accepting requests and scanning. When the listener stops, the pending receive
        /// completes and EndGetContext throws inside APIRequest, whose outer catch logs it without
        /// arming another receive. Workers that are already running keep going.
        /// </summary>
        public void Stop()
        {
            try
            {
                Log.Write("+++ Service Stopping ++", LogLevel.Monitor);
                APIListener.Stop();
                MeterWatcher.Stop();
            }
            catch (Exception )
            {
                Log.Write("+++ I'm Dieing-here ++", LogLevel.Error);
            }
        }

        /// <summary>
        /// Sends the log retrieval answer. Its e.Result layout differs from the other workers: {
        /// response, APIActionResponseV2, API version }, so the version is element 2 and the result
        /// is element 1.
        /// </summary>
        private void MeterGetLogWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            var response = (e.Result as object[])[0] as HttpListenerResponse;
            var serializer = new JavaScriptSerializer();
            string xmit;
            // Version 2 sends the log result as is. Other versions get it wrapped in a
            // TestResponse.
            switch ((int)(e.Result as object[])[2])
            {
                default:
                    {
                        xmit = serializer.Serialize(new TestResponse((e.Result as object[])[1] as APIActionResponseV2));
                        break;
                    }
                case 2:
                    {
                        xmit = serializer.Serialize((e.Result as object[])[1] as APIActionResponseV2);
                        break;
                    }
            }
            byte[] buffer = Encoding.UTF8.GetBytes(xmit);
            response.ContentLength64 = buffer.Length;
            var os = response.OutputStream;
            try
            {
                os.Write(buffer, 0, buffer.Length);
                os.Close();
            }
            catch (Exception ex)
            {
                Log.Write(ex.Message, LogLevel.Error);
            }
            Log.Write(String.Format("<-- Log - {0} - {1} --", DateTime.Now.ToString(), response.StatusCode), LogLevel.Monitor);

            if (0 < ((e.Result as object[])[1] as APIActionResponseV2).Errors.Count)
            {
                foreach (ErrorListV2 err in ((e.Result as object[])[1] as APIActionResponseV2).Errors)
                {
                    Log.Write(String.Format(@"--_- Error -{0} - Code:{1} Severity:{2}", err.Details, err.Code, err.Severity), LogLevel.Error);
                }
            }
        }

        /// <summary>
        /// Fetches the meter's log. The argument is { meter, response, API version }, and unlike
        /// the calibration and update workers this one uses the meter from element 0.
        /// </summary>
        private void MeterGetLogWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            AllaTecMeter meter = (e.Argument as object[])[0] as AllaTecMeter;
            APIActionResponseV2 response;
            try
            {
                // GetLog returns first. The loop then waits in one-second steps until Ping stops
                // reporting Busy, with no upper bound. Because the first Ping comes after a full
                // second, even an idle meter takes at least one second.
                response = meter.GetLog();
                do
                {
                    System.Threading.Thread.Sleep(1000);
                } while (meter.Ping ().Status  == MeterStatus.Busy);
            }
            catch (Exception ex)
            {
                // Failures answer 409 Conflict, with a newly constructed response object standing
                // in for the log.
                Log.Write(ex.Message, LogLevel.Error);
                ((e.Argument as object[])[1] as HttpListenerResponse).StatusCode = (int)HttpStatusCode.Conflict;
                response = new APIActionResponseV2();
            }
            // Packs { response, result, API version }, the order
            // MeterGetLogWorker_RunWorkerCompleted reads.
            e.Result = new object[] { (e.Argument as object[])[1] as HttpListenerResponse, response, (e.Argument as object[])[2] };
        }

        /// <summary>
        /// Sends the water test answer and restarts the scanner that MeterRunTestWroker_DoWork
        /// stopped. e.Result is { response, API version, results }.
        /// </summary>
        private void MeterRunTestWroker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Log.Write("Water test completed", LogLevel.Debug);
            var response = (e.Result as object[])[0] as HttpListenerResponse;
            var serializer = new JavaScriptSerializer();
            var os = response.OutputStream;
            string xmit;
            var tRes = (e.Result as object[])[2] as APIActionResponseV2;
            // Version 2 sends the results as they are. Other versions, such as the 1 from V1
            // requests, get them wrapped in a TestResponse.
            switch ((int)(e.Result as object[])[1])
            {
                default:
                    {
                        xmit = serializer.Serialize(new TestResponse(tRes));
                        break;
                    }
                case 2:
                    {
                        xmit = serializer.Serialize(tRes);
                        break;
                    }
            }

            byte[] buffer = Encoding.UTF8.GetBytes(xmit);
            response.ContentLength64 = buffer.Length;
            try
            {
                os.Write(buffer, 0, buffer.Length);
                os.Close();
            }
            catch (Exception ex)
            {
                Log.Write(ex.Message, LogLevel.Error);
            }
            // The scanner resumes after the write attempt, whether or not the write succeeded. Its
            // ticks do nothing while the stored state is not Init.
            MeterWatcher.Start();
            Log.Write(String.Format("<-- WT - {0} - {1} --", DateTime.Now.ToString(), response.StatusCode), LogLevel.Monitor);
            // The counts come from the unwrapped result object, so for a V1 caller they describe
            // the data before it was wrapped.
            Log.Write(String.Format("<-_ WT Data - {0} Water Tests {1} Errors", tRes.TestResults.Count, tRes.Errors.Count), LogLevel.Monitor);
           
            if (0 < tRes.Errors.Count)
            {
                foreach (ErrorListV2 err in tRes.Errors)
                {
                    Log.Write(String.Format(@"--_- Error -{0} - Code:{1} Severity:{2}", err.Details ,err.Code,err.Severity), LogLevel.Error);
                }
            }
        }
        /// <summary>
        /// Runs the requested water test. The argument is { meter, int[] { sample, reagent },
        /// response, API version }. The scanner is stopped first so the timer does not ping drivers
        /// during the test.
        /// </summary>
        private void MeterRunTestWroker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                MeterWatcher.Stop();
                var serializer = new JavaScriptSerializer();
                HttpListenerResponse response = (e.Argument as object[])[2] as HttpListenerResponse;
                AllaTecMeter meter = (e.Argument as object[])[0] as AllaTecMeter;
                // Element 1 holds the sample and then the reagent, in the order the request
                // handler packed them.
                int[] tests = (e.Argument as object[])[1] as int[];
                APIActionResponseV2 results = new APIActionResponseV2();
                try
                {
                    results = meter.DoWaterTest(tests[0], tests[1]);
                }
                catch (Exception ex)
                {
                    Log.Write(ex.Message, LogLevel.Error);
                    Log.Write(ex.StackTrace, LogLevel.Debug);
                    // A failing test answers 400 and sends the default-constructed
                    // APIActionResponseV2 created above, so the completion handler still has an
                    // object to serialize.
                    response.StatusCode = (int)HttpStatusCode.BadRequest;
                }
                // Element 3, the API version, passes through boxed, and the completion handler
                // unboxes it as an int.
                e.Result = new object[] { response, (e.Argument as object[])[3], results };                               
            }
            catch (Exception ex)
            {
                Log.Write(ex.Message, LogLevel.Error);
                Log.Write(ex.StackTrace, LogLevel.Debug);
            }
        }
        /// <summary>
        /// Callback for each accepted HTTP request. It sets the CORS headers, parses query
        /// parameters, and routes on substrings of the lowercased URL. It then either answers
        /// inline through the shared write at the end, or hands the open response to a worker and
        /// returns early. Every early return arms the next receive first, because each call handles
        /// exactly one request and nothing else re-arms the listener.
        /// </summary>
        public void APIRequest(IAsyncResult result)
        {
            try
            {
                var serializer = new JavaScriptSerializer();
                HttpListener listener = (System.Net.HttpListener)result.AsyncState;

                // Completes the receive started by Start or by an earlier call. AsyncState is the
                // listener itself, as passed to BeginGetContext.
                HttpListenerContext context = listener.EndGetContext(result);
                HttpListenerRequest request = context.Request;
                HttpListenerResponse response = context.Response;
                // Only pages of the service's own hosts and port may read its answers.
                Uri origin;
                bool ownOrigin = Uri.TryCreate(request.Headers["Origin"], UriKind.Absolute, out origin) && origin.Scheme == Uri.UriSchemeHttp
                    && (origin.Host == @"127.0.0.1" || origin.Host == @"localhost") && origin.Port == request.Url.Port;
                response.AddHeader(@"Access-Control-Allow-Origin", ownOrigin ? request.Headers["Origin"] : string.Empty);
                // Tells browsers that check private network access that this loopback service
                // accepts such requests.
                response.AddHeader(@"Access-Control-Allow-Private-Network", "true");
                response.AddHeader(@"Access-Control-Allow-Methods", "GET, POST, OPTIONS");
                response.AddHeader(@"Access-Control-Allow-Headers", "*");

                DateTime rNow = DateTime.Now;

                // Routing below matches substrings of this lowercased copy of the whole URL, host
                // and query included, so path matching ignores case. Parameters are parsed from
                // request.Url.Query, so their keys and values keep their case, and a key of Sample
                // does not match sample.
                string uri = request.Url.ToString().ToLower();
                string resString = string.Empty;
                try
                {
                    Log.Write(String.Format("--> {0}", uri), LogLevel.Monitor);
                    // Answers a CORS preflight with the headers set above, an empty body and 200,
                    // without touching the meter.
                    if (request.HttpMethod == @"OPTIONS")
                    {
                        response.StatusCode = (int)HttpStatusCode.OK;
                        Log.Write(String.Format("<-- Options {0}", response.StatusCode), LogLevel.Debug);
                        resString = string.Empty;
                    }
                    else
                    {
                        // Any other method falls through to the 501 answer at the end of this if.
                        if (request.HttpMethod == "GET" || request.HttpMethod == "POST")
                        {
                            // Parse out any URL paramiters
                            Dictionary<string, string> QueryParams = new Dictionary<string, string>(2);
                            if (!string.IsNullOrEmpty(request.Url.Query))
                            {
                                
                                // Removes every character outside word characters, '.', ',' and
                                // the range from '&' to '=' (which includes '&', '/', the digits
                                // and '='). '?' lies outside, so ?sample=3&reagent=1 becomes
                                // sample=3&reagent=1.
                                string tmp = Regex.Replace(request.Url.Query, @"[^\w\.,&-=]", string.Empty);
                                // A comma anywhere switches the separator from '&' to ','. So
                                // sample=3,reagent=1 gives the same two entries, while a=1,b=2&c=3
                                // gives a → 1 and b → 2&c.
                                if (tmp.Contains(","))
                                {
                                    foreach (string param in tmp.Split(','))
                                    {
                                        string[] tmpParam = param.Split('=');
                                        // Pieces without '=' are dropped. For a=b=c only the first
                                        // two parts are kept, giving a → b.
                                        if (1 < tmpParam.Length)
                                        {
                                            // Dictionary.Add throws on a repeated key such as
                                            // sample=1&sample=2, which lands in the catch near the
                                            // end of this method and answers 500.
                                            QueryParams.Add(tmpParam[0], tmpParam[1]);
                                        }
                                    }
                                }
                                else
                                {
                                    foreach (string param in tmp.Split('&'))
                                    {
                                        string[] tmpParam = param.Split('=');
                                        if (1 < tmpParam.Length)
                                        {
                                            QueryParams.Add(tmpParam[0], tmpParam[1]);
                                        }
                                    }
                                }
                            }
                            // v2 is checked first and anywhere in the URL. A URL with neither
                            // marker, or with only v1, gets the V1 handling in the default branch.
                            string apiVer = string.Empty;
                            if (uri.Contains("v2"))
                            {
                                apiVer = "v2";
                            }
                            else if (uri.Contains("v1"))
                            {
                                apiVer = "v1";
                            }

                            switch (apiVer)
                            {
                                case "v2":
                                    {
                                        // Without a detected meter, every V2 request, whatever its
                                        // path, gets only the API and build versions.
                                        if (null == activeMeter)
                                        {
                                            var serviceState = new ServiceStateV2()
                                            {
                                                 APIVersion  = 2,
                                                 APIVersionString = "2.0" ,
                                                 ServiceVersionString = Assembly.GetExecutingAssembly().GetName().Version.ToString()
                                            };

                                            resString = serializer.Serialize(serviceState);
                                            break;
                                        }

                                        // about/service and a bare about both return the service
                                        // details with the current mState embedded. about/meter
                                        // returns mState alone, and about/apps returns an empty
                                        // list.
                                        if (uri.Contains(@"about"))
                                        {
                                            if (uri.Contains(@"service"))
                                            {
                                                var serviceDetails = new ServiceStateV2()
                                                {
                                                    APIVersion = 2,
                                                    APIVersionString = "2.0",
                                                    ServiceVersionString = Assembly.GetExecutingAssembly().GetName().Version.ToString(),
                                                    Applications = new List<AppDetailsV2>(),
                                                    Meter = mState
                                                };
                                                resString = serializer.Serialize(serviceDetails);
                                            }
                                            else if (uri.Contains(@"meter"))
                                            {
                                                resString = serializer.Serialize(mState);
                                            }
                                            else if (uri.Contains(@"apps"))
                                            {
                                                resString = serializer.Serialize(new List<AppDetailsV2>());
                                            }
                                            else
                                            {
                                                var serviceDetails = new ServiceStateV2()
                                                {
                                                    APIVersion = 2,
                                                    APIVersionString = "2.0",
                                                    ServiceVersionString = Assembly.GetExecutingAssembly().GetName().Version.ToString(),
                                                    Applications = new List<AppDetailsV2>(),
                                                    Meter = mState
                                                };
                                                resString = serializer.Serialize(serviceDetails);
                                            }
                                            Log.Write(String.Format("<-- Status {0}", mState.Summaraize()), LogLevel.Debug);
                                            Log.Write(resString, LogLevel.Debug);
                                        }
                                        else if (null != mState)
                                        {
                                            // Offered only when the snapshot lists at least one
                                            // water test option. Sample and reagent must both be
                                            // present and parse as 32-bit integers; otherwise the
                                            // catch answers 400.
                                            if (uri.Contains(@"watertest") && 0 < mState.WaterTestOptions.Count)
                                            {
                                                try
                                                {
                                                    if (QueryParams.ContainsKey(@"sample") && QueryParams.ContainsKey(@"reagent"))
                                                    {
                                                        int sample = Convert.ToInt32(QueryParams[@"sample"]);
                                                        int reagent = Convert.ToInt32(QueryParams[@"reagent"]);
                                                        Log.Write(String.Format("--> WT Sample:{0}, Reagent:{1}", sample, reagent), LogLevel.Monitor);
                                                        // Starts only when the stored snapshot says Ready.
                                                        // Otherwise nothing runs, and the shared tail sends
                                                        // an empty body with the default 200.
                                                        if (MeterStatus.Ready == mState.Status)
                                                        {
                                                            // Packs { meter, { sample, reagent }, response, 2 }
                                                            // as MeterRunTestWroker_DoWork reads it, and the 2
                                                            // makes its completion handler send the V2 result.
                                                            // If the worker is still busy, RunWorkerAsync throws
                                                            // and the catch below answers 400.
                                                            meterRunTestWroker.RunWorkerAsync(new object[] { activeMeter, new int[] { sample, reagent }, response, 2 });
                                                            // The worker now owns the response, so the method
                                                            // returns before the shared write. The next receive
                                                            // must be armed first, because nothing else arms it.
                                                            APIListener.BeginGetContext(new AsyncCallback(APIRequest), APIListener);
                                                            return;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        throw new Exception("Missing Or Bad Paramiter");
                                                    }
                                                }
                                                catch (Exception ex)
                                                {
                                                    Log.Write(ex.Message, LogLevel.Error);
                                                    Log.Write(ex.StackTrace, LogLevel.Debug);
                                                    // Sets the status but leaves resString empty, so the
                                                    // client gets 400 with no body.
                                                    response.StatusCode = (int)HttpStatusCode.BadRequest;
                                                }
                                            }
                                            else if (uri.Contains(@"log") && 0 < mState.LogOptions.Count)
                                            {
                                                Log.Write(String.Format("--> Log {1} - {0}", rNow, request.Url), LogLevel.Monitor);

                                                // Log retrieval is refused only while the snapshot
                                                // says Busy, and refused requests fall through to an
                                                // empty 200. If the log worker is busy,
                                                // RunWorkerAsync throws outside any inner try and
                                                // the request ends in the 500 catch.
                                                if (MeterStatus.Busy != mState.Status)
                                                {
                                                    meterGetLogWorker.RunWorkerAsync(new object[] { activeMeter, response, 2 });
                                                    APIListener.BeginGetContext(new AsyncCallback(APIRequest), APIListener);
                                                    return;
                                                }
                                            }
                                            else if (uri.Contains(@"update"))
                                            {
                                                try
                                                {
                                                    // These versions are used only in the log lines;
                                                    // nothing here compares them.
                                                    string currentVer = mState.CurrentFirmwareString;
                                                    string avalVer = mState.AvailFirmwareString;
                                                    // A URL containing force starts a Forced update
                                                    // without checking UpdateOptions or the meter
                                                    // status.
                                                    if (uri.Contains(@"force"))
                                                    {
                                                        Log.Write(String.Format("--> FW - Forced - From:{0}, To:{1}", currentVer, avalVer), LogLevel.Monitor);
                                                        meterUpdateFirmwareWorker.RunWorkerAsync(new object[] { activeMeter, response, 2, WLCTypes.Server.FWType.Forced });
                                                        APIListener.BeginGetContext(new AsyncCallback(APIRequest), APIListener);
                                                        return;
                                                    }
                                                    // A normal update needs at least one update option
                                                    // and a Connected or Ready snapshot. Otherwise the
                                                    // client gets the informational no-update response
                                                    // built below.
                                                    if (0 < mState.UpdateOptions.Count && (MeterStatus.Connected == mState.Status || MeterStatus.Ready == mState.Status))
                                                    {
                                                        Log.Write(String.Format("--> FW - From:{0}, To:{1}", currentVer, avalVer), LogLevel.Monitor);
                                                        meterUpdateFirmwareWorker.RunWorkerAsync(new object[] { activeMeter, response, 2, WLCTypes.Server.FWType.Normal });
                                                        APIListener.BeginGetContext(new AsyncCallback(APIRequest), APIListener);
                                                        return;
                                                    }
                                                    Log.Write("<-- FW - Update Not Available -", LogLevel.Monitor);
                                                    var noUpdate = new APIActionResponseV2()
                                                    {
                                                        TestResults = new List<TestResult>(),
                                                        Errors = new List<ErrorListV2>()
                                                        {
                                                            new ErrorListV2()
                                                            {
                                                                // This object is serialized as the whole answer,
                                                                // with a local timestamp given to the millisecond.
                                                                Code = 1,
                                                                Source = 1,
                                                                Timestamp = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"),
                                                                Details = "No update Available",
                                                                Severity = SeverityLevel.Info
                                                            }
                                                        }
                                                    };
                                                    resString = serializer.Serialize(noUpdate);
                                                }
                                                catch (Exception ex)
                                                {
                                                    Log.Write(ex.Message, LogLevel.Error);
                                                    Log.Write(ex.StackTrace, LogLevel.Debug);
                                                    // A failure here, such as a busy update worker
                                                    // making RunWorkerAsync throw, answers the plain
                                                    // text Feature not supported with the default 200.
                                                    resString = "Feature not supported";
                                                }
                                            }
                                            else if (uri.Contains(@"calibrate") && 0 < mState.CalibrateOptions.Count)
                                            {
                                                Log.Write(String.Format("--> CAL {1} - {0}", rNow, request.Url), LogLevel.Monitor);

                                                // Calibration needs calibrate options and a
                                                // Connected or Ready snapshot, and other states get
                                                // an empty 200. If the calibration worker is busy,
                                                // RunWorkerAsync throws into the 500 catch.
                                                if (MeterStatus.Connected == mState.Status || MeterStatus.Ready == mState.Status)
                                                {
                                                    meterCalibrationWorker.RunWorkerAsync(new object[] { activeMeter, response, 2 });
                                                    APIListener.BeginGetContext(new AsyncCallback(APIRequest), APIListener);
                                                    return;
                                                }
                                            }
                                            else if (uri.Contains(@"prototype"))
                                            {
                                                // speed and measure are handled independently. When
                                                // both are given, measure runs second and its result
                                                // replaces the speed answer. A speed that is not an
                                                // integer answers Feature not supported.
                                                if (QueryParams.ContainsKey("speed"))
                                                {
                                                    try
                                                    {
                                                        if (QueryParams.ContainsKey(@"speed"))
                                                        {
                                                            int value = Convert.ToInt32(QueryParams[@"speed"]);
                                                            activeMeter.SetMotorSpeed(value);
                                                            resString = serializer.Serialize(mState);
                                                        }
                                                        else
                                                        {
                                                            throw new Exception("Missing or Invalid Paramiter");
                                                        }
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        Log.Write(ex.Message, LogLevel.Error);
                                                        Log.Write(ex.StackTrace, LogLevel.Debug);
                                                        resString = "Feature not supported";
                                                    }
                                                }
                                                if (QueryParams.ContainsKey("measure"))
                                                {
                                                    // Convert.ToBoolean accepts true or false in any
                                                    // case. Any other text, such as 1, throws here
                                                    // outside the inner try and ends as a 500.
                                                    if (Convert.ToBoolean(QueryParams[@"measure"]) == true)
                                                    {
                                                        try
                                                        {
                                                            resString = serializer.Serialize(activeMeter.Mesure());
                                                        }
                                                        catch (Exception ex)
                                                        {
                                                            Log.Write(ex.Message, LogLevel.Error);
                                                            Log.Write(ex.StackTrace, LogLevel.Debug);
                                                            resString = "Feature not supported";
                                                        }
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // Any other V2 path returns the current snapshot.
                                                resString = serializer.Serialize(mState);
                                                Log.Write(String.Format("<-- Default Status {0} --", mState.Summaraize()), LogLevel.Debug);
                                                Log.Write(resString, LogLevel.Monitor);
                                            }
                                        }
                                        break;
                                    }
                                default:
                                    {
                                        #region V1
                                        // V1 answers use the V1 form of the snapshot, converted
                                        // once per request and shared by the branches below.
                                        var currentState = mState.ToV1();


                                        if (uri.Contains(@"about"))
                                        {
                                            if (uri.Contains(@"all"))
                                            {
                                                // The options lookup uses a null-conditional call,
                                                // so about/all still answers when no meter is
                                                // detected, with Options null.
                                                var masterState = new MasterState()
                                                {
                                                    Service = ServiceInfo,
                                                    Meter = currentState,
                                                    Options = activeMeter?.GetWaterTestOptions("Default")
                                                };
                                                resString = serializer.Serialize(masterState);
                                            }
                                            else
                                            {
                                                
                                                List<string> ComPorts = new List<string>();
                                                ComPorts.Add("USB");
                                                string[] PortNames = SerialPort.GetPortNames();
                                                foreach (string s in PortNames)
                                                {
                                                    ComPorts.Add(s);
                                                }
                                                // The plain about answer is a dictionary holding the
                                                // build version, a fixed RequiredAPIVersion of 1.7
                                                // and an empty documentation entry.
                                                var serviceVer = new Dictionary<string, Object>()
                                                {
                                                    {"version", Assembly.GetExecutingAssembly().GetName().Version.ToString() },
                                                    {"RequiredAPIVersion" , "1.7" },
                                                    {"documentation", "" },
                                                };
                                                resString = serializer.Serialize(serviceVer);
                                            }
                                            Log.Write(String.Format("<-- SInfo --", 0), LogLevel.Monitor);
                                            Log.Write(resString, LogLevel.Monitor);
                                        }
                                        else if (null != mState)
                                        {
                                            // V1 gates each action on the capability flags of the
                                            // V1 state instead of the V2 option lists.
                                            if (uri.Contains(@"options") && currentState.CanDoWatertest)
                                            {
                                                WaterTestOptions options;
                                                if (QueryParams.ContainsKey(@"version"))
                                                {
                                                    // The version value is passed through as given.
                                                    // Without it, the options are requested with an
                                                    // empty string.
                                                    options = activeMeter.GetWaterTestOptions(QueryParams[@"version"]);
                                                }
                                                else
                                                {
                                                    options = activeMeter.GetWaterTestOptions(string.Empty);
                                                }
                                                resString = serializer.Serialize(options);
                                                Log.Write(String.Format("<-- Options --", new Object[] { rNow, DateTime.Now.ToString(), request.Url, response.StatusCode }), LogLevel.Monitor);
                                                Log.Write(resString, LogLevel.Monitor);
                                            }
                                            else if (uri.Contains(@"watertest") && currentState.CanDoWatertest)
                                            {
                                                Log.Write(String.Format("--> WT {1} - {0}", rNow, request.Url), LogLevel.Monitor);
                                                try
                                                {
                                                    if (QueryParams.ContainsKey(@"sample") && QueryParams.ContainsKey(@"reagent"))
                                                    {
                                                        int sample = Convert.ToInt32(QueryParams[@"sample"]);
                                                        int reagent = Convert.ToInt32(QueryParams[@"reagent"]);
                                                        // Same rules as the V2 water test, but the Ready
                                                        // check uses the V1 state and the worker gets API
                                                        // version 1, so the answer comes back wrapped in a
                                                        // TestResponse.
                                                        if (MeterStatus.Ready == currentState.Status)
                                                        {
                                                            meterRunTestWroker.RunWorkerAsync(new object[] { activeMeter, new int[] { sample, reagent }, response, 1 });
                                                            APIListener.BeginGetContext(new AsyncCallback(APIRequest), APIListener);
                                                            return;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        throw new Exception("Missing Or Bad Paramiter");
                                                    }
                                                }
                                                catch (Exception ex)
                                                {
                                                    Log.Write(ex.Message, LogLevel.Error);
                                                    Log.Write(ex.StackTrace, LogLevel.Debug);
                                                    response.StatusCode = (int)HttpStatusCode.BadRequest;
                                                }
                                            }
                                            else if (uri.Contains(@"log") && currentState.CanGetLog)
                                            {
                                                Log.Write(String.Format("--> Log {1} - {0}", rNow, request.Url), LogLevel.Monitor);

                                                // As in V2, only a Busy state refuses the log. The
                                                // worker gets version 1, so the result is wrapped in
                                                // a TestResponse.
                                                if (MeterStatus.Busy != currentState.Status)
                                                {
                                                    meterGetLogWorker.RunWorkerAsync(new object[] { activeMeter, response, 1 });
                                                    APIListener.BeginGetContext(new AsyncCallback(APIRequest), APIListener);
                                                    return;
                                                }
                                            }
                                            else if (uri.Contains(@"update") && currentState.CanDoUpdate)
                                            {
                                                string currentVer = mState.CurrentFirmwareString;
                                                string avalVer = mState.AvailFirmwareString;
                                                Log.Write(String.Format("--> FW - From:{0}, To:{1}", currentVer, avalVer), LogLevel.Monitor);
                                                // V1 has no forced update. A Connected or Ready
                                                // state starts a Normal update, and any other state
                                                // gets an empty 200.
                                                if (MeterStatus.Connected == currentState.Status || MeterStatus.Ready == currentState.Status)
                                                {
                                                    meterUpdateFirmwareWorker.RunWorkerAsync(new object[] { activeMeter, response, 1, WLCTypes.Server.FWType.Normal });
                                                    APIListener.BeginGetContext(new AsyncCallback(APIRequest), APIListener);
                                                    return;
                                                }
                                            }
                                            else if (uri.Contains(@"calibrate") && currentState.CanDoCalibrate)
                                            {
                                                Log.Write(String.Format("--> CAL {1} - {0}", rNow, request.Url), LogLevel.Monitor);

                                                if (MeterStatus.Connected == currentState.Status || MeterStatus.Ready == currentState.Status)
                                                {
                                                    // Version 1 makes the calibration completion handler
                                                    // answer with a fresh V1 ping rather than the
                                                    // calibration result.
                                                    meterCalibrationWorker.RunWorkerAsync(new object[] { activeMeter, response, 1 });
                                                    APIListener.BeginGetContext(new AsyncCallback(APIRequest), APIListener);
                                                    return;
                                                }
                                            }
                                            else if (uri.Contains(@"prototype"))
                                            {
                                                // Same prototype handling as V2, except that the
                                                // speed answer serializes the V1 state.
                                                if (QueryParams.ContainsKey("speed"))
                                                {
                                                    try
                                                    {
                                                        if (QueryParams.ContainsKey(@"speed"))
                                                        {
                                                            int value = Convert.ToInt32(QueryParams[@"speed"]);
                                                            activeMeter.SetMotorSpeed(value);
                                                            resString = serializer.Serialize(currentState);
                                                        }
                                                        else
                                                        {
                                                            throw new Exception("Missing or Invalid Paramiter");
                                                        }
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        Log.Write(ex.Message, LogLevel.Error);
                                                        Log.Write(ex.StackTrace, LogLevel.Debug);
                                                        resString = "Feature not supported";
                                                    }
                                                }
                                                if (QueryParams.ContainsKey("measure"))
                                                {
                                                    if (Convert.ToBoolean(QueryParams[@"measure"]) == true)
                                                    {
                                                        try
                                                        {
                                                            resString = serializer.Serialize(activeMeter.Mesure());

                                                        }
                                                        catch (Exception ex)
                                                        {
                                                            Log.Write(ex.Message, LogLevel.Error);
                                                            Log.Write(ex.StackTrace, LogLevel.Debug);
                                                            resString = "Feature not supported";
                                                        }
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // A meter still in Init is reported with an empty
                                                // name.
                                                if (MeterStatus.Init == currentState.Status)
                                                {
                                                    currentState.Name = string.Empty;
                                                }
                                                resString = serializer.Serialize(currentState);
                                                Log.Write("<-- Default Status --", LogLevel.Monitor);
                                                Log.Write(resString, LogLevel.Monitor);
                                            }
                                        }
                                        else
                                        {
                                            // Answers a fixed V1 state: Init status, an empty
                                            // name, every capability flag false and all firmware
                                            // values and code zero.
                                            resString = serializer.Serialize(new MeterState() { Status = MeterStatus.Init, Name = string.Empty, CanDoUpdate = false, CanDoWatertest = false, CanGetLog = false, AvailableFirmware = 0, CurentFirmware = 0, Code = 0 });
                                            Log.Write(String.Format("<-- NO METER ", new object[] { rNow, DateTime.Now.ToString(), request.Url, response.StatusCode }), LogLevel.Monitor);
                                        }
                                        break;
                                    }
                                        #endregion
                            }
                        }
                        else
                        {
                            // Methods other than OPTIONS, GET and POST get 501 with an empty body.
                            response.StatusCode = (int)HttpStatusCode.NotImplemented;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.Write(ex.Message, LogLevel.Error);
                    Log.Write(ex.StackTrace, LogLevel.Debug);
                    // A failure while routing still reaches the shared write below, which sends
                    // whatever resString holds with status 500.
                    response.StatusCode = (int)HttpStatusCode.InternalServerError;
                }
                // Shared tail for every inline answer. Paths that handed the response to a worker
                // returned before this point and do not reach it.
                byte[] buffer = Encoding.UTF8.GetBytes(resString);
                response.ContentLength64 = buffer.Length;
                var os = response.OutputStream;
                try
                {
                    os.Write(buffer, 0, buffer.Length);
                    os.Close();
                }
                catch (Exception ex)
                {
                    // The client has gone; the listener is armed again below all the same.
                    Log.Write(ex.Message, LogLevel.Error);
                    Log.Write(ex.StackTrace, LogLevel.Debug);
                }

                // Arms the next receive for the inline paths. Exceptions that reach the outer
                // catch, such as EndGetContext failing after Stop, skip this call.
                APIListener.BeginGetContext(new AsyncCallback(APIRequest), APIListener);

            }
            catch (Exception ex)
            {
                Log.Write(ex.Message, LogLevel.Error);
                Log.Write(ex.StackTrace, LogLevel.Debug);
            }
        }
    }
}
