namespace PingTest
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Globalization;
    using System.Threading;
    using System.Windows.Forms;
    using Infralution.Localization;

    using PingTest.Language;

    public class AddNewIPForm : Form
    {
        /// <summary>
        /// Written only in bt_OK_Click after validation passes.
        /// </summary>
        private string newIPAddress;

        private List<ResultInfo> resultList;

        /// <summary>
        /// Set by bt_OK_MouseDown and read immediately afterwards by bt_OK_Click.
        /// </summary>
        private bool ipInvalid;

        private IContainer components;

        private Button bt_Cancel;

        private CultureManager cultureManager1;

        private Button bt_OK;

        public IPAddressControlLib.IPAddressControl ipEdit;

        private Label lb_IP;

        /// <summary>
        /// Culture is set before InitializeComponent so the ApplyResources calls there pick up the
        /// chosen language.
        /// </summary>
        public AddNewIPForm(List<ResultInfo> result)
        {
            this.InitUICulture(null);
            this.InitializeComponent();
            // This is a shallow copy, so entries added to the caller's list later are not seen by
            // the duplicate check. A null list throws.
            this.resultList = new List<ResultInfo>(result);
        }

        /// <summary>
        /// This stays null unless OK was clicked; Cancel and Escape leave it unset.
        /// </summary>
        public string AddIPAddress()
        {
            return this.newIPAddress;
        }

        /// <summary>
        /// Same as the other constructor, but the culture comes from the argument; for example
        /// "zh-CN" is kept and "de-DE" becomes en-US.
        /// </summary>
        public AddNewIPForm(List<ResultInfo> result, string language)
        {
            this.InitUICulture(language);
            this.InitializeComponent();
            this.resultList = new List<ResultInfo>(result);
        }

        private void bt_Cancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void bt_OK_Click(object sender, EventArgs e)
        {
            // Validation is called directly with null event args, which it never reads; its only
            // output is ipInvalid.
            this.bt_OK_MouseDown(sender, null);
            if (this.ipInvalid)
            {
                // DialogResult stays unset, so the dialog remains open for the user to correct the
                // address.
                return;
            }
            this.newIPAddress = this.ipEdit.Text;
            // Assigning DialogResult on a modal form closes it and returns OK to the caller.
            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// These warnings run from Click, before the address is stored. Duplicates are found by exact,
        /// case-sensitive text comparison with the listed addresses.
        /// </summary>
        private void bt_OK_MouseDown(object sender, MouseEventArgs e)
        {
            string message;
            string caption;
            // The flag is reset on each click so that an earlier failure does not block a later
            // valid entry.
            this.ipInvalid = false;
            // After this warning the duplicate loop still runs, so one click can raise two
            // warnings.
            if (this.ipEdit.Text == "0.0.0.0")
            {
                this.ipInvalid = true;
                message = MultiLanguage.GetString("PingTest", "Error");
                caption = MultiLanguage.GetString("PingTest", "Warning");
                MessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            foreach (ResultInfo current in this.resultList)
            {
                if (current.IPAddress == this.ipEdit.Text)
                {
                    this.ipInvalid = true;
                    message = MultiLanguage.GetString("PingTest", "IPExist");
                    caption = MultiLanguage.GetString("PingTest", "Warning");
                    MessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    // One warning is enough, so the loop stops at the first match.
                    break;
                }
            }
        }

        /// <summary>
        /// Escape closes the dialog without setting the address.
        /// </summary>
        private void AddNewIPForm_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyData includes modifier keys, so Shift+Escape does not match here.
            if (e.KeyData == Keys.Escape)
            {
                this.Close();
                return;
            }
        }

        private void cultureManager1_UICultureChanged(CultureInfo newCulture)
        {
        }

        /// <summary>
        /// Null or empty falls back to the thread's UI culture name. Only exact "zh-TW" and "zh-CN"
        /// are kept; anything else, e.g. "zh-HK" or "fr-FR", becomes "en-US".
        /// </summary>
        private void InitUICulture(string userUICulture)
        {
            if (userUICulture == "" || userUICulture == null)
            {
                userUICulture = Thread.CurrentThread.CurrentUICulture.Name;
            }
            // For the invariant culture, Name is empty and matches neither check, so it falls
            // through to en-US.
            if (userUICulture != null)
            {
                if (userUICulture == "zh-TW")
                {
                    // ApplicationUICulture is static, so this choice is not limited to this form.
                    CultureManager.ApplicationUICulture = new CultureInfo("zh-TW");
                    return;
                }
                if (userUICulture == "zh-CN")
                {
                    CultureManager.ApplicationUICulture = new CultureInfo("zh-CN");
                    return;
                }
            }
            CultureManager.ApplicationUICulture = new CultureInfo("en-US");
        }

        protected override void Dispose(bool disposing)
        {
            // The container owns cultureManager1, so disposing it also disposes the culture
            // manager.
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// ApplyResources loads text and layout for the current UI culture, which is why the
        /// culture is set before this runs. The Cancel button's DialogResult closes the modal
        /// dialog on its own. On bt_OK only Click is wired.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AddNewIPForm));
            this.bt_Cancel = new Button();
            this.cultureManager1 = new CultureManager(this.components);
            this.bt_OK = new Button();
            this.lb_IP = new Label();
            this.ipEdit = new IPAddressControlLib.IPAddressControl();
            this.SuspendLayout();
            resources.ApplyResources(this.bt_Cancel, "bt_Cancel");
            this.bt_Cancel.DialogResult = DialogResult.Cancel;
            this.bt_Cancel.Name = "bt_Cancel";
            this.bt_Cancel.UseVisualStyleBackColor = true;
            this.bt_Cancel.Click += new EventHandler(this.bt_Cancel_Click);
            this.cultureManager1.ManagedControl = this;
            this.cultureManager1.UICultureChanged += new CultureManager.CultureChangedHandler(this.cultureManager1_UICultureChanged);
            resources.ApplyResources(this.bt_OK, "bt_OK");
            this.bt_OK.Name = "bt_OK";
            this.bt_OK.UseVisualStyleBackColor = true;
            this.bt_OK.Click += new EventHandler(this.bt_OK_Click);
            resources.ApplyResources(this.lb_IP, "lb_IP");
            this.lb_IP.Name = "lb_IP";
            resources.ApplyResources(this.ipEdit, "ipEdit");
            this.ipEdit.AllowInternalTab = false;
            this.ipEdit.AutoHeight = true;
            this.ipEdit.BackColor = SystemColors.Window;
            this.ipEdit.BorderStyle = BorderStyle.Fixed3D;
            this.ipEdit.Cursor = Cursors.IBeam;
            this.ipEdit.Name = "ipEdit";
            this.ipEdit.ReadOnly = false;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.bt_Cancel);
            this.Controls.Add(this.bt_OK);
            this.Controls.Add(this.ipEdit);
            this.Controls.Add(this.lb_IP);
            this.Name = "AddNewIPForm";
            this.KeyDown += new KeyEventHandler(this.AddNewIPForm_KeyDown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
