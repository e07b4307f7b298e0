/*
 * Draws DataGridView column header text turned a quarter turn so it reads upward. The constructor
 * hooks the grid's CellPainting event. For each column header cell the handler paints the
 * background, grows the header row to fit the text, rotates the Graphics, draws the text, undoes
 * the rotation and marks the event handled so the grid skips its own header drawing. Every other
 * cell is left to the grid.
 */
using System.Windows.Forms;
using System.Drawing;

namespace CalbeNia.Controls.DataGridView
{
    public class VerticalColumnHeaderCellPainter
    {
        private System.Windows.Forms.DataGridView dataGridView = null;

        /// <summary>
        /// Only constructs; the event hook is made in the constructor, so each call adds one more
        /// handler to the grid.
        /// </summary>
        public static VerticalColumnHeaderCellPainter Apply(System.Windows.Forms.DataGridView dataGridView)
        {
            return new VerticalColumnHeaderCellPainter(dataGridView);
        }

        public VerticalColumnHeaderCellPainter(System.Windows.Forms.DataGridView dataGridView)
        {
            this.dataGridView = dataGridView;
            this.dataGridView.CellPainting += this.dataGridView_CellPainting;
        }

        private void dataGridView_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            // Row index -1 is the header row and column index -1 the row header column, so only
            // column header cells pass.
            if (e.RowIndex == -1 && e.ColumnIndex >= 0)
            {//only the header is being drawn by me
                // Paint the background
                e.PaintBackground(e.ClipBounds, true);
                //get the column header cell bounds
                Rectangle cellBounds = this.dataGridView.GetColumnDisplayRectangle(e.ColumnIndex, true);
                // Vertical text needs a header as tall as the text is wide: text 80 pixels wide in
                // a 40 pixel header raises the height to 80.
                Size titleSize = TextRenderer.MeasureText(e.Value.ToString(), e.CellStyle.Font);
                if (this.dataGridView.ColumnHeadersHeight < titleSize.Width)
                {
                    this.dataGridView.ColumnHeadersHeight = titleSize.Width;
                }

                //this is the bit that does the magic rotation
                e.Graphics.TranslateTransform(0, titleSize.Width);
                e.Graphics.RotateTransform(-90);

                using (Brush br = new SolidBrush(e.CellStyle.ForeColor))
                {
                    // X and Y are swapped because the axes are turned; the point is given in
                    // rotated space.
                    e.Graphics.DrawString(e.Value.ToString(), e.CellStyle.Font, br, new PointF(cellBounds.Y, cellBounds.X));
                }

                //restore the rotation with this block
                e.Graphics.RotateTransform(90);
                // Undone in reverse order so the Graphics is left untransformed for the cells
                // painted after this one.
                e.Graphics.TranslateTransform(0, -titleSize.Width);

                //flag as done
                e.Handled = true;
            }

        }
    }
}
