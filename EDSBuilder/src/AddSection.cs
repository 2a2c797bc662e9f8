/*
 * Offers the format's section names that the EDS lacks; on closing with OK it checks the chosen or
 * typed name, then either warns and keeps the dialog open or stores the name in SectionName and
 * adds the section through an EdsOperator.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using EDS_Builder.Format;

namespace EDS_Builder
{
    /// <summary>
    /// Asks for the name of a new section, offering the sections of the format that the EDS does
    /// not hold yet. OK adds the section, with the keys its format requires, to the EDS.
    /// </summary>
    public class AddSection : DevExpress.XtraEditors.XtraForm
    {
        private Label label_Section;
        private ComboBoxEdit comboBoxEdit_Section;
        private SimpleButton btn_Ok;
        private SimpleButton btn_Cancel;

        public AddSection()
        {
            InitializeComponent();

            EdsOperator XP = new EdsOperator();
            foreach (SectionFormatInfo format in XP.GetAllFormat())
            {
                // A section name can come from several formats, so the Contains check lists each
                // name once.
                if (XP.FindSection(format.Section) == null && !comboBoxEdit_Section.Properties.Items.Contains(format.Section))
                    comboBoxEdit_Section.Properties.Items.Add(format.Section);
            }
        }

        /// <summary>
        /// The name of the section added; set when the dialog closes with OK.
        /// </summary>
        public string SectionName { get; private set; }

        private void AddSection_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Cancel or the window's close button skips both checks and the adding, leaving
            // SectionName null.
            if (DialogResult != DialogResult.OK)
                return;

            // The box also takes free text, so a name outside the list is possible and is checked
            // again here; trimming makes " Foo " count as "Foo".
            string name = comboBoxEdit_Section.Text.Trim();
            EdsOperator XP = new EdsOperator();
            string message = "";
            if (!DataHandling.CheckIsValueAvailableFromt(name))
                message = "It is not a valid name.";
            else if (XP.FindSection(name) != null)
                message = "Duplicate Name";

            if (message != "")
            {
                XtraMessageBox.Show(message, "WARNING", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // Cancelling the close keeps the dialog open for a corrected name.
                e.Cancel = true;
                return;
            }

            SectionName = name;
            XP.AddSection(name);
        }

        private void InitializeComponent()
        {
            this.label_Section = new Label();
            this.comboBoxEdit_Section = new ComboBoxEdit();
            this.btn_Ok = new SimpleButton();
            this.btn_Cancel = new SimpleButton();
            this.SuspendLayout();
            // 
            // label_Section
            // 
            this.label_Section.AutoSize = true;
            this.label_Section.Location = new Point(14, 15);
            this.label_Section.Name = "label_Section";
            this.label_Section.Size = new Size(50, 14);
            this.label_Section.TabIndex = 0;
            this.label_Section.Text = "Section:";
            // 
            // comboBoxEdit_Section
            // 
            this.comboBoxEdit_Section.Location = new Point(14, 33);
            this.comboBoxEdit_Section.Name = "comboBoxEdit_Section";
            this.comboBoxEdit_Section.Size = new Size(299, 20);
            this.comboBoxEdit_Section.TabIndex = 1;
            // 
            // btn_Ok
            // 
            this.btn_Ok.DialogResult = DialogResult.OK;
            this.btn_Ok.Location = new Point(135, 76);
            this.btn_Ok.Name = "btn_Ok";
            this.btn_Ok.Size = new Size(87, 27);
            this.btn_Ok.TabIndex = 2;
            this.btn_Ok.Text = "OK";
            // 
            // btn_Cancel
            // 
            this.btn_Cancel.DialogResult = DialogResult.Cancel;
            this.btn_Cancel.Location = new Point(230, 76);
            this.btn_Cancel.Name = "btn_Cancel";
            this.btn_Cancel.Size = new Size(87, 27);
            this.btn_Cancel.TabIndex = 3;
            this.btn_Cancel.Text = "Cancel";
            // 
            // AddSection
            // 
            this.AcceptButton = this.btn_Ok;
            this.AutoScaleDimensions = new SizeF(7F, 14F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btn_Cancel;
            this.ClientSize = new Size(331, 115);
            this.Controls.Add(this.btn_Cancel);
            this.Controls.Add(this.btn_Ok);
            this.Controls.Add(this.comboBoxEdit_Section);
            this.Controls.Add(this.label_Section);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AddSection";
            this.ShowIcon = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Add Section";
            this.FormClosing += new FormClosingEventHandler(this.AddSection_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
