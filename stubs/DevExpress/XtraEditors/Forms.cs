// Stand-in for the DevExpress.XtraEditors forms, buttons, labels and containers (DevExpress WinForms),
// written from how the parts call them: each is the matching standard control with the appearance
// settings the code sets; XtraMessageBox shows a standard MessageBox on the UI thread.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;

namespace DevExpress.XtraEditors
{
    public enum ImageLocation { MiddleCenter }

    public enum SplitCollapsePanel { Panel1, Panel2 }

    public class XtraForm : Form
    {
        public XtraForm()
        {
            Font = AppearanceObject.DefaultFont;
        }

        public AppearanceObject Appearance { get; } = new AppearanceObject();
    }

    public static class XtraMessageBox
    {
        public static DialogResult Show(string text)
        {
            return OnUiThread(() => MessageBox.Show(text));
        }

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons)
        {
            return OnUiThread(() => MessageBox.Show(text, caption, buttons));
        }

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return OnUiThread(() => MessageBox.Show(text, caption, buttons, icon));
        }

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            return OnUiThread(() => MessageBox.Show(text, caption, buttons, icon, defaultButton));
        }

        /// <summary>
        /// A box asked from another thread is shown on the UI thread, which the caller waits on for the answer
        /// (under Mono a box shown on a worker thread takes no click or key).
        /// </summary>
        private static DialogResult OnUiThread(Func<DialogResult> show)
        {
            Form main = Application.OpenForms.Count > 0 ? Application.OpenForms[0] : null;
            return main != null && main.InvokeRequired ? (DialogResult)main.Invoke(show) : show();
        }
    }

    public class SimpleButton : Button
    {
        public SimpleButton()
        {
            Appearance.Changed += (s, e) => Appearance.ApplyTo(this);
        }

        public AppearanceObject Appearance { get; } = new AppearanceObject();

        /// <summary>
        /// As on .NET, the Click handlers run before a dialog closes with the button's DialogResult
        /// (Mono's Button raises the closing events first); a handler that sets the form's
        /// DialogResult itself decides instead.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            var form = FindForm();
            var result = DialogResult;
            if (result == DialogResult.None || form == null || !form.Modal)
            {
                base.OnClick(e);
                return;
            }
            var before = form.DialogResult;
            DialogResult = DialogResult.None;
            try
            {
                base.OnClick(e);
            }
            finally
            {
                DialogResult = result;
            }
            if (form.DialogResult == before && !form.IsDisposed)
                form.DialogResult = result;
        }
    }

    public class LabelControl : Label
    {
        public LabelControl()
        {
            AutoSize = true;
            Appearance.Changed += (s, e) => Appearance.ApplyTo(this);
        }

        public AppearanceObject Appearance { get; } = new AppearanceObject();
    }

    public class GroupControl : GroupBox, ISupportInitialize
    {
        public GroupStyle GroupStyle { get; set; }
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();

        public void BeginInit() { }
        public void EndInit() { }
    }

    public class SplitContainerControl : SplitContainer
    {
        private SplitCollapsePanel collapsePanel;

        public SplitContainerControl()
        {
            Orientation = Orientation.Vertical;
        }

        /// <summary>The splitter's distance from the fixed side.</summary>
        public int SplitterPosition
        {
            get { return SplitterDistance; }
            set
            {
                if (value > 0)
                    SplitterDistance = value;
            }
        }

        /// <summary>True lays the two panels side by side.</summary>
        public bool Horizontal
        {
            get { return Orientation == Orientation.Vertical; }
            set { Orientation = value ? Orientation.Vertical : Orientation.Horizontal; }
        }

        public SplitCollapsePanel CollapsePanel
        {
            get { return collapsePanel; }
            set { collapsePanel = value; }
        }
    }
}
