/*
 * Drives a meter through native library calls and a single native callback. The constructor resets
 * the shared state, initializes the device and registers the callback. From then on the callback
 * moves the status between OFFLINE, READY, RequiresUpdate and UPDATING as the meter connects,
 * drops or reports bootload progress, and UpdateStatus sets the options that fit each status. Ping
 * hands out that state, GetLog turns stored tests into result rows, UpdateDevice flashes firmware
 * and data parts and then reboots, and Mesure takes one raw scan. Water tests, calibration and
 * motor speed throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using WaterLinkConnectServer.DeviceAPI;
using WLCTypes.Server.V2;
using WLCTypes.Server;
using AllaTec.UniversalTestFactorCodes;

namespace WaterLinkConnectServer.Devices.SpinTouch
{
    /// <summary>
    /// Driver for the touch-screen spin meter through the native ST library. The meter runs its
    /// tests by itself: the service reads its stored tests and updates its firmware and fills.
    /// State is static because the native callback is static.
    /// </summary>
    public class SpinTouchDevice : AllaTecMeter
    {
        /// <summary>
        /// Shared with the static callback. It must be assigned before st_setCallBackFunc runs,
        /// because the callback reads it straight away.
        /// </summary>
        private static MeterStateV2 StateV2 { get; set; }

        /// <summary>
        /// These lists are shared and never changed here; UpdateStatus swaps them into the state,
        /// so an option is on offer while its list holds it, and the empty lists withdraw it
        /// without leaving null in the state.
        /// </summary>
        private static readonly List<APIOptionV2> LogOptionsV2 = new List<APIOptionV2>() { new APIOptionV2() { Name = "Get Log", URL = "/log", Tags = new List<string>() { "log" } } };
        private static readonly List<APIOptionV2> NullLogOptionsV2 = new List<APIOptionV2>();
        /// <summary>
        /// The update option carries the required tag and is set only in RequiresUpdate.
        /// </summary>
        private static readonly List<APIOptionV2> UpdateOptionsV2 = new List<APIOptionV2>() { new APIOptionV2() { Name = "Update Meter", URL = "/update", Tags = new List<string>() { "update", "required" } } };
        private static readonly List<APIOptionV2> NullUpdateOptionsV2 = new List<APIOptionV2>();

        /// <summary>
        /// Set when the meter drops while UPDATING, so the reconnect is shown as part of the update.
        /// </summary>
        private static bool FWUpdatePending = false;

        /// <summary>
        /// GetLog fills this list and hands it out as is, and UpdateDevice returns it too, so a
        /// later GetLog, or an UpdateDevice that flashes, clears the list an earlier caller
        /// received.
        /// </summary>
        private List<TestResult> Results;
        private List<ErrorListV2> Errors;

        /// <summary>
        /// Callback codes for the four bootload progress kinds; connection changes and
        /// plug-and-play registration arrive as the literal codes 15 and 16 in the switch.
        /// </summary>
        private const int WLS_CALLBACK_BL_PROG = 3;
        private const int WLS_CALLBACK_FF_PROG = 6;
        private const int WLS_CALLBACK_TEXT_PROG = 7;
        private const int WLS_CALLBACK_IMAGE_PROG = 8;

        /// <summary>
        /// Every import names the same library by the relative path libs\STDLL.dll; status calls
        /// return ints, and the pointer returns are read with Marshal.PtrToStructure.
        /// </summary>
        [DllImport(@"libs\STDLL.dll")]
        private static extern int st_initDevice(int handle);
        [DllImport(@"libs\STDLL.dll")]
        private static extern int st_destroyDevice();
        [DllImport(@"libs\STDLL.dll")]
        private static extern int st_setCallBackFunc(WLSCallback TwlsCallBack);
        [DllImport(@"libs\STDLL.dll")]
        private static extern int st_rptFWVersion();
        [DllImport(@"libs\STDLL.dll")]
        private static extern int st_rptBootloadVersion();
        /// <summary>
        /// The meter's fill versions and the bundled ones; OutdatedParts reads both as
        /// TSpinTouchFillVersions and compares them field by field.
        /// </summary>
        [DllImport(@"libs\STDLL.dll")]
        private static extern IntPtr st_rptFillVersions();
        [DllImport(@"libs\STDLL.dll")]
        private static extern IntPtr st_rptBootloadFillVersions();
        /// <summary>
        /// Read with ee_NextLogNum, it both decides whether the log option is offered and sets how
        /// many tests GetLog reads.
        /// </summary>
        [DllImport(@"libs\STDLL.dll")]
        private static extern int st_getEEPROMValue(int index);
        [DllImport(@"libs\STDLL.dll")]
        private static extern int st_getTestLogs();
        /// <summary>
        /// GetLog asks for indexes from 0 up to the ee_NextLogNum count, after calling
        /// st_getTestLogs.
        /// </summary>
        [DllImport(@"libs\STDLL.dll")]
        private static extern IntPtr st_getTestLogAddress(int lognum);
        /// <summary>
        /// Takes the combined BootFlags value as an int, as UpdateDevice builds it.
        /// </summary>
        [DllImport(@"libs\STDLL.dll")]
        private static extern int st_startBootload(int flags);
        [DllImport(@"libs\STDLL.dll")]
        private static extern int st_reboot();
        [DllImport(@"libs\STDLL.dll")]
        private static extern int st_fullSingle();
        [DllImport(@"libs\STDLL.dll")]
        private static extern IntPtr st_getWellData();

        /// <summary>
        /// Native callback; it runs on whatever thread the library calls from. Progress codes pack
        /// the total in bits 8-15 and the current step in bits 0-7, except the firmware's, which is
        /// a percentage.
        /// </summary>
        public static void UpdateTestStatus(int cbCode, int cbVal)
        {
            AllaTecMeter.Log.Write($"ST - Start Callback: { StateV2.Status }, { cbCode }, { cbVal }", LogLevel.Debug);

            // Progress keeps this raw value only for code 16, for codes the switch does not name,
            // and in the rebooting branch; every other branch replaces it through UpdateStatus.
            StateV2.Progress = cbVal;
            // Example: cbVal 0x0A03 gives Max 10 and Cur 3, which the fonts, text and images
            // stages show as 30 percent.
            int Max = (cbVal >> 8) & 0xFF;
            int Cur = cbVal & 0xFF;
            // A zero total becomes 1, so the percentages below never divide by zero.
            if (Max == 0) Max = 1;

            switch (cbCode)
            {
                // Overall Progress is fixed per stage at 20, 40, 60 and 80, while the task
                // progress carries the stage's own percentage; the firmware stage passes cbVal
                // unchanged because it is already a percentage.
                case WLS_CALLBACK_BL_PROG:
                    UpdateStatus(MeterStatus.UPDATING, 20, "Updating Firmware ...", cbVal);
                    break;
                case WLS_CALLBACK_FF_PROG:
                    UpdateStatus(MeterStatus.UPDATING, 40, "Updating Fonts ...", ((100 * Cur) / Max));
                    break;
                case WLS_CALLBACK_TEXT_PROG:
                    UpdateStatus(MeterStatus.UPDATING, 60, "Updating Text ...", ((100 * Cur) / Max));
                    break;
                case WLS_CALLBACK_IMAGE_PROG:
                    UpdateStatus(MeterStatus.UPDATING, 80, "Updating Images ...", ((100 * Cur) / Max));
                    break;

                // Connection change: 0x101 is connected, any other value a disconnect.
                case 15:
                    // Both versions are read before the status is chosen, because OutdatedParts
                    // compares them; on a disconnect, UpdateStatus(OFFLINE) sets them back to 0.
                    StateV2.AvailFirmware = st_rptBootloadVersion();
                    StateV2.CurrentFirmware = st_rptFWVersion();
                    if (cbVal == 0x101)
                    {
                        try
                        {
                            // After a drop during an update, the reconnect stays UPDATING with a
                            // Rebooting task instead of going to READY or RequiresUpdate; only
                            // UpdateDevice clears this flag.
                            if (FWUpdatePending)
                            {
                                UpdateStatus(MeterStatus.UPDATING, StateV2.Progress, "Rebooting ...", StateV2.Task.Progress);
                            }
                            else if (0 != OutdatedParts())
                            {
                                // Any outdated part gives RequiresUpdate, even fonts, text or
                                // images alone with current firmware; that offers the update
                                // option and withdraws the log option.
                                UpdateStatus(MeterStatus.RequiresUpdate);
                            }
                            else
                            {
                                UpdateStatus(MeterStatus.READY);
                            }
                            AllaTecMeter.Log.Write($"++ ST Connected - FW:{ StateV2.CurrentFirmwareString } ++", LogLevel.Monitor);
                        }
                        catch (Exception e)
                        {
                            // A failure above, such as a version string that Version.Parse
                            // rejects, leaves the meter OFFLINE.
                            AllaTecMeter.Log.Write(e.Message, LogLevel.Error);
                            AllaTecMeter.Log.Write(e.StackTrace, LogLevel.Debug);
                            UpdateStatus(MeterStatus.OFFLINE);
                            AllaTecMeter.Log.Write($"++ ST Not Connected ++", LogLevel.Monitor);
                        }
                    }
                    else
                    {
                        // Only a drop while UPDATING marks the update pending, and this check has
                        // to come before UpdateStatus(OFFLINE) below overwrites the status.
                        if (MeterStatus.UPDATING == StateV2.Status)
                        {
                            FWUpdatePending = true;
                        }
                        AllaTecMeter.Log.Write($"++ ST Disconnected with cbVal = {cbVal} ++", LogLevel.Monitor);
                        UpdateStatus(MeterStatus.OFFLINE);
                    }
                    break;
                case 16:
                    // Plug-and-play registration result: 1 failed, 2 success.
                    if (1 == cbVal)
                    {
                        AllaTecMeter.Log.Write($"++ ST -- PNP Registration Failed ++", LogLevel.Error);
                    }
                    else if (2 == cbVal)
                    {
                        AllaTecMeter.Log.Write($"++ ST -- PNP Registration Success ++", LogLevel.Monitor);
                    }
                    else
                    {
                        AllaTecMeter.Log.Write($"++ ST -- PNP Registration No Status ++", LogLevel.Monitor);
                    }
                    break;
            }
            AllaTecMeter.Log.Write($"ST - End Callback: { StateV2.Status }, { cbCode }, { cbVal }", LogLevel.Debug);
        }

        /// <summary>
        /// Kept in a field so the delegate stays reachable while native code holds the pointer.
        /// </summary>
        private WLSCallback callback = new WLSCallback(UpdateTestStatus);

        /// <summary>
        /// Because StateV2 is static, a second instance replaces the state of the first. OFFLINE is
        /// set before the callback is registered, so the first connection callback starts from
        /// withdrawn options.
        /// </summary>
        public SpinTouchDevice(IntPtr Handle)
        {
            Results = new List<TestResult>();
            Errors = new List<ErrorListV2>();

            // The water test and calibration option lists start empty, and nothing here fills
            // them.
            StateV2 = new MeterStateV2()
            {
                Name = "WaterLink Spin Touch",
                WaterTestOptions = new List<APIOptionV2>(),
                CalibrateOptions = new List<APIOptionV2>()
            };
            UpdateStatus(MeterStatus.OFFLINE);

            // The window handle goes to the library as an int; for st_setCallBackFunc a return of
            // 0 means the callback was set, and either result is only logged.
            int InitResult = st_initDevice(Handle.ToInt32());
            int CallbackResult = st_setCallBackFunc(callback);
            if (0 == CallbackResult)
            {
                AllaTecMeter.Log.Write($"++ ST - Callback Set - Handle: { Handle } ++", LogLevel.Monitor);
            }
            else
            {
                AllaTecMeter.Log.Write($"++ ST - Callback Not Set - Code: { CallbackResult } ++", LogLevel.Monitor);
            }
        }

        /// <summary>
        /// The parts whose bundled version is newer than the meter's.
        /// </summary>
        private static BootFlags OutdatedParts()
        {
            // Both blocks are read from native pointers on each call. Example: meter fonts 3
            // against bundled fonts 4 sets FONT. Firmware is compared as Version values, so 1.10
            // counts as newer than 1.9.
            TSpinTouchFillVersions Meter = Marshal.PtrToStructure<TSpinTouchFillVersions>(st_rptFillVersions());
            TSpinTouchFillVersions Bundled = Marshal.PtrToStructure<TSpinTouchFillVersions>(st_rptBootloadFillVersions());
            // Zero means nothing needs updating; the connection callback and UpdateDevice both
            // test the result against 0.
            BootFlags Parts = 0;
            if (Version.Parse(StateV2.CurrentFirmwareString) < Version.Parse(StateV2.AvailFirmwareString)) Parts |= BootFlags.FIRMWARE;
            if (Meter.Fonts < Bundled.Fonts) Parts |= BootFlags.FONT;
            if (Meter.Texts < Bundled.Texts) Parts |= BootFlags.TEXT;
            if (Meter.Images < Bundled.Images) Parts |= BootFlags.IMAGES;
            return Parts;
        }

        /// <summary>
        /// Sets the status and the options and task that go with it. Progress and TaskName are used
        /// only by UPDATING.
        /// </summary>
        private static void UpdateStatus(MeterStatus Status, int Progress = 0, string TaskName = "Idle", int TaskProgress = 0)
        {
            // Status is stored for every value, but only four values have their own branch; BUSY,
            // ERROR, InProgress and any other value take the OFFLINE settings while keeping their
            // own status.
            StateV2.Status = Status;
            switch (Status)
            {
                case MeterStatus.OFFLINE:
                default:
                    AllaTecMeter.Log.Write($"### ST - State Set - Offline ##", LogLevel.Monitor);
                    StateV2.Progress = 0;
                    StateV2.LogOptions = NullLogOptionsV2;
                    StateV2.UpdateOptions = NullUpdateOptionsV2;
                    // Going offline zeroes both firmware versions, so a state read while
                    // disconnected shows 0 for each.
                    StateV2.AvailFirmware = 0;
                    StateV2.CurrentFirmware = 0;
                    StateV2.Task.Name = "Idle";
                    StateV2.Task.Progress = 0;
                    break;
                case MeterStatus.READY:
                    AllaTecMeter.Log.Write($"### ST - State Set - Ready ##", LogLevel.Monitor);
                    // The log option is offered only when the meter holds a test.
                    int NumLogs = st_getEEPROMValue((int)TEEPROMValueEnum.ee_NextLogNum);
                    AllaTecMeter.Log.Write($"### ST - Check Log Number # { NumLogs } Logs found ##", LogLevel.Monitor);
                    // A count of 0 or less keeps the log option withdrawn.
                    StateV2.LogOptions = (0 < NumLogs) ? LogOptionsV2 : NullLogOptionsV2;
                    StateV2.UpdateOptions = NullUpdateOptionsV2;
                    StateV2.Progress = 0;
                    StateV2.Task.Progress = 0;
                    StateV2.Task.Name = "Idle";
                    break;
                case MeterStatus.RequiresUpdate:
                    AllaTecMeter.Log.Write($"### ST - State Set - RequiresUpdate ##", LogLevel.Monitor);
                    StateV2.LogOptions = NullLogOptionsV2;
                    StateV2.UpdateOptions = UpdateOptionsV2;
                    StateV2.Progress = 0;
                    StateV2.Task.Progress = 0;
                    StateV2.Task.Name = "Idle";
                    break;
                // While updating, the log and update options are both withdrawn, so neither can be
                // started again mid-update.
                case MeterStatus.UPDATING:
                    AllaTecMeter.Log.Write($"### ST - State Set - Updating ##", LogLevel.Monitor);
                    StateV2.LogOptions = NullLogOptionsV2;
                    StateV2.UpdateOptions = NullUpdateOptionsV2;
                    StateV2.Progress = Progress;
                    StateV2.Task.Name = TaskName;
                    StateV2.Task.Progress = TaskProgress;
                    break;
            }
        }

        /// <summary>
        /// Reads every stored test into Results, one result per valid entry. Tests that fail to
        /// read are logged and skipped.
        /// </summary>
        public override APIActionResponseV2 GetLog()
        {
            // Both lists are cleared first, so a failed read never returns rows from an earlier
            // call.
            Results.Clear();
            Errors.Clear();
            try
            {
                // The fetch runs before the count and the addresses are read; its return value is
                // not used.
                st_getTestLogs();
                // This is the same EEPROM count that decides the log option; 0 reads no tests.
                int Expected = st_getEEPROMValue((int)TEEPROMValueEnum.ee_NextLogNum);
                AllaTecMeter.Log.Write($"Expected { Expected } Logs", LogLevel.Monitor);
                for (int i = 0; i < Expected; i++)
                {
                    try
                    {
                        // An invalid date throws before any row is added and skips the whole test;
                        // a throw on one entry, such as Decimals outside 0 to 28 for Math.Round,
                        // keeps the rows already added from that test and drops the rest.
                        _Test Test = Marshal.PtrToStructure<_Test>(st_getTestLogAddress(i));
                        TTestTime Time = Test.TestTime;
                        // A 12-hour time is moved to 24-hour form: 3 pm becomes 15, 12 am 0, 12 pm stays 12.
                        int Hour = (0 == Time.b24) ? (Time.hr % 12) + ((1 == Time.pm) ? 12 : 0) : Time.hr;
                        // The stored year is an offset: year y becomes 2000 + y. The time is
                        // marked Local and written without a zone, in the form TestResult expects.
                        string TimeStamp = new DateTime(Time.year + 2000, Time.month, Time.day, Hour, Time.min, Time.sec, DateTimeKind.Local).ToString("yyyy-MM-dd HH:mm:ss.fff");
                        // Only the first ValidResults entries are read, and every row from one
                        // test shares its timestamp.
                        for (int r = 0; r < Test.ValidResults; r++)
                        {
                            TTestResult Entry = Test.TestResult[r];
                            // Equals is used because NaN never equals itself under ==, while
                            // float.Equals treats two NaNs as equal; NaN entries produce no row.
                            if (Entry.Value.Equals(float.NaN)) continue;
                            // The meter's test type is cast straight to a factor code, so a number
                            // with no enum member shows as that number in Name. Rounding to
                            // Decimals rounds halves to even: 7.45 at 1 decimal becomes 7.4.
                            Results.Add(new TestResult()
                            {
                                Name = ((TestFactorCode)Entry.TestType).ToString(),
                                FactorCode = (TestFactorCode)Entry.TestType,
                                Value = Math.Round(Convert.ToDecimal(Entry.Value), Entry.Decimals),
                                Decimals = Entry.Decimals,
                                TimeStamp = TimeStamp,
                                State = "="
                            });
                        }
                        AllaTecMeter.Log.Write($"Got log #{i}: disc {(TDiscNums)Test.DiscType}, sample {(TSampleNums)Test.Sanitizer}", LogLevel.Monitor);
                    }
                    catch (Exception e)
                    {
                        AllaTecMeter.Log.Write(e.Message, LogLevel.Error);
                        AllaTecMeter.Log.Write($"Bad test #{i}", LogLevel.Error);
                    }
                }
            }
            catch (Exception e)
            {
                AllaTecMeter.Log.Write(e.Message, LogLevel.Error);
                AllaTecMeter.Log.Write(e.StackTrace, LogLevel.Error);
            }
            // Errors come back as a new empty list, not as the Errors field.
            return new APIActionResponseV2()
            {
                TestResults = Results,
                Errors = new List<ErrorListV2>()
            };
        }

        /// <summary>
        /// Returns the shared state object that the callback keeps updating.
        /// </summary>
        public override MeterStateV2 Ping()
        {
            return StateV2;
        }

        /// <summary>
        /// Flashes every part for a positive FWType, else only the outdated parts. With nothing to
        /// flash it only returns the current Results and Errors.
        /// </summary>
        public override APIActionResponseV2 UpdateDevice(FWType type)
        {
            // Example: Forced or All (1 or 2) flashes all four parts, while Normal (0) flashes
            // only what OutdatedParts reports; when that is 0, nothing is flashed or rebooted.
            BootFlags Parts = (0 < (int)type) ? (BootFlags.FIRMWARE | BootFlags.FONT | BootFlags.TEXT | BootFlags.IMAGES) : OutdatedParts();
            if (0 != Parts)
            {
                AllaTecMeter.Log.Write($"^^^ Fimrware Before: { StateV2.CurrentFirmwareString }, Target: { StateV2.AvailFirmwareString }, Parts: { Parts } ^^^", LogLevel.Error);
                Results.Clear();
                // UPDATING is set before the bootload so its progress callbacks land in it.
                UpdateStatus(MeterStatus.UPDATING, 0, "Preparing Update ...", 0);
                try
                {
                    // A nonzero code is only logged, and the steps below run either way, even
                    // after an exception.
                    int Code = st_startBootload((int)Parts);
                    AllaTecMeter.Log.Write($"Bootload result code: { Code }", LogLevel.Monitor);
                }
                catch (Exception e)
                {
                    AllaTecMeter.Log.Write("%%%%%% Bootload Error %%%%%%%", LogLevel.Error);
                    AllaTecMeter.Log.Write(e.Message, LogLevel.Error);
                    AllaTecMeter.Log.Write(e.StackTrace, LogLevel.Error);
                }

                // Cleared before rebooting so the reconnect recomputes the state from the versions.
                // OFFLINE is set first, so the reboot's own drop is not taken for one mid-update.
                FWUpdatePending = false;
                UpdateStatus(MeterStatus.OFFLINE);
                st_reboot();
            }

            return new APIActionResponseV2()
            {
                TestResults = Results,
                Errors = Errors
            };
        }

        /// <summary>
        /// The meter runs its tests by itself and offers no water test, calibration or motor calls.
        /// </summary>
        public override WaterTestOptions GetWaterTestOptions(string Market)
        {
            // Empty sample and reagent lists tell callers that there is no water test to choose.
            return new WaterTestOptions() { SampleTypes = new List<APIOption>(), ReagentTypes = new List<APIOption>() };
        }

        public override APIActionResponseV2 DoWaterTest(int Sample, int Reagent)
        {
            throw new NotSupportedException("Feature not supported");
        }

        public override APIActionResponseV2 CalibrateDevice()
        {
            throw new NotSupportedException("Feature not supported");
        }

        public override void SetMotorSpeed(int rpm)
        {
            throw new NotSupportedException("Feature not supported");
        }

        /// <summary>
        /// One raw scan: the light count of each of the twelve wells under each LED, grouped by
        /// wavelength.
        /// </summary>
        public override MesurmentGrid Mesure()
        {
            // The scan runs first and its data pointer is read afterwards; a nonzero code or a
            // null pointer throws before any marshalling.
            int Code = st_fullSingle();
            IntPtr ScanPtr = st_getWellData();
            if (0 != Code || IntPtr.Zero == ScanPtr)
            {
                throw new InvalidOperationException($"ST - Full Single Failure: { Code }");
            }
            TouchFullSingle Scan = Marshal.PtrToStructure<TouchFullSingle>(ScanPtr);
            MesurmentGrid Grid = new MesurmentGrid();
            // Keys are the numbers in the row names, and wells are numbered from 1: Scan.row470[2]
            // lands at grid "470", well "3".
            var Rows = new Dictionary<int, ushort[]>() { { 390, Scan.row390 }, { 428, Scan.row428 }, { 470, Scan.row470 }, { 525, Scan.row525 }, { 568, Scan.row568 }, { 635, Scan.row635 } };
            foreach (KeyValuePair<int, ushort[]> Row in Rows)
            {
                // The loop takes each row's length from the marshalled array, so the well count
                // follows the structure's layout.
                for (int Well = 0; Well < Row.Value.Length; Well++)
                {
                    Grid.SetMesurment(Row.Key, Well + 1, Row.Value[Well]);
                }
            }
            return Grid;
        }

        /// <summary>
        /// Disposal and the finalizer both release the native device.
        /// </summary>
        public override void Dispose()
        {
            // Suppressing finalization keeps the finalizer from calling st_destroyDevice a second
            // time.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        public void Dispose(bool disposing)
        {
            AllaTecMeter.Log.Write("%%% ST - Disposed %%%", LogLevel.Monitor);
            // Both values of disposing release the native device in the same way.
            st_destroyDevice();
        }

        /// <summary>
        /// Runs only when Dispose was not called first.
        /// </summary>
        ~SpinTouchDevice()
        {
            AllaTecMeter.Log.Write("%%% ST - Destroyed %%%", LogLevel.Monitor);
            st_destroyDevice();
        }

        /// <summary>
        /// Must match the native library's stdcall callback signature.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate void WLSCallback(int cbCode, int cbVal);
    }
}
