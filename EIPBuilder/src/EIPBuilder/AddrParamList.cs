/*
 * Lets the user pick one value of a parameter from its ValueArray. Each entry's text is listed,
 * and its key is kept in a parallel list at the same position. OK, Enter or a double-click writes
 * the selected key into CurrValue and closes with OK; Cancel or Escape closes without writing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace EIPBuilder
{
    /// <summary>
    /// 選擇位址參數的值: 列出參數的 ValueArray, 按確定時將所選的值寫回參數的 CurrValue
    /// </summary>
    public class AddrParamList : XtraForm
    {
        private readonly ParamInfo param;
        private readonly ListBox listBox_Values = new ListBox();
        /// <summary>
        /// values[i] is the key of listbox item i, since both are filled in the same loop.
        /// </summary>
        private readonly List<ushort> values = new List<ushort>();

        public AddrParamList(ref ParamInfo param, Form owner)
        {
            this.param = param;
            Owner = owner;
            Text = param.Name;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(260, 260);
            listBox_Values.SetBounds(8, 8, 244, 210);
            foreach (KeyValuePair<ushort, string> pair in param.ValueArray)
            {
                values.Add(pair.Key);
                listBox_Values.Items.Add(pair.Value);
                // If several keys equal CurrValue, the last one stays selected; if none do,
                // nothing is selected.
                if (pair.Key == param.CurrValue)
                    listBox_Values.SelectedIndex = listBox_Values.Items.Count - 1;
            }
            Button button_OK = new Button { Text = "OK", Location = new Point(96, 226) };
            Button button_Cancel = new Button { Text = "Cancel", Location = new Point(177, 226), DialogResult = DialogResult.Cancel };
            button_OK.Click += button_OK_Click;
            listBox_Values.DoubleClick += button_OK_Click;
            Controls.AddRange(new Control[] { listBox_Values, button_OK, button_Cancel });
            AcceptButton = button_OK;
            CancelButton = button_Cancel;
        }

        private void button_OK_Click(object sender, EventArgs e)
        {
            // With no row selected the dialog stays open and CurrValue is left unchanged.
            if (listBox_Values.SelectedIndex < 0)
                return;
            // For example, selecting the third row writes the third key of ValueArray's
            // enumeration order.
            param.CurrValue = values[listBox_Values.SelectedIndex];
            DialogResult = DialogResult.OK;
        }
    }
}
