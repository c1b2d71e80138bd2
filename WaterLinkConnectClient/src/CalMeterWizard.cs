/*
 * Runs one calibration request on a background worker and reports the outcome on the form. Start
 * hands the stored URL to CalibrateWorker. DoWork makes the blocking HTTP call off the UI thread
 * and packs the status code and the parsed body into a two-item array. RunWorkerCompleted unpacks
 * that array on the UI thread by position, lists the messages and sets the status text.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Windows.Forms;
using WaterLinkConnectClient.Properties;
using WLCTypes.Server.V2;

namespace WaterLinkConnectClient
{
    /// <summary>
    /// Runs the calibration that the given URL names on the service and shows the outcome and the
    /// meter's errors.
    /// </summary>
    public partial class CalMeterWizard : Form
    {
        /// <summary>
        /// Set once in the constructor and passed to the worker on each run.
        /// </summary>
        private readonly string CalibrateURL;

        public CalMeterWizard(string url)
        {
            InitializeComponent();
            CalibrateURL = url;
        }

        private void StartButton_Click(object sender, EventArgs e)
        {
            // A click while a run is in progress is ignored, not queued.
            if (!CalibrateWorker.IsBusy)
            {
                StartButton.Enabled = false;
                CalProgressBar.Visible = true;
                StatusLabel.Text = "Calibrating...";
                // Panels from the previous run are removed so only this run's messages show.
                MessagePanel.Controls.Clear();
                CalibrateWorker.RunWorkerAsync(CalibrateURL);
            }
        }

        private void CalibrateWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            HttpWebResponse response;
            try
            {
                // The timeout is in milliseconds, so the request waits up to 140 seconds.
                HttpWebRequest r = (HttpWebRequest)WebRequest.Create(e.Argument as string);
                // The service answers once the meter is no longer busy, as for a water test.
                r.Timeout = 140000;
                response = (HttpWebResponse)r.GetResponse();
            }
            catch (WebException ex) when (ex.Response != null)
            {
                // A failed calibration comes back as 409 Conflict with the meter's errors in the body.
                response = (HttpWebResponse)ex.Response;
            }
            // Any exception the filter above lets through, such as a timeout with no response, or
            // a body that fails to parse, reaches RunWorkerCompleted as e.Error.
            using (StreamReader sr = new StreamReader(response.GetResponseStream()))
            {
                System.Web.Script.Serialization.JavaScriptSerializer serializer = new System.Web.Script.Serialization.JavaScriptSerializer();
                e.Result = new object[] { response.StatusCode, serializer.Deserialize<APIActionResponseV2>(sr.ReadToEnd()) };
            }
            response.Close();
        }

        private void CalibrateWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            CalProgressBar.Visible = false;
            StartButton.Enabled = true;
            if (null != e.Error)
            {
                StatusLabel.Text = Resources.ServiceUnavailable;
                return;
            }

            // Any status other than 200 counts as failed even when the body lists no errors.
            bool failed = HttpStatusCode.OK != (HttpStatusCode)(e.Result as object[])[0];
            APIActionResponseV2 results = (e.Result as object[])[1] as APIActionResponseV2;
            if (null != results && null != results.Errors)
            {
                foreach (var error in results.Errors)
                {
                    // As on the results panel, Debug and Info entries are not shown.
                    if (WLCTypes.Server.SeverityLevel.Debug == error.Severity || WLCTypes.Server.SeverityLevel.Info == error.Severity)
                        continue;
                    // Severities other than Message and Warning show red and mark the run failed,
                    // so a 200 answer with one such entry ends in MeterError, while one with only
                    // a Warning shows orange and reports completion.
                    bool isError = WLCTypes.Server.SeverityLevel.Message != error.Severity && WLCTypes.Server.SeverityLevel.Warning != error.Severity;
                    failed |= isError;
                    MessagePanel.Controls.Add(new MessageBoxPanel(isError, string.Format("{0} {1}: {2}", Resources.ErrorCodeLabel, error.Code, error.Details)));
                }
            }
            StatusLabel.Text = failed ? Resources.MeterError : "Calibration complete.";
        }

        private void CloseButton_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
