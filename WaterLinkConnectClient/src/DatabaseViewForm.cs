/*
 * Lets the user filter stored test results and export them. On load the filter lists and date
 * pickers are filled from the database and a first search runs. Each search reads the filters on
 * the UI thread and hands them, with the database controller, to DatabaseWorker as one positional
 * array. The completed handler then replaces the binding source contents that the grid shows, and
 * export writes whatever rows that source holds at the time.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using WaterLinkConnectClient.data;
using WaterLinkConnectClient.data.Models;

namespace WaterLinkConnectClient
{
    /// <summary>
    /// Browses the stored results by date range, test names, locations and meters, and exports
    /// the rows shown as CSV.
    /// </summary>
    public partial class DatabaseViewForm : Form
    {
        /// <summary>
        /// Opened on the database file named in the settings and used both on the UI thread and
        /// inside DatabaseWorker.
        /// </summary>
        private WLCDatabaseControler DB;

        public DatabaseViewForm()
        {
            InitializeComponent();
            DB = new WLCDatabaseControler(Properties.Settings.Default.DatabaseFile);
        }

        private void DatabaseViewForm_Load(object sender, EventArgs e)
        {
            TestNameList.Items.AddRange(DB.GetTestNames().ToArray());
            LocationList.Items.AddRange(DB.GetExistingLocations().ToArray());
            MeterList.Items.AddRange(DB.GetMeters().ToArray());
            StartDatePicker.Value = DB.GetEarliestDate();
            EndDatePicker.Value = DB.GetlatestDate();
            // At this point no names are checked and the date box is cleared, as the designer left
            // them.
            SearchButton_Click(this, EventArgs.Empty);
        }

        private static List<string> CheckedNames(CheckedListBox list)
        {
            // Builds a new list so the worker gets a snapshot instead of reading the control from
            // its own thread.
            return list.CheckedItems.Cast<string>().ToList();
        }

        private void SearchButton_Click(object sender, EventArgs e)
        {
            if (!DatabaseWorker.IsBusy)
            {
                // The order here must match the indexes read in DatabaseWorker_DoWork.
                DatabaseWorker.RunWorkerAsync(new object[] { DB, TimeFilterBox.Checked, StartDatePicker.Value, EndDatePicker.Value, CheckedNames(TestNameList), CheckedNames(LocationList), CheckedNames(MeterList) });
            }
        }

        private void ClearFiltersButton_Click(object sender, EventArgs e)
        {
            TimeFilterBox.Checked = false;
            foreach (CheckedListBox list in new[] { TestNameList, LocationList, MeterList })
            {
                // Indices are copied first because unchecking an item changes CheckedIndices while
                // it is enumerated.
                foreach (int i in list.CheckedIndices.Cast<int>().ToList())
                {
                    list.SetItemChecked(i, false);
                }
            }
            // The date pickers keep their values; only the date box is cleared.
            SearchButton_Click(sender, e);
        }

        private void DatabaseWorker_DoWork(object sender, DoWorkEventArgs e)
        {

            object[] args = e.Argument as object[];

            e.Result = (args[0] as WLCDatabaseControler).QueryFromFilters((bool)args[1], (DateTime)args[2], (DateTime)args[3], args[4] as List<string>, args[5] as List<string>, args[6] as List<string>);
        }

        private void DatabaseWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {

            List<UI_TestResult> results = e.Result as List<UI_TestResult>;
                   // Each query replaces the rows shown.
                   uITestResultBindingSource.Clear();
                   foreach (UI_TestResult result in results)
                   {
                       uITestResultBindingSource.Add(result);
                   }
        }

        private void ExportButton_Click(object sender, EventArgs e)
        {
            // The export itself runs in ExportDataDialog_FileOk, which fires only when the user
            // confirms a file name.
            ExportDataDialog.ShowDialog();
           
        }

        private void ExportDataDialog_FileOk(object sender, CancelEventArgs e)
        {
            try
            {
                // Writes the rows currently bound, that is the last search's results. On any
                // failure a generic message is shown and the dialog still closes, since e.Cancel
                // is not set.
                DB.ExportData(ExportDataDialog.FileName, uITestResultBindingSource.List.Cast<UI_TestResult>().ToList(), ExportColumnsBox.Checked);
            }
            catch
            {
                MessageBox.Show("Error exporting results.");
            }
        }
    }
}
