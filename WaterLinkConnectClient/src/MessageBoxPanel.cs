using System.Drawing;
using System.Windows.Forms;
using WaterLinkConnectClient.Properties;

namespace WaterLinkConnectClient
{
    /// <summary>
    /// One meter message on a WaterTestPanel: red with the title "Error", or orange with the
    /// title "Warning".
    /// </summary>
    public partial class MessageBoxPanel : UserControl
    {
        public MessageBoxPanel(bool isError, string message)
        {
            InitializeComponent();
            BackColor = isError ? Color.Crimson : Color.Orange;
            TitleLabel.Text = isError ? Resources.Error : Resources.Warning;
            MessageLabel.Text = message;
        }
    }
}
