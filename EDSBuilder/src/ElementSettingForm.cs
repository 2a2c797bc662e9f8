/*
 * Adds or edits one key of a section in the EDS data, showing that key's values as rows of a tree
 * list with name, value and comment cells. The constructor stores the section, key name and mode,
 * then fills the key combo box and loads rows for the starting entry. Changing the combo selection
 * rebuilds the rows, first offering to write pending edits back through SaveToStructure under the
 * previously shown entry. The OK button writes rows with SaveToStructure, and closing with an OK
 * result is cancelled when CheckValueFormat rejects the input. The handlers share the Edit flag,
 * which marks unsaved row changes, and OldItem, the entry whose rows are on screen.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.LookAndFeel;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using Resource.Resx;
using EDS_Builder.Format;

namespace EDS_Builder
{
    public partial class ElementSettingForm : DevExpress.XtraEditors.XtraForm
    {
        #region Members

        /// <summary>
        /// Combo entry whose rows are currently shown; it is the key saved when the user agrees to
        /// save before switching, and the entry restored when the user cancels the switch.
        /// </summary>
        private string OldItem = null;
        /// <summary>
        /// Appended last to the combo in add mode; selecting it makes the tree show only the Value
        /// column and makes textBox_Index hold the key's name instead of an index.
        /// </summary>
        private string UserDefineKey = "User Define";
        /// <summary>
        /// Set when a cell changes or a row is deleted; the selection handler clears it before
        /// asking whether to save.
        /// </summary>
        bool Edit = false;
        /// <summary>
        /// Guards the selection handler while it puts back OldItem after Cancel, so setting
        /// SelectedItem does not prompt again or rebuild the rows.
        /// </summary>
        private bool RestoringItem = false;

        /// <summary>
        /// Set once by the constructor; every lookup in this form is scoped to this section.
        /// </summary>
        private readonly string SectionName = null;
        private readonly bool IsAdd = false;
        private readonly string KeyName = null;

        /// <summary>
        /// Cell positions read with GetDisplayText; they match the order of the cell arrays passed
        /// to AppendNode (name, value, comment).
        /// </summary>
        private enum ColumeIndex : int
        {
            Name = 0,
            Value = 1,
            Comment = 2,
        }

        #endregion Members


        #region Constructors

        public ElementSettingForm(bool isAdd, string section, string keyName)
        {
            // Attach runs after InitializeComponent because it sets properties of the designer
            // controls.
            InitializeComponent();
            SectionName = section;
            KeyName = keyName;
            IsAdd = isAdd;
            Attach();
        }

        #endregion Constructors


        #region Methods

        /// <summary>
        /// 依新增或編輯模式初始化畫面
        /// </summary>
        private void Attach()
        {
            // Only edit mode turns on the delete button here; afterwards
            // treeList_FocusedNodeChanged sets it whenever a row gains focus.
            if (IsAdd)
            {
                this.Text = MultiLanguage.GetString("EDSBuilder", "ADD_ELEM");
            }
            else
            {
                this.Text = MultiLanguage.GetString("EDSBuilder", "EDIT_ELEM");
                this.btn_DeleKey.Enabled = true;
            }

            // The section is fixed for the dialog's lifetime, and the index controls stay hidden
            // until the selection handler decides whether the chosen key needs them.
            textBox_Section.Text = SectionName;
            textBox_Section.Enabled = false;
            label_Index.Visible = false;
            this.textBox_Index.Visible = false;

            AddItemToComboxKeyName();
            // Called directly so the rows for the first combo entry are loaded before the form is
            // shown.
            comboBoxEdit_KeyName_SelectedIndexChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// 新增Key Name到ComboBox裡
        /// </summary>
        private void AddItemToComboxKeyName()
        {
            // In add mode the combo lists keys the format still allows adding, ending with the
            // user-defined entry; in edit mode it lists the keys already in the section with
            // KeyName selected. An exception leaves whatever items were added before it and
            // OldItem unset.
            try
            {
                EdsOperator edsData = new EdsOperator();
                SectionInfo secInfo = edsData.FindSection(SectionName);

                if (IsAdd)
                {
                    SectionFormatInfo secFormatInfo = edsData.FindFormatSectionInfo(SectionName);
                    // A section without a format offers only the user-defined key.
                    foreach (KeyFormatInfo element in secFormatInfo == null ? new List<KeyFormatInfo>() : secFormatInfo.KeyList)
                    {
                        // A fixed key with one value is offered under that value's name, and only
                        // when the section has no value list under that name yet, so an already
                        // present single-value key cannot be added twice.
                        if (element.Key.Contains("{N}") == false && element.ValueList.Count == 1)
                        {//只有一個Value的Key，edsData中沒有資料時才新增到ComboBox
                            List<ValueInfo> edsValueList = edsData.FindValueList(SectionName, element.ValueList[0].Name);
                            if (edsValueList == null)
                            {//edsData沒有可新增的資料
                                this.comboBoxEdit_KeyName.Properties.Items.Add(element.ValueList[0].Name);
                            }
                        }
                        else
                        {
                            // The Connection{N} indexed key is never offered in this dialog.
                            if (element.Key == "Connection{N}")
                            {
                                continue;
                            }
                            // Indexed keys and keys with several values are offered under their
                            // format key name, {N} included; the index is chosen later in
                            // textBox_Index.
                            this.comboBoxEdit_KeyName.Properties.Items.Add(element.Key);
                        }
                    }
                    this.comboBoxEdit_KeyName.Properties.Items.Add(UserDefineKey);
                    // Selects the first format entry, or the user-defined entry when the section
                    // has no format or nothing is left to add.
                    this.comboBoxEdit_KeyName.SelectedIndex = 0;
                }
                else
                {
                    // The edit target is chosen by its text, then all section keys are added so
                    // the user can move to another key.
                    comboBoxEdit_KeyName.EditValue = KeyName;
                    foreach (KeyInfo key in secInfo.KeyList)
                    {
                        comboBoxEdit_KeyName.Properties.Items.Add(key.Name);
                    }
                }
                // Seeds OldItem so the first prompt to save knows which entry is being left.
                OldItem = this.comboBoxEdit_KeyName.SelectedItem.ToString();
            }
            catch (System.Exception ex)
            {
            }

        }

        /// <summary>
        /// 1.根據此Key有無設定對應資料決定要用FormatInfo的格式來新增到KeyInfo下
        /// 2.若為User Key沒有設定對應格式則直接將資料新增到KeyInfo下
        /// </summary>
        /// <param name="comboBoxKey">Configuration.ini中Key，及comboBoxEdit中選擇的Key</param>
        /// <returns>是否存入成功</returns>
        private bool SaveToStructure(string comboBoxKey)
        {
            // Returns false when the input fails CheckValueFormat, the new indexed name is taken,
            // the user-defined name is empty, or an exception occurs. On success the rows have
            // been written into the KeyInfo and ValueInfo objects returned by EdsOperator lookups.
            try
            {
                if (CheckValueFormat(comboBoxKey) == false)
                {
                    XtraMessageBox.Show(MultiLanguage.GetString("EDSBuilder", "VALUE_ERROR"), MultiLanguage.GetString("Common", "ERROR"),
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }

                EdsOperator edsData = new EdsOperator();
                SectionInfo secInfo = edsData.FindSection(SectionName);

                if (IsAdd)
                {
                    // For an indexed key the concrete name is the pattern without {N} plus the
                    // typed index, e.g. "Key{N}" with index "3" gives "Key3".
                    string shortKeyName = comboBoxKey.Replace("{N}", "");
                    string newKeyName = shortKeyName + this.textBox_Index.Text;
                    if (secInfo.KeyList.Exists(x => x.Name == newKeyName))
                    {
                        XtraMessageBox.Show(MultiLanguage.GetString("EDSBuilder", "DUPLICATE_INDEX"), MultiLanguage.GetString("Common", "WARNING"),
                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        // A taken index is replaced by the value CreateNewKeyName proposes and
                        // nothing is written; the user has to confirm again.
                        this.textBox_Index.Text = DataHandling.CreateNewKeyName(secInfo.KeyList, shortKeyName).ToString();
                        return false;
                    }
                }
                else
                {
                    // Removing every row in edit mode deletes the whole key from the section and
                    // drops its combo entry.
                    if (treeList.Nodes.Count == 0)
                    {//若最後沒有任何資料則刪除Key
                        secInfo.KeyList.RemoveAll(x => x.Name == OldItem);
                        comboBoxEdit_KeyName.Properties.Items.Remove(OldItem);
                        return true;
                    }
                    else if (IsUserDefineKey())
                    {//要重新設定User Define Key的內容
                        // For a user-defined key textBox_Index holds the key name. A name with no
                        // value list yet renames the edited key to it; the list under that name is
                        // then emptied so the row loop below refills it in row order.
                        string editKey = textBox_Index.Text;
                        if (string.IsNullOrWhiteSpace(editKey) == false)
                        {
                            if (edsData.FindValueList(SectionName, editKey) == null)
                            {//A new name typed in the key box renames the edited key
                                edsData.FindKey(SectionName, comboBoxKey).Name = editKey;
                            }
                            List<ValueInfo> oldValueList = edsData.FindValueList(SectionName, editKey);
                            oldValueList.Clear();
                        }
                    }
                }

                // Each row is written in order; add or edit mode and the kind of key pick the
                // branch.
                for (int i = 0; i < treeList.Nodes.Count; i++)
                {
                    string key = comboBoxKey;
                    string treeList_Key = treeList.Nodes[i].GetDisplayText((int)ColumeIndex.Name);
                    string treeList_Value = treeList.Nodes[i].GetDisplayText((int)ColumeIndex.Value);
                    string treeList_Comment = treeList.Nodes[i].GetDisplayText((int)ColumeIndex.Comment);


                    if (IsAdd)
                    {
                        // An indexed key is reused when the concrete name already exists,
                        // otherwise it is created and added, and every row becomes a new value on
                        // it with name, value and comment.
                        if (key.Contains("{N}"))
                        {//要新增的Key
                            key = key.Replace("{N}", this.textBox_Index.Text);

                            KeyInfo keyInfo = null;
                            if (secInfo.KeyList.Exists(x => x.Name == key))
                            {
                                keyInfo = secInfo.KeyList.Find(x => x.Name == key);
                            }
                            else
                            {
                                keyInfo = new KeyInfo(key);
                                keyInfo.Name = key;
                                edsData.AddOrReplaceKey(secInfo.Name, keyInfo);
                            }
                            treeList_Value = DataHandling.CheckStringTypeHasQuotationMark(SectionName, key, treeList_Key, treeList_Value);
                            ValueInfo valueInfo = new ValueInfo(treeList_Value, true);
                            valueInfo.Name = treeList_Key;
                            valueInfo.Value = treeList_Value;
                            valueInfo.Comment = treeList_Comment;
                            keyInfo.ValueList.Add(valueInfo);
                        }
                        else
                        {
                            // A single-value format key is listed under its value's name, so a row
                            // whose name matches an existing key updates that key's value of the
                            // same name in place.
                            if (secInfo.KeyList.Exists(x => x.Name == treeList_Key))
                            {//如果這Key是全部都存在的，則不需做新增只需取得修改的值來做更改
                                treeList_Value = DataHandling.CheckStringTypeHasQuotationMark(SectionName, treeList_Key, treeList_Key, treeList_Value);
                                KeyInfo editKey = secInfo.KeyList.Find(x => x.Name == treeList_Key);
                                ValueInfo editValue = editKey.ValueList.Find(x => x.Name == treeList_Key);
                                editValue.Value = treeList_Value;
                            }
                            else
                            {
                                if (IsUserDefineKey())
                                {
                                    // A user-defined key is named by textBox_Index; it is created
                                    // if missing and each row is appended as a value holding only
                                    // the value text.
                                    string userDefineKey = this.textBox_Index.Text;
                                    KeyInfo keyInfo = null;
                                    if (secInfo.KeyList.Exists(x => x.Name == userDefineKey))
                                    {
                                        keyInfo = secInfo.KeyList.Find(x => x.Name == userDefineKey);
                                    }
                                    else
                                    {
                                        keyInfo = new KeyInfo(userDefineKey);
                                        keyInfo.Name = userDefineKey;
                                        edsData.AddOrReplaceKey(secInfo.Name, keyInfo);
                                    }
                                    ValueInfo valueInfo = new ValueInfo(treeList_Value, !IsUserDefineKey());
                                    valueInfo.Value = treeList_Value;
                                    keyInfo.ValueList.Add(valueInfo);
                                }
                                else
                                {//如果這個Key(ComboBox中選的)沒有格式則直接新增到這個Key之下，不參照格式
                                    // A format key not yet in the section is created under the
                                    // row's name with that row as its only value, then added to
                                    // the section.
                                    KeyInfo keyInfo = new KeyInfo(treeList_Key);
                                    keyInfo.Name = treeList_Key;
                                    treeList_Value = DataHandling.CheckStringTypeHasQuotationMark(SectionName, treeList_Key, treeList_Key, treeList_Value);
                                    ValueInfo valueInfo = new ValueInfo(treeList_Value, !IsUserDefineKey());
                                    valueInfo.Name = treeList_Key;
                                    valueInfo.Value = treeList_Value;
                                    valueInfo.Comment = treeList_Comment;
                                    keyInfo.ValueList.Add(valueInfo);
                                    edsData.AddOrReplaceKey(secInfo.Name, keyInfo);
                                }
                            }
                        }
                    }
                    else
                    {
                        List<ValueInfo> valueList = null;
                        ValueInfo valueInfo = null;
                        // In edit mode the user-defined rows are appended to the list emptied
                        // before the loop, so the stored values end up matching the rows in order;
                        // an empty name aborts with false.
                        if (IsUserDefineKey())
                        {
                            string userDefineKey = this.textBox_Index.Text;
                            if (string.IsNullOrWhiteSpace(userDefineKey) == false)
                            {
                                valueList = edsData.FindValueList(SectionName, userDefineKey);
                                valueInfo = new ValueInfo(userDefineKey, !IsUserDefineKey());
                                valueInfo.Value = treeList_Value;
                                valueList.Add(valueInfo);
                                continue;
                            }
                            else
                            {
                                return false;
                            }
                        }

                        // Formatted keys reuse stored values. When there are more rows than
                        // values, one value is appended so valueList[i] exists, e.g. two stored
                        // values and a third row (i = 2) append a third.
                        valueList = edsData.FindValueList(SectionName, key);
                        if (i >= valueList.Count)
                        {
                            ValueInfo newValueInfo = new ValueInfo(treeList_Value, !IsUserDefineKey());
                            valueList.Add(newValueInfo);
                        }

                        // A row with a blank name is matched by position; a named row is matched
                        // by name and falls back to the value at the same position when no name
                        // matches.
                        if (string.IsNullOrWhiteSpace(treeList_Key))
                        {
                            valueInfo = valueList[i];
                        }
                        else
                        {
                            valueInfo = valueList.Find(x => x.Name == treeList_Key);
                        }

                        if (valueInfo == null)
                        {//找不到同名的Value時，依位置取得Value
                            valueInfo = valueList[i];
                        }

                        // The matched value takes the row's name, value and comment, so renaming a
                        // cell renames the stored value.
                        treeList_Value = DataHandling.CheckStringTypeHasQuotationMark(SectionName, key, treeList_Key, treeList_Value);
                        valueInfo.Name = treeList_Key;
                        valueInfo.Value = treeList_Value;
                        valueInfo.Comment = treeList_Comment;
                    }
                }
                return true;
            }
            catch (System.Exception ex)
            {
                // Any exception makes the save report failure; rows already written before it stay
                // written.
                return false;
            }
        }


        /// <summary>
        /// 若不能轉型成ushort或FormatInfo中的Value和List相同則會回覆傳回false
        /// </summary>
        /// <param name="comboBoxKey"></param>
        /// <returns></returns>
        private bool CheckValueFormat(string comboBoxKey)
        {
            // A user-defined key cannot be saved without a name in textBox_Index.
            if (IsUserDefineKey())
            {
                if (string.IsNullOrEmpty(this.textBox_Index.Text))
                {
                    return false;
                }
            }

            // Each row's value text that HasFormat recognises for this section must pass
            // CheckIsValueAvailableFromt; one failing row rejects the whole save.
            for (int i = 0; i < treeList.Nodes.Count; i++)
            {
                string treeList_value = treeList.Nodes[i].GetDisplayText((int)ColumeIndex.Value);
                EdsOperator edsData = new EdsOperator();
                if (edsData.HasFormat(SectionName, treeList_value))
                {//確定是定義好的格式而非自定義的格式
                    if (DataHandling.CheckIsValueAvailableFromt(treeList_value) == false)
                    {//無法轉成對應的資料型態(如:ushort)
                        return false;
                    }
                }
            }

            // In add mode an indexed key needs a digits-only index: "12" passes and "1.5" fails.
            // The pattern also matches an empty string, so an empty index passes this check.
            if (IsAdd)
            {
                if (comboBoxKey.Contains("{N}"))
                {
                    Match m = Regex.Match(this.textBox_Index.Text, "^[0-9]*$", RegexOptions.IgnoreCase);
                    if (m.Success == false)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        #endregion Methods


        #region Event Handling

        /// <summary>
        /// 存檔按鈕按下事件
        /// </summary> 
        private void btn_Ok_Click(object sender, EventArgs e)
        {
            // Writes the rows of the selected entry; when the dialog result is OK, FormClosing
            // then checks the input again.
            string comboBoxKey = comboBoxEdit_KeyName.SelectedItem.ToString();
            this.SaveToStructure(comboBoxKey);
        }

        private void ElementSettingForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Keeps the dialog open when an OK close carries input that CheckValueFormat rejects.
            if (DialogResult == DialogResult.OK)
            {
                string comboBoxKey = comboBoxEdit_KeyName.SelectedItem.ToString();
                bool isSucceed = CheckValueFormat(comboBoxKey);
                if (isSucceed == false)
                {
                    e.Cancel = true;
                }
            }
        }
        /// <summary>
        /// 刪除Key按鈕事件
        /// </summary>
        private void btn_DeleKey_Click(object sender, EventArgs e)
        {
            // Nothing happens without a focused row; a deletion marks Edit so switching keys asks
            // to save.
            if ( this.treeList.FocusedNode == null)
            {
                return;
            }

            Edit = true;
            treeList.DeleteNode(treeList.FocusedNode);
        }

        /// <summary>
        /// 新增Key按鈕事件
        /// </summary>
        private void btn_AddKey_Click(object sender, EventArgs e)
        {
            // The new empty row gets focus on its Value cell so typing starts there; Edit is set
            // only once a cell value changes.
            TreeListNode newChild = treeList.AppendNode(new object[] {"", "",""}, null);
            treeList.FocusedNode = newChild;
            treeList.FocusedColumn = treeListColumn_Value;
        }

        /// <summary>
        /// 儲存格內容變更時標記為已編輯
        /// </summary>
        private void treeList_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
           Edit = true;
        }

        private void comboBoxEdit_KeyName_Click(object sender, EventArgs e)
        {
            // Records the selection before the user picks another entry, so OldItem names the
            // entry being left.
            OldItem = comboBoxEdit_KeyName.SelectedItem.ToString();
        }

        /// <summary>
        /// comboBox選項改變(用來顯示GridView的訊息)
        /// </summary>
        private void comboBoxEdit_KeyName_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Skips the reload triggered by putting OldItem back after Cancel.
            if (RestoringItem)
            {
                return;
            }

            // Yes writes the rows under OldItem, and a failed write selects OldItem again, which
            // re-enters this handler with Edit already cleared; No drops the edits; Cancel
            // restores OldItem under the guard and keeps Edit set.
            if (Edit)
            {
                Edit = false;
                DialogResult result = XtraMessageBox.Show(MultiLanguage.GetString("Common", "SAVE_CHANGE"), MultiLanguage.GetString("Common", "CONFIRM"),
                    MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                if (result == DialogResult.Yes)
                {
                    bool isSucceed = SaveToStructure(OldItem);
                    if (isSucceed == false)
                    {
                        comboBoxEdit_KeyName.SelectedItem = OldItem;
                    }
                }
                else if (result == DialogResult.Cancel)
                {
                    RestoringItem = true;
                    comboBoxEdit_KeyName.SelectedItem = OldItem;
                    RestoringItem = false;
                    Edit = true;
                    return;
                }
            }

            // The rebuild is wrapped in BeginUpdate and EndUpdate so the tree redraws once.
            treeList.BeginUpdate();
            treeList.Nodes.Clear();

            EdsOperator edsData = new EdsOperator();
            SectionInfo secInfo = edsData.FindSection(SectionName);

            // User-defined or unformatted keys show only a full-width Value column, and the index
            // box becomes the key-name box.
            if (IsUserDefineKey())
            {
                this.btn_AddKey.Enabled = true;
                this.label_Index.Visible = true;
                this.label_Index.Text = UserDefineKey + " Key:";
                this.textBox_Index.Visible = true;

                treeListColumn_Name.Visible = false;
                treeListColumn_Value.Width = treeList.Width;
                treeListColumn_Comment.Visible = false;
                if (IsAdd)
                {

                    treeList.AppendNode(new object[] { "", "", "" }, null);
                }
                else
                {
                    // In edit mode the selected key is looked up among the section's unformatted
                    // keys; its name fills textBox_Index and each stored value becomes a row
                    // holding only its value.
                    string editKey = "";
                    foreach (KeyInfo key in secInfo.KeyList)
                    {
                        if (edsData.HasFormat(SectionName, key.Name) == false && key.Name == comboBoxEdit_KeyName.SelectedItem.ToString())
                        {
                            editKey = key.Name;
                            break;
                        }
                    }

                    textBox_Index.Text = editKey;

                    List<ValueInfo> valueList = edsData.FindValueList(SectionName, editKey);
                    foreach (ValueInfo element in valueList)
                    {
                        treeList.AppendNode(new object[] { "", element.Value, "" }, null);
                    }
                }
            }
            else
            {
                // Formatted keys show name, value and comment in three equal columns.
                treeListColumn_Name.Visible = true;
                treeListColumn_Name.Width = treeList.Width / 3;
                treeListColumn_Value.Width = treeList.Width / 3;
                treeListColumn_Comment.Visible = true;
                treeListColumn_Comment.Width = treeList.Width / 3;

                // The index box is shown only for indexed keys.
                if (comboBoxEdit_KeyName.SelectedItem.ToString().Contains("{N}"))
                {
                    label_Index.Visible = true;
                    label_Index.Text = "Index:";
                    textBox_Index.Visible = true;
                }
                else
                {
                    label_Index.Visible = false;
                    textBox_Index.Visible = false;
                }
                string comboKey = comboBoxEdit_KeyName.SelectedItem.ToString();
                // An indexed key gets the next free index from CreateNewKeyName, and the format is
                // then looked up under the concrete name, e.g. "Key{N}" with proposed index 4
                // becomes "Key4".
                if (comboKey.Contains("{N}"))
                {
                    comboKey = comboKey.Replace("{N}", "");
                    textBox_Index.Text = DataHandling.CreateNewKeyName(secInfo.KeyList, comboKey).ToString();
                    comboKey = comboKey + this.textBox_Index.Text;
                }
                KeyFormatInfo keyFormat = edsData.FindFormatKeyInfo(SectionName, comboKey);
                // A format key with exactly one value cannot get more rows; this branch never
                // re-enables the button, only the user-defined branch does.
                if (keyFormat != null && keyFormat.ValueList.Count == 1)
                {
                    btn_AddKey.Enabled = false;
                }

                // In add mode each format value becomes a row with its name and comment filled in
                // and an empty value, tagged with the value name.
                if (IsAdd)
                {
                    foreach (ValueFormatInfo element in keyFormat.ValueList)
                    {
                        treeList.AppendNode(new object[] { element.Name, "", element.Comment }, null, element.Name);
                    }
                }
                else
                {
                    // In edit mode rows come from the stored values; when no list is found the
                    // tree stays empty.
                    List<ValueInfo> valueList = edsData.FindValueList(SectionName, comboKey);
                    if (valueList != null)
                    {
                        foreach (ValueInfo element in valueList)
                        {
                            treeList.AppendNode(new object[] { element.Name, element.Value, element.Comment }, null, element.Name);
                        }
                    }
                }
            }

            treeList.EndUpdate();
            // The entry now on screen becomes OldItem for the next switch or save.
            OldItem = comboBoxEdit_KeyName.SelectedItem.ToString();
        }

        /// <summary>
        /// 選取的是否為User Key或沒有格式的Key
        /// </summary>
        /// <returns>是否為User Key</returns>
        private bool IsUserDefineKey()
        {
            // True for the user-defined entry and for any combo text that HasFormat does not
            // recognise for this section, so unformatted keys in edit mode take the user-defined
            // paths.
            if (this.comboBoxEdit_KeyName.SelectedItem.ToString().Equals(UserDefineKey))
            {
                return true;
            }

            EdsOperator edsData = new EdsOperator();
            if (edsData.HasFormat(SectionName, comboBoxEdit_KeyName.SelectedItem.ToString()) == false)
            {
                return true;
            }

            //非User Key或沒有格式的Key
            return false;
        }

        /// <summary>
        /// 在treeList_FocusedNodeChanged中會取得當時選取的NODE Key值及當時本身狀態(SectionName)去格式裡查看是否正確，
        /// 若FormatInfo裡有此格式正確則返回false表示無法刪除
        /// </summary>
        private void treeList_FocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
        {
            // Deletion is allowed unless the focused row's name matches a value name in any format
            // key of the section; a section with no format allows deleting any row.
            if (e.Node != null)
            {
                bool canBeDel = true;
                {
                    string key = e.Node.GetDisplayText((int)ColumeIndex.Name);

                    EdsOperator edsData = new EdsOperator();
                    SectionFormatInfo sFormat = edsData.FindFormatSectionInfo(SectionName);
                    if (sFormat == null)
                    {
                        this.btn_DeleKey.Enabled = true;
                        return;
                    }

                    foreach (KeyFormatInfo s in sFormat.KeyList)
                    {
                        List<ValueFormatInfo> vList = s.ValueList;
                        if (vList.Exists(x => x.Name == key))
                        {
                            canBeDel = false;
                            break;
                        }
                        else
                        {
                            canBeDel = true;
                        }
                    }
                }
                this.btn_DeleKey.Enabled = canBeDel;

                
            }
        }

        /// <summary>
        /// 只允許輸入數字
        /// </summary>
        private void textBox_Index_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Filtering applies only when adding an indexed key: control keys, digits and '.'
            // pass, and any other character is dropped. The user-defined key name is free text,
            // and a '.' typed here is still rejected by CheckValueFormat.
            if (this.IsAdd)
            {
                if (this.comboBoxEdit_KeyName.SelectedItem.ToString().Contains("{N}"))
                {
                    if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar) && (e.KeyChar != '.') && (e.KeyChar != 8))
                    {
                        e.Handled = true;
                    }
                }
            }
        }
        #endregion Event Handling
    }
}
