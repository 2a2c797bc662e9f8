/*
 * A modal prompt that asks for one line of text. The constructor taking a ref value fills in the
 * prompt, shows the dialog itself and writes the box's text back to value once it closes,
 * whichever button closed it. An optional validation delegate runs when the dialog closes with OK
 * and can keep it open.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace EDS_Builder
{
    public class InputBox : DevExpress.XtraEditors.XtraForm
    {
        InputBoxValidation validation;

        private IContainer components;
        private Label label1;
        private TextBox textBox1;
        private SimpleButton OKBtn;
        private SimpleButton CancelBtn;

        public InputBox()
        {
            InitializeComponent();
        }

        public InputBox(string title, string prompt, ref string value, InputBoxValidation validation): this()
        {
            Text = title;
            label1.Text = prompt;
            textBox1.Text = value;
            this.validation = validation;
            ShowDialog();
            value = textBox1.Text;
        }

        public InputBox(string title, string prompt, ref string value)
            : this(title, prompt, ref value, null)
        {
        }

        /// <summary>
        /// The delegate receives the entered text and returns an empty string to accept it, or a
        /// message to show.
        /// </summary>
        public delegate string InputBoxValidation(string errorMessage);

        private void InputBox_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Trimming, the empty check and validation happen only when a validation delegate was
            // given and the dialog is closing with OK; otherwise the text is kept as typed.
            if (DialogResult == DialogResult.OK)
            {
                if (validation != null)
                {
                    textBox1.Text = textBox1.Text.Trim();
                    if (textBox1.Text.Length == 0)
                    {
                        DialogResult = DialogResult.Cancel;
                    }
                    else
                    {
                        string strMessage = validation(textBox1.Text);
                        // The assignment sets e.Cancel from the test, so a non-empty message keeps
                        // the form open for another try.
                        if (e.Cancel = strMessage != "")
                        {
                            string strCaption = "WARNING";
                            XtraMessageBox.Show(strMessage, strCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            textBox1.Focus();
                        }
                    }
                }
            }
        }

        private void InputBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Escape)
            {
                Close();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.textBox1 = new TextBox();
            this.OKBtn = new SimpleButton();
            this.CancelBtn = new SimpleButton();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(14, 15);
            this.label1.Name = "label1";
            this.label1.Size = new Size(41, 14);
            this.label1.TabIndex = 0;
            this.label1.Text = "Value:";
            // 
            // textBox1
            // 
            this.textBox1.Location = new Point(14, 33);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new Size(299, 22);
            this.textBox1.TabIndex = 1;
            // 
            // OKBtn
            // 
            this.OKBtn.DialogResult = DialogResult.OK;
            this.OKBtn.Location = new Point(135, 76);
            this.OKBtn.Name = "OKBtn";
            this.OKBtn.Size = new Size(87, 27);
            this.OKBtn.TabIndex = 2;
            this.OKBtn.Text = "OK";
            // 
            // CancelBtn
            // 
            this.CancelBtn.DialogResult = DialogResult.Cancel;
            this.CancelBtn.Location = new Point(230, 76);
            this.CancelBtn.Name = "CancelBtn";
            this.CancelBtn.Size = new Size(87, 27);
            this.CancelBtn.TabIndex = 3;
            this.CancelBtn.Text = "Cancel";
            // 
            // InputBox
            // 
            this.AcceptButton = this.OKBtn;
            this.AutoScaleDimensions = new SizeF(7F, 14F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.CancelBtn;
            this.ClientSize = new Size(331, 115);
            this.Controls.Add(this.CancelBtn);
            this.Controls.Add(this.OKBtn);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "InputBox";
            this.ShowIcon = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "InputBox";
            this.FormClosing += new FormClosingEventHandler(this.InputBox_FormClosing);
            this.KeyDown += new KeyEventHandler(this.InputBox_KeyDown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
