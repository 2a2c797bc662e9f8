/*
 * Acts as a plain button cell while Enabled is true; once it is false, the cell ignores mouse
 * presses and paints itself as a disabled button with grey text. Clone carries the flag over, so
 * copies of the cell keep it.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace EIPBuilder
{
    /// <summary>
    /// A button cell of the data exchange grid that can be disabled: it then paints greyed and
    /// does not press.
    /// </summary>
    public class DataGridViewDisableButtonCell : DataGridViewButtonCell
    {
        public bool Enabled { get; set; }

        public DataGridViewDisableButtonCell()
        {
            // New cells start enabled, so a cell works as a normal button until Enabled is set to
            // false.
            Enabled = true;
        }

        public override object Clone()
        {
            DataGridViewDisableButtonCell cell = (DataGridViewDisableButtonCell)base.Clone();
            // base.Clone does not know this property, so without this line every copy would be
            // enabled again.
            cell.Enabled = Enabled;
            return cell;
        }

        protected override void OnMouseDown(DataGridViewCellMouseEventArgs e)
        {
            if (Enabled)
            {
                base.OnMouseDown(e);
            }
        }

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex,
            DataGridViewElementStates elementState, object value, object formattedValue, string errorText,
            DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            if (Enabled)
            {
                base.Paint(graphics, clipBounds, cellBounds, rowIndex, elementState, value, formattedValue, errorText,
                    cellStyle, advancedBorderStyle, paintParts);
                return;
            }
            // Background and border are drawn only when the caller asks for those parts in
            // paintParts.
            if ((paintParts & DataGridViewPaintParts.Background) == DataGridViewPaintParts.Background)
            {
                using (SolidBrush brush = new SolidBrush(cellStyle.BackColor))
                {
                    graphics.FillRectangle(brush, cellBounds);
                }
            }
            if ((paintParts & DataGridViewPaintParts.Border) == DataGridViewPaintParts.Border)
            {
                PaintBorder(graphics, clipBounds, cellBounds, cellStyle, advancedBorderStyle);
            }
            // The button sits one pixel inside the borders. For example, a 100x22 cell with
            // 1-pixel borders gives a 96x18 button at (X+2, Y+2).
            Rectangle widths = BorderWidths(advancedBorderStyle);
            Rectangle buttonArea = new Rectangle(cellBounds.X + widths.X + 1, cellBounds.Y + widths.Y + 1,
                cellBounds.Width - widths.X - widths.Width - 2, cellBounds.Height - widths.Y - widths.Height - 2);
            ButtonRenderer.DrawButton(graphics, buttonArea, PushButtonState.Disabled);
            // Text is drawn only for a string formatted value; any other value leaves the button
            // blank.
            if (FormattedValue is string)
            {
                TextRenderer.DrawText(graphics, (string)FormattedValue, DataGridView.Font, buttonArea, SystemColors.GrayText);
            }
        }
    }
}
