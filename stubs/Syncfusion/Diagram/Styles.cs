// Stand-in for the Syncfusion WinForms Diagram (Syncfusion.Windows.Forms.Diagram), written from how the EIP Builder calls it:
// the style objects of a node (line, fill, background, shadow, font, edit rights), the document size and
// the enums that the callers set. A style tells its node when it changes, so the diagram repaints.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Syncfusion.Windows.Forms.Diagram
{
    /// <summary>The unit of the sizes and points passed to a node; the stand-in works in pixels.</summary>
    public enum MeasureUnits
    {
        Pixel
    }

    public enum HandleEditMode
    {
        Disable,
        ByReferencePoint
    }

    public enum GroupNodePositions
    {
        None,
        Manual,
        TopLeft,
        OuterBoundaries
    }

    public enum DecoratorShape
    {
        None,
        Ellipse,
        TriangleDown
    }

    public enum PathGradientBrushStyle
    {
        RectangleCenter
    }

    /// <summary>Base of the style objects: a changed value is reported to the owner.</summary>
    public abstract class StyleBase
    {
        internal Action Changed;

        protected void Set<T>(ref T field, T value)
        {
            if (Equals(field, value))
                return;
            field = value;
            Changed?.Invoke();
        }
    }

    public class LineStyle : StyleBase
    {
        private Color lineColor = Color.Black;
        private float lineWidth = 1f;
        private DashStyle dashStyle = DashStyle.Solid;
        private float[] dashPattern;

        public Color LineColor { get { return lineColor; } set { Set(ref lineColor, value); } }
        public float LineWidth { get { return lineWidth; } set { Set(ref lineWidth, value); } }
        public DashStyle DashStyle { get { return dashStyle; } set { Set(ref dashStyle, value); } }
        public float[] DashPattern { get { return dashPattern; } set { Set(ref dashPattern, value); } }

        internal Pen CreatePen()
        {
            var pen = new Pen(lineColor, Math.Max(lineWidth, 1f)) { DashStyle = dashStyle };
            if (dashPattern != null && dashPattern.Length > 0)
                pen.DashPattern = dashPattern;
            return pen;
        }
    }

    public class FillStyle : StyleBase
    {
        private Color color;

        public FillStyle(Color color)
        {
            this.color = color;
        }

        public Color Color { get { return color; } set { Set(ref color, value); } }
    }

    public class BackgroundStyle : FillStyle
    {
        private PathGradientBrushStyle pathBrushStyle;

        public BackgroundStyle(Color color) : base(color)
        {
        }

        public PathGradientBrushStyle PathBrushStyle { get { return pathBrushStyle; } set { Set(ref pathBrushStyle, value); } }
    }

    public class ShadowStyle : StyleBase
    {
        private bool visible;
        private Color color = Color.Gray;
        private Color foreColor = Color.Gray;
        private float offsetX = 3f;
        private float offsetY = 3f;

        public bool Visible { get { return visible; } set { Set(ref visible, value); } }
        public Color Color { get { return color; } set { Set(ref color, value); } }
        public Color ForeColor { get { return foreColor; } set { Set(ref foreColor, value); } }
        public float OffsetX { get { return offsetX; } set { Set(ref offsetX, value); } }
        public float OffsetY { get { return offsetY; } set { Set(ref offsetY, value); } }
    }

    public class FontStyle : StyleBase
    {
        private string family = "Arial";
        private float size = 8f;
        private bool bold;

        public string Family { get { return family; } set { Set(ref family, value); } }
        public float Size { get { return size; } set { Set(ref size, value); } }
        public bool Bold { get { return bold; } set { Set(ref bold, value); } }

        internal Font CreateFont()
        {
            return new Font(family, size > 0 ? size : 8f, bold ? System.Drawing.FontStyle.Bold : System.Drawing.FontStyle.Regular);
        }
    }

    /// <summary>What the user may do to a node with the mouse; SetPinPoint and SetSize keep to it too.</summary>
    public class EditStyle : StyleBase
    {
        public bool AllowSelect { get; set; } = true;
        public bool AllowMoveX { get; set; } = true;
        public bool AllowMoveY { get; set; } = true;
        public bool AllowChangeWidth { get; set; } = true;
        public bool AllowChangeHeight { get; set; } = true;
        public bool AllowRotate { get; set; } = true;
        public bool HidePinPoint { get; set; }
        public bool HideRotationHandle { get; set; }
        public HandleEditMode DefaultHandleEditMode { get; set; } = HandleEditMode.ByReferencePoint;
    }

    /// <summary>Width and height of the model's document, in pixels.</summary>
    public class PageSize : StyleBase
    {
        private float width;
        private float height;

        public PageSize()
        {
        }

        public PageSize(float width, float height)
        {
            this.width = width;
            this.height = height;
        }

        public float Width { get { return width; } set { Set(ref width, value); } }
        public float Height { get { return height; } set { Set(ref height, value); } }
    }

    public class DocumentScale
    {
        public string DisplayName { get; set; }
        public float Width { get; set; } = 1f;
        public float Height { get; set; } = 1f;
    }
}
