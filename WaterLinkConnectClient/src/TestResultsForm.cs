using System.Windows.Forms;
using WaterLinkConnectClient.data;
using WLCTypes.Server.V2;

namespace WaterLinkConnectClient
{
    /// <summary>
    /// Shows a meter log's results to save, export, print or discard, on a WaterTestPanel.
    /// </summary>
    public partial class TestResultsForm : Form
    {
        public TestResultsForm(WLCDatabaseControler db, APIActionResponseV2 results, string location, string meter)
        {
            InitializeComponent();
            WaterTestPanel panel = new WaterTestPanel(db, results, location, meter);
            panel.Dock = DockStyle.Fill;
            Controls.Add(panel);
            // Discard, and Save once every row is stored, remove the panel from its parent: the
            // log is then done with.
            panel.ParentChanged += WaterTestPanel_ParentChanged;
        }

        private void WaterTestPanel_ParentChanged(object sender, System.EventArgs e)
        {
            if (null == (sender as Control).Parent && !Disposing && !IsDisposed)
            {
                Close();
            }
        }
    }
}
