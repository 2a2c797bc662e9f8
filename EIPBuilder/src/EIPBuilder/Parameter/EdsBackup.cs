/*
 * Edits the list of device parameters to be backed up. The left tree lists the writable parameters
 * of the module port chosen in the combo box, and the right tree lists the parameters already held
 * in EdsBackupData; Add and Remove move checked rows between them. All state lives in
 * EdsBackupData, which is read from ~Backup.para in the project folder and written back after each
 * change; SaveToFile copies that working file over Backup.para and DeleteTempFile discards it.
 * ReLoad rebuilds everything in a fixed order: read the working file, rebuild the combo map,
 * relink unlinked entries to project ports, fill the backup tree, rewrite the file and refresh the
 * status-bar count. Backup rows are mapped back to data by the text of their first column, either
 * a combo key or a bare IP address, and by the parameter number in the second column. Export and
 * Import use a CSV layout with ParaDescriptor, DevList and ParamList sections.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Linq;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraBars;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.ViewInfo;
using Infralution.Localization;
using EIPBuilder.Callback;
using Resource;
using Resource.Resx;
using Delta.IO;
using EdsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser;
using EIPBuilder.MessageWindow;
using EIPBuilder.NetworkNode;
using EIPBuilder.Utility;

namespace EIPBuilder.Parameter
{
    using ColumnInfo = DevExpress.XtraTreeList.ViewInfo.ColumnInfo;

    public partial class EdsBackup : XtraForm
    {
        #region Local Variable
        /// <summary>
        /// Lets ReLoad pass itself to Invoke when it is called off the UI thread.
        /// </summary>
        delegate void InvokeCallBack(); 
        /// <summary>
        /// The backup model this form edits. It is replaced whenever the working file is read,
        /// created empty only when no file has ever been loaded, and serialized back after each
        /// change.
        /// </summary>
        private EdsBackupOperator  EdsBackupData;
        /// <summary>
        /// Maps each combo-box text to its module port. Project-module rows in the backup tree show
        /// this same text in column 0, so every row lookup goes through it. Dictionary.Add throws
        /// if two ports produce the same text.
        /// </summary>
        private Dictionary<string, BackupModuleInfo> ComboxIndexs = new Dictionary<string, BackupModuleInfo>();
        /// <summary>
        /// Last combo index that resolved to a port; cultureManager_UICultureChanged restores it
        /// after a language switch.
        /// </summary>
        private int ComboMoxSelectIndex;
        /// <summary>
        /// Check-edit repository items used only to paint the header check box of each tree;
        /// neither is bound to a column.
        /// </summary>
        private readonly RepositoryItemCheckEdit DeviceCheckEdit;
        private readonly RepositoryItemCheckEdit BackupCheckEdit; 
        #endregion

        #region LoadPage
        public EdsBackup()
        {
            InitializeComponent();
            searchControl1.Properties.NullValuePrompt = MultiLanguage.GetString("FileManager", "SEARCH_TEXT");
            searchControl2.Properties.NullValuePrompt = MultiLanguage.GetString("FileManager", "SEARCH_TEXT");
            // Adding a "CheckEdit" item by name yields a RepositoryItemCheckEdit, which the cast
            // relies on.
            DeviceCheckEdit     = (RepositoryItemCheckEdit)treeList_Device.RepositoryItems.Add("CheckEdit");
            BackupCheckEdit     = (RepositoryItemCheckEdit)treeList_Backup.RepositoryItems.Add("CheckEdit");

            // The committed Backup.para is copied into the working ~Backup.para only when no
            // working file exists yet, so an existing working file takes precedence over the
            // committed one.
            if (File.Exists(ProjectInfo.ProjectPath + "\\Backup.para") && !File.Exists(ProjectInfo.ProjectPath + "\\~Backup.para"))
            {
                File.Copy(ProjectInfo.ProjectPath + "\\Backup.para", ProjectInfo.ProjectPath + "\\~Backup.para");
            }

            ReLoad();
        }

        /// <summary>
        /// Can be called from a non-UI thread: it then re-enters itself on the UI thread through
        /// Invoke, which waits for the rebuild to finish.
        /// </summary>
        public void ReLoad()
        {
            if (InvokeRequired)
            {
                var act = new InvokeCallBack(ReLoad);
                this.Invoke(act);
            }
            else
            {
                // Only the backup tree is cleared here; the device tree is refilled through the
                // combo box selection handler.
                treeList_Backup.Nodes.Clear();

                // If no working file exists, EdsBackupData keeps its previous value, and the null
                // check below creates an empty operator only on the very first load.
                LoadTempFile();
                if (EdsBackupData == null)
                    EdsBackupData = new EdsBackupOperator();
                // The map must be empty before InitDeviceCombox, because its Add throws on keys
                // left over from a previous load.
                ComboxIndexs.Clear();
                InitDeviceCombox();
                // Linking has to run before PutDataToUi, which can find a combo key only for
                // entries whose GetModule is set.
                CheckIfCanUpdate();
                PutDataToUi();
                // Writes the relinked and pruned model back, so the working file matches what the
                // trees now show.
                SaveToTempFile();
                UpdateSum();
            }
        }

        /// <summary>
        /// Adds one combo entry per port of every project module whose description file EdsParam
        /// supports. For example, product name "X", module "M", rack 0, slot 2 and port 1 give the
        /// text "X (M) (R0:S2:P1)".
        /// </summary>
        private void InitDeviceCombox()
        {
            comboBoxEdit_Device.Properties.Items.Clear();
            var nodeOp = ProjectInfo.GetOperator();
            var nodeIds = nodeOp.GetAllNodeId();
            foreach (var id in nodeIds)
            {
                var modules = nodeOp.GetNode(id).GetAllModuleAry(true).ToList();
                foreach (var module in modules)
                {
                    if (EdsParam.IsSupported(module.DescFilePath))
                    {
                        var parser = EdsParser.GetInstance();
                        string name;
                        // Reads Device/ProdName from the module's description file into name, with
                        // "" as the fallback.
                        parser.ReadString(module.DescFilePath, "Device", "ProdName", "", out name);
                        for (int port = 0; port < module.PortList.Count; port++)
                        {
                            var info        = new BackupModuleInfo(id, module, port);
                            var indexString = name + " (" + module.Name + ") (R" + module.Rack + ":S" + module.Slot + ":P" + port + ")";
                            ComboxIndexs.Add(indexString, info);
                            comboBoxEdit_Device.Properties.Items.Add(indexString);
                        }
                    }
                }
            }
            // With no supported module the combo stays empty and ComboMoxSelectIndex keeps its old
            // value.
            if (ComboxIndexs.Count != 0)
            {
                // Items.Clear left the index at -1, so setting it to 0 changes the selection and
                // runs comboBoxEdit_Device_SelectedIndexChanged, which fills the device tree.
                comboBoxEdit_Device.SelectedIndex = 0;
                ComboMoxSelectIndex = 0;
            }
        }

        /// <summary>
        /// Refills the device tree for the chosen port. The port is resolved from the combo text
        /// rather than the index, and an unknown text leaves the tree as it was.
        /// </summary>
        private void comboBoxEdit_Device_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                var deviceModule = ComboxIndexs.FirstOrDefault(x => x.Key == comboBoxEdit_Device.Text).Value;
                if (deviceModule == null) return;
                ComboMoxSelectIndex = comboBoxEdit_Device.SelectedIndex;

                // The clear happens before BeginUpdate, so it repaints at once; the appends that
                // follow are batched.
                treeList_Device.Nodes.Clear();
                treeList_Device.BeginUpdate();
                foreach (var param in deviceModule.GetParamHandling().Parameters)
                {
                    // Skips read-only parameters and those already in the backup, so a parameter
                    // never appears in both trees at once.
                    if ((! param.Value.IsReadOnly()) && (! EdsBackupData.IsExistParameter(deviceModule, param.Key)))
                        treeList_Device.AppendNode(new object[] { param.Value.Number, param.Value.ParameterName }, null);
                }
                treeList_Device.EndUpdate();
            }
            catch
            {
                XtraMessageBox.Show("Bug treeList_Load Error");
            }
        }

        /// <summary>
        /// Fits column widths to their content when the form is first shown.
        /// </summary>
        private void EdsBackup_Shown(object sender, EventArgs e)
        {
            treeList_Device.BestFitColumns();
            treeList_Backup.BestFitColumns();
        }
        #endregion


        #region Event
        /// <summary>
        /// Moves every checked device row into the backup. The limit blocks only a new port: with a
        /// limit of 4 and 4 modules stored, adding to a fifth port is refused, while adding to one
        /// of the four stored ports goes ahead.
        /// </summary>
        private void simpleButton_Add_Click(object sender, EventArgs e)
        {
            ushort maxBackupCount = 0;
            // maxBackupCount is filled from the master CPU's description file. If it stays 0, the
            // check below refuses any port not already stored.
            ConnectionEds.GetMaxConnCount(ProjectInfo.GetOperator().GetMasterNode().CpuModule.DescFilePath, ref maxBackupCount);
            var selectedDevice = ComboxIndexs.FirstOrDefault(x => x.Key == comboBoxEdit_Device.Text).Value;
            if (EdsBackupData.Modules.Count >= maxBackupCount &&
                (selectedDevice == null || !EdsBackupData.Modules.Any(x => x.GetModule() == selectedDevice.GetModule() && x.PortIndex == selectedDevice.PortIndex)))
            {
                // The {@Max} placeholder in the localized message is replaced by the limit.
                XtraMessageBox.Show(   MultiLanguage.GetString("EdsParam", "DEVICE_OVER_LIMIT").Replace("{@Max}", maxBackupCount.ToString()),
                                        MultiLanguage.GetString("Common", "ERROR"), 
                                        MessageBoxButtons.OK, 
                                        MessageBoxIcon.Error);
                return;
            }
            var msgList = new List<OutputMessage>();
            treeList_Device.BeginUpdate();
            treeList_Backup.BeginUpdate();
            // Every checked row is resolved through the current combo text, because the device
            // tree only ever holds the selected port's parameters.
            foreach (var selectNode in treeList_Device.GetAllCheckedNodes())
            {
                BackupModuleInfo deviceModule;
                EdsParaItem paramItem;
                GetModuleAndPara_treeList_Device(selectNode, out deviceModule, out paramItem);

                // A stored entry with the same IP but no linked project module produces a warning
                // message; the parameter is still added below.
                var ex = EdsBackupData.Modules.FirstOrDefault(x => x.GetIpAddr() == deviceModule.GetIpAddr() && x.GetModule() == null);
                if (ex != null)
                {
                    var parser = EdsParser.GetInstance();
                    string name;
                    parser.ReadString(deviceModule.GetEdsFilePath(), "Device", "ProdName", "", out name);
                    string location = name;
                    if (deviceModule.GetModule() != null)
                    {
                        location = location + " (" + deviceModule.GetModule().Name + ")";
                    }
                    var t = new OutputMessage
                    {
                        Description = MultiLanguage.GetString("EdsParam", "SAMEIP") + " (" + deviceModule.GetIpAddr() + ")",
                        Location = location + " | " + MultiLanguage.GetString("EdsParam", "PARA") + " " + paramItem.Number,
                        Category = MultiLanguage.GetString("EdsParam", "BACKUP"),
                        Tag = deviceModule.ToString()
                    };
                    msgList.Add(t);
                }


                // The model is updated before the trees, keyed by the parameter number.
                EdsBackupData.AddParameter(deviceModule, paramItem.Number, paramItem);

                // The new backup row uses the combo text as column 0, which is how
                // GetModuleAndPara_treeList_Backup finds its module later. Its value column shows
                // GetDisplayValue rather than the raw value.
                treeList_Device.Nodes.Remove(selectNode);
                treeList_Backup.AppendNode(new object[] {  comboBoxEdit_Device.Text, 
                                                                paramItem.Number.ToString(), 
                                                                paramItem.ParameterName, 
                                                                paramItem.GetDisplayValue(paramItem.Value),
                                                                paramItem.UnitString }, null);
            }
            // Columns are refitted while both trees are still inside their update block.
            treeList_Device.BestFitColumns();
            treeList_Backup.BestFitColumns();
            treeList_Device.EndUpdate();
            treeList_Backup.EndUpdate();
            // Persisted before any warning box is shown, so the added rows are already written
            // when the user sees it.
            SaveToTempFile();
            // Warnings collected in the loop are sent to the output window together, with a single
            // prompt pointing there.
            if (msgList.Count != 0)
            {
                OutputMsgWindow.AddMessages(msgList);
                XtraMessageBox.Show(MultiLanguage.GetString("Main", "WARN_TO_OUTPUTMSG"), MultiLanguage.GetString("Common", "WARNING"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                OutputMsgWindow.Show();
            }
            UpdateSum();
        }

        /// <summary>
        /// Appends one backup row per stored parameter. Three kinds of entry are shown: linked to a
        /// project port (column 0 is the combo text), unlinked with an existing description file
        /// (column 0 is the IP, with the parameter name), and unlinked with a path that does not
        /// exist (column 0 is the IP, with the link path in place of a name).
        /// </summary>
        private void PutDataToUi()
        {
            var badModules = new List<BackupModuleInfo>();

            treeList_Backup.BeginUpdate();
            for (int index = 0; index < EdsBackupData.Modules.Count; index++)
            {
                var backupModule = EdsBackupData.Modules.ElementAt(index);
                if (backupModule.GetModule() != null)
                {
                    // The combo key is found by matching both module and port. A linked module
                    // whose port has no combo entry, for example one whose description file is not
                    // supported, is collected for removal.
                    var indexString = ComboxIndexs.FirstOrDefault(x => x.Value.GetModule() == backupModule.GetModule() && x.Value.PortIndex == backupModule.PortIndex).Key;
                    if (indexString == null)
                    {
                        badModules.Add(backupModule);
                        continue;
                    }
                    foreach (var param in backupModule.Parameters)
                    {
                        treeList_Backup.AppendNode(new object[] {   indexString,
                                                                        param.Key.ToString(),
                                                                        param.Value.ParameterName,
                                                                        param.Value.GetDisplayValue(param.Value.Value),
                                                                        param.Value.UnitString }, null);
                    }
                }
                else if (File.Exists(backupModule.EdsFilePath))
                {
                    foreach (var param in backupModule.Parameters)
                    {
                        treeList_Backup.AppendNode(new object[] {   backupModule.IpAddress,
                                                                        param.Key.ToString(),
                                                                        param.Value.ParameterName,
                                                                        param.Value.GetDisplayValue(param.Value.Value),
                                                                        param.Value.UnitString }, null);
                    }
                }
                else if (backupModule.EdsFilePath != null)
                {
                    foreach (var param in backupModule.Parameters)
                    {
                        treeList_Backup.AppendNode(new object[] {   backupModule.IpAddress,
                                                                        param.Key.ToString(),
                                                                        "Link Path : " + param.Value.LinkPath,
                                                                        param.Value.GetDisplayValue(param.Value.Value),
                                                                        param.Value.UnitString }, null);
                    }
                }
                else
                {
                    // Entries with neither a linked module nor a description file path cannot be
                    // shown and are dropped.
                    badModules.Add(backupModule);
                }
            }
            treeList_Backup.EndUpdate();
            // Removal happens after the loop so the indexed walk over Modules is not shifted while
            // it runs.
            foreach (var m in badModules)
            {
                EdsBackupData.Modules.Remove(m);
            }
        }

        /// <summary>
        /// Replaces EdsBackupData with the object read from the working file; the cast throws if
        /// the file holds any other type.
        /// </summary>
        private void LoadTempFile()
        {
            if (File.Exists(ProjectInfo.ProjectPath + @"\~Backup.para") == false)
                return;

            using (var deserializer = new XmlDeserializer())
            {
                var objResult = deserializer.Deserialize(ProjectInfo.ProjectPath + @"\~Backup.para");
                EdsBackupData = (EdsBackupOperator)objResult;
            }
        }

        /// <summary>
        /// Serializes the whole model to the working file on every call; there is no partial write.
        /// </summary>
        private void SaveToTempFile()
        {
            using (var serializer = new XmlSerializer())
            {
                serializer.SerializationIgnoredAttributeType = null;
                serializer.Serialize(EdsBackupData, ProjectInfo.ProjectPath + @"\~Backup.para");
            }
        }

        /// <summary>
        /// Commits the working file by copying it over Backup.para with overwrite, and does nothing
        /// when there is no working file. Being static, it needs no open form.
        /// </summary>
        public static void SaveToFile()
        {
            if (File.Exists(ProjectInfo.ProjectPath + @"\~Backup.para"))
                File.Copy(ProjectInfo.ProjectPath + @"\~Backup.para", ProjectInfo.ProjectPath + @"\Backup.para", true);
        }

        /// <summary>
        /// Discards uncommitted edits; the next constructor run copies Backup.para into the working
        /// file again.
        /// </summary>
        public static void DeleteTempFile()
        {
            if (File.Exists(ProjectInfo.ProjectPath + @"\~Backup.para"))
                File.Delete(ProjectInfo.ProjectPath + @"\~Backup.para");
        }

        /// <summary>
        /// Checks every device row and then reuses the Add handler, so the same limit check and
        /// warnings apply.
        /// </summary>
        private void simpleButton_AddAll_Click(object sender, EventArgs e)
        {
            treeList_Device.CheckAll();
            simpleButton_Add_Click(sender, e);
        }

        /// <summary>
        /// Removes each checked backup row from the model and from the tree. The existing note
        /// below decides whether the parameter reappears in the device list.
        /// </summary>
        private void simpleButton_Remove_Click(object sender, EventArgs e)
        {
            treeList_Device.BeginUpdate();
            foreach (var selectNode in treeList_Backup.GetAllCheckedNodes())
            {
                BackupModuleInfo backupModule;
                EdsParaItem paramItem;
                GetModuleAndPara_treeList_Backup(selectNode, out backupModule, out paramItem);
                // The model entry is removed before the tree row, while the row's text is still
                // available for lookup.
                EdsBackupData.RemoveParameter(backupModule, paramItem.Number, paramItem);


                // Column 0 holds either a combo key or an IP address, so rows shown by IP never
                // match the combo text.
                var firstColumn = selectNode.GetDisplayText(0);
                // A removed parameter goes back to the device list only when its device is the one
                // selected. Read-only items are not added back to the device list.
                if (comboBoxEdit_Device.Text == firstColumn)
                {
                    if (!paramItem.IsReadOnly())
                        treeList_Device.AppendNode(new object[] { paramItem.Number, paramItem.ParameterName }, null);
                }
                treeList_Backup.Nodes.Remove(selectNode);
            }
            treeList_Device.BestFitColumns();
            treeList_Backup.BestFitColumns();
            // Persisted once after all removals, followed by the status-bar count.
            SaveToTempFile();
            UpdateSum();
            treeList_Device.EndUpdate();
        }

        /// <summary>
        /// Turns a backup row back into data. Column 0 is first tried as a combo key, and failing
        /// that is matched against stored IP addresses; column 1 is parsed as the parameter number.
        /// For example, a row "X (M) (R0:S2:P1)", "7" yields that port's stored entry and its
        /// parameter 7.
        /// </summary>
        private void GetModuleAndPara_treeList_Backup(TreeListNode node, out BackupModuleInfo backupModule, out EdsParaItem paraItem)
        {
            var firstColumn = node.GetDisplayText(0);
            var module = ComboxIndexs.FirstOrDefault(x => x.Key == firstColumn).Value;
            if (module == null)
                backupModule = EdsBackupData.Modules.FirstOrDefault(x => x.IpAddress == firstColumn);
            else
                backupModule = EdsBackupData.FindModuleInData(module);
            // uint.Parse throws on text that is not a number, and First throws when the module has
            // no parameter with that number.
            var paramIndex = uint.Parse(node.GetDisplayText(1));
            paraItem = backupModule.Parameters.First(x => x.Key == paramIndex).Value;
        }

        /// <summary>
        /// Device rows carry only a number and a name, so the module always comes from the current
        /// combo text and column 0 is the parameter number.
        /// </summary>
        private void GetModuleAndPara_treeList_Device(TreeListNode node, out BackupModuleInfo deviceModule, out EdsParaItem paraItem)
        {
            deviceModule = ComboxIndexs.FirstOrDefault(x => x.Key == comboBoxEdit_Device.Text).Value;
            var paramIndex = uint.Parse(node.GetDisplayText(0));
            paraItem = deviceModule.GetParamHandling().Parameters.First(x => x.Key == paramIndex).Value;
        }

        /// <summary>
        /// Checks every backup row and then reuses the Remove handler.
        /// </summary>
        private void simpleButton_RemoveAll_Click(object sender, EventArgs e)
        {
            treeList_Backup.CheckAll();
            simpleButton_Remove_Click(sender, e);
        }

        /// <summary>
        /// Shows the default, minimum, maximum and help text of the focused backup row in the
        /// status bar. The row is resolved the same way as in GetModuleAndPara_treeList_Backup.
        /// </summary>
        private void treeList_Backup_FocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
        {
            BackupModuleInfo backupModule;
            EdsParaItem paraItem;
            // Focus can move to no node, for example after the tree is emptied.
            if (e.Node == null) return;
            var firstColumn = e.Node.GetDisplayText(0);
            var module = ComboxIndexs.FirstOrDefault(x => x.Key == firstColumn).Value;
            if (module == null)
                backupModule = EdsBackupData.Modules.FirstOrDefault(x => x.IpAddress == firstColumn);
            else
                backupModule = EdsBackupData.FindModuleInData(module);
            var paramIndex = uint.Parse(e.Node.GetDisplayText(1));
            paraItem = backupModule.Parameters.First(x => x.Key == paramIndex).Value;

            // An unlinked entry whose description file is missing shows "-" as its default instead
            // of calling GetDefault.
            if (backupModule.GetModule() == null && (!File.Exists(backupModule.EdsFilePath)))
                barButtonItem_Default.Caption = MultiLanguage.GetString("EdsParam", "DEFAULT") + "-";
            else
                barButtonItem_Default.Caption = MultiLanguage.GetString("EdsParam", "DEFAULT") + paraItem.GetDefault();
            
            barButtonItem_Min.Caption = MultiLanguage.GetString("EdsParam", "MIN") + paraItem.GetDisplayMin();
            barButtonItem_Max.Caption = MultiLanguage.GetString("EdsParam", "MAX") + paraItem.GetDisplayMax();
            barButtonItem_HelpString.Caption = MultiLanguage.GetString("EdsParam", "HELPSTR") + paraItem.HelpString;
        }

        /// <summary>
        /// Paints the first visible column's header as usual, then draws a 12x12 check box at
        /// offset 3,3 inside it. The box is checked only when every row is checked.
        /// </summary>
        private void treeList_Device_CustomDrawColumnHeader(object sender, CustomDrawColumnHeaderEventArgs e)
        {
            if (e.Column == null || e.Column.VisibleIndex != 0) return;
            var rect = new Rectangle(e.Bounds.Left + 3, e.Bounds.Top + 3, 12, 12);
            var info = (ColumnInfo)e.ObjectArgs;
            // A caption that starts left of x = 15 is moved 15 pixels right so it does not sit
            // under the drawn box.
            if (info.CaptionRect.Left < 15)
            {
                info.CaptionRect = new Rectangle(new Point(info.CaptionRect.Left + 15, info.CaptionRect.Top), info.CaptionRect.Size);
            }
            e.Painter.DrawObject(info);
            
            DrawCheckBox(e.Graphics, DeviceCheckEdit, rect, IsAllSelected((sender as TreeList).Nodes));
            // Handled stops the tree from painting the header again over the box.
            e.Handled = true;
        }

        /// <summary>
        /// Same drawing as the device-tree header, but using the backup tree's check-edit item.
        /// </summary>
        private void treeList_Backup_CustomDrawColumnHeader(object sender, CustomDrawColumnHeaderEventArgs e)
        {
            if (e.Column == null || e.Column.VisibleIndex != 0) return;
            var rect = new Rectangle(e.Bounds.Left + 3, e.Bounds.Top + 3, 12, 12);
            var info = (ColumnInfo)e.ObjectArgs;
            if (info.CaptionRect.Left < 15)
            {
                info.CaptionRect = new Rectangle(new Point(info.CaptionRect.Left + 15, info.CaptionRect.Top), info.CaptionRect.Size);
            }
            e.Painter.DrawObject(info);
            DrawCheckBox(e.Graphics, BackupCheckEdit, rect, IsAllSelected((sender as TreeList).Nodes));
            e.Handled = true;
        }

        /// <summary>
        /// Paints a standalone check box: it builds a view info for the value and bounds, lays it
        /// out against the Graphics and draws it through the item's painter, then disposes the
        /// temporary GraphicsCache.
        /// </summary>
        protected void DrawCheckBox(Graphics g, RepositoryItemCheckEdit edit, Rectangle r, bool Checked)
        {
            var viewInfo = edit.CreateViewInfo() as DevExpress.XtraEditors.ViewInfo.CheckEditViewInfo;
            var painter = edit.CreatePainter() as DevExpress.XtraEditors.Drawing.CheckEditPainter;
            viewInfo.EditValue = Checked;
            viewInfo.Bounds = r;
            viewInfo.CalcViewInfo(g);
            DevExpress.XtraEditors.Drawing.ControlGraphicsInfoArgs info = new DevExpress.XtraEditors.Drawing.ControlGraphicsInfoArgs(viewInfo, new DevExpress.Utils.Drawing.GraphicsCache(g), r);
            painter.Draw(info);
            info.Cache.Dispose();
        }

        /// <summary>
        /// Looks at top-level nodes only, which suffices because both trees are flat. An empty tree
        /// counts as not all selected, so its header box shows unchecked.
        /// </summary>
        private bool IsAllSelected(TreeListNodes nodes)
        {
            if (nodes.Count == 0)
                return false;
            foreach (TreeListNode node in nodes)
            {
                if (!node.Checked) return false;
            }
            return true;
        }

        /// <summary>
        /// Toggles a row's check on a click anywhere in the row except on a state image or in the
        /// Value column, which is left for editing. The first header is then repainted so its
        /// all-checked box follows.
        /// </summary>
        private void treeList_MouseDown(object sender, MouseEventArgs e)
        {
            TreeList tree = (TreeList)sender;
            TreeListHitInfo hit = tree.CalcHitInfo(e.Location);
            TreeListNode node = hit.Node;
            if (hit.Column == treeListColumn_Value1)
                return;
            if (hit.HitInfoType != HitInfoType.StateImage && node != null)
            {
                node.Checked = !node.Checked;
            }
            tree.InvalidateColumnHeader(tree.Columns[0]);
        }

        /// <summary>
        /// When the mouse is released inside the 12x12 box area of a column header, flips all rows.
        /// Sorting is turned off around the flip so the header click does not also sort, and
        /// HideException ends further handling of the click.
        /// </summary>
        private void treeList_MouseUp(object sender, MouseEventArgs e)
        {
            TreeList tree = sender as TreeList;
            System.Drawing.Point point = new System.Drawing.Point(e.X, e.Y);
            var hit = tree.CalcHitInfo(point);
            if (hit.Column != null)
            {
                var colinfo = tree.ViewInfo.ColumnsInfo[hit.Column];
                Rectangle r = new Rectangle(colinfo.Bounds.Left + 3, colinfo.Bounds.Top + 3, 12, 12);
                if (r.Contains(point))
                {
                    colinfo.Column.OptionsColumn.AllowSort = false;
                    EmbeddedCheckBoxChecked(tree);
                    colinfo.Column.OptionsColumn.AllowSort = true;
                    throw new DevExpress.Utils.HideException();
                }
            }
        }

        /// <summary>
        /// Unchecks all rows if every row is checked; otherwise checks all, so a partly checked
        /// tree becomes fully checked.
        /// </summary>
        private void EmbeddedCheckBoxChecked(TreeList tree)
        {
            if (IsAllSelected(tree.Nodes))
            {
                tree.UncheckAll();
                return;
            }
            tree.CheckAll();
        }

        /// <summary>
        /// Refuses every check change the tree raises this event for, leaving treeList_MouseDown
        /// and the header box to change checks by setting them directly.
        /// </summary>
        private void treeList_BeforeCheckNode(object sender, CheckNodeEventArgs e)
        {
            e.CanCheck = false;
        }

        /// <summary>
        /// Column 3 (Value) gets the shared combo editor for parameters that offer a list of
        /// choices; any other parameter gets the column's normal editor.
        /// </summary>
        private void treeList_Backup_CustomNodeCellEdit(object sender, GetCustomNodeCellEditEventArgs e)
        {
            if (e.Column.AbsoluteIndex == 3)
            {
                BackupModuleInfo backupModule;
                EdsParaItem paraItem;
                GetModuleAndPara_treeList_Backup(e.Node, out backupModule, out paraItem);

                if (paraItem.HasCombobox())
                    e.RepositoryItem = repositoryItemComboBox;
                else
                    e.RepositoryItem = null;
            }
        }

        /// <summary>
        /// The shared combo editor is refilled each time it opens, with the display texts of the
        /// focused parameter's ComboxItem entries.
        /// </summary>
        private void treeList_Backup_ShownEditor(object sender, EventArgs e)
        {
            try
            {
                BackupModuleInfo backupModule;
                EdsParaItem paramItem;
                GetModuleAndPara_treeList_Backup(treeList_Backup.FocusedNode, out backupModule, out paramItem);

                if (paramItem.HasCombobox())
                {
                    var comboBox = (ComboBoxEdit)treeList_Backup.ActiveEditor;
                    comboBox.Properties.Items.Clear();

                    foreach (var info in paramItem.ComboxItem)
                    {
                        comboBox.Properties.Items.Add(info.Value);
                    }
                }
            }
            catch
            {
                XtraMessageBox.Show("Bug treeList_ShownEditor Error");
            }
        }

        /// <summary>
        /// Validates and stores an edited value, then saves. For list parameters a refused choice
        /// resets the cell to the stored raw value. For other parameters the cell is always
        /// rewritten with the stored value's display text, so a refused entry reverts and an
        /// accepted one shows in its normalized form.
        /// </summary>
        private void treeList_Backup_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            try
            {
                BackupModuleInfo backupModule;
                EdsParaItem paramItem;
                GetModuleAndPara_treeList_Backup(treeList_Backup.FocusedNode, out backupModule, out paramItem);

                string checkResult;
                if (paramItem.HasCombobox())
                {
                    var comboBox = (ComboBoxEdit)treeList_Backup.ActiveEditor;
                    checkResult = SaveAndCheckParam(paramItem, comboBox.SelectedItem.ToString());
                    if (checkResult != "")
                    {
                        e.Node.SetValue(3, paramItem.Value);
                        XtraMessageBox.Show(checkResult, MultiLanguage.GetString("Common", "ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                else
                {
                    var value = e.Node.GetValue(3).ToString();
                    checkResult = SaveAndCheckParam(paramItem, value);
                    e.Node.SetValue(3, paramItem.GetDisplayValue(paramItem.Value));
                    if (checkResult != "")
                    {
                        XtraMessageBox.Show(checkResult, MultiLanguage.GetString("Common", "ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }

                // The working file is written even when the edit was refused; the item then still
                // holds its previous value.
                SaveToTempFile();
            }
            catch
            {
                XtraMessageBox.Show("Bug treeList_CellValueChanged Error");
            }
        }

        /// <summary>
        /// Returns "" when the value was stored, a localized error text when it was refused, and
        /// null for items that are neither list, comparable nor length-checked. On success it marks
        /// the item modified and sets ProjectInfo.IsOperated.
        /// </summary>
        private string SaveAndCheckParam(EdsParaItem paramItem, string value)
        {
            if (paramItem.HasCombobox())
            {
                try
                {
                    // Stores the key whose display text equals value; First throws when none
                    // matches, and the catch turns that into CANNOT_FIND_COMBOX.
                    paramItem.Value = (int)paramItem.ComboxItem.First(x => x.Value == value).Key;
                    paramItem.IsModified = true;
                    ProjectInfo.IsOperated = true;
                }
                catch
                {
                    return MultiLanguage.GetString("EdsParam", "CANNOT_FIND_COMBOX");
                }
            }
            else if (paramItem.IsComparableType())
            {
                try
                {
                    // The text is parsed and rendered back first, then compared against Min and
                    // Max. Values equal to a limit pass, and a parse failure also ends in the
                    // catch as OUT_OF_RANGE.
                    value = paramItem.ParseStringToValue(value).ToString();
                    if (paramItem.Min > paramItem.ParseStringToValue(value))
                    {
                        return MultiLanguage.GetString("EdsParam", "OUT_OF_RANGE");
                    }
                    else if (paramItem.Max < paramItem.ParseStringToValue(value))
                    {
                        return MultiLanguage.GetString("EdsParam", "OUT_OF_RANGE");
                    }

                    paramItem.SetValue(value);
                    paramItem.IsModified = true;
                    ProjectInfo.IsOperated = true;
                }
                catch
                {
                    return MultiLanguage.GetString("EdsParam", "OUT_OF_RANGE");
                }
            }
            else if (paramItem.IsLengthCheckable())
            {
                try
                {
                    // For length-checked items, Min and Max hold lengths as text. For example, Min
                    // "1" and Max "8" accept "abc" (3 characters) but refuse "" and any
                    // 9-character string.
                    var length = int.Parse(paramItem.Min);
                    if (value.Length < length)
                    {
                        return MultiLanguage.GetString("EdsParam", "OUT_OF_RANGE");
                    }
                    else if (value.Length > int.Parse(paramItem.Max))
                    {
                        return MultiLanguage.GetString("EdsParam", "OUT_OF_RANGE");
                    }
                    paramItem.SetValue(value);
                    paramItem.IsModified = true;
                    ProjectInfo.IsOperated = true;
                }
                catch
                {
                    return MultiLanguage.GetString("EdsParam", "OUT_OF_RANGE");
                }
            }
            else
                return null;

            // Reached only by the branches that stored the value.
            return "";
        }

        /// <summary>
        /// After a language switch, restores the remembered combo index and copies the form title
        /// to its parent. It also moves the backup check box back to the right edge of panel1 and
        /// reapplies the localized search prompts and sum text.
        /// </summary>
        private void cultureManager_UICultureChanged(System.Globalization.CultureInfo newCulture)
        {
            comboBoxEdit_Device.SelectedIndex = ComboMoxSelectIndex;
            Parent.Text = Text;
            checkBox_Backup.Location = new Point(panel1.Size.Width - checkBox_Backup.Size.Width, 5);
            searchControl1.Properties.NullValuePrompt = MultiLanguage.GetString("FileManager", "SEARCH_TEXT");
            searchControl2.Properties.NullValuePrompt = MultiLanguage.GetString("FileManager", "SEARCH_TEXT");
            UpdateSum();
        }

        /// <summary>
        /// Only the in-memory flag changes here; it reaches the working file with the next
        /// SaveToTempFile.
        /// </summary>
        private void checkBox_Backup_CheckedChanged(object sender, EventArgs e)
        {
            EdsBackupData.Enable = checkBox_Backup.Checked;
        }

        /// <summary>
        /// Linking runs first, because LoadParamInfoFromEds only touches entries that are still
        /// unlinked afterwards.
        /// </summary>
        private void CheckIfCanUpdate()
        {
            LoadDeviceFromProject();
            LoadParamInfoFromEds();
        }

        /// <summary>
        /// Replaces each unlinked entry with a new BackupModuleInfo for a project port whose IP
        /// address and description file path both match, carrying the stored parameters over.
        /// </summary>
        private void LoadDeviceFromProject()
        {
            // An indexed loop is used because entries are replaced in place while the list is
            // walked.
            for (int i = 0; i < EdsBackupData.Modules.Count; i++)
            {
                var data = EdsBackupData.Modules[i];
                if (data.GetModule() == null)
                {
                    var nodeOp = ProjectInfo.GetOperator();
                    var nodeIds = nodeOp.GetAllNodeId();
                    foreach (var id in nodeIds)
                    {
                        var modules = nodeOp.GetNode(id).GetAllModuleAry(true).ToList();
                        foreach (var module in modules)
                        {
                            for (int port = 0; port < module.PortList.Count; port++)
                            {
                                var mport = module.PortList[port];
                                if (mport.GetIPAddrStr() == data.IpAddress && data.EdsFilePath == module.DescFilePath)
                                {
                                    var info = new BackupModuleInfo(id, module, port);
                                    info.Parameters = data.Parameters;
                                    EdsBackupData.Modules[i] = info;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For unlinked entries whose description file exists, swaps the stored items for copies of
        /// the file's definitions that carry the stored values, so names and limits come from the
        /// file.
        /// </summary>
        private void LoadParamInfoFromEds()
        {
            foreach (var data in EdsBackupData.Modules)
            {
                if (data.GetModule() == null && File.Exists(data.EdsFilePath) && data.Parameters.Count != 0)
                {
                    Dictionary<uint, EdsParaItem> temp = new Dictionary<uint, EdsParaItem>();
                    foreach (var param in data.Parameters)
                    {
                        // The scan ends at the first item whose Default is already set; an entry
                        // whose first item has one is left unchanged, since temp stays empty.
                        if (param.Value.Default != null)
                            break;
                        var paraItem = data.GetParamHandling().Parameters.FirstOrDefault(x => x.Key == param.Key).Value;
                        // Cloned so the stored value is written to a copy rather than to the
                        // object GetParamHandling returned.
                        paraItem = DataHandling.DeepClone(paraItem);
                        paraItem.Value = param.Value.Value;
                        temp.Add(param.Key, paraItem);
                    }

                    if (temp.Count != 0)
                    {
                        data.Parameters.Clear();
                        data.Parameters = temp;
                    }
                }
            }
        }

        /// <summary>
        /// Writes three sections: ParaDescriptor with the enable flag and totals, DevList with one
        /// row per module giving its identity fields and its slice of the overall parameter
        /// numbering, and ParamList with every parameter in module order. For example, modules
        /// holding 3 and 2 parameters get StartNo/EndNo 0-2 and 3-4, and their ParamList rows are
        /// numbered 0 to 4.
        /// </summary>
        private void simpleButton_Export_Click(object sender, EventArgs e)
        {
            var saveDialog = new SaveFileDialog
            {
                Title = Resource.Resx.MultiLanguage.GetString("EdsParam", "EXPORT"),
                Filter = "Text File (.csv) | *.csv"
            };
            if (saveDialog.ShowDialog() == DialogResult.OK)
            {
                string filename = saveDialog.FileName;
                if (filename != "")
                {
                    using (var fs = new StreamWriter(filename))
                    {
                        fs.WriteLine("ParaDescriptor");
                        fs.WriteLine("Version,Enable,DevNo,ParaNo,Reserved");
                        var enable = "";
                        if (EdsBackupData.Enable)
                            enable = "1";
                        else
                            enable = "0";
                        // Version 0, enable as 1 or 0, module count, total parameter count,
                        // reserved 0.
                        fs.WriteLine("0," + enable + "," + EdsBackupData.Modules.Count + "," + (EdsBackupData.Modules.Sum(x => x.Parameters.Count)) + ",0");
                        fs.WriteLine("DevList");
                        fs.WriteLine("IP,VendorCode,ProType,ProCode,MajRev,MinRev,Count,reserved,StartNo,EndNo,Cycle,Tout");
                        var sum = 0;
                        var allParameters = new List<EdsParaItem>();
                        foreach (var info in EdsBackupData.Modules)
                        {
                            allParameters.AddRange(info.Parameters.Values);
                            // A module with no parameters gets EndNo one below StartNo; for
                            // example, at sum 3 it writes 3 and 2.
                            fs.WriteLine(  info.GetIpAddr() + "," +
                                                info.GetVendor() + "," +
                                                info.GetProductType() + "," +
                                                info.GetProductCode() + "," +
                                                info.GetMajVer() + "," +
                                                info.GetMinVer() + "," +
                                                info.Parameters.Count + "," +
                                                "0," +
                                                sum + "," +
                                                (sum + info.Parameters.Count - 1) + ",0,0");
                            sum += info.Parameters.Count;
                        }
                        fs.WriteLine("ParamList");
                        fs.WriteLine("No,EdsNo,dataType,DataSize,PathLen,Path,Data,Reserved");
                        var fileIndex = 0;
                        foreach (var param in allParameters)
                        {
                            // The Data column holds the raw stored Value, not its display text.
                            fs.WriteLine(fileIndex + "," +
                                         param.Number   + "," +
                                         param.DataType + "," +
                                         param.DataSize + "," +
                                         param.LinkPathSize + "," +
                                         param.LinkPath + "," +
                                         param.Value + "," +
                                         "0");

                            ++fileIndex;
                        }
                        fs.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Replaces all modules with those in a CSV of the Export layout, then saves and reloads.
        /// Imported modules start unlinked, with an IP and a built description file path; ReLoad
        /// links those that match project ports.
        /// </summary>
        private void simpleButton_Import_Click(object sender, EventArgs e)
        {
            var openDialog = new OpenFileDialog
            {
                Title = Resource.Resx.MultiLanguage.GetString("EdsParam", "IMPORT"),
                Filter = "Text File (.csv) | *.csv"
            };
            if (openDialog.ShowDialog() != DialogResult.OK)
                return;
            var filename = openDialog.FileName;
            if (string.IsNullOrEmpty(filename)) return;

            // Existing modules are discarded before the file is read.
            EdsBackupData.Modules.Clear();
            using (var fs = new StreamReader(filename))
            {
                var msgList = new List<OutputMessage>();
                while (!fs.EndOfStream)
                {
                    Csv csv = new Csv();
                    csv.getline(fs.ReadLine());
                    if (csv.getfield(0) == "ParaDescriptor")
                    {
                        csv.getline(fs.ReadLine()); //Head
                        csv.getline(fs.ReadLine()); //Version,Enable,DevNo,ParaNo,Reserved
                        // Any enable field other than "0" counts as enabled.
                        EdsBackupData.Enable = (csv.getfield(1) != "0");
                        // Reads on, so the DevList check below sees the next section header on the
                        // same pass.
                        csv.getline(fs.ReadLine());
                    }

                    // Parameter count per module from DevList, in file order; it is used to split
                    // the ParamList rows among the modules.
                    var deviceParamCount = new List<int>();
                    if (csv.getfield(0) == "DevList")
                    {
                        csv.getline(fs.ReadLine()); //Head
                        csv.getline(fs.ReadLine()); //Information
                        while (csv.getfield(0) != "ParamList")
                        {
                            var EDSPath = ProjectInfo.GetEdsPath();
                            // Fields 1 to 5 (vendor, product type, product code, major and minor
                            // revision) are each written as four hex digits and appended to the
                            // EDS folder path. For example, 1, 12, 160, 1 and 2 give
                            // "0001000C00A000010002.eds".
                            for (int i = 1; i <= 5; i++)
                            {
                                EDSPath += int.Parse(csv.getfield(i)).ToString("X4");
                            }
                            EDSPath += ".eds";
                            var info = new BackupModuleInfo(csv.getfield(0), EDSPath);
                            info.Parameters = new Dictionary<uint, EdsParaItem>();
                            EdsBackupData.Modules.Add(info);
                            // Field 6 is the module's parameter count.
                            deviceParamCount.Add(int.Parse(csv.getfield(6)));
                            csv.getline(fs.ReadLine());
                        }
                    }
                    if (csv.getfield(0) == "ParamList")
                    {
                        csv.getline(fs.ReadLine()); //Head
                        csv.getline(fs.ReadLine()); //Information
                        var paramIndex = 0;
                        var deviceIndex = 0;
                        // Rows are read until the total of all DevList counts has been consumed.
                        var remaining = deviceParamCount.Sum();
                        while (remaining > 0)
                        {
                            // Modules with a count of 0 receive no rows and are skipped.
                            while (deviceParamCount[deviceIndex] == 0)
                                ++deviceIndex;
                            var module = EdsBackupData.Modules[deviceIndex];
                            EdsParaItem paramItem;
                            // With the description file present, the definition with the row's
                            // EdsNo is copied and given the row's Data value. Any failure in
                            // lookup, copying or parsing is recorded as an output message instead.
                            if (File.Exists(module.GetEdsFilePath()))
                            {
                                var edsNo = uint.Parse(csv.getfield(1));
                                try
                                {
                                    paramItem = module.GetParamHandling().Parameters.FirstOrDefault(x => x.Key == edsNo).Value;
                                    paramItem = DataHandling.DeepClone(paramItem);
                                    paramItem.Value = long.Parse(csv.getfield(6));
                                    EdsBackupData.AddParameter(module, edsNo, paramItem);
                                }
                                catch
                                {
                                    var parser = EdsParser.GetInstance();
                                    string name;
                                    parser.ReadString(module.GetEdsFilePath(), "Device", "ProdName", "", out name);
                                    string location = name;
                                    if (module.GetModule() != null)
                                    {
                                        location = location + " (" + module.GetModule().Name + ")";
                                    }
                                    var t = new OutputMessage
                                    {
                                        Description = MultiLanguage.GetString("EdsParam", "CANNOT_FIND_PARAM"),
                                        Location = location + " | " + MultiLanguage.GetString("EdsParam", "PARA") + " " + edsNo.ToString(),
                                        Category = MultiLanguage.GetString("EdsParam", "IMPORT"),
                                        Tag = edsNo.ToString()
                                    };
                                    msgList.Add(t);
                                }
                            }
                            else
                            {
                                // Without the file, the item is built from the CSV columns alone
                                // and given default limits.
                                paramItem = new EdsParaItem()
                                {
                                    Number = uint.Parse(csv.getfield(1)),
                                    DataType = int.Parse(csv.getfield(2)),
                                    DataSize = uint.Parse(csv.getfield(3)),
                                    LinkPathSize = uint.Parse(csv.getfield(4)),
                                    LinkPath = csv.getfield(5),
                                    Value = long.Parse(csv.getfield(6))
                                };
                                paramItem.SetDefaultMin();
                                paramItem.SetDefaultMax();

                                EdsBackupData.AddParameter(module, paramItem.Number, paramItem);
                            }

                            // paramIndex counts rows within the current module and moves to the
                            // next module once it reaches that module's count. For example, counts
                            // [2, 0, 1] put rows 1-2 in module 0, skip module 1, and put row 3 in
                            // module 2.
                            --remaining;
                            ++paramIndex;
                            if (paramIndex == deviceParamCount[deviceIndex])
                            {
                                paramIndex = 0;
                                ++deviceIndex;
                            }
                            // A file shorter than its counts stops here instead of reading past
                            // the end.
                            if (fs.EndOfStream)
                                break;
                            csv.getline(fs.ReadLine());
                        }
                    }
                }
                if (msgList.Count != 0)
                {
                    OutputMsgWindow.AddMessages(msgList);
                    XtraMessageBox.Show(MultiLanguage.GetString("Main", "ERROR_TO_OUTPUTMSG"), MultiLanguage.GetString("Common", "ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    OutputMsgWindow.Show();
                }
                // Saved first, because ReLoad reads the working file back in and displays that.
                SaveToTempFile();
                ReLoad();
            }
        }

        private void UpdateSum()
        {
            var para = MultiLanguage.GetString("EdsParam", "BAR_SUM");
            para = para.Replace("{@DevCnt}", EdsBackupData.Modules.Count.ToString());
            para = para.Replace("{@ParaCnt}", EdsBackupData.Modules.Sum(x => x.Parameters.Count).ToString());
            barButtonItem_Sum.Caption = para;
        }
        #endregion
    }
}
