/*
 * Fills and rearranges the data exchange grid of DataExchForm, where each exchange block takes two
 * adjacent rows: the even row holds the input or read side and the odd row the output or write
 * side, with one extra row pair after the last block. When the form is shown, columns are built
 * from DeTable.TheUIDefine, and TableRepaint then clears the grid, sizes it, creates the cell
 * controls and fills them from DeTable.Blocks through AddDataToTable. In monitor mode a background
 * thread is started and the context menu is removed. ChangeControlsState and AddDataToTable move
 * onto the UI thread with Invoke when called from another thread. The remaining helpers find a
 * module by IP on the current line, resolve EDS files for RTU I/O modules through ini files, and
 * validate addresses typed into the grid, either against the hardware mapping range or against the
 * device types an EDS declares.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using EIPBuilder.NetworkNode;
using EdsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser;
using Delta.IO;
using System.Collections.Generic;
using EIPBuilder.Utility;
using System.Text.RegularExpressions;
using EIPBuilder.EIP;
using System.IO;
using System.Threading;
using Infralution.Localization;

namespace EIPBuilder
{
    public partial class DataExchForm : XtraForm
    {
        #region method

        /// <summary>
        /// Scans every connection on the same line as TConnInfo and stops at the first one whose
        /// port IP, as text, equals ip; the ref arguments are filled only from that connection, and
        /// any not set in the chosen branch keep the caller's values. An AH RTU module gives
        /// edsName "RTU", isDeltaRTU true, both create times and nodeID. A modular RTU EDS without
        /// a tag connection gives edsName "RTU", isDeltaRTU false, RTUCreateTime and nodeID. Any
        /// other module gives its name and EDS path and leaves nodeID and createTime alone. Returns
        /// true when a connection matched.
        /// </summary>
        public bool FindModule(string edsFileName, string ip, ref string edsName,
            ref string devName, ref string createTime, ref int nodeID, ref bool isDeltaRTU, ref string RTUCreateTime,
            ref ConnectionInfo connInfo, ref string edsPath)
        {
            int tLineId = TConnInfo.LineId;
            List<EIPBuilder.NetworkNode.ConnectionInfo> list = TEipOp.GetAllConnectionFromLine(tLineId);
            bool bFined = false;
            foreach (EIPBuilder.NetworkNode.ConnectionInfo tConnInfo2 in list)
            {
                string ipstr = Utility.DataHandling.IpUintToStr(tConnInfo2.PortIPAddr);
                // The module is looked up before the IP test, so this lookup runs for every
                // connection on the line, not only for the match.
                ModuleInfo modInfo = TEipOp.GetModule(tConnInfo2.NodeId, tConnInfo2.IsRightModule, tConnInfo2.SlotIdx, tConnInfo2.ModuleType);
                if (ipstr != ip)
                {
                    continue;
                }
                else
                {
                    // The two branches below differ only in edsName for an ordinary module: with a
                    // non-blank edsFileName it gets the EDS file name without folder or extension,
                    // otherwise the whole DescFilePath.
                    if (!string.IsNullOrWhiteSpace(edsFileName))
                    {
                        bFined = true;
                        connInfo = tConnInfo2;
                        if (!EIPCommon.IsAHRTU(modInfo.DeltaModuleId))
                        {
                            ConnectionEds connEds = new ConnectionEds();
                            // A modular RTU description that has no tag connection is shown like
                            // an RTU, but isDeltaRTU stays false to tell it apart from an AH RTU.
                            if (connEds.isRTUModular(modInfo.DescFilePath) && !connEds.HasTagConn(modInfo.DescFilePath))
                            {
                                RTUCreateTime = modInfo.CreateTime;
                                devName = modInfo.Name;
                                edsName = "RTU";
                                edsPath = modInfo.DescFilePath;
                                isDeltaRTU = false;
                                nodeID = tConnInfo2.NodeId;
                            }
                            else
                            {
                                edsName = Path.GetFileNameWithoutExtension(modInfo.DescFilePath);
                                devName = modInfo.Name;
                                edsPath = modInfo.DescFilePath;
                            }
                            break;
                        }
                        else
                        {
                            RTUCreateTime = modInfo.CreateTime;
                            devName = modInfo.Name;
                            edsName = "RTU";
                            createTime = modInfo.CreateTime;
                            isDeltaRTU = true;
                            edsPath = modInfo.DescFilePath;

                            nodeID = tConnInfo2.NodeId;
                        }
                        break;
                    }
                    else
                    {
                        bFined = true;
                        connInfo = tConnInfo2;
                        if (!EIPCommon.IsAHRTU(modInfo.DeltaModuleId))
                        {
                            ConnectionEds connEds = new ConnectionEds();
                            if (connEds.isRTUModular(modInfo.DescFilePath) && !connEds.HasTagConn(modInfo.DescFilePath))
                            {
                                RTUCreateTime = modInfo.CreateTime;
                                devName = modInfo.Name;
                                edsName = "RTU";
                                edsPath = modInfo.DescFilePath;
                                isDeltaRTU = false;
                                nodeID = tConnInfo2.NodeId;
                            }
                            else
                            {
                                edsName = modInfo.DescFilePath;
                                devName = modInfo.Name;
                                edsPath = modInfo.DescFilePath;
                            }
                            break;
                        }
                        else
                        {
                            RTUCreateTime = modInfo.CreateTime;
                            devName = modInfo.Name;
                            edsName = "RTU";
                            createTime = modInfo.CreateTime;
                            isDeltaRTU = true;
                            edsPath = modInfo.DescFilePath;

                            nodeID = tConnInfo2.NodeId;
                        }
                        break;
                    }
                }
            }
            if (!bFined)
            {
                // With no IP match the result is true only for this one fixed edsFileName; any
                // other name, blank included, gives false, and the ref arguments are left
                // unchanged.
                if (edsFileName == "00000000000000000000")
                {
                    return true;
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads Rtu.hw in the project subfolder named by createTime, takes AIOCount and DIOCount
        /// from its RTU section, and resolves each module's DevId to an EDS path through
        /// GetEDSFileName. For AIOCount 2 it reads sections AIO_0 and AIO_1 and fills
        /// aioEDSPaths[0] and aioEDSPaths[1]. It stops with false at the first device that has no
        /// mapped EDS, leaving the array partly filled; a count of zero leaves that array as the
        /// caller passed it.
        /// </summary>
        private bool GetAioDioEDSName(ref ushort aioCount, ref ushort dioCount,
            ref string[] aioEDSPaths, ref string[] dioEDSPaths, string createTime)
        {
            string rtuPath = ProjectInfo.ProjectPath + @"\" + createTime;
            string iniPath = rtuPath + @"\Rtu.hw";
            Delta.IO.Ini ini = new Delta.IO.Ini(iniPath);
            // A count that is not a number in ushort range makes Convert.ToUInt16 throw, and
            // nothing here catches it.
            aioCount = Convert.ToUInt16(ini.ReadIni("RTU", "AIOCount", 500));
            dioCount = Convert.ToUInt16(ini.ReadIni("RTU", "DIOCount", 500));
            if (aioCount > 0)
            {
                aioEDSPaths = new string[aioCount];
                for (int i = 0; i < aioCount; i++)
                {
                    string rtuComment = "AIO_" + i.ToString();
                    string deviceId = ini.ReadIni(rtuComment, "DevId", 500);
                    string edsFilePath = GetEDSFileName(deviceId);
                    if (edsFilePath == null || edsFilePath == "")
                    {
                        return false;
                    }
                    aioEDSPaths[i] = edsFilePath;
                }
            }
            if (dioCount > 0)
            {
                dioEDSPaths = new string[dioCount];
                for (int j = 0; j < dioCount; j++)
                {
                    string rtuComment = "DIO_" + j.ToString();
                    string deviceId = ini.ReadIni(rtuComment, "DevId", 500);
                    string edsFilePath = GetEDSFileName(deviceId);
                    if (edsFilePath == null || edsFilePath == "")
                    {
                        return false;
                    }
                    dioEDSPaths[j] = edsFilePath;
                }
            }
            return true;
        }

        /// <summary>
        /// Maps a device id to an EDS name prefix through the DELTATOEIP section of
        /// DeviceMapping.ini beside the executable. Among all .eds files under the EDS folder and
        /// its subfolders whose names start with that prefix, it picks the one with the highest
        /// revision. Returns null when the id has no mapping and an empty string when no file
        /// matches; GetAioDioEDSName treats both as failure.
        /// </summary>
        private string GetEDSFileName(string deviceId)
        {
            string eipExePath = ProjectInfo.GetEipExePath();
            string edsFilePath = eipExePath + @"\DeviceMapping.ini";
            Ini mapIni = new Ini(edsFilePath);
            string edsName = mapIni.ReadIni("DELTATOEIP", deviceId, 500);
            if (edsName == null || edsName == "")
            {
                return null;
            }

            // The search pattern is a prefix match, so a prefix X finds X.eds as well as any
            // longer name starting with X, in every subfolder.
            string[] edsLists = Directory.GetFiles(ProjectInfo.GetEdsPath(), edsName + "*.eds", SearchOption.AllDirectories);
            string latestName = "";
            uint latestMajor = 0;
            uint latestMinor = 0;
            foreach (string name in edsLists)
            {
                // The first file found sets the starting revision; later files replace it only
                // when strictly newer.
                if (latestName == "")
                {
                    latestName = name;
                    EdsParser p = EdsParser.GetInstance();
                    string major = "";
                    p.ReadString(name, "Device", "MajRev", "", out major);
                    string minor = "";
                    p.ReadString(name, "Device", "MinRev", "", out minor);
                    // A MajRev or MinRev that is not an unsigned number makes Convert.ToUInt32
                    // throw, and the exception leaves this method.
                    latestMajor = Convert.ToUInt32(major);
                    latestMinor = Convert.ToUInt32(minor);
                }
                else
                {
                    EdsParser p = EdsParser.GetInstance();
                    string major = "";
                    p.ReadString(name, "Device", "MajRev", "", out major);
                    string minor = "";
                    p.ReadString(name, "Device", "MinRev", "", out minor);
                    uint Major_ = Convert.ToUInt32(major);
                    uint Minor_ = Convert.ToUInt32(minor);
                    // The major revision decides first and the minor only on a tie: 2.0 beats 1.9,
                    // 2.3 beats 2.1, and a second 2.3 keeps the file seen first.
                    if (Major_ > latestMajor || (Major_ == latestMajor && Minor_ > latestMinor))
                    {
                        latestMajor = Major_;
                        latestMinor = Minor_;
                        latestName = name;
                    }
                }
            }
            return latestName;
        }

        #endregion
       

        /// <summary>
        /// With AutoGenerateColumns off, the grid shows only the columns DataExchForm_Shown builds
        /// from the UI definition; the grid is also moved into the second panel of the split
        /// container.
        /// </summary>
        private void DataExchForm_Load(object sender, EventArgs e)
        {
            DEGridView.AutoGenerateColumns = false;

            DEGridView.Parent = splitContainer1.Panel2;
        }

        /// <summary>
        /// Builds the grid columns from DeTable.TheUIDefine, then sets up monitor or edit mode,
        /// paints the table and saves a temp mapping file. Nothing happens when DeTable is null.
        /// </summary>
        private void DataExchForm_Shown(object sender, EventArgs e)
        {
            if (DeTable == null)
            {
                return;
            }
            int count = DeTable.TheUIDefine.Columns.Count;
            int index = 0;
            // Each entry of the UI definition becomes one unsortable, centred text column, added
            // in definition order, with ColName as the column Name.
            foreach(ColumnInfo info in DeTable.TheUIDefine.Columns)
            {
                string colName = info.ColName;
                string colText = info.ColText;
                int colWidth = info.ColWidth;
                DataGridViewColumn col = new DataGridViewTextBoxColumn();
                col.HeaderText = colText;
                col.SortMode = DataGridViewColumnSortMode.NotSortable;
                col.Width = colWidth;
                col.Name = colName;
                // Read value and write value columns are shown only in monitor mode and hidden
                // while editing; every other column is always visible.
                if (info.ColProperty == ColumnInfo.WriteValue || info.ColProperty == ColumnInfo.ReadValue)
                {
                    if (ProjectInfo.IsMonitor ) 
                    {
                        col.Visible = true;
                    }
                    else
                    {
                        col.Visible = false;
                    }
                }
                else
                {
                    col.Visible = true;
                }

                // InputAmount cells accept at most 5 characters on an AH10EN module and 6 on
                // others; ReadAddress cells accept 6.
                if (info.ColProperty == ColumnInfo.InputAmount)
                {
                    if (EIPCommon.IsAH10EN(TModuleInfo.DeltaModuleId))
                    {
                        ((DataGridViewTextBoxColumn) col).MaxInputLength = 5;
                    }
                    else
                    {
                        ((DataGridViewTextBoxColumn)col).MaxInputLength = 6;
                    }
                }
                else if (info.ColProperty == ColumnInfo.ReadAddress)
                {
                    ((DataGridViewTextBoxColumn)col).MaxInputLength = 6;
                }

                col.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                if (info.ColResizable)
                {
                    col.Resizable = DataGridViewTriState.True;
                }
                else
                {
                    col.Resizable = DataGridViewTriState.False;
                }
                DEGridView.Columns.Add(col);
                ++index;
            }
            DEGridView_ColumnWidthAdjust();
            {
                bool isMonitor;
                // In monitor mode the grid gets no context menu and MonitorProcess runs on its own
                // thread, started with true as its argument; in edit mode contextMenuStrip1 is
                // attached.
                if (ProjectInfo.IsMonitor)
                {
                    isMonitor = true;
                    DEGridView.ContextMenuStrip = null;
                    MonitorThread = new Thread(MonitorProcess);
                    MonitorThread.Start(isMonitor);
                    
                }
                else
                {
                    DEGridView.ContextMenuStrip = contextMenuStrip1;
                }
                TableRepaint();

                // SaveToTempFile is given an empty tag dictionary and the Temp mapping target.
                Dictionary<string, string> tagDict = new Dictionary<string, string>();
                DataMappingFile filetime = DataMappingFile.Temp;
                SaveToTempFile(ref tagDict, filetime);
            }
        }

        /// <summary>
        /// Rebuilds the grid from DeTable.Blocks. Each block needs two rows plus one trailing row
        /// pair, so three blocks give (3 + 1) * 2 = 8 rows. Cell controls are created for all four
        /// pairs before AddDataToTable fills the three blocks, and Compile then runs from 1 to
        /// count - 1 with fresh, empty tag collections.
        /// </summary>
        public void TableRepaint()
        {
            DgvRowClear();
            int count = DeTable.Blocks.Count;
            // With no blocks the grid still gets a single row pair for block 0: through
            // SetDgvRowCount(2) when another node on this line remains, or by adding two rows by
            // hand otherwise.
            if (count == 0)
            {
                SetLabelBlockCountText(count.ToString());
                int tLineId = TConnInfo.LineId;
                List<EIPBuilder.NetworkNode.ConnectionInfo> list = TEipOp.GetAllConnectionFromLine(tLineId);
                bool isReapet = false;
                // Looks for another node on the same line whose IP is not the one held in
                // DeleteIPsToSync; the first such node sets isReapet and ends the search. With one
                // connection or fewer the search is skipped and isReapet stays false.
                if (list.Count > 1)
                {
                    foreach (ConnectionInfo cInfo in list)
                    {
                        if (cInfo.NodeId != TConnInfo.NodeId)
                        {
                            string ip = Utility.DataHandling.IpUintToStr(cInfo.PortIPAddr);
                            if (DeleteIPsToSync != null && DeleteIPsToSync == ip)
                            { }
                            else
                            {
                                isReapet = true;
                                break;
                            }
                        }
                    }
                }
                if (isReapet)
                {
                    // (0 + 1) * 2 gives two rows, one pair, for the controls added next.
                    SetDgvRowCount((count + 1) * 2);
                    AddControlsInTable(0, 1); 
                }
                else
                {
                    SetDgvRowCount(0);
                    DEGridView.Rows.Add();
                    DEGridView.Rows.Add();
                    AddControlsInTable(0, 1);   // rtu 回到精簡模式，即新增一筆rtu
                }
                
                
            }
            else
            {
                SetDgvRowCount((count + 1) * 2);
                // 隱形控制元件都加 數值都重新插入
                // 先建立控制項後 再插值 因為控制元件會重置直
                AddControlsInTable(0, count + 1);
                AddDataToTable(0, count);

                Dictionary<string, string> useTagDict = new Dictionary<string, string>();
                List<int> useTagList = new List<int>();
                Compile(1, count -1, ref useTagDict, ref useTagList);
            }

            if (RepaintThread != null && RepaintThread.IsAlive)
            {
                RepaintThread.Abort();
            }
        }

        /// <summary>
        /// Sets which buttons and cells of one block's row pair can be used; the block's first row
        /// is blockIndex * 2. When called off the UI thread it re-invokes itself through Invoke and
        /// does nothing else in that call. Any exception is shown in a message box instead of
        /// propagating.
        /// </summary>
        private void ChangeControlsState(int blockIndex)
        {
            try
            {
                if (DEGridView.InvokeRequired)
                {
                    ChangeControlsStateCallBack ChangeControlsStateCallback = ChangeControlsState;
                    Invoke(ChangeControlsStateCallback, new object[] { blockIndex });
                }
                else
                {
                    int col = GetColumnIndex(ColumnInfo.InputAssemble);
                    int col1 = GetColumnIndex(ColumnInfo.SetSlaveModule);
                    int col2 = GetColumnIndex(ColumnInfo.ReadAddress);
                    int col3 = GetColumnIndex(ColumnInfo.Tag);
                    // An index at or past the last block is the trailing row pair: both buttons
                    // are disabled and the Tag checkbox is made read-only.
                    if (blockIndex >= DeTable.Blocks.Count)
                    {
                        // rtu行 啥都不能
                        ((DataGridViewDisableButtonCell)DEGridView[col, blockIndex * 2]).Enabled = false;
                        ((DataGridViewDisableButtonCell)DEGridView[col1, blockIndex * 2]).Enabled = false;
                        ((DataGridViewCheckBoxCell)DEGridView[col3, blockIndex * 2]).ReadOnly = true;
                    }
                    else
                    {
                        ushort vendCode = DeTable.Blocks[blockIndex].VendCode;
                        ushort prodCode = DeTable.Blocks[blockIndex].ProdCode;
                        string ip = DeTable.Blocks[blockIndex].IpAddress;
                        // A block with no IP, or any block in monitor mode, gets both buttons
                        // disabled and its ReadAddress cells greyed.
                        if (ip == "" || ProjectInfo.IsMonitor)
                        {
                            ((DataGridViewDisableButtonCell)DEGridView[col, blockIndex * 2]).Enabled = false;
                            ((DataGridViewDisableButtonCell)DEGridView[col1, blockIndex * 2]).Enabled = false;
                            DisableUIBlock(col2, blockIndex * 2, true);
                        }
                        else
                        {
                            ((DataGridViewDisableButtonCell)DEGridView[col1, blockIndex * 2]).Enabled = true;
                            // This variable holds the InputAssemble button from column col; col1
                            // is the SetSlaveModule button, enabled just above.
                            DataGridViewDisableButtonCell setSetSlaveModuleCell = (DataGridViewDisableButtonCell)DEGridView[col, blockIndex * 2];

                            // Vendor code 799 with one of the listed product codes, or a
                            // general-device EDS, keeps InputAssemble enabled with editable
                            // ReadAddress cells; other 799 products lose the button and get
                            // ReadAddress and Tag greyed; any other vendor keeps the button but
                            // greys ReadAddress.
                            if (vendCode == 799)
                            {
                                if (prodCode == 257 || prodCode == 258 || prodCode == 259 ||
                                    prodCode == 512 || prodCode == 513 || prodCode == 514 || prodCode == 16384 || prodCode == 12800 ||
                                    EIPCommon.IsGeneralDevice(DeTable.Blocks[blockIndex].AdapterEdsName)
                                    || prodCode == 516 || prodCode == 260 || prodCode == 17664
                                    )
                                {
                                    setSetSlaveModuleCell.Enabled = true;
                                    DisableUIBlock(col2, blockIndex * 2, false);
                                }
                                else
                                {
                                    setSetSlaveModuleCell.Enabled = false;
                                    DisableUIBlock(col2, blockIndex * 2, true);
                                    DisableUIBlock(col3, blockIndex * 2, true);
                                }
                            }
                            else
                            {
                                setSetSlaveModuleCell.Enabled = true;
                                DisableUIBlock(col2, blockIndex * 2, true);
                            }

                            // These checks run last and override the vendor result: a user-defined
                            // block loses both buttons, and an RTU connection regains
                            // InputAssemble while its Tag cells are greyed.
                            if (DeTable.Blocks[blockIndex].UserDefine)
                            {
                                setSetSlaveModuleCell.Enabled = false;
                                ((DataGridViewDisableButtonCell)DEGridView[col1, blockIndex * 2]).Enabled = false;
                            }

                            if (DeTable.Blocks[blockIndex].isRTUConn)
                            {
                                setSetSlaveModuleCell.Enabled = true;
                                DisableUIBlock(col3, blockIndex * 2, true);
                            }
                        }
                    }
                    // Repaints the grid so the changed Enabled states show at once.
                    DEGridView.Refresh();
                }
            }
            catch (Exception exception)
            {
                XtraMessageBox.Show(exception.ToString());
            }
        }

        /// <summary>
        /// Despite the parameter name, blockIndex is a row index: callers pass blockIndex * 2, and
        /// both that row and the next one change. Called with 4, rows 4 and 5 of column col become
        /// read-only on light grey, or editable on white when disable is false.
        /// </summary>
        private void DisableUIBlock(int col, int blockIndex, bool disable)
        {
            if (disable)
            {
                DEGridView[col, blockIndex].ReadOnly = true;
                DEGridView[col, blockIndex].Style.BackColor = System.Drawing.Color.LightGray;
                DEGridView[col, ++blockIndex].ReadOnly = true;
                DEGridView[col, blockIndex].Style.BackColor = System.Drawing.Color.LightGray;
            }
            else
            {
                DEGridView[col, blockIndex].ReadOnly = false;
                DEGridView[col, blockIndex].Style.BackColor = System.Drawing.Color.White;
                DEGridView[col, ++blockIndex].ReadOnly = false;
                DEGridView[col, blockIndex].Style.BackColor = System.Drawing.Color.White;
            }

        }

        /// <summary>
        /// Moves block 2 up by one, swapping its row pair with that of block 1.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            TableRepaint("moveup", 2);
        }

        /// <summary>
        /// Applies one row-level change for block p1, whose rows are p1 * 2 and p1 * 2 + 1, without
        /// rebuilding the whole table. Unknown func values do nothing.
        /// </summary>
        private void TableRepaint(string func, int p1)
        {
            if (func == "insert")
            {
                // insert puts a new empty pair at the block's position, pushing later blocks two
                // rows down, then creates its cell controls.
                DataGridViewRow dgr1 = new DataGridViewRow();
                DEGridView.Rows.Insert(p1 * 2, dgr1);
                DataGridViewRow dgr2 = new DataGridViewRow();
                DEGridView.Rows.Insert(p1 * 2 + 1, dgr2);
                AddControlsInTable(p1, 1);
            }
            else if (func == "clean")
            {
                //最外部已對GridView做過操作了 所以這裡不應該在做處理
                return;
            }
            else if (func == "moveup")
            {
                // moveup swaps block p1 with block p1 - 1. For p1 = 2, rows 2 and 3 hold the upper
                // block and rows 4 and 5 the lower one; all four are removed first, then
                // reinserted at ascending positions as 4, 5, 2, 3, so each insert lands at its
                // final index. p1 must be at least 1.
                DataGridViewRow dgr1Temp = DEGridView.Rows[(p1 * 2 - 2)];
                DataGridViewRow dgr2Temp = DEGridView.Rows[(p1 * 2 + 1 - 2)];
                DataGridViewRow dgr3Temp = DEGridView.Rows[(p1 * 2)];
                DataGridViewRow dgr4Temp = DEGridView.Rows[(p1 * 2 + 1)];
                //remove
                DEGridView.Rows.Remove(dgr1Temp);
                DEGridView.Rows.Remove(dgr2Temp);
                DEGridView.Rows.Remove(dgr3Temp);
                DEGridView.Rows.Remove(dgr4Temp);
                //change
                DEGridView.Rows.Insert(p1 * 2 - 2, dgr3Temp);
                DEGridView.Rows.Insert(p1 * 2 + 1 - 2, dgr4Temp);
                DEGridView.Rows.Insert(p1 * 2, dgr1Temp);
                DEGridView.Rows.Insert(p1 * 2 + 1, dgr2Temp);
            }
            else if (func == "movedown")
            {
                // movedown swaps block p1 with block p1 + 1 the same way; for p1 = 1, rows 2 and 3
                // trade places with rows 4 and 5. The pair for block p1 + 1 must exist, the
                // trailing pair included.
                DataGridViewRow dgr1Temp = DEGridView.Rows[(p1 * 2)];
                DataGridViewRow dgr2Temp = DEGridView.Rows[(p1 * 2 + 1)];
                DataGridViewRow dgr3Temp = DEGridView.Rows[(p1 * 2 + 2)];
                DataGridViewRow dgr4Temp = DEGridView.Rows[(p1 * 2 + 1 + 2)];
                //remove
                DEGridView.Rows.Remove(dgr1Temp);
                DEGridView.Rows.Remove(dgr2Temp);
                DEGridView.Rows.Remove(dgr3Temp);
                DEGridView.Rows.Remove(dgr4Temp);
                //change
                DEGridView.Rows.Insert(p1 * 2, dgr3Temp);
                DEGridView.Rows.Insert(p1 * 2 + 1, dgr4Temp);
                DEGridView.Rows.Insert(p1 * 2 + 2, dgr1Temp);
                DEGridView.Rows.Insert(p1 * 2 + 1 + 2, dgr2Temp);
            }
            else if (func == "delete")
            {
                // Removing at p1 * 2 twice deletes the whole pair, since the second row shifts up
                // into that index after the first removal. isDeleting is true only while these two
                // rows are removed.
                isDeleting = true;
                DEGridView.Rows.RemoveAt(p1 * 2);
                DEGridView.Rows.RemoveAt(p1 * 2);
                isDeleting = false;
            }
        }
       
        /// <summary>
        /// Checks an address typed for a block's input or output. On AH10EN modules it must be
        /// plain digits that fit a ushort, and the span from address to address + length - 1 must
        /// end below the mapping end read from the hardware file: with end 100, address 90 and
        /// length 10 reach 99 and pass, while length 11 reaches 100 and fails. On other modules
        /// only the DataExFileProcess lookup must succeed; length and read are not used there.
        /// </summary>
        private bool IsValidInOutAddress(string address, int length, bool read)
        {
            if (address == null || address == "")
            {
                return false;
            }

            if (EIPCommon.IsAH10EN(TModuleInfo.DeltaModuleId))
            {
                Regex reg = new Regex("^\\d+$");
                if (!reg.IsMatch(address))
                {
                    return false;
                }

                string inMappingStart = "";
                string inMappingEnd = "";
                string outMappingStart = "";
                string outMappingEnd = "";
                // If the mapping cannot be read from the hardware file, a message box reports it
                // and the address is rejected.
                if (GetStartAddrFromHw(ref inMappingStart, ref inMappingEnd,
                                    ref outMappingStart, ref outMappingEnd))
                {
                    ushort address_ = 0;
                    // Digits too large for a ushort, such as 70000, fail TryParse and are rejected
                    // instead of throwing.
                    if (!ushort.TryParse(address, out address_))
                        return false;
                    if (read)
                    {
                        if (address_ >= 0 && (address_ + length - 1) <= (Convert.ToUInt16(inMappingEnd) - 1))
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        if (address_ >= 0 && (address_ + length - 1) <= (Convert.ToUInt16(outMappingEnd) - 1))
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    XtraMessageBox.Show("BUG 非從isp開啟，無法取得資料");
                    return false;
                }
            }
            else
            {
                DataExFileProcess deFile = DataExFileProcess.GetInstance(TModuleInfo);
                ushort deAddress = 0;
                uint fwValue = 0;
                // The address is upper-cased before the lookup, so lower-case input is accepted;
                // the returned address and firmware value are discarded, and only success counts.
                if (!deFile.GetMAddrFwValue(address.ToUpper(), ref deAddress, ref fwValue))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Checks a read or write address made of device-type letters followed by a number, but
        /// only for vendor 799 with one of the eight listed product codes; general devices, a
        /// missing EDS name and every other vendor or product pass unchecked. A failed vendor or
        /// product lookup in the EDS rejects the value, and so does an empty value once checking
        /// applies.
        /// </summary>
        private bool IsValidRWAddress(string value, bool read, string edsName, string connKey)
        {
            if (EIPCommon.IsGeneralDevice(edsName) || string.IsNullOrEmpty(edsName))
            {
                return true;
            }

            ConnectionEds ced = new ConnectionEds();
            ushort vendorCode = 0;
            if (!ced.GetVendor(edsName, ref vendorCode))
            {
                return false;
            }
            ushort proCode = 0;
            if (!ced.GetCode(edsName, ref proCode))
            {
                return false;
            }

            if (vendorCode != 799 ||
                (proCode != 257 && proCode != 258 && proCode != 259 &&
                proCode != 512 && proCode != 513 && proCode != 514 && proCode != 16384 && proCode != 12800))
            {
                //general device 不檢查
                return true;
            }

            if (value == null || value == "")
            {
                return false;
            }
            if (vendorCode == 799)
            {
                if (proCode == 257 || proCode == 258 || proCode == 259 ||
                     proCode == 512 || proCode == 513 || proCode == 514 ||
                    proCode == 16384 || proCode == 12800)
                {
                    string devType = "";
                    // The prefix is taken greedily: a two-character value has a one-character
                    // prefix, and longer values first try two characters. A single character
                    // leaves no number, so it is rejected.
                    if (value.Length <= 1)
                    {
                        return false;
                    }
                    int strLen = 1;
                    if (value.Length == 2)
                    {
                        devType = value.Substring(0, 1);
                        strLen = 1;
                    }
                    else
                    {
                        devType = value.Substring(0, 2);
                        strLen = 2;
                    }

                    Regex reg = new Regex("^[A-Za-z]+$");
                    // Only a one-character prefix is tested for letters here; a two-character
                    // prefix goes straight to CheckRWAddressDev and, if refused, is retried as one
                    // letter.
                    if (!reg.IsMatch(devType) && strLen == 1)
                    {
                        return false;
                    }

                    // Worked case: for D100 the prefix D1 is tried first; if the EDS lists no such
                    // device type, D is tried, and the remaining 100 must be all digits. For M5
                    // the prefix is M at once, because the value has only two characters.
                    if (CheckRWAddressDev(read, edsName, connKey, devType) == false)
                    {
                        if (strLen == 1)
                        {
                            return false;
                        }
                        devType = value.Substring(0, 1);
                        strLen = 1;
                        if (!reg.IsMatch(devType))
                        {
                            return false;
                        }
                        if (CheckRWAddressDev(read, edsName, connKey, devType) == false)
                        {
                            return false;
                        }
                    }
                    // Whatever follows the accepted prefix must be one or more digits, so D12A
                    // fails.
                    string address = value.Substring(strLen, value.Length - strLen);
                    Regex reg2 = new Regex("^\\d+$");
                    if (!reg2.IsMatch(address))
                    {
                        return false;
                    }
                    return true;
                }
                else
                {
                    return true;
                }
            }
            return true;
        }

        /// <summary>
        /// Asks the EDS whether devType is a known device type for connection connKey, in the read
        /// slot when read is true and the write slot otherwise, with the other slot null. The type
        /// is upper-cased, so d and D are treated alike; the returned value and size are discarded.
        /// General devices and a missing EDS name always pass.
        /// </summary>
        private bool CheckRWAddressDev(bool read, string edsName, string connKey, string devType)
        {
            if (EIPCommon.IsGeneralDevice(edsName) || string.IsNullOrEmpty(edsName))
            {
                return true;
            }

            ConnectionEds ced = new ConnectionEds();

            ushort outVal = 0;
            ushort outSize = 0;

            if (read)
            {
                if (ced.GetConfigData_SlaveDevTypeToValue(edsName, connKey, devType.ToUpper(), null, ref outVal, ref outSize) == false)
                {
                    return false;
                }
            }
            else
            {
                if (ced.GetConfigData_SlaveDevTypeToValue(edsName, connKey, null, devType.ToUpper(), ref outVal, ref outSize) == false)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Writes blocks blockIndex through blockIndex + count - 1 into their row pairs. The loop
        /// counter i is the absolute block index, so block i fills rows i * 2 and i * 2 + 1, while
        /// the block count label always shows the total. From another thread it re-invokes itself
        /// with Invoke and returns.
        /// </summary>
        private void AddDataToTable(int blockIndex, int count)
        {
            if (DEGridView.InvokeRequired)
            {
                AddDataToTableCallBack AddDataToTablecallback = new AddDataToTableCallBack(
                      AddDataToTable);
                Invoke(AddDataToTablecallback, new object[] { blockIndex, count });
                return;
            }
            int blockNumber = DeTable.Blocks.Count;
            SetLabelBlockCountText(blockNumber.ToString());
            int i = 0;
            int index = 0;
            foreach (DataExBlock DExBlock in DeTable.Blocks)
            {
                if (i < blockIndex)
                {
                    i++;
                    continue;
                }
                if (i >= blockIndex + count)
                {
                    break;
                }
                // For a general device the read and write amounts come from the node whose
                // connection IP equals the block's IP: t2o_size becomes ReadAmount and o2t_size
                // WriteAmount, which changes the block itself. If several connections share the
                // IP, the last one wins.
                if (EIPCommon.IsGeneralDevice(DExBlock.AdapterEdsName))
                {
                    int tLineId = TConnInfo.LineId;
                    List<EIPBuilder.NetworkNode.ConnectionInfo> list = TEipOp.GetAllConnectionFromLine(tLineId);
                    foreach (EIPBuilder.NetworkNode.ConnectionInfo tConnInfo in list)
                    {
                        string ipstr = Utility.DataHandling.IpUintToStr(tConnInfo.PortIPAddr);
                        if (ipstr == DExBlock.IpAddress)
                        {
                            NodeInfo nInfo = TEipOp.GetNode(tConnInfo.NodeId);

                            DExBlock.ReadAmount = ((NodeEIP)nInfo.NodeBase).t2o_size.ToString();
                            DExBlock.WriteAmount = ((NodeEIP)nInfo.NodeBase).o2t_size.ToString();
                        }
                    }
                }
                //fixed column Tag checkbox
                index = GetColumnIndex(ColumnInfo.Tag);// 13;
                string useTag = DExBlock.UseTag;
                // Tag use is stored as the text 1 or 0. A checked Tag on a user-defined block or a
                // tag connection is also locked and greyed on both rows. Any other text only shows
                // a message and leaves the cell as it was.
                if (useTag == "1")
                {
                    DEGridView[index, i * 2].Value = true;
                    if (DExBlock.UserDefine || IsTagConnect(DExBlock.AdapterEdsName, DExBlock.ConnectionKey))
                    {
                        DEGridView[index, i * 2].ReadOnly = true;
                        DEGridView[index, i * 2].Style.BackColor = System.Drawing.Color.LightGray;
                        DEGridView[index, i * 2 + 1].ReadOnly = true;
                        DEGridView[index, i * 2 + 1].Style.BackColor = System.Drawing.Color.LightGray;
                    }
                }
                else if (useTag == "0")
                {
                    DEGridView[index, i * 2].Value = false;
                }
                else
                {
                    XtraMessageBox.Show("BUG 無法辨識tag value");
                }

                //fixed column Enable checkbox
                index = GetColumnIndex(ColumnInfo.Enable);// 0;
                // Block enable uses the same 1 or 0 text, with a message for anything else.
                string blockEnable = DExBlock.BlockEnable;
                if (blockEnable == "1")
                {
                    DEGridView[index, i * 2].Value = true;
                }
                else if (blockEnable == "0")
                {
                    DEGridView[index, i * 2].Value = false;
                }
                else
                {
                    XtraMessageBox.Show("BUG 無法辨識enable value");
                }

                //fixed column Ip address
                index = GetColumnIndex(ColumnInfo.IpAddr);// 5;
                string ip = DExBlock.IpAddress;
                // A user-defined block gets a fresh text cell limited to 15 characters, the
                // longest dotted IPv4 text, which stays editable unless in monitor mode.
                if (DExBlock.UserDefine)
                {
                    //NEW一個才會更新介面
                    DataGridViewTextBoxCell d = new DataGridViewTextBoxCell();
                    d.MaxInputLength = 15;
                    DEGridView[index, i * 2] = d;
                    DEGridView[index, i * 2].Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                    DEGridView[index, i * 2].ReadOnly = false;
                    DEGridView[index, i * 2].Style.BackColor = System.Drawing.Color.White;
                    if (ProjectInfo.IsMonitor)
                    {
                        DEGridView[index, i * 2].ReadOnly = true;
                        DEGridView[index, i * 2].Style.BackColor = System.Drawing.Color.LightGray;
                    }
                }
                DEGridView[index, i * 2].Value = ip;

                //fixed column Device name
                index = GetColumnIndex(ColumnInfo.SlaveModule);// 1;
                // RTU connections show the product name from the RTU EDS: for vendor 799 outside
                // AIO/DIO it is followed by the adapter name in brackets, otherwise by position
                // and slot, as in Name (R:1 S:3).
                if (DExBlock.isRTUConn)
                {
                    ConnectionEds ced = new ConnectionEds();
                    if (DExBlock.VendCode == 799  && !DExBlock.isAIODIOConn)
                    {
                        string name = DExBlock.AdapterDeviceName;
                        DEGridView[index, i * 2].Value = ced.GetDeviceProName(DExBlock.RTUEdsName) + "(" + name + ")";
                    }
                    else
                    {
                        string name = ced.GetDeviceProName(DExBlock.RTUEdsName) + " (R:" + DExBlock.Position + " S:" + DExBlock.Slot + ")";
                        DEGridView[index, i * 2].Value = name;
                    }
                }
                else
                {
                    string name = DExBlock.AdapterDeviceName;
                    DEGridView[index, i * 2].Value = name;
                }

                //fixed column InputAddress
                index = GetColumnIndex(ColumnInfo.InputAmount);// 2;
                // The InputAmount column index is used for both rows: the input address goes on
                // the even row and the output address on the odd row.
                string inAddress = DExBlock.InAddress;
                if (DExBlock.UseTag == "0")
                {
                    // RTU connections are read-only here: AIO/DIO connections show their address,
                    // blanked for vendor 799 when the amount is 0, and other RTU connections show
                    // the fixed marks X and Y.
                    if (DExBlock.isRTUConn)
                    {
                        if (DExBlock.isAIODIOConn)
                        {
                            DEGridView[index, i * 2].Value = inAddress;
                            if (DExBlock.VendCode == 799 && DExBlock.ReadAmount == "0")
                            {
                                DEGridView[index, i * 2].Value = "";
                            }
                        }
                        else
                        {
                            DEGridView[index, i * 2].Value = "X";
                        }
                        DEGridView[index, i * 2].ReadOnly = true;
                        DEGridView[index, i * 2].Style.BackColor = System.Drawing.Color.LightGray;
                    }
                    else
                    {
                        DEGridView[index, i * 2].Value = inAddress;
                    }
                }
                else
                {
                    // In tag mode ShowTagUI fills the read row instead, and the output row below
                    // is left untouched.
                    bool isRead = true;
                    bool isReset = true;
                    ShowTagUI(DExBlock, i * 2, isRead, isReset);
                }
                //fixed column OutputAddress
                if (DExBlock.UseTag == "0")
                {
                    if (DExBlock.isRTUConn)
                    {
                        if (DExBlock.isAIODIOConn)
                        {
                            DEGridView[index, i * 2 + 1].Value = DExBlock.OutAddress;
                            if (DExBlock.VendCode == 799 && DExBlock.WriteAmount == "0")
                            {
                                DEGridView[index, i * 2 + 1].Value = "";
                            }
                        }
                        else
                        {
                            DEGridView[index, i * 2 + 1].Value = "Y";
                        }
                        DEGridView[index, i * 2 + 1].ReadOnly = true;
                        DEGridView[index, i * 2 + 1].Style.BackColor = System.Drawing.Color.LightGray;
                    }
                    else
                    {
                        string outAddress = DExBlock.OutAddress;
                        DEGridView[index, i * 2 + 1].Value = outAddress;
                    }
                }

                //fixed column ReadAddress
                index = GetColumnIndex(ColumnInfo.ReadAddress);// 3;
                string readAddress = DExBlock.ReadAddress;
                string content = DExBlock.TagName;
                // In monitor mode the ReadAddress cell is always read-only; outside it, tag mode
                // swaps in a 40-character text cell that shows the tag name in place of the read
                // address.
                if (ProjectInfo.IsMonitor)
                {
                    if (useTag == "0")
                    {
                        DEGridView[index, i * 2].Value = readAddress;
                        DEGridView[index, i * 2].ReadOnly = true;
                        DEGridView[index, i * 2].Style.BackColor = System.Drawing.Color.LightGray;
                    }
                    else
                    {
                        DEGridView[index, i * 2].ReadOnly = true;
                        DEGridView[index, i * 2].Style.BackColor = System.Drawing.Color.LightGray;
                    }
                }
                else
                {
                    if (useTag == "1")
                    {
                        DataGridViewTextBoxCell d = new DataGridViewTextBoxCell();
                        d.MaxInputLength = 40;
                        DEGridView[index, i * 2] = d;
                        DEGridView[index, i * 2].Value = content;
                        DEGridView[index, i * 2].Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                    }
                    else
                    {
                        DEGridView[index, i * 2].Value = readAddress;
                    }
                }
                if (DExBlock.UseTag == "0")
                {
                    string writeAddress = DExBlock.WriteAddress;
                    DEGridView[index, i * 2 + 1].Value = writeAddress;
                }

                //fixed column Transfter 
                index = GetColumnIndex(ColumnInfo.WriteCommand);// 7;
                // Length cells are filled only outside tag mode: the first call is for the read
                // side on the even row, the second for the write side on the odd row.
                if (DExBlock.UseTag == "0")
                {
                    ShowTextBoxAtLength(true, DExBlock, i * 2);
                    ShowTextBoxAtLength(false, DExBlock, i * 2 + 1);
                }

                // AH10EN modules also show the mapping start addresses with a D prefix, and a + in
                // the ActualMAddress column on both rows; the hardware mapping is read again for
                // each block.
                if (EIPCommon.IsAH10EN(TModuleInfo.DeltaModuleId))
                {
                    index = GetColumnIndex(ColumnInfo.InputMAddress);// 9;
                    string inMappingStart = "";
                    string inMappingEnd = "";
                    string outMappingStart = "";
                    string outMappingEnd = "";
                    if (GetStartAddrFromHw(ref inMappingStart, ref inMappingEnd,
                        ref outMappingStart, ref outMappingEnd))
                    {
                        DEGridView[index, i * 2].Value = "D" + inMappingStart;
                        DEGridView[index, i * 2 + 1].Value = "D" + outMappingStart;
                    }
                    else
                    {
                        XtraMessageBox.Show("BUG 非從isp開啟，無法取得資料");
                    }

                    index = GetColumnIndex(ColumnInfo.ActualMAddress);// 10;
                    DEGridView[index, i * 2].Value = "+";
                    DEGridView[index, i * 2 + 1].Value = "+";
                }

                ++i;
            }
            DEGridView.Refresh();
        }
    }
}
