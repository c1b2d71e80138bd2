using System.Drawing;
using System.Windows.Forms;

namespace WaterLinkConnectClient
{
    partial class CalMeterWizard
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            InstructionLabel = new Label();
            StartButton = new Button();
            CalProgressBar = new ProgressBar();
            StatusLabel = new Label();
            MessagePanel = new FlowLayoutPanel();
            CloseButton = new Button();
            CalibrateWorker = new System.ComponentModel.BackgroundWorker();
            SuspendLayout();
            // 
            // InstructionLabel
            // 
            InstructionLabel.Location = new Point(12, 12);
            InstructionLabel.Name = "InstructionLabel";
            InstructionLabel.Size = new Size(624, 40);
            InstructionLabel.Text = "Place the calibration disc in the meter, close the lid and press Start.";
            // 
            // StartButton
            // 
            StartButton.BackColor = Color.FromArgb(32, 134, 191);
            StartButton.FlatStyle = FlatStyle.Flat;
            StartButton.Location = new Point(12, 58);
            StartButton.Name = "StartButton";
            StartButton.Size = new Size(120, 36);
            StartButton.TabIndex = 0;
            StartButton.Text = "Start";
            StartButton.UseVisualStyleBackColor = false;
            StartButton.Click += StartButton_Click;
            // 
            // CalProgressBar
            // 
            CalProgressBar.Location = new Point(140, 66);
            CalProgressBar.Name = "CalProgressBar";
            CalProgressBar.Size = new Size(496, 20);
            CalProgressBar.Style = ProgressBarStyle.Marquee;
            CalProgressBar.Visible = false;
            // 
            // StatusLabel
            // 
            StatusLabel.Location = new Point(12, 104);
            StatusLabel.Name = "StatusLabel";
            StatusLabel.Size = new Size(624, 24);
            StatusLabel.Font = new Font("Segoe UI", 12F, FontStyle.Bold, GraphicsUnit.Point, 0);
            // 
            // MessagePanel
            // 
            MessagePanel.Location = new Point(12, 132);
            MessagePanel.Name = "MessagePanel";
            MessagePanel.Size = new Size(624, 170);
            MessagePanel.AutoScroll = true;
            MessagePanel.FlowDirection = FlowDirection.TopDown;
            MessagePanel.WrapContents = false;
            // 
            // CloseButton
            // 
            CloseButton.BackColor = Color.FromArgb(32, 134, 191);
            CloseButton.FlatStyle = FlatStyle.Flat;
            CloseButton.Location = new Point(546, 310);
            CloseButton.Name = "CloseButton";
            CloseButton.Size = new Size(90, 32);
            CloseButton.TabIndex = 1;
            CloseButton.Text = "Close";
            CloseButton.UseVisualStyleBackColor = false;
            CloseButton.Click += CloseButton_Click;
            // 
            // CalibrateWorker
            // 
            CalibrateWorker.DoWork += CalibrateWorker_DoWork;
            CalibrateWorker.RunWorkerCompleted += CalibrateWorker_RunWorkerCompleted;
            // 
            // CalMeterWizard
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.RoyalBlue;
            CancelButton = CloseButton;
            ClientSize = new Size(648, 354);
            Controls.Add(InstructionLabel);
            Controls.Add(StartButton);
            Controls.Add(CalProgressBar);
            Controls.Add(StatusLabel);
            Controls.Add(MessagePanel);
            Controls.Add(CloseButton);
            ForeColor = Color.White;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "CalMeterWizard";
            StartPosition = FormStartPosition.CenterParent;
            Text = "Meter Calibration";
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
        private Label InstructionLabel;
        private Button StartButton;
        private ProgressBar CalProgressBar;
        private Label StatusLabel;
        private FlowLayoutPanel MessagePanel;
        private Button CloseButton;
        private System.ComponentModel.BackgroundWorker CalibrateWorker;
    }
}
