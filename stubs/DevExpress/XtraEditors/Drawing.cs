// Stand-in for DevExpress.XtraEditors.ViewInfo and .Drawing (DevExpress WinForms), written from how the
// parts call them: a check box that a custom-draw handler lays out and paints with ControlPaint.
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;

namespace DevExpress.XtraEditors.ViewInfo
{
    public class CheckEditViewInfo
    {
        public CheckEditViewInfo(RepositoryItemCheckEdit item)
        {
            Item = item;
        }

        public RepositoryItemCheckEdit Item { get; }
        public object EditValue { get; set; }
        public Rectangle Bounds { get; set; }
        public CheckState CheckState { get; private set; }

        /// <summary>
        /// This stub ignores the Graphics and works out only the check state; DevExpress also lays
        /// out the check glyph and caption here.
        /// </summary>
        public void CalcViewInfo(Graphics g)
        {
            CheckState = Item.GetCheckState(EditValue);
        }
    }
}

namespace DevExpress.XtraEditors.Drawing
{
    public class ControlGraphicsInfoArgs
    {
        public ControlGraphicsInfoArgs(CheckEditViewInfo viewInfo, GraphicsCache cache, Rectangle bounds)
        {
            ViewInfo = viewInfo;
            Cache = cache;
            Bounds = bounds;
        }

        public CheckEditViewInfo ViewInfo { get; }
        public GraphicsCache Cache { get; }
        public Rectangle Bounds { get; }
    }

    public class CheckEditPainter
    {
        public void Draw(ControlGraphicsInfoArgs info)
        {
            var state = ButtonState.Flat;
            if (info.ViewInfo.CheckState == CheckState.Checked)
                state |= ButtonState.Checked;
            else if (info.ViewInfo.CheckState == CheckState.Indeterminate)
                state |= ButtonState.Checked | ButtonState.Inactive;
            var r = info.Bounds;
            int size = System.Math.Min(13, System.Math.Min(r.Width, r.Height));
            ControlPaint.DrawCheckBox(info.Cache.Graphics, r.X, r.Y + (r.Height - size) / 2, size, size, state);
        }
    }
}
