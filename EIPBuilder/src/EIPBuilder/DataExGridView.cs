using System.Windows.Forms;

namespace EIPBuilder
{
    /// <summary>
    /// The data exchange grid. Under Mono the DataGridView[column, row] setter inserts the new cell before
    /// the old one instead of replacing it, which moves every later cell of the row one column right; here
    /// the cell is replaced, as the form's code expects.
    /// </summary>
    public class DataExGridView : DataGridView
    {
        public new DataGridViewCell this[int columnIndex, int rowIndex]
        {
            get { return base[columnIndex, rowIndex]; }
            set
            {
                Rows[rowIndex].Cells.RemoveAt(columnIndex);
                Rows[rowIndex].Cells.Insert(columnIndex, value);
            }
        }
    }
}
