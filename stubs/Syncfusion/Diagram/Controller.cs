// Stand-in for the Syncfusion WinForms Diagram (Syncfusion.Windows.Forms.Diagram), written from how the EIP Builder calls it:
// the controller that turns the diagram control's mouse input into edits of the model through the active
// tool. The select tool selects the top node under the mouse and drags the selection; pressed on an end
// handle of a selected line it hands over to the handle-move tool. The line tool draws a new line
// (named "Line<n>") from the press to the release and selects it. Both one-shot tools then hand back to
// the select tool.
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Diagram
{
    public class Guides
    {
        public bool Enable { get; set; } = true;
    }

    public class Controller
    {
        private const float HandleReach = 5f;

        private readonly Tool selectTool;
        private int lineCount;

        internal Controller(Controls.Diagram diagram)
        {
            Diagram = diagram;
            SelectionList = new NodeCollection { Changed = diagram.Invalidate };
            selectTool = new SelectTool(this);
            ActiveTool = selectTool;
        }

        internal Controls.Diagram Diagram { get; }

        public NodeCollection SelectionList { get; }

        /// <summary>Where the mouse was at the last mouse event, in model coordinates.</summary>
        public PointF MouseLocation { get; private set; }

        public Tool ActiveTool { get; private set; }

        public Guides Guides { get; } = new Guides();

        /// <summary>Makes the named tool ("LineTool"; any other name gives the select tool) the active one.</summary>
        public void ActivateTool(string toolName)
        {
            Activate(toolName == "LineTool" ? new LineTool(this) : selectTool);
        }

        internal void Activate(Tool tool)
        {
            ActiveTool = tool;
            Diagram.Cursor = tool.ActionCursor;
            Diagram.Invalidate();
        }

        internal void Deactivate()
        {
            Activate(selectTool);
        }

        /// <summary>The top node of the model under a point of the control's client area.</summary>
        public Node GetNodeUnderMouse(Point location)
        {
            var point = Diagram.ClientToModel(location);
            return Diagram.Model.Nodes.Reverse().FirstOrDefault(n => n.Visible && n.ContainsPoint(point));
        }

        public Point ConvertToModelCoordinates(Point location)
        {
            return Point.Round(Diagram.ClientToModel(location));
        }

        public void OnMouseDown(MouseEventArgs e)
        {
            MouseLocation = Diagram.ClientToModel(e.Location);
            ActiveTool.MouseDown(e);
        }

        public void OnMouseMove(MouseEventArgs e)
        {
            MouseLocation = Diagram.ClientToModel(e.Location);
            ActiveTool.MouseMove(e);
        }

        public void OnMouseUp(MouseEventArgs e)
        {
            MouseLocation = Diagram.ClientToModel(e.Location);
            ActiveTool.MouseUp(e);
        }

        internal string NextLineName()
        {
            return "Line" + (++lineCount);
        }

        /// <summary>The end of the line whose handle lies at the point (model coordinates), if the user may move it.</summary>
        internal EndPoint HandleAt(Line line, PointF point)
        {
            float reach = HandleReach / Diagram.View.Magnification;
            foreach (var end in new[] { line.HeadEndPoint, line.TailEndPoint })
            {
                var at = ToModel(line, end.Location);
                if ((end.AllowMoveX || end.AllowMoveY) && Math.Abs(at.X - point.X) <= reach && Math.Abs(at.Y - point.Y) <= reach)
                    return end;
            }
            return null;
        }

        internal static PointF ToModel(Node node, PointF point)
        {
            return node.Parent != null ? node.Parent.ConvertToModelCoordinates(point) : point;
        }
    }

    /// <summary>A mode of the controller that handles the mouse.</summary>
    public abstract class Tool
    {
        private Cursor actionCursor = Cursors.Default;

        internal Tool(Controller controller)
        {
            Owner = controller;
        }

        internal Controller Owner { get; }

        /// <summary>The cursor shown while the tool is active.</summary>
        public Cursor ActionCursor
        {
            get { return actionCursor; }
            set
            {
                actionCursor = value;
                if (Owner.ActiveTool == this)
                    Owner.Diagram.Cursor = value;
            }
        }

        internal virtual void MouseDown(MouseEventArgs e)
        {
        }

        internal virtual void MouseMove(MouseEventArgs e)
        {
        }

        internal virtual void MouseUp(MouseEventArgs e)
        {
        }

        internal virtual void Draw(Graphics g)
        {
        }
    }

    internal class SelectTool : Tool
    {
        private const int DragStart = 3;

        private bool pressed;
        private bool moving;
        private Point pressedAt;
        private PointF last;

        internal SelectTool(Controller controller) : base(controller)
        {
        }

        internal override void MouseDown(MouseEventArgs e)
        {
            var selection = Owner.SelectionList;
            var point = Owner.MouseLocation;
            if (e.Button == MouseButtons.Left && selection.Count == 1 && selection.First is Line)
            {
                var line = (Line)selection.First;
                var end = Owner.HandleAt(line, point);
                if (end != null)
                {
                    Owner.Activate(new HandleMoveTool(Owner, line, end));
                    return;
                }
            }

            var hit = Owner.Diagram.Model.Nodes.Reverse().FirstOrDefault(n => n.Visible && n.EditStyle.AllowSelect && n.ContainsPoint(point));
            if (hit == null)
                selection.Clear();
            else if (!selection.Any(n => IsWithin(n, hit)))
            {
                // A node already selected inside the pressed one (a child chosen by the code) stays selected.
                selection.Clear();
                selection.Add(hit);
            }
            pressed = e.Button == MouseButtons.Left && hit != null;
            moving = false;
            pressedAt = e.Location;
            last = point;
        }

        internal override void MouseMove(MouseEventArgs e)
        {
            if (!pressed || e.Button != MouseButtons.Left)
                return;
            if (!moving && Math.Abs(e.X - pressedAt.X) < DragStart && Math.Abs(e.Y - pressedAt.Y) < DragStart)
                return;
            moving = true;
            var point = Owner.MouseLocation;
            float dx = point.X - last.X, dy = point.Y - last.Y;
            last = point;
            foreach (var node in Owner.SelectionList)
            {
                var pin = node.PinPoint;
                node.SetPinPoint(new PointF(pin.X + dx, pin.Y + dy), MeasureUnits.Pixel);
            }
        }

        internal override void MouseUp(MouseEventArgs e)
        {
            pressed = false;
            moving = false;
        }

        private static bool IsWithin(Node node, Node ancestor)
        {
            for (; node != null; node = node.Parent)
                if (node == ancestor)
                    return true;
            return false;
        }
    }

    /// <summary>Draws a new line from where the mouse is pressed to where it is released.</summary>
    public class LineTool : Tool
    {
        private bool drawing;
        private PointF start;
        private PointF end;

        internal LineTool(Controller controller) : base(controller)
        {
            ActionCursor = Cursors.Cross;
        }

        internal override void MouseDown(MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
                return;
            drawing = true;
            start = end = Owner.MouseLocation;
        }

        internal override void MouseMove(MouseEventArgs e)
        {
            if (!drawing)
                return;
            end = Owner.MouseLocation;
            Owner.Diagram.Invalidate();
        }

        internal override void MouseUp(MouseEventArgs e)
        {
            if (!drawing)
                return;
            drawing = false;
            var line = new Line(start, Owner.MouseLocation) { Name = Owner.NextLineName() };
            Owner.Diagram.Model.AppendChild(line);
            Owner.SelectionList.Clear();
            Owner.SelectionList.Add(line);
            Owner.Deactivate();
        }

        internal override void Draw(Graphics g)
        {
            if (!drawing)
                return;
            using (var pen = new Pen(Color.Gray) { DashStyle = System.Drawing.Drawing2D.DashStyle.Dash })
                g.DrawLine(pen, start, end);
        }
    }

    /// <summary>Drags one end of a selected line, along the axes that the end lets move.</summary>
    public class HandleMoveTool : Tool
    {
        private readonly Line line;
        private readonly EndPoint end;

        internal HandleMoveTool(Controller controller, Line line, EndPoint end) : base(controller)
        {
            this.line = line;
            this.end = end;
        }

        internal override void MouseMove(MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
                return;
            var point = line.Parent != null ? line.Parent.ConvertToNodeCoordinates(Owner.MouseLocation) : Owner.MouseLocation;
            end.Location = new PointF(end.AllowMoveX ? point.X : end.Location.X, end.AllowMoveY ? point.Y : end.Location.Y);
        }

        internal override void MouseUp(MouseEventArgs e)
        {
            Owner.Deactivate();
        }
    }
}
