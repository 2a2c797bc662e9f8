/*
 * Shows a modal text prompt from inside its constructor. The edited text goes back through the ref
 * parameter only when the dialog closes with OK. Cancel, Escape or closing the window leaves value
 * as it was.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace EIPBuilder.EIP
{
    /// <summary>
    /// 輸入文字的對話框: 建構時顯示, 按確定時以 check 檢查 (回傳空字串表示可以, 否則為錯誤訊息),
    /// 通過後將輸入寫回 value; 結果在 DialogResult.
    /// </summary>
    public class InputBox : XtraForm
    {
        private readonly TextBox textBox_Value = new TextBox();
        private readonly Func<string, string> check;

        public InputBox(string title, string prompt, ref string value, Func<string, string> check)
        {
            this.check = check;
            Text = title;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ClientSize = new Size(320, 110);

            Label label_Prompt = new Label { Text = prompt, Location = new Point(12, 12), AutoSize = true };
            textBox_Value.Location = new Point(12, 36);
            textBox_Value.Width = 296;
            textBox_Value.Text = value;
            // DialogResult.None keeps an OK click from closing the dialog by itself.
            // button_OK_Click sets OK only once the check passes, so a failed check keeps the
            // dialog open for editing.
            Button button_OK = new Button { Text = "OK", Location = new Point(152, 72), DialogResult = DialogResult.None };
            Button button_Cancel = new Button { Text = "Cancel", Location = new Point(233, 72), DialogResult = DialogResult.Cancel };
            button_OK.Click += button_OK_Click;
            Controls.AddRange(new Control[] { label_Prompt, textBox_Value, button_OK, button_Cancel });
            AcceptButton = button_OK;
            CancelButton = button_Cancel;

            // The dialog runs to completion before construction finishes, so the caller reads
            // value right after new returns.
            if (ShowDialog() == DialogResult.OK)
                value = textBox_Value.Text;
        }

        private void button_OK_Click(object sender, EventArgs e)
        {
            // With no check function, any text is accepted, including an empty one.
            string message = check == null ? "" : check(textBox_Value.Text);
            if (!string.IsNullOrEmpty(message))
            {
                XtraMessageBox.Show(message, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            DialogResult = DialogResult.OK;
        }
    }
}
