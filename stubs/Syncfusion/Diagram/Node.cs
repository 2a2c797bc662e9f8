// Stand-in for the Syncfusion WinForms Diagram (Syncfusion.Windows.Forms.Diagram), written from how the EIP Builder calls it:
// the node of a diagram model. A node lies in its parent's coordinates (a group has its own origin), has a
// pin point (the top-left corner plus the pin offset, the centre unless set), a property bag, styles and
// labels, and knows how to draw and hit-test itself. Every change is reported to the model.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

namespace Syncfusion.Windows.Forms.Diagram
{
    /// <summary>Placing and sizing of a node, in the units passed.</summary>
    public interface IUnitIndependent
    {
        PointF GetPinPoint(MeasureUnits units);
        void SetPinPoint(PointF point, MeasureUnits units);
        SizeF GetSize(MeasureUnits units);
        void SetSize(SizeF size, MeasureUnits units);
    }

    public abstract class Node : IUnitIndependent
    {
        private bool visible = true;
        private float rotationAngle;
        private SizeF? pinOffset;

        protected Node()
        {
            LineStyle = new LineStyle { Changed = OnChanged };
            FillStyle = new FillStyle(Color.White) { Changed = OnChanged };
            ShadowStyle = new ShadowStyle { Changed = OnChanged };
            EditStyle = new EditStyle();
            Labels = new LabelCollection(this);
        }

        public string Name { get; set; } = "";

        public Hashtable PropertyBag { get; } = new Hashtable();

        /// <summary>The group (or model) that holds this node.</summary>
        public Node Parent { get; internal set; }

        public LineStyle LineStyle { get; }
        public FillStyle FillStyle { get; }
        public ShadowStyle ShadowStyle { get; }
        public EditStyle EditStyle { get; }
        public LabelCollection Labels { get; }
        public bool EnableCentralPort { get; set; } = true;

        public bool Visible
        {
            get { return visible; }
            set { if (visible != value) { visible = value; OnChanged(); } }
        }

        public float RotationAngle
        {
            get { return rotationAngle; }
            set { if (EditStyle.AllowRotate && rotationAngle != value) { rotationAngle = value; OnChanged(); } }
        }

        /// <summary>The node's place in its parent's drawing order, 0 being the bottom.</summary>
        public int ZOrder
        {
            get { return (Parent as Group)?.Nodes.IndexOf(this) ?? 0; }
            set { (Parent as Group)?.Nodes.Move(this, value); }
        }

        /// <summary>Top-left corner and size of a shape, in its parent's coordinates.</summary>
        internal PointF location;
        internal SizeF size;

        /// <summary>The node's bounds in its parent's coordinates.</summary>
        internal virtual RectangleF Bounds => new RectangleF(location, size);

        /// <summary>Moves the node by the given offset in its parent's coordinates.</summary>
        internal virtual void Translate(float dx, float dy)
        {
            location = new PointF(location.X + dx, location.Y + dy);
        }

        /// <summary>Where the node's own coordinates start, in its parent's coordinates.</summary>
        internal virtual PointF LocalOrigin => Bounds.Location;

        internal abstract void Draw(Graphics g);

        public SizeF Size => Bounds.Size;

        public PointF PinPoint
        {
            get
            {
                var bounds = Bounds;
                var offset = pinOffset ?? new SizeF(bounds.Width / 2, bounds.Height / 2);
                return new PointF(bounds.X + offset.Width, bounds.Y + offset.Height);
            }
        }

        /// <summary>The bounds in model coordinates.</summary>
        public RectangleF BoundingRectangle
        {
            get
            {
                var bounds = Bounds;
                var location = Parent != null ? Parent.ConvertToModelCoordinates(bounds.Location) : bounds.Location;
                return new RectangleF(location, bounds.Size);
            }
        }

        public PointF GetPinPoint(MeasureUnits units)
        {
            return PinPoint;
        }

        /// <summary>Moves the node so that its pin point lies at the point, along the axes that EditStyle lets move.</summary>
        public void SetPinPoint(PointF point, MeasureUnits units)
        {
            var pin = PinPoint;
            float dx = EditStyle.AllowMoveX ? point.X - pin.X : 0f;
            float dy = EditStyle.AllowMoveY ? point.Y - pin.Y : 0f;
            if (dx == 0f && dy == 0f)
                return;
            Translate(dx, dy);
            OnChanged();
            Model?.OnPinPointChanged(this);
        }

        public void SetPinPointOffset(SizeF offset, MeasureUnits units)
        {
            pinOffset = offset;
        }

        public SizeF GetSize(MeasureUnits units)
        {
            return Size;
        }

        /// <summary>Resizes a shape along the sides that EditStyle lets change, keeping its pin point in place.</summary>
        public virtual void SetSize(SizeF size, MeasureUnits units)
        {
            var pin = PinPoint;
            this.size = new SizeF(EditStyle.AllowChangeWidth ? size.Width : this.size.Width,
                EditStyle.AllowChangeHeight ? size.Height : this.size.Height);
            var offset = pinOffset ?? new SizeF(this.size.Width / 2, this.size.Height / 2);
            location = new PointF(pin.X - offset.Width, pin.Y - offset.Height);
            OnChanged();
        }

        /// <summary>Whether the point, given in the parent's coordinates, lies on the node.</summary>
        public virtual bool ContainsPoint(PointF point)
        {
            return Bounds.Contains(point);
        }

        /// <summary>Turns a point in model coordinates into this node's own coordinates.</summary>
        public PointF ConvertToNodeCoordinates(PointF point)
        {
            for (Node node = this; node != null; node = node.Parent)
            {
                var origin = node.LocalOrigin;
                point = new PointF(point.X - origin.X, point.Y - origin.Y);
            }
            return point;
        }

        /// <summary>Turns a point in this node's own coordinates into model coordinates.</summary>
        public PointF ConvertToModelCoordinates(PointF point)
        {
            for (Node node = this; node != null; node = node.Parent)
            {
                var origin = node.LocalOrigin;
                point = new PointF(point.X + origin.X, point.Y + origin.Y);
            }
            return point;
        }

        /// <summary>The model that holds this node, or null while it is not in one.</summary>
        internal Model Model
        {
            get
            {
                Node node = this;
                while (node.Parent != null)
                    node = node.Parent;
                return node as Model;
            }
        }

        internal void OnChanged()
        {
            Model?.NotifyChanged();
        }

        /// <summary>Draws the labels' texts centred on the bounds.</summary>
        protected void DrawLabels(Graphics g, RectangleF bounds)
        {
            foreach (var label in Labels)
                label.Draw(g, bounds);
        }

        /// <summary>Applies the node's rotation about the centre of its bounds.</summary>
        protected GraphicsState Rotate(Graphics g, RectangleF bounds)
        {
            var state = g.Save();
            if (rotationAngle != 0f)
            {
                g.TranslateTransform(bounds.X + bounds.Width / 2, bounds.Y + bounds.Height / 2);
                g.RotateTransform(rotationAngle);
                g.TranslateTransform(-(bounds.X + bounds.Width / 2), -(bounds.Y + bounds.Height / 2));
            }
            return state;
        }
    }

    /// <summary>A node made of child nodes, drawn and moved together; the children lie in the group's coordinates.</summary>
    public class Group : Node
    {
        private PointF origin;

        public Group()
        {
            Nodes = new NodeCollection(this);
        }

        public NodeCollection Nodes { get; }

        public GroupNodePositions GroupNodePosition { get; set; }

        public void AppendChild(Node node)
        {
            Nodes.Add(node);
        }

        internal override RectangleF Bounds
        {
            get
            {
                RectangleF? union = null;
                foreach (var node in Nodes)
                {
                    var b = node.Bounds;
                    union = union.HasValue ? RectangleF.Union(union.Value, b) : b;
                }
                var local = union ?? RectangleF.Empty;
                return new RectangleF(local.X + origin.X, local.Y + origin.Y, local.Width, local.Height);
            }
        }

        internal override PointF LocalOrigin => origin;

        internal override void Translate(float dx, float dy)
        {
            origin = new PointF(origin.X + dx, origin.Y + dy);
        }

        /// <summary>A group is hit where one of its visible children is.</summary>
        public override bool ContainsPoint(PointF point)
        {
            var local = new PointF(point.X - origin.X, point.Y - origin.Y);
            foreach (var node in Nodes)
                if (node.Visible && node.ContainsPoint(local))
                    return true;
            return false;
        }

        internal override void Draw(Graphics g)
        {
            var state = g.Save();
            g.TranslateTransform(origin.X, origin.Y);
            foreach (var node in Nodes)
                if (node.Visible)
                    node.Draw(g);
            g.Restore(state);
        }
    }

    /// <summary>
    /// The children of a group, or a plain list of nodes (a selection). A group's collection sets the parent
    /// of the nodes it takes and, inside a model, lets the model's NodeCollectionChanging handlers cancel
    /// an insert or a removal.
    /// </summary>
    public class NodeCollection : IEnumerable<Node>
    {
        private readonly List<Node> items = new List<Node>();
        private readonly Group owner;

        internal Action Changed;

        public NodeCollection()
        {
        }

        internal NodeCollection(Group owner)
        {
            this.owner = owner;
        }

        public int Count => items.Count;

        public Node First => items.Count > 0 ? items[0] : null;

        public void Add(Node node)
        {
            if (owner != null)
            {
                if (owner.Model?.OnNodeCollectionChanging(node, CollectionExChangeType.Insert) == false)
                    return;
                node.Parent = owner;
            }
            items.Add(node);
            OnChanged();
        }

        public bool Remove(Node node)
        {
            if (!items.Contains(node))
                return false;
            if (owner != null && owner.Model?.OnNodeCollectionChanging(node, CollectionExChangeType.Remove) == false)
                return false;
            items.Remove(node);
            if (owner != null)
                node.Parent = null;
            OnChanged();
            return true;
        }

        public void Clear()
        {
            if (items.Count == 0)
                return;
            if (owner != null)
                foreach (var node in items)
                    node.Parent = null;
            items.Clear();
            OnChanged();
        }

        public int IndexOf(Node node)
        {
            return items.IndexOf(node);
        }

        /// <summary>The first node of this collection (not of the children's groups) with that name.</summary>
        public Node FindNodeByName(string name)
        {
            return items.Find(n => n.Name == name);
        }

        internal void Move(Node node, int index)
        {
            if (!items.Remove(node))
                return;
            items.Insert(Math.Max(0, Math.Min(index, items.Count)), node);
            OnChanged();
        }

        private void OnChanged()
        {
            owner?.OnChanged();
            Changed?.Invoke();
        }

        public IEnumerator<Node> GetEnumerator()
        {
            return items.ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>A text shown centred on its node.</summary>
    public class Label
    {
        private string text = "";

        public Label()
        {
            FontStyle = new FontStyle { Changed = OnChanged };
            FontColorStyle = new FillStyle(Color.Black) { Changed = OnChanged };
        }

        internal Node Container { get; set; }

        public string Text
        {
            get { return text; }
            set { text = value ?? ""; OnChanged(); }
        }

        /// <summary>Keeps the user from editing the text in place (the stand-in has no in-place editing).</summary>
        public bool ReadOnly { get; set; }

        public FontStyle FontStyle { get; }

        public FillStyle FontColorStyle { get; }

        private void OnChanged()
        {
            Container?.OnChanged();
        }

        internal void Draw(Graphics g, RectangleF bounds)
        {
            if (text.Length == 0)
                return;
            using (var font = FontStyle.CreateFont())
            using (var brush = new SolidBrush(FontColorStyle.Color))
            using (var format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                g.DrawString(text, font, brush, bounds, format);
        }
    }

    public class LabelCollection : IEnumerable<Label>
    {
        private readonly List<Label> items = new List<Label>();
        private readonly Node owner;

        internal LabelCollection(Node owner)
        {
            this.owner = owner;
        }

        public Label this[int index] => items[index];

        public void Add(Label label)
        {
            label.Container = owner;
            items.Add(label);
            owner.OnChanged();
        }

        public IEnumerator<Label> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
