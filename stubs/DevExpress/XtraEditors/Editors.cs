// Stand-in for the DevExpress.XtraEditors editors (DevExpress WinForms), written from how the parts call
// them. Each editor hosts the matching standard control (TextBox, ComboBox, CheckBox, radio buttons,
// ProgressBar, CheckedListBox), reads its settings from its repository item (Properties) and raises the
// editor's events and those of its repository item.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    /// <summary>What a SearchControl filters: it hands over the text the user types.</summary>
    public interface ISearchControlClient
    {
        /// <summary>
        /// This stub hands the client the raw typed text, and the interface has only this member;
        /// the DevExpress interface passes a search info object and has further members for setting
        /// up the search control.
        /// </summary>
        void ApplyFindFilter(string text);
    }

    public class BaseEdit : Control
    {
        private readonly RepositoryItem properties;
        private object editValue;
        protected readonly Control Inner;
        protected bool Updating;

        /// <summary>Set while a TreeList loads a cell value into its in-place editor: no events are raised.</summary>
        protected bool Silent;

        protected BaseEdit(RepositoryItem properties, Control inner)
        {
            this.properties = properties;
            Inner = inner;
            Inner.Dock = DockStyle.Fill;
            Controls.Add(Inner);
            Inner.KeyDown += (s, e) => OnKeyDown(e);
            Inner.KeyPress += (s, e) => OnKeyPress(e);
            Inner.KeyUp += (s, e) => OnKeyUp(e);
            Inner.Click += (s, e) => OnClick(e);
            Inner.DoubleClick += (s, e) => OnDoubleClick(e);
            Inner.MouseDown += (s, e) => OnMouseDown(e);
            Inner.MouseUp += (s, e) => OnMouseUp(e);
            Inner.TextChanged += (s, e) => OnTextChanged(e);
            properties.Changed += Properties_Changed;
            Size = new Size(100, 20);
        }

        private void Properties_Changed(object sender, EventArgs e)
        {
            ApplyProperties();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                properties.Changed -= Properties_Changed;
            base.Dispose(disposing);
        }

        public RepositoryItem Properties => properties;

        /// <summary>The editor's value; setting it shows the value in the standard control.</summary>
        public virtual object EditValue
        {
            get { return editValue; }
            set
            {
                if (Equals(editValue, value))
                    return;
                editValue = value;
                Updating = true;
                try
                {
                    ShowValue(value);
                }
                finally
                {
                    Updating = false;
                }
                OnEditValueChanged();
            }
        }

        public override string Text
        {
            get { return Inner.Text; }
            set { Inner.Text = value; }
        }

        public string ToolTip { get; set; }

        public event EventHandler EditValueChanged;

        /// <summary>The user changed the value in the standard control.</summary>
        protected void SetValueFromUser(object value)
        {
            if (Updating || Equals(editValue, value))
                return;
            editValue = value;
            OnEditValueChanged();
        }

        /// <summary>Shows a value without raising events, as an in-place editor starts.</summary>
        internal void LoadValue(object value)
        {
            Silent = true;
            try
            {
                EditValue = value;
            }
            finally
            {
                Silent = false;
            }
        }

        protected virtual void OnEditValueChanged()
        {
            if (Silent)
                return;
            EditValueChanged?.Invoke(this, EventArgs.Empty);
            properties.RaiseEditValueChanged(this);
        }

        protected virtual void ShowValue(object value)
        {
            Inner.Text = value == null ? "" : value.ToString();
        }

        protected virtual void ApplyProperties()
        {
            properties.Appearance.ApplyTo(Inner);
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            Inner.Focus();
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            ApplyProperties();
        }
    }

    public class TextEdit : BaseEdit
    {
        private string lastValid = "";

        public TextEdit() : this(new RepositoryItemTextEdit())
        {
        }

        internal TextEdit(RepositoryItem properties) : this(properties, false)
        {
        }

        internal TextEdit(RepositoryItem properties, bool multiline) : base(properties, new TextBox { Multiline = multiline, ScrollBars = multiline ? ScrollBars.Vertical : ScrollBars.None })
        {
            Inner.TextChanged += (s, e) => SetValueFromUser(Inner.Text);
            Inner.Validating += (s, e) => CheckMask();
        }

        protected TextEdit(RepositoryItem properties, Control inner) : base(properties, inner)
        {
        }

        public new RepositoryItemTextEdit Properties => (RepositoryItemTextEdit)base.Properties;

        protected TextBox Box => Inner as TextBox;

        protected override void ShowValue(object value)
        {
            base.ShowValue(value);
            lastValid = Inner.Text;
        }

        protected override void ApplyProperties()
        {
            base.ApplyProperties();
            if (Box != null)
            {
                Box.ReadOnly = Properties.ReadOnly;
                Box.PasswordChar = Properties.PasswordChar;
            }
        }

        /// <summary>
        /// This stub checks the mask only when the box validates, and puts a failing text back to
        /// the last valid one; DevExpress masks act as the user types.
        /// </summary>
        private void CheckMask()
        {
            var item = base.Properties as RepositoryItemTextEdit;
            if (item == null || item.Mask.IsValid(Inner.Text))
                lastValid = Inner.Text;
            else
                Inner.Text = lastValid;
        }
    }

    /// <summary>A text box with the repository item's buttons beside it; a button raises ButtonClick.</summary>
    public class ButtonEdit : TextEdit
    {
        private readonly FlowLayoutPanel buttonPanel = new FlowLayoutPanel { Dock = DockStyle.Right, AutoSize = true, WrapContents = false, Padding = Padding.Empty, Margin = Padding.Empty };

        internal ButtonEdit(RepositoryItem properties) : base(properties)
        {
            Controls.Add(buttonPanel);
            Inner.BringToFront();
            Inner.Click += (s, e) => Properties.RaiseClick(this);
            BuildButtons();
        }

        public new RepositoryItemButtonEdit Properties => (RepositoryItemButtonEdit)base.Properties;

        protected override void ApplyProperties()
        {
            base.ApplyProperties();
            var style = Properties.TextEditStyle;
            Inner.Visible = style != TextEditStyles.HideTextEditor;
            if (Box != null)
                Box.ReadOnly = Properties.ReadOnly || style == TextEditStyles.DisableTextEditor;
            buttonPanel.Dock = Inner.Visible ? DockStyle.Right : DockStyle.Fill;
            BuildButtons();
        }

        private void BuildButtons()
        {
            buttonPanel.Controls.Clear();
            foreach (var button in Properties.ShownButtons.Where(b => b.Visible))
            {
                var b = new Button
                {
                    Text = button.DisplayText,
                    Image = button.Image,
                    Enabled = button.Enabled,
                    Width = button.Width > 0 ? button.Width : 22,
                    Height = Math.Max(18, Height),
                    Margin = Padding.Empty,
                    FlatStyle = FlatStyle.System,
                };
                var editorButton = button;
                b.Click += (s, e) => Properties.RaiseButtonClick(this, editorButton);
                buttonPanel.Controls.Add(b);
            }
        }
    }

    public class ComboBoxEdit : TextEdit
    {
        public ComboBoxEdit() : this(new RepositoryItemComboBox())
        {
        }

        internal ComboBoxEdit(RepositoryItem properties) : base(properties, new ComboBox())
        {
            Combo.SelectedIndexChanged += (s, e) =>
            {
                if (!Updating)
                    SetValueFromUser(Combo.SelectedItem ?? Combo.Text);
                // The shown text follows the choice; a list-only combo box under Mono does not say so itself.
                if (Combo.DropDownStyle == ComboBoxStyle.DropDownList && Combo.SelectedIndex >= 0)
                    OnTextChanged(EventArgs.Empty);
                if (Silent)
                    return;
                SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
                SelectedValueChanged?.Invoke(this, EventArgs.Empty);
            };
            Combo.TextUpdate += (s, e) => SetValueFromUser(Combo.Text);
            FillItems();
        }

        public new RepositoryItemComboBox Properties => (RepositoryItemComboBox)base.Properties;

        private ComboBox Combo => (ComboBox)Inner;

        public int SelectedIndex
        {
            get { return Combo.SelectedIndex; }
            set
            {
                Combo.SelectedIndex = value;
                if (value < 0)
                    SetValueFromUser(null);
            }
        }

        public object SelectedItem
        {
            get { return Combo.SelectedItem; }
            set { Combo.SelectedItem = value; }
        }

        public event EventHandler SelectedIndexChanged;
        public event EventHandler SelectedValueChanged;

        protected override void ShowValue(object value)
        {
            int index = value == null ? -1 : Combo.Items.IndexOf(value);
            if (index < 0 && value != null)
                index = Combo.Items.Cast<object>().ToList().FindIndex(i => Equals(i?.ToString(), value.ToString()));
            Combo.SelectedIndex = index;
            // With a list-only style, a value that matches no item leaves the box empty in this
            // stub, while a DevExpress combo box still shows such an EditValue as its text.
            if (index < 0 && Combo.DropDownStyle != ComboBoxStyle.DropDownList)
                Combo.Text = value == null ? "" : value.ToString();
        }

        protected override void ApplyProperties()
        {
            base.ApplyProperties();
            FillItems();
        }

        private void FillItems()
        {
            // DisableTextEditor and HideTextEditor both give a list-only combo box in this stub,
            // so the text stays shown; in DevExpress, HideTextEditor hides the text area and
            // leaves only the buttons.
            var style = Properties.TextEditStyle == TextEditStyles.Standard ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList;
            if (Combo.DropDownStyle != style)
                Combo.DropDownStyle = style;
            // ReadOnly disables the combo box in this stub, which greys it and keeps it from
            // taking focus; a read-only DevExpress editor stays enabled and only refuses edits.
            Combo.Enabled = !Properties.ReadOnly;
            Combo.MaxDropDownItems = Math.Max(1, Properties.DropDownRows);
            if (Combo.Items.Cast<object>().SequenceEqual(Properties.Items))
                return;
            var selected = EditValue;
            // A new item list keeps the value, so the refill raises no events (the selection passes through -1).
            bool silent = Silent;
            Updating = true;
            Silent = true;
            try
            {
                Combo.Items.Clear();
                Combo.Items.AddRange(Properties.Items.Select(i => i ?? "").ToArray());
                ShowValue(selected);
            }
            finally
            {
                Updating = false;
                Silent = silent;
            }
        }
    }

    public class CheckEdit : BaseEdit
    {
        public CheckEdit() : this(new RepositoryItemCheckEdit())
        {
        }

        internal CheckEdit(RepositoryItem properties) : base(properties, new CheckBox { AutoSize = false })
        {
            Box.CheckStateChanged += (s, e) =>
            {
                if (!Updating)
                    SetValueFromUser(ValueOf(Box.CheckState));
                if (Silent)
                    return;
                CheckedChanged?.Invoke(this, EventArgs.Empty);
                Properties.RaiseCheckedChanged(this);
            };
            base.EditValue = Properties.ValueUnchecked;
        }

        public new RepositoryItemCheckEdit Properties => (RepositoryItemCheckEdit)base.Properties;

        private CheckBox Box => (CheckBox)Inner;

        public bool Checked
        {
            get { return Box.Checked; }
            set { Box.Checked = value; }
        }

        public override string Text
        {
            get { return Properties.Caption; }
            set { Properties.Caption = value; }
        }

        public event EventHandler CheckedChanged;

        private object ValueOf(CheckState state)
        {
            return state == CheckState.Checked ? Properties.ValueChecked
                : state == CheckState.Indeterminate ? Properties.ValueGrayed : Properties.ValueUnchecked;
        }

        protected override void ShowValue(object value)
        {
            Box.CheckState = Properties.GetCheckState(value);
        }

        protected override void ApplyProperties()
        {
            base.ApplyProperties();
            Box.Text = Properties.Caption;
            Box.AutoCheck = !Properties.ReadOnly;
        }
    }

    /// <summary>
    /// This stub has no SelectedIndex property and always puts the items in one column; the
    /// DevExpress RadioGroup exposes SelectedIndex and arranges its items by Properties.Columns.
    /// </summary>
    public class RadioGroup : BaseEdit
    {
        private int selectedIndex = -1;

        public RadioGroup() : base(new RepositoryItemRadioGroup(), new TableLayoutPanel())
        {
            BuildButtons();
        }

        public new RepositoryItemRadioGroup Properties => (RepositoryItemRadioGroup)base.Properties;

        private TableLayoutPanel Panel => (TableLayoutPanel)Inner;

        public event EventHandler SelectedIndexChanged;

        protected override void ShowValue(object value)
        {
            int index = Properties.Items.ToList().FindIndex(i => Equals(i.Value, value));
            ShowIndex(index);
        }

        private void ShowIndex(int index)
        {
            selectedIndex = index;
            for (int i = 0; i < Panel.Controls.Count; i++)
                ((RadioButton)Panel.Controls[i]).Checked = i == index;
            if (!Silent)
                SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
        }

        protected override void ApplyProperties()
        {
            base.ApplyProperties();
            BuildButtons();
        }

        private void BuildButtons()
        {
            if (Panel.Controls.Count == Properties.Items.Count
                && Panel.Controls.Cast<Control>().Select(c => c.Text).SequenceEqual(Properties.Items.Select(i => i.Description)))
                return;
            Panel.SuspendLayout();
            Panel.Controls.Clear();
            Panel.RowStyles.Clear();
            Panel.ColumnCount = 1;
            Panel.RowCount = Math.Max(1, Properties.Items.Count);
            for (int i = 0; i < Properties.Items.Count; i++)
            {
                Panel.RowStyles.Add(new RowStyle(SizeType.Percent, 100f / Properties.Items.Count));
                var button = new RadioButton { Text = Properties.Items[i].Description, AutoSize = true, Checked = i == selectedIndex, Anchor = AnchorStyles.Left };
                int index = i;
                button.CheckedChanged += (s, e) =>
                {
                    if (!Updating && button.Checked && selectedIndex != index)
                    {
                        selectedIndex = index;
                        SetValueFromUser(Properties.Items[index].Value);
                        SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
                    }
                };
                Panel.Controls.Add(button, 0, i);
            }
            Panel.ResumeLayout();
        }
    }

    public class ProgressBarControl : BaseEdit
    {
        public ProgressBarControl() : base(new RepositoryItemProgressBar(), new ProgressBar())
        {
            base.EditValue = 0;
        }

        public new RepositoryItemProgressBar Properties => (RepositoryItemProgressBar)base.Properties;

        private ProgressBar Bar => (ProgressBar)Inner;

        public int Position
        {
            get { return Convert.ToInt32(EditValue ?? 0); }
            set { EditValue = value; }
        }

        public void PerformStep()
        {
            Position += Properties.Step;
        }

        protected override void ShowValue(object value)
        {
            ApplyProperties();
            int position = Convert.ToInt32(value ?? 0);
            Bar.Value = Math.Max(Bar.Minimum, Math.Min(Bar.Maximum, position));
        }

        protected override void ApplyProperties()
        {
            base.ApplyProperties();
            Bar.Minimum = Math.Min(Properties.Minimum, Properties.Maximum);
            Bar.Maximum = Properties.Maximum;
            Bar.Step = Properties.Step;
        }
    }

    /// <summary>A text box whose text filters its client, for example a TreeList.</summary>
    public class SearchControl : ButtonEdit
    {
        public SearchControl() : base(new RepositoryItemSearchControl())
        {
            // This stub applies the filter at once on every text change; the DevExpress search
            // control by default waits a short find delay before it filters.
            Inner.TextChanged += (s, e) => Properties.Client?.ApplyFindFilter(Inner.Text);
            Properties.ButtonClick += (s, e) =>
            {
                if (e.Button.Kind == ButtonPredefines.Clear)
                    Inner.Text = "";
            };
        }

        public new RepositoryItemSearchControl Properties => (RepositoryItemSearchControl)base.Properties;

        public ISearchControlClient Client
        {
            get { return Properties.Client; }
            set { Properties.Client = value; }
        }
    }

    public class CheckedListBoxControl : Control, ISupportInitialize
    {
        private readonly CheckedListBox list = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
        private bool filling;

        public CheckedListBoxControl()
        {
            Controls.Add(list);
            Items.CollectionChanged += (s, e) => Fill();
            list.ItemCheck += (s, e) =>
            {
                if (!filling && e.Index < Items.Count)
                    Items[e.Index].CheckState = e.NewValue;
            };
        }

        public CheckedListBoxItemCollection Items { get; } = new CheckedListBoxItemCollection();

        public int ItemCount => Items.Count;

        public bool MultiColumn
        {
            get { return list.MultiColumn; }
            set { list.MultiColumn = value; }
        }

        public void SetItemChecked(int index, bool value)
        {
            Items[index].CheckState = value ? CheckState.Checked : CheckState.Unchecked;
            list.SetItemChecked(index, value);
        }

        /// <summary>The selected item, which a click on an item selects.</summary>
        public int SelectedIndex
        {
            get { return list.SelectedIndex; }
            set { list.SelectedIndex = value; }
        }

        /// <summary>The text of the selected item; empty when none is selected.</summary>
        public override string Text
        {
            get { return list.Text; }
            set { list.Text = value; }
        }

        /// <summary>
        /// In this stub only collection changes refill the list, so setting CheckState on an item
        /// that is already shown does not reach the list; DevExpress items update their list when
        /// their CheckState changes.
        /// </summary>
        private void Fill()
        {
            filling = true;
            list.Items.Clear();
            foreach (var item in Items)
                list.Items.Add(item, item.CheckState);
            filling = false;
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
            Fill();
        }
    }
}
