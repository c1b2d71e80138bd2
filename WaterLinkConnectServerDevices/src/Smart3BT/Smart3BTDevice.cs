/*
 * Drives a meter through a native library and publishes its condition as one static MeterStateV2
 * that every instance shares. The constructor builds that state, initializes the device with a
 * handle and registers UpdateTestStatus as the native callback. From then on the library pushes
 * connection, test and firmware progress codes, and the callback turns them into status changes
 * through UpdateStatus, which also decides which log and update options the state offers. Ping
 * hands out that state, GetLog copies the meter's stored test logs into TestResult entries, and
 * UpdateDevice runs bootload, zero EEPROM and reboot in that order. Dispose and the finalizer both
 * release the native device.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using WaterLinkConnectServer.DeviceAPI;
using WLCTypes.Server.V2;
using WLCTypes.Server;
using System.Security.Cryptography;
using System.Runtime.InteropServices;
using static WaterLinkConnectServer.DeviceAPI.AllaTecMeter;
using AllaTec.UniversalTestFactorCodes;
using System.Diagnostics;

namespace WaterLinkConnectServer.Devices.Smart3BT
{
    class Smart3BTDevice : AllaTecMeter
    {
        #region V2
        /// <summary>
        /// Static because the static callback must reach it; each constructor call replaces it, so
        /// all instances and the callback share whichever state was built last.
        /// </summary>
        private static WLCTypes.Server.V2.MeterStateV2 StateV2 { get; set; }
        #endregion
        #region Cached Options
        /// <summary>
        /// UpdateStatus assigns these shared list instances by reference, so a change to one shows
        /// in every state that offers it; the empty Null lists are how an option is withdrawn.
        /// </summary>
        private static readonly List<APIOptionV2> LogOptionsV2 = new List<APIOptionV2>() { new APIOptionV2() { Name = "Get Log", URL = "/log", Tags = new List<string>() { "log" } } };
        private static readonly List<APIOptionV2> NullLogOptionsV2 = new List<APIOptionV2>();
        private static readonly List<APIOptionV2> UpdateOptionsV2 = new List<APIOptionV2>() { new APIOptionV2() { Name = "Update Meter", URL = "/update", Tags = new List<string>() { "update", "required" } } };
        private static readonly List<APIOptionV2> NullUpdateOptionsV2 = new List<APIOptionV2>();

        #endregion
        /// <summary>
        /// Set when a connection drop arrives while the status is UPDATING. While it is true, a
        /// reconnect or a failed version parse keeps the meter in UPDATING with the task named
        /// Rebooting, instead of working out READY, UPTODATE or OFFLINE. UpdateDevice is the only
        /// place that clears it.
        /// </summary>
        private static bool FWUpdatePending = false;

        /// <summary>
        /// Responses from GetLog and UpdateDevice return this list by reference, and both methods
        /// clear it first, so a list a caller kept from one call is emptied by the next.
        /// </summary>
        private List<TestResult> Results;
        private List<ErrorListV2> Errors;

        /// <summary>
        /// Codes the native callback sends in cbCode; UpdateTestStatus also matches 7, 15 and 16 as
        /// literals.
        /// </summary>
        private const int WLS_CALLBACK_TEST_DONE = 0;
        private const int WLS_CALLBACK_TEST_PROG = 2;
        private const int WLS_CALLBACK_BL_PROG = 3;
        private const int WLS_CALLBACK_BL_DONE = 4;
        private const int WLS_CALLBACK_UPDATE_ZERO_DONE = 5;
        private const int WLS_CALLBACK_FF_PROG = 6;

        /// <summary>
        /// Entry points of the native library, loaded by relative path; most return an int code,
        /// and the three IntPtr functions return addresses that are read with
        /// Marshal.PtrToStructure.
        /// </summary>
        [DllImport(@"libs\SM3DLL.dll")]
        private static extern int sm3_initDevice(int handle);
        [DllImport(@"libs\SM3DLL.dll")]
        private static extern int sm3_destroyDevice();
        [DllImport(@"libs\SM3DLL.dll")]
        private static extern int sm3_findWls();
        [DllImport(@"libs\SM3DLL.dll")]
        private static extern int sm3_rptFWVersion();
        [DllImport(@"libs\SM3DLL.dll")]
        private static extern int sm3_startTestSequence(int Reagent, int Sample);
        [DllImport(@"libs\SM3DLL.dll")]
        private static extern int sm3_cancelTestSequence();
        /// <summary>
        /// The delegate is marshaled as a function pointer with the StdCall convention set on
        /// WLSCallback.
        /// </summary>
        [DllImport(@"libs\SM3DLL.dll")]
        private static extern int sm3_setCallBackFunc(WLSCallback TwlsCallBack);
        [DllImport(@"libs\SM3DLL.dll")]
        private static extern IntPtr sm3_getTestData();
        [DllImport(@"libs\SM3DLL.dll")]
        private static extern int sm3_setSplashScreen();
        [DllImport(@"libs\SM3DLL.dll")]
        private static extern int sm3_reboot();
        [DllImport(@"libs\SM3DLL.dll")]
        private static extern int sm3_startBootload();
        [DllImport(@"libs\SM3DLL.dll")]
        private static extern IntPtr sm3_rptBootloadVersions();
        [DllImport(@"libs\SM3DLL.dll")]
        private static extern int sm3_reportBadStatusCount();
        [DllImport(@"libs\SM3DLL.dll")]
        private static extern int sm3_updateZeroEEPROM();
        /// <summary>
        /// GetLog calls this first, then sm3_reportNextLogNum for the count, then
        /// sm3_getTestLogAddress for each index from zero up to that count; each returned address
        /// is read as one TTestLogStruct.
        /// </summary>
        [DllImport(@"libs\SM3DLL.dll")]
        private static extern int sm3_getTestLogs();
        [DllImport(@"libs\SM3DLL.dll")]
        private static extern int sm3_reportNextLogNum();
        [DllImport(@"libs\SM3DLL.dll")]
        private static extern IntPtr sm3_getTestLogAddress(int lognum);

        /// <summary>
        /// Native callback; it runs on whatever thread the library calls from. Progress is first
        /// set to the raw cbVal, except on a connection change (15), which keeps it. Branches that
        /// call UpdateStatus then overwrite it with a stage percentage.
        /// </summary>
        public static void UpdateTestStatus(int cbCode, int cbVal)
        {
            AllaTecMeter.Log.Write($"SM3 - Start Callback: { StateV2.Status }, { cbCode }, { cbVal }", LogLevel.Debug);

            if (15 != cbCode)
            {
                StateV2.Progress = cbVal;
            }

            // cbVal packs two bytes: bits 8 to 15 are the total and bits 0 to 7 the current step,
            // and higher bits are dropped. For example 0x0A03 gives Max 10 and Cur 3, so a code 2
            // callback reports 100 * 3 / 10 = 30 percent.
            int Max = (cbVal >> 8) & 0xFF;
            int Cur = cbVal & 0xFF;

            switch (cbCode)
            {
                // Codes 0, 4 and 5 change nothing beyond the raw Progress write above, and codes
                // with no case fall out of the switch the same way.
                case WLS_CALLBACK_TEST_DONE:
                    break;

                case WLS_CALLBACK_TEST_PROG:
                    // A zero total is raised to 1 so the division can't throw; the percentage is
                    // then 100 * Cur, which can exceed 100.
                    if (Max == 0) Max = 1;
                    UpdateStatus(MeterStatus.BUSY, ((100 * Cur) / Max));
                    break;
                case WLS_CALLBACK_BL_PROG:
                    // Overall progress is fixed at 25 and the raw cbVal, not a percentage, becomes
                    // the task progress; the later stages use 50 and 75 with a computed
                    // percentage.
                    UpdateStatus(MeterStatus.UPDATING, 25, "Updating Firmware ...", cbVal);
                    break;
                case WLS_CALLBACK_BL_DONE:
                    break;
                case WLS_CALLBACK_UPDATE_ZERO_DONE:
                    break;
                case WLS_CALLBACK_FF_PROG:
                    if (Max == 0) Max = 1;
                    UpdateStatus(MeterStatus.UPDATING, 50, "Updating Fonts ...", ((100 * Cur) / Max));
                    break;
                // Same byte split as code 6, reported as the stage at 75 percent.
                case 7:
                    if (Max == 0) Max = 1;
                    UpdateStatus(MeterStatus.UPDATING, 75, "Updating Text ...", ((100 * Cur) / Max));
                    break;

                // Connection change: the code treats cbVal 0x101 as connected and any other value
                // as disconnected, and both paths first refresh the firmware versions.
                case 15:

                    // Element 0 of the version block becomes the available firmware and
                    // sm3_rptFWVersion the current one; on the disconnect path,
                    // UpdateStatus(OFFLINE) zeroes both again.
                    IntPtr FWArrayPointer = sm3_rptBootloadVersions();
                    BootloadVersions FWArray = (BootloadVersions)Marshal.PtrToStructure(FWArrayPointer, typeof(BootloadVersions));
                    StateV2.AvailFirmware = FWArray.Versions[0];
                    StateV2.CurrentFirmware = sm3_rptFWVersion();

                    if(cbVal == 0x101)
                    {
                        try
                        {
                            // Version.Parse throws on a null string, a malformed one or one with a
                            // single part; the catch below then reports OFFLINE unless an update
                            // is pending.
                            Version CurVersion = Version.Parse(StateV2.CurrentFirmwareString);
                            // Major version 4 also selects the unit table that GetLog uses.
                            if (4 == CurVersion.Major)
                            {
                                StateV2.Name = "Turbidity";
                            }
                            else
                            {
                                StateV2.Name = "Smart3 BT / DC 1500";
                            }
                            if (FWUpdatePending)
                            {
                                // Progress and Task.Progress are passed back unchanged, since code
                                // 15 skipped the raw Progress write, so the stage shown before the
                                // drop stays visible.
                                UpdateStatus(MeterStatus.UPDATING, StateV2.Progress, "Rebooting ...", StateV2.Task.Progress);
                            }
                            else if (CurVersion < Version.Parse(StateV2.AvailFirmwareString))
                            {
                                // Chosen when the current firmware is older than the available
                                // one.
                                UpdateStatus(MeterStatus.UPTODATE);
                            }
                            else
                            {
                                // READY queries the meter for its log count, so this branch makes
                                // a native call from inside the callback.
                                UpdateStatus(MeterStatus.READY);
                            }
                            AllaTecMeter.Log.Write($"++ SM3 Connected - FW:{ StateV2.CurrentFirmwareString }" + 
                                $" ++", LogLevel.Monitor);
                        }
                        catch (Exception e)
                        {
                            AllaTecMeter.Log.Write(e.Message, LogLevel.Error);
                            AllaTecMeter.Log.Write(e.StackTrace, LogLevel.Debug);
                            if (FWUpdatePending)
                            {
                                UpdateStatus(MeterStatus.UPDATING, StateV2.Progress, "Rebooting ...", StateV2.Task.Progress);
                            }
                            else
                            {
                                UpdateStatus(MeterStatus.OFFLINE);
                            }
                            AllaTecMeter.Log.Write($"++ SM3 Not Connected ++", LogLevel.Monitor);
                        }
                    }
                    else
                    {
                        // Remembering a drop that happens in UPDATING makes the next connect
                        // report Rebooting instead of a freshly computed state.
                        if (MeterStatus.UPDATING == StateV2.Status)
                        {
                            FWUpdatePending = true;
                        }
                        AllaTecMeter.Log.Write($"++ SM3 Disconnected with cbVal = {cbVal} ++", LogLevel.Monitor);
                        UpdateStatus(MeterStatus.OFFLINE);
                    }
                    break;
                // Code 16 only logs the registration result; the status is untouched, though
                // Progress already took the raw cbVal above.
                case 16:
                    if(1 == cbVal)
                    {
                        AllaTecMeter.Log.Write($"++ SM3 -- PNP Registration Failed ++", LogLevel.Error);
                    }
                    else if (2 == cbVal)
                    {
                        AllaTecMeter.Log.Write($"++ SM3 -- PNP Registration Success ++", LogLevel.Monitor);
                    }
                    else
                    {
                        AllaTecMeter.Log.Write($"++ SM3 -- PNP Registration No Status ++", LogLevel.Monitor);
                    }
                    break;
            }
            AllaTecMeter.Log.Write($"SM3 - End Callback: { StateV2.Status }, { cbCode }, { cbVal }", LogLevel.Debug);
        }
        /// <summary>
        /// The field keeps the delegate reachable for as long as the instance lives; the native
        /// library holds only a function pointer, and a collected delegate would leave it calling
        /// freed code. It is initialized before the constructor body runs, so it is ready at
        /// sm3_setCallBackFunc.
        /// </summary>
        private WLSCallback callback = new WLSCallback(UpdateTestStatus);

        public Smart3BTDevice( IntPtr Handle )
        {
            Results = new List<TestResult>();
            Errors = new List<ErrorListV2>();

            // The state is built and set OFFLINE before the callback is registered, so the first
            // callback never finds StateV2 null or half-filled.
            StateV2 = new MeterStateV2()
            {
                Name = "Smart3 BT / DC 1500",
                WaterTestOptions = new List<APIOptionV2>(),
                CalibrateOptions = new List<APIOptionV2>()
            };
            UpdateStatus(MeterStatus.OFFLINE);

            // Replaces the list created above with one whose initial capacity is 12; it still
            // grows as GetLog adds entries.
            Results = new List<TestResult>(12);

            // ToInt32 throws OverflowException in a 64-bit process when the handle doesn't fit in
            // 32 bits.
            int InitResult = sm3_initDevice(Handle.ToInt32());
            int CallbackResult = sm3_setCallBackFunc(callback);
            // Either result is only logged; construction continues with the state OFFLINE.
            if (0 == CallbackResult)
            {
                AllaTecMeter.Log.Write($"++ SM3 - Callback Set - Handle: { Handle } ++", LogLevel.Monitor);
            }
            else
            {
                AllaTecMeter.Log.Write($"++ SM3 - Callback Not Set - Code: { CallbackResult } ++", LogLevel.Monitor);
            }
        }
        /// <summary>
        /// Sets Status, then resets the other fields to match it. Progress, TaskName and
        /// TaskProgress matter only for UPDATING, which uses all three, and for BUSY, which uses
        /// Progress as both overall and task progress; every other branch zeroes progress and names
        /// the task Idle. A status with no case of its own gets the OFFLINE resets but keeps the
        /// passed Status value.
        /// </summary>
        private static void UpdateStatus(MeterStatus Status, int Progress = 0, string TaskName = "Idle", int TaskProgress = 0)
        {
            StateV2.Status = Status;
            switch (Status)
            {
                case MeterStatus.OFFLINE:
                default:
                    AllaTecMeter.Log.Write($"### SM3 - State Set - Offline ##", LogLevel.Monitor);

                    StateV2.Progress = 0;
                    StateV2.LogOptions = NullLogOptionsV2;
                    StateV2.UpdateOptions = NullUpdateOptionsV2;
                    StateV2.AvailFirmware = 0;
                    StateV2.CurrentFirmware = 0;

                    StateV2.Task.Name = "Idle";
                    StateV2.Task.Progress = 0;
                    break;
                // READY leaves UpdateOptions as they were and offers the log option only when the
                // meter reports more than zero logs.
                case MeterStatus.READY:
                    AllaTecMeter.Log.Write($"### SM3 - State Set - Ready ##", LogLevel.Monitor);

                    int NumLogs = sm3_reportNextLogNum();
                    AllaTecMeter.Log.Write($"### SM3 - Check Log Number # { NumLogs } Logs found ##", LogLevel.Monitor);
                    if ( 0 < NumLogs )
                    {
                        StateV2.LogOptions = LogOptionsV2;
                    }
                    else
                    {
                        StateV2.LogOptions = NullLogOptionsV2;
                    }
                    StateV2.Progress = 0;

                    StateV2.Task.Progress = 0;
                    StateV2.Task.Name = "Idle";
                    break;
                case MeterStatus.UPTODATE:
                    AllaTecMeter.Log.Write($"### SM3 - State Set - RequiresUpdate ##", LogLevel.Monitor);
                    StateV2.LogOptions = NullLogOptionsV2;
                    // The only branch that offers UpdateOptionsV2.
                    StateV2.UpdateOptions = UpdateOptionsV2;
                    StateV2.Progress = 0;

                    StateV2.Task.Progress = 0;
                    StateV2.Task.Name = "Idle";
                    break;
                case MeterStatus.UPDATING:
                    AllaTecMeter.Log.Write($"### SM3 - State Set - Updating ##", LogLevel.Monitor);
                    StateV2.LogOptions = NullLogOptionsV2;
                    StateV2.UpdateOptions = NullUpdateOptionsV2;
                    StateV2.Progress = Progress;

                    StateV2.Task.Name = TaskName;
                    StateV2.Task.Progress = TaskProgress;
                    break;
                case MeterStatus.ERROR:
                     AllaTecMeter.Log.Write($"### SM3 - State Set - Error ##", LogLevel.Monitor);
                   StateV2.LogOptions = NullLogOptionsV2;
                    StateV2.UpdateOptions = NullUpdateOptionsV2;
                    StateV2.Progress = 0;

                    StateV2.Task.Progress = 0;
                    StateV2.Task.Name = "Idle";
                    break;
                // Reached only from test progress callbacks (code 2), with the computed
                // percentage.
                case MeterStatus.BUSY:
                    AllaTecMeter.Log.Write($"### SM3 - State Set - Busy ##", LogLevel.Monitor);
                    StateV2.LogOptions = NullLogOptionsV2;
                    StateV2.UpdateOptions = NullUpdateOptionsV2;
                    StateV2.Progress = Progress;

                    StateV2.Task.Name = "Mesuring";
                    StateV2.Task.Progress = Progress;
                    break;
            }
        }

        /// <summary>
        /// Reads every stored log from the meter. Entries whose concentration is NaN are skipped,
        /// an entry that throws is logged and skipped, and a failure outside the loop returns
        /// whatever was collected so far. Both returns give Results with a new empty error list.
        /// </summary>
        public override WLCTypes.Server.V2.APIActionResponseV2 GetLog()
        {
            try
            {
                Results.Clear();
                Errors.Clear();

                sm3_getTestLogs();
                int Expected = sm3_reportNextLogNum();
                AllaTecMeter.Log.Write($"Expected { Expected } Logs", LogLevel.Monitor);
                // Declared outside the loop so the catch can name the entry; when the failure
                // happens while building an entry, Result still holds the previous one.
                TestResult Result = new TestResult();
                for (int i = 0; i < Expected; i++)
                {
                    try
                    {
                        AllaTecMeter.Log.Write($"Getting log #{i}", LogLevel.Monitor);
                        IntPtr TestLogPtr = sm3_getTestLogAddress(i);
                        TTestLogStruct TestLog = Marshal.PtrToStructure<TTestLogStruct>(TestLogPtr);
                        int Offset = 0;
                        // A 12-hour time is moved to 24-hour form. For example, Hour 3 with IsPm 1
                        // becomes 15, and Hour 12 with IsPm 0 (12 am) becomes 0.
                        if ((0 == TestLog.Is24HourFormat) && (TestLog.Hour < 12) && (TestLog.IsPm == 1))
                        {
                            Offset = 12;
                        }
                        else if ((0 == TestLog.Is24HourFormat) && (TestLog.Hour == 12) && (TestLog.IsPm == 0))
                        {
                            Offset = -12;
                        }
                        else
                        {
                            Offset = 0;
                        }

                        // float.Equals treats NaN as equal to NaN, unlike ==, so this test does
                        // skip NaN concentrations.
                        if (!TestLog.Concentration.Equals(float.NaN))
                        {
                            // Trailing null chars are stripped from the fixed name array, and
                            // Value is rounded to Decimals places, so 1.2345 with Decimals 2 gives
                            // 1.23. Year is added to 2000 and the hour takes the offset above. The
                            // DateTime constructor throws on out-of-range parts such as Month 0,
                            // and Convert.ToDecimal throws on infinity; both are caught per entry.
                            Result = new TestResult()
                            {
                                Name = new string(TestLog.TestName).Replace("\0", string.Empty),
                                Value = Math.Round(Convert.ToDecimal(TestLog.Concentration), TestLog.Decimals),
                                Decimals = Convert.ToInt32(TestLog.Decimals),
                                TimeStamp = new DateTime(Convert.ToInt32(TestLog.Year) + 2000, Convert.ToInt32(TestLog.Month), Convert.ToInt32(TestLog.Day), Offset + Convert.ToInt32(TestLog.Hour), Convert.ToInt32(TestLog.Minute), Convert.ToInt32(TestLog.Second), DateTimeKind.Local).ToString("yyyy-MM-dd HH:mm:ss.fff"),
                                State = "="
                            };

                            // Parsed again for each entry; a malformed firmware string throws here
                            // and the entry is dropped.
                            int FW = Version.Parse(StateV2.CurrentFirmwareString).Major;
                            switch (FW)
                            {
                                // Firmware major 4 reads UnitCode with its own table; code 0 and
                                // any code not listed leave Units unset.
                                case 4:
                                    {
                                        switch (TestLog.UnitCode)
                                        {
                                            case 0:
                                                break;
                                            case 1:
                                                Result.Units = "mgL";
                                                break;
                                            case 2:
                                                Result.Units = "ppm";
                                                break;
                                            case 3:
                                                Result.Units = "DEF";
                                                break;
                                            case 4:
                                                Result.Units = "NTU";
                                                break;
                                            case 5:
                                                Result.Units = "FNU";
                                                break;
                                            case 6:
                                                Result.Units = "ASBC";
                                                break;
                                            case 7:
                                                Result.Units = "EBC";
                                                break;
                                            case 8:
                                                Result.Units = "CU";
                                                break;
                                            case 9:
                                                Result.Units = "AU";
                                                break;
                                            case 10:
                                                Result.Units = "FAU";
                                                break;
                                            case 11:
                                                Result.Units = "NTRU";
                                                break;
                                            case 12:
                                                Result.Units = "FNRU";
                                                break;
                                            case 13:
                                                Result.Units = "NULL";
                                                break;
                                        }
                                        break;
                                    }

                                // Any other major version uses this shorter table, so the same
                                // UnitCode means different units across firmware: 1 is mgL above
                                // and ppm here.
                                default:
                                    {
                                        switch (TestLog.UnitCode)
                                        {
                                            case 0:
                                                break;
                                            case 1:
                                                Result.Units = "ppm";
                                                break;
                                            case 2:
                                                Result.Units = "pH";
                                                break;
                                            case 3:
                                                Result.Units = "FAU";
                                                break;
                                            case 4:
                                                Result.Units = "ppb";
                                                break;
                                            case 5:
                                                Result.Units = "ppt";
                                                break;
                                            case 6:
                                                Result.Units = "mgL";
                                                break;
                                        }

                                        break;
                                    }
                            }
                            Results.Add(Result);
                            AllaTecMeter.Log.Write($"Got log #{i}", LogLevel.Monitor);
                        }
                    }
                    catch (Exception e)
                    {
                        AllaTecMeter.Log.Write(e.Message, LogLevel.Error);
                        AllaTecMeter.Log.Write(e.StackTrace, LogLevel.Error);
                        AllaTecMeter.Log.Write($"Bad test {Result.Name}, {Result.TimeStamp}", LogLevel.Error);
                    }
                }
            }
            catch (Exception e)
            {
                // Reached when a call before the loop throws; any results already in Results are
                // still returned.
                AllaTecMeter.Log.Write(e.Message, LogLevel.Error);
                AllaTecMeter.Log.Write(e.StackTrace, LogLevel.Error);
                return new APIActionResponseV2()
                {
                    TestResults = Results,
                    Errors = new List<ErrorListV2>()
                };
            }

            return new APIActionResponseV2()
            {
                TestResults = Results,
                Errors = new List<ErrorListV2>()
            };
        }

        public override MeterStateV2 Ping()
        {
            // Returns the shared object itself, not a copy, so its fields can change under the
            // caller as callbacks arrive.
            return StateV2;
        }

        public override WLCTypes.Server.V2.APIActionResponseV2 UpdateDevice(WLCTypes.Server.FWType type)
        {
            // Runs when type is above zero as an int, in which case the versions are not parsed at
            // all, or when the available firmware is newer; otherwise nothing happens and the
            // current Results and Errors come back. The Version.Parse calls sit outside any try,
            // so a malformed version string throws to the caller.
            if((0 < (int)type) || (Version.Parse(StateV2.AvailFirmwareString) > Version.Parse(StateV2.CurrentFirmwareString)))
            {
                var originLogDirectory = Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\ALLATEC\WLC", "LOGDIR", @"C:\Logs") as string;

                AllaTecMeter.Log.Write($"^^^ Fimrware Before: { StateV2.CurrentFirmwareString } ^^^", LogLevel.Error);
                AllaTecMeter.Log.Write($"^^^ Fimrware Target: { StateV2.AvailFirmwareString } ^^^", LogLevel.Error);
                Results.Clear();
                // UPDATING is set before bootloading, so a connection drop during the update sets
                // FWUpdatePending in the callback.
                UpdateStatus(MeterStatus.UPDATING, 0, "Preparing Update ...", 0);
                try
                {
                    // Each native step has its own try, so an exception in bootload still lets the
                    // zero EEPROM step run; a failing return code is only logged.
                    int Code = sm3_startBootload();
                    AllaTecMeter.Log.Write($"Bootload result code: { Code }", LogLevel.Monitor);
                }
                catch (Exception e)
                {
                    AllaTecMeter.Log.Write("%%%%%% Bootload Error %%%%%%%", LogLevel.Error);
                    AllaTecMeter.Log.Write(e.Message, LogLevel.Error);
                    AllaTecMeter.Log.Write(e.StackTrace, LogLevel.Error);
                }
                try
                {
                    int Code = sm3_updateZeroEEPROM();
                    AllaTecMeter.Log.Write($"Zero EEPROM result code: { Code }", LogLevel.Monitor);
                }
                catch (Exception e)
                {
                    AllaTecMeter.Log.Write(e.Message, LogLevel.Error);
                    AllaTecMeter.Log.Write(e.StackTrace, LogLevel.Error);
                }

                AllaTecMeter.Log.Write($"^^^ Fimrware After: { StateV2.CurrentFirmwareString } ^^^", LogLevel.Error);

                // Cleared before rebooting so the next connect recomputes state from the new
                // firmware versions. OFFLINE is set first, so the reboot's own drop is not taken
                // for one in the middle of the update.
                FWUpdatePending = false;
                UpdateStatus(MeterStatus.OFFLINE);
                sm3_reboot();
            }

            // After an update, Results has been cleared, so TestResults is empty.
            return new APIActionResponseV2()
            {
                TestResults = Results,
                Errors = Errors
            };
        }

        /// <summary>
        /// The meter runs its tests by itself and offers no water test, calibration, motor or
        /// scan calls: its option lists stay empty and those calls are refused.
        /// </summary>
        public override WaterTestOptions GetWaterTestOptions(string Market)
        {
            return new WaterTestOptions() { SampleTypes = new List<APIOption>(), ReagentTypes = new List<APIOption>() };
        }

        public override WLCTypes.Server.V2.APIActionResponseV2 DoWaterTest(int Sample, int Reagent)
        {
            throw new NotSupportedException("Feature not supported");
        }

        public override WLCTypes.Server.V2.APIActionResponseV2 CalibrateDevice()
        {
            throw new NotSupportedException("Feature not supported");
        }

        public override void SetMotorSpeed(int rpm)
        {
            throw new NotSupportedException("Feature not supported");
        }

        public override MesurmentGrid Mesure()
        {
            throw new NotSupportedException("Feature not supported");
        }

        public override void Dispose()
        {
            // SuppressFinalize keeps the finalizer from calling sm3_destroyDevice a second time
            // after Dispose.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        public void Dispose(bool disposing)
        {
            // The disposing flag is not read, and sm3_destroyDevice takes no argument, so nothing
            // ties the call to this particular instance.
            AllaTecMeter.Log.Write("%%% SM3 - Disposed %%%", LogLevel.Monitor);
            sm3_destroyDevice();
        }

        ~Smart3BTDevice()
        {
            // Runs only if Dispose was not called, and then on the finalizer thread.
            AllaTecMeter.Log.Write("%%% SM3 - Destroyed %%%", LogLevel.Monitor);
            sm3_destroyDevice();
        }

        /// <summary>
        /// The signature the native library calls back with, a code and a value, using the StdCall
        /// convention.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate void WLSCallback(int cbCode, int cbVal);

    }
}
