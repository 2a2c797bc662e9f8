/*
 * A modal dialog that edits one "Param<n>" key in the "Params" section through EdsOperator. The
 * constructor collects every control that has a Tag into ControlList, and each Tag is matched
 * against a ValueInfo.Name to pair an editor with a stored value. Attach builds a zero-filled key
 * when adding, then LoadFromData copies values into the controls. The OK click runs SaveToData,
 * which writes the controls back and sets CanClose. FormClosing reads CanClose so that a failed
 * save keeps the dialog open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using Infralution.Localization;
using Resource.Resx;

namespace EDS_Builder
{
    using EDS_Builder.Format;

    /// <summary>
    ///     参数信息设置窗
    /// </summary>
    public partial class ParaSettingForm : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        ///     带有Tag属性的窗口控件列表
        /// </summary>
        private readonly List<Control> ControlList = new List<Control>();

        /// <summary>
        ///     是否为添加
        /// </summary>
        private readonly bool IsAdd;

        /// <summary>
        /// Only built in add mode, by InitNewKeyStructure. In edit mode it stays unset, and values
        /// come straight from EdsOperator.
        /// </summary>
        private KeyInfo KeyInfo;
        /// <summary>
        /// The number n in the key name "Param&lt;n&gt;". In add mode SaveToData overwrites it from
        /// textEdit_Index before writing.
        /// </summary>
        private int KeyIndex;

        #region 变量

        /// <summary>
        ///     关闭标志
        /// </summary>
        private bool CanClose = true;

        /// <summary>
        ///     构造函数
        /// </summary>
        public ParaSettingForm(bool isAdd, int keyIndex)
        {
            this.InitializeComponent();
            this.IsAdd = isAdd;
            this.KeyIndex = keyIndex;

            // The walk starts at the top-level controls and recurses, because the tagged editors
            // sit inside group controls.
            foreach (Control control in Controls)
                this.AddControlsToControlList(control);

            this.ControlList.RemoveAll(x => x.Tag == null);
            // This must run after ControlList is filled and IsAdd is set, because LoadFromData
            // iterates ControlList and branches on IsAdd.
            this.Attach();
        }

        private void AddControlsToControlList(Control control)
        {
            // The traversal is depth-first, so a tagged parent is added before its tagged
            // children.
            if (null != control.Tag) this.ControlList.Add(control);
            if (control.HasChildren)
                foreach (Control ctrl in control.Controls)
                    this.AddControlsToControlList(ctrl);
        }

        /// <summary>
        ///     绑定数据
        /// </summary>
        private void Attach()
        {
            if (this.IsAdd)
            {
                this.Text = MultiLanguage.GetString("EDSBuilder", "ADD_PARAM");
                // KeyInfo has to exist before LoadFromData runs, because the add branch there
                // reads KeyInfo.ValueList.
                this.InitNewKeyStructure();
            }
            else
            {
                this.Text = MultiLanguage.GetString("EDSBuilder", "EDIT_PARAM");
            }

            this.LoadFromData();
        }

        /// <summary>
        ///     初始化一个新的KeyInfo结构并存储到KeyInfo
        /// </summary>
        private void InitNewKeyStructure()
        {
            List<ValueInfo> valueList;
            var eds = new EdsOperator();

            // The format definition for this key decides how many values the new key gets.
            var keyFormat = eds.FindFormatKeyInfo("Params", "Param" + this.KeyIndex);
            var numOfValuesInFormat = keyFormat.ValueList.Count;
            var paraValueArray = new string[numOfValuesInFormat];

            for (var i = 0; i < numOfValuesInFormat; i++)
            {
                // Every value starts as "0". For example, a format with three values gives
                // {"0","0","0"}.
                paraValueArray[i] = "0";
            }

            // The zeros are combined with the format's value definitions, giving ValueInfo entries
            // that LoadFromData can match by Name.
            valueList = eds.CombineValueListWithFormat(paraValueArray.ToList(), "Params", "Param" + this.KeyIndex);

            this.KeyInfo = new KeyInfo("Param" + this.KeyIndex) {ValueList = valueList};
        }

        #endregion

        #region 点击按钮

        /// <summary>
        ///     点击"确定"按钮
        /// </summary>
        private void btn_Ok_Click(object sender, EventArgs e)
        {
            this.SaveToData();
        }

        #endregion

        #region 下拉列表选项改变

        /// <summary>
        ///     下拉列表选项改变
        /// </summary>
        private void comboBox_DataType_SelectedValueChanged(object sender, EventArgs e)
        {
            // The selected type name is looked up for its size, which replaces the data size text.
            // The size field stays editable afterwards.
            var str = this.comboBox_DataType.SelectedItem.ToString();
            var size = DataHandling.FindDataTypeSize(str);
            this.textEdit_DataSize.Text = size.ToString();
        }

        #endregion

        #region 加载数据

        /// <summary>
        ///     根据指定的控件获取对应的值
        /// </summary>
        private string GetControlValue(Control control)
        {
            // ComboBoxEdit is tested before TextEdit because it derives from TextEdit. In the
            // reverse order the combo would yield its text instead of its index.
            if (control is ComboBoxEdit)
            {
                return (control as ComboBoxEdit).SelectedIndex.ToString();
            }

            if (control is TextEdit)
            {
                return (control as TextEdit).Text;
            }

            if (control is CheckedListBoxControl)
            {
                // This result is used only for the non-blank check in SaveToData. The bits
                // themselves are read from the items there.
                return (control as CheckedListBoxControl).Text;
            }

            return null;
        }

        /// <summary>
        ///     加载数据
        /// </summary>
        private void LoadFromData()
        {
            try
            {
                List<ValueInfo> valueList = null;
                var eds = new EdsOperator();

                //区分是添加还是编辑的加载
                if (this.IsAdd)
                {
                    valueList = this.KeyInfo.ValueList;
                    // The index is editable only when adding. When editing, the key name stays
                    // fixed, so the save targets the same key.
                    this.textEdit_Index.Enabled = true;
                }
                else
                {
                    valueList = eds.FindValueList("Params", "Param" + this.KeyIndex);
                    this.textEdit_Index.Enabled = false;
                }

                this.textEdit_Index.Text = this.KeyIndex.ToString();

                foreach (var control in this.ControlList)
                {
                    // Controls whose Tag matches no value name keep their designer contents.
                    if (valueList.Exists(x => x.Name == control.Tag.ToString()))
                    {
                        var info = valueList.Find(x => x.Name == control.Tag.ToString());

                        //如果是下拉列表
                        if (control is ComboBoxEdit)
                        {
                            // The stored hex type code is mapped to a list position by subtracting
                            // 193. For example, "0xC3" is 195, which gives index 2.
                            var idx = Convert.ToInt32(info.Value, 16);
                            (control as ComboBoxEdit).SelectedIndex = idx - 193;
                        }

                        //如果是文本框
                        else if (control is TextEdit)
                        {
                            (control as TextEdit).Text = info.Value;
                        }

                        //如果是多选框
                        else if (control is CheckedListBoxControl)
                        {
                            var valueOfHex = Convert.ToInt32(info.Value, 16);

                            // On zero the loop is skipped, and the items keep their designer check
                            // states.
                            if (valueOfHex != 0)
                            {
                                for (var i = 0; i < (control as CheckedListBoxControl).ItemCount; i++)
                                {
                                    // Bit i of the value drives item i. For example, 0x0005 checks
                                    // items 0 and 2 and unchecks the rest.
                                    var checkFlag = valueOfHex >> i;
                                    checkFlag = checkFlag & 0x01;
                                    if (1 == checkFlag)
                                    {
                                        (control as CheckedListBoxControl).SetItemChecked(i, true);
                                    }
                                    else
                                    {
                                        (control as CheckedListBoxControl).SetItemChecked(i, false);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region 保存数据

        /// <summary>
        ///     保存数据
        /// </summary>
        private void SaveToData()
        {
            try
            {
                // Duplicates are checked only when adding, because editing replaces its own
                // existing key.
                if (this.IsAdd && this.CheckKeyNameDuplicate())
                {
                    XtraMessageBox.Show(
                        MultiLanguage.GetString("EDSBuilder", "VALUE_ERROR"), MultiLanguage.GetString("Common", "ERROR"),
                        MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    // With CanClose false, FormClosing cancels the close even though the OK button
                    // set DialogResult.OK.
                    this.CanClose = false;
                    return;
                }
                else
                {
                    // This throws on non-numeric text. The catch below then ends the save
                    // without writing anything and sets CanClose to false.
                    this.KeyIndex = Convert.ToInt32(this.textEdit_Index.Text);
                    this.CanClose = true;
                }

                var eds = new EdsOperator();

                //区分是添加还是编辑的保存
                if (this.IsAdd)
                {
                    var section = eds.FindSection("Params");
                    // The template key is renamed to the index the user typed, then added to or
                    // replaced in the section.
                    this.KeyInfo.Name = "Param" + this.KeyIndex;
                    eds.AddOrReplaceKey(section.Name, this.KeyInfo);
                }

                //对应数值名称相加的列表
                var valueList = eds.FindValueList("Params", "Param" + this.KeyIndex);

                //保存数据
                foreach (var control in this.ControlList)
                {
                    var valueString = this.GetControlValue(control);

                    // Blank controls are skipped, so their stored values stay as they were.
                    if (!string.IsNullOrWhiteSpace(valueString))
                    {
                        var info = valueList.Find(x => x.Name == control.Tag.ToString());

                        // Tags that have no matching value name are ignored.
                        if (info != null)
                        {
                            //如果是下拉列表
                            if (control is ComboBoxEdit)
                            {
                                var idx = Convert.ToInt32(valueString);
                                // This reverses the load mapping. Index 2 becomes 195, stored as
                                // "0xC3".
                                info.Value = "0x" + (idx + 193).ToString("X2");
                            }

                            //如果是文本框
                            else if (control is TextEdit)
                            {
                                // String-typed values are wrapped in double quotes unless the text
                                // already contains one. For example, abc is stored as "abc".
                                if (!valueString.Contains("\"") && info.Type == ValueInfo.ValueType.String)
                                {
                                    valueString = "\"" + valueString + "\"";
                                }

                                info.Value = valueString;
                            }

                            //如果是多选框
                            else if (control is CheckedListBoxControl)
                            {
                                var bits = 0;
                                foreach (CheckedListBoxItem item in
                                    (control as CheckedListBoxControl).Items)
                                {
                                    if (item.CheckState == CheckState.Checked)
                                    {
                                        // Checked item values are parsed as decimal and summed.
                                        // For example, checked values 1 and 4 give 5, stored as
                                        // "0x0005".
                                        bits += Convert.ToInt32(item.Value.ToString(), 10);
                                    }
                                }
                                info.Value = "0x" + bits.ToString("X4");
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any exception from conversion or lookup ends here. Values assigned before the
                // failure are not rolled back.
                XtraMessageBox.Show(
                    MultiLanguage.GetString("EDSBuilder", "VALUE_ERROR"), MultiLanguage.GetString("Common", "ERROR"),
                    MessageBoxButtons.OK, MessageBoxIcon.Hand);
                this.CanClose = false;
            }
        }

        #endregion

        #region 窗口关闭前事件

        /// <summary>
        ///     窗口关闭前触发的事件
        /// </summary>
        private void ParaSettingForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Cancel, or any close whose result is not OK, is always allowed. Only a failed OK
            // save blocks closing.
            if (this.CanClose || this.DialogResult != DialogResult.OK)
            {
                e.Cancel = false;
            }
            else
            {
                e.Cancel = true;
            }
        }

        #endregion

        /// <summary>
        /// 检查所输入的索引是否冲突
        /// </summary>
        private bool CheckKeyNameDuplicate()
        {
            var eds = new EdsOperator();
            var keyList = eds.FindSection("Params").KeyList;
            // The name is built from the raw index text, so "7" is checked against the key
            // "Param7".
            if (keyList.Exists(x => x.Name == ("Param" + this.textEdit_Index.Text)))
                return true;
            else
                return false;
        }
    }
}
