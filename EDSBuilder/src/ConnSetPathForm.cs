/*
 * Edits a connection path in a modal dialog. The constructor splits the incoming space-separated
 * hex path into a class segment, an instance segment and up to two connection-path segments, and
 * fills the matching fields; a path containing SYMBOL_ANSI switches the dialog to that mode
 * instead. On Ok, CheckFormat validates each field as hex tokens, then SaveData rebuilds the path
 * from the fields, padding each segment to its selected width, and writes it to ValueInfo.Value.
 * CanClose links the button handlers to FormClosing, so the form closes only after a successful
 * save or Cancel.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;
using DevExpress.XtraEditors;

namespace EDS_Builder
{
    public partial class ConnSetPathForm : Form
    {
        /// <summary>
        /// Gate read by ConnSetPathForm_FormClosing. It becomes true only in SaveData's success
        /// paths and in Cancel, so while it is false every close attempt is refused, including the
        /// one from the Ok button and the window's close box.
        /// </summary>
        private bool CanClose = false;
        /// <summary>
        /// Target of the edit. SaveData writes either the quoted path or the bare text SYMBOL_ANSI
        /// to its Value, while Cancel leaves it unchanged.
        /// </summary>
        private ValueInfo ValueInfo;
        /// <summary>
        /// Incoming path with its surrounding double quotes removed. LoadData parses it, and
        /// SaveData clears it and reuses it as the buffer for the rebuilt path.
        /// </summary>
        private string Path = "";
        /// <summary>
        /// Every control whose Tag is not null. LoadData finds the connection-path editors through
        /// their tags cb_0, tb_0, cb_1 and tb_1; controls tagged with an empty string are collected
        /// too but never matched.
        /// </summary>
        private readonly List<Control> ControlList = new List<Control>();

        /// <summary>
        /// InitializeComponent must run first so the controls exist. ControlList must also be
        /// filled before LoadData, because LoadData finds the connection-path fields through it.
        /// </summary>
        public ConnSetPathForm(ValueInfo valueInfo,string path)
        {
            InitializeComponent();
            ValueInfo = valueInfo;
            Path = path.Trim('"');
            
            #region 將物件加進ControlList
            //取得Form的物件
            foreach (Control control in Controls)
            {
                //將物件加進ControlList
                AddControlsToControlList(control);
            }
            #endregion

            LoadData();
        }

        /// <summary>
        /// Adds the control if it has a tag, then walks its children. Starting from the form's
        /// top-level controls, this also reaches the fields inside the three group boxes.
        /// </summary>
        private void AddControlsToControlList(Control control)
        {
            if (control.Tag != null)
                ControlList.Add(control);
            if (control.HasChildren)
                foreach (Control ctrl in control.Controls)
                    AddControlsToControlList(ctrl);
            return;
        }

        /// <summary>
        /// Fills the fields from Path. Any exception is swallowed and leaves the fields filled so
        /// far; examples are a segment with fewer value tokens than its code needs, or a third
        /// connection-path segment with no cb_2 field to find.
        /// </summary>
        private void LoadData()
        {
            try
            {
                if (Path.Contains("SYMBOL_ANSI"))
                {
                    // Setting index 1 raises cb_Path_SelectedIndexChanged, which disables and
                    // greys the segment fields. Nothing else in the path is parsed.
                    cb_Path.SelectedIndex = 1;
                    return;
                }

                #region 給初始值
                string[] pathArr = Path.Split(' ');
                int uiCount = 0;
                int datatype=0;
                int offset=0;
                int count=0;
                #endregion

                // Each segment spans the segment byte, one "00" padding token for 16- and 32-bit
                // codes, then 1, 2 or 4 value tokens. If ConnDatatype gives 2 for "21", then "21
                // 00 12 34" advances four tokens and reads "12 34".
                for (int iI = 0; iI < pathArr.Length; iI += offset+count)
                {
                    #region 取得型態字數
                    datatype = Format.DataHandling.ConnDatatype(pathArr[iI]);
                    offset = datatype == 1 ? 1 : 2;
                    count = datatype == 3 ? 4 : datatype;
                    #endregion

                    #region 依型態取值
                    String value = "";
                    //取值
                    for (int iJ = 0; iJ < count;iJ++)
                        value = value + pathArr[iI + iJ+offset] + " ";

                    // Codes 20-22 mark the class segment and 24-26 the instance segment, the same
                    // codes SaveData writes. A later class or instance segment overwrites an
                    // earlier one.
                    if (pathArr[iI] == "20" || pathArr[iI] == "21" || pathArr[iI] == "22") //class
                    {
                        // The combo items are 8-bit, 16-bit and 32-bit, so datatype 1, 2 and 3
                        // selects index 0, 1 and 2. This is the inverse of the 2^index width that
                        // SaveData uses.
                        cb_ClassType.SelectedIndex = datatype-1;
                        // Removes the trailing space left by the concatenation, so the tokens 12
                        // and 34 show as "12 34".
                        value = value.Trim(' ');
                        tb_Class.Text = value;
                    }
                    else if (pathArr[iI] == "24" || pathArr[iI] == "25" || pathArr[iI] == "26") //instance
                    {
                        cb_InstType.SelectedIndex = datatype-1;
                        value = value.Trim(' ');
                        tb_Inst.Text = value;
                    }
                    else
                    {
                        #region 除了Param,SLOT_MINUS_ONE以下的只剩SLOT跟Path，所以指定uiCount從0開始
                        //找出tag為cb_0與tb_0的物件，填入值
                        ((ComboBoxEdit)ControlList.Find(x => x.Tag.ToString() == "cb_"+uiCount.ToString())).SelectedIndex = datatype-1;
                        value = value.Trim(' ');
                        ((TextBox)ControlList.Find(x => x.Tag.ToString() == "tb_"+uiCount.ToString())).Text = value;
                        // Any other segment, such as the 2C-2E codes SaveData writes, fills the
                        // next slot in order: the first goes to cb_0/tb_0 and the second to
                        // cb_1/tb_1.
                        uiCount++;
                        #endregion
                    }
                    #endregion
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// The button also carries DialogResult.OK, so the dialog tries to close. FormClosing
        /// allows that only if SaveData set CanClose; otherwise the dialog stays open for
        /// correction.
        /// </summary>
        private void btn_Ok_Click(object sender, EventArgs e)
        {
            if (!CheckFormat())
            {
                CanClose = false;
                return;
            }
            SaveData();
        }

        /// <summary>
        /// Checks the four fields in order and stops at the first bad one with a message. A field
        /// passes if it is blank, contains Param or SLOT, or consists of hex tokens. Whether the
        /// token count fits the chosen datatype is not checked here; SaveData detects that.
        /// </summary>
        private bool CheckFormat()
        {
            try
            {
                //檢查Class
                string value = tb_Class.Text.Trim('"');
                if (!string.IsNullOrWhiteSpace(value) && !value.Contains("Param") && !value.Contains("SLOT_MINUS_ONE") && !value.Contains("SLOT") && !CheckFormat(value))
                {
                    XtraMessageBox.Show("Path format error.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }

                //檢查Instance
                value = tb_Inst.Text.Trim('"');
                if (!string.IsNullOrWhiteSpace(value) && !value.Contains("Param") && !value.Contains("SLOT_MINUS_ONE") && !value.Contains("SLOT") && !CheckFormat(value))
                {
                    XtraMessageBox.Show("Path format error.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }

                //檢查Conn_path1
                value = tb_Path1.Text.Trim('"');
                if (!string.IsNullOrWhiteSpace(value) && !value.Contains("Param") && !value.Contains("SLOT_MINUS_ONE") && !value.Contains("SLOT") && !CheckFormat(value))
                {
                    XtraMessageBox.Show("Path format error.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }

                //檢查Conn_path2
                value = tb_Path2.Text.Trim('"');
                if (!string.IsNullOrWhiteSpace(value) && !value.Contains("Param") && !value.Contains("SLOT_MINUS_ONE") && !value.Contains("SLOT") && !CheckFormat(value))
                {
                    XtraMessageBox.Show("Path format error.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Splits on single spaces and converts each token from base 16. Convert.ToInt32 throws for
        /// a non-hex token such as "G1" or one longer than eight hex digits, and the catch turns
        /// that into false. "FFFFFFFF" is accepted and reads as -1.
        /// </summary>
        private bool CheckFormat(string value)
        {
            try
            {
                string[] segment = value.Split(' ');
                foreach (string item in segment)
                {
                    int number = 0;
                    int num = 0;

                    number = Convert.ToInt32(item, 16);
                    if (!int.TryParse(number.ToString(), out num))
                        return false;
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// A blank field adds no segment. Each segment is its code, then a 00 pad for 16- and
        /// 32-bit, then the value widened by FormatValueType to 2^index tokens: index 0, 1 and 2
        /// give 1, 2 and 4 tokens. For example, class "4" at 8-bit and instance "1 0" at 16-bit
        /// give "20 04 25 00 01 00", stored with surrounding quotes.
        /// </summary>
        private void SaveData()
        {
            try
            {
                // SYMBOL_ANSI is stored without quotes, and the other fields are ignored.
                if (cb_Path.SelectedIndex == 1)
                {
                    ValueInfo.Value = "SYMBOL_ANSI";
                    CanClose = true;
                    return;
                }

                // Path is rebuilt from the fields on every save. A leading space left by an empty
                // class field is trimmed before storing.
                Path = "";

                //Class
                String value = tb_Class.Text.Trim(' ');
                if (!string.IsNullOrWhiteSpace(value))
                {
                    String sum = FormatValueType((int)Math.Pow(2, cb_ClassType.SelectedIndex), value);
                    if (cb_ClassType.SelectedIndex == 0)
                        Path = "20 " + sum;
                    else if (cb_ClassType.SelectedIndex == 1)
                        Path = "21 00 " + sum;
                    else
                        Path = "22 00 " + sum;
                }

                //Instance
                value = tb_Inst.Text.Trim(' ');
                if (!string.IsNullOrWhiteSpace(value))
                {
                    String sum = FormatValueType((int)Math.Pow(2, cb_InstType.SelectedIndex), value);
                    if (cb_InstType.SelectedIndex == 0)
                        Path = Path + " 24 " + sum;
                    else if (cb_InstType.SelectedIndex == 1)
                        Path = Path + " 25 00 " + sum;
                    else
                        Path = Path + " 26 00 " + sum;
                }

                //Path1
                value = tb_Path1.Text.Trim(' ');
                if (!string.IsNullOrWhiteSpace(value))
                {
                    String sum = FormatValueType((int)Math.Pow(2, cb_Path1Type.SelectedIndex), value);
                    // Both connection-path fields use the codes 2C-2E, and LoadData tells them
                    // apart only by order. Path1 is therefore written before Path2; if Path1 is
                    // blank, Path2's segment loads back into the first slot.
                    if (cb_Path1Type.SelectedIndex == 0)
                        Path = Path + " 2C " + sum;
                    else if (cb_Path1Type.SelectedIndex == 1)
                        Path = Path + " 2D 00 " + sum;
                    else
                        Path = Path + " 2E 00 " + sum;
                }

                //Path2
                value = tb_Path2.Text.Trim(' ');
                if (!string.IsNullOrWhiteSpace(value))
                {
                    String sum = FormatValueType((int)Math.Pow(2, cb_Path2Type.SelectedIndex), value);
                    if (cb_Path2Type.SelectedIndex == 0)
                        Path = Path + " 2C " + sum;
                    else if (cb_Path2Type.SelectedIndex == 1)
                        Path = Path + " 2D 00 " + sum;
                    else
                        Path = Path + " 2E 00 " + sum;
                }

                Path = Path.TrimStart(' ');
                ValueInfo.Value = "\"" + Path + "\"";
                CanClose = true;
            }
            catch (Exception)
            {
                // FormatValueType throws when a field has more tokens than its width, for example
                // "1 2" at 8-bit. The message is shown and CanClose stays false, so the dialog
                // remains open.
                XtraMessageBox.Show("The datatype and the value is not match.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                CanClose = false;
            }
        }

        /// <summary>
        /// Builds a value of exactly count tokens. It starts with count "00" tokens and copies the
        /// user's tokens into the right-hand end, so count 4 and "12 34" give "00 00 12 34".
        /// Ordinary tokens lose their leading zeros and are left-padded to two characters: "007"
        /// becomes "07" and "0" becomes "00". More tokens than count makes Array.Copy throw, which
        /// SaveData reports.
        /// </summary>
        private string FormatValueType(int count, string value)
        {
            #region Create Value String
            string[] valueString = new string[count];
            for (int iI = 0; iI < valueString.Length; iI++)
                valueString[iI] = "00";
            #endregion

            #region Combine All Value
            string[] valueArr = value.Split(' ');
            for (int iJ = 0; iJ < valueArr.Length; iJ++)
            {
                valueArr[iJ] = valueArr[iJ].TrimStart('0');
                if (!valueArr[iJ].Contains("Param") || !valueArr[iJ].Contains("SLOT")) valueArr[iJ] = valueArr[iJ].PadLeft(2, '0');
            }

            Array.Copy(valueArr, 0, valueString, valueString.Length - valueArr.Length, valueArr.Length);

            String result = "";
            foreach (String item in valueString)
                result = result + item + " ";
            result = result.TrimEnd(' ');
            #endregion

            return result;
        }

        #region 不儲存並關閉
        /// <summary>
        /// Closes without touching ValueInfo; CanClose is set first so FormClosing allows the
        /// close. The Esc key also reaches here, because this button is the form's CancelButton.
        /// </summary>
        private void btn_Cancel_Click(object sender, EventArgs e)
        {
            CanClose = true;
            Close();
        }
        #endregion

        #region 切換Path類型時，更改物件內容
        /// <summary>
        /// Index 0 (Path) enables the class and instance fields and both connection-path groups and
        /// turns them white. Index 1 (SYMBOL_ANSI) disables them and turns them grey. Field
        /// contents are kept, so switching back shows the typed values again.
        /// </summary>
        private void cb_Path_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cb_Path.SelectedIndex == 0)
            {
                #region 對應到Connection Path填值格式
                cb_ClassType.Enabled = true;
                tb_Class.Enabled = true;
                cb_InstType.Enabled = true;
                tb_Inst.Enabled = true;
                cb_ClassType.BackColor = System.Drawing.Color.White;
                tb_Class.BackColor = System.Drawing.Color.White;
                cb_InstType.BackColor = System.Drawing.Color.White;
                tb_Inst.BackColor = System.Drawing.Color.White;

                gB_Conn1.Enabled = true;
                gB_Conn1.BackColor = System.Drawing.Color.White;
                gB_Conn2.Enabled = true;
                gB_Conn2.BackColor = System.Drawing.Color.White;
                #endregion
            }
            else
            {
                #region 對應到ANSI Symbol填值格式
                cb_ClassType.Enabled = false;
                tb_Class.Enabled = false;
                cb_InstType.Enabled = false;
                tb_Inst.Enabled = false;
                cb_ClassType.BackColor = System.Drawing.Color.LightGray;
                tb_Class.BackColor = System.Drawing.Color.LightGray;
                cb_InstType.BackColor = System.Drawing.Color.LightGray;
                tb_Inst.BackColor = System.Drawing.Color.LightGray;

                gB_Conn1.Enabled = false;
                gB_Conn1.BackColor = System.Drawing.Color.LightGray;
                gB_Conn2.Enabled = false;
                gB_Conn2.BackColor = System.Drawing.Color.LightGray;
                #endregion
            }
        }
        #endregion

        /// <summary>
        /// Cancels every close attempt while CanClose is false.
        /// </summary>
        private void ConnSetPathForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (CanClose)
                e.Cancel = false;
            else
                e.Cancel = true;
        }
    }
}
