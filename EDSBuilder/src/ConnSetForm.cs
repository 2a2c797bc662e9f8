/*
 * Edits one "ConnectionN" key of the "Connection Manager" section through a dialog. The
 * constructor gathers every control that has a Tag into ControlList and then fills the form. In
 * add mode it builds blank values from the key's format; in edit mode it reads the stored values
 * and unpacks two 32-bit hex words bit by bit into check boxes, checked lists, combos and radio
 * buttons, while other values go to TextEdits whose Tag equals the value name. On OK, SaveToData
 * packs the controls back into the same bit layout, copies the text fields back, and in add mode
 * writes the key through EdsOperator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using EDS_Builder.Format;
using Resource.Resx;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;

namespace EDS_Builder
{
    public partial class ConnSetForm : Form
    {
        /// <summary>
        /// Chosen by the caller: true creates a new key, false edits the existing key "Connection"
        /// + KeyIndex.
        /// </summary>
        private bool IsAdd;
        /// <summary>
        /// Number N of the key "ConnectionN". SaveToData overwrites it with the number typed in
        /// tb_Index before the key is built.
        /// </summary>
        private int KeyIndex;
        /// <summary>
        /// Values of the key being edited. Filled by LoadFromData and updated in place by
        /// SaveToData.
        /// </summary>
        private List<ValueInfo> ValueList = new List<ValueInfo>();
        /// <summary>
        /// Every control with a non-null Tag. Lookups match Tag.ToString() against value names or
        /// fixed strings such as "Transport Class", so a designer Tag must keep its exact text.
        /// </summary>
        private readonly List<Control> ControlList = new List<Control>();
        /// <summary>
        /// Set true only after a save passes the duplicate check, and reset to false when the check
        /// fails or an exception is thrown.
        /// </summary>
        private bool CanClose = false;

        /// <summary>
        /// InitializeComponent must run first so the controls and their Tags exist before they are
        /// collected, and collection must come before LoadFromData, which finds controls through
        /// ControlList.
        /// </summary>
        public ConnSetForm(bool isAdd, int key)
        {
            InitializeComponent();
            this.IsAdd = isAdd;
            this.KeyIndex = key;
            foreach (Control c in this.Controls)
            {
                AddControlsToControlList(c);
            }

            ControlList.RemoveAll(x => x.Tag == null);

            LoadFromData();
        }

        /// <summary>
        /// Depth-first walk that adds the control and all its nested children that have a Tag. This
        /// reaches list boxes inside group boxes that are themselves inside other group boxes.
        /// </summary>
        private void AddControlsToControlList(Control control)
        {
            if (control.Tag != null)
            {
                ControlList.Add(control);
            }

            if (control.HasChildren)
            {
                foreach (Control ctrl in control.Controls)
                {
                    AddControlsToControlList(ctrl);
                }
            }
        }

        /// <summary>
        /// Builds a fresh EdsOperator, shows KeyIndex in tb_Index and branches on IsAdd to decide
        /// where ValueList comes from.
        /// </summary>
        private void LoadFromData()
        {
            EdsOperator eds = new EdsOperator();

            tb_Index.Text = KeyIndex.ToString();
            if (IsAdd)  // Add
            {
                Text = "新增 Connection";
                tb_Index.Enabled = true;
                // Looks up the format of "ConnectionN" so that it knows how many values the key
                // has.
                KeyFormatInfo keyInfo = eds.FindFormatKeyInfo("Connection Manager", "Connection" + KeyIndex.ToString());
                int valueCount = keyInfo.ValueList.Count;
                string[] stringList = new string[valueCount];
                for (int i = 0; i < valueCount; i++)
                {
                    stringList[i] = "";
                }
                // Passes one empty string per value in the format, so the new key starts with
                // blank values paired with the format's value entries.
                ValueList = eds.CombineValueListWithFormat(stringList.ToList(), "Connection Manager", "Connection" + KeyIndex.ToString());
            }
            else
            {
                Text = "編輯 Connection";
                ValueList = eds.FindValueList("Connection Manager", "Connection" + KeyIndex.ToString());
                // The index cannot be changed when editing, so saving always writes back to the
                // same key name.
                tb_Index.Enabled = false;
                foreach (ValueInfo vInfo in ValueList)
                {

                    // The try covers one value at a time. A value that fails to parse or convert
                    // is skipped without a message, and its controls keep their designer defaults.
                    try
                    {
                        if (vInfo.Name == "Trigger and transport")
                        {
                            // Parses the text as base 16. For example "0x01010002" gives bits 1,
                            // 16 and 24.
                            uint hexValue = Convert.ToUInt32(vInfo.Value, 16);

                            // Layout of this word: bits 0-6 are the transport classes, bits 16-18
                            // the trigger modes, bits 24-27 the application type and bit 31
                            // client/server. The other bits are not read.
                            for (int i = 0; i < 32; i++)
                            {
                                uint p = hexValue >> i;
                                p = p & 1;
                                // Bit i maps directly to list item i, matching the item values 1,
                                // 2, 4 … 64 set in the designer.
                                if (0 <= i && i <= 6)   // transport class
                                {
                                    Control control = ControlList.Find(x => x.Tag.ToString() == "Transport Class");
                                    CheckListBoxSetValue(control, p, i);
                                }
                                else if (16 <= i && i <= 18)    // Trigger Mode
                                {
                                    // Bits 16-18 map to items 0-2 of the trigger list, whose
                                    // values 65536-262144 are those same bits.
                                    int index = i - 16;
                                    Control control = ControlList.Find(x => x.Tag.ToString() == "Trigger Mode");
                                    CheckListBoxSetValue(control, p, index);
                                }
                                else if (24 <= i && i <= 27)    // Application Type
                                {
                                    if (p == 1)
                                    {
                                        // Bits 24-27 select combo indexes 1-4; index 0 ("<Not
                                        // Specified>") stays selected when none of these bits is
                                        // set. If several bits are set, the highest one wins
                                        // because the loop runs upward.
                                        cbBox_AppType.SelectedIndex = i - 23;
                                    }
                                }
                                else if (i == 31) // 0: /CLIENT 1: SERVER
                                {
                                    // Bit 31 set means Server, clear means Client; both radio
                                    // buttons are set explicitly.
                                    if (p == 1)
                                    {
                                        radioBtn_Server.Checked = true;
                                        radioBtn_Client.Checked = false;
                                    }
                                    else
                                    {
                                        radioBtn_Server.Checked = false;
                                        radioBtn_Client.Checked = true;
                                    }
                                }
                            }
                        }
                        else if (vInfo.Name == "Connection parameters")
                        {
                            // Layout of this word: bits 0-3 are the ck_Param boxes, 4-7 the
                            // bytes-per-slot choices, 8-10 and 12-14 the O->T and T->O real-time
                            // formats, 16-18 and 20-22 the connection types, and 24-27 and 28-31
                            // the priorities.
                            uint c = Convert.ToUInt32(vInfo.Value, 16);
                            for (int i = 0; i < 32; i++)
                            {
                                uint p = c >> i;
                                p = p & 1;
                                if (i == 0 || i == 1 || i == 2 || i == 3)   // ck_Param_0 >> ck_Param_3
                                {
                                    // Relies on the designer Tags "ck_Param_0" to "ck_Param_3"
                                    // matching bit numbers 0-3.
                                    Control control = ControlList.Find(x => x.Tag.ToString() == "ck_Param_" + i);
                                    CheckBoxSetValue(control, p);
                                }
                                else if (i == 4 || i == 5 || i == 6 || i == 7)  // cbBox_O2TNumByte >> cbBox_T2ONumByte
                                {
                                    // Reads the second-to-last hex character, which holds bits
                                    // 4-7. For "0x00000050" that is '5', so p = 5. This block runs
                                    // for each of i = 4 to 7 and gives the same result each time.
                                    p = Convert.ToUInt32(vInfo.Value.Substring(vInfo.Value.Length - 2, 1), 16);
                                    int o2TNumByte = 0, t2ONumByte = 0;
                                    DataHandling.GetConnParamFormat(p, ref o2TNumByte, ref t2ONumByte);
                                    // The combos are set to half of the values returned by
                                    // DataHandling.GetConnParamFormat, for example 4 / 2 = 2.
                                    cbBox_O2TNumByte.SelectedIndex = o2TNumByte / 2;
                                    cbBox_T2ONumByte.SelectedIndex = t2ONumByte / 2;
                                }
                                else if (i >= 16 && i <= 18) // cbBox_O2TConnType
                                {
                                    int index = i - 16;
                                    Control control = ControlList.Find(x => x.Tag.ToString() == "O2TConnType");
                                    CheckListBoxSetValue(control, p, index);
                                }
                                else if (i >= 20 && i <= 22) // cbBox_T2OConnType
                                {
                                    int index = i - 20;
                                    Control control = ControlList.Find(x => x.Tag.ToString() == "T2OConnType");
                                    CheckListBoxSetValue(control, p, index);
                                }
                                else if (i >= 24 && i <= 27) // cbBox_O2TPrioty
                                {
                                    int index = i - 24;
                                    Control control = ControlList.Find(x => x.Tag.ToString() == "O2TPriority");
                                    CheckListBoxSetValue(control, p, index);
                                }
                                else if (i >= 28 && i <= 31) // cbBox_T2OPrioty
                                {
                                    int index = i - 28;
                                    Control control = ControlList.Find(x => x.Tag.ToString() == "T2OPriority");
                                    CheckListBoxSetValue(control, p, index);
                                }
                                else if ((i >= 8 && i <= 10) || (i >= 12 && i <= 14)) // RealTimeFormat
                                {
                                    // Rebuilds each 3-bit field from its bits. For example
                                    // 0x00000300 sets bits 8 and 9, so o2TReal = 1 + 2 = 3. The
                                    // block repeats for all six bit positions, with the same
                                    // outcome each time.
                                    long o2TReal = (c >> 8 & 1) + (c >> 9 & 1) * 2 + (c >> 10 & 1) * 4;
                                    long t2OReal = (c >> 12 & 1) + (c >> 13 & 1) * 2 + (c >> 14 & 1) * 4;
                                    // Field values map to combo indexes: 0→0, 1→1, 3→2, 4→3, 5→4.
                                    // Any other value leaves the current selection, which is the
                                    // inverse of the encoding in SaveToData.
                                    if (o2TReal == 0) cb_O2TRealTime.SelectedIndex = 0;
                                    else if (o2TReal == 1) cb_O2TRealTime.SelectedIndex = 1;
                                    else if (o2TReal == 3) cb_O2TRealTime.SelectedIndex = 2;
                                    else if (o2TReal == 4) cb_O2TRealTime.SelectedIndex = 3;
                                    else if (o2TReal == 5) cb_O2TRealTime.SelectedIndex = 4;

                                    if (t2OReal == 0) cb_T2ORealTime.SelectedIndex = 0;
                                    else if (t2OReal == 1) cb_T2ORealTime.SelectedIndex = 1;
                                    else if (t2OReal == 3) cb_T2ORealTime.SelectedIndex = 2;
                                    else if (t2OReal == 4) cb_T2ORealTime.SelectedIndex = 3;
                                    else if (t2OReal == 5) cb_T2ORealTime.SelectedIndex = 4;
                                }
                            }
                        }
                        else
                        {
                            // Any other value goes to the control whose Tag equals its name; names
                            // with no matching control are ignored.
                            Control control = ControlList.Find(x => x.Tag.ToString() == vInfo.Name);
                            if (control != null) (control as TextEdit).Text = vInfo.Value;
                        }
                    }
                    catch (Exception) { }
                }
            }
        }

        /// <summary>
        /// Checks the box only when the extracted bit is exactly 1.
        /// </summary>
        private void CheckBoxSetValue(Control control, uint result)
        {
            if (result == 1)
            {
                (control as CheckEdit).Checked = true;
            }
            else
            {
                (control as CheckEdit).Checked = false;
            }
        }
        /// <summary>
        /// Sets item index of the checked list to match the bit: 1 checks it, anything else clears
        /// it.
        /// </summary>
        private void CheckListBoxSetValue(Control control, uint result, int index)
        {
            if (result == 1)
            {
                (control as CheckedListBoxControl).SetItemChecked(index, true);
            }
            else
            {
                (control as CheckedListBoxControl).SetItemChecked(index, false);
            }
        }

        private void btn_Ok_Click(object sender, EventArgs e)
        {
            SaveToData();
        }

        private void btn_Cancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Duplicate check, then packing the values, then the write for add mode. Any exception
        /// shows its message and sets CanClose to false.
        /// </summary>
        private void SaveToData()
        {
            try
            {
                // Only new keys are checked, because edit mode locks tb_Index to the existing
                // name.
                if (IsAdd && CheckKeyNameDuplicate())
                {
                    XtraMessageBox.Show(MultiLanguage.GetString("EDSBuilder", "VALUE_ERROR"), MultiLanguage.GetString("Common", "ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    CanClose = false;
                    return;
                }
                // tb_Index uses a numeric mask. An empty or non-numeric text makes this throw, and
                // the catch below reports it.
                KeyIndex = Convert.ToInt32(tb_Index.Text);

                CanClose = true;

                // Each ValueInfo is updated in place: the two bit-packed words are built from the
                // option controls, and any other value is copied from the TextEdit whose Tag
                // matches its name.
                foreach (ValueInfo value in ValueList)
                {
                    // Trigger and Transport
                    if (value.Name == "Trigger and transport")
                    {
                        Control control = ControlList.Find(x => x.Tag.ToString() == "Transport Class");
                        uint transportClass = 0;
                        foreach (CheckedListBoxItem item in (control as CheckedListBoxControl).Items)
                        {
                            if (item.CheckState == CheckState.Checked)
                            {
                                // Item values are the bit weights, so adding the checked items
                                // sets their bits. For example Class 1 (2) plus cyclic (65536)
                                // plus Listen-Only (2^24) with Client gives 0x01010002.
                                transportClass += Convert.ToUInt32(item.Value.ToString(), 10);
                            }
                        }

                        control = ControlList.Find(x => x.Tag.ToString() == "Trigger Mode");
                        foreach (CheckedListBoxItem item in (control as CheckedListBoxControl).Items)
                        {
                            if (item.CheckState == CheckState.Checked)
                            {
                                transportClass += Convert.ToUInt32(item.Value.ToString(), 10);
                            }
                        }

                        // Combo index k sets bit k + 23, so indexes 1-4 give bits 24-27, matching
                        // the decode in LoadFromData.
                        if (cbBox_AppType.SelectedIndex != 0)
                        {
                            transportClass += (uint)Math.Pow(2, cbBox_AppType.SelectedIndex + 23);
                        }

                        if (radioBtn_Server.Checked)
                        {
                            transportClass += (uint)Math.Pow(2, 31);
                        }

                        // Always written as "0x" followed by eight uppercase hex digits, the form
                        // LoadFromData parses back.
                        value.Value = "0x" + transportClass.ToString("X8");
                        continue;
                    }

                    // Connection Parameter
                    if (value.Name == "Connection parameters")
                    {
                        // Example: ck_Param_0, O->T bytes index 2 (bit 5), POINT2POINT (bit 18),
                        // HIGH (bit 25) and O->T real-time index 3 (bit 10) give 0x02040421.
                        UInt32 param = 0;
                        for (int i = 0; i < 4; i++)
                        {
                            Control control = ControlList.Find(x => x.Tag.ToString() == "ck_Param_" + i);
                            if ((control as CheckEdit).Checked)
                            {
                                param += (uint)Math.Pow(2, i);
                            }
                        }

                        // Bytes-per-slot index 1 sets the low bit of the pair, index 2 the high
                        // bit and index 3 both; index 0 sets neither.
                        if (cbBox_O2TNumByte.SelectedIndex == 1) param += (uint)Math.Pow(2, 4);
                        else if (cbBox_O2TNumByte.SelectedIndex == 2) param += (uint)Math.Pow(2, 5);
                        else if (cbBox_O2TNumByte.SelectedIndex == 3)
                        {
                            param += (uint)Math.Pow(2, 4);
                            param += (uint)Math.Pow(2, 5);
                        }

                        if (cbBox_T2ONumByte.SelectedIndex == 1) param += (uint)Math.Pow(2, 6);
                        else if (cbBox_T2ONumByte.SelectedIndex == 2) param += (uint)Math.Pow(2, 7);
                        else if (cbBox_T2ONumByte.SelectedIndex == 3)
                        {
                            param += (uint)Math.Pow(2, 6);
                            param += (uint)Math.Pow(2, 7);
                        }

                        Control control1 = ControlList.Find(x => x.Tag.ToString() == "O2TConnType");
                        foreach (CheckedListBoxItem item in (control1 as CheckedListBoxControl).Items)
                        {
                            if (item.CheckState == CheckState.Checked)
                            {
                                // The designer item values are already shifted into bits 16-18,
                                // 20-22, 24-27 and 28-31, so they are added as they are.
                                param += Convert.ToUInt32(item.Value.ToString(), 10);
                            }
                        }

                        control1 = ControlList.Find(x => x.Tag.ToString() == "O2TPriority");
                        foreach (CheckedListBoxItem item in (control1 as CheckedListBoxControl).Items)
                        {
                            if (item.CheckState == CheckState.Checked)
                            {
                                param += Convert.ToUInt32(item.Value.ToString(), 10);
                            }
                        }

                        control1 = ControlList.Find(x => x.Tag.ToString() == "T2OConnType");
                        foreach (CheckedListBoxItem item in (control1 as CheckedListBoxControl).Items)
                        {
                            if (item.CheckState == CheckState.Checked)
                            {
                                param += Convert.ToUInt32(item.Value.ToString(), 10);
                            }
                        }

                        control1 = ControlList.Find(x => x.Tag.ToString() == "T2OPriority");
                        foreach (CheckedListBoxItem item in (control1 as CheckedListBoxControl).Items)
                        {
                            if (item.CheckState == CheckState.Checked)
                            {
                                param += Convert.ToUInt32(item.Value.ToString(), 10);
                            }
                        }

                        // Encodes the combo index as field values 0, 1, 3, 4 and 5 in bits 8-10;
                        // the T->O block below does the same in bits 12-14.
                        if (cb_O2TRealTime.SelectedIndex == 1) param += (uint)Math.Pow(2, 8);
                        else if (cb_O2TRealTime.SelectedIndex == 2)
                        {
                            param += (uint)Math.Pow(2, 8);
                            param += (uint)Math.Pow(2, 9);
                        }
                        else if (cb_O2TRealTime.SelectedIndex == 3) param += (uint)Math.Pow(2, 10);
                        else if (cb_O2TRealTime.SelectedIndex == 4)
                        {
                            param += (uint)Math.Pow(2, 8);
                            param += (uint)Math.Pow(2, 10);
                        }

                        if (cb_T2ORealTime.SelectedIndex == 1) param += (uint)Math.Pow(2, 12);
                        else if (cb_T2ORealTime.SelectedIndex == 2)
                        {
                            param += (uint)Math.Pow(2, 12);
                            param += (uint)Math.Pow(2, 13);
                        }
                        else if (cb_T2ORealTime.SelectedIndex == 3) param += (uint)Math.Pow(2, 14);
                        else if (cb_T2ORealTime.SelectedIndex == 4)
                        {
                            param += (uint)Math.Pow(2, 12);
                            param += (uint)Math.Pow(2, 14);
                        }


                        value.Value = "0x" + param.ToString("X8");
                        continue;
                    }

                    Control con = ControlList.Find(x => x.Tag.ToString() == value.Name);
                    if (con != null)
                    {
                        string val = (con as TextEdit).Text;
                        // String-typed values with no quote character are wrapped in quotes, so
                        // abc becomes "abc". Text that already contains any quote is stored as
                        // typed.
                        if (!val.Contains("\"") && value.Type == ValueInfo.ValueType.String)
                            val = "\"" + val + "\"";
                        value.Value = val;
                    }
                }

                // Add data to Eds
                if (IsAdd)
                {
                    // Only add mode writes here, using the index typed at save time.
                    EdsOperator eds = new EdsOperator();
                    KeyInfo key = new KeyInfo("Connection" + KeyIndex.ToString());
                    key.ValueList = ValueList;
                    eds.AddOrReplaceKey("Connection Manager", key);
                }

            }
            catch (Exception ex)
            {
                CanClose = false;
                XtraMessageBox.Show(ex.Message, MultiLanguage.GetString("Common", "ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Returns true when the section already has a key named "Connection" plus the text in
        /// tb_Index, for example "Connection3".
        /// </summary>
        private bool CheckKeyNameDuplicate()
        {
            EdsOperator eds = new EdsOperator();
            List<KeyInfo> list = eds.FindSection("Connection Manager").KeyList;
            if (list.Exists(x => x.Name == ("Connection" + tb_Index.Text)))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Attached to FormClosing by the designer, and it takes no action.
        /// </summary>
        private void ConnSettingForm_FormClosing(object sender, FormClosingEventArgs e)
        {
        }

        /// <summary>
        /// Opens ConnSetPathForm with the "Path" ValueInfo and the current text. On OK the text box
        /// takes info.Value, so the path form's edits come back through that shared object.
        /// </summary>
        private void btn_Path_Click(object sender, EventArgs e)
        {
            ValueInfo info = ValueList.Find(x=>x.Name == "Path");
            // Strips quote characters from both ends so the path form receives the bare path.
            string val = tb_Path.Text.Trim(new char[]{'"'});   // value
            ConnSetPathForm form = new ConnSetPathForm(info, val);
            // The check runs after the path form is created but before it is shown.
            if (!CheckPathFormat())
            {
                XtraMessageBox.Show("Path format error.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            DialogResult result = form.ShowDialog();
            if (result == DialogResult.OK)
            {
                tb_Path.Text = info.Value;
            }
        }

        /// <summary>
        /// Always returns true, so btn_Path_Click never shows its format error.
        /// </summary>
        private bool CheckPathFormat()
        {
            return true;
        }
    }
}
