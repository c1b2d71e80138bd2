namespace WaterLinkConnectClient
{
    partial class Form1
    {
        /// <summary>
        ///  Required designer variable.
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

        private System.Windows.Forms.Timer TestStatusCheckTimer;
        private bool isUpdating = false;
        private System.ComponentModel.BackgroundWorker MeterStatusWorker;
        private System.ComponentModel.BackgroundWorker WaterTestWorker;
        private System.ComponentModel.BackgroundWorker DataLogWorker;
        private System.Windows.Forms.Button button9;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.ComboBox LocationBox;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Panel NoDevicePanel;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Panel ErrorPanel;
        private System.Windows.Forms.Label ErrorTitle;
        private System.Windows.Forms.Panel UpdatePanel;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Button FirmwareUpdateButton;
        private System.Windows.Forms.Button StartServiceButton;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Panel LocationPanel;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Button SettingsButton;
        private System.ComponentModel.BackgroundWorker firmwareUpdateWorker;
        private System.Windows.Forms.Label AvailableFimrwareLabel;
        private System.Windows.Forms.Label CurentMeterVersionLabel;
        private System.Windows.Forms.DataGridViewTextBoxColumn rangeDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn notesDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn factorDataGridViewTextBoxColumn;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.SplitContainer splitContainer2;
        private System.ComponentModel.BackgroundWorker ServiceInfoWorker;
        private System.Windows.Forms.SplitContainer splitContainer3;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.PictureBox Spinner;
        private System.Windows.Forms.Panel NoServicesPanel;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.Panel UpdateProgressPanel;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.Label label20;
        private System.ComponentModel.BackgroundWorker StartServiceWorker;
        private System.Windows.Forms.ProgressBar progressBar2;
        private System.Windows.Forms.Panel ProgressPanel;
        private System.Windows.Forms.Panel COMPortPanel;
        private System.Windows.Forms.Button AddPortButton;
        private System.Windows.Forms.ComboBox PortDropDownBox;
        private System.Windows.Forms.Label MeterNameLabel;
        private System.Windows.Forms.Button RemovePortButton;
        private System.Windows.Forms.FlowLayoutPanel WaterTestPanel;
        private System.Windows.Forms.Panel WaterTestFilterPanel;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.ComboBox WaterTestFilterBox;
        private System.Windows.Forms.Panel WatertestOptionPanel;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.ComboBox WaterTestOptionBox;
        private System.Windows.Forms.Panel WaterTestExectutePanel;
        private System.Windows.Forms.Button WaterTestExecuteButton;
        private System.Windows.Forms.FlowLayoutPanel LogPanel;
        private System.Windows.Forms.Panel LogFilterPanel;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox LogFilterBox;
        private System.Windows.Forms.Panel LogOptionPanel;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox LogOptionBox;
        private System.Windows.Forms.Panel LogExecutePanel;
        private System.Windows.Forms.Button LogExecuteButton;
        private System.Windows.Forms.FlowLayoutPanel CalPanel;
        private System.Windows.Forms.Panel CalFilterPanel;
        private System.Windows.Forms.Label label22;
        private System.Windows.Forms.ComboBox FilterCalibrationBox;
        private System.Windows.Forms.Panel CalOptionPanel;
        private System.Windows.Forms.Label label23;
        private System.Windows.Forms.ComboBox CalOptionBox;
        private System.Windows.Forms.Panel CalExecutePanel;
        private System.Windows.Forms.Button CalExecuteButton;
        private System.Windows.Forms.Panel UpdateCompletePanel;
        private System.Windows.Forms.Label CurentFimrwareCompleteLabel;
        private System.Windows.Forms.Label label26;
        private System.Windows.Forms.Button UpdateCompleteButton;
        private System.Windows.Forms.ProgressBar TaskProgressBar;
        private System.Windows.Forms.Label TaskNameLabel;
        private System.Windows.Forms.PrintPreviewDialog printPreviewDialog1;
        private System.Windows.Forms.PrintDialog printDialog1;
        private Telerik.WinControls.UI.RadPrintDocument radPrintDocument1;
        private System.Windows.Forms.FlowLayoutPanel ResultsQueuePanel;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel2;

        /// <summary>
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            Telerik.WinControls.UI.RadPrintWatermark radPrintWatermark1 = new Telerik.WinControls.UI.RadPrintWatermark();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
            this.SettingsButton = new System.Windows.Forms.Button();
            this.button9 = new System.Windows.Forms.Button();
            this.label13 = new System.Windows.Forms.Label();
            this.splitContainer3 = new System.Windows.Forms.SplitContainer();
            this.Spinner = new System.Windows.Forms.PictureBox();
            this.ResultsQueuePanel = new System.Windows.Forms.FlowLayoutPanel();
            this.MeterStatusWorker = new System.ComponentModel.BackgroundWorker();
            this.WaterTestWorker = new System.ComponentModel.BackgroundWorker();
            this.DataLogWorker = new System.ComponentModel.BackgroundWorker();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.label12 = new System.Windows.Forms.Label();
            this.COMPortPanel = new System.Windows.Forms.Panel();
            this.RemovePortButton = new System.Windows.Forms.Button();
            this.AddPortButton = new System.Windows.Forms.Button();
            this.PortDropDownBox = new System.Windows.Forms.ComboBox();
            this.MeterNameLabel = new System.Windows.Forms.Label();
            this.LocationPanel = new System.Windows.Forms.Panel();
            this.label8 = new System.Windows.Forms.Label();
            this.LocationBox = new System.Windows.Forms.ComboBox();
            this.UpdateCompletePanel = new System.Windows.Forms.Panel();
            this.CurentFimrwareCompleteLabel = new System.Windows.Forms.Label();
            this.label26 = new System.Windows.Forms.Label();
            this.UpdateCompleteButton = new System.Windows.Forms.Button();
            this.UpdatePanel = new System.Windows.Forms.Panel();
            this.AvailableFimrwareLabel = new System.Windows.Forms.Label();
            this.CurentMeterVersionLabel = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.FirmwareUpdateButton = new System.Windows.Forms.Button();
            this.WaterTestPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.WaterTestFilterPanel = new System.Windows.Forms.Panel();
            this.label6 = new System.Windows.Forms.Label();
            this.WaterTestFilterBox = new System.Windows.Forms.ComboBox();
            this.WatertestOptionPanel = new System.Windows.Forms.Panel();
            this.label21 = new System.Windows.Forms.Label();
            this.WaterTestOptionBox = new System.Windows.Forms.ComboBox();
            this.WaterTestExectutePanel = new System.Windows.Forms.Panel();
            this.WaterTestExecuteButton = new System.Windows.Forms.Button();
            this.LogPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.LogFilterPanel = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.LogFilterBox = new System.Windows.Forms.ComboBox();
            this.LogOptionPanel = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.LogOptionBox = new System.Windows.Forms.ComboBox();
            this.LogExecutePanel = new System.Windows.Forms.Panel();
            this.LogExecuteButton = new System.Windows.Forms.Button();
            this.CalPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.CalFilterPanel = new System.Windows.Forms.Panel();
            this.label22 = new System.Windows.Forms.Label();
            this.FilterCalibrationBox = new System.Windows.Forms.ComboBox();
            this.CalOptionPanel = new System.Windows.Forms.Panel();
            this.label23 = new System.Windows.Forms.Label();
            this.CalOptionBox = new System.Windows.Forms.ComboBox();
            this.CalExecutePanel = new System.Windows.Forms.Panel();
            this.CalExecuteButton = new System.Windows.Forms.Button();
            this.UpdateProgressPanel = new System.Windows.Forms.Panel();
            this.label19 = new System.Windows.Forms.Label();
            this.label20 = new System.Windows.Forms.Label();
            this.NoServicesPanel = new System.Windows.Forms.Panel();
            this.label18 = new System.Windows.Forms.Label();
            this.label17 = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.label16 = new System.Windows.Forms.Label();
            this.NoDevicePanel = new System.Windows.Forms.Panel();
            this.label7 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.ErrorPanel = new System.Windows.Forms.Panel();
            this.StartServiceButton = new System.Windows.Forms.Button();
            this.ErrorTitle = new System.Windows.Forms.Label();
            this.ProgressPanel = new System.Windows.Forms.Panel();
            this.TaskProgressBar = new System.Windows.Forms.ProgressBar();
            this.TaskNameLabel = new System.Windows.Forms.Label();
            this.progressBar2 = new System.Windows.Forms.ProgressBar();
            this.firmwareUpdateWorker = new System.ComponentModel.BackgroundWorker();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.ServiceInfoWorker = new System.ComponentModel.BackgroundWorker();
            this.StartServiceWorker = new System.ComponentModel.BackgroundWorker();
            this.printPreviewDialog1 = new System.Windows.Forms.PrintPreviewDialog();
            this.printDialog1 = new System.Windows.Forms.PrintDialog();
            this.radPrintDocument1 = new Telerik.WinControls.UI.RadPrintDocument();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).BeginInit();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.flowLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer3)).BeginInit();
            this.splitContainer3.Panel1.SuspendLayout();
            this.splitContainer3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Spinner)).BeginInit();
            this.flowLayoutPanel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.COMPortPanel.SuspendLayout();
            this.LocationPanel.SuspendLayout();
            this.UpdateCompletePanel.SuspendLayout();
            this.UpdatePanel.SuspendLayout();
            this.WaterTestPanel.SuspendLayout();
            this.WaterTestFilterPanel.SuspendLayout();
            this.WatertestOptionPanel.SuspendLayout();
            this.WaterTestExectutePanel.SuspendLayout();
            this.LogPanel.SuspendLayout();
            this.LogFilterPanel.SuspendLayout();
            this.LogOptionPanel.SuspendLayout();
            this.LogExecutePanel.SuspendLayout();
            this.CalPanel.SuspendLayout();
            this.CalFilterPanel.SuspendLayout();
            this.CalOptionPanel.SuspendLayout();
            this.CalExecutePanel.SuspendLayout();
            this.UpdateProgressPanel.SuspendLayout();
            this.NoServicesPanel.SuspendLayout();
            this.NoDevicePanel.SuspendLayout();
            this.ErrorPanel.SuspendLayout();
            this.ProgressPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer2
            // 
            this.splitContainer2.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.splitContainer2, "splitContainer2");
            this.splitContainer2.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer2.Name = "splitContainer2";
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.BackColor = System.Drawing.Color.White;
            this.splitContainer2.Panel1.Controls.Add(this.flowLayoutPanel2);
            this.splitContainer2.Panel1.Controls.Add(this.label13);
            this.splitContainer2.Panel1.ForeColor = System.Drawing.Color.Black;
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.BackColor = System.Drawing.Color.White;
            this.splitContainer2.Panel2.Controls.Add(this.splitContainer3);
            resources.ApplyResources(this.splitContainer2.Panel2, "splitContainer2.Panel2");
            // 
            // flowLayoutPanel2
            // 
            this.flowLayoutPanel2.Controls.Add(this.SettingsButton);
            this.flowLayoutPanel2.Controls.Add(this.button9);
            resources.ApplyResources(this.flowLayoutPanel2, "flowLayoutPanel2");
            this.flowLayoutPanel2.Name = "flowLayoutPanel2";
            // 
            // SettingsButton
            // 
            this.SettingsButton.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(134)))), ((int)(((byte)(191)))));
            resources.ApplyResources(this.SettingsButton, "SettingsButton");
            this.SettingsButton.ForeColor = System.Drawing.Color.White;
            this.SettingsButton.Image = global::WaterLinkConnectClient.Properties.Resources.settings_gear_solid_white;
            this.SettingsButton.Name = "SettingsButton";
            this.SettingsButton.UseVisualStyleBackColor = false;
            this.SettingsButton.Click += new System.EventHandler(this.SettingsButton_Click);
            // 
            // button9
            // 
            this.button9.BackColor = System.Drawing.Color.Green;
            resources.ApplyResources(this.button9, "button9");
            this.button9.ForeColor = System.Drawing.Color.White;
            this.button9.Image = global::WaterLinkConnectClient.Properties.Resources.export_results;
            this.button9.Name = "button9";
            this.button9.UseVisualStyleBackColor = false;
            this.button9.Click += new System.EventHandler(this.button9_Click_1);
            // 
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            this.label13.Name = "label13";
            // 
            // splitContainer3
            // 
            resources.ApplyResources(this.splitContainer3, "splitContainer3");
            this.splitContainer3.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainer3.Name = "splitContainer3";
            // 
            // splitContainer3.Panel1
            // 
            this.splitContainer3.Panel1.Controls.Add(this.Spinner);
            this.splitContainer3.Panel1.Controls.Add(this.ResultsQueuePanel);
            this.splitContainer3.Panel1.ForeColor = System.Drawing.Color.Black;
            // 
            // Spinner
            // 
            this.Spinner.Image = global::WaterLinkConnectClient.Properties.Resources.animatedBiColorCircle;
            resources.ApplyResources(this.Spinner, "Spinner");
            this.Spinner.Name = "Spinner";
            this.Spinner.TabStop = false;
            this.Spinner.Click += new System.EventHandler(this.Spinner_Click);
            // 
            // ResultsQueuePanel
            // 
            resources.ApplyResources(this.ResultsQueuePanel, "ResultsQueuePanel");
            this.ResultsQueuePanel.Name = "ResultsQueuePanel";
            // 
            // WaterTestWorker
            // 
            this.WaterTestWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.WaterTestWorker_DoWork);
            this.WaterTestWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.WaterTestWorker_RunWorkerCompleted);
            // 
            // DataLogWorker
            // 
            this.DataLogWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.DataLogWorker_DoWork);
            this.DataLogWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.DataLogWorker_RunWorkerCompleted);
            // 
            // flowLayoutPanel1
            // 
            resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
            this.flowLayoutPanel1.BackColor = System.Drawing.Color.Transparent;
            this.flowLayoutPanel1.Controls.Add(this.panel2);
            this.flowLayoutPanel1.Controls.Add(this.COMPortPanel);
            this.flowLayoutPanel1.Controls.Add(this.LocationPanel);
            this.flowLayoutPanel1.Controls.Add(this.UpdateCompletePanel);
            this.flowLayoutPanel1.Controls.Add(this.UpdatePanel);
            this.flowLayoutPanel1.Controls.Add(this.WaterTestPanel);
            this.flowLayoutPanel1.Controls.Add(this.LogPanel);
            this.flowLayoutPanel1.Controls.Add(this.CalPanel);
            this.flowLayoutPanel1.Controls.Add(this.UpdateProgressPanel);
            this.flowLayoutPanel1.Controls.Add(this.NoServicesPanel);
            this.flowLayoutPanel1.Controls.Add(this.NoDevicePanel);
            this.flowLayoutPanel1.Controls.Add(this.ErrorPanel);
            this.flowLayoutPanel1.Controls.Add(this.ProgressPanel);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Paint += new System.Windows.Forms.PaintEventHandler(this.flowLayoutPanel1_Paint);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.label12);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.Name = "label12";
            // 
            // COMPortPanel
            // 
            this.COMPortPanel.Controls.Add(this.RemovePortButton);
            this.COMPortPanel.Controls.Add(this.AddPortButton);
            this.COMPortPanel.Controls.Add(this.PortDropDownBox);
            this.COMPortPanel.Controls.Add(this.MeterNameLabel);
            resources.ApplyResources(this.COMPortPanel, "COMPortPanel");
            this.COMPortPanel.Name = "COMPortPanel";
            // 
            // RemovePortButton
            // 
            this.RemovePortButton.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(134)))), ((int)(((byte)(191)))));
            this.RemovePortButton.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.RemovePortButton, "RemovePortButton");
            this.RemovePortButton.ForeColor = System.Drawing.Color.White;
            this.RemovePortButton.Name = "RemovePortButton";
            this.RemovePortButton.UseVisualStyleBackColor = false;
            this.RemovePortButton.Click += new System.EventHandler(this.RemovePortButton_Click);
            // 
            // AddPortButton
            // 
            this.AddPortButton.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(134)))), ((int)(((byte)(191)))));
            this.AddPortButton.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.AddPortButton, "AddPortButton");
            this.AddPortButton.ForeColor = System.Drawing.Color.White;
            this.AddPortButton.Name = "AddPortButton";
            this.AddPortButton.UseVisualStyleBackColor = false;
            this.AddPortButton.Click += new System.EventHandler(this.AddPortButton_Click);
            // 
            // PortDropDownBox
            // 
            this.PortDropDownBox.FormattingEnabled = true;
            resources.ApplyResources(this.PortDropDownBox, "PortDropDownBox");
            this.PortDropDownBox.Name = "PortDropDownBox";
            // 
            // MeterNameLabel
            // 
            resources.ApplyResources(this.MeterNameLabel, "MeterNameLabel");
            this.MeterNameLabel.Name = "MeterNameLabel";
            // 
            // LocationPanel
            // 
            this.LocationPanel.Controls.Add(this.label8);
            this.LocationPanel.Controls.Add(this.LocationBox);
            resources.ApplyResources(this.LocationPanel, "LocationPanel");
            this.LocationPanel.Name = "LocationPanel";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // LocationBox
            // 
            this.LocationBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.LocationBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            resources.ApplyResources(this.LocationBox, "LocationBox");
            this.LocationBox.FormattingEnabled = true;
            this.LocationBox.Name = "LocationBox";
            this.LocationBox.Enter += new System.EventHandler(this.LocationBox_Enter);
            // 
            // UpdateCompletePanel
            // 
            this.UpdateCompletePanel.BackColor = System.Drawing.Color.DarkKhaki;
            this.UpdateCompletePanel.Controls.Add(this.CurentFimrwareCompleteLabel);
            this.UpdateCompletePanel.Controls.Add(this.label26);
            this.UpdateCompletePanel.Controls.Add(this.UpdateCompleteButton);
            this.UpdateCompletePanel.ForeColor = System.Drawing.Color.White;
            resources.ApplyResources(this.UpdateCompletePanel, "UpdateCompletePanel");
            this.UpdateCompletePanel.Name = "UpdateCompletePanel";
            // 
            // CurentFimrwareCompleteLabel
            // 
            resources.ApplyResources(this.CurentFimrwareCompleteLabel, "CurentFimrwareCompleteLabel");
            this.CurentFimrwareCompleteLabel.Name = "CurentFimrwareCompleteLabel";
            // 
            // label26
            // 
            resources.ApplyResources(this.label26, "label26");
            this.label26.Name = "label26";
            this.label26.Click += new System.EventHandler(this.label26_Click);
            // 
            // UpdateCompleteButton
            // 
            this.UpdateCompleteButton.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(134)))), ((int)(((byte)(191)))));
            this.UpdateCompleteButton.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.UpdateCompleteButton, "UpdateCompleteButton");
            this.UpdateCompleteButton.ForeColor = System.Drawing.Color.White;
            this.UpdateCompleteButton.Name = "UpdateCompleteButton";
            this.UpdateCompleteButton.UseVisualStyleBackColor = false;
            this.UpdateCompleteButton.Click += new System.EventHandler(this.UpdateCompleteButton_Click);
            // 
            // UpdatePanel
            // 
            this.UpdatePanel.BackColor = System.Drawing.Color.DarkKhaki;
            this.UpdatePanel.Controls.Add(this.AvailableFimrwareLabel);
            this.UpdatePanel.Controls.Add(this.CurentMeterVersionLabel);
            this.UpdatePanel.Controls.Add(this.label5);
            this.UpdatePanel.Controls.Add(this.FirmwareUpdateButton);
            this.UpdatePanel.ForeColor = System.Drawing.Color.White;
            resources.ApplyResources(this.UpdatePanel, "UpdatePanel");
            this.UpdatePanel.Name = "UpdatePanel";
            this.UpdatePanel.Paint += new System.Windows.Forms.PaintEventHandler(this.UpdatePanel_Paint);
            // 
            // AvailableFimrwareLabel
            // 
            resources.ApplyResources(this.AvailableFimrwareLabel, "AvailableFimrwareLabel");
            this.AvailableFimrwareLabel.Name = "AvailableFimrwareLabel";
            // 
            // CurentMeterVersionLabel
            // 
            resources.ApplyResources(this.CurentMeterVersionLabel, "CurentMeterVersionLabel");
            this.CurentMeterVersionLabel.Name = "CurentMeterVersionLabel";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // FirmwareUpdateButton
            // 
            this.FirmwareUpdateButton.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(134)))), ((int)(((byte)(191)))));
            this.FirmwareUpdateButton.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.FirmwareUpdateButton, "FirmwareUpdateButton");
            this.FirmwareUpdateButton.ForeColor = System.Drawing.Color.White;
            this.FirmwareUpdateButton.Name = "FirmwareUpdateButton";
            this.FirmwareUpdateButton.UseVisualStyleBackColor = false;
            this.FirmwareUpdateButton.Click += new System.EventHandler(this.FirmwareUpdateButton_Click);
            // 
            // WaterTestPanel
            // 
            resources.ApplyResources(this.WaterTestPanel, "WaterTestPanel");
            this.WaterTestPanel.Controls.Add(this.WaterTestFilterPanel);
            this.WaterTestPanel.Controls.Add(this.WatertestOptionPanel);
            this.WaterTestPanel.Controls.Add(this.WaterTestExectutePanel);
            this.WaterTestPanel.Name = "WaterTestPanel";
            this.WaterTestPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.WaterTestPanel_Paint);
            // 
            // WaterTestFilterPanel
            // 
            this.WaterTestFilterPanel.Controls.Add(this.label6);
            this.WaterTestFilterPanel.Controls.Add(this.WaterTestFilterBox);
            resources.ApplyResources(this.WaterTestFilterPanel, "WaterTestFilterPanel");
            this.WaterTestFilterPanel.Name = "WaterTestFilterPanel";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // WaterTestFilterBox
            // 
            this.WaterTestFilterBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.WaterTestFilterBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            resources.ApplyResources(this.WaterTestFilterBox, "WaterTestFilterBox");
            this.WaterTestFilterBox.FormattingEnabled = true;
            this.WaterTestFilterBox.Name = "WaterTestFilterBox";
            this.WaterTestFilterBox.SelectedIndexChanged += new System.EventHandler(this.WaterTestFilterBox_SelectedIndexChanged);
            // 
            // WatertestOptionPanel
            // 
            this.WatertestOptionPanel.Controls.Add(this.label21);
            this.WatertestOptionPanel.Controls.Add(this.WaterTestOptionBox);
            resources.ApplyResources(this.WatertestOptionPanel, "WatertestOptionPanel");
            this.WatertestOptionPanel.Name = "WatertestOptionPanel";
            // 
            // label21
            // 
            resources.ApplyResources(this.label21, "label21");
            this.label21.Name = "label21";
            // 
            // WaterTestOptionBox
            // 
            this.WaterTestOptionBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.WaterTestOptionBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            resources.ApplyResources(this.WaterTestOptionBox, "WaterTestOptionBox");
            this.WaterTestOptionBox.FormattingEnabled = true;
            this.WaterTestOptionBox.Name = "WaterTestOptionBox";
            // 
            // WaterTestExectutePanel
            // 
            this.WaterTestExectutePanel.Controls.Add(this.WaterTestExecuteButton);
            resources.ApplyResources(this.WaterTestExectutePanel, "WaterTestExectutePanel");
            this.WaterTestExectutePanel.Name = "WaterTestExectutePanel";
            this.WaterTestExectutePanel.Paint += new System.Windows.Forms.PaintEventHandler(this.WaterTestExectutePanel_Paint);
            // 
            // WaterTestExecuteButton
            // 
            this.WaterTestExecuteButton.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(134)))), ((int)(((byte)(191)))));
            this.WaterTestExecuteButton.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.WaterTestExecuteButton, "WaterTestExecuteButton");
            this.WaterTestExecuteButton.ForeColor = System.Drawing.Color.White;
            this.WaterTestExecuteButton.Name = "WaterTestExecuteButton";
            this.WaterTestExecuteButton.UseVisualStyleBackColor = false;
            this.WaterTestExecuteButton.Click += new System.EventHandler(this.WaterTestExecuteButton_Click);
            // 
            // LogPanel
            // 
            resources.ApplyResources(this.LogPanel, "LogPanel");
            this.LogPanel.Controls.Add(this.LogFilterPanel);
            this.LogPanel.Controls.Add(this.LogOptionPanel);
            this.LogPanel.Controls.Add(this.LogExecutePanel);
            this.LogPanel.Name = "LogPanel";
            this.LogPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.LogPanel_Paint);
            // 
            // LogFilterPanel
            // 
            this.LogFilterPanel.Controls.Add(this.label2);
            this.LogFilterPanel.Controls.Add(this.LogFilterBox);
            resources.ApplyResources(this.LogFilterPanel, "LogFilterPanel");
            this.LogFilterPanel.Name = "LogFilterPanel";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // LogFilterBox
            // 
            this.LogFilterBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.LogFilterBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            resources.ApplyResources(this.LogFilterBox, "LogFilterBox");
            this.LogFilterBox.FormattingEnabled = true;
            this.LogFilterBox.Name = "LogFilterBox";
            // 
            // LogOptionPanel
            // 
            this.LogOptionPanel.Controls.Add(this.label1);
            this.LogOptionPanel.Controls.Add(this.LogOptionBox);
            resources.ApplyResources(this.LogOptionPanel, "LogOptionPanel");
            this.LogOptionPanel.Name = "LogOptionPanel";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // LogOptionBox
            // 
            this.LogOptionBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.LogOptionBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            resources.ApplyResources(this.LogOptionBox, "LogOptionBox");
            this.LogOptionBox.FormattingEnabled = true;
            this.LogOptionBox.Name = "LogOptionBox";
            // 
            // LogExecutePanel
            // 
            this.LogExecutePanel.Controls.Add(this.LogExecuteButton);
            resources.ApplyResources(this.LogExecutePanel, "LogExecutePanel");
            this.LogExecutePanel.Name = "LogExecutePanel";
            this.LogExecutePanel.Paint += new System.Windows.Forms.PaintEventHandler(this.LogExecutePanel_Paint);
            // 
            // LogExecuteButton
            // 
            this.LogExecuteButton.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(134)))), ((int)(((byte)(191)))));
            this.LogExecuteButton.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.LogExecuteButton, "LogExecuteButton");
            this.LogExecuteButton.ForeColor = System.Drawing.Color.White;
            this.LogExecuteButton.Name = "LogExecuteButton";
            this.LogExecuteButton.UseVisualStyleBackColor = false;
            this.LogExecuteButton.Click += new System.EventHandler(this.LogExecuteButton_Click);
            // 
            // CalPanel
            // 
            resources.ApplyResources(this.CalPanel, "CalPanel");
            this.CalPanel.Controls.Add(this.CalFilterPanel);
            this.CalPanel.Controls.Add(this.CalOptionPanel);
            this.CalPanel.Controls.Add(this.CalExecutePanel);
            this.CalPanel.Name = "CalPanel";
            this.CalPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.CalPanel_Paint);
            // 
            // CalFilterPanel
            // 
            this.CalFilterPanel.Controls.Add(this.label22);
            this.CalFilterPanel.Controls.Add(this.FilterCalibrationBox);
            resources.ApplyResources(this.CalFilterPanel, "CalFilterPanel");
            this.CalFilterPanel.Name = "CalFilterPanel";
            this.CalFilterPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.CalFilterPanel_Paint);
            // 
            // label22
            // 
            resources.ApplyResources(this.label22, "label22");
            this.label22.Name = "label22";
            // 
            // FilterCalibrationBox
            // 
            this.FilterCalibrationBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.FilterCalibrationBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            resources.ApplyResources(this.FilterCalibrationBox, "FilterCalibrationBox");
            this.FilterCalibrationBox.FormattingEnabled = true;
            this.FilterCalibrationBox.Name = "FilterCalibrationBox";
            this.FilterCalibrationBox.SelectedIndexChanged += new System.EventHandler(this.FilterCalibrationBox_SelectedIndexChanged);
            // 
            // CalOptionPanel
            // 
            this.CalOptionPanel.Controls.Add(this.label23);
            this.CalOptionPanel.Controls.Add(this.CalOptionBox);
            resources.ApplyResources(this.CalOptionPanel, "CalOptionPanel");
            this.CalOptionPanel.Name = "CalOptionPanel";
            // 
            // label23
            // 
            resources.ApplyResources(this.label23, "label23");
            this.label23.Name = "label23";
            // 
            // CalOptionBox
            // 
            this.CalOptionBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.CalOptionBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            resources.ApplyResources(this.CalOptionBox, "CalOptionBox");
            this.CalOptionBox.FormattingEnabled = true;
            this.CalOptionBox.Name = "CalOptionBox";
            // 
            // CalExecutePanel
            // 
            this.CalExecutePanel.Controls.Add(this.CalExecuteButton);
            resources.ApplyResources(this.CalExecutePanel, "CalExecutePanel");
            this.CalExecutePanel.Name = "CalExecutePanel";
            this.CalExecutePanel.Paint += new System.Windows.Forms.PaintEventHandler(this.CalExecutePanel_Paint);
            // 
            // CalExecuteButton
            // 
            this.CalExecuteButton.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(134)))), ((int)(((byte)(191)))));
            this.CalExecuteButton.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.CalExecuteButton, "CalExecuteButton");
            this.CalExecuteButton.ForeColor = System.Drawing.Color.White;
            this.CalExecuteButton.Name = "CalExecuteButton";
            this.CalExecuteButton.UseVisualStyleBackColor = false;
            this.CalExecuteButton.Click += new System.EventHandler(this.CalExecuteButton_Click);
            // 
            // UpdateProgressPanel
            // 
            this.UpdateProgressPanel.Controls.Add(this.label19);
            this.UpdateProgressPanel.Controls.Add(this.label20);
            resources.ApplyResources(this.UpdateProgressPanel, "UpdateProgressPanel");
            this.UpdateProgressPanel.Name = "UpdateProgressPanel";
            // 
            // label19
            // 
            resources.ApplyResources(this.label19, "label19");
            this.label19.Name = "label19";
            // 
            // label20
            // 
            resources.ApplyResources(this.label20, "label20");
            this.label20.Name = "label20";
            // 
            // NoServicesPanel
            // 
            this.NoServicesPanel.Controls.Add(this.label18);
            this.NoServicesPanel.Controls.Add(this.label17);
            this.NoServicesPanel.Controls.Add(this.label15);
            this.NoServicesPanel.Controls.Add(this.label16);
            resources.ApplyResources(this.NoServicesPanel, "NoServicesPanel");
            this.NoServicesPanel.Name = "NoServicesPanel";
            this.NoServicesPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.NoServicesPanel_Paint);
            // 
            // label18
            // 
            resources.ApplyResources(this.label18, "label18");
            this.label18.Name = "label18";
            // 
            // label17
            // 
            resources.ApplyResources(this.label17, "label17");
            this.label17.Name = "label17";
            // 
            // label15
            // 
            resources.ApplyResources(this.label15, "label15");
            this.label15.Name = "label15";
            // 
            // label16
            // 
            resources.ApplyResources(this.label16, "label16");
            this.label16.Name = "label16";
            // 
            // NoDevicePanel
            // 
            this.NoDevicePanel.BackColor = System.Drawing.Color.Orange;
            this.NoDevicePanel.Controls.Add(this.label7);
            this.NoDevicePanel.Controls.Add(this.label4);
            this.NoDevicePanel.ForeColor = System.Drawing.Color.White;
            resources.ApplyResources(this.NoDevicePanel, "NoDevicePanel");
            this.NoDevicePanel.Name = "NoDevicePanel";
            this.NoDevicePanel.Paint += new System.Windows.Forms.PaintEventHandler(this.NoDevicePanel_Paint);
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // ErrorPanel
            // 
            resources.ApplyResources(this.ErrorPanel, "ErrorPanel");
            this.ErrorPanel.BackColor = System.Drawing.Color.Crimson;
            this.ErrorPanel.Controls.Add(this.StartServiceButton);
            this.ErrorPanel.Controls.Add(this.ErrorTitle);
            this.ErrorPanel.ForeColor = System.Drawing.Color.White;
            this.ErrorPanel.Name = "ErrorPanel";
            this.ErrorPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.ErrorPanel_Paint);
            // 
            // StartServiceButton
            // 
            this.StartServiceButton.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(134)))), ((int)(((byte)(191)))));
            this.StartServiceButton.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.StartServiceButton, "StartServiceButton");
            this.StartServiceButton.ForeColor = System.Drawing.Color.White;
            this.StartServiceButton.Name = "StartServiceButton";
            this.StartServiceButton.UseVisualStyleBackColor = false;
            this.StartServiceButton.Click += new System.EventHandler(this.StartServiceButton_Click);
            // 
            // ErrorTitle
            // 
            resources.ApplyResources(this.ErrorTitle, "ErrorTitle");
            this.ErrorTitle.Name = "ErrorTitle";
            // 
            // ProgressPanel
            // 
            this.ProgressPanel.Controls.Add(this.TaskProgressBar);
            this.ProgressPanel.Controls.Add(this.TaskNameLabel);
            this.ProgressPanel.Controls.Add(this.progressBar2);
            resources.ApplyResources(this.ProgressPanel, "ProgressPanel");
            this.ProgressPanel.Name = "ProgressPanel";
            this.ProgressPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.ProgressPanel_Paint);
            // 
            // TaskProgressBar
            // 
            resources.ApplyResources(this.TaskProgressBar, "TaskProgressBar");
            this.TaskProgressBar.Name = "TaskProgressBar";
            this.TaskProgressBar.Step = 1;
            this.TaskProgressBar.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            // 
            // TaskNameLabel
            // 
            resources.ApplyResources(this.TaskNameLabel, "TaskNameLabel");
            this.TaskNameLabel.Name = "TaskNameLabel";
            // 
            // progressBar2
            // 
            resources.ApplyResources(this.progressBar2, "progressBar2");
            this.progressBar2.Name = "progressBar2";
            this.progressBar2.Step = 1;
            this.progressBar2.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            // 
            // firmwareUpdateWorker
            // 
            this.firmwareUpdateWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.firmwareUpdateWorker_DoWork);
            this.firmwareUpdateWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.firmwareUpdateWorker_RunWorkerCompleted);
            // 
            // splitContainer1
            // 
            this.splitContainer1.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(113)))), ((int)(((byte)(177)))), ((int)(((byte)(209)))));
            this.splitContainer1.Panel1.Controls.Add(this.flowLayoutPanel1);
            this.splitContainer1.Panel1.ForeColor = System.Drawing.Color.White;
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.splitContainer2);
            // 
            // ServiceInfoWorker
            // 
            this.ServiceInfoWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.ServiceInfoWorker_DoWork);
            this.ServiceInfoWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.ServiceInfoWorker_RunWorkerCompleted);
            // 
            // StartServiceWorker
            // 
            this.StartServiceWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.StartServiceWorker_DoWork);
            this.StartServiceWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.StartServiceWorker_RunWorkerCompleted);
            // 
            // printPreviewDialog1
            // 
            resources.ApplyResources(this.printPreviewDialog1, "printPreviewDialog1");
            this.printPreviewDialog1.Name = "printPreviewDialog1";
            // 
            // printDialog1
            // 
            this.printDialog1.UseEXDialog = true;
            // 
            // radPrintDocument1
            // 
            this.radPrintDocument1.DocumentName = "";
            this.radPrintDocument1.FooterFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.radPrintDocument1.HeaderFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.radPrintDocument1.Watermark = radPrintWatermark1;
            // 
            // Form1
            // 
            this.AcceptButton = this.AddPortButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.RoyalBlue;
            this.Controls.Add(this.splitContainer1);
            this.ForeColor = System.Drawing.Color.White;
            this.Name = "Form1";
            this.Load += new System.EventHandler(this.Form1_Load);
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel1.PerformLayout();
            this.splitContainer2.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).EndInit();
            this.splitContainer2.ResumeLayout(false);
            this.flowLayoutPanel2.ResumeLayout(false);
            this.splitContainer3.Panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer3)).EndInit();
            this.splitContainer3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.Spinner)).EndInit();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.COMPortPanel.ResumeLayout(false);
            this.COMPortPanel.PerformLayout();
            this.LocationPanel.ResumeLayout(false);
            this.LocationPanel.PerformLayout();
            this.UpdateCompletePanel.ResumeLayout(false);
            this.UpdateCompletePanel.PerformLayout();
            this.UpdatePanel.ResumeLayout(false);
            this.UpdatePanel.PerformLayout();
            this.WaterTestPanel.ResumeLayout(false);
            this.WaterTestFilterPanel.ResumeLayout(false);
            this.WaterTestFilterPanel.PerformLayout();
            this.WatertestOptionPanel.ResumeLayout(false);
            this.WatertestOptionPanel.PerformLayout();
            this.WaterTestExectutePanel.ResumeLayout(false);
            this.LogPanel.ResumeLayout(false);
            this.LogFilterPanel.ResumeLayout(false);
            this.LogFilterPanel.PerformLayout();
            this.LogOptionPanel.ResumeLayout(false);
            this.LogOptionPanel.PerformLayout();
            this.LogExecutePanel.ResumeLayout(false);
            this.CalPanel.ResumeLayout(false);
            this.CalFilterPanel.ResumeLayout(false);
            this.CalFilterPanel.PerformLayout();
            this.CalOptionPanel.ResumeLayout(false);
            this.CalOptionPanel.PerformLayout();
            this.CalExecutePanel.ResumeLayout(false);
            this.UpdateProgressPanel.ResumeLayout(false);
            this.UpdateProgressPanel.PerformLayout();
            this.NoServicesPanel.ResumeLayout(false);
            this.NoServicesPanel.PerformLayout();
            this.NoDevicePanel.ResumeLayout(false);
            this.NoDevicePanel.PerformLayout();
            this.ErrorPanel.ResumeLayout(false);
            this.ErrorPanel.PerformLayout();
            this.ProgressPanel.ResumeLayout(false);
            this.ProgressPanel.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
