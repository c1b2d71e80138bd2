using System.Drawing;
using System.Windows.Forms;

namespace WaterLinkConnectClient
{
    partial class TestResultsForm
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
            SuspendLayout();
            // 
            // TestResultsForm
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.RoyalBlue;
            ClientSize = new Size(607, 500);
            ForeColor = Color.White;
            Name = "TestResultsForm";
            StartPosition = FormStartPosition.CenterParent;
            Text = "Meter Log";
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
