/*
 * Runs the main window of a client that polls a local HTTP service every two seconds and reshapes
 * its panels from the meter state the service reports. The constructor builds the service base
 * URL, creates the poll timer, and makes sure a SQLite database file exists and passes its check,
 * recording its path in user settings. Each timer tick starts ServiceInfoWorker, which fetches and
 * deserializes the about/ JSON into SeviceInfo; its completion handler is the one place that shows
 * or hides panels and refills option lists through UpdateTags and UpdateList. Button handlers join
 * ServiceURL with an option's relative URL and hand the result to a background worker or wizard,
 * and the workers' completion handlers show results on the UI thread. SeviceInfo and the sticky
 * isUpdating flag are shared by all of these handlers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Windows.Forms;
using WaterLinkConnectClient.data;
using WaterLinkConnectClient.data.Models;
using WaterLinkConnectServer.DeviceAPI;
using WLCTypes.Server.V2;

namespace WaterLinkConnectClient
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Database controller passed to result panels and dialogs; the constructor points it at
        /// the settings path before the form is shown.
        /// </summary>
        private WLCDatabaseControler DB;
        /// <summary>
        /// Latest service state from the about/ poll, replaced on every poll and set to null when
        /// the request failed. Handlers that read SeviceInfo.Meter throw while it is null, and
        /// their catch blocks turn the click into a no-op.
        /// </summary>
        private ServiceStateV2 SeviceInfo;

        private readonly string ServiceURL;
        
        /// <summary>
        /// The order matters: InitializeComponent creates the workers and panels, then the timer is
        /// built here because the designer only declares it, and the database is settled before
        /// Form1_Load runs RefreshFilters against it.
        /// </summary>
        public Form1()
        {
            InitializeComponent();

            // The port is read from the machine registry, and 80 is used when the value is missing
            // under the key.
            ServiceURL = string.Format(@"http://localhost:{0}/wlc/V2/", Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\ALLATEC\WLC", "PORT", 80));
            
            // The Windows Forms timer ticks on the UI thread, so the tick handler can check IsBusy
            // and start workers without any locking; it only starts in Form1_Load.
            TestStatusCheckTimer = new Timer();
            TestStatusCheckTimer.Interval = 2000;
            TestStatusCheckTimer.Tick += new EventHandler(MeterStatusCheckTimer_Tick);

            // The relative path given here is replaced through SetDBFile on both branches below
            // before the controller is used.
            DB = new WLCDatabaseControler(@"\data\WLCDB.sqlite");
            // An empty setting defaults to Data\WLCDB.sqlite under the application directory, and
            // it is saved at once so that SetupDBForm and later runs read the same path.
            if (string.IsNullOrWhiteSpace(Properties.Settings.Default.DatabaseFile))
            {
                Properties.Settings.Default.DatabaseFile = AppDomain.CurrentDomain.BaseDirectory + @"Data\WLCDB.sqlite";
                Properties.Settings.Default.Save();
            }
            // An existing file is opened and checked; if the check fails, the modal setup dialog
            // runs before the controller is re-pointed.
            if (File.Exists(Properties.Settings.Default.DatabaseFile))
            {
                DB.SetDBFile(Properties.Settings.Default.DatabaseFile);
                if (!DB.CheckDatabase())
                {
                    using (SetupDBForm d = new SetupDBForm())
                    {
                        d.ShowDialog();
                    }
                    // The dialog keeps the chosen or created file in the settings.
                    DB.SetDBFile(Properties.Settings.Default.DatabaseFile);
                }
            }
            else
            {
                // When the file is missing, even a custom path in the settings is replaced by the
                // default path, the Data folder is created if needed, and a fresh database is
                // created there.
                if (!Directory.Exists(AppDomain.CurrentDomain.BaseDirectory + "Data"))
                {
                    Directory.CreateDirectory(AppDomain.CurrentDomain.BaseDirectory + "Data"); 
                }
                Properties.Settings.Default.DatabaseFile = AppDomain.CurrentDomain.BaseDirectory + @"Data\WLCDB.sqlite";
                    Properties.Settings.Default.Save();
                DB.CreateDatabse(Properties.Settings.Default.DatabaseFile);
                DB.SetDBFile(Properties.Settings.Default.DatabaseFile);
            }

        }

        /// <summary>
        /// Each worker is started only when it is idle, so a request slower than the 2000 ms
        /// interval skips ticks instead of stacking up. The form passed as the argument is not read
        /// by ServiceInfoWorker_DoWork.
        /// </summary>
        private void MeterStatusCheckTimer_Tick(object sender, EventArgs e)
        {
            if (!ServiceInfoWorker.IsBusy)
            {
                ServiceInfoWorker.RunWorkerAsync(this);
            }
            if (!MeterStatusWorker.IsBusy)
            {
                MeterStatusWorker.RunWorkerAsync(this);
            }
        }


        /// <summary>
        /// The argument is the full action URL built by WaterTestExecuteButton_Click. Any
        /// exception, such as a timeout, a refused connection or bad JSON, is swallowed and leaves
        /// Result null, which the completion handler treats as an error.
        /// </summary>
        private void WaterTestWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                System.Net.HttpWebRequest r = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(e.Argument as string);
                // The timeout is 140000 ms, which is 140 seconds, so a test running on the meter
                // can finish before the request gives up.
                r.Timeout = 140000;
                System.Net.HttpWebResponse response = (System.Net.HttpWebResponse)r.GetResponse();
                StreamReader sr = new StreamReader(response.GetResponseStream());
                string json = sr.ReadToEnd();
                sr.Close();
                System.Web.Script.Serialization.JavaScriptSerializer serializer = new System.Web.Script.Serialization.JavaScriptSerializer();
                // GetResponse throws for error statuses, so this branch is reached only by other
                // non-200 success codes. Setting Cancel makes RunWorkerCompleted report Cancelled,
                // and that handler then shows the error panel.
                if (System.Net.HttpStatusCode.OK != response.StatusCode)
                {
                    e.Result = serializer.Deserialize<APIActionResponseV2>(json);
                    e.Cancel = true;
                }
                else
                {
                    e.Result = serializer.Deserialize<APIActionResponseV2>(json);
                }

                response.Close();
            }
            catch {}
        }

        /// <summary>
        /// On success, a result panel is queued in ResultsQueuePanel together with the current
        /// location text and meter name. A failed or cancelled run swaps the no-device panel for
        /// the error panel.
        /// </summary>
        private void WaterTestWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // Cancelled is checked first because reading Result on a cancelled run throws.
                if (!e.Cancelled && e.Result != null)
                {
                    APIActionResponseV2 results = e.Result as APIActionResponseV2;
                    // The global:: prefix is needed because the field WaterTestPanel hides the
                    // type of the same name inside this class. If the last poll cleared
                    // SeviceInfo, reading Meter.Name throws, the catch below drops the result, and
                    // no panel is added.
                    ResultsQueuePanel.Controls.Add( new global::WaterLinkConnectClient.WaterTestPanel(DB, results, LocationBox.Text, SeviceInfo.Meter.Name) );
                }
                else
                {
                    NoDevicePanel.Visible = false;
                    ErrorPanel.Visible = true;
                }    
            }
            catch { }
            
        }
        
        
        /// <summary>
        /// Rebuilds the location drop-down from the locations stored in the database. It is called
        /// at load time and after each dialog that may have saved new locations.
        /// </summary>
        private void RefreshFilters()
        {
            LocationBox.Items.Clear();

            foreach (string location in DB.GetExistingLocations())
            {
                LocationBox.Items.Add(location);
            }
            // Clearing Items does not clear Text, so a typed location survives the refresh. The
            // reminder string is put in only when the box is blank.
            if (string.IsNullOrWhiteSpace(LocationBox.Text))
            {
                LocationBox.Text = Properties.Resources.LocationBoxReminder;
            }

            

        }

       

        /// <summary>
        /// The poll starts before the first RefreshFilters, but the first tick fires only after
        /// 2000 ms, so the panels keep their designer state until then.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            this.Height = 550; TestStatusCheckTimer.Start();
            RefreshFilters();

            PortDropDownBox.Items.Clear();
            // Serial port names are read once, at load time; a port attached later does not appear
            // until the form is opened again.
            foreach (string portName in System.IO.Ports.SerialPort.GetPortNames())
            {
                PortDropDownBox.Items.Add(portName);
            }



            
        }

        /// <summary>
        /// Picks the only water test option when exactly one exists, otherwise the item chosen in
        /// WaterTestOptionBox, and passes the option object as the worker argument.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            
            try
            {
                if (!WaterTestWorker.IsBusy)
                {
                    if (1 == SeviceInfo.Meter.WaterTestOptions.Count)
                    {
                        WaterTestWorker.RunWorkerAsync(SeviceInfo.Meter.WaterTestOptions[0]);
                    }
                    else
                    {
                        WaterTestWorker.RunWorkerAsync(WaterTestOptionBox.SelectedItem as WLCTypes.Server.V2.APIOptionV2);
                    }

                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Starts the update/ request in the background; FirmwareUpdateButton stays disabled until
        /// the status poll or the failure handler enables it again.
        /// </summary>
        private void FirmwareUpdateButton_Click(object sender, EventArgs e)
        {

            try
            {
                if (!firmwareUpdateWorker.IsBusy)
                {
                    firmwareUpdateWorker.RunWorkerAsync(this);
                }
                // The button is disabled even when the worker was already busy. The status poll
                // (see ServiceInfoWorker_RunWorkerCompleted) or a failed request re-enables it.
                FirmwareUpdateButton.Enabled = false;

            }
            catch { }
            
        }

        /// <summary>
        /// Launches WLCSettings.exe from the application folder with the runas verb, which asks
        /// Windows for elevation.
        /// </summary>
        private void StartServiceButton_Click(object sender, EventArgs e)
        {


            try
            {
                using (System.Diagnostics.Process pProcess = new System.Diagnostics.Process())
                {

                    pProcess.EnableRaisingEvents = true;

                    pProcess.StartInfo.FileName = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "WLCSettings.exe");

                    pProcess.StartInfo.Verb = "runas";
                    pProcess.Start();
                    // WaitForExit blocks the UI thread until the settings program closes, so timer
                    // ticks and repaints wait as well.
                    pProcess.WaitForExit();
                }
            }
            catch (Exception ex)
            {
                // Declining the elevation prompt or a missing executable makes Start throw, and
                // the message lands here.
                MessageBox.Show(string.Format("Unable to Open Service settings.\n {0}", ex.Message));
            }
        }

        private void previewGridView_CellContentClick(object sender, 
            DataGridViewCellEventArgs e)
        {

        }


        /// <summary>
        /// The main path passes the service version, a formatted meter version and ServiceURL to
        /// the dialog. If SeviceInfo or its Meter is null, building those arguments throws, and the
        /// catch opens the dialog with placeholder versions and without the URL. The button is
        /// enabled again after either path.
        /// </summary>
        private void SettingsButton_Click(object sender, EventArgs e)
        {
            SettingsButton.Enabled = false;
            try
            {
                using (SettingsForm d = new SettingsForm(DB, SeviceInfo.ServiceVersionString, string.Format(Properties.Resources.MeterVersionLabel, SeviceInfo.Meter.Name, SeviceInfo.Meter.CurrentFirmwareString), ServiceURL))
                {
                    d.ShowDialog();
                    RefreshFilters();
                }
            }
            catch
            {
                using (SettingsForm d = new SettingsForm(DB, "Unavailable", string.Format(Properties.Resources.MeterVersionLabel, "No Meter", "0.0")))
                {
                    d.ShowDialog();
                    RefreshFilters();
                }
            }
            SettingsButton.Enabled = true;
        }

        /// <summary>
        /// Sends a GET to update/ and ignores the body. On success Result stays null. Any
        /// exception, including an error status raised by GetResponse, stores a MeterState with
        /// Error status and code 66, which the completion handler takes as the failure marker.
        /// </summary>
        private void firmwareUpdateWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                System.Net.HttpWebRequest r = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(ServiceURL + @"update/");

                System.Net.HttpWebResponse response = (System.Net.HttpWebResponse)r.GetResponse();
                response.Close();
            }
            catch (Exception )
            {

                e.Result = new WaterLinkConnectServer.DeviceAPI.MeterState()
                {
                    Status = WaterLinkConnectServer.DeviceAPI.MeterStatus.Error,
                    Code = 66

                };

            }
        }

        

        /// <summary>
        /// Works like WaterTestWorker_DoWork but with no status check: any response that
        /// deserializes becomes the result. The timeout is 1200000 ms, or 20 minutes, because
        /// downloading a log can be slow.
        /// </summary>
        private void DataLogWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                System.Net.HttpWebRequest r = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(e.Argument as string);
                r.Timeout = 1200000;
                System.Net.HttpWebResponse response = (System.Net.HttpWebResponse)r.GetResponse();
                StreamReader sr = new StreamReader(response.GetResponseStream());
                string json = sr.ReadToEnd();
                sr.Close();
                response.Close();
                System.Web.Script.Serialization.JavaScriptSerializer serializer = new System.Web.Script.Serialization.JavaScriptSerializer();
                e.Result = serializer.Deserialize<APIActionResponseV2>(json);
            }
            catch { }
        }

        /// <summary>
        /// A null result, from any failure in the worker, swaps the no-device panel for the error
        /// panel. A non-null result opens the results dialog only when it holds something to show.
        /// </summary>
        private void DataLogWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                if (e.Result != null)
                {
                    APIActionResponseV2 results = e.Result as APIActionResponseV2;
                    // For example, a response with zero test results but one error still opens the
                    // dialog, while one whose lists are both null or empty is dropped silently.
                    if (null != results && ((results.TestResults != null && 0 < results.TestResults.Count) || (null != results.Errors && 0 < results.Errors.Count  )) )
                    {
                        using (TestResultsForm d = new TestResultsForm(DB, results, LocationBox.Text, SeviceInfo.Meter.Name))
                        {
                            d.ShowDialog();
                            RefreshFilters();
                        }
                    }
                    

                }
                else
                {
                    NoDevicePanel.Visible = false;
                    ErrorPanel.Visible = true;
                }
            }
            catch { }

        }

        /// <summary>
        /// Opens the database viewer modally; this handler is bound to the green export button in
        /// the designer.
        /// </summary>
        private void button9_Click_1(object sender, EventArgs e)
        {
            using (DatabaseViewForm d = new DatabaseViewForm())
            {
                d.ShowDialog();
            }   
        }

        private void firmwareUpdateWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // A failed or timed-out request is told to the user, and the button is enabled again
            // so the update can be retried.
            if (e.Result is WaterLinkConnectServer.DeviceAPI.MeterState)
            {
                FirmwareUpdateButton.Enabled = true;
                MessageBox.Show("Unable to update the meter firmware.");
                return;
            }
            // These labels are filled from SeviceInfo as it stood at the last poll, so they can
            // show the old version until the next poll rewrites the current version labels in
            // ServiceInfoWorker_RunWorkerCompleted.
            CurentFimrwareCompleteLabel.Text = string.Format("Current Firmware Version: {0}", SeviceInfo.Meter.CurrentFirmwareString);
            CurentMeterVersionLabel.Text = string.Format("Current Firmware Version: {0}", SeviceInfo.Meter.CurrentFirmwareString);
            AvailableFimrwareLabel.Text = string.Format("Available Firmware Version: {0}", SeviceInfo.Meter.AvailFirmwareString);

        }

        private void LocationBox_Enter(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// Sends a GET to about/ with the default HttpWebRequest timeout. Any failure leaves Result
        /// null, which the completion handler reads as the service being unreachable.
        /// </summary>
        private void ServiceInfoWorker_DoWork(object sender, DoWorkEventArgs e)
        {

            try
            {
                System.Net.HttpWebRequest r = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(ServiceURL + @"about/");

                System.Net.HttpWebResponse response = (System.Net.HttpWebResponse)r.GetResponse();
                StreamReader sr = new StreamReader(response.GetResponseStream());
                string json = sr.ReadToEnd();
                sr.Close();
                response.Close();
                System.Web.Script.Serialization.JavaScriptSerializer serializer = new System.Web.Script.Serialization.JavaScriptSerializer();
                e.Result = serializer.Deserialize<ServiceStateV2>(json);
            }
            catch
            {

            }


        }

        /// <summary>
        /// Runs on the UI thread after each poll and maps service state onto the panels. A null
        /// state shows ErrorPanel; a state without a meter shows NoDevicePanel; otherwise the
        /// option counts pick the layout of each section, and the meter status picks which
        /// progress, location and update panels appear. Most lines write Visible only when it
        /// differs from the wanted value. The whole body sits in a catch-all, so any exception ends
        /// this tick's update partway through.
        /// </summary>
        private void ServiceInfoWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // SeviceInfo is replaced before anything else, so the click handlers always see
                // the latest poll, including a null from a failed one.
                SeviceInfo = e.Result as ServiceStateV2;
                if (e.Cancelled)
                {
                    if (!ErrorPanel.Visible)
                        ErrorPanel.Visible = true;
                    if (COMPortPanel.Visible)
                        COMPortPanel.Visible = false;
                    if (NoDevicePanel.Visible)
                        NoDevicePanel.Visible = false;
                    if (UpdatePanel.Visible)
                        UpdatePanel.Visible = false;
                    if (UpdateProgressPanel.Visible)
                        UpdateProgressPanel.Visible = false;
                    if (LocationPanel.Visible)
                        LocationPanel.Visible = false;
                    if (WaterTestPanel.Visible)
                        WaterTestPanel.Visible = false;
                    if (NoServicesPanel.Visible)
                        NoServicesPanel.Visible = false;

                }
                else
                {

                    if (null != SeviceInfo)
                    {
                        this.Text = string.Format("WaterLink Connect v{0}", SeviceInfo.ServiceVersionString);
                        if (null != SeviceInfo.Meter)
                        {
                            MeterNameLabel.Text = string.Format(Properties.Resources.CurMeter, SeviceInfo.Meter.Name);
                            // COMPortPanel follows the EnableCOM setting on every poll, so a
                            // change made in the settings dialog shows within one tick.
                            if (Properties.Settings.Default.EnableCOM != COMPortPanel.Visible)
                                COMPortPanel.Visible = Properties.Settings.Default.EnableCOM;
                            if (ErrorPanel.Visible)
                                ErrorPanel.Visible = false;

                            CurentMeterVersionLabel.Text = string.Format("{0} v{1}", SeviceInfo.Meter.Name, SeviceInfo.Meter.CurrentFirmwareString);
                            CurentFimrwareCompleteLabel.Text = string.Format("{0} v{1}", SeviceInfo.Meter.Name, SeviceInfo.Meter.CurrentFirmwareString);
                            AvailableFimrwareLabel.Text = string.Format(Properties.Resources.MeterVersionAvailableLable, SeviceInfo.Meter.AvailFirmwareString);


                            // The no-services notice appears only when all four option lists are
                            // empty and the current task is named "Idle". For example, a meter
                            // that reports one log option, or a task with any other name, hides
                            // the notice.
                            if (0 == SeviceInfo.Meter.CalibrateOptions.Count && 0 == SeviceInfo.Meter.WaterTestOptions.Count && 0 == SeviceInfo.Meter.UpdateOptions.Count  && 0 == SeviceInfo.Meter.LogOptions.Count && SeviceInfo.Meter.Task.Name == "Idle")
                            {
                                NoServicesPanel.Visible = true;

                            }
                            else
                            {
                                NoServicesPanel.Visible = false;
                            }

                            // The firmware button is enabled only when the panel goes from hidden
                            // to shown. While the panel stays up, a button disabled by
                            // FirmwareUpdateButton_Click stays disabled until the failure handler
                            // enables it.
                            if (0 < SeviceInfo.Meter.UpdateOptions.Count)
                            {

                                if (!UpdatePanel.Visible)
                                {
                                    UpdatePanel.Visible = true;
                                    FirmwareUpdateButton.Enabled = true;
                                }
                            }
                            else
                            {
                                if (UpdatePanel.Visible)
                                    UpdatePanel.Visible = false;
                            }
                            // The whole water test section is hidden while isUpdating is set. The
                            // count picks the layout: with more than five options, for example
                            // seven, the tag filter and option list are both shown; with exactly
                            // one, both are hidden and the button carries that option's name; with
                            // two to five, only the option list is shown.
                            if (!isUpdating && 0 < SeviceInfo.Meter.WaterTestOptions.Count)
                            {
                                if (!WaterTestPanel.Visible)
                                    WaterTestPanel.Visible = true;
                                if (5 < SeviceInfo.Meter.WaterTestOptions.Count)
                                {
                                    if (!WaterTestFilterPanel.Visible)
                                        WaterTestFilterPanel.Visible = true;
                                    WatertestOptionPanel.Visible = true;
                                    UpdateTags(WaterTestFilterBox.Items, SeviceInfo.Meter.WaterTestOptions);
                                    // A filter text that is no longer one of the meter's tags is
                                    // cleared, so the list below is not narrowed by a stale tag;
                                    // an empty filter is left as it is.
                                    if (!string.Empty.Equals(WaterTestFilterBox.Text) && !WaterTestFilterBox.Items.Contains(WaterTestFilterBox.Text))
                                    {
                                        WaterTestFilterBox.Text = string.Empty;
                                    }

                                    // UpdateList rewrites the items only when they differ, so the
                                    // user's selection survives polls that bring no change.
                                    UpdateList(WaterTestOptionBox.Items, SeviceInfo.Meter.WaterTestOptions, WaterTestFilterBox.Text);
                                    
                                    WaterTestExecuteButton.Text = "Start Water Test";
                                    WaterTestExecuteButton.Enabled = true;
                                }
                                else if (1 == SeviceInfo.Meter.WaterTestOptions.Count)
                                {
                                    WaterTestFilterPanel.Visible = false;
                                    WatertestOptionPanel.Visible = false;
                                    WaterTestExecuteButton.Text = SeviceInfo.Meter.WaterTestOptions[0].Name;
                                }
                                else
                                {
                                    WatertestOptionPanel.Visible = true;
                                    UpdateList(WaterTestOptionBox.Items, SeviceInfo.Meter.WaterTestOptions, string.Empty);
                                    WaterTestExecuteButton.Text = "Start Water Test";
                                    WaterTestExecuteButton.Enabled = true;
                                    WaterTestFilterPanel.Visible = false;
                                }    
                            }
                            else if (WaterTestPanel.Visible)
                                WaterTestPanel.Visible = false;


                            // The log section follows the same rules and thresholds as the water
                            // test section, using the Log controls and LogOptions.
                            if (!isUpdating && 0 < SeviceInfo.Meter.LogOptions.Count)
                            {
                                if (!LogPanel.Visible)
                                    LogPanel.Visible = true;
                                if (5 < SeviceInfo.Meter.LogOptions.Count)
                                {
                                    if (!LogFilterPanel.Visible)
                                        LogFilterPanel.Visible = true;
                                    LogOptionPanel.Visible = true;
                                    UpdateTags(LogFilterBox.Items, SeviceInfo.Meter.LogOptions);
                                    if (!LogFilterBox.Items.Contains(LogFilterBox.Text))
                                    {
                                        LogFilterBox.Text = string.Empty;
                                    }

                                    UpdateList(LogOptionBox.Items, SeviceInfo.Meter.LogOptions, LogFilterBox.Text);

                                    LogExecuteButton.Text = "Get Log";
                                    LogExecuteButton.Enabled = true;
                                }
                                else if (1 == SeviceInfo.Meter.LogOptions.Count)
                                {
                                    LogFilterPanel.Visible = false;
                                    LogOptionPanel.Visible = false;
                                    LogExecuteButton.Text = SeviceInfo.Meter.LogOptions[0].Name;
                                }
                                else
                                {

                                    LogOptionPanel.Visible = true;
                                    UpdateList(LogOptionBox.Items, SeviceInfo.Meter.LogOptions, string.Empty);
                                    LogExecuteButton.Text = "Get Log";
                                    LogExecuteButton.Enabled = true;
                                    LogFilterPanel.Visible = false;
                                }
                            }
                            else if (LogPanel.Visible)
                                LogPanel.Visible = false;

                            // The calibration section uses the same thresholds, and its
                            // single-option case also makes sure CalExecutePanel is visible.
                            if (!isUpdating && 0 < SeviceInfo.Meter.CalibrateOptions.Count)
                            {
                                if (!CalPanel.Visible)
                                    CalPanel.Visible = true;
                                if (5 < SeviceInfo.Meter.CalibrateOptions.Count)
                                {
                                    if (!CalFilterPanel.Visible)
                                        CalFilterPanel.Visible = true;
                                    CalOptionPanel.Visible = true;
                                    
                                    UpdateTags(FilterCalibrationBox.Items, SeviceInfo.Meter.CalibrateOptions);
                                    if (!FilterCalibrationBox.Items.Contains(FilterCalibrationBox.Text))
                                    {
                                        FilterCalibrationBox.Text = string.Empty;
                                    }

                                    UpdateList(CalOptionBox.Items, SeviceInfo.Meter.CalibrateOptions, FilterCalibrationBox.Text);


                                    CalExecuteButton.Text = "Calibrate Meter";
                                    CalExecuteButton.Enabled = true;
                                }
                                else if (1 == SeviceInfo.Meter.CalibrateOptions.Count)
                                {
                                    CalFilterPanel.Visible = false;
                                    CalOptionPanel.Visible = false;
                                    CalExecutePanel.Visible = true;
                                    CalExecuteButton.Text = SeviceInfo.Meter.CalibrateOptions[0].Name;
                                }
                                else
                                {
                                    CalOptionPanel.Visible = true;
                                    UpdateList(CalOptionBox.Items, SeviceInfo.Meter.CalibrateOptions, string.Empty );
                                    CalExecuteButton.Text = "Calibrate Meter";
                                    CalExecuteButton.Enabled = true;
                                    CalFilterPanel.Visible = false;
                                }
                            }
                            else if (CalPanel.Visible)
                                CalPanel.Visible = false;

                            // The progress panel shows while a firmware update is flagged, or
                            // while the meter reports InProgress or Updating.
                            if (ProgressPanel.Visible != (isUpdating || MeterStatus.InProgress == SeviceInfo.Meter.Status || MeterStatus.Updating == SeviceInfo.Meter.Status))
                                ProgressPanel.Visible = (isUpdating || MeterStatus.InProgress == SeviceInfo.Meter.Status || MeterStatus.Updating == SeviceInfo.Meter.Status);



                            // The overall bar only moves forward unless the meter reports
                            // InProgress, and the value is clamped to 0 to 99. For example, a
                            // reported 120 shows as 99 and -5 shows as 0. The Complete case below
                            // resets the bar to 0 so the next run starts from empty.
                            if (progressBar2.Value < SeviceInfo.Meter.Progress || (MeterStatus.InProgress == SeviceInfo.Meter.Status))
                            {
                                progressBar2.Value = Math.Max(Math.Min(SeviceInfo.Meter.Progress, 99), 0);
                            }

                            if (TaskProgressBar.Visible != (isUpdating || MeterStatus.Updating == SeviceInfo.Meter.Status))
                                TaskProgressBar.Visible = (isUpdating || MeterStatus.Updating == SeviceInfo.Meter.Status );
                            // Unlike progressBar2, this value is not clamped. A value outside the
                            // bar's range throws, and the outer catch then ends this update before
                            // the status switch runs.
                            TaskProgressBar.Value = SeviceInfo.Meter.Task.Progress;
                            if (TaskNameLabel.Visible != (isUpdating || MeterStatus.Updating == SeviceInfo.Meter.Status))
                                TaskNameLabel.Visible = (isUpdating || MeterStatus.Updating == SeviceInfo.Meter.Status);
                            TaskNameLabel.Text = SeviceInfo.Meter.Task.Name;


                            // Lays out the panels for each meter status. A status with no case
                            // here, such as MeterStatus.Error, leaves the panels as the code above
                            // set them.
                            switch (SeviceInfo.Meter.Status)
                            {
                                // When the meter is idle after a flagged update, the update
                                // progress panel stays up in place of the no-device notice.
                                case MeterStatus.Idle:
                                    if(isUpdating)
                                    {
                                        if (NoDevicePanel.Visible)
                                            NoDevicePanel.Visible = false;
                                        
                                        if (!UpdateProgressPanel.Visible)
                                            UpdateProgressPanel.Visible = true;

                                    }
                                    else
                                    {
                                        if (!NoDevicePanel.Visible)
                                            NoDevicePanel.Visible = true;
                                        if (UpdateProgressPanel.Visible)
                                            UpdateProgressPanel.Visible = false;
                                    }
                                    

                                    if (ErrorPanel.Visible)
                                        ErrorPanel.Visible = false;

                                    if (NoServicesPanel.Visible)
                                        NoServicesPanel.Visible = false;
                                    if (UpdateCompletePanel.Visible)
                                        UpdateCompletePanel.Visible = false;

                                    if (TaskProgressBar.Visible)
                                        TaskProgressBar.Visible = false;
                                    if (TaskNameLabel.Visible)
                                        TaskNameLabel.Visible = false;

                                    break;
                                // While a test is in progress, the location box stays available so
                                // a location can be chosen for the result.
                                case MeterStatus.InProgress:
                                    if (!LocationPanel.Visible)
                                        LocationPanel.Visible = true;
                                    if (ErrorPanel.Visible)
                                        ErrorPanel.Visible = false;
                                    if (NoDevicePanel.Visible)
                                        NoDevicePanel.Visible = false;
                                    if (UpdatePanel.Visible)
                                        UpdatePanel.Visible = false;
                                    if (NoServicesPanel.Visible)
                                        NoServicesPanel.Visible = false;
                                    if (UpdateProgressPanel.Visible)
                                        UpdateProgressPanel.Visible = false;
                                    if (UpdateCompletePanel.Visible)
                                        UpdateCompletePanel.Visible = false;

                                    if (!progressBar2.Visible)
                                        progressBar2.Visible = true;
                                    if (TaskProgressBar.Visible)
                                        TaskProgressBar.Visible = false;
                                    if (TaskNameLabel.Visible)
                                        TaskNameLabel.Visible = false;
                                    break;
                                case MeterStatus.Updating:
                                    // isUpdating is set here and cleared only by
                                    // UpdateCompleteButton_Click. Until then the test, log and
                                    // calibration sections stay hidden and the Idle and Complete
                                    // cases take their update branches.
                                    isUpdating = true;
                                    if (LocationPanel.Visible)
                                        LocationPanel.Visible = false;
                                    if (ErrorPanel.Visible)
                                        ErrorPanel.Visible = false;
                                    if (NoDevicePanel.Visible)
                                        NoDevicePanel.Visible = false;
                                    if (UpdatePanel.Visible)
                                        UpdatePanel.Visible = false;
                                    if (NoServicesPanel.Visible)
                                        NoServicesPanel.Visible = false;
                                    if (!UpdateProgressPanel.Visible)
                                        UpdateProgressPanel.Visible = true;
                                    if (UpdateCompletePanel.Visible)
                                        UpdateCompletePanel.Visible = false;

                                    if (!progressBar2.Visible)
                                        progressBar2.Visible = true;
                                    if (!TaskProgressBar.Visible)
                                        TaskProgressBar.Visible = true;
                                    if (!TaskNameLabel.Visible)
                                        TaskNameLabel.Visible = true;
                                    
                                    break;
                                // With isUpdating set, Complete shows the update-complete panel in
                                // place of the location box.
                                case MeterStatus.Complete:
                                    if (isUpdating)
                                    {
                                        if (LocationPanel.Visible)
                                            LocationPanel.Visible = false;
                                        if(!UpdateCompletePanel.Visible)
                                            UpdateCompletePanel.Visible = true;

                                    }
                                    else
                                    {
                                        if (!LocationPanel.Visible)
                                            LocationPanel.Visible = true;
                                        if (UpdateCompletePanel.Visible)
                                            UpdateCompletePanel.Visible = false;

                                    }
                                    if (ErrorPanel.Visible)
                                        ErrorPanel.Visible = false;
                                    if (NoDevicePanel.Visible)
                                        NoDevicePanel.Visible = false;
                                    if (progressBar2.Visible)
                                    {
                                        progressBar2.Visible = false;
                                        // The value is reset only when the bar is being hidden,
                                        // which keeps the forward-only rule above from holding a
                                        // finished run's value.
                                        progressBar2.Value = 0;
                                    }
                                    if (UpdateProgressPanel.Visible)
                                        UpdateProgressPanel.Visible = false;
                                    if (TaskProgressBar.Visible)
                                        TaskProgressBar.Visible = false;
                                    if (TaskNameLabel.Visible)
                                        TaskNameLabel.Visible = false;
                                    break;
                                // While the meter is busy, the location and water test controls
                                // are hidden. The next poll shows the water test panel again if
                                // the meter still lists options.
                                case MeterStatus.Busy:
                                    if (LocationPanel.Visible)
                                        LocationPanel.Visible = false;
                                    if (WaterTestPanel.Visible)
                                        WaterTestPanel.Visible = false;
                                    if (ErrorPanel.Visible)
                                        ErrorPanel.Visible = false;
                                    if (NoDevicePanel.Visible)
                                        NoDevicePanel.Visible = false;
                                    if (NoServicesPanel.Visible)
                                        NoServicesPanel.Visible = false;
                                    if (UpdateProgressPanel.Visible)
                                        UpdateProgressPanel.Visible = false;
                                    if (UpdateCompletePanel.Visible)
                                        UpdateCompletePanel.Visible = false;

                                    if (TaskProgressBar.Visible)
                                        TaskProgressBar.Visible = false;
                                    if (TaskNameLabel.Visible)
                                        TaskNameLabel.Visible = false;
                                    break;
                            }
                        }
                        else
                        {
                            // The service answered but reported no meter: only the no-device
                            // notice and the status panels are changed.
                            NoDevicePanel.Visible = true;

                            if (COMPortPanel.Visible)
                                COMPortPanel.Visible = false;
                            if (UpdatePanel.Visible)
                                UpdatePanel.Visible = false;
                            if (UpdateProgressPanel.Visible)
                                UpdateProgressPanel.Visible = false;
                            if (LocationPanel.Visible)
                                LocationPanel.Visible = false;
                            if (WaterTestPanel.Visible)
                                WaterTestPanel.Visible = false;
                            if (UpdateCompletePanel.Visible)
                                UpdateCompletePanel.Visible = false;

                            if (TaskProgressBar.Visible)
                                TaskProgressBar.Visible = false;
                            if (TaskNameLabel.Visible)
                                TaskNameLabel.Visible = false;

                        }
                    }
                    else
                    {
                        // The request failed or returned nothing that deserialized, so the service
                        // is treated as unreachable and the error panel with its start button is
                        // shown.
                        ErrorPanel.Visible = true;
                        if (COMPortPanel.Visible)
                            COMPortPanel.Visible = false;
                        if (UpdatePanel.Visible)
                            UpdatePanel.Visible = false;
                        if (UpdateProgressPanel.Visible)
                            UpdateProgressPanel.Visible = false;
                        if (LocationPanel.Visible)
                            LocationPanel.Visible = false;
                        if (WaterTestPanel.Visible)
                            WaterTestPanel.Visible = false;
                        if (UpdateCompletePanel.Visible)
                            UpdateCompletePanel.Visible = false;

                        if (TaskProgressBar.Visible)
                            TaskProgressBar.Visible = false;
                        if (TaskNameLabel.Visible)
                            TaskNameLabel.Visible = false;

                    }
                }
            }
            catch (Exception)
            {
                // Empty. Just in case
            }
        }

        /// <summary>
        /// Builds copies of the options, through the APIOptionV2 copy constructor, keeping every
        /// option when Filter is empty and otherwise only those whose Tags contain Filter. The
        /// current items are compared with the new list in order using the type's Equals, and the
        /// combo box is cleared and refilled only when the count or any item differs. For example,
        /// options A[x], B[y] and C[x] with the filter "x" give A, C.
        /// </summary>
        private void UpdateList(ComboBox.ObjectCollection list, List<WLCTypes.Server.V2.APIOptionV2> Refrence, string Filter)
        {
            List<WLCTypes.Server.V2.APIOptionV2> newList = new List<WLCTypes.Server.V2.APIOptionV2>();
            foreach (WLCTypes.Server.V2.APIOptionV2 option in Refrence)
            {
                if (string.Empty == Filter || option.Tags.Contains(Filter))
                {
                    newList.Add(new WLCTypes.Server.V2.APIOptionV2(option));
                }
            }
            // Only update the list when we need to.
            bool equals = ( list.Count == newList.Count );
            if (equals)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    if (!list[i].Equals(newList[i]))
                    {
                        equals = false;
                        break;
                    }
                }
            }
            
            if (!equals)
            {
                list.Clear();
                foreach (WLCTypes.Server.V2.APIOptionV2 option in newList)
                {
                    list.Add(option);
                }
            }
        }

        /// <summary>
        /// Collects the distinct tags across all options in first-seen order and refills the combo
        /// box only when that sequence differs. For example, A{pool, spa} and B{spa, hot} give
        /// pool, spa, hot, and a change in order alone also counts as a difference.
        /// </summary>
        private void UpdateTags(ComboBox.ObjectCollection list, List<WLCTypes.Server.V2.APIOptionV2> options)
        {
            List<string> newList = new List<string>();
            foreach ( WLCTypes.Server.V2.APIOptionV2 option in options)
            {
                foreach (string tag in option.Tags)
                { 
                    if (!newList.Contains(tag))
                    {
                        newList.Add(tag);
                    }
                }
            }
            // Only update the list when we need to.
            bool equals = ( list.Count == newList.Count );
            if (equals)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    // The item is read as a string, so == compares text rather than references.
                    if (list[i] as string != newList[i])
                    {
                        equals = false;
                        break;
                    }
                }
            }
            
            if (!equals)
            {
                list.Clear();
                foreach (string option in newList)
                {
                    list.Add(option);
                }
            }
        }

        private void progressBar1_Click(object sender, EventArgs e)
        {

        }

        private void pictureBox1_Click(object sender, EventArgs e)
        {

        }

        private void Spinner_Click(object sender, EventArgs e)
        {

        }

        private void label15_Click(object sender, EventArgs e)
        {

        }

        private void StartServiceWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Waits 5 s before checking the service, then starts it only if it is not already
            // running and waits up to 30 s for it to report Running.
            System.Threading.Thread.Sleep(5000);
            // Start throws when the service cannot be started, and WaitForStatus throws a timeout
            // exception after 30 s. Either exception reaches the completion handler as e.Error.
            using (System.ServiceProcess.ServiceController s = new System.ServiceProcess.ServiceController("WaterLinkConnect"))
            {
                if (System.ServiceProcess.ServiceControllerStatus.Running != s.Status)
                {
                    s.Start();
                    s.WaitForStatus(System.ServiceProcess.ServiceControllerStatus.Running, TimeSpan.FromSeconds(30));
                }
                // The status is read again after the wait, so the result is whatever state the
                // service reached.
                e.Result = s.Status;
            }
        }

        /// <summary>
        /// Error is tested first because reading Result after the worker threw raises the stored
        /// exception.
        /// </summary>
        private void StartServiceWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // If the service could not be started or is not running, the start button is shown so
            // the user can retry. The status timer is restarted either way if it had stopped.
            if (null != e.Error || (System.ServiceProcess.ServiceControllerStatus)e.Result != System.ServiceProcess.ServiceControllerStatus.Running)
            {
                StartServiceButton.Visible = true;
            }

            if (!TestStatusCheckTimer.Enabled)
            {
                TestStatusCheckTimer.Start();
            }
        }

        private void flowLayoutPanel1_Paint(object sender, PaintEventArgs e)
        {

        }

        /// <summary>
        /// Opens the calibration wizard modally with the bare ServiceURL as its target.
        /// </summary>
        private void CalMeterButton_Click(object sender, EventArgs e)
        {
            using (CalMeterWizard dlg = new CalMeterWizard(ServiceURL))
            {
                dlg.ShowDialog();
            }
        }

        /// <summary>
        /// Asks the service to attach a device on the port typed or chosen in the drop-down. The
        /// request runs on the UI thread with a 500 ms timeout, and every failure is ignored
        /// without feedback. This button is the form's AcceptButton, so Enter also triggers it.
        /// </summary>
        private void AddPortButton_Click(object sender, EventArgs e)
        {
            
            try
            {
                System.Net.HttpWebRequest r = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(string.Format(@"{0}/device/add?port={1}", ServiceURL, PortDropDownBox.Text));
                r.Timeout = 500;
                System.Net.HttpWebResponse response = (System.Net.HttpWebResponse)r.GetResponse();
                StreamReader sr = new StreamReader(response.GetResponseStream());
                sr.ReadToEnd();
                sr.Close();
                response.Close();
            }
            catch (Exception)
            {
            }


        }

        /// <summary>
        /// Mirrors AddPortButton_Click with the device/remove path: same 500 ms blocking call, and
        /// errors are ignored.
        /// </summary>
        private void RemovePortButton_Click(object sender, EventArgs e)
        {
            try
            {
                System.Net.HttpWebRequest r = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(string.Format(@"{0}/device/remove?port={1}", ServiceURL,  PortDropDownBox.Text));
                r.Timeout = 500;
                System.Net.HttpWebResponse response = (System.Net.HttpWebResponse)r.GetResponse();
                StreamReader sr = new StreamReader(response.GetResponseStream());
                sr.ReadToEnd();
                sr.Close();
                response.Close();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The selected option wins; with no selection, the only option is used when exactly one
        /// exists. With several options and none selected, or a test already running, the click
        /// does nothing.
        /// </summary>
        private void WaterTestExecuteButton_Click(object sender, EventArgs e)
        {

            try
            {
                if (!WaterTestWorker.IsBusy)
                {
                    if (null != WaterTestOptionBox.SelectedItem)
                    {
                        WaterTestWorker.RunWorkerAsync(string.Format("{0}{1}", ServiceURL, (WaterTestOptionBox.SelectedItem as WLCTypes.Server.V2.APIOptionV2).URL));
                    }
                    else if (1 == SeviceInfo.Meter.WaterTestOptions.Count)
                    {
                        WaterTestWorker.RunWorkerAsync(string.Format("{0}{1}", ServiceURL, SeviceInfo.Meter.WaterTestOptions[0].URL));
                    }

                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Follows the same selection rules as the water test button, starting DataLogWorker with
        /// the full log URL.
        /// </summary>
        private void LogExecuteButton_Click(object sender, EventArgs e)
        {
            try
            {
                if (!DataLogWorker.IsBusy)
                {
                    if (null != LogOptionBox.SelectedItem)
                    {
                        DataLogWorker.RunWorkerAsync(string.Format( "{0}{1}", ServiceURL, (LogOptionBox.SelectedItem as WLCTypes.Server.V2.APIOptionV2).URL));
                    }
                    else if (1 == SeviceInfo.Meter.LogOptions.Count)
                    {
                        DataLogWorker.RunWorkerAsync(string.Format("{0}{1}", ServiceURL, SeviceInfo.Meter.LogOptions[0].URL));
                    }

                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Builds the full calibration URL and opens the wizard modally. With several options and
        /// none selected, SelectedItem is null, so reading URL throws, the catch swallows it, and
        /// no wizard opens.
        /// </summary>
        private void CalExecuteButton_Click(object sender, EventArgs e)
        {
            try
            {
                string calVerb;
                if (1 == SeviceInfo.Meter.CalibrateOptions.Count)
                {
                    calVerb = string.Format("{0}{1}", ServiceURL, SeviceInfo.Meter.CalibrateOptions[0].URL);
                }
                else
                {
                    calVerb = string.Format("{0}{1}", ServiceURL, (CalOptionBox.SelectedItem as WLCTypes.Server.V2.APIOptionV2).URL);
                }
                using (CalMeterWizard dlg = new CalMeterWizard(calVerb))
                {
                    dlg.ShowDialog();
                }
            }
            catch
            {

            }
        }

        private void WaterTestOptionsWorker_DoWork(object sender, DoWorkEventArgs e)
        {

        }

        private void WaterTestPanel_Paint(object sender, PaintEventArgs e)
        {

        }

        private void LogPanel_Paint(object sender, PaintEventArgs e)
        {

        }

        private void CalPanel_Paint(object sender, PaintEventArgs e)
        {

        }

        private void FilterCalibrationBox_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        private void CalFilterPanel_Paint(object sender, PaintEventArgs e)
        {

        }

        /// <summary>
        /// Narrows the option list right away rather than waiting for the next poll. An empty
        /// filter skips refiltering, and leftover text is cleared when no option is selected after
        /// the refill.
        /// </summary>
        private void WaterTestFilterBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (null != SeviceInfo && null != SeviceInfo.Meter && SeviceInfo.Meter.WaterTestOptions != null && !string.IsNullOrEmpty(WaterTestFilterBox.Text))
            {
                UpdateList(WaterTestOptionBox.Items, SeviceInfo.Meter.WaterTestOptions, WaterTestFilterBox.Text );
            }
            if (WaterTestOptionBox.SelectedItem == null)
            {
                WaterTestOptionBox.Text = string.Empty;
            }

        }

        private void WaterTestExectutePanel_Paint(object sender, PaintEventArgs e)
        {

        }

        private void LogExecutePanel_Paint(object sender, PaintEventArgs e)
        {

        }

        private void CalExecutePanel_Paint(object sender, PaintEventArgs e)
        {

        }

        private void UpdatePanel_Paint(object sender, PaintEventArgs e)
        {

        }

        private void NoDevicePanel_Paint(object sender, PaintEventArgs e)
        {

        }

        private void ErrorPanel_Paint(object sender, PaintEventArgs e)
        {

        }

        private void ProgressPanel_Paint(object sender, PaintEventArgs e)
        {

        }

        private void NoServicesPanel_Paint(object sender, PaintEventArgs e)
        {

        }

        private void label26_Click(object sender, EventArgs e)
        {

        }

        private void UpdateCompleteButton_Click(object sender, EventArgs e)
        {
            // Clearing the flag lets the next poll restore the test, log and calibration sections
            // and take the non-update branches, where Complete hides the update-complete panel and
            // shows the location box.
            isUpdating = false;
        }
    }
}
