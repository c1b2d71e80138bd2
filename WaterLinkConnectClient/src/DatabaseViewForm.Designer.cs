using System.Drawing;
using System.Windows.Forms;

namespace WaterLinkConnectClient
{
    partial class DatabaseViewForm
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
            components = new System.ComponentModel.Container();
            uITestResultBindingSource = new BindingSource(components);
            ((System.ComponentModel.ISupportInitialize)uITestResultBindingSource).BeginInit();
            TimeFilterBox = new CheckBox();
            StartDatePicker = new DateTimePicker();
            EndDatePicker = new DateTimePicker();
            TestNameTitle = new Label();
            TestNameList = new CheckedListBox();
            LocationTitle = new Label();
            LocationList = new CheckedListBox();
            MeterTitle = new Label();
            MeterList = new CheckedListBox();
            SearchButton = new Button();
            ClearFiltersButton = new Button();
            ResultsGrid = new DataGridView();
            ExportColumnsBox = new CheckBox();
            ExportButton = new Button();
            DatabaseWorker = new System.ComponentModel.BackgroundWorker();
            ExportDataDialog = new SaveFileDialog();
            SuspendLayout();
            // 
            // TimeFilterBox
            // 
            TimeFilterBox.Location = new Point(12, 12);
            TimeFilterBox.Name = "TimeFilterBox";
            TimeFilterBox.Size = new Size(200, 20);
            TimeFilterBox.TabIndex = 0;
            TimeFilterBox.Text = "Filter by date";
            // 
            // StartDatePicker
            // 
            StartDatePicker.Location = new Point(12, 36);
            StartDatePicker.Name = "StartDatePicker";
            StartDatePicker.Size = new Size(200, 20);
            StartDatePicker.TabIndex = 1;
            // 
            // EndDatePicker
            // 
            EndDatePicker.Location = new Point(12, 62);
            EndDatePicker.Name = "EndDatePicker";
            EndDatePicker.Size = new Size(200, 20);
            EndDatePicker.TabIndex = 2;
            // 
            // TestNameTitle
            // 
            TestNameTitle.Location = new Point(12, 92);
            TestNameTitle.Name = "TestNameTitle";
            TestNameTitle.Size = new Size(200, 16);
            TestNameTitle.Text = "Tests";
            // 
            // TestNameList
            // 
            TestNameList.Location = new Point(12, 110);
            TestNameList.Name = "TestNameList";
            TestNameList.Size = new Size(200, 94);
            TestNameList.TabIndex = 3;
            TestNameList.CheckOnClick = true;
            TestNameList.FormattingEnabled = true;
            // 
            // LocationTitle
            // 
            LocationTitle.Location = new Point(12, 208);
            LocationTitle.Name = "LocationTitle";
            LocationTitle.Size = new Size(200, 16);
            LocationTitle.Text = "Locations";
            // 
            // LocationList
            // 
            LocationList.Location = new Point(12, 226);
            LocationList.Name = "LocationList";
            LocationList.Size = new Size(200, 94);
            LocationList.TabIndex = 4;
            LocationList.CheckOnClick = true;
            LocationList.FormattingEnabled = true;
            // 
            // MeterTitle
            // 
            MeterTitle.Location = new Point(12, 324);
            MeterTitle.Name = "MeterTitle";
            MeterTitle.Size = new Size(200, 16);
            MeterTitle.Text = "Meters";
            // 
            // MeterList
            // 
            MeterList.Location = new Point(12, 342);
            MeterList.Name = "MeterList";
            MeterList.Size = new Size(200, 64);
            MeterList.TabIndex = 5;
            MeterList.CheckOnClick = true;
            MeterList.FormattingEnabled = true;
            // 
            // SearchButton
            // 
            SearchButton.BackColor = Color.FromArgb(32, 134, 191);
            SearchButton.FlatStyle = FlatStyle.Flat;
            SearchButton.Location = new Point(12, 414);
            SearchButton.Name = "SearchButton";
            SearchButton.Size = new Size(98, 36);
            SearchButton.Image = Properties.Resources.search_alt;
            SearchButton.TabIndex = 6;
            SearchButton.Text = "Search";
            SearchButton.TextImageRelation = TextImageRelation.ImageBeforeText;
            SearchButton.UseVisualStyleBackColor = false;
            SearchButton.Click += SearchButton_Click;
            // 
            // ClearFiltersButton
            // 
            ClearFiltersButton.BackColor = Color.FromArgb(32, 134, 191);
            ClearFiltersButton.FlatStyle = FlatStyle.Flat;
            ClearFiltersButton.Location = new Point(114, 414);
            ClearFiltersButton.Name = "ClearFiltersButton";
            ClearFiltersButton.Size = new Size(98, 36);
            ClearFiltersButton.Image = Properties.Resources.clear_filters_funnel;
            ClearFiltersButton.TabIndex = 7;
            ClearFiltersButton.Text = "Clear";
            ClearFiltersButton.TextImageRelation = TextImageRelation.ImageBeforeText;
            ClearFiltersButton.UseVisualStyleBackColor = false;
            ClearFiltersButton.Click += ClearFiltersButton_Click;
            // 
            // ResultsGrid
            // 
            ResultsGrid.Location = new Point(224, 12);
            ResultsGrid.Name = "ResultsGrid";
            ResultsGrid.Size = new Size(560, 394);
            ResultsGrid.AllowUserToAddRows = false;
            ResultsGrid.AllowUserToDeleteRows = false;
            ResultsGrid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            ResultsGrid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            ResultsGrid.DataSource = uITestResultBindingSource;
            ResultsGrid.ForeColor = Color.Black;
            ResultsGrid.ReadOnly = true;
            ResultsGrid.TabIndex = 8;
            // 
            // ExportColumnsBox
            // 
            ExportColumnsBox.Location = new Point(224, 422);
            ExportColumnsBox.Name = "ExportColumnsBox";
            ExportColumnsBox.Size = new Size(300, 20);
            ExportColumnsBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            ExportColumnsBox.TabIndex = 9;
            ExportColumnsBox.Text = "Export one column per test";
            // 
            // ExportButton
            // 
            ExportButton.BackColor = Color.FromArgb(32, 134, 191);
            ExportButton.FlatStyle = FlatStyle.Flat;
            ExportButton.Location = new Point(684, 414);
            ExportButton.Name = "ExportButton";
            ExportButton.Size = new Size(100, 36);
            ExportButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            ExportButton.Image = Properties.Resources.export_results;
            ExportButton.TabIndex = 10;
            ExportButton.Text = "Export";
            ExportButton.TextImageRelation = TextImageRelation.ImageBeforeText;
            ExportButton.UseVisualStyleBackColor = false;
            ExportButton.Click += ExportButton_Click;
            // 
            // DatabaseWorker
            // 
            DatabaseWorker.DoWork += DatabaseWorker_DoWork;
            DatabaseWorker.RunWorkerCompleted += DatabaseWorker_RunWorkerCompleted;
            // 
            // ExportDataDialog
            // 
            ExportDataDialog.DefaultExt = "csv";
            ExportDataDialog.FileName = "Results.csv";
            ExportDataDialog.Filter = "CSV Files|*.csv";
            ExportDataDialog.FileOk += ExportDataDialog_FileOk;
            // 
            // uITestResultBindingSource
            // 
            uITestResultBindingSource.DataSource = typeof(WaterLinkConnectClient.data.Models.UI_TestResult);
            // 
            // DatabaseViewForm
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.RoyalBlue;
            ClientSize = new Size(796, 462);
            Controls.Add(TimeFilterBox);
            Controls.Add(StartDatePicker);
            Controls.Add(EndDatePicker);
            Controls.Add(TestNameTitle);
            Controls.Add(TestNameList);
            Controls.Add(LocationTitle);
            Controls.Add(LocationList);
            Controls.Add(MeterTitle);
            Controls.Add(MeterList);
            Controls.Add(SearchButton);
            Controls.Add(ClearFiltersButton);
            Controls.Add(ResultsGrid);
            Controls.Add(ExportColumnsBox);
            Controls.Add(ExportButton);
            ForeColor = Color.White;
            Load += DatabaseViewForm_Load;
            Name = "DatabaseViewForm";
            StartPosition = FormStartPosition.CenterParent;
            Text = "Test Results Database";
            ((System.ComponentModel.ISupportInitialize)uITestResultBindingSource).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
        private CheckBox TimeFilterBox;
        private DateTimePicker StartDatePicker;
        private DateTimePicker EndDatePicker;
        private Label TestNameTitle;
        private CheckedListBox TestNameList;
        private Label LocationTitle;
        private CheckedListBox LocationList;
        private Label MeterTitle;
        private CheckedListBox MeterList;
        private Button SearchButton;
        private Button ClearFiltersButton;
        private DataGridView ResultsGrid;
        private CheckBox ExportColumnsBox;
        private Button ExportButton;
        private System.ComponentModel.BackgroundWorker DatabaseWorker;
        private SaveFileDialog ExportDataDialog;
        private BindingSource uITestResultBindingSource;
    }
}
