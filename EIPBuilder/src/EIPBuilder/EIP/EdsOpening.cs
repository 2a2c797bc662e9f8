/*
 * Lists a device's EDS revisions and opens the chosen .eds file with the program the shell
 * associates with it. Rows use "<device> Rev <revision>" text. The click handler rebuilds that
 * text for each dictionary entry to find the key that names the file.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Data;
using System.Text;
using System.Diagnostics;
using System.Windows.Forms;
using EIPBuilder.Utility;
using DevExpress.XtraEditors;
using Resource.Resx;

namespace EIPBuilder.EIP
{
    public class EdsOpening : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// This is the caller's dictionary object, and this form only reads it.
        /// </summary>
        private Dictionary<string, string> VersionList;
        private string DeviceName;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ListBox listBox;
        private DevExpress.XtraEditors.SimpleButton button_Open;
        private DevExpress.XtraEditors.SimpleButton button_Cancel;
        private System.Windows.Forms.Label label;

        /// <summary>
        /// Keys are EDS file names without extension under GetEdsPath. Values are the revision text
        /// shown after " Rev ".
        /// </summary>
        public EdsOpening(ref Dictionary<string, string> versionList, string deviceName)
        {
            this.DeviceName = deviceName;
            this.VersionList = versionList;            
            InitializeComponent();
        }

        private void EdsDeleting_Load(object sender, EventArgs e)
        {
            // Rows read "<DeviceName> Rev <value>". The click handler rebuilds this text to find
            // the key, so both formats must stay identical. Revisions with the same value resolve
            // to the first matching key.
            foreach (KeyValuePair<string, string> pair in VersionList)
            {
                listBox.Items.Add(this.DeviceName + " Rev " + pair.Value);
            }
        }

        private void button_Open_Click(object sender, EventArgs e)
        {
            // With nothing selected, an error box appears and no file is opened.
            if (listBox.SelectedItems.Count == 0)
            {
                XtraMessageBox.Show(Resource.Resx.MultiLanguage.GetString("EDSHandling", "NO_ITEM_SELECTED"),
                Resource.Resx.MultiLanguage.GetString("Common", "ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
           
            // The list keeps single selection, so at most one file is opened. Process.Start hands
            // the path to the shell's associated program.
            foreach (Object obj in listBox.SelectedItems)
            {              
                foreach (KeyValuePair<string, string> pair in VersionList)
                {
                    string key;
                    string value;
                    if (obj.ToString() != this.DeviceName + " Rev " + pair.Value)
                        continue;
                    key = pair.Key;
                    // The path is plain concatenation, so GetEdsPath must end with a separator.
                    value = ProjectInfo.GetEdsPath() + key + ".eds";
                    Process.Start(value);
                    // Close runs right after the launch. The break then ends the dictionary scan,
                    // and with single selection the outer loop has no more rows.
                    this.Close();
                    break;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// SelectionMode stays at its default single selection. Open is the accept button and sets
        /// no DialogResult, while Cancel sets DialogResult.Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EdsOpening));
            this.listBox = new System.Windows.Forms.ListBox();
            this.button_Open = new DevExpress.XtraEditors.SimpleButton();
            this.button_Cancel = new DevExpress.XtraEditors.SimpleButton();
            this.label = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // listBox
            // 
            resources.ApplyResources(this.listBox, "listBox");
            this.listBox.FormattingEnabled = true;
            this.listBox.Name = "listBox";
            // 
            // button_Open
            // 
            resources.ApplyResources(this.button_Open, "button_Open");
            this.button_Open.Name = "button_Open";
            this.button_Open.Click += new System.EventHandler(this.button_Open_Click);
            // 
            // button_Cancel
            // 
            resources.ApplyResources(this.button_Cancel, "button_Cancel");
            this.button_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button_Cancel.Name = "button_Cancel";
            // 
            // label
            // 
            resources.ApplyResources(this.label, "label");
            this.label.Name = "label";
            // 
            // EdsOpening
            // 
            this.AcceptButton = this.button_Open;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.button_Cancel;
            this.Controls.Add(this.label);
            this.Controls.Add(this.button_Cancel);
            this.Controls.Add(this.button_Open);
            this.Controls.Add(this.listBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EdsOpening";
            this.Load += new System.EventHandler(this.EdsDeleting_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
