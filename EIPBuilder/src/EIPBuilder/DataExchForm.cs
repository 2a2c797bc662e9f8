/*
 * Hosts the data exchange table for one connection port of a module. The constructor fills DeTable
 * from the port's .temp working file, or restores it from a .dmp copy, or builds new connections
 * and writes a fresh .temp; it then registers tags and starts watching the tag file. ReloadFile
 * switches the table to the .temp or .BackupTemp file, and SaveToTempFile compiles every block
 * before writing them back. EnableMonitor shows the monitor columns and runs MonitorProcess on a
 * background thread; MonitorStop and DisableMonitor end that thread and set the main form's light
 * to offline. Methods that touch the grid re-invoke themselves on the grid's thread before
 * changing it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net.NetworkInformation;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using EIPBuilder.Utility;
using EIPBuilder.UpDown;
using EIPBuilder.EIP;
using Resource.Resx;
using EIPBuilder.NetworkNode;
using EIPBuilder.UpDown.UpDownload;
using Infralution.Localization;
using Delta.Communication;
using MergeCellTreeList;

namespace EIPBuilder
{
    public partial class DataExchForm : DevExpress.XtraEditors.XtraForm
    {
        private System.ComponentModel.IContainer components;
        private EIPBuilder.DataExGridView DEGridView;
        private System.Windows.Forms.ToolStripMenuItem MenuItem_MoveUp;
        private System.Windows.Forms.ToolStripMenuItem MenuItem_MoveDown;
        private System.Windows.Forms.ToolStripMenuItem MenuItem_Delete;
        private DevExpress.XtraEditors.SimpleButton button2;
        private DevExpress.XtraEditors.SimpleButton button4;
        private System.Windows.Forms.Label Label_Connection;
        private System.Windows.Forms.Label Label_Count;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private DevExpress.XtraEditors.SimpleButton button5;
        private DevExpress.XtraEditors.SimpleButton button6;
        private CultureManager cultureManager1;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private DevExpress.XtraEditors.SimpleButton btnSort;
        private System.Windows.Forms.ToolStripMenuItem btn_DeleteAll;

        public bool ResultTableDifferent = false;  // 判斷是否的到與導入表格所回傳的不同

        public DataExchForm()
        {
            InitializeComponent();
        }

        public DataExTable DeTable;
        public int CellClickRow;
        public int CellClickCol = -1;
        private string tempFilePath;
        private bool PressKeyDown = false;

        public NetworkNode.NodeInfo TNodeInfo;
        public NetworkNode.ModuleInfo TModuleInfo;
        public NetworkNode.ConnectionInfo TConnInfo;

        public NetworkNode.BaseOperator TEipOp;

        private DataExLenthDefine DeLenthDefine;
        private ushort MaxConnCount;
        private Thread RepaintThread;
        public EIP.DataExchAHRTU dataExchRTU;
        private Thread MonitorThread;
        private EIP.MainForm TMainForm;
        private bool isDeleting;
        private bool dgvEndEdit;
        public string DeleteIPsToSync;
        private string ScannerEds = Application.StartupPath + "\\AH10EN-5A_20150805.eds";
        private System.Collections.Hashtable fileWriteTime = new System.Collections.Hashtable();
        private bool finishChangeIPAddressUI = true;

        /// <summary>
        /// Builds the form for one node, module and connection port. The calling form must be an
        /// EIP.MainForm, because TMainForm is taken from it with "as" and is used by MonitorStop
        /// and ShowOnlineException.
        /// </summary>
        public DataExchForm(NetworkNode.NodeInfo nodeInfo, NetworkNode.ModuleInfo moduleInfo, NetworkNode.ConnectionInfo connInfo, Form callingForm)
        {
            InitializeComponent();
            // The module's description file replaces the startup-path default, so that default
            // only holds for the parameterless constructor.
            ScannerEds = moduleInfo.DescFilePath;
            TNodeInfo = nodeInfo;
            TModuleInfo = moduleInfo;
            TConnInfo = connInfo;
            TEipOp = ProjectInfo.GetOperator();
            DeLenthDefine = new DataExLenthDefine(moduleInfo);
            dataExchRTU = new EIP.DataExchAHRTU(moduleInfo);

            TMainForm = callingForm as EIP.MainForm;

            // With no EDS file the constructor returns here, so DeTable, tempFilePath, the tag
            // registration and the file watching are all left unset.
            if (!File.Exists(moduleInfo.DescFilePath))
            {
                XtraMessageBox.Show(MultiLanguage.GetString("IOConn", "EDSNotExist"), MultiLanguage.GetString("Common", "ERROR")
                    , MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // GetMaxConnCount writes MaxConnCount through ref. A false result only shows a
            // message, and construction goes on.
            if(ConnectionEds.GetMaxConnCount(moduleInfo.DescFilePath, ref MaxConnCount) == false)
            {
                XtraMessageBox.Show(moduleInfo.DescFilePath + " Capacity -> Cannot find MaxCIPConnections");
            }

            DeTable = new EIPTable(moduleInfo);

            string ispProjectName = ProjectInfo.IspProjectName;
            string ispPath = ProjectInfo.IspProjectPath;
            // Files live in a folder named after the CPU module's CreateTime. Each file name is
            // the module's CreateTime plus "_P" and the port index, so a module time T on port 2
            // gives "T_P2.temp" and "T_P2.dmp".
            string projPath = ProjectInfo.ProjectPath + "\\" + this.TNodeInfo.CpuModule.CreateTime;
            string backupTempFilePath = projPath + "\\" + TModuleInfo.CreateTime + "_P" + TConnInfo.PortIdx + ".dmp";
            tempFilePath = projPath + "\\" + TModuleInfo.CreateTime + "_P" + TConnInfo.PortIdx + ".temp";

            // There are three cases. An existing .temp is read directly. If only the .dmp exists,
            // it is copied to .temp and then read. If neither exists, new connections are created
            // and saved as .temp.
            if (File.Exists(tempFilePath) == false)
            {

                if (File.Exists(backupTempFilePath))
                {
                    bool isHasTempFile = false;


                    // The overwrite flag is true, but the .temp is known not to exist on this
                    // path.
                    File.Copy(backupTempFilePath, tempFilePath, true);

                    MyLogger.Debug(NodeProtocol.EIP, "*****Data Exh Form load (doesn't have temp file)*****");
                    // False is passed because no .temp existed when the form opened; the contents
                    // come from the .dmp.
                    ReadFile(backupTempFilePath, isHasTempFile);
                }

                else
                {
                    CreateConnections();

                    int NameSameIndex = -1;
                    DataExFileProcess deFileProcess = DataExFileProcess.GetInstance(TModuleInfo);
                    DataMappingFile file = DataMappingFile.Temp;
                    // SaveToTemp writes the new blocks and may set NameSameIndex. Any value other
                    // than -1 causes that block to be removed from the in-memory list after the
                    // save call.
                    deFileProcess.SaveToTemp(TModuleInfo, TNodeInfo, TConnInfo, DeTable.Blocks, TEipOp, file, ref NameSameIndex);
                    if (NameSameIndex != -1)
                    {
                        DeTable.Blocks.RemoveAt(NameSameIndex);
                    }

                    // Blocks flagged EDSNotComplete are dropped from the in-memory table only
                    // after the save above has run.
                    DeTable.Blocks.RemoveAll(x =>x.EDSNotComplete);

                    ProjectInfo.IsOperated = true;
                }
            }
            else
            {
                bool isHasTempFile = true;
                MyLogger.Trace(NodeProtocol.EIP, "*****Data Exh Form load (has temp file)*****");
                ReadFile(tempFilePath, isHasTempFile);
            }
            
            // Tags are registered before the tag file starts being watched.
            DataExchTag.AddTagToDataExchTagDic();
            MonitorEIPTagFile();



            // Reached on every path except the early EDS return; the branch that creates new
            // connections has already set the same flag.
            ProjectInfo.IsOperated = true;
        }

        /// <summary>
        /// Reloads DeTable from the port's .temp or .BackupTemp file and repaints the grid. For any
        /// other enum value, tempFilePath keeps its previous value.
        /// </summary>
        public void ReloadFile(DataMappingFile file)
        {
            string ispProjectName = ProjectInfo.IspProjectName;
            string ispPath = ProjectInfo.IspProjectPath;
            string projPath = ProjectInfo.ProjectPath + "\\" + this.TNodeInfo.CpuModule.CreateTime;

            if (file == DataMappingFile.Backup)
            {
                tempFilePath = projPath + "\\" + TModuleInfo.CreateTime + "_P" + TConnInfo.PortIdx + ".BackupTemp";
            }
            else if (file == DataMappingFile.Temp)
            {
                tempFilePath = projPath + "\\" + TModuleInfo.CreateTime + "_P" + TConnInfo.PortIdx + ".temp";
            }
            
            // A missing file only produces a message box; the current table and grid stay as they
            // were.
            if (File.Exists(tempFilePath) == false)
            {
                XtraMessageBox.Show("BUG temp file is not exist!");
            }
            else
            {
                bool isHasTempFile = false;

                MyLogger.Trace(NodeProtocol.EIP, "*****Data Exh Form reload file*****");
                ReadFile(tempFilePath, isHasTempFile);

                TableRepaint();
            }

            // 把叫出來的備份改回temp
            if (file == DataMappingFile.Backup)
            {
                string norBlocksfile = projPath + "\\" + TModuleInfo.CreateTime + "_P" + TConnInfo.PortIdx + ".temp";
                // The delete must come first, because File.Move fails when the destination file
                // already exists.
                if (File.Exists(norBlocksfile))
                {
                    File.Delete(norBlocksfile);
                }



                string backFile = projPath + "\\" + TModuleInfo.CreateTime + "_P" + TConnInfo.PortIdx + ".BackupTemp";
                if (File.Exists(backFile))
                {
                    File.Move(backFile, norBlocksfile);
                }
                // Points tempFilePath back at the .temp name, which now holds the restored
                // contents.
                tempFilePath = projPath + "\\" + TModuleInfo.CreateTime + "_P" + TConnInfo.PortIdx + ".temp";
            }
        }

        /// <summary>
        /// Returns false without writing anything if compiling any block fails; the errors are
        /// reported through blockToErrorMsg. An empty table skips compiling and is still written.
        /// </summary>
        public bool SaveToTempFile(ref Dictionary<string, string> blockToErrorMsg, DataMappingFile file)
        {
            int count = DeTable.Blocks.Count;
            if (count > 0)
            {
                List<int> nameSameIndex = new List<int>();
                // Compiles the whole range, from index 0 through the block count.
                if (!this.Compile(0, count, ref blockToErrorMsg, ref nameSameIndex))
                {
                    return false;
                }              
            }

            int NameSameIndex = -1;
            DataExFileProcess deFileProcess = DataExFileProcess.GetInstance(TModuleInfo);
            deFileProcess.SaveToTemp(TModuleInfo, TNodeInfo, TConnInfo, this.DeTable.Blocks, this.TEipOp, file, ref NameSameIndex);
            // Returns true once SaveToTemp returns; no result from SaveToTemp is checked here.
            return true;
        }

        /// <summary>
        /// Shows the monitor columns and repaints on the calling thread before the monitor thread
        /// starts. Each call creates a new thread and stores it in MonitorThread.
        /// </summary>
        public void EnableMonitor()
        {
            bool checkTableDiff = true;

            ShowMonitorColumns();
            DEGridView_ColumnWidthAdjust();
            TableRepaint();

            MonitorThread = new Thread(new ParameterizedThreadStart(MonitorProcess));
            // The flag is boxed as an object because ParameterizedThreadStart takes a single
            // object argument.
            MonitorThread.Start(checkTableDiff);
        }

        /// <summary>
        /// Stops the monitor thread first, then hides the columns and repaints.
        /// </summary>
        public void DisableMonitor()
        {
            MonitorStop();
            HideMonitorColumns();
            DEGridView_ColumnWidthAdjust();
            TableRepaint();
        }

        public void ShowMonitorColumns()
        {
            // When called off the grid's thread, the method re-invokes itself synchronously
            // through Invoke and returns, so the code below always runs on the grid's thread.
            if (DEGridView.InvokeRequired)
            {
                ShowMonitorColumnsCallBack cb =
                    new ShowMonitorColumnsCallBack(ShowMonitorColumns);
                Invoke(cb);
                return;
            }
            // Removing the context menu disables the move and delete items while monitoring.
            // HideMonitorColumns restores contextMenuStrip1.
            DEGridView.ContextMenuStrip = null;
            // Column positions come from GetColumnIndex rather than from the enum values directly.
            int monitorResultCol = GetColumnIndex((int)DataExColuIndex.MonitorResult);
            int monitorDetailCol = GetColumnIndex((int)DataExColuIndex.MonitorDetail);
            DEGridView.Columns[monitorResultCol].Visible = true;
            DEGridView.Columns[monitorDetailCol].Visible = true;
            DEGridView.Refresh();
        }

        private void HideMonitorColumns()
        {
            if (this.DEGridView.InvokeRequired)
            {
                HideMonitorColumnsCallBack cb =
                    new HideMonitorColumnsCallBack(HideMonitorColumns);
                this.Invoke(cb);
                return;
            }
            DEGridView.ContextMenuStrip = this.contextMenuStrip1;
            int monitorResultCol = GetColumnIndex((int)DataExColuIndex.MonitorResult);
            int monitorDetailCol = GetColumnIndex((int)DataExColuIndex.MonitorDetail);
            DEGridView.Columns[monitorResultCol].Visible = false;
            DEGridView.Columns[monitorDetailCol].Visible = false;
            DEGridView.Refresh();
        }

        /// <summary>
        /// Aborts the monitor thread if one was ever created, then sets this connection's light to
        /// offline on the main form.
        /// </summary>
        public void MonitorStop()
        {
            if (MonitorThread != null)
            {
                MonitorThread.Abort();
            }
            string msg = "";
            // A CPU connection is labelled by name and port, for example "CPU1 (P2)". Other
            // modules also include rack and slot, for example "CPU1 (R0:S3:P2)".
            // ShowOnlineException builds the same label.
            if (TModuleInfo.Type == NetworkNode.ModuleType.CPU)
            {
                msg = this.TNodeInfo.CpuModule.Name + " (P" + TConnInfo.PortIdx + ")";
            }
            else
            {
                msg = this.TNodeInfo.CpuModule.Name
                    + " (R" + TModuleInfo.Rack + ":S" + TModuleInfo.Slot + ":P" + TConnInfo.PortIdx + ")";
            }

            TMainForm.ShowDataExTabOnlineLight(msg, (int)EIP.MainForm.StatusLight.OFFLINE);
        }

        private void DeGridView_ChangeSelection()
        {
            if (this.DEGridView.InvokeRequired)
            {
                // 要在主執行緒執行的方法
                DeGridView_ChangeSelectionCallBack cb =
                    new DeGridView_ChangeSelectionCallBack(DeGridView_ChangeSelection);
                this.Invoke(cb);
                return;
            }
            // Selects the topic cell of the first row, but only when the grid has rows.
            if (DEGridView.Rows.Count > 0)
            {
                int TopicCol = GetColumnIndex((int)DataExColuIndex.TopicType);
                this.DEGridView[TopicCol, 0].Selected = true;
            }
        }

        /// <summary>
        /// Runs on the monitor thread. Non-CPU modules are monitored through Monitor_IOConn_Module,
        /// and CPU modules through Monitor_IOConn. IOConn_StartMonitor returns a failure category,
        /// and NO_ERROR ends the method with no further action.
        /// </summary>
        private  void MonitorProcess(object checkTableDiff)
        {
            DeGridView_ChangeSelection();
            ushort errorCat = (ushort)FailureCategory.NO_ERROR;

            if (TModuleInfo.Type != NetworkNode.ModuleType.CPU)
            {
                Monitor_IOConn_Module monitor = new Monitor_IOConn_Module(this.TModuleInfo, TConnInfo.PortIdx, this.TNodeInfo, this);
                errorCat = monitor.IOConn_StartMonitor();
                if (errorCat != (ushort)FailureCategory.NO_ERROR)
                {
                    // While ProjectInfo.IsMonitor is set, an EXCEPTION result restarts monitoring
                    // as a nested call with a new monitor object. Any other failure aborts the
                    // thread and closes the connection.
                    if (ProjectInfo.IsMonitor && errorCat == (ushort)FailureCategory.EXCEPTION)
                    {
                        MonitorProcess(checkTableDiff);
                    }
                    else
                    {
                        MonitorThread.Abort();
                        monitor.CloseConnection();
                    }
                }
            }

            else // 與CPU module 連線
            {
                Monitor_IOConn monitor = new Monitor_IOConn(this.TModuleInfo, TConnInfo.PortIdx, this.TNodeInfo, this);
                errorCat = monitor.IOConn_StartMonitor();

                if (errorCat != (ushort)FailureCategory.NO_ERROR)
                {
                    // CPU connections also retry on NO_ACK, not only on EXCEPTION.
                    if (ProjectInfo.IsMonitor
                        && (errorCat == (ushort)FailureCategory.EXCEPTION || errorCat == (ushort)FailureCategory.NO_ACK))
                    {
                        MonitorProcess(checkTableDiff);
                    }
                    else
                    {

                        MonitorThread.Abort();
                        monitor.CloseConnection();
                    }
                }
            }
        }

        /// <summary>
        /// Marks every block as offline in the grid and on the main form's diagram, then reacts to
        /// the failure category.
        /// </summary>
        public void ShowOnlineException(string msg, ushort errorCat)
        {
            if (DEGridView.InvokeRequired)
            {
                // 要在主執行緒執行的方法
                ShowOnlineExceptionCallBack cb =
                    new ShowOnlineExceptionCallBack(ShowOnlineException);
                // The message and category are passed through Invoke as an object array in
                // parameter order.
                this.Invoke(cb, new object[] { msg, errorCat });
                return;
            }

            string connName = "";
            if (TModuleInfo.Type == NetworkNode.ModuleType.CPU)
            {
                connName = this.TNodeInfo.CpuModule.Name + " (P" + TConnInfo.PortIdx + ")";
            }
            else
            {
                connName = this.TNodeInfo.CpuModule.Name
                    + " (R" + TModuleInfo.Rack + ":S" + TModuleInfo.Slot + ":P" + TConnInfo.PortIdx + ")";
            }
            TMainForm.ShowDataExTabOnlineLight(connName, (int)EIP.MainForm.StatusLight.OFFLINE);
            
            int monitorResultCol = GetColumnIndex((int)DataExColuIndex.MonitorResult);
            int monitorDetailCol = GetColumnIndex((int)DataExColuIndex.MonitorDetail);
            try
            {
                int count = DeTable.Blocks.Count;
                // Each block takes two grid rows, rows 2i and 2i+1; block 3, for example, uses
                // rows 6 and 7. The result text and the message go in the first row, and both rows
                // are greyed.
                for (int i = 0; i < count; i++)
                {
                    DEGridView[monitorResultCol, (i * 2)].Value = "NA";
                    DEGridView[monitorResultCol, (i * 2)].Style.BackColor = Color.DarkGray; 
                    DEGridView[monitorResultCol, (i * 2) + 1].Style.BackColor = Color.DarkGray; 
                    DEGridView[monitorResultCol, (i * 2)].Style.ForeColor = Color.Black; 

                    DEGridView[monitorDetailCol, (i * 2)].Value = msg;

                    bool isSameAdapter = false;
                    NetworkNode.ConnectionInfo oppsiteConn = null;
                    List<NetworkNode.ConnectionInfo> connList = TEipOp.GetAllConnectionFromIP(DeTable.Blocks[i].IpAddress);
                    // Looks up the diagram connection by the block's IP address. The first
                    // connection whose module name matches the block's AdapterDeviceName is used.
                    foreach (NetworkNode.ConnectionInfo conn in connList)
                    {
                        NetworkNode.ModuleInfo module = TEipOp.GetModule(conn.NodeId, conn.IsRightModule, conn.SlotIdx, conn.ModuleType);
                        if (DeTable.Blocks[i].AdapterDeviceName == module.Name)
                        {
                            isSameAdapter = true;
                            oppsiteConn = conn;
                            break;
                        }
                    }
                    if (!isSameAdapter)
                    {
                        XtraMessageBox.Show("BUG 找不到圖上對應的connection");
                    }
                    else
                    {
                        TMainForm.ShowOnlineResultFromDataEx(oppsiteConn, false, false);
                    }
                }
                // EXCEPTION, OFFLINE and NO_ACK stop monitoring as an unconnected adapter, and
                // DIFFERENT stops it as a table mismatch. STOP and OUT_OF_SYNC only update this
                // connection's result. Any other category leaves only the grid changes.
                switch (errorCat)
                {
                    case (ushort)FailureCategory.EXCEPTION:
                    case (ushort)FailureCategory.OFFLINE:
                    case (ushort)FailureCategory.NO_ACK:
                        TMainForm.StopMonitorByNoConnectAdaptor();
                        TMainForm.ShowOnlineResultFromDataEx(this.TConnInfo, true, false);
                        break;

                    case (ushort)FailureCategory.DIFFERENT:
                        TMainForm.StopMonitorByDifferentTable();
                        TMainForm.ShowOnlineResultFromDataEx(this.TConnInfo, true, true);
                        break;

                    case (ushort)FailureCategory.STOP:
                    case (ushort)FailureCategory.OUT_OF_SYNC:
                        TMainForm.ShowOnlineResultFromDataEx(this.TConnInfo, true, true);
                        break;
                }
                DEGridView.Refresh();
            }
            catch (Exception ex)
            {
                // Any exception while updating is written to the console, and the monitor thread
                // is aborted.
                Console.WriteLine(ex.ToString());
                MonitorThread.Abort();
            }
        }

    }
}
