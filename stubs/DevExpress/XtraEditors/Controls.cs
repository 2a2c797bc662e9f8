// Stand-in for DevExpress.XtraEditors.Controls (DevExpress WinForms), written from how the parts call it:
// editor buttons, list items and their collections, and the event arguments of the editors.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraEditors.Controls
{
    /// <summary>
    /// Only these button kinds exist in this stub; the DevExpress enum has many more, such as
    /// arrow, OK, plus and minus kinds.
    /// </summary>
    public enum ButtonPredefines { Glyph, Ellipsis, Search, Clear, Combo }

    public enum BorderStyles { NoBorder, Simple, Style3D }

    public enum TextEditStyles { Standard, DisableTextEditor, HideTextEditor }

    /// <summary>A list that tells its owner when it changes, so the owner can update its standard control.</summary>
    public class ChangingCollection<T> : Collection<T>
    {
        public event EventHandler CollectionChanged;

        public void AddRange(IEnumerable<T> items)
        {
            foreach (var item in items)
                Items.Add(item);
            OnChanged();
        }

        protected void OnChanged()
        {
            CollectionChanged?.Invoke(this, EventArgs.Empty);
        }

        protected override void InsertItem(int index, T item) { base.InsertItem(index, item); OnChanged(); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); OnChanged(); }
        protected override void SetItem(int index, T item) { base.SetItem(index, item); OnChanged(); }
        protected override void ClearItems() { base.ClearItems(); OnChanged(); }
    }

    public class EditorButton
    {
        public EditorButton()
        {
        }

        public EditorButton(ButtonPredefines kind)
        {
            Kind = kind;
        }

        /// <summary>
        /// This stub ignores the image location, appearance, super tip and image transparency
        /// arguments, while DevExpress applies them to the button.
        /// </summary>
        public EditorButton(ButtonPredefines kind, string caption, int width, bool enabled, bool visible, bool isLeft,
            ImageLocation imageLocation, Image image, KeyShortcut shortcut, AppearanceObject appearance, string toolTip,
            object tag, SuperToolTip superTip, bool enableImageTransparency)
        {
            Kind = kind;
            Caption = caption;
            Width = width;
            Enabled = enabled;
            Visible = visible;
            IsLeft = isLeft;
            Image = image;
            Shortcut = shortcut;
            ToolTip = toolTip;
            Tag = tag;
        }

        public ButtonPredefines Kind { get; set; } = ButtonPredefines.Ellipsis;
        public string Caption { get; set; }
        public int Width { get; set; } = -1;
        public bool Enabled { get; set; } = true;
        public bool Visible { get; set; } = true;
        public bool IsLeft { get; set; }
        public Image Image { get; set; }
        public KeyShortcut Shortcut { get; set; }
        public string ToolTip { get; set; }
        public object Tag { get; set; }

        /// <summary>The text the stand-in's standard button shows for this kind.</summary>
        public string DisplayText
        {
            get
            {
                if (!string.IsNullOrEmpty(Caption))
                    return Caption;
                switch (Kind)
                {
                    case ButtonPredefines.Combo: return "\u25BC";
                    case ButtonPredefines.Clear: return "\u00D7";
                    case ButtonPredefines.Search: return "\u2315";
                    case ButtonPredefines.Glyph: return "";
                    default: return "...";
                }
            }
        }
    }

    public class EditorButtonCollection : ChangingCollection<EditorButton>
    {
    }

    public class ComboBoxItemCollection : ChangingCollection<object>
    {
    }

    public class CheckedListBoxItem
    {
        public CheckedListBoxItem(object value, string description)
        {
            Value = value;
            Description = description;
        }

        public CheckedListBoxItem(object value, string description, object tag) : this(value, description)
        {
            Tag = tag;
        }

        public object Value { get; set; }
        public string Description { get; set; }
        public object Tag { get; set; }
        public CheckState CheckState { get; set; }

        public override string ToString()
        {
            return Description ?? Value?.ToString() ?? "";
        }
    }

    public class CheckedListBoxItemCollection : ChangingCollection<CheckedListBoxItem>
    {
    }

    public class RadioGroupItem
    {
        public RadioGroupItem(object value, string description)
        {
            Value = value;
            Description = description;
        }

        public object Value { get; set; }
        public string Description { get; set; }
    }

    public class RadioGroupItemCollection : ChangingCollection<RadioGroupItem>
    {
    }

    public class ButtonPressedEventArgs : EventArgs
    {
        public ButtonPressedEventArgs(EditorButton button)
        {
            Button = button;
        }

        public EditorButton Button { get; }
    }

    public delegate void ButtonPressedEventHandler(object sender, ButtonPressedEventArgs e);

    public class QueryCheckStateByValueEventArgs : EventArgs
    {
        public QueryCheckStateByValueEventArgs(object value)
        {
            Value = value;
        }

        public object Value { get; }
        public CheckState CheckState { get; set; }
        public bool Handled { get; set; }
    }

    public delegate void QueryCheckStateByValueEventHandler(object sender, QueryCheckStateByValueEventArgs e);

    /// <summary>The texts the editors show; a program may set its own Active localizer.</summary>
    public class Localizer
    {
        /// <summary>
        /// This stub holds no texts, and the editors here never read Active, so setting it changes
        /// nothing shown; DevExpress editors take their strings from the active localizer.
        /// </summary>
        public static Localizer Active { get; set; } = new Localizer();
    }
}
