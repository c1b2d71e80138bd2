/*
 * Shows the outcome of one test response as a panel: each distinct error code becomes one message
 * box, and the test results are bound to a grid. The constructor builds all of this from the
 * response. The buttons then work on the same binding source: Discard drops the panel, Export
 * writes the rows to CSV, Save hands them to the database controller and keeps only the rows it
 * returns, and Print previews the grid.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Telerik.WinControls.UI;
using WaterLinkConnectClient.data;
using WaterLinkConnectClient.data.Models;
using WaterLinkConnectClient.Properties;
using WLCTypes.Server.V2;

namespace WaterLinkConnectClient
{
    public partial class WaterTestPanel : UserControl
    {
        WLCDatabaseControler DB;

        public WaterTestPanel(WLCDatabaseControler database, APIActionResponseV2 responce, string locationID, string meter)
        {
            // A blank location or the reminder text counts as no location, so untagged results are
            // labelled with the None resource instead.
            if (String.IsNullOrEmpty(locationID) || locationID == Resources.LocationBoxReminder)
                locationID = Resources.None;

            InitializeComponent();
            DB = database;
            // Counts occurrences per error code. Only the first error with a given code produces a
            // message panel. For example, three errors with code 2 give one lid-open panel, and
            // the count for code 2 ends at 3.
            Dictionary<int, int> errorCodes = new Dictionary<int, int>();

            foreach (var error in responce.Errors)
            {
                if (errorCodes.ContainsKey(error.Code))
                {
                    errorCodes[error.Code]++;
                }
                else
                {
                    errorCodes.Add(error.Code, 1);
                    string message;
                    // Codes 1 to 11 and 13 map to resource texts. Any other code, such as 12,
                    // falls to the default and shows the server's Details text as it is.
                    switch (error.Code)
                    {
                        case 1:
                            {
                                message = Resources.ErrorCancled;
                                break;
                            }
                        case 2:
                            {
                                message = Resources.ErrorLidOpen;
                                break;
                            }
                        case 3:
                            {
                                message = Resources.ErrorMotot;
                                break;
                            }
                        case 4:
                            {
                                message = Resources.ErrorMesurment;
                                break;
                            }
                        case 5:
                            {
                                message = Resources.ErrorChamberEmpty;
                                break;
                            }
                        case 6:
                            {
                                message = Resources.ErrorNoDisk;
                                break;
                            }
                        case 7:
                            {
                                message = Resources.ErrorNoCover;
                                break;
                            }
                        case 8:
                            {
                                message = Resources.ErrorOldDisk;
                                break;
                            }
                        case 9:
                            {
                                message = Resources.ErrorMCD;
                                break;
                            }
                        case 10:
                            {
                                message = Resources.ErrorComm;
                                break;
                            }
                        case 11:
                            {
                                // For code 11, the server's own Details text is shown only at
                                // Message severity. At any other severity the generic log text is
                                // shown instead.
                                if (error.Severity == WLCTypes.Server.SeverityLevel.Message)
                                    message = error.Details;
                                else
                                    message = Resources.ErrorLog;
                                break;
                            }
                        case 13:
                            {
                                message = Resources.WarningDefaultBlank;
                                break;
                            }
                        default:
                            {
                                message = error.Details;
                                break;
                            }
                    }
                    // Severity picks the style: Debug and Info add no panel at all, Message and
                    // Warning add a non-error box, and Error or any unlisted severity adds an
                    // error box.
                    switch (error.Severity)
                    {
                        case WLCTypes.Server.SeverityLevel.Debug:
                        case WLCTypes.Server.SeverityLevel.Info:
                            break;

                        case WLCTypes.Server.SeverityLevel.Message:
                        case WLCTypes.Server.SeverityLevel.Warning:
                            MessagePanel.Controls.Add(new MessageBoxPanel(false, message));
                            break;

                        case WLCTypes.Server.SeverityLevel.Error:
                        default:
                            MessagePanel.Controls.Add(new MessageBoxPanel(true, message));
                            break;
                    }
                }
            }
            foreach (var result in responce.TestResults)
            {
                // A result's own non-empty Tag overrides the location passed in, so one response
                // can carry results for several locations.
                string resultLoc = locationID;
                if (!String.IsNullOrEmpty(result.Tag))
                    resultLoc = result.Tag;

                // The timestamp must match "yyyy-MM-dd HH:mm:ss.fff" exactly, including
                // milliseconds. Otherwise ParseExact throws a FormatException, and the constructor
                // fails.
                uITestResultBindingSource.Add(new UI_TestResult
                {
                    Name = result.Name,
                    Value = result.Value,
                    Units = result.Units,
                    Timestamp = DateTime.ParseExact(result.TimeStamp, "yyyy-MM-dd HH:mm:ss.fff", System.Globalization.CultureInfo.CurrentUICulture),
                    State = result.State,
                    Location = resultLoc,
                    Meter = meter
                });
            }

            // The messages push the grid and the buttons down: the panel grows by their height.
            Height += MessagePanel.PreferredSize.Height;

            // A response with errors but no results shows only its messages, with the grid and
            // buttons hidden.
            if (0 < responce.TestResults.Count)
            {
                radGridView1.Visible = true;
                ButtonPanel.Visible = true;
            }
            else
            {
                radGridView1.Visible = false;
                ButtonPanel.Visible = false;
            }
        }

        private void TestResultsForm_FormClosing(object sender, FormClosingEventArgs e)
        {
        }

        private void DiscardButton_Click(object sender, EventArgs e)
        {
            // Removes the panel from its parent without storing anything.
            Parent.Controls.Remove(this);
        }

        private void ExportButton_Click(object sender, EventArgs e)
        {
            // Only opens the dialog. The file is written in the FileOk handler, which runs only
            // when the user confirms a file name.
            saveFileDialog1.ShowDialog();
        }

        private void saveFileDialog1_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                using (var writer = new StreamWriter(saveFileDialog1.FileName))
                {
                    // The current culture sets the CSV delimiter and number formatting, so exports
                    // differ between machines with different regional settings. Any failure,
                    // whether opening the file or writing it, shows the same generic message.
                    var csvWriter = new CsvHelper.CsvWriter(writer, System.Globalization.CultureInfo.CurrentCulture, false);
                    csvWriter.WriteRecords(uITestResultBindingSource.List);
                }
            }
            catch
            {
                MessageBox.Show("Error saving results.");
            }
        }

        private void SaveButton_Click(object sender, EventArgs e)
        {
            try
            {
                // Copies the bound rows into a typed list, because the database controller takes
                // and returns a List of UI_TestResult.
                List<UI_TestResult> currentTests = new List<UI_TestResult>(uITestResultBindingSource.List.Count);
                foreach (UI_TestResult item in uITestResultBindingSource.List)
                {
                    currentTests.Add(item);
                }

                // The database is called only when rows exist. With no rows, the list stays empty,
                // and the panel closes below.
                if (0 < uITestResultBindingSource.List.Count)
                {
                    currentTests = DB.InsterTestresults(currentTests);
                }

                // An empty returned list closes the panel. Otherwise the grid is refilled with
                // just the returned rows, in place of everything that was shown before.
                if (currentTests.Count == 0)
                {
                    Parent.Controls.Remove(this);
                }
                else
                {
                    uITestResultBindingSource.Clear();
                    foreach (var item in currentTests)
                    {
                        uITestResultBindingSource.Add(item);
                    }
                }
            }
            catch
            {
                MessageBox.Show("Error saving results.");
            }
        }

        private void PrintButton_Click(object sender, EventArgs e)
        {
            // Previews the grid in landscape with one copy. The dialog and the print document are
            // both disposed once the modal preview closes.
            RadPrintDocument radPrintDocument = new RadPrintDocument();
            radPrintDocument.DefaultPageSettings.Landscape = true;
            radPrintDocument.DefaultPageSettings.PrinterSettings.Copies = 1;
            radPrintDocument.AssociatedObject = radGridView1;
            RadPrintPreviewDialog dialog = new RadPrintPreviewDialog();
            dialog.Document = radPrintDocument;
            dialog.ShowDialog();
            dialog.Dispose();
            radPrintDocument.Dispose();
        }
    }
}
