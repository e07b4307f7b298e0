using CalbeNia.Controls.DataGridView;

namespace CalbeNia.Controls
{
    public class GroupedDataGridView : System.Windows.Forms.DataGridView
    {
        protected override void OnCellFormatting(
            System.Windows.Forms.DataGridViewCellFormattingEventArgs args)
        {
            base.OnCellFormatting(args);

            if (args.RowIndex < 1 || args.ColumnIndex < 0)
            {
                return;
            }

            if (this.IsRepeatedCellValue(args.RowIndex, args.ColumnIndex))
            {
                args.Value = string.Empty;
                args.FormattingApplied = true;
            }
        }

        private bool IsRepeatedCellValue(int rowIndex, int colIndex)
        {
            System.Windows.Forms.DataGridViewCell cell = Rows[rowIndex].Cells[colIndex];
            System.Windows.Forms.DataGridViewCell previousCell = Rows[rowIndex - 1].Cells[colIndex];

            if ((cell.Value == previousCell.Value) ||
                (cell.Value != null && previousCell.Value != null &&
                 cell.Value.ToString() == previousCell.Value.ToString()))
            {
                return true;
            }

            return false;
        }

        protected override void OnCellPainting(
            System.Windows.Forms.DataGridViewCellPaintingEventArgs args)
        {
            base.OnCellPainting(args);

            args.AdvancedBorderStyle.Bottom =
                System.Windows.Forms.DataGridViewAdvancedCellBorderStyle.None;

            // Ignore column and row headers and first row
            if (args.RowIndex < 1 || args.ColumnIndex < 0)
            {
                return;
            }

            if (this.IsRepeatedCellValue(args.RowIndex, args.ColumnIndex))
            {
                args.AdvancedBorderStyle.Top =
                    System.Windows.Forms.DataGridViewAdvancedCellBorderStyle.None;
            }
            else
            {
                args.AdvancedBorderStyle.Top = this.AdvancedCellBorderStyle.Top;
            }
        }
    }
}
