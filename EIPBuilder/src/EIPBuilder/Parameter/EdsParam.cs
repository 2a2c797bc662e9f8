/*
 * Edits the device parameters described by a module's EDS file. The left tree lists "All
 * Parameters" followed by one node per parameter group, and the right grid shows number, access,
 * name, value and unit for the selected node. EdsParamHandling holds the parsed parameters, and
 * every value edit goes through SaveAndCheckParam, which validates and stores it. After a grid
 * edit, a reset or an import, the data is written to a per-module temporary file next to the real
 * one; within this class the real file is written only when the static SaveToFile copies the
 * temporary files over it. Upload and Download exchange values with the device through the first
 * port that answers a ping, and CSV import and export use the same number, name, value layout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Reflection;
using System.Drawing;
using System.ComponentModel;
using System.IO;
using EIPBuilder.NetworkNode;
using EIPBuilder.Utility;
using EdsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser;
using EIPBuilder.EIP;
using Delta.IO;
using EIPBuilder.MessageWindow;
using Resource.Resx;
using EIPBuilder.Callback;
using DevExpress.XtraEditors;

namespace EIPBuilder.Parameter
{
    public partial class EdsParam : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// Static, so all instances share it; each constructor overwrites it, and LoadForm reads it
        /// to decide whether the EDS file exists.
        /// </summary>
        static string EdsPath;
        /// <summary>
        /// Working copy of the module's parameter file: the same path as the real file, but with a
        /// '~' before the file name. Grid edits, Default and Import write here; Upload and Download
        /// do not.
        /// </summary>
        readonly string TempFilePath;
        readonly NodeInfo MyNodeInfo;
        readonly ModuleInfo MyModuleInfo;
        /// <summary>
        /// Positions of the grid columns in the order the designer adds them. LoadTreeList builds
        /// its row arrays in this same order. READONLY is the Attribute column, which holds "R" or
        /// "R/W".
        /// </summary>
        private enum ColumnIndex
        {
            NO,
            READONLY,
            NAME,
            VALUE,
            UNIT,
        };

        /// <summary>
        /// Stays null when the EDS file is missing. InitForm and LoadTreeList then return early,
        /// leaving only the "All Parameters" node and an empty grid.
        /// </summary>
        EdsParamHandling EdsParaData;

        /// <summary>
        /// The steps run in order: paths and the temporary copy first, then the controls, then
        /// LoadForm, which reads the temporary data into them.
        /// </summary>
        public EdsParam(NodeInfo nodeInfo, ModuleInfo moduleInfo)
        {
            MyNodeInfo = nodeInfo;
            MyModuleInfo = moduleInfo;
            EdsPath = moduleInfo.DescFilePath;
            // Both paths sit in a folder named after the CPU module's CreateTime and use the
            // module's CreateTime plus ".para1" as the file name.
            TempFilePath = ProjectInfo.ProjectPath + "\\" + nodeInfo.CpuModule.CreateTime + "\\~" + moduleInfo.CreateTime + ".para1";
            // create temp file
            string RealFilePath = ProjectInfo.ProjectPath + "\\" + nodeInfo.CpuModule.CreateTime + "\\" + moduleInfo.CreateTime + ".para1";
            // The real file is copied only when no temporary file exists yet. A form reopened
            // before SaveToFile or DeleteTempFile runs therefore keeps the earlier unsaved edits.
            if (File.Exists(RealFilePath) && !File.Exists(TempFilePath))
            {
                File.Copy(RealFilePath, TempFilePath);
            }

            InitializeComponent();
            // Replaces the manager created in InitializeComponent with one that has no parent
            // form; the Upload and Download handlers show and close its wait form.
            this.splashScreenManager = new DevExpress.XtraSplashScreen.SplashScreenManager(null, typeof(MyWaitForm), true, true);
            // Must follow InitializeComponent, because it fills treeView and treeList.
            LoadForm();
        }
        
        /// <summary>
        /// 判斷此機種是否支援EEPROM參數(特殊Eds檔)
        /// </summary>
        /// <param name="edsPath"></param>
        /// <returns></returns>
        public static bool IsSupported(string edsPath)
        {
            // Static, so callers can test an EDS file before building the form. A null path counts
            // as unsupported.
            if (edsPath == null) return false;
            EdsParser eParser = EdsParser.GetInstance();
            List<string> keyList = new List<string>();
            eParser.ReadAllKeys(edsPath, "Params", ref keyList);
            uint tmp;
            List<string> strList;
            uint index, attr;
            foreach (string key in keyList)
            {
                // Only keys made of "Param" followed by an unsigned number are considered. For
                // example, "Param12" gives the suffix "12". Other keys in the Params section are
                // skipped.
                if (DataHandling.UIntTryParse(key.Substring(5), out tmp) && key.Substring(0,5) == "Param")
                {
                    strList = new List<string>();
                    eParser.ReadStringList(edsPath, "Params", key, ref strList);
                    // Only the first two comma fields of the entry matter. For an entry whose list
                    // starts with 0 and then 2, index is 0 and attr is 2, so the method returns
                    // true at that entry.
                    DataHandling.UIntTryParse(strList[0], out index);
                    if (index == 0)
                    {
                        DataHandling.UIntTryParse(strList[1], out attr);
                        if (attr > 0) return true;
                    }
                }
            }
            // Reached when no entry has a first field of 0 followed by a second field above 0,
            // including when the section has no keys at all.
            return false;
        }

        /// <summary>
        /// 讀eds檔並設定form
        /// </summary>
        public void LoadForm()
        {
            try
            {
                // Without the EDS file no data object is created, but the tree and grid are still
                // initialised in their empty state.
                if (File.Exists(EdsPath))
                {
                    EdsParaData = new EdsParamHandling(MyNodeInfo, MyModuleInfo);
                    // LoadFromTempFile is called only after ParseEds has filled the new data
                    // object.
                    EdsParaData.ParseEds(false);
                    EdsParaData.LoadFromTempFile();
                }

                InitForm();
                LoadTreeList();
            }
            catch (Exception ex)
            {
                // Any failure, including one during parsing, is shown with the full exception text
                // and leaves the form open.
                XtraMessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// treeview初始化
        /// </summary>
        public void InitForm()
        {
            try
            {
                treeView.Nodes.Clear();
                // Node 0 is always "All Parameters" and is selected first. The rest of the class
                // treats SelectedNode.Index 0 as the whole list, and any other node's text as a
                // group name.
                treeView.SelectedNode = treeView.Nodes.Add("All Parameters");

                if (EdsParaData == null) return;

                // Group nodes follow in the order of EdsParaData.Groups. Their text is later
                // compared with group.Name, so two groups with the same name would both match one
                // node.
                foreach (EdsGroup group in EdsParaData.Groups)
                {
                    treeView.Nodes.Add(group.Name);
                }
            }
            catch
            {
                XtraMessageBox.Show("Bug InitForm Error");
            }
        }

        /// <summary>
        /// 左邊樹按下事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void treeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // The grid is rebuilt for the newly selected node before the toolbar state is decided
            // from its row count.
            LoadTreeList();

            // 參數內容空白時disable，有內容時enable
            if (treeList.Nodes.Count == 0)
            {
                // An empty grid disables every transfer, reset and file button until a node with
                // parameters is selected.
                barButtonItem_Download.Enabled = false;
                barButtonItem_Upload.Enabled = false;
                barButtonItem_Default.Enabled = false;

                barButtonItem_Import.Enabled = false;
                barButtonItem_Export.Enabled = false;
            }
            else
            {
                barButtonItem_Download.Enabled = true;
                barButtonItem_Upload.Enabled = true;
                barButtonItem_Default.Enabled = true;

                barButtonItem_Import.Enabled = true;
                barButtonItem_Export.Enabled = true;
            }
        }

        /// <summary>
        /// 重新讀取樹狀圖
        /// </summary>
        private void LoadTreeList()
        {
            try
            {
                if (EdsParaData == null) return;

                // The grid is cleared, then refilled and fitted between BeginUpdate and EndUpdate,
                // so the refill is drawn once.
                treeList.Nodes.Clear();
                treeList.BeginUpdate();
                // Index 0 lists every parameter in dictionary order. Any other node lists only the
                // members of the group whose name equals the node text, in that group's own order.
                if (treeView.SelectedNode.Index == 0)
                {
                    foreach (KeyValuePair<uint, EdsParaItem> para in EdsParaData.Parameters)
                    {
                        // The access column is "R" for read-only parameters and "R/W" otherwise;
                        // AllowEdit later depends on the exact text "R".
                        string accessType = "R";
                        if (!para.Value.IsReadOnly()) accessType = "R/W";
                        treeList.AppendNode(new object[] { para.Value.Number, accessType, para.Value.ParameterName, para.Value.GetDisplayValue(para.Value.Value), para.Value.UnitString }, null);
                    }
                }
                else
                {
                    foreach (EdsGroup group in EdsParaData.Groups)
                    {
                        if (treeView.SelectedNode.Text == group.Name)
                        {
                            foreach (uint paraIndex in group.Items)
                            {
                                // Group members are looked up by key, so a member number missing
                                // from Parameters throws and ends in the error message below.
                                EdsParaItem para = EdsParaData.Parameters[paraIndex];
                                string accessType = "R";
                                if (!para.IsReadOnly()) accessType = "R/W";
                                treeList.AppendNode(new object[] { para.Number, accessType, para.ParameterName, para.GetDisplayValue(para.Value), para.UnitString }, null);
                            }
                        }
                    }
                }
                treeList.BestFitColumns();
                treeList.EndUpdate();
            }
            catch
            {
                XtraMessageBox.Show("Bug treeList_Load Error");
            }
        }

        /// <summary>
        /// 在ShowEditor前使用，功能：開啟Combobox下拉功能
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void treeList_CustomNodeCellEdit(object sender, DevExpress.XtraTreeList.GetCustomNodeCellEditEventArgs e)
        {
            try
            {
                // value欄位
                if (e.Column.AbsoluteIndex == (int)ColumnIndex.VALUE)
                {
                    // The row's parameter number is read back from the No. column and used as the
                    // key into Parameters. The editing and drawing handlers repeat this same
                    // lookup.
                    object obj = e.Node.GetValue((int)ColumnIndex.NO);
                    uint tmp;
                    if (DataHandling.UIntTryParse(obj.ToString(), out tmp))
                    {
                        EdsParaItem param = EdsParaData.Parameters[tmp];
                        if (param.HasCombobox())
                        {
                            // One shared combo editor serves every combo row, and
                            // treeList_ShownEditor fills its items when it opens. Null lets the
                            // cell use the column's default editor.
                            e.RepositoryItem = repositoryItemComboBox;

                        }
                        else
                        {
                            e.RepositoryItem = null;
                        }
                    }

                }
            }
            catch
            {
                XtraMessageBox.Show("Bug treeList_CustomNodeCellEdit Error");
            }
        }

        /// <summary>
        /// 功能：填入combobox的選項
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void treeList_ShownEditor(object sender, EventArgs e)
        {
            try
            {
                object obj = treeList.FocusedNode.GetValue((int)ColumnIndex.NO);
                uint tmp;
                if (DataHandling.UIntTryParse(obj.ToString(), out tmp))
                {
                    EdsParaItem param = EdsParaData.Parameters[tmp];
                    if (param.HasCombobox())
                    {
                        // The cast holds because treeList_CustomNodeCellEdit assigned the combo
                        // editor for this parameter. The items are cleared first because the same
                        // editor was last filled for another row.
                        DevExpress.XtraEditors.ComboBoxEdit comB = (DevExpress.XtraEditors.ComboBoxEdit)treeList.ActiveEditor;
                        comB.Properties.Items.Clear();
                        // Only the display strings are added; SaveAndCheckParam later maps the
                        // chosen string back to its key.
                        foreach (KeyValuePair<uint, string> comItem in param.ComboxItem)
                        {
                            comB.Properties.Items.Add(comItem.Value);
                        }
                    }
                }
            }
            catch
            {
                XtraMessageBox.Show("Bug treeList_ShownEditor Error");
            }
        }

        /// <summary>
        /// 修正參數
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void treeList_CellValueChanged(object sender, DevExpress.XtraTreeList.CellValueChangedEventArgs e)
        {
            try
            {
                // Only Value cells are validated, but the temporary file below is written after a
                // change to any cell.
                if (e.Column.AbsoluteIndex == (int)ColumnIndex.VALUE)
                {
                    object obj = e.Node.GetValue((int)ColumnIndex.NO);
                    uint tmp;
                    if (DataHandling.UIntTryParse(obj.ToString(), out tmp))
                    {
                        EdsParaItem param = EdsParaData.Parameters[tmp];

                        // The new value reaches SaveAndCheckParam either as the active combo
                        // editor's selected item or as the text now in the cell.
                        string result;
                        if (param.HasCombobox())
                        {
                            // combobox
                            DevExpress.XtraEditors.ComboBoxEdit comB = (DevExpress.XtraEditors.ComboBoxEdit)treeList.ActiveEditor;

                            // save to eds data structure
                            result = SaveAndCheckParam(tmp, comB.SelectedItem.ToString());

                            // If a combo choice is rejected, the cell is set back to the stored
                            // value before the error is shown.
                            if (result != "")
                            {
                                // error message revert
                                e.Node.SetValue((int)ColumnIndex.VALUE, param.Value);
                                XtraMessageBox.Show(result, MultiLanguage.GetString("Common", "ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                        }
                        else
                        {
                            // textbox
                            string newValue = e.Node.GetValue((int)ColumnIndex.VALUE).ToString();

                            // save to eds data structure
                            result = SaveAndCheckParam(tmp, newValue);
                            // The cell is always rewritten from the stored value. Accepted input
                            // therefore appears in its normalised display form, and rejected input
                            // goes back to the previous value before the error box appears.
                            e.Node.SetValue((int)ColumnIndex.VALUE, param.GetDisplayValue(param.Value));

                            // input value error
                            if (result != "")
                            {
                                XtraMessageBox.Show(result, MultiLanguage.GetString("Common", "ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                        }
                    }
                }
                // save temp file
                EdsParaData.SaveToFile(TempFilePath);
            }
            catch
            {
                XtraMessageBox.Show("Bug treeList_CellValueChanged Error");
            }

        }

        /// <summary>
        /// 將改變的參數存入資料結構並檢查是否合格
        /// </summary>
        /// <param name="paramIndex"></param>
        /// <param name="value">使用者的輸入值</param>
        /// <returns>""為成功</returns>
        private string SaveAndCheckParam(uint paramIndex, string value)
        {
            // Returns "" when the value was stored, otherwise a localised message. Each accepted
            // branch also sets IsModified, which treeList_CustomDrawNodeCell uses for
            // highlighting, and ProjectInfo.IsOperated.
            EdsParaItem param = EdsParaData.Parameters[paramIndex];
            if (param.HasCombobox())
            {
                // 以string為值搜尋Dictionary的key
                try
                {
                    // The combo entry is found by its display text. First throws when no entry
                    // matches, and the catch turns that into CANNOT_FIND_COMBOX. The matching key
                    // is stored as the value, cast to int.
                    param.Value = (int)param.ComboxItem.First(x => x.Value == value).Key;
                    param.IsModified = true;
                    ProjectInfo.IsOperated = true;
                }
                catch
                {
                    return MultiLanguage.GetString("EdsParam", "CANNOT_FIND_COMBOX");
                }
            }
            else if (param.IsComparableType())
            {
                // 將輸入值轉換為正確型態
                try
                {
                    // The input is parsed and turned back into a string, so the range check and
                    // SetValue see the parsed form. A parse failure throws and is also reported as
                    // out of range.
                    value = param.ParseStringToValue(value).ToString();
                    // Both bounds are inclusive: a value equal to Max or Min is accepted. Anything
                    // outside them returns before SetValue, so the stored value stays unchanged.
                    if (param.ParseStringToValue(value) > param.Max || param.ParseStringToValue(value) < param.Min)
                        return MultiLanguage.GetString("EdsParam", "OUT_OF_RANGE");
                    param.SetValue(value);
                    param.IsModified = true;
                    ProjectInfo.IsOperated = true;
                }
                catch
                {
                    return MultiLanguage.GetString("EdsParam", "OUT_OF_RANGE");
                }
            }
            else if (param.IsLengthCheckable())
            {
                try
                {
                    // Here Min and Max are read as character counts. For example, Min "1" and Max
                    // "8" reject an empty string and a nine-character string. Bounds that do not
                    // parse as integers also end in OUT_OF_RANGE.
                    if (int.Parse(param.Min) > value.Length ||
                        int.Parse(param.Max) < value.Length)
                        return MultiLanguage.GetString("EdsParam", "OUT_OF_RANGE");
                    param.SetValue(value);
                    param.IsModified = true;
                    ProjectInfo.IsOperated = true;
                }
                catch
                {
                    return MultiLanguage.GetString("EdsParam", "OUT_OF_RANGE");
                }
            }
            else
            {
                // debug用
                return null;
            }
            return "";
        }

        /// <summary>
        /// 針對Read Only參數，不允許修改
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        private bool AllowEdit(DevExpress.XtraTreeList.Nodes.TreeListNode node)
        {
            // Editability is decided only from the row's Attribute text, as written by
            // LoadTreeList.
            object obj = node.GetValue((int)ColumnIndex.READONLY);
            if (obj.ToString() == "R")
                return false;
            else
                return true;
        }

        /// <summary>
        /// Read Only參數
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void treeList_ShowingEditor(object sender, CancelEventArgs e)
        {
            try
            {
                // Cancelling here keeps the editor closed on every cell of a read-only row; the
                // fixed columns are already blocked by their own column settings.
                if (!AllowEdit(treeList.FocusedNode))
                    e.Cancel = true;
            }
            catch (Exception ex)
            {
                XtraMessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// 更改顯示格式(是否粗體、底色、顯示格式)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void treeList_CustomDrawNodeCell(object sender, DevExpress.XtraTreeList.CustomDrawNodeCellEventArgs e)
        {
            try
            {
                //有儲存過的參數Value欄位改色
                object obj = e.Node.GetValue((int)ColumnIndex.NO);
                uint tmp;
                // A modified parameter is drawn bold and navy in every cell of its row, since this
                // check does not look at the column.
                if (DataHandling.UIntTryParse(obj.ToString(), out tmp))
                {
                    EdsParaItem param = EdsParaData.Parameters[tmp];
                    if (param.IsModified)
                    {
                        e.Appearance.ForeColor = Color.Navy;
                        e.Appearance.Font = new Font(e.Appearance.Font, FontStyle.Bold);
                    }
                }
                //只能顯示的 Attr, No, Name 改底色
                if (e.Column.OptionsColumn.ReadOnly || !e.Column.OptionsColumn.AllowEdit || !AllowEdit(e.Node))
                {
                    // A cell that cannot be edited, because of its column settings or because its
                    // row is read-only, gets a grey background. The default painter then draws the
                    // text on top of it.
                    Brush CellColor = Brushes.Gainsboro;
                    e.Graphics.FillRectangle(CellColor, e.Bounds);
                }

                // The cell is drawn by the default painter with the changed appearance, and
                // Handled stops the grid from drawing it a second time.
                treeList.Painter.DefaultPaintHelper.DrawNodeCell(e);
                e.Handled = true;
            }
            catch (Exception ex)
            {
                XtraMessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// 設定此群組為預設值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void barButtonItem_Default_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // PostEditor pushes any open edit into the cell before the values are reset.
            treeList.PostEditor();
            if (treeView.SelectedNode.Index == 0)
            {
                // 清除全部參數
                foreach (KeyValuePair<uint, EdsParaItem> para in EdsParaData.Parameters)
                {
                    // Every parameter gets its Default copied into Value and loses IsModified, so
                    // its row loses the bold highlight. Only the group path below also sets
                    // ProjectInfo.IsOperated.
                    para.Value.Value = para.Value.Default;
                    para.Value.IsModified = false;
                }
            }
            else
            {
                // 功能：清除全部群組成員的參數
                foreach (EdsGroup group in EdsParaData.Groups)
                {
                    if (treeView.SelectedNode.Text == group.Name)
                    {
                        foreach (uint paraIndex in group.Items)
                        {
                            EdsParaItem para = EdsParaData.Parameters[paraIndex];
                            para.Value = para.Default;
                            para.IsModified = false;
                            ProjectInfo.IsOperated = true;
                        }
                    }
                }
            }
            // The grid is reloaded to show the defaults, and the temporary file is written so the
            // reset survives reopening the form.
            LoadTreeList();

            // save temp file
            EdsParaData.SaveToFile(TempFilePath);
        }

        /// <summary>
        /// 上傳此群組或全部群組內容
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void barButtonItem_Upload_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // A wait form left open by an earlier call is closed before a new one is shown with
            // the upload text.
            if (splashScreenManager.IsSplashFormVisible)
            {
                this.splashScreenManager.CloseWaitForm();
            }
            splashScreenManager.ShowWaitForm();
            splashScreenManager.SetWaitFormDescription(MultiLanguage.GetString("Common", "UPLOADING"));

            // Pending edits are committed before the transfer, so a value still in an open editor
            // is included.
            treeList.PostEditor();
            CommSetInfo.DriverType driverType;
            // If the current driver's type cannot be resolved, the wait form closes and nothing
            // else happens; no message is shown.
            if (!CommSetInfo.GetDriverType(CommSetInfo.GetDriverId(), out driverType))
            {
                splashScreenManager.CloseWaitForm();

                return;
            }
            string usefulIP;
            // Stays 0 for drivers other than Ethernet. For Ethernet it becomes the index of the
            // first port that answers a ping.
            int portIndex = 0;
            // UDP or TCP check IP address
            if (driverType == CommSetInfo.DriverType.ETHERNET_PORT &&
                (!FindUsableIpByPing(out usefulIP, out portIndex)))
            {
                XtraMessageBox.Show(MultiLanguage.GetString("Main", "TIMEOUT"), MultiLanguage.GetString("Common", "ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                splashScreenManager.CloseWaitForm();
                return;
            }
            string result;
            // A null group name means all parameters; otherwise the selected node's text names the
            // group. On failure the returned text is shown, and the grid is reloaded either way.
            if (treeView.SelectedNode.Index == 0)
            {
                if (!EdsParaData.Upload(null, portIndex, out result))
                {
                    XtraMessageBox.Show(result, MultiLanguage.GetString("Common", "ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            else
            {
                if (!EdsParaData.Upload(treeView.SelectedNode.Text, portIndex, out result))
                {
                    XtraMessageBox.Show(result, MultiLanguage.GetString("Common", "ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            LoadTreeList();
            splashScreenManager.CloseWaitForm();

            // not save to temp file
        }

        /// <summary>
        /// 下載此群組或全部群組內容
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void barButtonItem_Download_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Follows the same steps as the upload handler: close any stale wait form, commit the
            // open edit, resolve the driver and, for Ethernet, find a responding port. It then
            // transfers all parameters or the selected group and reloads the grid.
            if (splashScreenManager.IsSplashFormVisible)
            {
                this.splashScreenManager.CloseWaitForm();
            }
            splashScreenManager.ShowWaitForm();
            splashScreenManager.SetWaitFormDescription(MultiLanguage.GetString("Common", "DOWNLOADING"));
            treeList.PostEditor();
            CommSetInfo.DriverType driverType;
            if (!CommSetInfo.GetDriverType(CommSetInfo.GetDriverId(), out driverType))
            {
                splashScreenManager.CloseWaitForm();
                return;
            }
            string usefulIP;
            int portIndex = 0;
            // UDP or TCP check IP address
            if (driverType == CommSetInfo.DriverType.ETHERNET_PORT &&
                !FindUsableIpByPing(out usefulIP, out portIndex))
            {
                XtraMessageBox.Show(MultiLanguage.GetString("Main", "TIMEOUT"), MultiLanguage.GetString("Common", "ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                splashScreenManager.CloseWaitForm();

                return;
            }
            string result;
            if (treeView.SelectedNode.Index == 0)
            {
                if (!EdsParaData.Download(null, portIndex, out result))
                {
                    XtraMessageBox.Show(result, MultiLanguage.GetString("Common", "ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            else
            {
                if (!EdsParaData.Download(treeView.SelectedNode.Text, portIndex, out result))
                {
                    XtraMessageBox.Show(result, MultiLanguage.GetString("Common", "ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            LoadTreeList();
            splashScreenManager.CloseWaitForm();

            // not save to temp file
        }

        private bool FindUsableIpByPing(out string ipAddr, out int portIndex)
        {
            // Ports are tried in PortList order, and the first one that answers EIPPing with the
            // argument 1000 wins. An empty list or no answer gives portIndex -1 and an empty
            // address.
            for (int i = 0; i < MyModuleInfo.PortList.Count; i++)
            {
                PortInfo port = MyModuleInfo.PortList[i];
                if (EIPCommon.EIPPing(port.GetIPAddrStr(), 1000))
                {
                    ipAddr = port.GetIPAddrStr();
                    portIndex = i;
                    return true;
                }
            }
            ipAddr = "";
            portIndex = -1;
            return false;
        }
        /// <summary>
        /// Commits edits for every module of every node by copying each existing temporary file
        /// over its real file. The real file is deleted first because File.Copy without overwrite
        /// fails when the target exists. An error for one module is caught, and the loop moves on
        /// to the next.
        /// </summary>
        public static void SaveToFile()
        {
            BaseOperator Operator = ProjectInfo.GetOperator();
            List<int> NodeIdList = Operator.GetAllNodeId();
            foreach (int NodeID in NodeIdList)
            {
                NodeInfo NodeSelect = Operator.GetNode(NodeID);
                List<ModuleInfo> ModuleList = NodeSelect.GetAllModuleAry(true).ToList();
                foreach (ModuleInfo ModuleSelect in ModuleList)
                {
                    string tempFilePath = ProjectInfo.ProjectPath + "\\" + NodeSelect.CpuModule.CreateTime + "\\~" + ModuleSelect.CreateTime + ".para1";
                    string realFilePath = ProjectInfo.ProjectPath + "\\" + NodeSelect.CpuModule.CreateTime + "\\" + ModuleSelect.CreateTime + ".para1";
                    try
                    {
                        if (File.Exists(tempFilePath))
                        {
                            if (File.Exists(realFilePath))
                            {
                                File.Delete(realFilePath);
                            }
                            File.Copy(tempFilePath, realFilePath);
                        }
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Removes every module's temporary file, so the next form opened for a module copies its
        /// real file afresh. Errors are ignored per module.
        /// </summary>
        public static void DeleteTempFile()
        {
            // 刪除當初暫存來存放所有參數檔的temp file
            BaseOperator Operator = ProjectInfo.GetOperator();
            List<int> NodeIdList = Operator.GetAllNodeId();
            foreach (int NodeID in NodeIdList)
            {
                NodeInfo NodeSelect = Operator.GetNode(NodeID);
                List<ModuleInfo> ModuleList = NodeSelect.GetAllModuleAry(true).ToList();
                foreach (ModuleInfo ModuleSelect in ModuleList)
                {
                    string tempFilePath = ProjectInfo.ProjectPath + "\\" + NodeSelect.CpuModule.CreateTime + "\\~" + ModuleSelect.CreateTime + ".para1";
                    try
                    {
                        if (File.Exists(tempFilePath))
                        {
                            File.Delete(tempFilePath);
                        }
                    }
                    catch
                    {
                    }
                }
            }
        }


        private void cultureManager_UICultureChanged(System.Globalization.CultureInfo newCulture)
        {
            // Copies the newly localised form title to the parent control.
            this.Parent.Text = this.Text;
        }

        private void ParaEdit_VisibleChanged(object sender, EventArgs e)
        {
            if (this.Visible)
            {
                // When the form becomes visible, the bar manager's non-public Activate method is
                // invoked through reflection.
                MethodInfo m = barManager.GetType().GetMethod("Activate", BindingFlags.NonPublic | BindingFlags.Instance);
                m.Invoke(barManager, null);
            }
            //start 解決BestFit column寬度問題, 在第一次循環開啟的時候寬度會太小
            treeList.BestFitColumns();
            //end 解決BestFit column寬度問題, 在第一次循環開啟的時候寬度會太小
        }
        private void treeList_FocusedNodeChanged(object sender, DevExpress.XtraTreeList.FocusedNodeChangedEventArgs e)
        {
            // Null when the grid is cleared. Otherwise the No. column's display text is parsed as
            // the parameter key; uint.Parse throws if it is not a number.
            if (e.Node == null) return;
            DevExpress.XtraTreeList.Nodes.TreeListNode selNode1 = e.Node;
            var numberText = selNode1.GetDisplayText(0);
            uint i = uint.Parse(numberText);
            // The status bar shows the focused parameter's default, minimum, maximum and help
            // text, each after its localised label.
            this.barStaticItem_default.Caption = MultiLanguage.GetString("EdsParam", "DEFAULT") + EdsParaData.Parameters[i].GetDefault();
            this.barStaticItem_min.Caption = MultiLanguage.GetString("EdsParam", "MIN") + EdsParaData.Parameters[i].GetDisplayMin();
            this.barStaticItem_max.Caption = MultiLanguage.GetString("EdsParam", "MAX") + EdsParaData.Parameters[i].GetDisplayMax();
            this.barStaticItem_helpStr.Caption = MultiLanguage.GetString("EdsParam", "HELPSTR") + EdsParaData.Parameters[i].HelpString;
        }
        private void barButtonItem_Import_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            try
            {
                OpenFileDialog dialog = new OpenFileDialog();

                dialog.Title = MultiLanguage.GetString("EdsParam", "IMPORT");
                dialog.Filter = "Text File (.csv) | *.csv";
                String FilePath;
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    FilePath = dialog.FileName;
                    if(FilePath != "")
                    {
                        // Each line is read as CSV: field 0 is the parameter number and field 2 is
                        // the value, the layout Export writes. Field 1, the name, is not used.
                        StreamReader sr = new StreamReader(FilePath);
                        try
                        {
                            List<OutputMessage> messagesList = new List<OutputMessage>();
                            while (!sr.EndOfStream)
                            {
                                Csv csv = new Csv();
                                csv.getline(sr.ReadLine());
                                // This parse sits outside the inner try. A line whose first field
                                // is not a number ends the whole import in the outer catch; values
                                // already changed stay in memory, but the temporary file is not
                                // written and the grid is not reloaded.
                                uint tmp = uint.Parse(csv.getfield(0));
                                string str = csv.getfield(2);

                                String description = "";

                                try
                                {
                                    if (EdsParaData.Parameters.ContainsKey(tmp))
                                    {
                                        // Read-only parameters, and values equal to the current
                                        // display text, are skipped without a message. Other
                                        // values go through SaveAndCheckParam; for example,
                                        // "5,Gain,100" for writable parameter 5 currently showing
                                        // 90 stores 100 if it is in range.
                                        EdsParaItem param = EdsParaData.Parameters[tmp];

                                        // 參數若不是readonly, 則修改參數到editer裡
                                        if (!param.IsReadOnly() && param.GetDisplayValue(param.Value) != str)
                                        {
                                            // error message revert
                                            description = SaveAndCheckParam(tmp, str);
                                        }
                                    }
                                    else
                                    {
                                        // A number not found in the parameter table is recorded as
                                        // an error, and the import continues with the next line.
                                        description = MultiLanguage.GetString("EdsParam", "CANNOT_FIND_PARAM");
                                    }
                                }
                                catch
                                {
                                    description = MultiLanguage.GetString("EdsParam", "CANNOT_FIND_PARAM");
                                }
                                
                                if(description != "")
                                {
                                    // Each error is located by the product name from the module's
                                    // EDS Device section, the module name and the parameter
                                    // number. The number is also kept in Tag.
                                    EdsParser eParser = EdsParser.GetInstance();
                                    string deviceModel;
                                    eParser.ReadString(MyModuleInfo.DescFilePath, "Device", "ProdName", "", out deviceModel);
                                    string Location = deviceModel + " (" + MyModuleInfo.Name + ")";

                                    OutputMessage mes = new OutputMessage();
                                    mes.Description = description;
                                    mes.Location = Location + " | " + MultiLanguage.GetString("EdsParam", "PARA") + " " + tmp.ToString();
                                    mes.Category = MultiLanguage.GetString("EdsParam", "IMPORT");
                                    mes.Tag = tmp.ToString();
                                    messagesList.Add(mes);
                                }
                            }
                            sr.Close();

                            // Errors are collected and shown together in the output window after
                            // every line has been processed, so valid lines are applied even when
                            // others fail.
                            if(messagesList.Count > 0)
                            {
                                OutputMsgWindow.AddMessages(messagesList);
                                XtraMessageBox.Show(MultiLanguage.GetString("Main", "ERROR_TO_OUTPUTMSG"), MultiLanguage.GetString("Common", "ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                                OutputMsgWindow.Show();
                            }

                            

                            // The grid is rebuilt and the temporary file written only after all
                            // lines, so imported values persist like manual edits.
                            LoadTreeList();

                            // save temp file
                            EdsParaData.SaveToFile(TempFilePath);
                        }
                        finally
                        {
                            if (sr != null)
                                sr.Dispose();
                        }

                    }

                    
                }
            }
            catch
            {
                XtraMessageBox.Show("Bug treeList_CellValueChanged Error");
            }
        }

        private void barButtonItem_Export_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            SaveFileDialog dialog = new SaveFileDialog();

            dialog.Title = MultiLanguage.GetString("EdsParam", "EXPORT");
            dialog.Filter = "Text File (.csv) | *.csv";
            String FilePath;
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                FilePath = dialog.FileName;
                if (FilePath != "")
                {
                    
                    StreamWriter sw = new StreamWriter(FilePath);
                    try
                    {
                        // Every parameter is written, whichever node is selected, as number, name
                        // and display value separated by commas. Import reads back the first and
                        // third fields.
                        foreach (KeyValuePair<uint, EdsParaItem> para in EdsParaData.Parameters)
                        {
                            sw.WriteLine(para.Key + "," + para.Value.ParameterName + "," + para.Value.GetDisplayValue(para.Value.Value));
                        }
                        sw.Close();
                    }
                    finally
                    {
                        if (sw != null)
                            sw.Dispose();
                    }

                }
            }
        }
    }
}
