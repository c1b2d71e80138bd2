/*
 * Drives a spinning-disc water test meter through a native library and exposes its tests, logs,
 * firmware update and raw optical scans to the device API. The library reports every event through
 * one static callback, which passes connection, progress and completion events to UpdateStatus.
 * UpdateStatus is the single place that rewrites the shared state object, including the action
 * lists a client is offered. DoWaterTest runs the chosen disc's series one at a time, reading the
 * native status struct before each. run_scan and Mesure turn one optical read into well values
 * keyed by channel and well, and add_result appends named results. Results, Errors and the state
 * object are static, so every instance and every caller sees the same last test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

using WaterLinkConnectServer.DeviceAPI;
using WLCTypes.Server;
using WLCTypes.Server.V2;

namespace WaterLinkConnectServer.Devices.SpinClassic
{
    /// <summary>
    /// Each instance stores itself in SpinDisk.Meter and replaces the shared static lists, so the
    /// most recently constructed instance is the one DoWaterTest later uses to stop the motor.
    /// </summary>
    public class SpinClassicDevice : AllaTecMeter
    {
        #region Constants and Tables

        /// <summary>
        /// Disc definitions in a fixed order; the reagent number in a request is an index into this
        /// list, so reordering or inserting entries changes what every published reagent value
        /// selects (21 selects Disk104, 27 selects Disk801, 20 selects DiskCalCheck).
        /// </summary>
        private List<SpinDisk> DiscOptions;
        /// <summary>
        /// Shared by all instances and by the static callback; DoWaterTest and UpdateDevice clear
        /// it, while the test-completed callback and add_result append to it.
        /// </summary>
        private static List<TestResult> Results;
        /// <summary>
        /// Errors for the current run; cleared at the start of each DoWaterTest and appended by
        /// disconnect handling, the lid and motor checks, series failures and scan failures.
        /// </summary>
        private static List<ErrorListV2> Errors;

        /// <summary>
        /// Negative status codes; WLS_ERR_LID_OPEN is passed as the progress argument when the lid
        /// check ends a test.
        /// </summary>
        public const int WLS_ERR_TEST_IN_PROGRESS = -501;
        public const int WLS_ERR_BAD_DISC_NUM = -502;
        public const int WLS_ERR_BAD_SERIES = -503;
        public const int WLS_ERR_NO_DEVICE_OR_NO_WLS = -999;
        public const int WLS_ERR_LID_OPEN = -1;

        /// <summary>
        /// These are the cbCode values switched on in updateTestStatus; codes 15 (status change)
        /// and 16 (registration) are handled there as literals.
        /// </summary>
        public const int WLS_CALLBACK_TEST_DONE = 0;    // cbVal = 0 -> Test Stopped, cbVal = 1 -> Test Completed
        public const int WLS_CALLBACK_TEST_STEP = 1;    // cbVal = Step Number
        public const int WLS_CALLBACK_TEST_PROG = 2;    // cbVal = progress in %
        public const int WLS_CALLBACK_BL_PROG = 3;      // cbVal = 0 -> progress in %
        public const int WLS_CALLBACK_BL_DONE = 4;      // cbVal = Bootloader status (0-> done, non-zero -> error/wait stat)

        public const int DO_ADC_RESULT_GOOD = 0;
        public const int DO_ADC_RESULT_CALC_FAIL = 1;
        public const int DO_ADC_RESULT_MAX_RETRIES = 2;
        public const int DO_ADC_RESULT_ROT_ENC_FAIL = 3;
        public const int DO_ADC_RESULT_CALC_ERR = 4;
        public const int DO_ADC_RESULT_STOPPED = 5;
        public const int DO_ADC_RESULT_NO_SPEED_LOCK = 6;
        public const int DO_ADC_RESULT_NOT_READY = 7;
        public const int DO_ADC_RESULT_BAD_XFER = 8;
        public const int DO_ADC_RESULT_BAD_STATUS = 9;
        public const int DO_ADC_RESULT_GOOD_OF = 256;
        #endregion

        #region Private Members

        /// <summary>
        /// Time of the last motor command; it starts at DateTime.MinValue, so the first
        /// SetMotorSpeed call never waits.
        /// </summary>
        private DateTime lastSpeedChange;

        /// <summary>
        /// Native entry points; int results are status codes or values, and IntPtr results point at
        /// native structs that the code below copies out with Marshal.PtrToStructure.
        /// </summary>
        [DllImport("libs\\WLSDLL.dll")]
        private static extern int wls_initDevice(int handle);

        [DllImport("libs\\WLSDLL.dll")]
        private static extern int wls_destroyDevice();

        [DllImport("libs\\WLSDLL.dll")]
        private static extern int wls_rptFWVersion();

        /// <summary>
        /// The library calls back through the pointer made from this delegate, so the delegate must
        /// stay reachable for as long as callbacks can arrive; the instance field callback holds
        /// it.
        /// </summary>
        [DllImport("libs\\WLSDLL.dll")]
        private static extern int wls_setCallBackFunc(WLSCallback TwlsCallBack);

        /// <summary>
        /// Points to a TTestResults struct; it is read only when a test-completed callback with
        /// cbVal 1 arrives.
        /// </summary>
        [DllImport("libs\\WLSDLL.dll")]
        private static extern IntPtr wls_reportTestResults();

        [DllImport("libs\\WLSDLL.dll")]
        private static extern int wls_spin(int speed);

        [DllImport("libs\\WLSDLL.dll")]
        private static extern int wls_stop();

        [DllImport("libs\\WLSDLL.dll")]
        private static extern int wls_rptSpeed();

        [DllImport("libs\\WLSDLL.dll")]
        private static extern int wls_setLEDs(int leds);

        [DllImport("libs\\WLSDLL.dll")]
        private static extern int wls_fullSingle();

        /// <summary>
        /// run_scan treats IntPtr.Zero as not ready yet and polls this once a second until it
        /// returns a non-null pointer.
        /// </summary>
        [DllImport("libs\\WLSDLL.dll")]
        private static extern IntPtr wls_getWellData();

        [DllImport("libs\\WLSDLL.dll")]
        private static extern int wls_startBootload();

        [DllImport("libs\\WLSDLL.dll")]
        private static extern int wls_rptBootloadVersion();

        [DllImport("libs\\WLSDLL.dll")]
        private static extern IntPtr wls_getMotorData();

        [DllImport("libs\\WLSDLL.dll")]
        private static extern IntPtr wls_getEEPROMData();

        [DllImport("libs\\WLSDLL.dll")]
        private static extern int wls_reportBadStatusCount();

        [DllImport("libs\\WLSDLL.dll")]
        private static extern int wls_setBootDogDisable(int val);
        [DllImport("libs\\WLSDLL.dll")]
        private static extern int wls_setLidSwitchBypass(int val);

        #endregion


        #region Helper Properties


        /// <summary>
        /// Read on each connect event: while set, a connection reports Updating instead of
        /// comparing firmware versions; UpdateDevice clears it.
        /// </summary>
        private static bool FWUpdatePending { get; set; }
        /// <summary>
        /// Set when a test is running at a disconnect; the next Ready or RequiresUpdate passed as a
        /// connection event stops the motor and clears it.
        /// </summary>
        private static bool CancelTestPending { get; set; }

        /// <summary>
        /// Copies the native status struct into a managed value; DoWaterTest reads its Switches bit
        /// 0x04 and its Stopped field. Each call takes a fresh copy, so later changes on the device
        /// are not reflected in an earlier result.
        /// </summary>
        public static TDLLStatusData wls_getStatusStruct()
        {
            IntPtr ptr = wls_getMotorData();
            return (TDLLStatusData)Marshal.PtrToStructure(ptr, typeof(TDLLStatusData));
        }

        /// <summary>
        /// Same copy-out pattern as wls_getStatusStruct, for the EEPROM struct.
        /// </summary>
        public static TDLLEEPROMData wls_getEEPROMStruct()
        {
            IntPtr ptr = wls_getEEPROMData();
            return (TDLLEEPROMData)Marshal.PtrToStructure(ptr, typeof(TDLLEEPROMData));
        }

        /// <summary>
        /// The single state object handed out by Ping; only UpdateStatus and the callback write to
        /// it, and its option lists tell a client which actions are currently allowed.
        /// </summary>
        private static MeterStateV2 StateV2 { get; set; }

        #endregion


        #region Callbacks and Delegates
        /// <summary>
        /// Field initializers run before the constructor body, so the delegate exists when the
        /// constructor hands it to wls_setCallBackFunc, and the field keeps it alive as long as
        /// this object.
        /// </summary>
        private WLSCallback callback = new WLSCallback(updateTestStatus);
        /// <summary>
        /// StdCall has to match the calling convention the native library uses when it invokes the
        /// function pointer.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate void WLSCallback(Int32 cbCode, Int32 cbVal);

        /// <summary>
        /// Static handler for every native event: cbCode selects the event and cbVal carries its
        /// value. It writes cbVal into Progress first for every code, so status events briefly
        /// leave a raw number there; a connect event (15, 257) sets Progress to 257 until the Ready
        /// branch resets it to 0.
        /// </summary>
        private static void updateTestStatus(int cbCode, int cbVal)
        {


            Log.Write(string.Format("SC - Start Callback: {0}, {1}, {2}", StateV2.Status, cbCode, cbVal),
                LogLevel.Debug, true, "yyyy-MM-dd__hh-mm-ss_tt");

            //Progress anyway
            StateV2.Progress = cbVal;

            switch (cbCode)
            {
                case WLS_CALLBACK_TEST_DONE:
                    // Results are read only when cbVal is 1 (test completed). A stopped test (0)
                    // goes straight to Ready without reading them.
                    if (cbVal == 1)
                    {
                        //done - so read results and store them
                        TTestResults testResults = (TTestResults)Marshal.PtrToStructure(wls_reportTestResults(), typeof(TTestResults));
                        // Entries with a null or empty name are skipped; every other entry is
                        // wrapped as a WLSResult and appended to the shared Results list.
                        foreach (Tresults tr in testResults.results)
                        {
                            if (tr.name != null && string.Empty != Convert.ToString(tr.name))
                            {
                                WLSResult r = new WLSResult(tr);
                                Results.Add(r);
                            }
                        }
                    }

                    // Both a completed and a stopped test end in Ready. UpdateStatus applies it
                    // only if the meter is not Offline, and the Ready branch then offers the log
                    // action if any result was stored.
                    UpdateStatus(MeterStatus.Ready);
                    break;

                // test step / test progress  
                case WLS_CALLBACK_TEST_PROG:
                    // Busy keeps the test options hidden and copies cbVal into both Progress and
                    // Task.Progress.
                    UpdateStatus(MeterStatus.Busy, cbVal);
                    break;

                // bootload prog
                case WLS_CALLBACK_BL_PROG:
                    // Bootloader progress goes through the Updating branch, which is ignored if
                    // the state is already Offline.
                    UpdateStatus(MeterStatus.Updating, cbVal);
                    break;

                // bootload done 
                case WLS_CALLBACK_BL_DONE:
                    // A non-zero bootloader status goes through MeterError, which logs and falls
                    // back to Ready; zero sets Offline, which zeroes both firmware numbers until
                    // the next connect event reads them again.
                    if (cbVal != 0)
                    {
                        UpdateStatus(MeterStatus.MeterError);
                    }
                    else
                    {
                        UpdateStatus(MeterStatus.Offline);
                    }
                    break;

                // DLL status change
                case 15:  //WLS_CALLBACK_STATUS_CHANGE
                    // Only 257 is treated as connected; every other value of this event is handled
                    // as a disconnect.
                    if (cbVal == 257) //connected
                    {
                        try
                        {
                            // Both versions are read from the device on every connect; the
                            // comparison below parses their string forms.
                            StateV2.AvailFirmware = wls_rptBootloadVersion();
                            StateV2.CurrentFirmware = wls_rptFWVersion();

                            // A pending update wins over the version check; otherwise older
                            // current firmware than available gives RequiresUpdate (current 1.2
                            // against available 1.3). Ready and RequiresUpdate are passed as
                            // connection events, which lets them leave Offline and stop a test
                            // flagged by CancelTestPending; Updating is not, so it takes effect
                            // only if the state is not already Offline.
                            if (FWUpdatePending)
                            { UpdateStatus(MeterStatus.Updating); }
                            else if (
                                (Version.Parse(StateV2.CurrentFirmwareString) <
                                Version.Parse(StateV2.AvailFirmwareString))
                                )
                            { UpdateStatus(MeterStatus.RequiresUpdate, 0, true); }
                            else
                            { UpdateStatus(MeterStatus.Ready, 0, true); }

                            Log.Write(string.Format("++ SC Connected - FW:{0} ++", StateV2.CurrentFirmwareString),
                                LogLevel.Monitor, true, "yyyy-MM-dd__hh-mm-ss_tt");
                        }
                        catch (Exception e)
                        {
                            Log.Write(e.Message, LogLevel.Error, true, "yyyy-MM-dd__hh-mm-ss_tt");
                            Log.Write(e.StackTrace, LogLevel.Debug, true, "yyyy-MM-dd__hh-mm-ss_tt");
                            UpdateStatus(MeterStatus.Offline);
                            Log.Write("++ SC Not Connected ++", LogLevel.Monitor, true, "yyyy-MM-dd__hh-mm-ss_tt");
                        }
                    }
                    else
                    {
                        Log.Write(string.Format("++ SC Disconnected with cbVal = {0} ++", cbVal),
                            LogLevel.Monitor, true, "yyyy-MM-dd__hh-mm-ss_tt");

                        // A disconnect in the middle of a test flags it for cancelling and records
                        // the lost connection before the state goes Offline.
                        if (MeterStatus.Busy == StateV2.Status)
                        {
                            CancelTestPending = true;
                            Errors.Add(new ErrorListV2 { Code = 11, Source = 1, Details = "Meter Conenction lost", Severity = SeverityLevel.Error });
                        }

                        UpdateStatus(MeterStatus.Offline);
                    }
                    break;

                // PNP registration status 
                case 16:
                    // Registration results are only logged: 1 failed, 2 succeeded, anything else
                    // no status; the state is not changed.
                    if (cbVal == 1)
                    {
                        Log.Write("++ SC -- PNP Registration Failed ++", LogLevel.Error, true, "yyyy-MM-dd__hh-mm-ss_tt");
                    }
                    else if (cbVal == 2)
                    {
                        Log.Write("++ SC -- PNP Registration Success ++", LogLevel.Monitor, true, "yyyy-MM-dd__hh-mm-ss_tt");
                    }
                    else
                    {
                        Log.Write("++ SC -- PNP Registration No Status ++", LogLevel.Monitor, true, "yyyy-MM-dd__hh-mm-ss_tt");
                    }
                    break;

                /* ALL DONE?  JUST IGNORE ANY OU ARE NOT HANDLING */
                case WLS_CALLBACK_TEST_STEP:
                // Step numbers and unknown codes change nothing beyond the Progress write at the
                // top.
                default:
                    //not important at this point so ignore
                    break;
            }

            Log.Write(string.Format("SC - End Callback: {0}, {1}, {2}", StateV2.Status, cbCode, cbVal),
                LogLevel.Debug, true, "yyyy-MM-dd__hh-mm-ss_tt");
        }
        #endregion


        #region Contructors

        /// <summary>
        /// Order matters here: register as SpinDisk.Meter, reset the shared state to Offline with
        /// every action list empty, create the lists, then start the library and hook the callback.
        /// The state leaves Offline only through a connection event delivered by that callback.
        /// </summary>
        public SpinClassicDevice(IntPtr Handle)
        {
            SpinDisk.Meter = this;
            StateV2 = new MeterStateV2
            {
                Name = "WaterLink Spin"
            };

            UpdateStatus(MeterStatus.Offline);

            // The lists exist before the callback is set, as its connection event reads them.
            Results = new List<TestResult>(10);
            Errors = new List<ErrorListV2>();

            // The window handle is passed to the library as a 32-bit value via ToInt32.
            wls_initDevice(Handle.ToInt32());
            // A return of 0 is logged as success; any other code is logged with its value, and
            // construction continues either way.
            int callbackResult = wls_setCallBackFunc(callback);     // WlsCallBack
            if (callbackResult == 0)
            { Log.Write(string.Format("++ SC - Callback Set - Handle: {0} ++", Handle), LogLevel.Monitor, true, "yyyy-MM-dd__hh-mm-ss_tt"); }
            else
            { Log.Write(string.Format("++ SC - Callback Not Set - Code: {0} ++", callbackResult), LogLevel.Monitor, true, "yyyy-MM-dd__hh-mm-ss_tt"); }

            // Twenty-eight entries, so DoWaterTest accepts reagent values 0 to 27.
            DiscOptions = new List<SpinDisk>
            {
                new Discs.Disk102(),
                new Discs.Disk103(),
                new Discs.Disk201(),
                new Discs.Disk202(),
                new Discs.Disk203(),
                new Discs.Disk301(),
                new Discs.Disk302(),
                new Discs.Disk303(),
                new Discs.Disk401(),
                new Discs.Disk402(),
                new Discs.Disk501(),
                new Discs.Disk503(),
                new Discs.Disk601(),
                new Discs.Disk603(),
                new Discs.Disk26722BIO(),
                new Discs.Disk26723BIO(),
                new Discs.Disk26724BIO(),
                new Discs.Disk26725BIO(),
                new Discs.DiscAquariumDemo(),
                new Discs.DiskQ101(),
                new Discs.DiskCalCheck(),
                new Discs.Disk104(),
                new Discs.Disk204(),
                new Discs.Disk304(),
                new Discs.Disk26742BIO(),
                new Discs.Disk26744BIO(),
                new Discs.Disk101(),
                new Discs.Disk801()
            };

       }
        #endregion


        #region Virtual Implementation (from DeviceAPI)
        /// <summary>
        /// Single writer of status transitions. Ready and RequiresUpdate apply only if the state is
        /// not Offline or the call is a connection event; Busy and Updating apply only if not
        /// Offline; Offline always applies. Progress is used only by Busy and Updating, and any
        /// status with no case of its own falls into the Offline branch.
        /// </summary>
        private static void UpdateStatus(MeterStatus Status, int Progress = 0, bool IsConnectionEvent = false)
        {
            // Stopping here, before the new status is set, ends a test that was cut off by a
            // disconnect once the meter comes back.
            if (CancelTestPending && IsConnectionEvent)
            {
                wls_stop();
                CancelTestPending = false;
            }

            switch (Status)
            {
                case MeterStatus.Ready:
                    //Normal Refresh state.
                    Log.Write("### SC - State Set - Ready ##", LogLevel.Monitor, true, "yyyy-MM-dd__hh-mm-ss_tt");
                    // Both operands of | are evaluated, which changes nothing here since both are
                    // plain reads; the log line above is written even when this guard rejects the
                    // change.
                    if ((StateV2.Status != MeterStatus.Offline) | IsConnectionEvent)
                    {
                        StateV2.WaterTestOptions = SpinClassicDevice.WaterTestOptionsV2;

                        // The log action is offered only once at least one result exists, so an
                        // empty Results list hides "Get Last Test".
                        if (0 < Results.Count)
                        { StateV2.LogOptions = SpinClassicDevice.LogOptionsV2; }
                        else
                        { StateV2.LogOptions = SpinClassicDevice.NullLogOptionsV2; }

                        StateV2.UpdateOptions = SpinClassicDevice.NullUpdateOptionsV2;
                        StateV2.CalibrateOptions = SpinClassicDevice.NullCalibrateOptionsV2;

                        StateV2.Progress = 0;
                        StateV2.Status = MeterStatus.Ready;
                        StateV2.Task.Name = "Idle";
                        StateV2.Task.Progress = 0;
                    }
                    break;

                // RequiresUpdate hides tests and logs and offers only the update action, under the
                // same guard as Ready.
                case MeterStatus.RequiresUpdate:
                    Log.Write("### SC - State Set - RequiresUpdate ##", LogLevel.Monitor, true, "yyyy-MM-dd__hh-mm-ss_tt");
                    //Special case... Update Pending
                    if ((StateV2.Status != MeterStatus.Offline) | IsConnectionEvent)
                    {
                        //If connected to old FW and firmware supports these - then the correct functions are these
                        StateV2.WaterTestOptions = SpinClassicDevice.NullWaterTestOptionsV2;
                        StateV2.LogOptions = SpinClassicDevice.NullLogOptionsV2;
                        StateV2.UpdateOptions = SpinClassicDevice.UpdateOptionsV2;
                        StateV2.CalibrateOptions = SpinClassicDevice.NullCalibrateOptionsV2;

                        StateV2.Progress = 0;
                        StateV2.Status = MeterStatus.RequiresUpdate;
                        StateV2.Task.Name = "Idle";
                        StateV2.Task.Progress = 0;
                    }
                    break;

                case MeterStatus.Offline:
                default:
                    //Offline state... Everything defauts to NULL.
                    Log.Write("### SC - State Set - Offline ##", LogLevel.Monitor, true, "yyyy-MM-dd__hh-mm-ss_tt");
                    // Going Offline during a test flags the cancel and records error 11. Every
                    // action list is emptied and both firmware numbers are zeroed, so the next
                    // connect must read them again.
                    if (MeterStatus.Busy == StateV2.Status)
                    {
                        CancelTestPending = true;
                        Errors.Add(new ErrorListV2 { Timestamp = DateTime.Now.ToString(), Source = 1, Code = 11, Details = "Meter disconnected.", Severity = SeverityLevel.Error });
                    }

                    StateV2.Progress = 0;
                    StateV2.WaterTestOptions = SpinClassicDevice.NullWaterTestOptionsV2;
                    StateV2.LogOptions = SpinClassicDevice.NullLogOptionsV2;
                    StateV2.UpdateOptions = SpinClassicDevice.NullUpdateOptionsV2;
                    StateV2.CalibrateOptions = SpinClassicDevice.NullCalibrateOptionsV2;
                    StateV2.AvailFirmware = 0;
                    StateV2.CurrentFirmware = 0;

                    StateV2.Status = MeterStatus.Offline;
                    StateV2.Task.Name = "Idle";
                    StateV2.Task.Progress = 0;
                    break;

                // DoWaterTest sets Busy before the first series and again after each one, passing
                // the percentage of series done.
                case MeterStatus.Busy:
                    Log.Write("### SC - State Set - Busy ##", LogLevel.Monitor, true, "yyyy-MM-dd__hh-mm-ss_tt");
                    //Special case... This should never be triggered during any situation other than an actual series test
                    if (MeterStatus.Offline != StateV2.Status)
                    {
                        StateV2.WaterTestOptions = SpinClassicDevice.NullWaterTestOptionsV2;
                        StateV2.LogOptions = SpinClassicDevice.NullLogOptionsV2;
                        StateV2.UpdateOptions = SpinClassicDevice.NullUpdateOptionsV2;
                        StateV2.CalibrateOptions = SpinClassicDevice.NullCalibrateOptionsV2;

                        StateV2.Progress = Progress;
                        StateV2.Status = MeterStatus.Busy;
                        StateV2.Task.Name = "Mesuring";
                        StateV2.Task.Progress = Progress;
                    }
                    break;

                // Used for the start of UpdateDevice (progress 5) and for bootloader progress
                // callbacks.
                case MeterStatus.Updating:
                    Log.Write("### SC - State Set - Updating ##", LogLevel.Monitor, true, "yyyy-MM-dd__hh-mm-ss_tt");
                    //Special case... This should never be triggered during any situation other than an actual firmware update
                    if (MeterStatus.Offline != StateV2.Status)
                    {
                        StateV2.WaterTestOptions = SpinClassicDevice.NullWaterTestOptionsV2;
                        StateV2.LogOptions = SpinClassicDevice.NullLogOptionsV2;
                        StateV2.UpdateOptions = SpinClassicDevice.NullUpdateOptionsV2;
                        StateV2.CalibrateOptions = SpinClassicDevice.NullCalibrateOptionsV2;

                        StateV2.Progress = Progress;
                        StateV2.Status = MeterStatus.Updating;
                        StateV2.Task.Name = "Updating Firmware ...";
                        StateV2.Task.Progress = Progress;
                    }
                    break;

                // MeterError has no state of its own: after logging, it becomes Ready, subject to
                // Ready's Offline guard.
                case MeterStatus.MeterError:
                    Log.Write("*** SC - ERROR --------------------- ***", LogLevel.Error, true, "yyyy-MM-dd__hh-mm-ss_tt");
                    UpdateStatus(MeterStatus.Ready);
                    break;
            }
        }

        /// <summary>
        /// This method will 
        /// 1. Send a Test Request to the Meter.
        /// 2. Monitor the progress of the meter holding for completion to report progress back to the caller in a thread safe way - allowing Pings to check status.
        /// 3. Finish the test process and update the data source to be read via a GetLog request.
        /// 4. Return the test results directly unless there was an unhandeled error.
        /// </summary>
        /// <param name="Sample"></param>
        /// <param name="Reagent"></param>
        /// <returns></returns>
        public override APIActionResponseV2 DoWaterTest(int Sample, int Reagent)
        {
            // Arguments are checked before the try, so an out-of-range request throws without
            // touching Results, Errors or the state. Samples 0 to 3 are the pool sample codes and
            // 5 is the aquarium sample.
            if (Sample < 0 || Sample > 5)
            {
                throw new Exception("Sample Out Of Range");
            }

            // Reagent indexes DiscOptions, so with 28 discs only 0 to 27 pass.
            if (Reagent < 0 || Reagent > DiscOptions.Count() - 1)
            {
                throw new Exception("Reagent Out Of Range");
            }

            try
            {
                // After these two clears, GetLog returns nothing from an earlier test once a new
                // one has started.
                Results.Clear();
                Errors.Clear();

                // Busy applies only if the meter is not Offline; if it is Offline, the loop
                // condition below fails at once and no series runs.
                UpdateStatus(MeterStatus.Busy);
                // Static, so the selected sample is shared with the disc code for the whole run.
                SpinDisk.CurrentSample = Sample;

                SpinDisk reagent = DiscOptions[Reagent];
                TDLLStatusData CheckDLL;
                bool ReportBadStatusCount = 0 == wls_reportBadStatusCount();

                // Polls every 500 ms until bit 0x04 of Switches is clear; this wait has no time
                // limit, so the call blocks for as long as the bit stays set.
                do
                {
                    CheckDLL = wls_getStatusStruct();
                    System.Threading.Thread.Sleep(500);
                } while ((CheckDLL.Switches & 0x04) != 0);

                //These Ensure that the detla-t in the process is handeled via a wait.
                int DeltaTLimit = 2000;
                int DeltaT;
                int TickIn;
                int TickNow;

                //Here we send a list of TestSeries objects to be run.
                for (int numTest = 0; numTest < reagent.length && MeterStatus.Busy == StateV2.Status; numTest++)
                {
                    //Track time of Process 
                    TickIn = System.Environment.TickCount;

                    // A fresh status copy is taken before each series.
                    CheckDLL = wls_getStatusStruct();
                    // If bit 0x04 is set during the run, the run ends with error code 2. The Ready
                    // branch ignores its progress argument, so WLS_ERR_LID_OPEN is not stored in
                    // the state.
                    if (0 != (CheckDLL.Switches & 0x04))
                    {
                        UpdateStatus(MeterStatus.Ready, WLS_ERR_LID_OPEN);
                        Errors.Add(new ErrorListV2 { Timestamp = DateTime.Now.ToString(), Source = 1, Code = 2, Details = "Lid opened during test sequence", Severity = SeverityLevel.Error });
                        break;
                    }

                    // Stopped is checked only from the second series on (numTest > 0); when it is
                    // 1, the run ends after setting Ready.
                    if (1 == CheckDLL.Stopped && 0 < numTest)
                    {
                        UpdateStatus(MeterStatus.Ready, 5);

                        if (0 < Errors.Count())
                        { Errors.Add(new ErrorListV2 { Timestamp = DateTime.Now.ToString(), Source = 1, Code = 3, Details = "Motor stopped", Severity = SeverityLevel.Error }); }
                        break;
                    }
                    // A failing series stops the motor, but the loop goes on to the next series as
                    // long as the status is still Busy.
                    try
                    {
                        reagent.runTestSeries(numTest, Results);
                    }
                    catch (Exception)
                    {
                        wls_stop();
 
                        //For some reason this thread can trigger a task abort exception that can be taken as an error.
                        if (0 < Errors.Count())
                        { Errors.Add(new ErrorListV2 { Timestamp = DateTime.Now.ToString(), Source = 1, Code = 1, Details = "Series canceled by Service", Severity = SeverityLevel.Error }); }
                    }

                    // Progress is the share of series already done: with 4 series it reports 0,
                    // 25, 50 and 75, and Ready follows the last one instead of 100.
                    UpdateStatus(MeterStatus.Busy, numTest * 100 / reagent.length);

                    //Time out the process before starting the next... As needed.
                    TickNow = System.Environment.TickCount;
                    // Each pass takes at least DeltaTLimit (2000 ms): a series that took 1200 ms
                    // is followed by an 800 ms sleep, and one that took 2500 ms by none.
                    DeltaT = TickNow - TickIn;
                    if (DeltaT < DeltaTLimit)
                    { System.Threading.Thread.Sleep(DeltaTLimit - DeltaT); }
                }

                // Goes through SetMotorSpeed on the instance in SpinDisk.Meter, so stopping may
                // first wait up to two seconds after the last speed change.
                SpinDisk.Meter.set_spin_speed(0);
                UpdateStatus(MeterStatus.Ready);

                // Rounds each result to its own Decimals places, covering results from both the
                // completion callback and add_result.
                foreach (TestResult r in Results)
                {
                    r.Value = Math.Round(r.Value, r.Decimals);
                }

                return new APIActionResponseV2
                {
                    TestResults = Results,
                    Errors = Errors
                };
            }
            finally
            {
                // Runs even when a series or status read throws, so a failed run does not leave
                // the state Busy unless it has meanwhile gone Offline.
                UpdateStatus(MeterStatus.Ready);
            }
        }

        /// <summary>
        /// Returns the shared lists as the last test, update or callback left them.
        /// </summary>
        public override APIActionResponseV2 GetLog()
        {
            return new APIActionResponseV2
            {
                TestResults = Results,
                Errors = Errors
            };
        }

        /// <summary>
        /// Market matching is case-insensitive through ToLower, and any unrecognised market gets
        /// the pool/spa table. Each reagent Value is a DiscOptions index and each sample Value is a
        /// sample code for DoWaterTest.
        /// </summary>
        public override WaterTestOptions GetWaterTestOptions(string Market)
        {
            switch (Market.ToLower())
            {
                // Aquarium table: sample code 5 with the demo, Q101 and meter check discs (indexes
                // 18, 19 and 20).
                case "marsfish": //aquarium
                    return new WaterLinkConnectServer.DeviceAPI.WaterTestOptions
                    {
                        SampleTypes = new List<APIOption> { 
                            new APIOption
                            {
                                Name = "Aquarium",
                                Value = 5,
                                Tags = new List<string> {"fresh"}
                            }
                        },
                        ReagentTypes = new List<APIOption> {
                            
                            new APIOption
                            {
                                Name = "Aquarium Demo",
                                Value = 18,
                                Tags = new List<string> {"fresh"}
                            },
                            new APIOption
                            {
                                Name = "Q101 Series Disk",
                                Value = 19,
                                Tags = new List<string> {"fresh"}
                            },
                            new APIOption
                            {
                                Name = "Meter Check Disk",
                                Value = 20,
                                Tags = new List<string> {"fresh"}
                            }
                       }
                    };

                // Same four sample codes as the default table, limited to disc indexes 14 to 17,
                // 24 and 25 plus the check disc 20.
                case "smartlab":
                    return new WaterLinkConnectServer.DeviceAPI.WaterTestOptions
                    {
                        SampleTypes = new List<APIOption> { 
                            new APIOption { Name = "Chlorine", Value = 0, Tags = new List<string> {"chlorine"} },
                            new APIOption { Name = "Salt", Value = 1, Tags = new List<string> {"salt"}},
                            new APIOption { Name = "Bromine", Value = 2, Tags = new List<string> {"bromine"}},
                            new APIOption { Name = "Biguanide", Value = 3, Tags = new List<string> {"biguanide"}}
                        },
                        ReagentTypes = new List<APIOption> {
                            
                            new APIOption
                            {
                                Name = "26722BIO Series Halogen (CL/BR)",
                                Value = 14,
                                Tags = new List<string> {"chlorine","bromine","salt"}
                            },
                            new APIOption
                            {
                                Name = "26723BIO Series Halogen (CL/BR) Disk II",
                                Value = 15,
                                Tags = new List<string> {"chlorine","bromine","salt"}
                            },
                            new APIOption
                            {
                                Name = "26742BIO Series Halogen (CL/BR) Disk III",
                                Value = 24,
                                Tags = new List<string> {"chlorine","bromine","salt"}
                            },
                            new APIOption
                            {
                                Name = "26724BIO Biguanide Disk",
                                Value = 16,
                                Tags = new List<string> {"biguanide"}
                            },
                            new APIOption
                            {
                                Name = "26725BIO Biguanide Disk II",
                                Value = 17,
                                Tags = new List<string> {"biguanide"}
                            },
                            new APIOption
                            {
                                Name = "26744BIO Biguanide Disk III",
                                Value = 25,
                                Tags = new List<string> {"biguanide"}
                            },
                            new APIOption
                            {
                                Name = "Meter Check Disk",
                                Value = 20,
                                Tags = new List<string> {"biguanide","chlorine","bromine","salt"}
                            }
                       }
                    };

                // Value 1 selects Disk103, 21 Disk104 and 27 Disk801 in DiscOptions; the tags tie
                // each disc to the sample types it can test.
                case "pool":
                case "spa":
                default:
                    return new WaterLinkConnectServer.DeviceAPI.WaterTestOptions
                    {
                        SampleTypes = new List<APIOption> { 
                            new APIOption { Name = "Chlorine", Value = 0, Tags = new List<string> {"chlorine"} },
                            new APIOption { Name = "Salt", Value = 1, Tags = new List<string> {"salt"} },
                            new APIOption { Name = "Bromine", Value = 2, Tags = new List<string> {"bromine"} },
                            new APIOption { Name = "Biguanide", Value = 3, Tags = new List<string> {"biguanide"} } 
                        },
                        ReagentTypes = new List<APIOption> {
                            
                            // Series 103: Cl/Br/Salt
                            new APIOption { Name = "103 Series Cl/Br Disk", Value = 1, Tags = new List<string> {"chlorine","bromine","salt"} },
                            
                            // Series 104: Cl/Br/Salt
                            new APIOption { Name = "104 Series Cl/Br Disk", Value = 21, Tags = new List<string> {"chlorine","bromine","salt"} },
                            
                            // Series 203: Cl/Br/Salt with Phosphate
                            new APIOption { Name = "203 Series Cl/Br With Phosphate Disk", Value = 4, Tags = new List<string> {"chlorine","bromine","salt"} },
                            
                            // Series 204: Cl/Br/Salt with Phosphate
                            new APIOption { Name = "204 Series Cl/Br With Phosphate Disk", Value = 22, Tags = new List<string> {"chlorine","bromine","salt"} },
                            
                            // Series 303: Cl/Br/Salt with Borate
                            new APIOption { Name = "303 Series Cl/Br With Borate Disk", Value = 7, Tags = new List<string> {"chlorine","bromine","salt"} },
                            
                            // Series 304: Cl/Br/Salt with Borate
                            new APIOption { Name = "304 Series Cl/Br With Borate Disk", Value = 23, Tags = new List<string> {"chlorine","bromine","salt"} },
                            
                            // Series 402: Biguanide
                            new APIOption { Name = "402 Biguanide Disk", Value = 9, Tags = new List<string> {"biguanide"} },

                            // Series 501: 3x3 Cl/Br/Salt
                            new APIOption { Name = "501 3x3 Cl/Br Disk", Value = 10, Tags = new List<string> {"chlorine","bromine","salt"} },

                            // Series 601: 3x3 Cl/Br/Salt
                            new APIOption { Name = "601 3x3 Cl/Br Disk", Value = 12, Tags = new List<string> {"chlorine","bromine","salt"} },

                            // Series 801: Cl/Br/Salt
                            new APIOption { Name = "801 Series Cl/Br Disk", Value = 27, Tags = new List<string> {"chlorine","bromine","salt"} },

                            // Meter Check Disk
                            new APIOption { Name = "Meter Check Disk", Value = 20, Tags = new List<string> {"biguanide","chlorine","bromine","salt"} }
                       }
                    };
            }

        }

        /// <summary>
        /// MeterStateV2 is a class, so this hands out the live shared object and callers see every
        /// later change.
        /// </summary>
        public override MeterStateV2 Ping()
        {
            return StateV2;
        }

        // Reflash the meter with new firmware
        public override APIActionResponseV2 UpdateDevice(FWType type)
        {
            // Runs when a firmware type above the enum default is requested or when available
            // firmware is newer (1.4 over 1.3); otherwise the current lists come back unchanged.
            // The version check is outside the try, so an unparsable version string throws from
            // here.
            if ((default(FWType) < type) || (Version.Parse(StateV2.AvailFirmwareString) > Version.Parse(StateV2.CurrentFirmwareString)))
            {
                string logDir = Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\ALLATEC\WLC", "LOGDIR", @"C:\Logs") as string;

                Log.Write(string.Format("^^^ Fimrware Before: {0} ^^^", StateV2.CurrentFirmwareString),
                   LogLevel.Error, true, "yyyy-MM-dd__hh-mm-ss_tt");

                Log.Write(string.Format("^^^ Fimrware Target: {0} ^^^", StateV2.AvailFirmwareString),
                   LogLevel.Error, true, "yyyy-MM-dd__hh-mm-ss_tt");

                // Only Results is cleared here; Errors keeps its entries.
                Results.Clear();
                // Starts at 5 percent; bootloader progress callbacks then update the value.
                UpdateStatus(MeterStatus.Updating, 5);

                try
                {
                    // The result code is only logged, and the flow goes on to Ready whatever it
                    // is.
                    int ret = wls_startBootload();
                    Log.Write(string.Format("Bootload result code: {0}", ret),
                        LogLevel.Monitor, true, "yyyy-MM-dd__hh-mm-ss_tt");
                }
                catch (Exception e)
                {
                    Log.Write("%%%%%% Bootload Error %%%%%%%", LogLevel.Error, true, "yyyy-MM-dd__hh-mm-ss_tt");
                    Log.Write(e.Message, LogLevel.Error, true, "yyyy-MM-dd__hh-mm-ss_tt");
                    Log.Write(e.StackTrace, LogLevel.Error, true, "yyyy-MM-dd__hh-mm-ss_tt");
                }

                // CurrentFirmware is refreshed only by a connect event, so this logs the old value
                // unless a connect callback ran during the bootload.
                Log.Write(string.Format("^^^ Fimrware After: {0} ^^^", StateV2.CurrentFirmwareString),
                    LogLevel.Error, true, "yyyy-MM-dd__hh-mm-ss_tt");

                FWUpdatePending = false;
                // Ready applies only if the state is not Offline; if a bootloader-done callback
                // with status 0 already set Offline, the meter stays Offline until it reconnects.
                UpdateStatus(MeterStatus.Ready);
            }
            return new APIActionResponseV2
            {
                TestResults = Results,
                Errors = Errors
            };
        }

        /// <summary>
        /// The meter offers no calibration (its calibrate options stay empty).
        /// </summary>
        public override APIActionResponseV2 CalibrateDevice()
        {
            throw new NotSupportedException("Feature not supported");
        }

        /// <summary>
        /// Keeps motor commands at least two seconds apart by polling every 500 ms, clamps to
        /// 0–50000 (60000 becomes 50000, -10 becomes 0), and sends 0 as a stop instead of a spin.
        /// </summary>
        public override void SetMotorSpeed(int rpm)
        {
            //Assume absolute limit of 50000 as indicated as setting to "maximum" in DLL Header Files
            while (lastSpeedChange + new TimeSpan(0, 0, 2) > DateTime.Now)
            {
                System.Threading.Thread.Sleep(500);
            }

            int DesiredSpeed = Math.Max(Math.Min(rpm, 50000), 0);

            if (DesiredSpeed == 0)
            {
                wls_stop();
            }
            else
            {
                wls_spin(DesiredSpeed);
            }
            lastSpeedChange = DateTime.Now;
        }

        /// <summary>
        /// Lights the LEDs, takes one full read with up to five attempts, and returns four channels
        /// keyed 428, 525, 568 and 635, each mapping wells 1–12 to raw counts. If every attempt
        /// fails, it returns an empty dictionary and reports MeterError.
        /// </summary>
        public Dictionary<int, Dictionary<int, int>> run_scan()
        {
            Dictionary<int, Dictionary<int, int>> rval = new Dictionary<int, Dictionary<int, int>>(4);

            try
            {
                WellExplodedArray wells = new WellExplodedArray();


                // Bits 0 to 3 together give 0x0F; the LEDs are set back to 0 once the attempts are
                // over.
                wls_setLEDs((0x01 << 0) | (0x01 << 1) | (0x01 << 2) | (0x01 << 3));
                int tryCountSingle = 5;
                int ret;
                // Each attempt still waits for well data even when wls_fullSingle failed. At most
                // five attempts run, and ret keeps the last result.
                do
                {
                    ret = wls_fullSingle();

                    if (ret != 0)
                        Log.Write("SC-Full Single Failure", LogLevel.Warning, true, "yyyy-MM-dd__hh-mm-ss_tt");

                    IntPtr ptr = new IntPtr(0);

                    //Wait for Result.
                    do
                    {
                        // Polls once a second, with no limit, until the library returns a non-null
                        // pointer.
                        System.Threading.Thread.Sleep(1000);
                        ptr = wls_getWellData();
                    }
                    while (IntPtr.Zero == ptr);

                    wells = (WellExplodedArray)Marshal.PtrToStructure(ptr, typeof(WellExplodedArray));
                    tryCountSingle--;
                } while (tryCountSingle > 0 && ret != 0);
                wls_setLEDs(0);

                // Flat array layout: channel g (0–3 in the order below) and well w (1–12) sit at
                // index g*12 + w - 1, so channel 525, well 3 is wells[14].
                if (ret == 0)
                {
                    rval.Add(428, new Dictionary<int, int>(12));
                    rval[428].Add(1, wells.wells[0]);
                    rval[428].Add(2, wells.wells[1]);
                    rval[428].Add(3, wells.wells[2]);
                    rval[428].Add(4, wells.wells[3]);
                    rval[428].Add(5, wells.wells[4]);
                    rval[428].Add(6, wells.wells[5]);
                    rval[428].Add(7, wells.wells[6]);
                    rval[428].Add(8, wells.wells[7]);
                    rval[428].Add(9, wells.wells[8]);
                    rval[428].Add(10, wells.wells[9]);
                    rval[428].Add(11, wells.wells[10]);
                    rval[428].Add(12, wells.wells[11]);

                    rval.Add(525, new Dictionary<int, int>(12));
                    rval[525].Add(1, wells.wells[12]);
                    rval[525].Add(2, wells.wells[13]);
                    rval[525].Add(3, wells.wells[14]);
                    rval[525].Add(4, wells.wells[15]);
                    rval[525].Add(5, wells.wells[16]);
                    rval[525].Add(6, wells.wells[17]);
                    rval[525].Add(7, wells.wells[18]);
                    rval[525].Add(8, wells.wells[19]);
                    rval[525].Add(9, wells.wells[20]);
                    rval[525].Add(10, wells.wells[21]);
                    rval[525].Add(11, wells.wells[22]);
                    rval[525].Add(12, wells.wells[23]);

                    rval.Add(568, new Dictionary<int, int>(12));
                    rval[568].Add(1, wells.wells[24]);
                    rval[568].Add(2, wells.wells[25]);
                    rval[568].Add(3, wells.wells[26]);
                    rval[568].Add(4, wells.wells[27]);
                    rval[568].Add(5, wells.wells[28]);
                    rval[568].Add(6, wells.wells[29]);
                    rval[568].Add(7, wells.wells[30]);
                    rval[568].Add(8, wells.wells[31]);
                    rval[568].Add(9, wells.wells[32]);
                    rval[568].Add(10, wells.wells[33]);
                    rval[568].Add(11, wells.wells[34]);
                    rval[568].Add(12, wells.wells[35]);

                    rval.Add(635, new Dictionary<int, int>(12));
                    rval[635].Add(1, wells.wells[36]);
                    rval[635].Add(2, wells.wells[37]);
                    rval[635].Add(3, wells.wells[38]);
                    rval[635].Add(4, wells.wells[39]);
                    rval[635].Add(5, wells.wells[40]);
                    rval[635].Add(6, wells.wells[41]);
                    rval[635].Add(7, wells.wells[42]);
                    rval[635].Add(8, wells.wells[43]);
                    rval[635].Add(9, wells.wells[44]);
                    rval[635].Add(10, wells.wells[45]);
                    rval[635].Add(11, wells.wells[46]);
                    rval[635].Add(12, wells.wells[47]);
                }
                else
                {
                    // After five failed attempts the error is recorded and the meter goes through
                    // MeterError to Ready, with rval left empty.
                    Errors.Add(new ErrorListV2 { Timestamp = DateTime.Now.ToString(), Source = 1, Code = 4, Details = "Series cancled due to repeted Full Sungle failure" });
                    UpdateStatus(MeterStatus.MeterError);
                }

                TDefaultBlanks DB = new TDefaultBlanks
                {
                    led428 = 0,
                    led525 = 0,
                    led568 = 0,
                    led635 = 0
                };
                // Applies only when every blank exceeds 1000. For each channel, if well 12 reads
                // above 100 and well 11 is below 85% of that channel's blank, well 11 is replaced
                // by the blank: a blank of 2000 gives a threshold of 1700, so a reading of 1500
                // becomes 2000.
                if (DB.led428 > 1000 && DB.led525 > 1000 && DB.led568 > 1000 && DB.led635 > 1000)
                {
                    if (rval[428][12] > 100 && rval[428][11] < (0.85 * DB.led428))
                    { rval[428][11] = DB.led428; }

                    if (rval[525][12] > 100 && rval[525][11] < (0.85 * DB.led525))
                    { rval[525][11] = DB.led525; }

                    if (rval[568][12] > 100 && rval[568][11] < (0.85 * DB.led568))
                    { rval[568][11] = DB.led568; }

                    if (rval[635][12] > 100 && rval[635][11] < (0.85 * DB.led635))
                    { rval[635][11] = DB.led635; }
                }

                //StringBuilder implementation for serialization 
                StringBuilder sb = new StringBuilder();
                // One log line per channel: the key, then the twelve values, each followed by ",
                // ". The inner loop reads keys 1..Count, so wells must be numbered consecutively
                // from 1.
                foreach (KeyValuePair<int, Dictionary<int, int>> item in rval)
                {
                    sb.Append(string.Format("{0}, ", item.Key));
                    for (int i = 1; i <= item.Value.Count; i++)
                    {
                        sb.Append(string.Format("{0}, ", item.Value[i]));
                    }

                    sb.Append("\n");
                }

                System.Web.Script.Serialization.JavaScriptSerializer jsSerializer =
                    new System.Web.Script.Serialization.JavaScriptSerializer();

                Log.Write(sb.ToString(), LogLevel.Error, true, "yyyy-MM-dd__hh-mm-ss_tt");
            }
            catch (Exception e)
            {
                // Any exception, for example from marshalling or indexing, is logged and becomes
                // MeterError; whatever rval holds so far is still returned.
                Log.Write(e.Message, LogLevel.Error, true, "yyyy-MM-dd__hh-mm-ss_tt");
                Log.Write(e.StackTrace, LogLevel.Error, true, "yyyy-MM-dd__hh-mm-ss_tt");
                UpdateStatus(MeterStatus.MeterError);
            }

            return rval;
        }

        public void add_result(string _name, float _value, string _units, char _range, float _decimals)
        {
            // Appends to the shared Results list. The float is converted to decimal and rounded to
            // _decimals places, which Convert.ToInt32 rounds to a whole number, so 7.456f with 2.0
            // gives 7.46; the range char becomes the State string.
            Results.Add(new TestResult()
            {
                Name = _name,
                Value = decimal.Round(Convert.ToDecimal(_value), Convert.ToInt32(_decimals)),
                Units = _units,
                State = Convert.ToString(_range),
                Decimals = Convert.ToInt32(_decimals)
            });
        }


        #region Standard Disposable Members
        public override void Dispose()
        {
            // Releases the native device now and suppresses the finalizer, so the GC does not call
            // wls_destroyDevice a second time.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public void Dispose(bool disposing)
        {
            // The same release runs whatever the disposing flag is.
            Log.Write("%%% SC - Disposed %%%", LogLevel.Monitor, true, "yyyy-MM-dd__hh-mm-ss_tt");
            wls_destroyDevice();
        }

        ~SpinClassicDevice()
        {
            // Runs only if Dispose was not called, and then releases the native device from the
            // finalizer.
            Log.Write("%%% SC - Destroyed %%%", LogLevel.Monitor, true, "yyyy-MM-dd__hh-mm-ss_tt");
            wls_destroyDevice();
        }
        #endregion

        //Interface Implementation with AllaTecMeter

        public void set_spin_speed(int rpm)
        {
            // Routes through SetMotorSpeed, so this path also gets the clamping and the two-second
            // spacing.
            SetMotorSpeed(rpm);
        }

        public override MesurmentGrid Mesure()
        {
            //Scan...
            Dictionary<int, Dictionary<int, int>> OriginalScanner = run_scan();
            MesurmentGrid NewScanner = new MesurmentGrid();

            foreach (KeyValuePair<int, Dictionary<int, int>> pair in OriginalScanner)
            {
                foreach (KeyValuePair<int, int> well in pair.Value)
                {
                    NewScanner.SetMesurment(pair.Key, well.Key, well.Value);
                }
            }


            System.Web.Script.Serialization.JavaScriptSerializer jsSerializer =
            new System.Web.Script.Serialization.JavaScriptSerializer();
            Log.Write(jsSerializer.Serialize(NewScanner), LogLevel.Error, true, "yyyy-MM-dd__hh-mm-ss_tt");

            return NewScanner;
        }
        #endregion

        #region API Options
        /// <summary>
        /// Published while Ready, with one entry per disc and sample pair. The URL carries the
        /// DiscOptions index as reagent and the sample code: reagent 21 with sample 2 gives
        /// "/watertest?reagent=21,sample=2" (104 series, bromine). Samples follow
        /// GetWaterTestOptions: 0 chlorine, 1 salt, 2 bromine, 3 biguanide.
        /// </summary>
        private static readonly List<APIOptionV2> WaterTestOptionsV2 = new List<APIOptionV2>
            {
                // Series 103: Cl / Br / Salt
                new APIOptionV2 {
                    Name = "103 Series / Chlorine",
                    URL = string.Format("/watertest?reagent={0},sample={1}", 1, 0),
                    Tags = new List<string> {"Chlorine Pool"}
                },
                new APIOptionV2 {
                    Name = "103 Series / Bromine",
                    URL = string.Format("/watertest?reagent={0},sample={1}", 1, 2),
                    Tags = new List<string> {"Bromine Pool"}
                },
                new APIOptionV2 {
                    Name = "103 Series / Salt",
                    URL = string.Format("/watertest?reagent={0},sample={1}", 1, 1),
                    Tags = new List<string> { "Salt Pool"}
                },

                // Series 104: Cl / Br / Salt
                new APIOptionV2 {
                    Name = "104 Series / Chlorine",
                    URL = string.Format("/watertest?reagent={0},sample={1}", 21, 0),
                    Tags = new List<string> {"Chlorine Pool"}
                },
                new APIOptionV2 {
                    Name = "104 Series / Bromine",
                    URL = string.Format("/watertest?reagent={0},sample={1}", 21, 2),
                    Tags = new List<string> {"Bromine Pool"}
                },
                new APIOptionV2 {
                    Name = "104 Series / Salt",
                    URL = string.Format("/watertest?reagent={0},sample={1}", 21, 1),
                    Tags = new List<string> {"Salt Pool"}
                },

                // Series 203: Cl / Br / Salt with Phosphate
                new APIOptionV2 {
                    Name = "203 Series / Chlorine",
                    URL = string.Format("/watertest?reagent={0},sample={1}", 4, 0),
                    Tags = new List<string> {"Chlorine Pool"}
                },
                new APIOptionV2 {
                    Name = "203 Series / Bromine",
                    URL = string.Format("/watertest?reagent={0},sample={1}", 4, 2),
                    Tags = new List<string> {"Bromine Pool"}
                },
                new APIOptionV2 {
                    Name = "203 Series / Salt",
                    URL = string.Format("/watertest?reagent={0},sample={1}", 4, 1),
                    Tags = new List<string> {"Salt Pool"}
                },

                // Series 204: Cl / Br / Salt with Phosphate
                new APIOptionV2 {
                    Name = "204 Series / Chlorine",
                    URL = string.Format("/watertest?reagent={0},sample={1}", 22, 0),
                    Tags = new List<string> {"Chlorine Pool"}
                },
                new APIOptionV2 {
                    Name = "204 Series / Bromine",
                    URL = string.Format("/watertest?reagent={0},sample={1}", 22, 2),
                    Tags = new List<string> {"Bromine Pool"}
                },
                new APIOptionV2 {
                    Name = "204 Series / Salt",
                    URL = string.Format("/watertest?reagent={0},sample={1}", 22, 1),
                    Tags = new List<string> {"Salt Pool"}
                },

                // Series 303: Cl / Br / Salt with Borate
                new APIOptionV2 {
                    Name = "303 Series / Chlorine",
                    URL = string.Format("/watertest?reagent={0},sample={1}", 7, 0),
                    Tags = new List<string> {"Chlorine Pool"}
                },
                new APIOptionV2 {
                    Name = "303 Series / Bromine",
                    URL = string.Format("/watertest?reagent={0},sample={1}", 7, 2),
                    Tags = new List<string> {"Bromine Pool"}
                },
                new APIOptionV2 {
                    Name = "303 Series / Salt",
                    URL = string.Format("/watertest?reagent={0},sample={1}", 7, 1),
                    Tags = new List<string> {"Salt Pool"}
                },

                // Series 304: Cl / Br / Salt with Borate
                new APIOptionV2 {
                    Name = "304 Series / Chlorine",
                    URL = string.Format("/watertest?reagent={0},sample={1}", 23, 0),
                    Tags = new List<string> {"Chlorine Pool"}
                },
                new APIOptionV2 {
                    Name = "304 Series / Bromine",
                    URL = string.Format("/watertest?reagent={0},sample={1}", 23, 2),
                    Tags = new List<string> {"Bromine Pool"}
                },
                new APIOptionV2 {
                    Name = "304 Series / Salt",
                    URL = string.Format("/watertest?reagent={0},sample={1}", 23, 1),
                    Tags = new List<string> {"Salt Pool"}
                },

                // Series 402: Biguanide
                new APIOptionV2 {
                    Name = "402 Series / Biguanide",
                    URL = string.Format("/watertest?reagent={0},sample={1}", 9, 3),
                    Tags = new List<string> {"Biguanide Pool"}
                },

                // Series 501: 3x3 Cl / Br / Salt
                new APIOptionV2 {
                    Name = "501 Series / Chlorine",
                    URL = string.Format("/watertest?reagent={0},sample={1}", 10, 0),
                    Tags = new List<string> {"Chlorine Pool"}
                },
                new APIOptionV2 {
                    Name = "501 Series / Bromine",
                    URL = string.Format("/watertest?reagent={0},sample={1}", 10, 2),
                    Tags = new List<string> {"Bromine Pool"}
                },
                new APIOptionV2 {
                    Name = "501 Series / Salt",
                    URL = string.Format("/watertest?reagent={0},sample={1}", 10, 1),
                    Tags = new List<string> {"Salt Pool"}
                },

                // Series 601: 3x3 Cl / Br / Salt
                new APIOptionV2 {
                    Name = "601 Series / Chlorine",
                    URL = string.Format("/watertest?reagent={0},sample={1}", 12, 0),
                    Tags = new List<string> {"Chlorine Pool"}
                },
                new APIOptionV2 {
                    Name = "601 Series / Bromine",
                    URL = string.Format("/watertest?reagent={0},sample={1}", 12, 2),
                    Tags = new List<string> {"Bromine Pool"}
                },
                new APIOptionV2 {
                    Name = "601 Series / Salt",
                    URL = string.Format("/watertest?reagent={0},sample={1}", 12, 1),
                    Tags = new List<string> {"Salt Pool"}
                },

                // Series 801: Cl / Br / Salt
                new APIOptionV2 {
                    Name = "801 Series / Chlorine",
                    URL = string.Format("/watertest?reagent={0},sample={1}", 27, 0),
                    Tags = new List<string> {"Chlorine Pool"}
                },
                new APIOptionV2 {
                    Name = "801 Series / Bromine",
                    URL = string.Format("/watertest?reagent={0},sample={1}", 27, 2),
                    Tags = new List<string> {"Bromine Pool"}
                },
                new APIOptionV2 {
                    Name = "801 Series / Salt",
                    URL = string.Format("/watertest?reagent={0},sample={1}", 27, 1),
                    Tags = new List<string> {"Salt Pool"}
                },

                // Meter Check Disk
                new APIOptionV2 {
                    Name = "Meter Check Disk",
                    URL = string.Format("/watertest?reagent={0},sample={1}", 20, 0),
                    Tags = new List<string> {"Chlorine Pool","Bromine Pool","Salt Pool"}
                }
            };
        /// <summary>
        /// The empty lists are shared static instances that UpdateStatus assigns to hide an action
        /// group, so adding to one would show that entry in every state that uses it.
        /// </summary>
        private static readonly List<APIOptionV2> NullWaterTestOptionsV2 = new List<APIOptionV2>();

        /// <summary>
        /// Offered only while Ready and while Results holds at least one entry.
        /// </summary>
        private static readonly List<APIOptionV2> LogOptionsV2 = new List<APIOptionV2>
            {
                new APIOptionV2 {
                    Name = "Get Last Test",
                    URL = "/log",
                    Tags = new List<string> { "log", "previous"}
                }
            };
        private static readonly List<APIOptionV2> NullLogOptionsV2 = new List<APIOptionV2>();

        /// <summary>
        /// Offered only in the RequiresUpdate state.
        /// </summary>
        private static readonly List<APIOptionV2> UpdateOptionsV2 = new List<APIOptionV2>
            {
                new APIOptionV2 {
                    Name = "Update Meter",
                    URL = "/update",
                    Tags = new List<string> {"required"}
                }
            };
        private static readonly List<APIOptionV2> NullUpdateOptionsV2 = new List<APIOptionV2>();

        /// <summary>
        /// Every branch of UpdateStatus assigns this empty list, so calibration is never offered,
        /// in line with CalibrateDevice throwing.
        /// </summary>
        private static readonly List<APIOptionV2> NullCalibrateOptionsV2 = new List<APIOptionV2>();
        #endregion
    }
}
