// Stand-in for the Syncfusion WinForms Diagram control (Syncfusion.Windows.Forms.Diagram.Controls.Diagram),
// written from how the EIP Builder calls it: a scrolling control that paints its model with GDI+ (document, nodes,
// selection marks and the active tool's preview), passes the mouse to its controller before raising the
// control's own mouse events, accepts dropped data, and renders the model into an image.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Diagram.Controls
{
    /// <summary>
    /// Paints the model scaled by the view's magnification and shifted by the scroll position,
    /// passes each mouse event to the controller before the control's own handlers, and keeps the
    /// scroll size in step with the model's document size through its change event.
    /// </summary>
    public class Diagram : ScrollableControl, ISupportInitialize
    {
        private const int GridSpacing = 20;

        private Model model;
        private Node hovered;

        public Diagram()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint
                | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
            View = new View(this);
            Controller = new Controller(this);
            AutoScroll = true;
            Model = new Model();
        }

        public Model Model
        {
            get { return model; }
            set
            {
                if (model != null)
                    model.ModelChanged -= OnModelChanged;
                model = value ?? new Model();
                model.ModelChanged += OnModelChanged;
                OnModelChanged();
            }
        }

        public Controller Controller { get; }

        public View View { get; }

        public DiagramEventSink EventSink { get; } = new DiagramEventSink();

        public ScrollBars AutoScrolling
        {
            get { return AutoScroll ? ScrollBars.Both : ScrollBars.None; }
            set { AutoScroll = value != ScrollBars.None; }
        }

        /// <summary>
        /// Only stored in this stub, which shows no context menu, while Syncfusion's diagram shows
        /// its built-in menu when this is true.
        /// </summary>
        public bool DefaultContextMenuEnabled { get; set; } = true;

        /// <summary>
        /// HScroll and VScroll only store a flag that nothing reads here, hiding the base
        /// properties, so they show or hide no scroll bar as Syncfusion's do.
        /// </summary>
        public new bool HScroll { get; set; }

        public new bool VScroll { get; set; }

        /// <summary>The model point shown at the top-left corner of the client area.</summary>
        public PointF Origin => new PointF(-AutoScrollPosition.X / View.Magnification, -AutoScrollPosition.Y / View.Magnification);

        internal PointF ClientToModel(Point location)
        {
            return new PointF((location.X - AutoScrollPosition.X) / View.Magnification, (location.Y - AutoScrollPosition.Y) / View.Magnification);
        }

        internal void UpdateScrollSize()
        {
            var size = new Size((int)(model.DocumentSize.Width * View.Magnification), (int)(model.DocumentSize.Height * View.Magnification));
            if (AutoScrollMinSize != size)
                AutoScrollMinSize = size;
        }

        private void OnModelChanged()
        {
            if (InvokeRequired)
            {
                if (IsHandleCreated)
                    BeginInvoke(new Action(OnModelChanged));
                return;
            }
            UpdateScrollSize();
            Invalidate();
        }

        /// <summary>Draws the whole document into a new image.</summary>
        public Image ExportDiagramAsImage(bool antiAlias)
        {
            var content = model.Bounds;
            int width = (int)Math.Ceiling(Math.Max(model.DocumentSize.Width, content.Right)) + 1;
            int height = (int)Math.Ceiling(Math.Max(model.DocumentSize.Height, content.Bottom)) + 1;
            var image = new Bitmap(Math.Max(width, 1), Math.Max(height, 1));
            using (var g = Graphics.FromImage(image))
            {
                if (antiAlias)
                    g.SmoothingMode = SmoothingMode.AntiAlias;
                g.Clear(model.BackgroundStyle.Color);
                model.Draw(g);
            }
            return image;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            var g = e.Graphics;
            g.Clear(View.BackgroundColor);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.TranslateTransform(AutoScrollPosition.X, AutoScrollPosition.Y);
            g.ScaleTransform(View.Magnification, View.Magnification);
            var document = new RectangleF(0, 0, model.DocumentSize.Width, model.DocumentSize.Height);
            using (var brush = new SolidBrush(model.BackgroundStyle.Color))
                g.FillRectangle(brush, document);
            if (View.Grid.Visible)
            {
                for (float x = GridSpacing; x < document.Width; x += GridSpacing)
                    g.DrawLine(Pens.Gainsboro, x, 0, x, document.Height);
                for (float y = GridSpacing; y < document.Height; y += GridSpacing)
                    g.DrawLine(Pens.Gainsboro, 0, y, document.Width, y);
            }
            model.Draw(g);
            var renderer = View.CustomHandleRenderer ?? new CustomHandleRenderer();
            foreach (var node in Controller.SelectionList)
                if (node.Visible)
                    renderer.Draw(g, node, View.Magnification);
            Controller.ActiveTool.Draw(g);
            base.OnPaint(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            Focus();
            Controller.OnMouseDown(e);
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            Controller.OnMouseMove(e);
            var node = Controller.GetNodeUnderMouse(e.Location);
            if (node != hovered)
            {
                if (hovered != null)
                    EventSink.RaiseNodeMouseLeave();
                hovered = node;
                if (node != null)
                    EventSink.RaiseNodeMouseEnter();
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            Controller.OnMouseUp(e);
            base.OnMouseUp(e);
        }

        /// <summary>Dropped data is taken as a copy unless a DragOver handler chose otherwise.</summary>
        protected override void OnDragOver(DragEventArgs e)
        {
            base.OnDragOver(e);
            AcceptDrop(e);
        }

        protected override void OnDragEnter(DragEventArgs e)
        {
            base.OnDragEnter(e);
            AcceptDrop(e);
        }

        private static void AcceptDrop(DragEventArgs e)
        {
            if (e.Effect == DragDropEffects.None)
                e.Effect = (e.AllowedEffect & DragDropEffects.Copy) != 0 ? DragDropEffects.Copy : e.AllowedEffect & DragDropEffects.Move;
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}
