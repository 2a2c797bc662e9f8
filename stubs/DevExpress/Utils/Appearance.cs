// Stand-in for DevExpress.Utils (DevExpress WinForms), written from how the parts call it: appearance
// holders that forms and controls set and read; the stand-in controls apply colours and fonts from them.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace DevExpress.Utils
{
    public enum DefaultBoolean { True, False, Default }

    public enum HorzAlignment { Default, Near, Center, Far }

    public enum VertAlignment { Center }

    public enum GroupStyle { Light }

    public class AppearanceOptions
    {
        public bool UseBackColor { get; set; }
        public bool UseForeColor { get; set; }
        public bool UseFont { get; set; }
        public bool UseTextOptions { get; set; }
    }

    public class TextOptions
    {
        public HorzAlignment HAlignment { get; set; }
        public VertAlignment VAlignment { get; set; }
    }

    public class AppearanceObject
    {
        private static Font defaultFont;
        private Color backColor = Color.Empty;
        private Color foreColor = Color.Empty;
        private Font font;

        /// <summary>The font the stand-in forms and controls start with.</summary>
        public static Font DefaultFont
        {
            get { return defaultFont ?? Control.DefaultFont; }
            set { defaultFont = value; }
        }

        public AppearanceOptions Options { get; } = new AppearanceOptions();
        public TextOptions TextOptions { get; } = new TextOptions();

        public Color BackColor
        {
            get { return backColor; }
            set { backColor = value; Options.UseBackColor = !value.IsEmpty; Changed?.Invoke(this, EventArgs.Empty); }
        }

        public Color ForeColor
        {
            get { return foreColor; }
            set { foreColor = value; Options.UseForeColor = !value.IsEmpty; Changed?.Invoke(this, EventArgs.Empty); }
        }

        public Font Font
        {
            get { return font ?? DefaultFont; }
            set { font = value; Options.UseFont = value != null; Changed?.Invoke(this, EventArgs.Empty); }
        }

        public int FontSizeDelta { get; set; }
        public FontStyle FontStyleDelta { get; set; }
        public LinearGradientMode GradientMode { get; set; }
        public Image Image { get; set; }

        /// <summary>Raised when a colour or font that a control shows changes.</summary>
        public event EventHandler Changed;

        public Font GetFont()
        {
            return Font;
        }

        /// <summary>Applies the colours and font in use to a standard control.</summary>
        public void ApplyTo(Control control)
        {
            // A text box takes no transparent colour: it shows the dialog colour behind it instead.
            if (Options.UseBackColor && !backColor.IsEmpty)
                control.BackColor = backColor.A < 255 && control is TextBoxBase ? SystemColors.Control : backColor;
            if (Options.UseForeColor && !foreColor.IsEmpty)
                control.ForeColor = foreColor;
            if (Options.UseFont && font != null)
                control.Font = font;
        }
    }

    public class SerializableAppearanceObject : AppearanceObject
    {
    }
}
