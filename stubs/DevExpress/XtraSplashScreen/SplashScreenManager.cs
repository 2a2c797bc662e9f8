// Stand-in for DevExpress.XtraSplashScreen (DevExpress WinForms), written from how the parts call it: a
// SplashScreenManager shows a wait form of the given type over its parent form while work runs, and
// passes it the description text.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraSplashScreen
{
    public enum SplashFormStartPosition { Default, Manual }

    public class SplashScreenManager : Component
    {
        private readonly Form parentForm;
        private readonly Type waitFormType;
        private Form waitForm;

        /// <summary>
        /// useFadeIn and useFadeOut are ignored here, so the wait form appears and closes at once.
        /// DevExpress fades the form in or out when these are true.
        /// </summary>
        public SplashScreenManager(Form parentForm, Type waitFormType, bool useFadeIn, bool useFadeOut)
        {
            this.parentForm = parentForm;
            this.waitFormType = waitFormType;
        }

        /// <summary>
        /// ClosingDelay is stored but never read, and CloseWaitForm closes the form at once.
        /// DevExpress waits this many milliseconds before closing.
        /// </summary>
        public int ClosingDelay { get; set; }
        public SplashFormStartPosition SplashFormStartPosition { get; set; }
        public Point SplashFormLocation { get; set; }

        public bool IsSplashFormVisible => waitForm != null && !waitForm.IsDisposed && waitForm.Visible;

        public void ShowWaitForm()
        {
            if (IsSplashFormVisible || waitFormType == null)
                return;
            waitForm = (Form)Activator.CreateInstance(waitFormType);
            waitForm.ShowInTaskbar = false;
            waitForm.TopMost = true;
            if (SplashFormStartPosition == SplashFormStartPosition.Manual)
            {
                waitForm.StartPosition = FormStartPosition.Manual;
                waitForm.Location = SplashFormLocation;
            }
            else if (parentForm != null && parentForm.Visible)
            {
                waitForm.StartPosition = FormStartPosition.Manual;
                waitForm.Location = new Point(parentForm.Left + (parentForm.Width - waitForm.Width) / 2, parentForm.Top + (parentForm.Height - waitForm.Height) / 2);
            }
            else
                waitForm.StartPosition = FormStartPosition.CenterScreen;
            // The wait form is shown on the calling thread and repaints only when Update runs.
            // DevExpress runs its wait form on a thread of its own, so it keeps painting while the
            // caller is busy.
            waitForm.Show();
            waitForm.Update();
        }

        public void CloseWaitForm()
        {
            var form = waitForm;
            waitForm = null;
            if (form == null || form.IsDisposed)
                return;
            if (form.InvokeRequired)
                form.BeginInvoke(new Action(form.Close));
            else
                form.Close();
        }

        /// <summary>Shows the text on a WaitForm, or as the text of another form.</summary>
        public void SetWaitFormDescription(string description)
        {
            var form = waitForm;
            if (form == null || form.IsDisposed)
                return;
            Action set = () =>
            {
                var wait = form as DevExpress.XtraWaitForm.WaitForm;
                if (wait != null)
                    wait.SetDescription(description);
                else
                    form.Text = description;
                form.Update();
            };
            if (form.InvokeRequired)
                form.BeginInvoke(set);
            else
                set();
        }
    }
}

namespace DevExpress.XtraWaitForm
{
    /// <summary>A small borderless form with a caption and a description line, for SplashScreenManager.</summary>
    public class WaitForm : DevExpress.XtraEditors.XtraForm
    {
        private readonly Label caption = new Label { Dock = DockStyle.Top, Height = 24, Font = new Font(Control.DefaultFont, FontStyle.Bold), TextAlign = ContentAlignment.MiddleCenter, Text = "Please Wait" };
        private readonly Label description = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter, Text = "Loading ..." };

        public WaitForm()
        {
            FormBorderStyle = FormBorderStyle.FixedSingle;
            ControlBox = false;
            Size = new Size(260, 80);
            Controls.Add(description);
            Controls.Add(caption);
        }

        public virtual void SetDescription(string text)
        {
            description.Text = text;
        }
    }
}
