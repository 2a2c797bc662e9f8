/*
 * Manages stations for the main form: it adds EIP or EtherCAT nodes from a description file,
 * restores saved tab lists and IO connection records when a project is read, and stops, closes or
 * reloads the data-exchange tables. Adding a station runs through Operator: AddNode, then setters,
 * then AddNodeEnd. For EIP it turns the description file name into module IDs by calling
 * GetDeltaModuleID and then GetCommModuleID. Per-station files sit in a folder named after the CPU
 * module's CreateTime under ProjectPath, and IO connection records there are named
 * modCreateTime_P<port> with a .temp or .dmp extension. The online-mode, reload and close methods
 * all reach each table through m_nwdeFormList and each form's ConnectionToTable dictionary.
 */
#region
using System;
using System.Collections.Generic;
using System.Diagnostics.Eventing.Reader;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Delta.IO;
using EIPBuilder.NetworkNode;
using EIPBuilder.Parameter;
using EIPBuilder.Utility;
using Resource.Resx;
using FolderSelect;
using System.Data;
using System.Data.OleDb;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors;
using DevExpress.XtraBars;
using DevExpress.Utils;
using System.Linq;
using Obledex.ESIPaser;


#endregion

namespace EIPBuilder.EIP
{
    public partial class MainForm : XtraForm, IMainForm_Subject
    {
        #region LoadTabs
        /// <summary>
        /// Restores the tab list and the per-tab parameter list from two files in the project
        /// folder. Each file is optional: if it is absent, the matching field keeps its current
        /// value. Any exception is only shown in a message box, so if the first file loads and the
        /// second fails, m_tabParamList is already replaced while m_nwdeParamList is not.
        /// </summary>
        private void LoadTabs()//開啟
        {
            String tabsListFilePath = ProjectInfo.ProjectPath + "\\tabslist";
            String tabsParamFilePath = ProjectInfo.ProjectPath + "\\tabsparam";
            try
            {
                using (XmlDeserializer xmlDeserializer = new XmlDeserializer())
                {
                    if (File.Exists(tabsListFilePath))
                    {
                        // The casts to List<TabParam> and List<NWDEParam> throw
                        // InvalidCastException if the file holds another type, and the catch below
                        // handles it like any other load failure.
                        object obj = xmlDeserializer.DeserializeFromSecurityFile(tabsListFilePath);
                        m_tabParamList = (List<TabParam>)obj;
                    }

                    if (File.Exists(tabsParamFilePath))
                    {
                        object obj = xmlDeserializer.DeserializeFromSecurityFile(tabsParamFilePath);
                        m_nwdeParamList = (List<NWDEParam>)obj;
                    }
                }
            }
            catch (Exception err)
            {
                XtraMessageBox.Show(err.ToString());
            }
        }
        #endregion LoadTabs
        /// <summary>
        /// Returns the live list, not a copy, so callers such as CloseDataExchangeTab see and
        /// affect the same forms that the online-mode methods walk.
        /// </summary>
        public List<NWDEForm> GetAllNWDEForm()
        {
            return m_nwdeFormList;
        }
        #region UpdateSkinCheckStatus
        /// <summary>
        /// 切換UI主題時更新選單 checked 狀態
        /// </summary>
        /// <param name="i">目前的主題</param>
        private void UpdateSkinCheckStatus(BarCheckItem i)
        {
            // Clears the check mark on every skin menu entry except the chosen one. The chosen
            // entry's own Checked state is left as the caller set it.
            try
            {
                BarCheckItem tmpItem;
                foreach (BarItemLink barItemLink in this.barSubItem_Skin.ItemLinks)
                {
                    // The as-cast yields null for any link whose item is not a BarCheckItem, and
                    // the exception that follows from that is only shown in a message box.
                    tmpItem = barItemLink.Item as BarCheckItem;
                    if (tmpItem != i)
                    {
                        tmpItem.Checked = false;
                    }
                }
            }
            catch (Exception ex)
            {
                XtraMessageBox.Show(ex.ToString());
            }
        }
        #endregion

        /// <summary>
        /// Leaves online monitoring completely: it clears IsMonitor, re-enables the EDS importer,
        /// stops monitoring on the main network diagram and on the filtered diagram, and forgets
        /// that form. Then each open data-exchange table optionally saves itself as a backup, gets
        /// its buttons back and turns its monitor off.
        /// </summary>
        public void OnlineModeClose(bool saveBackup)
        {           
            ProjectInfo.IsMonitor = false;           
            Menu_EDSImporter.Enabled = true;
            m_nwForm.GetNetworkDiagram().MonitorStop();

            if (monitor_nwdeForm != null)
            {
                monitor_nwdeForm.GetNetworkDiagram().MonitorStopForFilter();                
            }
            // Set to null even when it was already null, so a later monitor session has to assign
            // a new form before the filter diagram is stopped again.
            monitor_nwdeForm = null;
            if (m_nwdeFormList.Count > 0)
            {
                foreach (NWDEForm nwdeForm in m_nwdeFormList)
                {
                    if (nwdeForm.ConnectionToTable.Count > 0)
                    {
                        Dictionary<string, DataExchForm>.ValueCollection valueColl = nwdeForm.ConnectionToTable.Values;
                        foreach (DataExchForm f in valueColl)
                        {
                            if (f != null)
                            {
                                // The backup is written before EnableBtn and DisableMonitor, so it
                                // captures each table while it is still in its monitoring state; a
                                // new empty copy dictionary is passed for each table.
                                if (saveBackup)
                                {
                                    Dictionary<string, string> dictForCopyDecFile = new Dictionary<string, string>();
                                    DataMappingFile tmpMap = DataMappingFile.Backup;
                                    f.SaveToTempFile(ref dictForCopyDecFile, tmpMap);
                                }
                                f.EnableBtn(true);
                                f.DisableMonitor();                                
                            }
                        }
                    }
                }                
            }
        }

        /// <summary>
        /// Stops the monitors but stays in monitor mode: unlike OnlineModeClose it neither clears
        /// ProjectInfo.IsMonitor nor drops monitor_nwdeForm, and it repaints each table instead of
        /// re-enabling its buttons.
        /// </summary>
        private void OnlineModeStop()
        {        
            Menu_EDSImporter.Enabled = true;
            m_nwForm.GetNetworkDiagram().MonitorStop();

            if (monitor_nwdeForm != null)
            {
                monitor_nwdeForm.GetNetworkDiagram().MonitorStopForFilter();                
            }
            if (m_nwdeFormList.Count > 0)
            {
                foreach (NWDEForm nwdeForm in m_nwdeFormList)
                {
                    if (nwdeForm.ConnectionToTable.Count > 0)
                    {
                        Dictionary<string, DataExchForm>.ValueCollection valueColl = nwdeForm.ConnectionToTable.Values;
                        foreach (DataExchForm f in valueColl)
                        {
                            if (f != null)
                            {
                                f.MonitorStop();
                                f.TableRepaint();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The lightest of the three stop paths: it only calls MonitorStop on each data-exchange
        /// table and leaves the diagrams, the menu and the monitor flags untouched.
        /// </summary>
        private void OnlineModeCloseWhenOnline()
        {
            if (m_nwdeFormList.Count > 0)
            {
                foreach (NWDEForm nwdeForm in m_nwdeFormList)
                {
                    if (nwdeForm.ConnectionToTable.Count > 0)
                    {
                        Dictionary<string, DataExchForm>.ValueCollection valueColl = nwdeForm.ConnectionToTable.Values;
                        foreach (DataExchForm f in valueColl)
                        {
                            if (f != null)
                            {                               
                                f.MonitorStop();
                            }
                        }
                    }
                }
            }
        }

        #region CheckAll
        /// <summary>
        /// 檢查本系統中所有元件是否正常
        /// </summary>
        /// <returns></returns>
        public bool CheckAll()
        {
            // Both checks are assigned before the && below, so the IO connection save runs even
            // when the network view check fails, and every problem from both checks is reported.
            Boolean bRet = true;
            Boolean bRetb = true;
            String tmpFilePath = "";
            bRet = m_nwForm.GetNetworkDiagram().CheckNetworkView();

            // true is passed as the second argument here, while AddLineForDataExchange passes
            // false; the path written back into tmpFilePath is not used.
            bRetb = this.SaveIOConnToTemp(ref tmpFilePath, true);

            return bRet && bRetb;
        }
        #endregion

        #region GetUnusedIP
        /// <summary>
        /// 取得該系統中不存在的IP
        /// </summary>
        /// <returns></returns>
        public uint GetUnusedIP()
        {
            // Starts at the project's default start address and counts up one address at a time
            // until Operator reports that no port uses it. For example, if the start address and
            // the next one are both taken, the result is start + 2.
            UInt32 uIP = DataHandling.IpStrToUint(ProjectInfo.DEFAULT_START_IP);
            while (Operator.IsExistsPortIpAddr(uIP))
            {
                uIP++;
            }

            return uIP;
        }
        #endregion

        #region GetDeltaModuleID
        /// <summary>
        /// Finds the module ID whose entry in the DELTATOEIP section of DeviceMapping.ini contains
        /// the given 12-character vendor/type/product string. The match is a substring test against
        /// the values, and the first key in file order wins. Empty input and no match both return
        /// an empty string.
        /// </summary>
        public string GetDeltaModuleID(string vendorTypeProduct)
        {
            if (string.IsNullOrEmpty(vendorTypeProduct)) { return ""; }
            string mapFilePath = ProjectInfo.GetEipExePath() + "\\DeviceMapping.ini";
            IniHelper iniHelper = new IniHelper(mapFilePath);
            string[] arrDestKeyName = null;
            string[] arrDestKeyValue = null;
            // ReadAllKeyValues returns the key names and values as parallel arrays, and iCount is
            // the number of valid pairs in them.
            int iCount = iniHelper.ReadAllKeyValues("DELTATOEIP", out arrDestKeyName, out arrDestKeyValue);
            for (int i = 0; i < iCount; i++)
            {
                if (arrDestKeyValue[i].Contains(vendorTypeProduct))
                {
                    return arrDestKeyName[i];
                }
            }
            return "";
        }
        #endregion

        #region GetCommModuleID
        /// <summary>
        /// The reverse kind of lookup: in the DELTATOMODULEID section the keys are searched for the
        /// ID and the value is returned. Because the test is Contains, an ID that is a substring of
        /// an earlier key matches that key first.
        /// </summary>
        public string GetCommModuleID(string deltaModuleID)
        {
            if (string.IsNullOrEmpty(deltaModuleID)) { return ""; }
            string mapFilePath = ProjectInfo.GetEipExePath() + "\\DeviceMapping.ini";
            IniHelper iniHelper = new IniHelper(mapFilePath);
            string[] arrDestKeyName = null;
            string[] arrDestKeyValue = null;
            int iCount = iniHelper.ReadAllKeyValues("DELTATOMODULEID", out arrDestKeyName, out arrDestKeyValue);
            for (int i = 0; i < iCount; i++)
            {
                if (arrDestKeyName[i].Contains(deltaModuleID))
                {
                    return arrDestKeyValue[i];
                }
            }
            return "";
        }
        #endregion

        #region CreateStationFolderForEIP
        /// <summary>
        /// Creates the project folder and a station folder named after the CPU module's CreateTime,
        /// which is the folder that HasDataExTable and LoadParamFromIOConn later search. The node
        /// must exist, because its CpuModule is read without a check.
        /// </summary>
        public void CreateStationFolderForEIP(int stationId)
        {
            string tmpDirPath = ProjectInfo.ProjectPath;
            if (!Directory.Exists(tmpDirPath))
            {
                Directory.CreateDirectory(tmpDirPath);
            }

            NodeInfo node = Operator.GetNode(stationId);
            string projectTimePath = tmpDirPath + "\\" + node.CpuModule.CreateTime;
            if (!Directory.Exists(projectTimePath))
            {
                Directory.CreateDirectory(projectTimePath);
            }
            if (EIPCommon.IsAHRTU(node.CpuModule.DeltaModuleId))
            {
                string refDlhwFilePath = ProjectInfo.GetEipExePath() + "\\reference\\RIO.dlhw";
                // RIO.dlhw from the reference folder is copied only if it exists and the station
                // does not have one yet, so an edited copy in the station folder is never
                // overwritten.
                if (File.Exists(refDlhwFilePath) && !File.Exists(projectTimePath + "\\RIO.dlhw"))
                {
                    File.Copy(refDlhwFilePath, projectTimePath + "\\RIO.dlhw");
                }
            }
        }
        #endregion

        #region CopyTempEsiIni
        /// <summary>
        /// Copies the ESI ini into the project folder as ~&lt;iniName&gt;.ini. The ECAT branch of
        /// AddStation builds the same path from the CPU module's CreateTime to read the copy, so
        /// both path formats must match.
        /// </summary>
        private void CopyTempEsiIni(string tempEsiIni, string iniName)
        {
            string copyPath = ProjectInfo.ProjectPath + "\\~" + iniName + ".ini";
            if (File.Exists(copyPath))
            {
                XtraMessageBox.Show("!!!");            
                // File.Copy without an overwrite flag throws if the target exists, so the old copy
                // is removed first.
                File.Delete(copyPath);
            }
            File.Copy(tempEsiIni, copyPath);
        }
        #endregion
        #region AddStation
        /// <summary>
        /// 新增節點
        /// </summary>
        /// <param name="treeNode"></param>
        /// <param name="parameters">貴賓沒提供驅動檔時填入的參數</param>
        /// <returns></returns>
        public int AddStation(TreeNode treeNode, Object[] parameters = null)
        {
            // While monitoring, a warning is shown and -1 is returned with no node created.
            // Callers must treat -1 as "no station".
            if (ProjectInfo.IsMonitor)
            {
                String message = MultiLanguage.GetString("NWForm", "ADD_STATION_DISABLED");
                String caption = MultiLanguage.GetString("Common", "WARNING");
                XtraMessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return -1;
            }
            // Marks the project as changed before the node is created, so the flag is set even if
            // a later step throws.
            ProjectInfo.IsOperated = true;
            int nodeId = this.Operator.AddNode();
            NodeInfo nodeInfo = Operator.GetNode(nodeId);

            if (ProjectInfo.BuilderCode == NodeProtocol.EIP)
            {
                // On the EIP path the tree node's Tag must be the EDS file path string. The cast
                // throws if it holds anything else.
                String edsFilePath = (String)treeNode.Tag;

                Operator.SetNodeMaster(nodeId, IsMasterByEDS(edsFilePath));       
                
                Obledex.PLC.DescriptionFile.Parser.EdsParser edsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();
                String edsProdName = "";
                // ProdName from the [Device] section becomes the node name; if it is not found,
                // the "" default is used.
                edsParser.ReadString(edsFilePath, "Device", "ProdName", "", out edsProdName);
                this.Operator.SetNodeName(nodeId, edsProdName);
                Operator.SetCpuModuleDescFilePath(nodeId, edsFilePath);
                int iPortNum = GetPortNumberByEDS(edsFilePath);
                Operator.SetCpuModulePortNum(nodeId, iPortNum);
                // Each CPU port gets its own address from GetUnusedIP. This works only if
                // SetConnectionPortIp registers the address at once, so that the next call sees it
                // as taken.
                for (int i = 0; i < iPortNum; ++i)
                {
                    uint uIP = this.GetUnusedIP();
                    if (ProjectInfo.BuilderCode == NodeProtocol.EIP)
                    {
                        ((EIPOperator)Operator).SetConnectionPortIp(nodeId, ModuleType.CPU, i, uIP);
                    }
                    else
                    {
                        this.Operator.SetConnectionPortIp(nodeId, ModuleType.CPU, i, uIP);
                    }                    
                }

                NodeEIP nodeEIP = (NodeEIP)nodeInfo.NodeBase;
                nodeEIP.EDSFile = edsFilePath;

                String strImportESPFileName = Path.GetFileNameWithoutExtension(edsFilePath).ToUpper();
                ModuleInfo cpuModule = Operator.GetCpuModule(nodeId);
                // Names of at least 20 characters are read as 12 characters of vendor/type/product
                // followed by 8 characters of EDS version. For example, "ABCDEFGHIJKL12345678"
                // gives "ABCDEFGHIJKL" for the module lookup and "12345678" as EDSVER. Shorter
                // names leave all three fields empty.
                if (strImportESPFileName.Length >= 20)
                {
                    string tmpStrVendorTypeProduct = strImportESPFileName.Substring(0, 12);
                    string tmpEdsVer = strImportESPFileName.Substring(12, 8);
                    cpuModule.DeltaModuleId = GetDeltaModuleID(tmpStrVendorTypeProduct);
                    // The communication module ID depends on the result just found, so these two
                    // lookups must run in this order.
                    cpuModule.CommModuleId = GetCommModuleID(cpuModule.DeltaModuleId);
                    nodeEIP.EDSVER = tmpEdsVer;
                }
                else
                {
                    cpuModule.DeltaModuleId = "";
                    cpuModule.CommModuleId = "";
                    nodeEIP.EDSVER = "";
                }
                // The station folder is made only for AHRTU modules, which also get the RIO.dlhw
                // reference copy.
                if (EIPCommon.IsAHRTU(nodeInfo.CpuModule.DeltaModuleId))
                {
                    this.CreateStationFolderForEIP(nodeId);
                }
                // For a general device, the identity fields are read from the EDS file into the
                // node. electronicKey is reset to 0 first because GetMajor receives it as an
                // argument.
                if (EIPCommon.IsGeneralDevice(nodeEIP.EDSFile))
                {
                    ConnectionEds cEds = new ConnectionEds();
                    ushort Vendor = 0;
                    ushort DevType = 0;
                    ushort Code = 0;
                    ushort Major = 0;
                    ushort Minor = 0;
                    nodeEIP.electronicKey = 0;
                    cEds.GetVendor(nodeEIP.EDSFile, ref Vendor);
                    cEds.GetDevType(nodeEIP.EDSFile, ref DevType);
                    cEds.GetCode(nodeEIP.EDSFile, ref Code);
                    cEds.GetMajor(nodeEIP.EDSFile, ref Major, nodeEIP.electronicKey);
                    cEds.GetMinor(nodeEIP.EDSFile, ref Minor);
                    nodeEIP.Vendor=Vendor;
                    nodeEIP.ProductType=DevType;
                    nodeEIP.ProductCode=Code;
                    nodeEIP.Major=Major;
                    nodeEIP.Minor=Minor;
                }
            }
            else if (ProjectInfo.BuilderCode == NodeProtocol.ECAT)
            {
                // ECAT nodes are never master. The caller's parameters fill in the base info when
                // no driver file was provided, and the tree node's text becomes the node name.
                Operator.SetNodeMaster(nodeId, false);
                Operator.SetNodeBaseInfo(nodeId, parameters);
                Operator.SetNodeName(nodeId, treeNode.Text);
                Dictionary<string, string> pathDict = treeNode.Tag as Dictionary<string, string>;
                // The description file path is set only if the tag dictionary has the ESI ini
                // entry. Otherwise DescFilePath keeps whatever AddNode gave it, and CopyTempEsiIni
                // then copies from that path.
                if(pathDict != null 
                    && pathDict.ContainsKey(ProdListForm.TAGMAP_ESI_INI_FILE_PATH)
                      )
                {
                    Operator.SetCpuModuleDescFilePath(nodeId, pathDict[ProdListForm.TAGMAP_ESI_INI_FILE_PATH]);
                }
                // An ECAT node always has exactly one CPU port.
                Operator.SetCpuModulePortNum(nodeId, 1);
                CopyTempEsiIni(Operator.GetCpuModule(nodeId).DescFilePath, Operator.GetCpuModule(nodeId).CreateTime);
                string iniFilePath = ProjectInfo.ProjectPath + "\\~" + Operator.GetCpuModule(nodeId).CreateTime + ".ini";
                ECATBuilder.NodeECAT tmpNodeEtherCAT = (ECATBuilder.NodeECAT)nodeInfo.NodeBase;
                String dbFileName = ProjectInfo.GetEcatDbPath(iniFilePath);
                ModuleECAT _cpuModule = null;
                #region 由於有可能([Physics]不存在)，所以先判斷該物理量存在於否，如果存在才讀出來     
                Ini ini = new Ini(iniFilePath);
                // [Device] Physics is read from the project-local ini copy with a 500-character
                // buffer. Only a value starting with an uppercase "Y" after trimming is accepted,
                // so "y" or an empty value leaves _cpuModule null.
                String tmpPhysics = ini.ReadString("Device", "Physics", string.Empty, 500);
                Boolean isImportSuccess = tmpPhysics.Trim().StartsWith("Y", StringComparison.Ordinal) ? true : false;
                if (isImportSuccess) 
                {
                    _cpuModule = nodeInfo.CpuModule.ModuleBase as ModuleECAT;
                    if ( _cpuModule == null)
                    {
                        // Once Physics is accepted, the CPU module must be a ModuleECAT, or adding
                        // the station stops here with an exception after the node has already been
                        // created.
                        throw new Exception();
                    }
                }
                #endregion

                // Called whether or not Physics was accepted; in the rejected case it receives a
                // null module.
                ECATOperator.ESIDbToStruct(dbFileName, iniFilePath, _cpuModule);
                // The CPU module takes the ECAT node ID as its name.
                nodeInfo.CpuModule.Name = tmpNodeEtherCAT.NodeId.ToString();

                // Output (RxPDO) and input (TxPDO) entries from the ini are registered under the
                // node ID cast to ushort. The master's IO mapping tree is then rebuilt only if
                // that form is open.
                ECATBuilder.TagForIsp.AddIOMappingDic(PdoType.RxPDO, iniFilePath, (ushort)tmpNodeEtherCAT.NodeId);
                ECATBuilder.TagForIsp.AddIOMappingDic(PdoType.TxPDO, iniFilePath, (ushort)tmpNodeEtherCAT.NodeId);                
                if (m_nwForm.EcatMasterForm != null)
                {
                    m_nwForm.EcatMasterForm.MasterIOMappingTreeList();
                }
            }

            if (Operator.GetNodeCount() > 0)
            {
                this.EnabledProjectUpDownloader(true);
            }
            else
            {
                this.EnabledProjectUpDownloader(false);
            }
            // AddNodeEnd is the last Operator call, made after every setter has run.
            Operator.AddNodeEnd(nodeId);
            return nodeId;
        }
        #endregion AddStation


        #region AddStation(for EDS DAT)
        /// <summary>
        /// The same as the tree-node overload, but the EDS path and address come from the caller.
        /// Only CPU port 0 gets an address here, even if the EDS file reports more ports, and no
        /// ECAT path exists in this overload.
        /// </summary>
        public int AddStation(String filePath, String ip)
        {
            // Monitor mode refuses the add and returns -1, as the tree-node overload does.
            if (ProjectInfo.IsMonitor)
            {
                String message = MultiLanguage.GetString("NWForm", "ADD_STATION_DISABLED");
                String caption = MultiLanguage.GetString("Common", "WARNING");
                XtraMessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return -1;
            }
            ProjectInfo.IsOperated = true;
            int nodeId = this.Operator.AddNode();
            NodeInfo nodeInfo = Operator.GetNode(nodeId);
            if (ProjectInfo.BuilderCode == NodeProtocol.EIP)
            {
                String edsFilePath = filePath;
                String strImportESPFileName = Path.GetFileNameWithoutExtension(edsFilePath).ToUpper();
                Operator.SetNodeMaster(nodeId, IsMasterByEDS(edsFilePath));
                Obledex.PLC.DescriptionFile.Parser.EdsParser edsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();
                String edsProdName = "";

                edsParser.ReadString(edsFilePath, "Device", "ProdName", "", out edsProdName);

                this.Operator.SetNodeName(nodeId, edsProdName);
                Operator.SetCpuModuleDescFilePath(nodeId, edsFilePath);
                int iPortNum = GetPortNumberByEDS(edsFilePath);
                Operator.SetCpuModulePortNum(nodeId, iPortNum);

                if (ProjectInfo.BuilderCode == NodeProtocol.EIP)
                {
                    ((EIPOperator)Operator).SetConnectionPortIp(nodeId, ModuleType.CPU, 0, DataHandling.IpStrToUint(ip));
                }
                else
                {
                    this.Operator.SetConnectionPortIp(nodeId, ModuleType.CPU, 0, DataHandling.IpStrToUint(ip));
                }


                NodeEIP nodeEIP = (NodeEIP)nodeInfo.NodeBase;
                nodeEIP.EDSFile = edsFilePath;

                ModuleInfo cpuModule = Operator.GetCpuModule(nodeId);
                // The same 12 + 8 character split of the file name as in the tree-node overload.
                if (strImportESPFileName.Length >= 20)
                {
                    string tmpStrVendorTypeProduct = strImportESPFileName.Substring(0, 12);
                    string tmpEdsVer = strImportESPFileName.Substring(12, 8);
                    cpuModule.DeltaModuleId = GetDeltaModuleID(tmpStrVendorTypeProduct);
                    cpuModule.CommModuleId = GetCommModuleID(cpuModule.DeltaModuleId);
                    nodeEIP.EDSVER = tmpEdsVer;
                }
                else
                {
                    cpuModule.DeltaModuleId = "";
                    cpuModule.CommModuleId = "";
                    nodeEIP.EDSVER = "";
                }

                if (EIPCommon.IsAHRTU(nodeInfo.CpuModule.DeltaModuleId))
                {
                    this.CreateStationFolderForEIP(nodeId);
                }
                // The general-device identity read matches the tree-node overload, including
                // resetting electronicKey to 0 before GetMajor.
                if (EIPCommon.IsGeneralDevice(nodeEIP.EDSFile))
                {
                    ConnectionEds cEds = new ConnectionEds();
                    ushort Vendor = 0;
                    ushort DevType = 0;
                    ushort Code = 0;
                    ushort Major = 0;
                    ushort Minor = 0;
                    nodeEIP.electronicKey = 0;
                    cEds.GetVendor(nodeEIP.EDSFile, ref Vendor);
                    cEds.GetDevType(nodeEIP.EDSFile, ref DevType);
                    cEds.GetCode(nodeEIP.EDSFile, ref Code);
                    cEds.GetMajor(nodeEIP.EDSFile, ref Major, nodeEIP.electronicKey);
                    cEds.GetMinor(nodeEIP.EDSFile, ref Minor);

                    nodeEIP.Vendor = Vendor;
                    nodeEIP.ProductType = DevType;
                    nodeEIP.ProductCode = Code;
                    nodeEIP.Major = Major;
                    nodeEIP.Minor = Minor;

                }
            }



            if (Operator.GetNodeCount() > 0)
            {
                this.EnabledProjectUpDownloader(true);
            }
            else
            {
                this.EnabledProjectUpDownloader(false);
            }
            Operator.AddNodeEnd(nodeId);
            return nodeId;
        }
        #endregion AddStation

        #region LoadParamFromIOConn
        /// <summary>
        /// 讀取專案時，讀取EIP的IO-Conn檔。
        /// </summary>
        private void LoadParamFromIOConn()
        {
            // Restores per-device connection settings on the master's connections from the saved
            // IO connection records when a project is read. It returns early if there is no master
            // node or the master has no connections.
            NodeInfo nodeInfo = Operator.GetMasterNode();
            if (null == nodeInfo ||
                null == Operator.GetAllConnectionFromNode(nodeInfo.Id) ||
                Operator.GetAllConnectionFromNode(nodeInfo.Id).Count == 0)
            {
                return;
            }
            List<ConnectionInfo> masterIOConnList = Operator.GetAllConnectionFromNode(nodeInfo.Id);
            foreach (ConnectionInfo connInfo in masterIOConnList)
            {
                // The module at the master end of this connection owns the record file. Its
                // CreateTime and the port index form the file name.
                ModuleInfo modInfo = Operator.GetModule(nodeInfo.Id, connInfo.IsRightModule, connInfo.SlotIdx, connInfo.ModuleType);
                string strProjPath = ProjectInfo.ProjectPath + "\\" + nodeInfo.CpuModule.CreateTime;
                String filePath = "";
                //保存之後一定有轉檔
                String filePath1 = strProjPath + "\\" + modInfo.CreateTime + "_P" + connInfo.PortIdx + ".dmp";
                String filePath2 = strProjPath + "\\" + modInfo.CreateTime + "_P" + connInfo.PortIdx + ".temp";
                // A connection with neither file is skipped. When both exist, the .temp file wins
                // over the .dmp file.
                if (!File.Exists(filePath2) && !File.Exists(filePath1))
                {
                    continue;
                }
                else
                {
                    if (File.Exists(filePath2))
                    {
                        filePath = filePath2;
                    }
                    else
                    {
                        filePath = filePath1;
                    }
                }
                // The record layout is first assumed to include the tag field ("1") and is
                // switched to the untagged layout ("0") below if the data does not fit.
                string usingTag = "1";//using +-*/
                DataExFileProcess deFilePro = DataExFileProcess.GetInstance(modInfo);
                deFilePro.deLenthDefine.UseTag(modInfo);
                IniHelper iniHelper = new IniHelper(filePath);
                // The buffer holds 150 records of the current layout, so MAP_DATA beyond that is
                // not read.
                byte[] tmp_Bytes = new byte[(deFilePro.deLenthDefine.TOTAL_LENGTH) * 150];
                int length = iniHelper.ReadMultiKey("IO_CONN", "MAP_DATA", ref tmp_Bytes);

                ////////////////////以下是新增的，但是使用online功能需要手動做一次保存/////////////////////////
                if (length % deFilePro.deLenthDefine.TOTAL_LENGTH != 0)
                {
                    usingTag = "0";//no using
                    deFilePro.deLenthDefine.NoUseTag(modInfo);
                    tmp_Bytes = new byte[(deFilePro.deLenthDefine.TOTAL_LENGTH) * 150];
                    length = iniHelper.ReadMultiKey("IO_CONN", "MAP_DATA", ref tmp_Bytes);
                }
                // Whole records only. A length of 0 gives no records, and nothing below runs for
                // this connection.
                int valueNum = length / (deFilePro.deLenthDefine.TOTAL_LENGTH);

                DataExFwPacket[] fwPkg = new DataExFwPacket[valueNum];
                if (valueNum != 0)
                {
                    deFilePro.Unpack(tmp_Bytes, length, valueNum, ref fwPkg, modInfo, usingTag);
                    for (int i = 0; i < valueNum; i++)
                    {
                        ConnectionEds cEds = new ConnectionEds();
                        // Each field is byte-swapped and printed as 4 hex digits; only the low 7
                        // bits of major are kept. The five parts make a 20-character name: 12 for
                        // vendor/type/product and 8 for version, the same split AddStation reads
                        // back from EDS file names.
                        string Vendor = deFilePro.ReverseBytes(fwPkg[i].vendor).ToString("X4");
                        string DevType = deFilePro.ReverseBytes(fwPkg[i].devtype).ToString("X4");
                        string Code = deFilePro.ReverseBytes(fwPkg[i].code).ToString("X4");
                        string Major = (deFilePro.ReverseBytes(fwPkg[i].major) & 0x7F).ToString("X4");
                        string Minor = deFilePro.ReverseBytes(fwPkg[i].minor).ToString("X4");
                        string edsFileName = Vendor + DevType + Code + Major + Minor;
                        string edsPath = ProjectInfo.GetEdsPath() + edsFileName + ".eds";
                        bool isEDSFile = true;
                        if (Code == "0")
                        {
                            isEDSFile = false;
                        }
                        else
                        {
                            isEDSFile = true;
                        }

                        // A general device is treated as having no EDS file, so its connection
                        // settings are copied from the record below.
                        if (EIPCommon.IsGeneralDevice(edsPath))
                        {
                            isEDSFile = false;
                        }

                        UInt16 host_ip_0 = deFilePro.ReverseBytes(fwPkg[i].host_ip_0);
                        UInt16 host_ip_1 = deFilePro.ReverseBytes(fwPkg[i].host_ip_1);
                        Int16 ip1 = (Int16)((host_ip_0 & 0xff00) >> 8);
                        Int16 ip2 = (Int16)(host_ip_0 & 0x00ff);
                        Int16 ip3 = (Int16)((host_ip_1 & 0xff00) >> 8);
                        Int16 ip4 = (Int16)(host_ip_1 & 0x00ff);
                        string hostIp = ip1.ToString() + "." + ip2.ToString() + "." + ip3.ToString() + "." + ip4.ToString();
                        // The first 16 bytes of label_name, decoded with the system default code
                        // page and trimmed, must equal the connected module's name.
                        string hostName = System.Text.Encoding.Default.GetString(fwPkg[i].label_name, 0, 16).Trim();

                        // Looks for the device on the same line by address and then by module
                        // name, skipping the master's own connection. Every branch below ends with
                        // break, so only the first match takes the record.
                        List<ConnectionInfo> tmpConnList = Operator.GetAllConnectionFromLine(connInfo.LineId);
                        foreach (ConnectionInfo connInfoTmp in tmpConnList)
                        {
                            if (connInfoTmp == connInfo)
                                continue;
                            if (hostIp == DataHandling.IpUintToStr(connInfoTmp.PortIPAddr))
                            {
                                ModuleInfo connectedNodemodInfo = Operator.GetModule(connInfoTmp.NodeId, connInfoTmp.IsRightModule, connInfoTmp.SlotIdx, connInfoTmp.ModuleType);
                                if (connectedNodemodInfo.Name == hostName)
                                {
                                    // Without an EDS file, the connection points and sizes come
                                    // from the record. A run/idle word of 4 sets the run/idle flag
                                    // to 1; any other value sets it to 0.
                                    if (!isEDSFile)
                                    {
                                        ((NodeEIP)Operator.GetNode(connInfoTmp.NodeId).NodeBase).o2t_inst = deFilePro.ReverseBytes(fwPkg[i].o2t_inst);
                                        ((NodeEIP)Operator.GetNode(connInfoTmp.NodeId).NodeBase).o2t_size = deFilePro.ReverseBytes(fwPkg[i].o2t_size);
                                        if (deFilePro.ReverseBytes(fwPkg[i].o2t_run_idle32_used) == 4)
                                        {
                                            ((NodeEIP)Operator.GetNode(connInfoTmp.NodeId).NodeBase).o2t_run_idle = 1;
                                        }
                                        else
                                        {
                                            ((NodeEIP)Operator.GetNode(connInfoTmp.NodeId).NodeBase).o2t_run_idle = 0;
                                        }
                                        if (deFilePro.ReverseBytes(fwPkg[i].t2o_run_idle32_used) == 4)
                                        {
                                            ((NodeEIP)Operator.GetNode(connInfoTmp.NodeId).NodeBase).t2o_run_idle = 1;
                                        }
                                        else
                                        {
                                            ((NodeEIP)Operator.GetNode(connInfoTmp.NodeId).NodeBase).t2o_run_idle = 0;
                                        }
                                        ((NodeEIP)Operator.GetNode(connInfoTmp.NodeId).NodeBase).t2o_inst = deFilePro.ReverseBytes(fwPkg[i].t2o_inst);
                                        ((NodeEIP)Operator.GetNode(connInfoTmp.NodeId).NodeBase).t2o_size = deFilePro.ReverseBytes(fwPkg[i].t2o_size);

                                        ((NodeEIP)Operator.GetNode(connInfoTmp.NodeId).NodeBase).cfg_inst = deFilePro.ReverseBytes(fwPkg[i].cfg_inst);
                                        ((NodeEIP)Operator.GetNode(connInfoTmp.NodeId).NodeBase).cfg_size = deFilePro.ReverseBytes(fwPkg[i].cfg_size);

                                        // A device that is not general stops here and keeps only
                                        // the connection point data; the identity, format and port
                                        // fields are set only for general devices.
                                        if (!EIPCommon.IsGeneralDevice(edsPath))
                                        {
                                            break;
                                        }

                                        byte electronic_key = fwPkg[i].electronic_key;
                                        ((NodeEIP)Operator.GetNode(connInfoTmp.NodeId).NodeBase).electronicKey = electronic_key;
                                        ((NodeEIP)Operator.GetNode(connInfoTmp.NodeId).NodeBase).Vendor = deFilePro.ReverseBytes(fwPkg[i].vendor);
                                        ((NodeEIP)Operator.GetNode(connInfoTmp.NodeId).NodeBase).ProductType = deFilePro.ReverseBytes(fwPkg[i].devtype);
                                        ((NodeEIP)Operator.GetNode(connInfoTmp.NodeId).NodeBase).ProductCode = deFilePro.ReverseBytes(fwPkg[i].code);
                                        ((NodeEIP)Operator.GetNode(connInfoTmp.NodeId).NodeBase).Major = deFilePro.ReverseBytes(fwPkg[i].major);
                                        ((NodeEIP)Operator.GetNode(connInfoTmp.NodeId).NodeBase).Minor = deFilePro.ReverseBytes(fwPkg[i].minor);

                                        ((NodeEIP)Operator.GetNode(connInfoTmp.NodeId).NodeBase).TransportType = deFilePro.ReverseBytes(fwPkg[i].t2o_owner);
                                        // The T2O run/idle word maps to a format: 0 and 1 are
                                        // kept, 3 becomes 2, and any other value, including 4,
                                        // becomes 3.
                                        if (deFilePro.ReverseBytes(fwPkg[i].t2o_run_idle32_used) == 0 || deFilePro.ReverseBytes(fwPkg[i].t2o_run_idle32_used) == 1)
                                        {
                                            ((NodeEIP)Operator.GetNode(connInfoTmp.NodeId).NodeBase).T2O_Format = deFilePro.ReverseBytes(fwPkg[i].t2o_run_idle32_used);
                                        }
                                        else if (deFilePro.ReverseBytes(fwPkg[i].t2o_run_idle32_used) == 3)
                                        {
                                            ((NodeEIP)Operator.GetNode(connInfoTmp.NodeId).NodeBase).T2O_Format = 2;
                                        }
                                        else
                                        {
                                            ((NodeEIP)Operator.GetNode(connInfoTmp.NodeId).NodeBase).T2O_Format = 3;
                                        }

                                        // The O2T format uses the same mapping as T2O: 0 and 1 are
                                        // kept, 3 becomes 2, anything else becomes 3.
                                        if (deFilePro.ReverseBytes(fwPkg[i].o2t_run_idle32_used) == 0 || deFilePro.ReverseBytes(fwPkg[i].o2t_run_idle32_used) == 1)
                                        {
                                            ((NodeEIP)Operator.GetNode(connInfoTmp.NodeId).NodeBase).O2T_Format = deFilePro.ReverseBytes(fwPkg[i].o2t_run_idle32_used);
                                        }
                                        else if (deFilePro.ReverseBytes(fwPkg[i].o2t_run_idle32_used) == 3)
                                        {
                                            ((NodeEIP)Operator.GetNode(connInfoTmp.NodeId).NodeBase).O2T_Format = 2;
                                        }
                                        else
                                        {
                                            ((NodeEIP)Operator.GetNode(connInfoTmp.NodeId).NodeBase).O2T_Format = 3;
                                        }

                                        ((NodeEIP)Operator.GetNode(connInfoTmp.NodeId).NodeBase).port_Enable = deFilePro.ReverseBytes(fwPkg[i].port_used);
                                        ((NodeEIP)Operator.GetNode(connInfoTmp.NodeId).NodeBase).port_Number = deFilePro.ReverseBytes(fwPkg[i].port_port);
                                        ((NodeEIP)Operator.GetNode(connInfoTmp.NodeId).NodeBase).port_Addr = deFilePro.ReverseBytes(fwPkg[i].port_addr);
                                        break;
                                    }

                                    // A device with an EDS file takes only the electronic key from
                                    // the record; its other settings stay as read from the EDS.
                                    byte elec_key = fwPkg[i].electronic_key;
                                    ((NodeEIP)Operator.GetNode(connInfoTmp.NodeId).NodeBase).electronicKey = elec_key;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Fills in an empty CommModuleId from the stored DeltaModuleId for the CPU module and for
        /// every occupied slot among the 96 right and 96 left slots. IDs that are already set are
        /// left alone, and an ID without a mapping stays empty.
        /// </summary>
        private void UpdateProjectUnsetProperty()
        {
            //這是一個補充之前舊專案讀檔時，而沒有設定的property
            List<int> allId = Operator.GetAllNodeId();
            NodeInfo nodeInfo;
            for (int i = 0; i < allId.Count; i++)
            {
                nodeInfo = Operator.GetNode(allId[i]);
                if (string.IsNullOrEmpty(nodeInfo.CpuModule.CommModuleId))
                {
                    nodeInfo.CpuModule.CommModuleId = GetCommModuleID(nodeInfo.CpuModule.DeltaModuleId);
                }
                for (int j = 0; j < 96; j++)
                {
                    // Slots whose Type is ModuleType.NONE are skipped, so empty slots never get a
                    // lookup. Both arrays must have at least 96 entries.
                    if (nodeInfo.RightModualAry[j].Type != ModuleType.NONE && string.IsNullOrEmpty(nodeInfo.RightModualAry[j].CommModuleId))
                    {
                        nodeInfo.RightModualAry[j].CommModuleId = GetCommModuleID(nodeInfo.RightModualAry[j].DeltaModuleId);
                    }
                }
                for (int j = 0; j < 96; j++)
                {
                    if (nodeInfo.LeftModualAry[j].Type != ModuleType.NONE && string.IsNullOrEmpty(nodeInfo.LeftModualAry[j].CommModuleId))
                    {
                        nodeInfo.LeftModualAry[j].CommModuleId = GetCommModuleID(nodeInfo.LeftModualAry[j].DeltaModuleId);
                    }
                }
            }
        }
        /// <summary>
        /// 判斷IOScan過的記錄檔存不存在。
        /// </summary>
        /// <param name="cpucreateTime"></param>
        /// <param name="modCreateTime"></param>
        /// <param name="portInx"></param>
        /// <returns></returns>
        public static bool HasDataExTable(string cpucreateTime, string modCreateTime, int portInx)
        {           
            // Looks under <ProjectPath>\<cpucreateTime> for <modCreateTime>_P<portInx> with a
            // .temp or .dmp extension, the same names LoadParamFromIOConn reads. Either file
            // counts as a record.
            string projPath = ProjectInfo.ProjectPath + "\\" + cpucreateTime;
            String recordFilePath = "";
            String recordFilePath2 = "";
            recordFilePath = projPath + "\\" + modCreateTime + "_P" + portInx.ToString() + ".temp";
            recordFilePath2 = projPath + "\\" + modCreateTime + "_P" + portInx.ToString() + ".dmp";

            if (File.Exists(recordFilePath) || File.Exists(recordFilePath2))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 資料交換分頁的重置(資料交換讀取之前編輯暫存的檔案)
        /// </summary>
        private void DataExchangeReload(String deleteIP, DataMappingFile file)
        {
            // A null form list is allowed and simply means there is nothing to reload.
            if (null == m_nwdeFormList)
            {
                return;
            }
            if (m_nwdeFormList.Count > 0)
            {
                foreach (NWDEForm nwdeForm in m_nwdeFormList)
                {
                    if (nwdeForm.ConnectionToTable.Count > 0)
                    {
                        Dictionary<string, DataExchForm>.ValueCollection valueColl = nwdeForm.ConnectionToTable.Values;
                        foreach (DataExchForm f in valueColl)
                        {
                            if (f != null)
                            {
                                // Addresses to drop are given to each table only while its
                                // ReloadFile runs, and then cleared, so they never carry over into
                                // a later reload.
                                if (!(null == deleteIP))
                                {
                                    f.DeleteIPsToSync = deleteIP;
                                }
                                f.ReloadFile(file);
                                f.DeleteIPsToSync = null;
                            }
                        }
                    }
                }
            }
        }        
        /// <summary>
        /// Builds the tab caption the data-exchange forms use, "&lt;node&gt; (P&lt;port&gt;)" for a
        /// CPU and "&lt;node&gt; (R&lt;rack&gt;:S&lt;slot&gt;:P&lt;port&gt;)" for other modules,
        /// then closes that tab and its table entry in the first form that has it.
        /// </summary>
        private void CloseDataExchangeTab(ModuleInfo modInfo, ConnectionInfo connInfo)
        {
            string name = "";
            string nodename = Operator.GetNode(connInfo.NodeId).CpuModule.Name;
            if (modInfo.Type == ModuleType.CPU)
            {
                name = nodename + " (P" + connInfo.PortIdx + ")";
            }
            else
            {
                name = nodename + " (R" + modInfo.Rack + ":S" + modInfo.Slot + ":P" + connInfo.PortIdx + ")";
            }
            bool isFind = false;
            if (m_nwdeFormList.Count > 0)
            {
                foreach (NWDEForm nwdeForm in m_nwdeFormList)
                {
                    isFind = false;
                    if (nwdeForm.ConnectionToTable.Count > 0 && nwdeForm.RemoveTab(name))//若有
                    {
                        isFind = true;
                    }
                    if (isFind)
                    {
                        // A tab that was removed but has no dictionary entry under the same name
                        // shows an error, and the search stops either way.
                        if (nwdeForm.ConnectionToTable.Remove(name))
                        {
                            break;
                        }
                        XtraMessageBox.Show("BUG 關閉nwdeForm分頁發生錯誤");
                        break;
                    }
                }
            }           
            // If any form is left with no tables after the removal, the document for this
            // connection's line is closed, once at most.
            foreach(NWDEForm form in GetAllNWDEForm())
            {
                if (form.ConnectionToTable.Count == 0)
                {                    
                    DelDocument(connInfo.LineId);
                    break;
                }
            }
        }

        public void AddLineForDataExchange(ConnectionInfo connInfo, ModuleInfo modInfo)
        {
            string pathforWrite = "";
            // The current IO connections are written to the temp files first, so the reload below
            // reads the newest data.
            SaveIOConnToTemp(ref pathforWrite, false);
            List<string> subnetIP_delete = null;
            List<ModuleInfo> modInfo_delete = null;
            List<ConnectionInfo> connInfo_delete = null;
            // Only when CheckIsAdapter returns true are all data-exchange tables reloaded from
            // their temp files. No addresses to delete are passed, and the lists from
            // CheckIsAdapter are not used here.
            if (CheckIsAdapter(connInfo, out subnetIP_delete, out modInfo_delete, out connInfo_delete))
            {
                DataMappingFile tmpMap = DataMappingFile.Temp;
                DataExchangeReload(null, tmpMap);
            }
        }
    }
}
