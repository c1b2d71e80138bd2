using System.Drawing;
using System.Windows.Forms;

namespace WaterLinkConnectClient
{
    partial class SetupDBForm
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
            MessageLabel = new Label();
            DatabaseFileLabel = new Label();
            CreateButton = new Button();
            OpenButton = new Button();
            ContinueButton = new Button();
            CreateDBDialog = new SaveFileDialog();
            OpenDBDialog = new OpenFileDialog();
            SuspendLayout();
            // 
            // MessageLabel
            // 
            MessageLabel.Font = new Font("Segoe UI", 12F, FontStyle.Bold, GraphicsUnit.Point, 0);
            MessageLabel.Location = new Point(12, 12);
            MessageLabel.Name = "MessageLabel";
            MessageLabel.Size = new Size(456, 50);
            MessageLabel.Text = "The results database could not be read. Create a new database or open an existing one.";
            // 
            // DatabaseFileLabel
            // 
            DatabaseFileLabel.Location = new Point(12, 66);
            DatabaseFileLabel.Name = "DatabaseFileLabel";
            DatabaseFileLabel.Size = new Size(456, 36);
            // 
            // CreateButton
            // 
            CreateButton.BackColor = Color.FromArgb(32, 134, 191);
            CreateButton.FlatStyle = FlatStyle.Flat;
            CreateButton.Location = new Point(12, 110);
            CreateButton.Name = "CreateButton";
            CreateButton.Size = new Size(150, 40);
            CreateButton.TabIndex = 0;
            CreateButton.Text = "Create New Database";
            CreateButton.UseVisualStyleBackColor = false;
            CreateButton.Click += CreateButton_Click;
            // 
            // OpenButton
            // 
            OpenButton.BackColor = Color.FromArgb(32, 134, 191);
            OpenButton.FlatStyle = FlatStyle.Flat;
            OpenButton.Location = new Point(165, 110);
            OpenButton.Name = "OpenButton";
            OpenButton.Size = new Size(150, 40);
            OpenButton.TabIndex = 1;
            OpenButton.Text = "Open Existing Database";
            OpenButton.UseVisualStyleBackColor = false;
            OpenButton.Click += OpenButton_Click;
            // 
            // ContinueButton
            // 
            ContinueButton.BackColor = Color.FromArgb(32, 134, 191);
            ContinueButton.FlatStyle = FlatStyle.Flat;
            ContinueButton.Location = new Point(318, 110);
            ContinueButton.Name = "ContinueButton";
            ContinueButton.Size = new Size(150, 40);
            ContinueButton.TabIndex = 2;
            ContinueButton.Text = "Continue";
            ContinueButton.UseVisualStyleBackColor = false;
            ContinueButton.Click += ContinueButton_Click;
            // 
            // CreateDBDialog
            // 
            CreateDBDialog.DefaultExt = "sqlite";
            CreateDBDialog.FileName = "WLCDB.sqlite";
            CreateDBDialog.Filter = "SQLite Database|*.sqlite";
            CreateDBDialog.FileOk += CreateDBDialog_FileOk;
            // 
            // OpenDBDialog
            // 
            OpenDBDialog.DefaultExt = "sqlite";
            OpenDBDialog.Filter = "SQLite Database|*.sqlite|All Files|*.*";
            OpenDBDialog.FileOk += OpenDBDialog_FileOk;
            // 
            // SetupDBForm
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.RoyalBlue;
            ClientSize = new Size(480, 162);
            Controls.Add(MessageLabel);
            Controls.Add(DatabaseFileLabel);
            Controls.Add(CreateButton);
            Controls.Add(OpenButton);
            Controls.Add(ContinueButton);
            ForeColor = Color.White;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "SetupDBForm";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Database Setup";
            ResumeLayout(false);
        }

        #endregion
        private Label MessageLabel;
        private Label DatabaseFileLabel;
        private Button CreateButton;
        private Button OpenButton;
        private Button ContinueButton;
        private SaveFileDialog CreateDBDialog;
        private OpenFileDialog OpenDBDialog;
    }
}
