// Stand-in for DevExpress.Utils.Drawing (DevExpress WinForms), written from how the parts call it: the
// graphics holder and the object arguments that custom-draw handlers read and set.
using System;
using System.Drawing;

namespace DevExpress.Utils.Drawing
{
    public enum ObjectState { Normal, Disabled }

    public enum HeaderPositionKind { Center, Left }

    public class GraphicsCache : IDisposable
    {
        public GraphicsCache(Graphics graphics)
        {
            Graphics = graphics;
        }

        public Graphics Graphics { get; }

        public void Dispose()
        {
        }
    }

    /// <summary>What a custom-draw handler may change before the default drawing.</summary>
    public class ObjectInfoArgs
    {
        public ObjectState State { get; set; }
        public Rectangle Bounds { get; set; }
    }

    public class HeaderObjectInfoArgs : ObjectInfoArgs
    {
        public HeaderPositionKind HeaderPosition { get; set; }
        public string Caption { get; set; }
        public Rectangle CaptionRect { get; set; }
    }

    public class IndicatorObjectInfoArgs : HeaderObjectInfoArgs
    {
        public string DisplayText { get; set; }
    }
}
