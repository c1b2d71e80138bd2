using System.Drawing;
using System.Windows.Forms;

namespace WaterLinkConnectClient
{
    partial class SettingsForm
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
            ClientVersionTitle = new Label();
            ClientVersionLabel = new Label();
            ServiceVersionTitle = new Label();
            ServiceVersionLabel = new Label();
            MeterVersionLabel = new Label();
            MarketTitle = new Label();
            MarketBox = new ComboBox();
            DatabaseFileTitle = new Label();
            DatabaseFileBox = new TextBox();
            BrowseButton = new Button();
            EnableCOMBox = new CheckBox();
            LocationTitle = new Label();
            LocationList = new ListBox();
            NewLocationBox = new TextBox();
            RenameButton = new Button();
            DeleteButton = new Button();
            SaveButton = new Button();
            CloseButton = new Button();
            DatabaseFileDialog = new OpenFileDialog();
            SuspendLayout();
            // 
            // ClientVersionTitle
            // 
            ClientVersionTitle.Location = new Point(12, 12);
            ClientVersionTitle.Name = "ClientVersionTitle";
            ClientVersionTitle.Size = new Size(150, 20);
            // 
            // ClientVersionLabel
            // 
            ClientVersionLabel.Location = new Point(170, 12);
            ClientVersionLabel.Name = "ClientVersionLabel";
            ClientVersionLabel.Size = new Size(310, 20);
            // 
            // ServiceVersionTitle
            // 
            ServiceVersionTitle.Location = new Point(12, 36);
            ServiceVersionTitle.Name = "ServiceVersionTitle";
            ServiceVersionTitle.Size = new Size(150, 20);
            // 
            // ServiceVersionLabel
            // 
            ServiceVersionLabel.Location = new Point(170, 36);
            ServiceVersionLabel.Name = "ServiceVersionLabel";
            ServiceVersionLabel.Size = new Size(310, 20);
            // 
            // MeterVersionLabel
            // 
            MeterVersionLabel.Location = new Point(12, 60);
            MeterVersionLabel.Name = "MeterVersionLabel";
            MeterVersionLabel.Size = new Size(468, 20);
            // 
            // MarketTitle
            // 
            MarketTitle.Location = new Point(12, 93);
            MarketTitle.Name = "MarketTitle";
            MarketTitle.Size = new Size(150, 20);
            MarketTitle.Text = "Market";
            // 
            // MarketBox
            // 
            MarketBox.Location = new Point(170, 90);
            MarketBox.Name = "MarketBox";
            MarketBox.Size = new Size(200, 21);
            MarketBox.Items.AddRange(new object[] { "Use Meter Default", "Pool", "Spa", "MarsFish", "SmartLab" });
            MarketBox.TabIndex = 0;
            // 
            // DatabaseFileTitle
            // 
            DatabaseFileTitle.Location = new Point(12, 123);
            DatabaseFileTitle.Name = "DatabaseFileTitle";
            DatabaseFileTitle.Size = new Size(150, 20);
            DatabaseFileTitle.Text = "Database File";
            // 
            // DatabaseFileBox
            // 
            DatabaseFileBox.Location = new Point(170, 120);
            DatabaseFileBox.Name = "DatabaseFileBox";
            DatabaseFileBox.Size = new Size(230, 20);
            DatabaseFileBox.TabIndex = 1;
            // 
            // BrowseButton
            // 
            BrowseButton.BackColor = Color.FromArgb(32, 134, 191);
            BrowseButton.FlatStyle = FlatStyle.Flat;
            BrowseButton.Location = new Point(405, 118);
            BrowseButton.Name = "BrowseButton";
            BrowseButton.Size = new Size(75, 24);
            BrowseButton.TabIndex = 2;
            BrowseButton.Text = "Browse";
            BrowseButton.UseVisualStyleBackColor = false;
            BrowseButton.Click += BrowseButton_Click;
            // 
            // EnableCOMBox
            // 
            EnableCOMBox.Location = new Point(170, 148);
            EnableCOMBox.Name = "EnableCOMBox";
            EnableCOMBox.Size = new Size(200, 20);
            EnableCOMBox.TabIndex = 3;
            EnableCOMBox.Text = "Enable COM ports";
            // 
            // LocationTitle
            // 
            LocationTitle.Location = new Point(12, 180);
            LocationTitle.Name = "LocationTitle";
            LocationTitle.Size = new Size(150, 20);
            LocationTitle.Text = "Locations";
            // 
            // LocationList
            // 
            LocationList.Location = new Point(170, 178);
            LocationList.Name = "LocationList";
            LocationList.Size = new Size(200, 108);
            LocationList.TabIndex = 4;
            // 
            // NewLocationBox
            // 
            NewLocationBox.Location = new Point(375, 178);
            NewLocationBox.Name = "NewLocationBox";
            NewLocationBox.Size = new Size(105, 20);
            NewLocationBox.TabIndex = 5;
            // 
            // RenameButton
            // 
            RenameButton.BackColor = Color.FromArgb(32, 134, 191);
            RenameButton.FlatStyle = FlatStyle.Flat;
            RenameButton.Location = new Point(375, 204);
            RenameButton.Name = "RenameButton";
            RenameButton.Size = new Size(105, 28);
            RenameButton.TabIndex = 6;
            RenameButton.Text = "Rename";
            RenameButton.UseVisualStyleBackColor = false;
            RenameButton.Click += RenameButton_Click;
            // 
            // DeleteButton
            // 
            DeleteButton.BackColor = Color.FromArgb(32, 134, 191);
            DeleteButton.FlatStyle = FlatStyle.Flat;
            DeleteButton.Location = new Point(375, 236);
            DeleteButton.Name = "DeleteButton";
            DeleteButton.Size = new Size(105, 28);
            DeleteButton.TabIndex = 7;
            DeleteButton.Text = "Delete";
            DeleteButton.UseVisualStyleBackColor = false;
            DeleteButton.Click += DeleteButton_Click;
            // 
            // SaveButton
            // 
            SaveButton.BackColor = Color.FromArgb(32, 134, 191);
            SaveButton.FlatStyle = FlatStyle.Flat;
            SaveButton.Location = new Point(290, 300);
            SaveButton.Name = "SaveButton";
            SaveButton.Size = new Size(90, 32);
            SaveButton.TabIndex = 8;
            SaveButton.Text = "Save";
            SaveButton.UseVisualStyleBackColor = false;
            SaveButton.Click += SaveButton_Click;
            // 
            // CloseButton
            // 
            CloseButton.BackColor = Color.FromArgb(32, 134, 191);
            CloseButton.FlatStyle = FlatStyle.Flat;
            CloseButton.Location = new Point(390, 300);
            CloseButton.Name = "CloseButton";
            CloseButton.Size = new Size(90, 32);
            CloseButton.TabIndex = 9;
            CloseButton.Text = "Cancel";
            CloseButton.UseVisualStyleBackColor = false;
            CloseButton.Click += CloseButton_Click;
            // 
            // DatabaseFileDialog
            // 
            DatabaseFileDialog.DefaultExt = "sqlite";
            DatabaseFileDialog.Filter = "SQLite Database|*.sqlite|All Files|*.*";
            DatabaseFileDialog.CheckFileExists = false;
            // 
            // SettingsForm
            // 
            AcceptButton = SaveButton;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.RoyalBlue;
            CancelButton = CloseButton;
            ClientSize = new Size(492, 344);
            Controls.Add(ClientVersionTitle);
            Controls.Add(ClientVersionLabel);
            Controls.Add(ServiceVersionTitle);
            Controls.Add(ServiceVersionLabel);
            Controls.Add(MeterVersionLabel);
            Controls.Add(MarketTitle);
            Controls.Add(MarketBox);
            Controls.Add(DatabaseFileTitle);
            Controls.Add(DatabaseFileBox);
            Controls.Add(BrowseButton);
            Controls.Add(EnableCOMBox);
            Controls.Add(LocationTitle);
            Controls.Add(LocationList);
            Controls.Add(NewLocationBox);
            Controls.Add(RenameButton);
            Controls.Add(DeleteButton);
            Controls.Add(SaveButton);
            Controls.Add(CloseButton);
            ForeColor = Color.White;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "SettingsForm";
            StartPosition = FormStartPosition.CenterParent;
            Text = "Settings";
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
        private Label ClientVersionTitle;
        private Label ClientVersionLabel;
        private Label ServiceVersionTitle;
        private Label ServiceVersionLabel;
        private Label MeterVersionLabel;
        private Label MarketTitle;
        private ComboBox MarketBox;
        private Label DatabaseFileTitle;
        private TextBox DatabaseFileBox;
        private Button BrowseButton;
        private CheckBox EnableCOMBox;
        private Label LocationTitle;
        private ListBox LocationList;
        private TextBox NewLocationBox;
        private Button RenameButton;
        private Button DeleteButton;
        private Button SaveButton;
        private Button CloseButton;
        private OpenFileDialog DatabaseFileDialog;
    }
}
