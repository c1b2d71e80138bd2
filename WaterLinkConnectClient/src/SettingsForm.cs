/*
 * Settings dialog whose constructor fills the labels from its arguments and
 * Application.ProductVersion, loads the three user settings into the boxes and lists the
 * database's location labels. Rename and Delete change the database through the shared controller
 * as soon as they are clicked and then relist, so they stay done even if the dialog is closed
 * without saving. Save writes the boxes back to the settings, moves the controller to a changed
 * file, persists the settings and closes with DialogResult.OK. Close changes no setting.
 */
using System;
using System.Windows.Forms;
using WaterLinkConnectClient.data;
using WaterLinkConnectClient.Properties;

namespace WaterLinkConnectClient
{
    /// <summary>
    /// Shows the client, service and meter versions, edits the user settings Market, DatabaseFile
    /// and EnableCOM, and renames or deletes location labels in the database.
    /// </summary>
    public partial class SettingsForm : Form
    {
        /// <summary>
        /// The caller's controller, not a copy: location edits and SetDBFile here act on the same
        /// object the caller keeps using.
        /// </summary>
        private WLCDatabaseControler DB;

        public SettingsForm(WLCDatabaseControler db, string serviceVersion, string meterVersion, string serviceUrl = "")
        {
            InitializeComponent();
            DB = db;

            ClientVersionTitle.Text = Resources.ClientVersionLabel;
            ClientVersionLabel.Text = Application.ProductVersion;
            ServiceVersionTitle.Text = Resources.ServiceVersionLabel;
            // For example, serviceVersion "2.1" with serviceUrl "X" reads "2.1 (X)", while a null
            // or empty URL shows just "2.1".
            ServiceVersionLabel.Text = string.IsNullOrEmpty(serviceUrl) ? serviceVersion : string.Format("{0} ({1})", serviceVersion, serviceUrl);
            MeterVersionLabel.Text = meterVersion;

            MarketBox.Text = Settings.Default.Market;
            DatabaseFileBox.Text = Settings.Default.DatabaseFile;
            EnableCOMBox.Checked = Settings.Default.EnableCOM;
            RefreshLocations();
        }

        private void RefreshLocations()
        {
            // Cleared first so each refresh mirrors the database's current labels instead of
            // adding them again after the old ones.
            LocationList.Items.Clear();
            foreach (string location in DB.GetExistingLocations())
            {
                LocationList.Items.Add(location);
            }
        }

        private void RenameButton_Click(object sender, EventArgs e)
        {
            // With no label selected the click does nothing; the new name is passed exactly as
            // typed in NewLocationBox.
            if (null != LocationList.SelectedItem)
            {
                DB.RenameLocation(LocationList.SelectedItem as string, NewLocationBox.Text);
                RefreshLocations();
            }
        }

        private void DeleteButton_Click(object sender, EventArgs e)
        {
            if (null != LocationList.SelectedItem)
            {
                DB.DeleteLocation(LocationList.SelectedItem as string);
                RefreshLocations();
            }
        }

        private void BrowseButton_Click(object sender, EventArgs e)
        {
            if (DialogResult.OK == DatabaseFileDialog.ShowDialog())
            {
                DatabaseFileBox.Text = DatabaseFileDialog.FileName;
            }
        }

        private void SaveButton_Click(object sender, EventArgs e)
        {
            Settings.Default.Market = MarketBox.Text;
            Settings.Default.EnableCOM = EnableCOMBox.Checked;
            // A new database file is used from now on by the window that opened this dialog.
            if (Settings.Default.DatabaseFile != DatabaseFileBox.Text)
            {
                // The setting and the controller change together and only when the path differs,
                // so saving with the same path leaves the controller's file as it is.
                Settings.Default.DatabaseFile = DatabaseFileBox.Text;
                DB.SetDBFile(DatabaseFileBox.Text);
            }
            Settings.Default.Save();
            DialogResult = DialogResult.OK;
            Close();
        }

        private void CloseButton_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
