// Stand-in for the Syncfusion WinForms Diagram (Syncfusion.Windows.Forms.Diagram), written from how the EIP Builder calls it:
// the view settings of a diagram control (background, grid, zoom, the renderer of selection handles) and
// the control's node mouse events.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Syncfusion.Windows.Forms.Diagram
{
    public class Grid
    {
        public bool Visible { get; set; } = true;
    }

    /// <summary>Draws the frame and the end handles that mark a selected node.</summary>
    public class CustomHandleRenderer
    {
        private const float HandleSize = 6f;

        internal void Draw(Graphics g, Node node, float magnification)
        {
            float handle = HandleSize / magnification;
            using (var pen = new Pen(Color.DodgerBlue, 1f / magnification) { DashStyle = DashStyle.Dash })
            {
                var line = node as Line;
                if (line != null)
                {
                    foreach (var end in new[] { line.TailEndPoint, line.HeadEndPoint })
                    {
                        var at = Controller.ToModel(line, end.Location);
                        g.FillRectangle(Brushes.White, at.X - handle / 2, at.Y - handle / 2, handle, handle);
                        g.DrawRectangle(Pens.DodgerBlue, at.X - handle / 2, at.Y - handle / 2, handle, handle);
                    }
                    return;
                }
                var bounds = node.BoundingRectangle;
                bounds.Inflate(2f / magnification, 2f / magnification);
                g.DrawRectangle(pen, bounds.X, bounds.Y, bounds.Width, bounds.Height);
            }
        }
    }

    public class View
    {
        private readonly Controls.Diagram diagram;
        private Color backgroundColor = Color.White;

        internal View(Controls.Diagram diagram)
        {
            this.diagram = diagram;
        }

        /// <summary>The colour around the model's document.</summary>
        public Color BackgroundColor
        {
            get { return backgroundColor; }
            set { backgroundColor = value; diagram.Invalidate(); }
        }

        public Grid Grid { get; } = new Grid();

        public CustomHandleRenderer CustomHandleRenderer { get; set; } = new CustomHandleRenderer();

        internal float Magnification { get; private set; } = 1f;

        public void ZoomIn()
        {
            Zoom(Math.Min(Magnification * 1.25f, 8f));
        }

        public void ZoomOut()
        {
            Zoom(Math.Max(Magnification / 1.25f, 0.125f));
        }

        private void Zoom(float magnification)
        {
            Magnification = magnification;
            diagram.UpdateScrollSize();
            diagram.Invalidate();
        }
    }

    /// <summary>
    /// Empty in this stub, so a NodeMouseEnter or NodeMouseLeave handler cannot learn which node
    /// the mouse is over, unlike Syncfusion, whose NodeMouseEventArgs hands that node to the
    /// handler through its Node property.
    /// </summary>
    public class NodeMouseEventArgs : EventArgs
    {
    }

    public delegate void NodeMouseEventHandler(NodeMouseEventArgs evtArgs);

    public class DiagramEventSink
    {
        public event NodeMouseEventHandler NodeMouseEnter;
        public event NodeMouseEventHandler NodeMouseLeave;

        internal void RaiseNodeMouseEnter()
        {
            NodeMouseEnter?.Invoke(new NodeMouseEventArgs());
        }

        internal void RaiseNodeMouseLeave()
        {
            NodeMouseLeave?.Invoke(new NodeMouseEventArgs());
        }
    }
}
