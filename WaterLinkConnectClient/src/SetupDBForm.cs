/*
 * Startup dialog for choosing the database file. Both file choices end in UseDatabase, which
 * stores the path in the user settings, saves them and closes with DialogResult.OK. Continue
 * closes without touching the setting. The work runs in the dialogs' FileOk handlers, so it starts
 * only after the user confirms a file name. If creating the database throws, a message is shown
 * and this dialog stays open for another try.
 */
using System;
using System.Windows.Forms;
using WaterLinkConnectClient.data;

namespace WaterLinkConnectClient
{
    /// <summary>
    /// Shown at start-up when the configured database fails CheckDatabase: the user creates a new
    /// database or picks an existing file. The choice is kept in Properties.Settings.Default.DatabaseFile.
    /// </summary>
    public partial class SetupDBForm : Form
    {
        public SetupDBForm()
        {
            InitializeComponent();
            // Shows the path currently in the settings.
            DatabaseFileLabel.Text = Properties.Settings.Default.DatabaseFile;
        }

        private void CreateButton_Click(object sender, EventArgs e)
        {
            CreateDBDialog.ShowDialog();
        }

        private void OpenButton_Click(object sender, EventArgs e)
        {
            OpenDBDialog.ShowDialog();
        }

        private void CreateDBDialog_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // This controller is built only to create the file and is then dropped;
                // UseDatabase saves just the path.
                new WLCDatabaseControler(CreateDBDialog.FileName).CreateDatabse(CreateDBDialog.FileName);
                UseDatabase(CreateDBDialog.FileName);
            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Format("Unable to create the database.\n {0}", ex.Message));
            }
        }

        private void OpenDBDialog_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
        {
            UseDatabase(OpenDBDialog.FileName);
        }

        private void UseDatabase(string file)
        {
            Properties.Settings.Default.DatabaseFile = file;
            Properties.Settings.Default.Save();
            DialogResult = DialogResult.OK;
            Close();
        }

        private void ContinueButton_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
