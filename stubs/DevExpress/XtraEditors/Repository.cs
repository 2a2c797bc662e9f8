// Stand-in for DevExpress.XtraEditors.Repository (DevExpress WinForms), written from how the parts call it.
// A repository item holds an editor's settings and events; the stand-in editors (alone or inside a
// TreeList cell) read their settings from it and raise its events.
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Mask;
using DevExpress.XtraEditors.ViewInfo;

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItem : Component, ISupportInitialize
    {
        private bool readOnly;

        public string Name { get; set; }
        public string AccessibleName { get; set; }
        public string AccessibleDescription { get; set; }
        public bool AutoHeight { get; set; } = true;
        public BorderStyles BorderStyle { get; set; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public AppearanceObject AppearanceDisabled { get; } = new AppearanceObject();
        public AppearanceObject AppearanceFocused { get; } = new AppearanceObject();
        public AppearanceObject AppearanceReadOnly { get; } = new AppearanceObject();
        public string NullValuePrompt { get; set; }
        public bool NullValuePromptShowForEmptyValue { get; set; }

        public bool ReadOnly
        {
            get { return readOnly; }
            set { readOnly = value; OnChanged(); }
        }

        public event EventHandler EditValueChanged;

        /// <summary>Raised when a setting that the editors show changes.</summary>
        internal event EventHandler Changed;

        protected void OnChanged()
        {
            Changed?.Invoke(this, EventArgs.Empty);
        }

        internal void RaiseEditValueChanged(object editor)
        {
            EditValueChanged?.Invoke(editor, EventArgs.Empty);
        }

        /// <summary>Makes an editor that uses this item's settings, as a TreeList cell does.</summary>
        public virtual BaseEdit CreateEditor()
        {
            return new TextEdit(this);
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
            OnChanged();
        }
    }

    public class RepositoryItemTextEdit : RepositoryItem
    {
        private char passwordChar;

        public MaskProperties Mask { get; } = new MaskProperties();

        public char PasswordChar
        {
            get { return passwordChar; }
            set { passwordChar = value; OnChanged(); }
        }

        public override BaseEdit CreateEditor()
        {
            return new TextEdit(this);
        }
    }

    public class RepositoryItemMemoEdit : RepositoryItemTextEdit
    {
        public override BaseEdit CreateEditor()
        {
            return new TextEdit(this, true);
        }
    }

    public class RepositoryItemButtonEdit : RepositoryItemTextEdit
    {
        private TextEditStyles textEditStyle;

        public RepositoryItemButtonEdit()
        {
            Buttons.CollectionChanged += (s, e) => OnChanged();
        }

        /// <summary>The buttons shown: those set, or one ellipsis button when none is set.</summary>
        internal virtual EditorButton[] ShownButtons => Buttons.Count > 0 ? Buttons.ToArray() : new[] { new EditorButton() };

        public EditorButtonCollection Buttons { get; } = new EditorButtonCollection();
        public BorderStyles ButtonsStyle { get; set; }

        public TextEditStyles TextEditStyle
        {
            get { return textEditStyle; }
            set { textEditStyle = value; OnChanged(); }
        }

        public event ButtonPressedEventHandler ButtonClick;
        public event EventHandler Click;

        internal void RaiseButtonClick(object editor, EditorButton button)
        {
            ButtonClick?.Invoke(editor, new ButtonPressedEventArgs(button));
        }

        internal void RaiseClick(object editor)
        {
            Click?.Invoke(editor, EventArgs.Empty);
        }

        public override BaseEdit CreateEditor()
        {
            return new ButtonEdit(this);
        }
    }

    public class RepositoryItemComboBox : RepositoryItemButtonEdit
    {
        public RepositoryItemComboBox()
        {
            Items.CollectionChanged += (s, e) => OnChanged();
        }

        public ComboBoxItemCollection Items { get; } = new ComboBoxItemCollection();
        public int DropDownRows { get; set; } = 7;

        public override BaseEdit CreateEditor()
        {
            return new ComboBoxEdit(this);
        }
    }

    public class RepositoryItemCheckEdit : RepositoryItem
    {
        private string caption = "";

        public string Caption
        {
            get { return caption; }
            set { caption = value; OnChanged(); }
        }

        public object ValueChecked { get; set; } = true;
        public object ValueUnchecked { get; set; } = false;
        public object ValueGrayed { get; set; }
        public string DisplayValueChecked { get; set; }
        public string DisplayValueUnchecked { get; set; }
        public string DisplayValueGrayed { get; set; }
        public HorzAlignment GlyphAlignment { get; set; }

        public event EventHandler CheckedChanged;
        public event QueryCheckStateByValueEventHandler QueryCheckStateByValue;

        internal void RaiseCheckedChanged(object editor)
        {
            CheckedChanged?.Invoke(editor, EventArgs.Empty);
        }

        /// <summary>The check state that a cell or editor value stands for.</summary>
        public CheckState GetCheckState(object value)
        {
            var e = new QueryCheckStateByValueEventArgs(value);
            QueryCheckStateByValue?.Invoke(this, e);
            if (e.Handled)
                return e.CheckState;
            if (Equals(value, ValueChecked) || (value is bool && (bool)value && Equals(ValueChecked, true)))
                return CheckState.Checked;
            if (value == null || Equals(value, ValueUnchecked) || value is bool)
                return CheckState.Unchecked;
            if (ValueGrayed != null && Equals(value, ValueGrayed))
                return CheckState.Indeterminate;
            return CheckState.Unchecked;
        }

        public object CreateViewInfo()
        {
            return new CheckEditViewInfo(this);
        }

        public object CreatePainter()
        {
            return new CheckEditPainter();
        }

        public override BaseEdit CreateEditor()
        {
            return new CheckEdit(this);
        }
    }

    /// <summary>
    /// Empty in this stub, so a picture item has only the settings common to all items.
    /// DevExpress's picture item adds its own settings, such as SizeMode.
    /// </summary>
    public class RepositoryItemPictureEdit : RepositoryItem
    {
    }

    public class RepositoryItemRadioGroup : RepositoryItem
    {
        public RepositoryItemRadioGroup()
        {
            Items.CollectionChanged += (s, e) => OnChanged();
        }

        public RadioGroupItemCollection Items { get; } = new RadioGroupItemCollection();
    }

    public class RepositoryItemProgressBar : RepositoryItem
    {
        private int minimum;
        private int maximum = 100;
        private int step = 10;

        public int Minimum { get { return minimum; } set { minimum = value; OnChanged(); } }
        public int Maximum { get { return maximum; } set { maximum = value; OnChanged(); } }
        public int Step { get { return step; } set { step = value; OnChanged(); } }
        public bool ShowTitle { get; set; }
    }

    public class RepositoryItemSearchControl : RepositoryItemButtonEdit
    {
        internal override EditorButton[] ShownButtons => Buttons.ToArray();

        public ISearchControlClient Client { get; set; }
    }

    public class RepositoryItemCollection : ChangingCollection<RepositoryItem>
    {
        /// <summary>Adds a new repository item for the editor with the given name: "CheckEdit", else a text edit.</summary>
        public RepositoryItem Add(string editorName)
        {
            // Only the name "CheckEdit" gives a check item here, and any other name gives a text
            // item. DevExpress instead builds the item of whichever registered editor the name
            // gives, for example a combo box item for "ComboBoxEdit".
            RepositoryItem item = editorName == "CheckEdit" ? new RepositoryItemCheckEdit() : (RepositoryItem)new RepositoryItemTextEdit();
            Add(item);
            return item;
        }
    }

    public class PersistentRepository : Component
    {
        public PersistentRepository()
        {
        }

        public PersistentRepository(IContainer container) : this()
        {
            container.Add(this);
        }

        public RepositoryItemCollection Items { get; } = new RepositoryItemCollection();
    }

    public class ClearButton : EditorButton
    {
        public ClearButton() : base(ButtonPredefines.Clear)
        {
        }
    }

    public class SearchButton : EditorButton
    {
        public SearchButton() : base(ButtonPredefines.Search)
        {
        }
    }
}
