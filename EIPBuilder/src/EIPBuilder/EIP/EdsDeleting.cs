/*
 * Lets the user pick one or more revisions of a device's EDS files and delete them. The load
 * handler lists each dictionary entry as "<device> Rev <revision>". The delete handler maps each
 * selected row back to its key by rebuilding that text. After a Yes/No warning it removes each
 * matched file from the EDS XML list, deletes the .eds file and the device's .ico and .png icons,
 * and then closes the form.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using EdsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser;
using EIPBuilder.Utility;
using DevExpress.XtraEditors;
using Resource.Resx;

namespace EIPBuilder.EIP
{
    public class EdsDeleting : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// This is the caller's dictionary object. The form only reads it and removes no entries,
        /// so the caller's dictionary still lists deleted revisions.
        /// </summary>
        private Dictionary<string, string> VersionList;
        /// <summary>
        /// Used as the prefix of every row and of every text rebuilt for matching.
        /// </summary>
        private string DeviceName;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ListBox listBox;
        private DevExpress.XtraEditors.SimpleButton button_Del;
        private DevExpress.XtraEditors.SimpleButton button_Cancel;
        private System.Windows.Forms.Label label;

        /// <summary>
        /// Keys are EDS file names without extension under GetEdsPath. Values are the revision text
        /// shown after " Rev ".
        /// </summary>
        public EdsDeleting(ref Dictionary<string, string> versionList, string deviceName)
        {
            this.DeviceName = deviceName;
            this.VersionList = versionList;
            InitializeComponent();
        }

        /// <summary>
        /// Rows follow the dictionary's enumeration order. The delete handler relies on this exact
        /// text to find keys.
        /// </summary>
        private void EdsDeleting_Load(object sender, EventArgs e)
        {
            foreach (KeyValuePair<string, string> pair in VersionList)
            {
                listBox.Items.Add(this.DeviceName + " Rev " + pair.Value);
            }
        }

        private void button_Del_Click(object sender, EventArgs e)
        {
            // With nothing selected, an error box appears and no file is touched.
            if (listBox.SelectedItems.Count == 0)
            {
                XtraMessageBox.Show(Resource.Resx.MultiLanguage.GetString("EDSHandling", "NO_ITEM_SELECTED"),
                Resource.Resx.MultiLanguage.GetString("Common", "ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            DialogResult res;
            res = XtraMessageBox.Show(Resource.Resx.MultiLanguage.GetString("EDSHandling", "DEL_EDS_WARNING"),
                Resource.Resx.MultiLanguage.GetString("Common", "WARNING"), MessageBoxButtons.YesNo, MessageBoxIcon.Warning);

            // Answering No returns before any file is touched and without calling Close.
            if (res == DialogResult.No)
                return;

            // The list is MultiSimple, so every selected revision is deleted. Each row is matched
            // back to its key by rebuilding its display text, and the first equal text wins.
            foreach (Object obj in listBox.SelectedItems)
            {
                // Each selected row scans the dictionary until its rebuilt text matches.
                foreach (KeyValuePair<string, string> pair in VersionList)
                {
                    string value;
                    string key;
                    key = pair.Key;
                    value = this.DeviceName + " Rev " + pair.Value;
                    if (obj.ToString() == value)
                    {
                        // Paths are plain concatenation, so GetEdsPath must end with a separator.
                        // The entry is removed from the XML list before the file goes, and only
                        // when the .eds file exists.
                        string path = ProjectInfo.GetEdsPath() + key + ".eds";
                        if (File.Exists(path))
                        {
                            EdsParser eds = EdsParser.GetInstance();
                            eds.RemoveEdsFromXmlList(path, ProjectInfo.GetEdsXmlListPath());                            
                            File.Delete(path);
                        }

                        // The icons share the key as their base name: .ico under Image\ProdIcon
                        // and .png under Image\ProdNetIcon. They are removed even when the .eds
                        // file is already gone.
                        if (File.Exists(ProjectInfo.GetEdsPath() + "Image\\ProdIcon\\" + key + ".ico"))
                        {
                            File.Delete(ProjectInfo.GetEdsPath() + "Image\\ProdIcon\\" + key + ".ico");
                        }
                        if (File.Exists(ProjectInfo.GetEdsPath() + "Image\\ProdNetIcon\\" + key + ".png"))
                        {
                            File.Delete(ProjectInfo.GetEdsPath() + "Image\\ProdNetIcon\\" + key + ".png");
                        }
                        // Leaves the scan after the first match, and the outer loop moves to the
                        // next selected row.
                        break;
                    }
                }
            }
            // Closes after all selections are processed, whether or not any file was found.
            this.Close();           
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
        /// The list allows several selections. The Del button is the accept button and sets
        /// DialogResult.OK, and the Cancel button sets DialogResult.Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EdsDeleting));
            this.listBox = new System.Windows.Forms.ListBox();
            this.button_Del = new DevExpress.XtraEditors.SimpleButton();
            this.button_Cancel = new DevExpress.XtraEditors.SimpleButton();
            this.label = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // listBox
            // 
            this.listBox.FormattingEnabled = true;
            resources.ApplyResources(this.listBox, "listBox");
            this.listBox.Name = "listBox";
            this.listBox.SelectionMode = System.Windows.Forms.SelectionMode.MultiSimple;
            // 
            // button_Del
            // 
            this.button_Del.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.button_Del, "button_Del");
            this.button_Del.Name = "button_Del";
            this.button_Del.Click += new System.EventHandler(this.button_Del_Click);
            // 
            // button_Cancel
            // 
            this.button_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.button_Cancel, "button_Cancel");
            this.button_Cancel.Name = "button_Cancel";
            // 
            // label
            // 
            resources.ApplyResources(this.label, "label");
            this.label.Name = "label";
            // 
            // EdsDeleting
            // 
            this.AcceptButton = this.button_Del;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.button_Cancel;
            this.Controls.Add(this.label);
            this.Controls.Add(this.button_Cancel);
            this.Controls.Add(this.button_Del);
            this.Controls.Add(this.listBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EdsDeleting";
            this.Load += new System.EventHandler(this.EdsDeleting_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
