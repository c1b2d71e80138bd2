using System.Drawing;
using System.Windows.Forms;

namespace WaterLinkConnectClient
{
    partial class MessageBoxPanel
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            TitleLabel = new Label();
            MessageLabel = new Label();
            SuspendLayout();
            // 
            // TitleLabel
            // 
            TitleLabel.AutoSize = true;
            TitleLabel.Font = new Font("Segoe UI", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            TitleLabel.Location = new Point(6, 7);
            TitleLabel.Name = "TitleLabel";
            // 
            // MessageLabel
            // 
            MessageLabel.Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            MessageLabel.Location = new Point(90, 7);
            MessageLabel.Name = "MessageLabel";
            MessageLabel.Size = new Size(504, 20);
            // 
            // MessageBoxPanel
            // 
            Controls.Add(TitleLabel);
            Controls.Add(MessageLabel);
            ForeColor = Color.White;
            Margin = new Padding(3);
            Name = "MessageBoxPanel";
            Size = new Size(600, 34);
            ResumeLayout(false);
            PerformLayout();
        }

        private Label TitleLabel;
        private Label MessageLabel;
    }
}
