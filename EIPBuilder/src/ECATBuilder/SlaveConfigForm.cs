/*
 * Edits one slave node's settings, kept in a per-device INI file, across tabs for general data,
 * PDO mapping, I/O symbol mapping, CoE init commands, parameters and distributed-clock options.
 * Selecting a tab rebuilds that page from the INI, the device database and NodeECAT. Leaving any
 * page calls Save, which writes back only what the selected tab owns: the node id or the PDO
 * sync-manager choices. I/O symbols and comments live in the shared TagForIsp.IoMappingDic, which
 * is keyed per mapped entry and is trimmed or refilled whenever PDOs are checked, unchecked or
 * deleted. Parameter transfers build fixed-layout binary records, send them through
 * ECATCommunication, then poll ReceiveData until every returned status is zero or a per-parameter
 * time budget runs out.
 */
#region Using directives
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using ECATBuilder.Communication;
using Obledex.ESIPaser;
using Obledex.ESIPaser.EntityController;
using Obledex.ESIPaser.EntityDataModel;
using DevExpress.XtraEditors;
using DevExpress.XtraSplashScreen;
using MergeCellTreeList;
using EIPBuilder.Utility;
using Delta.IO;
using Resource.Resx;
#endregion

namespace ECATBuilder
{
    public partial class SlaveConfigForm : DevExpress.XtraEditors.XtraForm
    {
        #region field
        #region static filed
        /// <summary>
        /// Column positions in IOMapping_TreeList, in the order InitializeComponent adds them: Name
        /// 0, Datatype 1, Offset 2, Size 3, Variables (symbol) 4, Comment 5, Key 6. Reordering the
        /// designer columns means changing these numbers too.
        /// </summary>
        private static readonly int IO_MAPPING_COL_SYMBOL = 4;
        private static readonly int IO_MAPPING_COL_COMMENT = 5;
        private static readonly int IO_MAPPING_COL_KEY = 6;
        /// <summary>
        /// Column positions in treeList_Parameter: Index 0, Name 1, Flags 2, Type 3, Value 4. The
        /// index cell holds text such as "0x6040:000", which the handlers split on ':' and parse as
        /// hex.
        /// </summary>
        private static readonly int CURR_INDEX = 0;
        private static readonly int CURR_FLAGS = 2; // "Access/Flags"
        private static readonly int CURR_DATATYPE = 3;
        private static readonly int CURR_VALUE = 4;

        /// <summary>
        /// Cache shared by all instances of this form and keyed by the path from
        /// ProjectInfo.GetEcatDbPath, so a database file is opened once and reused by later forms.
        /// The constructor creates it lazily.
        /// </summary>
        private static Dictionary<string, ModelEsiOperator> DeviceDbDictionary = null;

        /// <summary>
        /// Column 2 of treeList_InitCmd holds the "0xINDEX:SUB" text, and column 6 holds the INI
        /// section name that edit and delete act on.
        /// </summary>
        private static int INITCMD_INDEX = 2;
        private static int INITCMD_SECTION = 6;

        /// <summary>
        /// Column 0 of a PDO root row holds "name,sm", and the checkbox state is read from its last
        /// comma part. Column 3 holds the INI section of the PDO or entry.
        /// </summary>
        private static int PDO_MAPPING_COL_NAME_AND_SM = 0;
        private static int PDO_MAPPING_COL_SECTION_NAME = 3;
        #endregion

        /// <summary>
        /// Focused row of the init-command list, or null when the list is empty. ShowInitCmdsButton
        /// enables Edit and Delete from it. GetParaFocusNode also writes it with the parameter
        /// list's focused row.
        /// </summary>
        private DevExpress.XtraTreeList.Nodes.TreeListNode InitCmdNode;
        /// <summary>
        /// CoE init commands this node already has in a freshly generated ENI. They are refilled
        /// before each add or edit dialog and handed over by ref. bt_Delete_Click removes entries
        /// whose index and sub-index match.
        /// </summary>
        private List<CoeInitCmdInfo> coeInitCmdList;
        /// <summary>
        /// Time budget for ReceiveData. Callers restart sw and zero total before the first poll,
        /// and each poll adds the elapsed milliseconds into total.
        /// </summary>
        private System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
        private long total;
        /// <summary>
        /// A new instance is created before each transfer. ReceiveData and ParameterDownload use
        /// whichever instance was last assigned, so it must be set before they run.
        /// </summary>
        private ECATCommunication ECATComm;
        /// <summary>
        /// Object name and flags text per object index, built once in the constructor.
        /// CreateParameterTreeList looks rows up in it by index.
        /// </summary>
        private List<MyObj> ListFindObj;

        private EIPBuilder.NWForm NwForm { get; set; }
        private NodeECAT NodeECAT { get; set; }
        private Delta.IO.Ini DeviceIni { get; set; }
        private ModelEsiOperator DeviceDb { get; set; }

        /// <summary>
        /// Set by GetFocusNode: the PDO list that last had focus, its focused row, and the PDO root
        /// of that row. The root is the row itself for a root row, or its parent for an entry row.
        /// </summary>
        private MergeCellTreeList.CellMergeTreeList CurrFocusTreelist;
        private DevExpress.XtraTreeList.Nodes.TreeListNode CurrFocusTreeListNode;
        private DevExpress.XtraTreeList.Nodes.TreeListNode RootOfCurrFocusTreeListNode;

        /// <summary>
        /// True only while the constructor loads the stored node id into numUpDown_NodeId, so the
        /// ValueChanged it raises is ignored.
        /// </summary>
        private bool IsNodeIdFirstAssign = true;
        /// <summary>
        /// Node id before the user's change. It is captured from NodeECAT at the start of each
        /// change and used both to revert a duplicate and to rename I/O mapping keys.
        /// </summary>
        private uint OriginalAddr;
        /// <summary>
        /// Set just before a duplicate id is reverted, so the ValueChanged raised by that revert is
        /// skipped once and then cleared.
        /// </summary>
        private bool CheckDuplicateNodeID;

        /// <summary>
        /// Sync-manager numbers that mark a PDO as in use: 3 for inputs (TxPdo) and 2 for outputs
        /// (RxPdo). A root row whose "name,sm" ends in either number shows as checked.
        /// </summary>
        private int InputSm = 3, OutputSm = 2;

        /// <summary>
        /// Path of this device's INI file. It locates the database, and its file name becomes the
        /// resource id reported on a node id change.
        /// </summary>
        private string IniPath;
        #endregion

        #region method
        #region InitCommands
        /// <summary>
        /// Rebuilds the init-command list from the comma-separated section names in
        /// Device/InitCmdSections. It skips sections whose Symbol contains "Remove" and tags the
        /// rows that came with the device as "original", so delete knows how to remove them.
        /// </summary>
        private void CreateInitCmdTreeList()
        {
            treeList_InitCmd.ClearNodes();

            // An empty or missing list leaves the tree cleared and adds no rows.
            string sectionString = DeviceIni.ReadString("Device", "InitCmdSections", "", 1000);
            if (String.IsNullOrWhiteSpace(sectionString))
            {
                return;
            }

            string[] sectionArray = sectionString.Split(',');
            for (int i = 0; i < sectionArray.Length; i++)
            {
                string symbol = DeviceIni.ReadString(sectionArray[i], "Symbol", "", 1000);
                // "Remove" in Symbol is a soft delete. The section stays in the INI but is no
                // longer shown.
                if (symbol.Contains("Remove"))
                {
                    continue;
                }

                string myNativeInitCmd = DeviceIni.ReadString(sectionArray[i], "MyNativeInitCmd", "", 1000);
                // Only the exact text "T" marks a command as native. Any other value is treated as
                // one the user added, and such commands are fully deleted from the INI.
                bool isMyNativeInitCmd = myNativeInitCmd == "T";
                // A missing Index or SubIndex reads as -1, which converts to the hex text
                // "FFFFFFFF" in the index column.
                int currIndex = DeviceIni.ReadInteger(sectionArray[i], "Index", -1);
                int currSubIndex = DeviceIni.ReadInteger(sectionArray[i], "SubIndex", -1);
                string trans = DeviceIni.ReadString(sectionArray[i], "Transition", "", 1000);
                trans = ShowTrans(trans);
                string value = DeviceIni.ReadString(sectionArray[i], "Data", "", 1000);
                string dataType = DeviceIni.ReadString(sectionArray[i], "Type", "", 1000);
                // When the data type has an enumeration, the stored number is replaced by its enum
                // text below.
                List<string> strArray = DeviceDb.GetDataTypeEnumInfoList(dataType);
                if (!String.IsNullOrWhiteSpace(value))
                {
                    value = Obledex.ESIPaser.Utility.GetValueFromDataType(dataType, value).ToString();
                }
                else
                {
                    value = String.Empty;
                }

                // The enum value is turned into a list position. For example, "02" becomes "2" and
                // shows strArray[2], and "000" trims to empty and becomes "0". Text that does not
                // parse leaves index 0, because TryParse writes 0 on failure.
                if (strArray != null && strArray.Count > 0)
                {
                    value = value.TrimStart('0'); // 09 => 9
                    if (value == String.Empty)
                    {
                        value = "0";
                    }
                    int index = -1;
                    int.TryParse(value, out index);
                    value = strArray[index];
                }

                string comment = DeviceIni.ReadString(sectionArray[i], "Comment", "", 1000);

                // Row layout: transition text, fixed protocol "CoE", index as upper-case hex with
                // the sub-index padded to three digits, value, comment, fixed access "RW", and the
                // section name. For example, index 0x6060 with sub-index 0 shows "0x6060:000".
                DevExpress.XtraTreeList.Nodes.TreeListNode childNode = treeList_InitCmd.AppendNode(new object[] { trans, "CoE", "0x"
                    + Convert.ToString(currIndex, 16).ToUpper()
                    + ":" + Convert.ToString(currSubIndex, 16).ToUpper().PadLeft(3, '0'),
                    value, comment, "RW", sectionArray[i] }, null);

                // The "original" tag makes bt_Delete_Click mark the section as removed instead of
                // deleting it.
                if (isMyNativeInitCmd)
                {
                    childNode.Tag = "original";
                }
            }
        }

        /// <summary>
        /// Expands two-letter state-transition codes into readable text. For example, "IP,PS,"
        /// first becomes "IP,Pre-Op-&gt;Safe-Op," and then "Init-&gt;Pre-Op,Pre-Op-&gt;Safe-Op,",
        /// and the trims below drop the trailing comma.
        /// </summary>
        private string ShowTrans(string trans)
        {
            if (trans.Contains("PS"))
            {
                trans = trans.Replace("PS", "Pre-Op->Safe-Op");
            }
            if (trans.Contains("SO"))
            {
                trans = trans.Replace("SO", "Safe-Op->Op");
            }
            if (trans.Contains("IP"))
            {
                trans = trans.Replace("IP", "Init->Pre-Op");
            }
            if (trans.Contains("SP"))
            {
                trans = trans.Replace("SP", "Safe-Op->Pre-Op");
            }
            if (trans.Contains("OS"))
            {
                trans = trans.Replace("OS", "Op->Safe-Op");
            }
            // Spaces are trimmed before commas, so a list ending in ", " also loses its separator.
            trans = trans.TrimEnd(' ');
            trans = trans.TrimEnd(',');
            return trans;
        }

        /// <summary>
        /// Both focus events run the same refresh, so the buttons follow the focused row however it
        /// was reached.
        /// </summary>
        private void treeList_InitCmd_AfterFocusNode(object sender, DevExpress.XtraTreeList.NodeEventArgs e)
        {
            GetInitCmdsFocusNode();
            ShowInitCmdsButton();
        }

        private void treeList_InitCmd_FocusedNodeChanged(object sender, DevExpress.XtraTreeList.FocusedNodeChangedEventArgs e)
        {
            GetInitCmdsFocusNode();
            ShowInitCmdsButton();
        }

        /// <summary>
        /// Only Delete and Edit depend on a focused row. New and Copy stay enabled.
        /// </summary>
        private void ShowInitCmdsButton()
        {
            if (InitCmdNode == null)
            {
                btnInitCmdDelete.Enabled = false;
                btnInitCmdEdit.Enabled = false;
                return;
            }
            else
            {
                btnInitCmdDelete.Enabled = true;
                btnInitCmdEdit.Enabled = true;
            }
        }

        /// <summary>
        /// A list with no rows yields null, which disables the row buttons. Otherwise the list's
        /// focused row is used.
        /// </summary>
        private void GetInitCmdsFocusNode()
        {
            if (treeList_InitCmd.HasFocus)
            {
                InitCmdNode = treeList_InitCmd.FocusedNode;
            }
            else if (treeList_InitCmd.AllNodesCount == 0)
            {
                InitCmdNode = null;
            }
            else
            {
                InitCmdNode = treeList_InitCmd.FocusedNode;
            }
        }

        /// <summary>
        /// Opens the add dialog. A fresh ENI is generated first, so coeInitCmdList lists the
        /// commands the node already has when it is handed to the dialog. The list is reloaded from
        /// the INI only when the dialog returns OK.
        /// </summary>
        private void bt_New_Click(object sender, System.EventArgs e)
        {
            // splash
            splashScreenManager.ShowWaitForm();
            AddCoEInitCommandForm frm = new AddCoEInitCommandForm(NwForm, InitSettingMode.Add);
            // The ENI is written to tempENI.xml under the project's ENIBuilder\ENI folder. That
            // file is overwritten on every add or edit.
            IsDuplicateInitCmdFromENI(EIPBuilder.Utility.ProjectInfo.EcatProjectPath + "\\ENIBuilder\\ENI\\tempENI.xml");
            frm.InitCmdAttach(DeviceIni, DeviceDb, null, ref coeInitCmdList);

            // The wait form stays up until this modal dialog returns.
            DialogResult result = frm.ShowDialog();
            // splash
            splashScreenManager.CloseWaitForm();
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                CreateInitCmdTreeList();
            }
        }

        /// <summary>
        /// Same flow as bt_New_Click, but passes the focused row's INI section so the dialog edits
        /// that command. The button is enabled only while InitCmdNode is set.
        /// </summary>
        private void bt_Edit_Click(object sender, System.EventArgs e)
        {
            // splash
            splashScreenManager.ShowWaitForm();
            // Column 6 holds the section name written by CreateInitCmdTreeList.
            string section = InitCmdNode.GetValue(INITCMD_SECTION).ToString();

            AddCoEInitCommandForm frm = new AddCoEInitCommandForm(NwForm, InitSettingMode.Edit);
            IsDuplicateInitCmdFromENI(EIPBuilder.Utility.ProjectInfo.EcatProjectPath + "\\ENIBuilder\\ENI\\tempENI.xml");
            frm.InitCmdAttach(DeviceIni, DeviceDb, section, ref coeInitCmdList);

            DialogResult result = frm.ShowDialog();
            // splash
            splashScreenManager.CloseWaitForm();
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                CreateInitCmdTreeList();
            }
        }

        /// <summary>
        /// After confirmation, removes the focused command from coeInitCmdList and from the INI,
        /// then reloads the list.
        /// </summary>
        private void bt_Delete_Click(object sender, System.EventArgs e)
        {
            DialogResult result = XtraMessageBox.Show(MultiLanguage.GetString("ECATSlave", "DeleteInit") + "?", MultiLanguage.GetString("Common", "WARNING") + "!",
                 MessageBoxButtons.OKCancel, MessageBoxIcon.Question);

            if (result == System.Windows.Forms.DialogResult.OK)
            {
                string idxStr = InitCmdNode.GetValue(INITCMD_INDEX).ToString();
                // Convert.ToInt32 with base 16 accepts the "0x" prefix. For example, "0x6060:000"
                // splits into 0x6060 and 0.
                int index = Convert.ToInt32(idxStr.Split(':')[0], 16);
                int subIndex = Convert.ToInt32(idxStr.Split(':')[1], 16);
                string section = InitCmdNode.GetValue(INITCMD_SECTION).ToString();

                // Every cached entry with the same index and sub-index is removed, not just the
                // first.
                coeInitCmdList.RemoveAll(delegate (CoeInitCmdInfo i)
                {
                    return i.Index == index && i.SubIndex == subIndex;
                });

                // Native commands are only marked "Remove", so CreateInitCmdTreeList hides them
                // while the section stays.
                if (InitCmdNode.Tag != null && InitCmdNode.Tag.ToString() == "original")
                {
                    DeviceIni.WriteString(section, "Symbol", "Remove");
                }
                else
                {
                    // Commands the user added are taken out of InitCmdSections and their section
                    // is deleted. For example, "A,B,C" without B is rebuilt as "A,C," and trimmed
                    // to "A,C".
                    List<string> sectionList = DeviceIni.ReadString("Device", "InitCmdSections", "", 1000).Split(',').ToList();

                    sectionList.Remove(section);

                    string value = string.Empty;
                    foreach (string sect in sectionList)
                    {
                        value += sect + ",";
                    }
                    value = value.Trim(',');

                    DeviceIni.WriteString("Device", "InitCmdSections", value);
                    DeviceIni.DeleteSection(section);
                }

                CreateInitCmdTreeList();
            }
        }

        /// <summary>
        /// Regenerates the network ENI at the given path through NwForm, then fills coeInitCmdList
        /// with this node's CoE init commands from it. Needs NodeECAT.NodeId to have a value.
        /// </summary>
        private void IsDuplicateInitCmdFromENI(string eniFilePath)
        {
            NwForm.GenerateEni(eniFilePath);

            coeInitCmdList.Clear();
            // The list is cleared first, so it reflects only the ENI just written.
            ENI.GetCoeInitCmds(eniFilePath, NodeECAT.NodeId.Value, ref coeInitCmdList);
        }

        /// <summary>
        /// Opens the copy dialog for this device, identified by vendor id, product code and
        /// revision from the INI.
        /// </summary>
        private void btnInitCmdCopy_Click(object sender, System.EventArgs e)
        {
            // Each value falls back to 0 when the INI key is missing.
            int vendorId = DeviceIni.ReadInteger("Vendor", "Id", 0);
            int productCode = DeviceIni.ReadInteger("Device", "ProductCode", 0);
            int revisionNo = DeviceIni.ReadInteger("Device", "RevisionNo", 0);

            CopyInitCmdForm frm = new CopyInitCmdForm();
            frm.CopyInitCmdAttach(NodeECAT.NodeId, DeviceIni, vendorId, productCode, revisionNo);
            DialogResult result = frm.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                CopyInitCmdForm();
            }
        }

        private void CopyInitCmdForm()
        {
        }
        #endregion

        #region IO Mapping
        /// <summary>
        /// Appends one I/O mapping row per mapped entry of every in-use PDO of the given direction.
        /// Offsets are in bytes and accumulate across all of that direction's PDOs, starting at 0
        /// for each call. The caller clears the tree first, because this only appends.
        /// </summary>
        private void CreateIOMappingTreeList(PdoType type)
        {
            // 第一步: In/Out
            string sectionList = type == PdoType.TxPdo
                ? DeviceIni.ReadString("Device", "TxPdoSections", "", 1024)
                : DeviceIni.ReadString("Device", "RxPdoSections", "", 1024);

            // An empty section list splits into one empty name. Its Sm reads as -1, so it is
            // skipped.
            string[] sectionArray = sectionList.Split(',');
            float offset = 0;
            string productName = DeviceIni.ReadString("Device", "Type", "", 1024);
            foreach (string section in sectionArray)
            {
                // A PDO counts only if its Sm equals InputSm or OutputSm. SavePdoMappingToIni
                // writes that number for checked PDOs and a blank for unchecked ones.
                int sm = DeviceIni.ReadInteger(section, "Sm", -1);
                if (sm == -1)
                {
                    continue;
                }

                if (sm != InputSm && sm != OutputSm)
                {
                    // 因為 Sm0 & Sm1 不會是做input/output, 而 Sm4 & Sm5 會被強制送成false
                    continue;
                }

                // Symbol is read only for the "Remove" test. The row text uses the PDO's Name.
                string name = DeviceIni.ReadString(section, "Symbol", "", 500);
                if (name.Contains("Remove"))
                {
                    continue;
                }

                // Index is the PDO's own object index. Together with the entry index and
                // sub-index, it forms the mapping key.
                name = DeviceIni.ReadString(section, "Name", "", 500);
                int index = DeviceIni.ReadInteger(section, "Index", -1);

                // 第二步: Mapping
                sectionList = DeviceIni.ReadString(section, "EntrySections", "", 1024);
                string[] entrySectionArray = sectionList.Split(',');
                foreach (string sectionEntry in entrySectionArray)
                {

                    string symbol = DeviceIni.ReadString(sectionEntry, "Symbol", "", 500);
                    if (symbol.Contains("Remove"))
                    {
                        continue;
                    }

                    int subIdx = DeviceIni.ReadInteger(sectionEntry, "Index", -1);
                    int subIndex = DeviceIni.ReadInteger(sectionEntry, "SubIndex", -1);
                    // BitLen is turned into bytes as a float, so sub-byte entries keep fractions.
                    // For example, entries of 16, 8 and 1 bits get offsets 0, 2 and 3 and sizes 2,
                    // 1 and 0.125 bytes.
                    float length = DeviceIni.ReadInteger(sectionEntry, "BitLen", 0);
                    length = length / 8;
                    string type1 = DeviceIni.ReadString(sectionEntry, "DataType", "", 500);
                    string name2 = DeviceIni.ReadString(sectionEntry, "name", "", 500);

                    // The shown name is device type, node id in brackets, PDO name and entry name,
                    // joined by dots.
                    string objString = productName + "[" + NodeECAT.NodeId + "]." + name + "." + name2;
                    string inOut = (type == PdoType.TxPdo) ? "IN:" : "OUT:";
                    // The key has the form "nodeId.pdoIndex.entryIndex.subIndex" in decimal, for
                    // example "1001.6656.28672.1". The same text is stored in the hidden Key
                    // column and used by the edit handlers.
                    string key = NodeECAT.NodeId + "." + index + "." + subIdx + "." + subIndex;
                    // Symbol and comment come from the shared mapping dictionary, so an entry for
                    // this key is expected to exist before the tab is shown.
                    string iomSymbol = TagForIsp.IoMappingDic[key].Symbol;
                    string iomComment = TagForIsp.IoMappingDic[key].Comment;
                    IOMapping_TreeList.AppendNode(new object[] { objString, type1, inOut + " " + offset, length + " bytes", iomSymbol, iomComment, key }, null);
                    offset += length;
                }
            }
        }

        /// <summary>
        /// Writes a user's symbol or comment edit back into TagForIsp.IoMappingDic, using the row's
        /// Key column to find the entry.
        /// </summary>
        private void IOMapping_TreeList_CellValueChanged(object sender, DevExpress.XtraTreeList.CellValueChangedEventArgs e)
        {
            string newValue = e.Value.ToString();
            // The column Tag set in the designer ("symbol" or "comment") decides which field is
            // updated.
            string colContent = (string)e.Column.Tag;
            string key = e.Node.GetValue(IO_MAPPING_COL_KEY).ToString();
            // Comments are stored without any check.
            if (colContent.Contains("comment"))
            {
                TagForIsp.IoMappingDic[key].Comment = e.Value.ToString();
                ProjectInfo.IsOperated = true;
            }
            else
            {
                // Symbols go through UpdateSymbolIOMappingDic, which decides whether the new text
                // is accepted. Only an accepted symbol marks the project as changed.
                bool isNewValid = TagForIsp.UpdateSymbolIOMappingDic(key, e.Value.ToString());
                if (!isNewValid)
                {
                    string errMsg = MultiLanguage.GetString("SlaveConfig", "ErrorSymbol");
                    XtraMessageBox.Show(errMsg, "ECAT Builder", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    // A rejected symbol is replaced in the cell by the one the dictionary still
                    // holds.
                    e.Node.SetValue(IO_MAPPING_COL_SYMBOL, TagForIsp.IoMappingDic[key].Symbol);
                }
                else
                {
                    ProjectInfo.IsOperated = true;
                }
            }
        }

        /// <summary>
        /// Returns false when any mapping entry already uses newTag as its DeviceName or Symbol,
        /// and true otherwise. The first argument is not read.
        /// </summary>
        private bool CheckTagRule(string variableOrComment, string newTag)
        {
            foreach (KeyValuePair<string, IOMappingInfo> item in TagForIsp.IoMappingDic)
            {
                if (item.Value.DeviceName == newTag)
                {
                    return false;
                }
                else if (item.Value.Symbol == newTag)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Gives every top-level row whose symbol is empty a generated one and leaves existing
        /// symbols untouched. Each symbol is validated like a manual edit, and a rejected one is
        /// shown blank.
        /// </summary>
        private void btn_autoFillSymbol_Click(object sender, System.EventArgs e)
        {
            foreach (DevExpress.XtraTreeList.Nodes.TreeListNode node in IOMapping_TreeList.Nodes)
            {
                string symbol = node.GetValue(IO_MAPPING_COL_SYMBOL).ToString();
                // Only empty symbols are filled, so running this twice changes nothing the second
                // time.
                if (string.IsNullOrEmpty(symbol))
                {
                    string key = node.GetValue(IO_MAPPING_COL_KEY).ToString();
                    // The base is "_" + node id + "_" + entry name. For example, node 1001 and
                    // "Status Word.Bit 0" give "_1001_Status Word.Bit 0".
                    string tag = "_" + TagForIsp.IoMappingDic[key].NodeID.ToString() + "_" + TagForIsp.IoMappingDic[key].Name.ToString();
                    tag = tag.Replace("\'", "_"); // '
                    tag = tag.Replace(".", "_");
                    tag = tag.Replace(" ", "_");
                    // After quotes, dots and spaces become '_', repeated underscores collapse to
                    // one, so the example becomes "_1001_Status_Word_Bit_0".
                    while (tag.Contains("__"))
                    {
                        tag = tag.Replace("__", "_");
                    }
                    // Symbols are capped at 40 characters. Trailing underscores left by the cut
                    // are dropped, so the result can be shorter than 40.
                    if (tag.Length > 40)
                    {
                        tag = tag.Substring(0, 40);
                        tag = tag.TrimEnd('_');
                    }


                    // A message box appears for each rejected symbol, so several failures show
                    // several boxes.
                    bool isNewValid = TagForIsp.UpdateSymbolIOMappingDic(key, tag);
                    if (!isNewValid)
                    {
                        string errMsg = MultiLanguage.GetString("SlaveConfig", "ErrorSymbol");
                        XtraMessageBox.Show(errMsg, "ECAT Builder", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        node.SetValue(IO_MAPPING_COL_SYMBOL, "");
                    }
                    else
                    {
                        node.SetValue(IO_MAPPING_COL_SYMBOL, tag);
                    }
                }
            }
            // The project is marked changed even if no row was empty.
            ProjectInfo.IsOperated = true;
        }

        /// <summary>
        /// Empties the symbol of every top-level row, both in the shared dictionary and in the
        /// grid. Comments are kept.
        /// </summary>
        private void btn_ClearSymbol_Click(object sender, System.EventArgs e)
        {
            foreach (DevExpress.XtraTreeList.Nodes.TreeListNode node in IOMapping_TreeList.Nodes)
            {
                string key = node.GetValue(IO_MAPPING_COL_KEY).ToString();
                TagForIsp.IoMappingDic[key].Symbol = string.Empty;
                node.SetValue(IO_MAPPING_COL_SYMBOL, "");
            }
            ProjectInfo.IsOperated = true;
        }
        #endregion

        #region Parameter
        /// <summary>
        /// Builds the name and flags lookup used by the parameter page from the device database's
        /// object list, keeping only objects that have an index.
        /// </summary>
        private List<MyObj> GetListFindObj()
        {
            List<MyObj> objList = new List<MyObj>();

            List<ObjectType> objInfoList = DeviceDb.GetObjectList();

            foreach (ObjectType objectInfo in objInfoList)
            {
                MyObj myobj = new MyObj();
                // Index is parsed as a decimal number. A blank index gives -1, and that object is
                // skipped below.
                myobj.index = string.IsNullOrWhiteSpace(objectInfo.Index) ? -1 : Int32.Parse(objectInfo.Index);

                // An object without an index is skipped, and the scan goes on with the next one.
                if (myobj.index == -1)
                {
                    continue;
                }

                // The first name entry of the object is used as its display name.
                myobj.strName = objectInfo.ObjectType_Name.FirstOrDefault().Name;
                myobj.strFlag_Access = objectInfo.Flags_Access;
                myobj.strFlag_PdoMapping = objectInfo.Flags_PdoMapping;

                // The PDO-mapping flag is turned into an RX/TX marker. "N" is tested first and
                // "TR" before "T" and "R", because "TR" also contains each single letter. A flag
                // matching none of these leaves the marker empty.
                string strFlag_Pdo_Modify = string.Empty;
                if (myobj.strFlag_PdoMapping.Contains("N"))
                {
                    strFlag_Pdo_Modify = "-- --";
                }
                else if (myobj.strFlag_PdoMapping.Contains("TR"))
                {
                    strFlag_Pdo_Modify = "RX TX";
                }
                else if (myobj.strFlag_PdoMapping.Contains("T"))
                {
                    strFlag_Pdo_Modify = "-- TX";
                }
                else if (myobj.strFlag_PdoMapping.Contains("R"))
                {
                    strFlag_Pdo_Modify = "RX --";
                }


                // The access flag is repeated in all three bracket slots. For example, PDO mapping
                // "T" with access "RO" gives "-- TX(RO,RO,RO)", which IsReadOnly later reads.
                myobj.strFlags = strFlag_Pdo_Modify + "("
                    + myobj.strFlag_Access + ","
                    + myobj.strFlag_Access + ","
                    + myobj.strFlag_Access + ")";

                objList.Add(myobj);
            }

            return objList;
        }

        /// <summary>
        /// Rebuilds the parameter list from the objects NodeECAT monitors, adding the name and
        /// flags from ListFindObj. Upload, Delete and Download All are enabled only when at least
        /// one object is monitored.
        /// </summary>
        private void CreateParameterTreeList()
        {
            MyLogger.Trace(NodeProtocol.ECAT, "");
            // Add stays enabled even with an empty list, so the first object can be added.
            if (NodeECAT.GetObjectMonitorList().Count == 0)
            {
                btnParaUpload.Enabled = false;
                btnParaDelete.Enabled = false;
                btnParaDownloadAll.Enabled = false;
            }
            else
            {
                btnParaUpload.Enabled = true;
                btnParaDelete.Enabled = true;
                btnParaDownloadAll.Enabled = true;
            }
            treeList_Parameter.ClearNodes();

            foreach (NodeECAT.ObjParameter objParameter in NodeECAT.GetObjectMonitorList())
            {
                uint index = objParameter.Index;
                uint subIndex = objParameter.SunIndex;
                string dataType = objParameter.DataType;
                string value = objParameter.Value;
                // "-" is the placeholder for no value, and the edit and download handlers skip it.
                if (String.IsNullOrWhiteSpace(value))
                {
                    value = "-";
                }

                string name = string.Empty;
                string flags = string.Empty;

                // Rows are matched by object index only, so every sub-index of an object shows the
                // same name and flags.
                MyObj findObj = ListFindObj.Find(x => x.index == index);
                name = findObj.strName;
                flags = findObj.strFlags;

                // The index text is upper-case hex with the sub-index padded to three digits. For
                // example, 0x6040 with sub-index 0 shows "0x6040:000".
                treeList_Parameter.AppendNode(new object[] { "0x" + Convert.ToString(index, 16).ToUpper() + ":" + Convert.ToString(subIndex, 16).ToUpper().PadLeft(3, '0'), name, flags, dataType, value, }, null);
            }
        }

        /// <summary>
        /// Opens the dialog for adding monitored objects and rebuilds the list when it returns OK.
        /// </summary>
        private void bt_ParaAdd_Click(object sender, System.EventArgs e)
        {
            // Any wait form still open is closed first, so only one is shown.
            if (splashScreenManager.IsSplashFormVisible)
            {
                splashScreenManager.CloseWaitForm();
            }
            splashScreenManager.ShowWaitForm();
            AddSlaveParameterForm frm = new AddSlaveParameterForm();
            frm.ParaAttach(DeviceIni, DeviceDb, NodeECAT);

            DialogResult result = frm.ShowDialog();
            splashScreenManager.CloseWaitForm();
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                CreateParameterTreeList();
            }
        }

        /// <summary>
        /// Writes one edited parameter value to the device. The steps are: skip the placeholder,
        /// refuse read-only objects, validate and encode the value, send one write record, then
        /// poll for the result. Each failure resets the cell and the stored value to "-".
        /// </summary>
        private void treeList_Parameter_CellValueChanged(object sender, DevExpress.XtraTreeList.CellValueChangedEventArgs e)
        {
            MyLogger.Trace(NodeProtocol.ECAT, "");

            string strData = e.Value.ToString();

            string strRecordData = strData;

            // A placeholder value is neither validated nor sent.
            if (strData == "-")
            {
                MyLogger.Debug(NodeProtocol.ECAT, "Input data = - ");
                return;
            }
            else
            {
                MyLogger.Debug(NodeProtocol.ECAT, "Input data = " + strData);
            }

            // The index cell is split on ':' and both parts are parsed as hex, for example
            // "0x6040:000" gives 0x6040 and 0.
            string index = e.Node.GetValue(CURR_INDEX).ToString();
            uint indexInt32 = Convert.ToUInt32(index.Split(':')[0], 16);
            uint subIndexInt32 = Convert.ToUInt32(index.Split(':')[1], 16);

            MyLogger.Debug(NodeProtocol.ECAT, "index = " + indexInt32 + ", subIndex = " + subIndexInt32);

            // The read-only test uses the bracketed access text in the Flags column.
            string flags = e.Node.GetValue(CURR_FLAGS).ToString();
            // 1. 判斷是否是readonly
            if (IsReadOnly(flags))
            {
                MyLogger.Debug(NodeProtocol.ECAT, "Input data is read-only");
                SetValueIntoParameter(e.Node, indexInt32, subIndexInt32, "-");
                XtraMessageBox.Show(MultiLanguage.GetString("ECATSlave", "ParaReadOnly"), "ECAT Builder", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            string dataType = e.Node.GetValue(CURR_DATATYPE).ToString();
            MyLogger.Debug(NodeProtocol.ECAT, "dataType = " + dataType);

            // 2. 判斷該資料格式是否是合法
            byte[] valueArray = null;
            // On success, valueArray holds the encoded bytes that go into the record.
            bool isValueValid = ValidParaDataAndToByteArray(strData, indexInt32, subIndexInt32, dataType, ref valueArray);
            if (!isValueValid)
            {
                SetValueIntoParameter(e.Node, indexInt32, subIndexInt32, "-");
                return;
            }


            // The wait form stays up through both the send and the polling below.
            if (splashScreenManager.IsSplashFormVisible)
            {
                splashScreenManager.CloseWaitForm();
            }
            // splash
            splashScreenManager.ShowWaitForm();
            splashScreenManager.SetWaitFormDescription(MultiLanguage.GetString("ECATSlave", "Tran") + "...");

            // 3. 下載
            ECATComm = new ECATCommunication();

            ushort command = 2; //0: RO 1:RW 2:WO
            // Command 2 marks a write. The read request built in CreateUploadParaData uses 1.
            byte[] packet = CreateParaPacket(indexInt32, subIndexInt32, dataType, command, valueArray);

            string errorMsg = string.Empty;
            // Only the send is checked here. The device's answer is read by ReceiveData.
            isValueValid = ECATComm.DownloadParameter(packet, ref errorMsg);
            if (!isValueValid)
            {
                MyLogger.Debug(NodeProtocol.ECAT, "write para download fail");
                splashScreenManager.CloseWaitForm();
                SetValueIntoParameter(e.Node, indexInt32, subIndexInt32, "-");
                XtraMessageBox.Show(MultiLanguage.GetString("ECATSlave", "TransPara") + ": " + errorMsg, "ECAT Builder", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Polling is timed from here, because ReceiveData adds sw's elapsed time into total.
            sw.Restart();
            total = 0;
            errorMsg = string.Empty;
            // ReceiveData also stores what the device returned for this index through
            // UploadDataConvertToParaList.
            isValueValid = ReceiveData(ref errorMsg);
            if (!isValueValid)
            {
                MyLogger.Debug(NodeProtocol.ECAT, "read the write status fail");
                splashScreenManager.CloseWaitForm();
                SetValueIntoParameter(e.Node, indexInt32, subIndexInt32, "-");
                XtraMessageBox.Show(errorMsg, "ECAT Builder", MessageBoxButtons.OK, MessageBoxIcon.Error);

                return;
            }

            splashScreenManager.CloseWaitForm();
            // The typed text is stored last, so it replaces whatever the readback stored for this
            // index and sub-index.
            NodeECAT.InsertValue(indexInt32, subIndexInt32, strRecordData);
        }

        /// <summary>
        /// Removes the focused object from NodeECAT's monitor list after confirmation and rebuilds
        /// the list. The rebuild disables the transfer buttons once the list is empty.
        /// </summary>
        private void bt_ParaDelete_Click(object sender, System.EventArgs e)
        {
            DevExpress.XtraTreeList.Nodes.TreeListNode node = treeList_Parameter.FocusedNode;
            DialogResult result = XtraMessageBox.Show(MultiLanguage.GetString("ECATSlave", "DeletePara"), MultiLanguage.GetString("Common", "WARNING") + "!",
                MessageBoxButtons.OKCancel, MessageBoxIcon.Question);

            if (result == System.Windows.Forms.DialogResult.OK)
            {
                // A focused row is needed here. The button is enabled only while the list has
                // rows.
                string index = node.GetValue(CURR_INDEX).ToString();
                uint indexInt32 = Convert.ToUInt32(index.Split(':')[0], 16);
                uint subIndexInt32 = Convert.ToUInt32(index.Split(':')[1], 16);

                // The object is matched by both index and sub-index.
                NodeECAT.RemoveObjectFromMonitor(indexInt32, subIndexInt32);
                ProjectInfo.IsOperated = true;
                CreateParameterTreeList();
            }
        }

        /// <summary>
        /// Reads the current value of every monitored object from the device. It sends one read
        /// record per object, then polls. The values are stored into NodeECAT by
        /// UploadDataConvertToParaList and shown by the rebuild at the end.
        /// </summary>
        private void bt_ParaUpload_Click(object sender, System.EventArgs e)
        {
            MyLogger.Trace(NodeProtocol.ECAT, "");
            // 1. upload


            ECATComm = new ECATCommunication();
            // Any wait form still open is closed before a new one is shown.
            if (splashScreenManager.IsSplashFormVisible)
            {
                splashScreenManager.CloseWaitForm();
            }
            splashScreenManager.ShowWaitForm();

            string errorMsg = string.Empty;
            // ParameterDownload sends the read requests. Its error text already carries the
            // localized prefix.
            bool isValueValid = ParameterDownload(ref errorMsg);
            if (!isValueValid)
            {
                splashScreenManager.CloseWaitForm();
                XtraMessageBox.Show(errorMsg, "ECAT Builder", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Timing starts after the send, so total covers only the polling.
            sw.Restart();

            total = 0;
            errorMsg = string.Empty;

            // 2. receive and create a table for the parameter
            isValueValid = ReceiveData(ref errorMsg);
            if (!isValueValid)
            {
                MyLogger.Debug(NodeProtocol.ECAT, "ReceiveData() fail");
                splashScreenManager.CloseWaitForm();
                XtraMessageBox.Show(errorMsg, "ECAT Builder", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            splashScreenManager.CloseWaitForm();
            CreateParameterTreeList();
        }

        /// <summary>
        /// Fetches the device's reply and stores each record's value. It succeeds when every
        /// record's status is zero. While a status of 1 remains and total is within parameterNum ×
        /// 3000 ms, it restarts sw and polls again recursively. Example with parameterNum 2 (budget
        /// 6000 ms): statuses {1,0} at 1200 ms poll again; a status other than 0 and 1 with none
        /// equal to 1 at 1200 ms returns false; once total exceeds 6000 ms it returns true after a
        /// "Timeout" box.
        /// </summary>
        private bool ReceiveData(ref string errorMsg)
        {
            MyLogger.Trace(NodeProtocol.ECAT, "");
            // 1. receive the data
            errorMsg = string.Empty;
            byte[] realData = null;
            UInt64 parameterNum = 0;
            // parameterNum gives the number of records the device reports and sets the time budget
            // below.
            bool isValueValid = ECATComm.UploadParaData(ref realData, ref parameterNum, ref errorMsg);
            if (!isValueValid)
            {
                MyLogger.Debug(NodeProtocol.ECAT, MultiLanguage.GetString("ECATSlave", "UploadPara") + ": " + errorMsg);
                errorMsg = MultiLanguage.GetString("ECATSlave", "UploadPara") + ": " + errorMsg;
                return false;
            }

            // 2. convert the data to the class object data
            if ((realData.Length % ECATCommunication.ONE_PARAMETER_DATA_LENGTH) != 0)
            {
                // Reached when the data length is not a whole number of records. Checking this
                // first guarantees SeperateData never copies past the end of the buffer.
                errorMsg = "Data length is not correct";
                MyLogger.Debug(NodeProtocol.ECAT, MultiLanguage.GetString("ECATSlave", "ResolvePara") + ": " + errorMsg);
                errorMsg = MultiLanguage.GetString("ECATSlave", "ResolvePara") + ": " + errorMsg;
                return false;
            }

            MyLogger.Debug(NodeProtocol.ECAT, "parameterNum = " + parameterNum);

            // 第一個數字為每個參數對應的command回傳結果，1.非零 表示要循環; 0 表示收到
            // 第二個數字為每個參數對應的index
            // 第三個數字為每個參數對應的sub-index
            List<Tuple<ushort, uint, uint>> resultList = UploadDataConvertToParaList(realData);

            // total is a field, so time adds up across every recursive poll of one transfer.
            total += sw.ElapsedMilliseconds;
            // 3.  確認每個參數是否都是 0
            if (resultList.Exists(s => s.Item1 != 0))
            {
                // At least one record has a nonzero status at this point.
                MyLogger.Debug(NodeProtocol.ECAT, "total = " + total);
                // When no status equals 1, a nonzero status inside the time budget ends the poll
                // with false and an "Error" box.
                if (!resultList.Exists(s => s.Item1 == 1))
                {
                    // The budget is 3000 ms per parameter the device reported.
                    if (total < ((int)parameterNum * 3000))
                    {
                        MyLogger.Debug(NodeProtocol.ECAT, "timeout");
                        MessageBox.Show("Error");
                        return false;
                    }
                }

                // A budget strictly exceeded returns true, so callers carry on as after a success.
                if (total > ((int)parameterNum * 3000))
                {
                    MyLogger.Debug(NodeProtocol.ECAT, "timeout");
                    MessageBox.Show("Timeout");
                    return true; // time out
                }

                MyLogger.Debug(NodeProtocol.ECAT, "no timeout, receive again!");
                string errMsg = string.Empty;
                // Each retry fetches from the device again and rewrites every value through
                // UploadDataConvertToParaList. The retry's error text goes into a local, so the
                // caller's errorMsg stays empty.
                sw.Restart();
                return ReceiveData(ref errMsg);
            }
            // All statuses are zero. A "Success" box is shown each time this point is reached.
            MyLogger.Debug(NodeProtocol.ECAT, "all status = 0");
            MessageBox.Show("Success");
            return true;
        }

        /// <summary>
        /// Parses every fixed-size record in the reply, stores each value into NodeECAT, and
        /// returns (status, index, sub-index) for each record for the status check.
        /// </summary>
        private List<Tuple<ushort, uint, uint>> UploadDataConvertToParaList(byte[] realData)
        {
            List<Tuple<ushort, uint, uint>> srList = new List<Tuple<ushort, uint, uint>>();

            // The input length has been checked by ReceiveData to be a multiple of the record
            // length.
            List<byte[]> eachPara = SeperateData(realData);

            // resolve data for each para
            foreach (byte[] onePara in eachPara)
            {
                // The BinaryReader reads little-endian, so fields sent in the other byte order are
                // reversed below before use.
                MemoryStream memoryStream = new MemoryStream(onePara);
                BinaryReader br = new BinaryReader(memoryStream);

                // Record layout read here: node id, index and sub-index as 4 bytes each; 16 data
                // bytes; then data type, command and status as 2 bytes each. This is the same
                // order CreateParaPacket writes.
                UInt32 nodeID = br.ReadUInt32();
                UInt32 index = br.ReadUInt32();
                UInt32 subIndex = br.ReadUInt32();
                byte[] data = br.ReadBytes(16);
                UInt16 dataType = br.ReadUInt16();
                UInt16 command = br.ReadUInt16();
                UInt16 status = br.ReadUInt16();

                // The raw status is kept for ReceiveData's check.
                srList.Add(new Tuple<ushort, uint, uint>(status, index, subIndex));

                MyLogger.Debug(NodeProtocol.ECAT, "***   Parse rceive data   ***");
                MyLogger.Debug(NodeProtocol.ECAT, "nodeID = " + DataHandling.ReverseBytes(nodeID));
                MyLogger.Debug(NodeProtocol.ECAT, "index = " + DataHandling.ReverseBytes(index));
                MyLogger.Debug(NodeProtocol.ECAT, "subIndex = " + DataHandling.ReverseBytes(subIndex));
                MyLogger.Debug(NodeProtocol.ECAT, "data = " + BitConverter.ToString(data));
                MyLogger.Debug(NodeProtocol.ECAT, "dataType = " + dataType);
                MyLogger.Debug(NodeProtocol.ECAT, "command = " + command);
                MyLogger.Debug(NodeProtocol.ECAT, "status = " + status);
                MyLogger.Debug(NodeProtocol.ECAT, "***   Parse rceive data   ***");

                // Only records with status 0 are decoded. Any other status leaves the value "?".
                bool isSuccess = status == 0 ? true : false;
                int dataLength = 0;
                string value = "?";

                // Index and sub-index are reversed for every record, so even failed records are
                // stored under the right object.
                index = DataHandling.ReverseBytes(index);
                subIndex = DataHandling.ReverseBytes(subIndex);
                if (isSuccess)
                {
                    dataType = DataHandling.ReverseBytes(dataType);

                    // A data type whose length is reported as 0 leaves the value "?".
                    dataLength = Obledex.ESIPaser.Utility.DataLengthByDataType(dataType);
                    MyLogger.Debug(NodeProtocol.ECAT, " Utility.DataLengthByDataType(dataType): " + dataLength);

                    // Only the first dataLength bytes of the 16-byte field take part in the
                    // reversal.
                    if (dataLength != 0)
                    {
                        byte[] dataForBigEndian = Obledex.ESIPaser.Utility.ReverseByteArray(dataLength, data);
                        MyLogger.Debug(NodeProtocol.ECAT, "Utility.ReverseByteArray: " + BitConverter.ToString(dataForBigEndian));

                        // The bytes become a hex string without separators, which HexDatatoDec
                        // turns into decimal text for the given type.
                        value = BitConverter.ToString(dataForBigEndian).Replace("-", "");
                        string dataTypeString = Obledex.ESIPaser.Utility.ConvertDatatypeFromUshortToString(dataType);
                        MyLogger.Debug(NodeProtocol.ECAT, "value: " + value);
                        MyLogger.Debug(NodeProtocol.ECAT, " Utility.ConvertDatatypeFromUshortToString(dataType): " + dataTypeString);

                        // An empty result from the conversion is shown as "?" instead of an empty
                        // cell.
                        value = Obledex.ESIPaser.Utility.HexDatatoDec(value, dataTypeString);
                        if (String.IsNullOrEmpty(value))
                        {
                            MyLogger.Error(NodeProtocol.ECAT, "HexDatatoDec() exception");
                            value = "?";
                        }
                        MyLogger.Debug(NodeProtocol.ECAT, "Utility.HexDatatoDec: " + value);
                    }
                }
                // Every record is stored, so failed ones show "?" in the rebuilt list.
                NodeECAT.InsertValue(index, subIndex, value);
            }
            return srList;
        }

        /// <summary>
        /// Cuts the reply into consecutive records of ONE_PARAMETER_DATA_LENGTH bytes. For example,
        /// three records' worth of bytes give three arrays. The caller has already checked that the
        /// length divides evenly.
        /// </summary>
        private List<byte[]> SeperateData(byte[] realData)
        {
            List<byte[]> eachPara = new List<byte[]>();

            int i = 0;
            // Each pass copies exactly one record, so a length that did not divide evenly would
            // make Array.Copy throw.
            while (i < realData.Length)
            {
                byte[] one = new byte[ECATCommunication.ONE_PARAMETER_DATA_LENGTH];
                Array.Copy(realData, i, one, 0, ECATCommunication.ONE_PARAMETER_DATA_LENGTH);

                eachPara.Add(one);

                i += (int)ECATCommunication.ONE_PARAMETER_DATA_LENGTH;
            }
            return eachPara;
        }

        /// <summary>
        /// Sends a read-request record for every monitored object in a single DownloadParameter
        /// call. On failure, errorMsg carries a localized prefix for the caller's message box.
        /// </summary>
        private bool ParameterDownload(ref string errorMsg)
        {
            errorMsg = string.Empty;

            List<byte> listTemp = CreateUploadParaData();
            byte[] paraData = listTemp.ToArray();
            MyLogger.Debug(NodeProtocol.ECAT, "ParameterDownload() paraData = " + BitConverter.ToString(paraData));
            // ECATComm must already be assigned. bt_ParaUpload_Click creates it just before
            // calling this.
            bool isValueValid = ECATComm.DownloadParameter(paraData, ref errorMsg);
            if (!isValueValid)
            {
                MyLogger.Debug(NodeProtocol.ECAT, MultiLanguage.GetString("ECATSlave", "DownloadPara") + ": " + errorMsg);
                errorMsg = MultiLanguage.GetString("ECATSlave", "DownloadPara") + ": " + errorMsg;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Concatenates one read-request record per monitored object, in monitor-list order.
        /// </summary>
        private List<byte> CreateUploadParaData()
        {
            List<byte> listTemp = new List<byte>();

            List<NodeECAT.ObjParameter> List_Para_Export = NodeECAT.GetObjectMonitorList();

            const int length = 16; //index sub-index cmd dataType Reserved
            foreach (NodeECAT.ObjParameter objPara in List_Para_Export)
            {
                uint index = objPara.Index;
                uint subIndex = objPara.SunIndex;
                string dataType = objPara.DataType;
                // Command 1 asks the device to read the object.
                ushort command = 1; // show 0: RO 1:RW 2:WO
                var valueArray = new byte[length];
                // The value field of a read request is all zeros.
                listTemp = listTemp.Concat(CreateParaPacket(index, subIndex, dataType, command, valueArray)).ToList();
            }

            return listTemp;
        }

        /// <summary>
        /// Builds one record in the layout UploadDataConvertToParaList parses. Node id, index,
        /// sub-index and the data type code go through DataHandling.ReverseBytes. The 16-byte value
        /// is followed by the command, a fixed fieldbus code 1 and status 0, which are written as
        /// they are. NodeECAT.NodeId must have a value.
        /// </summary>
        private byte[] CreateParaPacket(uint index, uint subIndex, string dataType, ushort command, byte[] valueArray)
        {
            MemoryStream memStream = new MemoryStream();
            BinaryWriter br = new BinaryWriter(memStream);
            const int length = 16; //index sub-index cmd dataType Reserved
            const ushort fieldbus = 1;

            // The node id comes from NodeECAT, not from the General tab's control.
            br.Write(DataHandling.ReverseBytes(NodeECAT.NodeId.Value));
            br.Write(DataHandling.ReverseBytes(index));
            br.Write(DataHandling.ReverseBytes(subIndex));

            // The value is zero-padded or truncated to 16 bytes. For example, 2 encoded bytes
            // become 2 bytes followed by 14 zeros. Only the local reference is resized, so the
            // caller's array is left alone.
            Array.Resize<byte>(ref valueArray, length);
            br.Write(valueArray);

            // IsBasedDataType maps the data type name to the numeric code sent in the record.
            br.Write(DataHandling.ReverseBytes(Obledex.ESIPaser.Utility.IsBasedDataType(dataType)));
            // Command, fieldbus and status are written in BinaryWriter's little-endian order with
            // no reversal.
            br.Write(command);
            br.Write(fieldbus);
            ushort status = 0;
            br.Write(status);

            // MemoryStream.ToArray still works after the stream is closed, so the record is read
            // out after both closes.
            br.Close();
            memStream.Close();

            return memStream.ToArray();
        }

        /// <summary>
        /// Both focus events refresh the stored focused row.
        /// </summary>
        private void treeList_Parameter_AfterFocusNode(object sender, DevExpress.XtraTreeList.NodeEventArgs e)
        {
            GetParaFocusNode();
        }

        private void treeList_Parameter_FocusedNodeChanged(object sender, DevExpress.XtraTreeList.FocusedNodeChangedEventArgs e)
        {
            GetParaFocusNode();
        }

        /// <summary>
        /// Keeps the parameter list's focused row, or null for an empty list, in InitCmdNode. The
        /// parameter buttons themselves read treeList_Parameter.FocusedNode directly.
        /// </summary>
        private void GetParaFocusNode()
        {
            if (treeList_Parameter.HasFocus)
            {
                InitCmdNode = treeList_Parameter.FocusedNode;
            }
            else if (treeList_Parameter.AllNodesCount == 0)
            {
                InitCmdNode = null;
            }
            else
            {
                InitCmdNode = treeList_Parameter.FocusedNode;
            }
        }

        /// <summary>
        /// Writes every editable value in the parameter list in one transfer. It skips
        /// placeholders, read-only objects and values that fail validation; invalid ones are reset
        /// to "-". Write records for the rest are joined, sent once and polled. On success the list
        /// is rebuilt from what the readback stored.
        /// </summary>
        private void btnParaDownloadAll_Click(object sender, System.EventArgs e)
        {
            MyLogger.Trace(NodeProtocol.ECAT, "");
            List<byte> listTemp = new List<byte>();

            // Only top-level rows are visited. CreateParameterTreeList adds every parameter at the
            // top level.
            foreach (DevExpress.XtraTreeList.Nodes.TreeListNode node in treeList_Parameter.Nodes)
            {
                string strData = node.GetValue(CURR_VALUE).ToString();

                // Rows without a value have nothing to send.
                if (strData == "-")
                {
                    MyLogger.Debug(NodeProtocol.ECAT, "Input data = - ");
                    continue;
                }

                // Read-only rows are skipped without a message, unlike a single-cell edit.
                string flags = node.GetValue(CURR_FLAGS).ToString();
                // 1. 判斷是否是readonly
                if (IsReadOnly(flags))
                {
                    MyLogger.Debug(NodeProtocol.ECAT, "Input data is readonly ");
                    continue;
                }

                MyLogger.Debug(NodeProtocol.ECAT, "Input data = " + strData);

                string strIndex = node.GetValue(CURR_INDEX).ToString();
                uint indexInt32 = Convert.ToUInt32(strIndex.Split(':')[0], 16);
                uint subIndexInt32 = Convert.ToUInt32(strIndex.Split(':')[1], 16);

                MyLogger.Debug(NodeProtocol.ECAT, "index = " + indexInt32 + ", subIndex = " + subIndexInt32);


                string dataType = node.GetValue(CURR_DATATYPE).ToString();
                MyLogger.Debug(NodeProtocol.ECAT, "dataType = " + dataType);

                // 2. 判斷該資料格式是否是合法
                byte[] valueArray = null;
                // An invalid value resets its row and does not stop the other rows.
                bool isDataValid = ValidParaDataAndToByteArray(strData, indexInt32, subIndexInt32, dataType, ref valueArray);
                if (!isDataValid)
                {
                    SetValueIntoParameter(node, indexInt32, subIndexInt32, "-");
                    continue;
                }

                // 3. 下載
                ushort command = 2; //0: RO 1:RW 2:WO
                byte[] packet = CreateParaPacket(indexInt32, subIndexInt32, dataType, command, valueArray);
                // Records are joined end to end. The receiver splits them by the fixed record
                // length.
                listTemp = listTemp.Concat(packet).ToList();
            }

            // If nothing passed the checks, no transfer is started and no wait form appears.
            if (listTemp.Count == 0)
            {
                return;
            }

            byte[] paraData = listTemp.ToArray();
            // splash
            if (splashScreenManager.IsSplashFormVisible)
            {
                splashScreenManager.CloseWaitForm();
            }
            splashScreenManager.ShowWaitForm();
            splashScreenManager.SetWaitFormDescription(MultiLanguage.GetString("ECATSlave", "Tran") + "...");
            ECATComm = new ECATCommunication();


            string errorMsg = string.Empty;

            // All records go out in one call, so one send failure aborts the whole batch.
            bool isValueValid = ECATComm.DownloadParameter(paraData, ref errorMsg);
            if (!isValueValid)
            {
                splashScreenManager.CloseWaitForm();
                MyLogger.Debug(NodeProtocol.ECAT, MultiLanguage.GetString("ECATSlave", "DownloadPara") + ": " + errorMsg);
                XtraMessageBox.Show(MultiLanguage.GetString("ECATSlave", "DownloadPara") + ": " + errorMsg, "ECAT Builder", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            sw.Restart();

            total = 0;
            errorMsg = string.Empty;

            // Polling covers every record in the batch, and each returned value is stored through
            // UploadDataConvertToParaList.
            isValueValid = ReceiveData(ref errorMsg);
            if (!isValueValid)
            {
                MyLogger.Debug(NodeProtocol.ECAT, "ReceiveData() fail");
                splashScreenManager.CloseWaitForm();
                XtraMessageBox.Show(errorMsg, "ECAT Builder", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // The rebuild shows the values stored from the device reply, not the text typed into
            // the cells.
            splashScreenManager.CloseWaitForm();
            CreateParameterTreeList();
        }

        /// <summary>
        /// Checks that the typed text is an accepted number and encodes it for the data type. It
        /// returns false and logs the reason for a bad format, a decimal parse failure, or an empty
        /// encoding. On success, valueArray holds the bytes for the record's value field.
        /// </summary>
        private bool ValidParaDataAndToByteArray(string value, uint index, uint subIndex, string dataType, ref byte[] valueArray)
        {
            // CheckParameterInputData decides which text shapes are allowed at all.
            if (!Obledex.ESIPaser.Utility.CheckParameterInputData(value))
            {
                MyLogger.Debug(NodeProtocol.ECAT, "Input data format not match, data = " + value);
                return false;
            }

            // Text with '#' has its first three characters replaced by "0x". For example, "16#1F"
            // becomes "0x1F".
            if (value.Contains('#'))
            {
                MyLogger.Debug(NodeProtocol.ECAT, "value.Contains('#')");
                value = value.Substring(3);
                value = "0x" + value;
            }
            else
            {
                ulong valueDecimal;
                // Other text must parse as an unsigned 64-bit number, so a negative value such as
                // "-1" is rejected.
                bool rc = ulong.TryParse(value, out valueDecimal);
                if (!rc)
                {
                    MyLogger.Debug(NodeProtocol.ECAT, "Parse data fail, data = " + value);
                    return false;
                }
                // Decimal input is re-expressed as upper-case hex without a prefix. For example,
                // "255" becomes "FF".
                value = valueDecimal.ToString("X");
            }

            // ReverseByteArray sizes and orders the bytes for the data type. A null or empty
            // result counts as invalid.
            valueArray = Obledex.ESIPaser.Utility.ReverseByteArray(value, dataType);
            if (valueArray == null || valueArray.Length == 0)
            {
                MyLogger.Debug(NodeProtocol.ECAT, "Utility.ReverseByteArray(value, dataType) exception, value = " + value
                + ", dataType = " + dataType);

                return false;
            }
            MyLogger.Debug(NodeProtocol.ECAT, "valueArray = " + BitConverter.ToString(valueArray));
            return true;
        }

        /// <summary>
        /// Keeps the grid cell and NodeECAT's stored value in step and marks the project changed.
        /// The failure paths use it to reset a value to "-".
        /// </summary>
        private void SetValueIntoParameter(DevExpress.XtraTreeList.Nodes.TreeListNode node, uint index, uint subIndex, string str)
        {
            node.SetValue(CURR_VALUE, str);
            NodeECAT.InsertValue(index, subIndex, str);
            ProjectInfo.IsOperated = true;
        }

        /// <summary>
        /// Reads the access part of the flags text built by GetListFindObj. Text with no '(' counts
        /// as read-only.
        /// </summary>
        private bool IsReadOnly(string flags)
        {
            // (RO,RW,WO)
            int method = flags.IndexOf('(');
            // Flags without a bracketed part are treated as read-only, so they are never sent.
            if (method == -1)
            {
                return true;
            }

            // The text is cut from the '(' onward, so the RX/TX marker in front cannot interfere.
            string flag = flags.Substring(method);

            // The second comma part is the middle access slot. For example, "-- TX(RO,RO,RO)"
            // gives "RO", while "(RW,RW,RW)" gives "RW".
            flag = flag.Split(',')[1];
            // The comparison ignores case, so "ro" and "RO" both count as read-only.
            if (flag.ToLower() == "ro")
            {
                return true;
            }
            return false;
        }
        #endregion

        #region Distributed Clock
        #endregion

        #region Advanced Options
        #endregion

        #region Common
        /// <summary>
        /// Loads everything the tabs need: the INI for this node, a cached or new device database,
        /// the node id and the object lookup. A wait form is shown while this runs. The form's Load
        /// event is wired to tabControl_SelectedIndexChanged, so the General page is filled when
        /// the form opens.
        /// </summary>
        public SlaveConfigForm(EIPBuilder.NWForm nwForm, NodeECAT nodeECAT, string iniPath)
        {
            // The static cache is created only by the first form constructed.
            if (DeviceDbDictionary == null)
            {
                DeviceDbDictionary = new Dictionary<string, ModelEsiOperator>();
            }
            InitializeComponent();

            // splash
            splashScreenManager = new DevExpress.XtraSplashScreen.SplashScreenManager(null, typeof(EIPBuilder.EIP.MyWaitForm), true, true);
            // Any wait form still open is closed before this one is shown.
            if (splashScreenManager.IsSplashFormVisible)
            {
                splashScreenManager.CloseWaitForm();
            }
            splashScreenManager.ShowWaitForm();

            NwForm = nwForm;
            NodeECAT = nodeECAT;
            IniPath = iniPath;

            // INI reads and writes on the tabs go through this object for the file at iniPath.
            DeviceIni = new Delta.IO.Ini(iniPath);
            string path = ProjectInfo.GetEcatDbPath(IniPath);
            // Forms whose INI files resolve to the same database path share one ModelEsiOperator.
            if (DeviceDbDictionary.ContainsKey(path))
            {
                DeviceDb = DeviceDbDictionary[path];
            }
            else
            {
                DeviceDb = new ModelEsiOperator(path);
                DeviceDbDictionary.Add(path, DeviceDb);
            }

            // Starts empty. It is filled from the ENI only when an init command is added or
            // edited.
            coeInitCmdList = new List<CoeInitCmdInfo>();

            // disable advanced option
            tabControl.TabPages.Remove(tabPage_AdvOptions);

            // node id
            if (NodeECAT.NodeId.HasValue)
            {
                // IsNodeIdFirstAssign is still true here, so this assignment is ignored by
                // numUpDown_NodeId_ValueChanged. An id outside the control's 0 to 9999 range makes
                // NumericUpDown throw ArgumentOutOfRangeException.
                numUpDown_NodeId.Value = this.NodeECAT.NodeId.Value;
                OriginalAddr = (uint)numUpDown_NodeId.Value;
            }
            // From here on, user changes to the node id are checked and saved.
            IsNodeIdFirstAssign = false;

            // Built once, so objects added to the database afterwards are not seen by this form.
            ListFindObj = GetListFindObj();

            if (splashScreenManager.IsSplashFormVisible)
            {
                splashScreenManager.CloseWaitForm();
            }
        }

        /// <summary>
        /// Fills the page that has just been selected, rebuilding it from the INI and NodeECAT
        /// every time it is shown. Pages not listed here have nothing to load.
        /// </summary>
        private void tabControl_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // The General page shows device type, description, vendor and identifiers from the
            // INI.
            if (tabControl.SelectedTab == tabPage_General)
            {
                string type = DeviceIni.ReadString("Device", "Type", "", 1024);
                string name = DeviceIni.ReadString("Device", "Name", "", 1024);
                string vendorName = DeviceIni.ReadString("Vendor", "Name", "", 500);
                int productCode = DeviceIni.ReadInteger("Device", "ProductCode", 0);
                int revisionNo = DeviceIni.ReadInteger("Device", "RevisionNo", 0);

                lb_UnitName.Text = type + "[" + numUpDown_NodeId.Value + "]";
                label_Descr_Edit.Text = name;
                label_Vendor_Edit.Text = vendorName;
                // Codes are shown in hex and decimal. For example, product code 4660 shows "0x1234
                // (4660)".
                label_ProdCode_Edit.Text = "0x" + productCode.ToString("X") + " (" + productCode + ")";
                label_VerNum_Edit.Text = "0x" + revisionNo.ToString("X") + " (" + revisionNo + ")";

                // Reloads the stored node id into the control, so the shown value follows
                // NodeECAT.
                if (NodeECAT.NodeId.HasValue)
                {
                    numUpDown_NodeId.Value = (int)this.NodeECAT.NodeId.Value;
                }
            }
            else if (tabControl.SelectedTab == tabPage_PdoMapping)
            {
                // Inputs (TxPdo) go to the left list and outputs (RxPdo) to the right list.
                CreatePdoTreeList(PdoType.TxPdo);
                CreatePdoTreeList(PdoType.RxPdo);
            }
            else if (tabControl.SelectedTab == tabPage_IOMapping)
            {
                // The tree is cleared here because CreateIOMappingTreeList only appends. Inputs
                // are added before outputs.
                IOMapping_TreeList.Nodes.Clear();
                CreateIOMappingTreeList(PdoType.TxPdo);
                CreateIOMappingTreeList(PdoType.RxPdo);
            }
            else if (tabControl.SelectedTab == tabPage_InitCmd)
            {
                CreateInitCmdTreeList();
            }
            else if (tabControl.SelectedTab == tabPage_distributedClock)
            {
                // The sync unit cycle is read-only, and shows 2000 unless a master node is found.
                tB_SyncUnitCycle.ReadOnly = true;
                tB_SyncUnitCycle.Text = "2000";
                // Only the first node flagged as master is used. Its cycle time in microseconds is
                // copied into the text box and its label.
                EIPBuilder.NetworkNode.BaseOperator tempOperator = ProjectInfo.GetOperator();
                foreach (int nodeid in tempOperator.GetAllNodeId())
                {
                    EIPBuilder.NetworkNode.NodeInfo nodeinfo = tempOperator.GetNode(nodeid);
                    // The master's NodeBase is cast to NodeECAT to read CycleTimeUs.
                    if (nodeinfo.IsMaster)
                    {
                        tB_SyncUnitCycle.Text = ((NodeECAT)nodeinfo.NodeBase).CycleTimeUs.ToString();

                        lb_1000us.Text = tB_SyncUnitCycle.Text + " us";
                        break;
                    }
                }
            }
            else if (tabControl.SelectedTab == tabPage_Para)
            {
                CreateParameterTreeList();
            }
        }

        /// <summary>
        /// Custom drawing for both PDO lists. Rows tagged "root" (PDO headers) get a Gainsboro
        /// background, including when selected. Every cell is then drawn by the default helper on
        /// top.
        /// </summary>
        private void TreeListDrawCell(object sender, DevExpress.XtraTreeList.CustomDrawNodeCellEventArgs e)
        {
            // Only root rows get the custom background. Entry rows are drawn normally.
            if (e.Node.Tag != null
                && e.Node.Tag.ToString().Contains("root"))
            {
                Brush backBrush;
                backBrush = Brushes.Gainsboro;

                e.Graphics.FillRectangle(backBrush, e.Bounds);

                if (e.Node.Selected)
                {
                    SizeF printSize = e.Graphics.MeasureString(e.CellText, e.Appearance.GetFont());

                    Color highlightColor;
                    if (e.Focused)
                    {
                        highlightColor = Color.Gainsboro;
                    }
                    else
                    {
                        highlightColor = Color.Gainsboro;
                    }
                    e.Graphics.FillRectangle(new SolidBrush(highlightColor), e.Bounds);
                }
            }
            ((DevExpress.XtraTreeList.TreeList)sender).Painter.DefaultPaintHelper.DrawNodeCell(e);
            // The cell has already been drawn, so the list's own drawing is suppressed to avoid
            // drawing it twice.
            e.Handled = true;
        }

        /// <summary>
        /// Gives the first column of each PDO root row a checkbox editor whose value is the row's
        /// own "name,sm" text. Checking stores "name,3" and unchecking stores "name,-1". Both lists
        /// use this handler.
        /// </summary>
        private void cellMergeTreeList_CustomNodeCellEdit(object sender, DevExpress.XtraTreeList.GetCustomNodeCellEditEventArgs e)
        {
            object tag = e.Node.Tag;
            // Only column 0 of root rows gets the checkbox. Entry rows and other columns keep
            // their normal editors.
            if (tag != null
                && (e.Column.AbsoluteIndex == PDO_MAPPING_COL_NAME_AND_SM)
                && tag.ToString().Contains("root"))
            {
                // UI獨立
                string[] name_sm = e.Node.GetValue(PDO_MAPPING_COL_NAME_AND_SM).ToString().Split(new char[] { ',' });

                // A new editor is created for each request, and its handlers are attached each
                // time.
                DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit chk = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
                chk.GlyphAlignment = DevExpress.Utils.HorzAlignment.Near;
                // The caption shows only the PDO name part of "name,sm".
                chk.Caption = name_sm[0];
                // The checked value always carries InputSm, even in the output list.
                // SavePdoMappingToIni later writes the list's own sync-manager number.
                chk.ValueChecked = name_sm[0] + "," + InputSm;
                chk.ValueUnchecked = name_sm[0] + "," + (-1);
                // QueryCheckStateByValue turns the "name,sm" text into a check state. Without it,
                // the text would match neither the checked nor the unchecked value once the sm
                // part changes.
                chk.QueryCheckStateByValue += new DevExpress.XtraEditors.Controls.QueryCheckStateByValueEventHandler(chk_QueryCheckStateByValue);
                chk.CheckedChanged += new System.EventHandler(chk_CheckedChanged);
                e.RepositoryItem = chk;
            }
        }

        /// <summary>
        /// Applies a PDO checkbox change. Unchecking marks the PDO unused and drops its I/O
        /// mappings. Checking first unchecks every PDO listed in this PDO's Exclude key, then marks
        /// it used. The sync-manager choices are saved to the INI and the direction's I/O mappings
        /// are rebuilt from it. Any exception is shown in a message box.
        /// </summary>
        private void chk_CheckedChanged(object sender, System.EventArgs e)
        {
            try
            {
                DevExpress.XtraEditors.CheckEdit edit = sender as DevExpress.XtraEditors.CheckEdit;

                // Refreshes CurrFocusTreelist and CurrFocusTreeListNode so the change applies to
                // the row being clicked.
                GetFocusNode();
                ShowButton();

                // The input list holds TxPdo sections and any other list holds RxPdo sections. The
                // matching INI key is built from this text.
                string _nodeType = "TxPdo";
                PdoType type = PdoType.TxPdo;
                // The list is told apart by control name, so renaming the designer control changes
                // this branch.
                if (CurrFocusTreelist.Name != "cellMergeTreeList_Input")
                {
                    _nodeType = "RxPdo";
                    type = PdoType.RxPdo;
                }
                // The project is marked changed before either branch runs.
                ProjectInfo.IsOperated = true;

                // 1, uncheck
                if (edit.Checked == false)
                {
                    // Only the sm part is changed, to -1. The PDO name stays.
                    string[] name_sm = CurrFocusTreeListNode.GetValue(PDO_MAPPING_COL_NAME_AND_SM).ToString().Split(new char[] { ',' });
                    CurrFocusTreeListNode.SetValue(PDO_MAPPING_COL_NAME_AND_SM, name_sm[0] + "," + (-1));

                    // The PDO's object index from its INI section picks which mapping entries are
                    // removed.
                    int index = DeviceIni.ReadInteger(CurrFocusTreeListNode.GetValue(PDO_MAPPING_COL_SECTION_NAME).ToString(), "Index", -1);
                    // Only the mappings of this PDO's index are removed, in this direction.
                    TagForIsp.RemoveIOMappingDic(NodeECAT.NodeId.Value, type, index);
                    // The INI drops the PDO with its mapping entries, as the check below saves it.
                    Save();
                }
                // 2, check
                else
                {
                    // 2.1 取得被勾選的案例所需要排除的陣列 A
                    string TxPdo = CurrFocusTreeListNode.GetValue(PDO_MAPPING_COL_SECTION_NAME).ToString();
                    // Exclude lists object indices in decimal, separated by commas. Each one is
                    // compared to a section's Index read as an integer.
                    string sectionList = DeviceIni.ReadString(TxPdo, "Exclude", "", 500);
                    // For example, Exclude "5633,5634" matches the sections whose Index is 5633 or
                    // 5634.
                    string[] excludeArray = sectionList.Split(',');

                    // 2.2 依照團的點取 name 到 key 所有未被勾選的案例 B
                    sectionList = DeviceIni.ReadString("Device", _nodeType + "Sections", "", 500);
                    // Only sections of the same direction are searched for PDOs to exclude.
                    string[] sectionArray = sectionList.Split(',');
                    List<string> allowModify = new List<string>();
                    // A section is collected once for each matching Exclude entry, and the
                    // Contains test below makes repeats harmless.
                    foreach (string secName in sectionArray)
                    {
                        int index = DeviceIni.ReadInteger(secName, "Index", -1);
                        foreach (string id in excludeArray)
                        {
                            // Sections whose Index is missing read as -1, which matches only an
                            // Exclude entry of "-1".
                            if (id == index.ToString())
                            {
                                allowModify.Add(secName);
                            }
                        }
                    }

                    // Only top-level rows (PDO roots) are visited and forced unchecked.
                    foreach (DevExpress.XtraTreeList.Nodes.TreeListNode node in CurrFocusTreelist.Nodes)
                    {
                        if (!allowModify.Contains(node.GetValue(PDO_MAPPING_COL_SECTION_NAME).ToString()))
                        {
                            continue;
                        }

                        string[] name_sm = node.GetValue(PDO_MAPPING_COL_NAME_AND_SM).ToString().Split(new char[] { ',' });
                        node.SetValue(PDO_MAPPING_COL_NAME_AND_SM, name_sm[0] + "," + (-1));
                    }

                    // The clicked PDO is set to checked after the excluded ones, so it stays
                    // checked even if it lists its own index.
                    string[] name_sm1 = CurrFocusTreeListNode.GetValue(PDO_MAPPING_COL_NAME_AND_SM).ToString().Split(new char[] { ',' });
                    CurrFocusTreeListNode.SetValue(PDO_MAPPING_COL_NAME_AND_SM, name_sm1[0] + "," + InputSm);

                    // Passing -1 drops every mapping of this direction for the node, so the re-add
                    // below starts clean.
                    TagForIsp.RemoveIOMappingDic(NodeECAT.NodeId.Value, type, -1);
                    // Save runs before the re-add, so AddIOMappingDic gets the INI path after the
                    // new Sm values are written.
                    Save();
                    // Mappings are rebuilt for this direction from the INI at DeviceIni.IniPath.
                    TagForIsp.AddIOMappingDic(type, DeviceIni.IniPath, NodeECAT.NodeId.Value);
                }
            }
            catch (Exception ex)
            {
                // The full exception text is shown, and the handler returns without re-throwing.
                DevExpress.XtraEditors.XtraMessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Turns the cell's "name,sm" text into a check state. The row is checked when the last
        /// comma part equals InputSm or OutputSm. For example, "TxPDO 1,3" is checked, while "TxPDO
        /// 1,-1", text without a comma, or null are unchecked.
        /// </summary>
        private void chk_QueryCheckStateByValue(object sender, DevExpress.XtraEditors.Controls.QueryCheckStateByValueEventArgs e)
        {
            // Null falls through to the unchecked state below.
            if (e.Value != null)
            {
                // Some value
                string[] name_sm = e.Value.ToString().Split(new char[] { ',' });
                // Text without a comma has no sm part and shows unchecked.
                if (name_sm.Length < 2)
                {
                    e.CheckState = CheckState.Unchecked;
                    e.Handled = true;
                    return;
                }

                // The last part is used, so a PDO name containing commas still resolves.
                if (name_sm[name_sm.Length - 1] == InputSm.ToString()
                    || name_sm[name_sm.Length - 1] == OutputSm.ToString())
                {
                    e.CheckState = CheckState.Checked;
                    e.Handled = true;
                    return;
                }
            }
            // Null or Some Other Values
            e.CheckState = CheckState.Unchecked;
            // Handled is set on every path, so the editor never applies its own value matching.
            e.Handled = true;
        }

        /// <summary>
        /// Writes the current page's state back. On General it sets NodeECAT.NodeId from the
        /// control. On PDO Mapping it writes Sm for both directions. Other pages write nothing
        /// here. A call from another thread is re-run on the UI thread through Invoke, which blocks
        /// the caller until it finishes.
        /// </summary>
        public void Save()
        {
            // The controls must be read on the thread that owns them.
            if (this.tabControl.InvokeRequired)
            {
                Action a = () =>
                {
                    this.Save();
                };
                this.Invoke(a);
                return;
            }



            // Only the selected page is saved, so calling this while another page is shown skips
            // these writes.
            if (tabControl.SelectedTab == tabPage_General)
            {
                this.NodeECAT.NodeId = (uint)numUpDown_NodeId.Value;
            }
            else if (tabControl.SelectedTab == tabPage_PdoMapping)
            {
                SavePdoMappingToIni(PdoType.TxPdo);
                SavePdoMappingToIni(PdoType.RxPdo);
            }
        }

        /// <summary>
        /// Wired to every page's Leave event, so the page being left saves on each tab switch.
        /// </summary>
        private void tabPage_Leave(object sender, System.EventArgs e)
        {
            // constantly update ini file
            Save();
        }

        /// <summary>
        /// Lets only PDO root rows open an editor (their checkbox). Entry rows cancel editing.
        /// </summary>
        private void cellMergeTreeList_Input_ShowingEditor(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (cellMergeTreeList_Input.FocusedNode.Tag == null
                || !cellMergeTreeList_Input.FocusedNode.Tag.ToString().Contains("root"))
            {
                e.Cancel = true;
            }
        }

        private void cellMergeTreeList_Output_ShowingEditor(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (cellMergeTreeList_Output.FocusedNode.Tag == null
                || !cellMergeTreeList_Output.FocusedNode.Tag.ToString().Contains("root"))
            {
                e.Cancel = true;
            }
        }

        private void cellMergeTreeList_Input_AfterFocusNode(object sender, DevExpress.XtraTreeList.NodeEventArgs e)
        {
            GetFocusNode();
            ShowButton();
        }

        private void cellMergeTreeList_Output_AfterFocusNode(object sender, DevExpress.XtraTreeList.NodeEventArgs e)
        {
            GetFocusNode();
            ShowButton();
        }

        /// <summary>
        /// Records which PDO list is current, its focused row, and that row's PDO root. If neither
        /// list has focus, the list from the previous call stays current. A list with no rows
        /// clears the focused row.
        /// </summary>
        private void GetFocusNode()
        {
            // Focus decides the list, so this needs one of the lists to have been focused at least
            // once.
            if (cellMergeTreeList_Input.HasFocus)
            {
                CurrFocusTreelist = cellMergeTreeList_Input;
            }
            else if (cellMergeTreeList_Output.HasFocus)
            {
                CurrFocusTreelist = cellMergeTreeList_Output;
            }

            // With no rows, the root is left unchanged while the focused row becomes null, and
            // ShowButton then disables the buttons.
            if (CurrFocusTreelist.AllNodesCount == 0)
            {
                CurrFocusTreeListNode = null;
            }
            else
            {
                CurrFocusTreeListNode = CurrFocusTreelist.FocusedNode;
                // A root row is its own root. An entry row's root is its parent PDO.
                if (CurrFocusTreeListNode.Tag != null
                    && CurrFocusTreeListNode.Tag.ToString().Contains("root"))
                {
                    RootOfCurrFocusTreeListNode = CurrFocusTreeListNode;
                }
                else
                {
                    RootOfCurrFocusTreeListNode = CurrFocusTreeListNode.ParentNode;
                }
            }
        }

        /// <summary>
        /// Enables Edit and Delete for the focused PDO unless its INI section has Fixed = 1. With
        /// no focused row, both stay disabled.
        /// </summary>
        private void ShowButton()
        {
            if (CurrFocusTreeListNode == null)
            {
                btnPdoMappingDelete.Enabled = false;
                btnPdoMappingEdit.Enabled = false;
                return;
            }
            else
            {
                // Fixed is read from the root PDO's section, so entry rows follow their PDO. A
                // missing key reads as 0, which leaves the buttons enabled.
                int fixedEntryCount = DeviceIni.ReadInteger(RootOfCurrFocusTreeListNode.GetValue(PDO_MAPPING_COL_SECTION_NAME).ToString(), "Fixed", 0);
                if (fixedEntryCount == 1)
                {
                    btnPdoMappingDelete.Enabled = false;
                    btnPdoMappingEdit.Enabled = false;
                    return;
                }

                btnPdoMappingDelete.Enabled = true;
                btnPdoMappingEdit.Enabled = true;

            }
        }

        private void add_btn_Click(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Deletes the PDO that holds the focused row, after a Yes/No prompt. The section is
        /// soft-deleted by writing Symbol = "Remove", the PDO's I/O mappings are dropped, and its
        /// rows are removed from the list.
        /// </summary>
        private void delete_btn_Click(object sender, System.EventArgs e)
        {
            // The prompt names the PDO with the name part of "name,sm".
            string name = RootOfCurrFocusTreeListNode.GetValue(PDO_MAPPING_COL_NAME_AND_SM).ToString().Split(new char[] { ',' })[0];
            string section = RootOfCurrFocusTreeListNode.GetValue(PDO_MAPPING_COL_SECTION_NAME).ToString();
            DialogResult result = XtraMessageBox.Show(MultiLanguage.GetString("PdoSetting", "SureDelEntry")
                + " (" + name + ") ?", "ECAT Builder", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (result == System.Windows.Forms.DialogResult.Yes)
            {
                // The section stays in the INI. CreatePdoTreeList and CreateIOMappingTreeList skip
                // it from now on.
                DeviceIni.WriteString(section, "Symbol", "Remove");
                PdoType type = PdoType.TxPdo;
                if (CurrFocusTreelist.Name == "cellMergeTreeList_Output")
                {
                    type = PdoType.RxPdo;
                }
                // The mapping removal is matched by the PDO's object index in its direction.
                int index = DeviceIni.ReadInteger(section, "Index", -1);
                TagForIsp.RemoveIOMappingDic(NodeECAT.NodeId.Value, type, index);
                // Child entry rows are deleted one by one before the root row.
                while (RootOfCurrFocusTreeListNode.Nodes.FirstNode != null)
                {
                    CurrFocusTreelist.DeleteNode(RootOfCurrFocusTreeListNode.Nodes.FirstNode);
                }
                CurrFocusTreelist.DeleteNode(RootOfCurrFocusTreeListNode);
                ProjectInfo.IsOperated = true;
            }
        }

        /// <summary>
        /// Opens the PDO settings dialog in edit mode for the focused PDO's section. When it
        /// returns OK, only that direction's list is rebuilt.
        /// </summary>
        private void edit_btn_Click(object sender, System.EventArgs e)
        {
            string section = RootOfCurrFocusTreeListNode.GetValue(PDO_MAPPING_COL_SECTION_NAME).ToString();

            // The input list edits TxPdo sections and the output list edits RxPdo sections.
            PdoType type = CurrFocusTreelist.Name == "cellMergeTreeList_Input" ? PdoType.TxPdo : PdoType.RxPdo;

            PdoSettingForm frm = new PdoSettingForm(PdoSettingMode.Edit, type);
            frm.Attach(DeviceIni, DeviceDb, section, NodeECAT);
            DialogResult result = frm.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                // Only the list of the edited direction is rebuilt.
                CreatePdoTreeList(type);
            }
        }

        /// <summary>
        /// Rebuilds one PDO list from the INI. Each PDO that is not soft-deleted becomes a root row
        /// tagged "root" holding "name,sm" and its section name. Its entries become child rows
        /// holding name, hex id, bit length and section. The tree is cleared first and expanded at
        /// the end.
        /// </summary>
        private void CreatePdoTreeList(PdoType type)
        {
            // 1. 取得 INI 內容
            MergeCellTreeList.CellMergeTreeList treeList = type == PdoType.TxPdo ? cellMergeTreeList_Input : cellMergeTreeList_Output;
            // The comma-separated section list key differs per direction.
            string nodeType = type == PdoType.TxPdo ? "TxPdoSections" : "RxPdoSections";
            // Clearing first makes each call a full rebuild.
            treeList.Nodes.Clear();
            string sectionList = DeviceIni.ReadString("Device", nodeType, "", 1024);
            // With no sections, the list stays empty.
            if (String.IsNullOrWhiteSpace(sectionList))
            {
                return;
            }

            string[] sectionArray = sectionList.Split(',');

            // 2. Build
            foreach (string RxTxPdo in sectionArray)
            {
                // PDOs deleted with delete_btn_Click are marked "Remove" and not shown.
                string symbol = DeviceIni.ReadString(RxTxPdo, "Symbol", "", 500);
                if (symbol.Contains("Remove"))
                {
                    continue;
                }

                string name = DeviceIni.ReadString(RxTxPdo, "Name", "", 500);
                // A missing Sm gives "name,-1", which shows as unchecked.
                int sm = DeviceIni.ReadInteger(RxTxPdo, "Sm", -1);
                // Column 3 keeps the section name that the later INI reads and writes use.
                DevExpress.XtraTreeList.Nodes.TreeListNode riginalNode = treeList.AppendNode(new object[] { name + "," + sm, "", "", RxTxPdo }, null);
                riginalNode.Tag = "root";

                // level 1
                sectionList = DeviceIni.ReadString(RxTxPdo, "EntrySections", "", 1024);
                string[] subList = sectionList.Split(',');


                foreach (string subSection in subList)
                {
                    string symbol1 = DeviceIni.ReadString(subSection, "Symbol", "", 500);
                    if (symbol1.Contains("Remove"))
                    {
                        continue;
                    }

                    // An entry without a Name shows "---".
                    string name1 = DeviceIni.ReadString(subSection, "Name", "---", 500);


                    int index = DeviceIni.ReadInteger(subSection, "Index", 0);
                    int bitLen = DeviceIni.ReadInteger(subSection, "BitLen", 0);
                    int subIndex = DeviceIni.ReadInteger(subSection, "SubIndex", 0);
                    string idStr = string.Empty;
                    // An entry with index and sub-index both 0 shows "---" as its id.
                    if (index == 0 && subIndex == 0)
                    {
                        idStr = "---";
                    }
                    else
                    {
                        // Ids are hex without padding here. For example, 0x6041 with sub-index 0
                        // shows "0x6041:0", unlike the padded form on the parameter and
                        // init-command pages.
                        idStr = "0x" + index.ToString("X") + ":" + subIndex.ToString("X");
                    }

                    // Entry rows get no Tag, so they are not checkable and their editor is
                    // cancelled.
                    riginalNode.Nodes.Add(new object[] { name1, idStr, bitLen.ToString(), subSection });
                }
            }
            // All PDOs are shown expanded.
            treeList.ExpandAll();
        }

        /// <summary>
        /// Writes each PDO root row's check state into its INI section as Sm. A checked row gets
        /// this list's sync-manager number and an unchecked row gets a blank. Rows whose column 0
        /// has no comma are left unchanged.
        /// </summary>
        private void SavePdoMappingToIni(PdoType type)
        {
            MergeCellTreeList.CellMergeTreeList treeList = type == PdoType.TxPdo ? cellMergeTreeList_Input : cellMergeTreeList_Output;
            // The number comes from the list, not from the cell. For example, an output row
            // holding "RxPDO 1,3" (set by the checkbox) is saved as Sm = 2.
            string sm = type == PdoType.TxPdo ? InputSm.ToString() : OutputSm.ToString();
            // Only top-level rows are visited, and they are written only if tagged as roots.
            for (int i = 0; i < treeList.Nodes.Count; i++)
            {
                if (treeList.Nodes[i].Tag != null && treeList.Nodes[i].Tag.ToString().Contains("root"))
                {
                    // The same last-part rule as chk_QueryCheckStateByValue decides whether the
                    // row counts as checked.
                    string[] name_sm = treeList.Nodes[i].GetValue(PDO_MAPPING_COL_NAME_AND_SM).ToString().Split(new char[] { ',' });
                    if (name_sm.Length >= 2)
                    {
                        // Either sync-manager number counts as checked.
                        if (name_sm[name_sm.Length - 1] == InputSm.ToString()
                        || name_sm[name_sm.Length - 1] == OutputSm.ToString())
                        {
                            DeviceIni.WriteString(treeList.Nodes[i].GetValue(PDO_MAPPING_COL_SECTION_NAME).ToString(), "Sm", sm);
                        }
                        else
                        {
                            // A blank Sm makes CreateIOMappingTreeList skip this PDO.
                            DeviceIni.WriteString(treeList.Nodes[i].GetValue(PDO_MAPPING_COL_SECTION_NAME).ToString(), "Sm", "");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Hook run before the project is saved, re-run on the UI thread when called from another
        /// thread. On the I/O Mapping page it moves input focus to the mapping list. Other pages do
        /// nothing here.
        /// </summary>
        public void CallBeforeSave()
        {
            // Both the tab control and the mapping list are checked before any control is touched.
            if (this.tabControl.InvokeRequired || IOMapping_TreeList.InvokeRequired)
            {
                Action a = () =>
                {
                    this.CallBeforeSave();
                };
                this.Invoke(a);
                return;
            }

            if (tabControl.SelectedTab == tabPage_General)
            {
            }
            else if (tabControl.SelectedTab == tabPage_PdoMapping)
            {
            }
            else if (tabControl.SelectedTab == tabPage_IOMapping)
            {
                // Only the I/O Mapping page does anything here.
                IOMapping_TreeList.Select();
            }
        }

        /// <summary>
        /// Handles a node id change by the user. The id is rejected and reverted if TagForIsp
        /// reports it as a duplicate. Otherwise it is saved into NodeECAT, the title label and the
        /// mapping keys are updated from the old id to the new one, and the change is reported for
        /// this node's resource id.
        /// </summary>
        private void numUpDown_NodeId_ValueChanged(object sender, EventArgs e)
        {
            // 第一次賦值給 NumericUpDown, ValueChanged event 觸發時不處理
            if (this.IsNodeIdFirstAssign)
            {
                return;
            }

            // 使用者自己要改NodeID或LostFocus再自己被改，觸發 ValueChanged event
            if (this.CheckDuplicateNodeID)
            {
                // The flag is consumed here, so only the one event raised by the revert is
                // skipped.
                this.CheckDuplicateNodeID = false;
                return;
            }

            // The sender is this form's node id control.
            NumericUpDown numUpDownNodeId = sender as NumericUpDown;
            // The previous id is taken from NodeECAT before Save overwrites it. It serves as the
            // revert value and as the old id for the mapping update.
            this.OriginalAddr = this.NodeECAT.NodeId.Value;

            // 檢查重複 NodeID
            if (TagForIsp.IsDuplicateNodeID((uint)numUpDownNodeId.Value))
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(MultiLanguage.GetString("SlaveConfig", "DuplicateID") + ": " + numUpDownNodeId.Value + "!");
                // The flag is set before the assignment, because assigning Value raises
                // ValueChanged again.
                this.CheckDuplicateNodeID = true;
                numUpDown_NodeId.Value = decimal.Parse(this.OriginalAddr.ToString());
                return;
            }

            // Save stores the new id because this control is on the General page, which is
            // selected while it is edited.
            Save();
            string type = DeviceIni.ReadString("Device", "Type", "", 1024);
            lb_UnitName.Text = type + "[" + numUpDown_NodeId.Value + "]";
            // Mapping keys begin with the node id, so they are rewritten from the old id to the
            // new one.
            TagForIsp.UpdateNodeIdIOMappingDic(NodeECAT.NodeId.Value, this.OriginalAddr);
            ProjectInfo.IsOperated = true;

            ChangeNodeID changeNodeID = new ChangeNodeID();
            ChangeNodeIDInNetworkDiagram nwUserChangeNodeID = new ChangeNodeIDInNetworkDiagram(changeNodeID);
            // The resource id is the INI file name without extension or leading '~'. For example,
            // "~Slave3.ini" gives "Slave3".
            string ressID = System.IO.Path.GetFileNameWithoutExtension(IniPath);
            // TrimStart removes every leading '~', not just one.
            ressID = ressID.TrimStart('~');
            changeNodeID.UserChangeNodeID(numUpDown_NodeId.Value.ToString(), ressID);
        }

        /// <summary>
        /// Overwrite mode enables the manual sync settings and locks the operation mode choice.
        /// Turning it off does the reverse and also unchecks cB_SyncUnit, whose handler clears the
        /// dependent sync checkboxes.
        /// </summary>
        private void cB_OverwriteMode_CheckedChanged(object sender, EventArgs e)
        {
            if (cB_OverwriteMode.Checked)
            {
                cB_SyncUnit.Enabled = true;
                rB_Sync0Cycle.Enabled = true;
                rB_SyncUnitCycle1.Enabled = true;
                rB_SyncUnitCycle2.Enabled = true;
                rB_UserDefined1.Enabled = true;
                rB_UserDefined2.Enabled = true;
                cB_OperationMode.Enabled = false;
            }
            else
            {
                // Unchecking cB_SyncUnit raises its CheckedChanged, which clears cB_SyncUnit0 and
                // cB_SyncUnit1.
                cB_SyncUnit.Checked = false;
                cB_SyncUnit.Enabled = false;
                rB_Sync0Cycle.Enabled = false;
                rB_SyncUnitCycle1.Enabled = false;
                rB_SyncUnitCycle2.Enabled = false;
                rB_UserDefined1.Enabled = false;
                rB_UserDefined2.Enabled = false;
                cB_OperationMode.Enabled = true;
            }
        }

        /// <summary>
        /// Checking cB_SyncUnit enables only cB_SyncUnit1. Unchecking it clears both sub-unit
        /// checkboxes, whose own handlers then clear their radio buttons, and disables
        /// cB_SyncUnit1.
        /// </summary>
        private void cB_SyncUnit_CheckedChanged(object sender, EventArgs e)
        {
            if (cB_SyncUnit.Checked)
            {
                cB_SyncUnit1.Enabled = true;
            }
            else
            {
                // Each of these assignments raises the matching checkbox's CheckedChanged when its
                // state actually changes.
                cB_SyncUnit0.Checked = false;
                cB_SyncUnit1.Checked = false;
                cB_SyncUnit1.Enabled = false;
            }
        }

        /// <summary>
        /// Turns the first sync unit's shift-time label, cycle-time label and radio group on or
        /// off. Unchecking also clears both of its radio buttons, which in turn disables their text
        /// boxes.
        /// </summary>
        private void cB_SyncUnit0_CheckedChanged(object sender, EventArgs e)
        {
            if (cB_SyncUnit0.Checked)
            {
                tB_ShiftTime1.BackColor = Color.Gainsboro;
                lb_ShitTime1.Enabled = true;
                lb_CycleTime1.Enabled = true;
                gB_SyucUser.Enabled = true;
            }
            else
            {
                // Clearing the radios runs their handlers, which grey out and disable the matching
                // text boxes.
                rB_SyncUnitCycle1.Checked = false;
                rB_UserDefined1.Checked = false;

                tB_ShiftTime1.BackColor = Color.Gainsboro;
                lb_ShitTime1.Enabled = false;
                lb_CycleTime1.Enabled = false;
                gB_SyucUser.Enabled = false;
            }
        }

        /// <summary>
        /// Same pattern for the second sync unit, except that its shift-time box also turns white
        /// and is enabled while checked. Unchecking clears all three of its radio buttons.
        /// </summary>
        private void cB_SyncUnit1_CheckedChanged(object sender, EventArgs e)
        {
            if (cB_SyncUnit1.Checked)
            {
                tB_ShiftTime2.BackColor = Color.White;
                tB_ShiftTime2.Enabled = true;
                lb_ShitTime2.Enabled = true;
                lb_CycleTime2.Enabled = true;
                gB_Sync0User.Enabled = true;
            }
            else
            {
                tB_ShiftTime2.BackColor = Color.Gainsboro;

                // Each cleared radio runs its handler, which disables its text box.
                rB_SyncUnitCycle2.Checked = false;
                rB_Sync0Cycle.Checked = false;
                rB_UserDefined2.Checked = false;
                tB_ShiftTime2.Enabled = false;

                lb_ShitTime2.Enabled = false;
                lb_CycleTime2.Enabled = false;
                gB_Sync0User.Enabled = false;
            }
        }
        #endregion
        #endregion

        #region Mailbox
        #endregion

        private void rB_StateChange_CheckedChanged(object sender, EventArgs e)
        {
            if (rB_StateChange.Checked)
            {
                numUpDown_Cyclic.Enabled = false;
            }
            else
            {
                numUpDown_Cyclic.Enabled = true;
            }
        }
                
        #region Distributed Clock

        private void rB_SyncUnitCycle2_CheckedChanged(object sender, EventArgs e)
        {
            if (rB_SyncUnitCycle2.Checked)
            {
                tB_SyncUnitCycle2.BackColor = Color.White;
                lb_SUC_0us.Enabled = true;
                tB_SyncUnitCycle2.Enabled = true;
            }
            else
            {
                tB_SyncUnitCycle2.BackColor = Color.Gainsboro;
                lb_SUC_0us.Enabled = false;
                tB_SyncUnitCycle2.Enabled = false;
            }
        }

        private void rB_UserDefined2_CheckedChanged(object sender, EventArgs e)
        {
            if (rB_UserDefined2.Checked)
            {
                tB_UserDefined2.BackColor = Color.White;
                tB_UserDefined2.Enabled = true;
            }
            else
            {
                tB_UserDefined2.BackColor = Color.Gainsboro;
                tB_UserDefined2.Enabled = false;
            }
        }

        private void rb_Sync0Cycle_CheckedChanged(object sender, EventArgs e)
        {
            if (rB_Sync0Cycle.Checked)
            {
                tB_Sync0Cycle.BackColor = Color.White;
                lb_S0C_0us.Enabled = true;
                tB_Sync0Cycle.Enabled = true;
            }
            else
            {
                tB_Sync0Cycle.BackColor = Color.Gainsboro;
                lb_S0C_0us.Enabled = false;
                tB_Sync0Cycle.Enabled = false;
            }
        }

        /// <summary>
        /// Shows the sync-unit cycle box and its unit label as active while this radio is checked.
        /// The box is read-only in the designer, so it only displays the cycle and cannot be typed
        /// into.
        /// </summary>
        private void rB_SyncUnitCycle1_CheckedChanged_1(object sender, EventArgs e)
        {
            if (rB_SyncUnitCycle1.Checked)
            {
                tB_SyncUnitCycle1.BackColor = Color.White;
                tB_SyncUnitCycle1.Enabled = true;
                lb_1000us.Enabled = true;
            }
            else
            {
                tB_SyncUnitCycle1.BackColor = Color.Gainsboro;
                tB_SyncUnitCycle1.Enabled = false;
                lb_1000us.Enabled = false;
            }
        }

        /// <summary>
        /// Enables the first user-defined cycle box while its radio is checked, and greys it out
        /// otherwise.
        /// </summary>
        private void rB_UserDefined1_CheckedChanged_1(object sender, EventArgs e)
        {
            if (rB_UserDefined1.Checked)
            {
                tB_UserDefined1.BackColor = Color.White;
                tB_UserDefined1.Enabled = true;
            }
            else
            {
                tB_UserDefined1.BackColor = Color.Gainsboro;
                tB_UserDefined1.Enabled = false;
            }
        }
        #endregion

        #region Advanced Options
        /// <summary>
        /// The Advanced Options page is removed in the constructor. These toggles switch each value
        /// box between white/enabled and grey/disabled, following its checkbox.
        /// </summary>
        private void cB_OutputSize_CheckedChanged_1(object sender, EventArgs e)
        {
            if (cB_OutputSize.Checked)
            {
                numUpDown_OutputSize.BackColor = Color.White;
                numUpDown_OutputSize.Enabled = true;
                lb_bytes1.Enabled = true;
            }
            else
            {
                numUpDown_OutputSize.BackColor = Color.Gainsboro;
                numUpDown_OutputSize.Enabled = false;
                lb_bytes1.Enabled = false;
            }
        }

        private void cB_InputSize_CheckedChanged_1(object sender, EventArgs e)
        {
            if (cB_InputSize.Checked)
            {
                numUpDown_InputSize.BackColor = Color.White;
                numUpDown_InputSize.Enabled = true;
                lb_bytes2.Enabled = true;
            }
            else
            {
                numUpDown_InputSize.BackColor = Color.Gainsboro;
                numUpDown_InputSize.Enabled = false;
                lb_bytes2.Enabled = false;
            }
        }

        /// <summary>
        /// The revision-check mode combo is usable only while revision checking is ticked.
        /// </summary>
        private void cB_CheckRevisionNumber_CheckedChanged(object sender, EventArgs e)
        {
            if (cB_CheckRevisionNumber.Checked)
            {
                cB_CheckRevNum.Enabled = true;
            }
            else
            {
                cB_CheckRevNum.Enabled = false;
            }
        }

        /// <summary>
        /// The multiplier box is editable only while its checkbox is ticked.
        /// </summary>
        private void cB_SetMultiplier_CheckedChanged_1(object sender, EventArgs e)
        {
            if (cB_SetMultiplier.Checked)
            {
                numUpDown_Multiplier.BackColor = Color.White;
                numUpDown_Multiplier.Enabled = true;
            }
            else
            {
                numUpDown_Multiplier.BackColor = Color.Gainsboro;
                numUpDown_Multiplier.Enabled = false;
            }
        }

        /// <summary>
        /// The cyclic mailbox interval box and its unit label are active only while cyclic mode is
        /// chosen.
        /// </summary>
        private void rB_Cyclic_CheckedChanged_1(object sender, EventArgs e)
        {
            if (rB_Cyclic.Checked)
            {
                numUpDown_Cyclic.BackColor = Color.White;
                lb_ms6.Enabled = true;
                numUpDown_Cyclic.Enabled = true;
            }
            else
            {
                numUpDown_Cyclic.BackColor = Color.Gainsboro;
                lb_ms6.Enabled = false;
                numUpDown_Cyclic.Enabled = false;
            }
        }

        /// <summary>
        /// The PDI watchdog value is editable only while its checkbox is ticked.
        /// </summary>
        private void cB_SetPDIWatchdog_CheckedChanged(object sender, EventArgs e)
        {
            if (cB_SetPDIWatchdog.Checked)
            {
                numeUpDown_PDIWatchdog.BackColor = Color.White;
                numeUpDown_PDIWatchdog.Enabled = true;
            }
            else
            {
                numeUpDown_PDIWatchdog.BackColor = Color.Gainsboro;
                numeUpDown_PDIWatchdog.Enabled = false;
            }
        }

        /// <summary>
        /// The sync-manager watchdog value is editable only while its checkbox is ticked.
        /// </summary>
        private void cB_SetSMWatchdog_CheckedChanged(object sender, EventArgs e)
        {
            if (cB_SetSMWatchdog.Checked)
            {
                numeUpDown_SMWatchdog.BackColor = Color.White;
                numeUpDown_SMWatchdog.Enabled = true;
            }
            else
            {
                numeUpDown_SMWatchdog.BackColor = Color.Gainsboro;
                numeUpDown_SMWatchdog.Enabled = false;
            }
        }

        /// <summary>
        /// Wired in the designer for the second sync unit's "sync unit cycle" radio. It enables and
        /// whitens the box and its unit label while the radio is checked.
        /// </summary>
        private void rB_SyncUnitCycle2_CheckedChanged_1(object sender, EventArgs e)
        {
            if (rB_SyncUnitCycle2.Checked)
            {
                tB_SyncUnitCycle2.BackColor = Color.White;
                tB_SyncUnitCycle2.Enabled = true;
                lb_SUC_0us.Enabled = true;
            }
            else
            {
                tB_SyncUnitCycle2.BackColor = Color.Gainsboro;
                tB_SyncUnitCycle2.Enabled = false;
                lb_SUC_0us.Enabled = false;
            }
        }

        /// <summary>
        /// Wired in the designer for the Sync0-cycle radio. It enables the Sync0 cycle box and its
        /// unit label while checked.
        /// </summary>
        private void rB_Sync0Cycle_CheckedChanged_1(object sender, EventArgs e)
        {
            if (rB_Sync0Cycle.Checked)
            {
                tB_Sync0Cycle.BackColor = Color.White;
                tB_Sync0Cycle.Enabled = true;
                lb_S0C_0us.Enabled = true;
            }
            else
            {
                tB_Sync0Cycle.BackColor = Color.Gainsboro;
                tB_Sync0Cycle.Enabled = false;
                lb_S0C_0us.Enabled = false;
            }
        }

        /// <summary>
        /// Wired in the designer for the second user-defined radio. It enables its text box while
        /// checked.
        /// </summary>
        private void rB_UserDefined2_CheckedChanged_1(object sender, EventArgs e)
        {
            if (rB_UserDefined2.Checked)
            {
                tB_UserDefined2.BackColor = Color.White;
                tB_UserDefined2.Enabled = true;
            }
            else
            {
                tB_UserDefined2.BackColor = Color.Gainsboro;
                tB_UserDefined2.Enabled = false;
            }
        }

        private void cultureManager1_UICultureChanged(System.Globalization.CultureInfo newCulture)
        {
            var tmp = Infralution.Localization.CultureManager.ApplicationUICulture;
        }
        #endregion

        /// <summary>
        /// Applies the chosen operation mode. The first item ticks the sync unit and its first
        /// sub-unit, and copies the sync unit cycle into the cycle label and the first user-defined
        /// box; for example, "2000" shows "2000 us". The second item clears all of these. Other
        /// positions change nothing.
        /// </summary>
        private void cB_OperationMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            switch (cB_OperationMode.SelectedIndex)
            {
                // Ticking these runs their handlers, which enable the first sub-unit's controls
                // and cB_SyncUnit1.
                case 0:
                    cB_SyncUnit.Checked = true;
                    cB_SyncUnit0.Checked = true;
                    lb_1000us.Text = tB_SyncUnitCycle.Text + " us";
                    tB_UserDefined1.Text = tB_SyncUnitCycle.Text;
                    break;
                // Unticking cascades through the handlers and clears both sub-units and their
                // radio buttons.
                case 1:
                    cB_SyncUnit.Checked = false;
                    cB_SyncUnit0.Checked = false;
                    lb_1000us.Text = "0 us";
                    tB_UserDefined1.Text = string.Empty;
                    break;
                default:
                    break;
            }
        }

    }
}
