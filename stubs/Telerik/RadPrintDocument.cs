// Stand-in for Telerik UI for WinForms (not served by any registry): the print classes the client
// uses. RadPrintDocument is a Windows Forms PrintDocument that prints the rows of its associated
// grid (header row, then the rows, page after page); RadPrintPreviewDialog is the Windows Forms
// print preview.
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace Telerik.WinControls.UI
{
    public class RadPrintWatermark
    {
    }

    public class RadPrintPreviewDialog : PrintPreviewDialog
    {
    }

    public class RadPrintDocument : PrintDocument
    {
        private int nextRow;

        public object AssociatedObject { get; set; }
        /// <summary>
        /// HeaderFont, FooterFont and Watermark are only stored in this stub and never drawn,
        /// unlike Telerik's RadPrintDocument, which prints header and footer text and a watermark.
        /// </summary>
        public Font HeaderFont { get; set; }
        public Font FooterFont { get; set; }
        public RadPrintWatermark Watermark { get; set; }

        protected override void OnBeginPrint(PrintEventArgs e)
        {
            nextRow = 0;
            base.OnBeginPrint(e);
        }

        protected override void OnPrintPage(PrintPageEventArgs e)
        {
            base.OnPrintPage(e);
            // Only a DataGridView prints here; Telerik prints IPrintable objects such as
            // RadGridView.
            DataGridView grid = AssociatedObject as DataGridView;
            if (grid == null)
                return;

            Font font = grid.Font;
            Rectangle area = e.MarginBounds;
            float lineHeight = font.GetHeight(e.Graphics) + 4;
            int totalWidth = 0;
            foreach (DataGridViewColumn column in grid.Columns)
                if (column.Visible) totalWidth += column.Width;
            float scale = totalWidth > 0 ? Math.Min(1f, area.Width / (float)totalWidth) : 1f;

            float y = area.Top;
            using (Font bold = new Font(font, FontStyle.Bold))
                DrawRow(e.Graphics, grid, bold, area.Left, y, scale, lineHeight, c => c.HeaderText);
            y += lineHeight;
            while (nextRow < grid.Rows.Count && y + lineHeight <= area.Bottom)
            {
                DataGridViewRow row = grid.Rows[nextRow++];
                if (row.IsNewRow) continue;
                DrawRow(e.Graphics, grid, font, area.Left, y, scale, lineHeight, c => Convert.ToString(row.Cells[c.Index].FormattedValue));
                y += lineHeight;
            }
            e.HasMorePages = nextRow < grid.Rows.Count;
        }

        private static void DrawRow(Graphics g, DataGridView grid, Font font, float x, float y, float scale, float height, Func<DataGridViewColumn, string> text)
        {
            foreach (DataGridViewColumn column in grid.Columns)
            {
                if (!column.Visible) continue;
                float width = column.Width * scale;
                g.DrawString(text(column), font, Brushes.Black, new RectangleF(x, y, width, height));
                g.DrawRectangle(Pens.Gray, x, y, width, height);
                x += width;
            }
        }
    }
}
