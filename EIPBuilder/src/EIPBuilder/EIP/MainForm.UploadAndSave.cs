/*
 * Rebuilds the IO connection table from an uploaded port configuration, and saves projects in two
 * builder modes. UpdateAfterUploadTable_Module reads the uploaded .temp record file, picks or
 * creates a target line, and decodes the records into adapter entries. RevertAdapater then adds
 * connections and stations to the shared Operator and refreshes the diagrams. SaveProject either
 * writes the EIP parameter stores and turns every .temp file into a .dmp through SaveIOConnTable,
 * or builds the ECAT project file, the ENI file and the IO mapping ini in that order. The ECAT
 * path uses CreateSaveFiles, GetCompressFiles and the header helpers, and stops at the first
 * failure.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Skins;
using DevExpress.UserSkins;
using DevExpress.Utils;
using DevExpress.XtraPdfViewer;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraSplashScreen;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using Obledex.ESIPaser;
using Delta.IO;
using ECATBuilder;
using ECATBuilder.Communication;
using EIPBuilder.NetworkNode;
using EIPBuilder.Parameter;
using EIPBuilder.Utility;
using EIPBuilder.UpDown.UpDownload;

namespace EIPBuilder.EIP
{ 
    /// <summary>
    /// 程式開啟後的主視窗
    /// </summary>
    public partial class MainForm : DevExpress.XtraEditors.XtraForm, IMainForm_Subject
    {
        #region IMainForm_Subject 成員
        /// <summary>
        /// upload後，將上傳的Adapter還原到IO Connection Table中
        /// </summary>
        /// <param name="moduleInfo">model info</param>
        /// <param name="portInx">port index</param>
        /// <param name="nodeInfo">node info</param>
        /// <param name="version">version</param>
        /// <returns>false: fail; true: successful</returns>
        public bool UpdateAfterUploadTable_Module(ModuleInfo moduleInfo, int portInx, NodeInfo nodeInfo, string version)
        {
            // uploadInfo is declared without new, so it is a value type and each field must be
            // assigned before use. NetworkId -1 means no existing line has been chosen yet.
            UploadData uploadInfo;
            uploadInfo.ModInfo = moduleInfo;
            uploadInfo.PortInx = portInx;
            uploadInfo.Adapters = null;
            uploadInfo.StationId = nodeInfo.Id;
            uploadInfo.NetworkId = -1;

            bool isRightModule = false;
            int slotIdx = 0;
            // GetModulePosition fills isRightModule and slotIdx for later lookups. When it fails,
            // the method returns false before any table, file or dialog is touched.
            if (!Operator.GetModulePosition(nodeInfo.Id, moduleInfo, ref isRightModule, ref slotIdx))
            {
                return false;
            }

            // 確認是否有Connection可用，若沒有，則要新建Connection，新建後，還要再新增Adapter
            bool isNewConnectForUpload = false;
            // Only a connection whose PortIdx equals the uploaded port counts as usable. The first
            // match supplies the target line, and the loop stops there.
            List<ConnectionInfo> connectionList =
                Operator.GetAllConnectionFromModule(nodeInfo.Id, moduleInfo.Type, isRightModule, slotIdx);
            ConnectionInfo selectedConnectionInfo = null;

            if (connectionList == null || connectionList.Count == 0)
            {
                isNewConnectForUpload = true;
            }
            else
            {
                bool hasPort = false;
                foreach (ConnectionInfo connection in connectionList)
                {
                    if (connection.PortIdx == uploadInfo.PortInx)
                    {
                        Operator.GetModule(connection.NodeId, connection.IsRightModule,
                            connection.SlotIdx, connection.ModuleType);
                        hasPort = true;
                        // Reusing the matched connection's line makes RevertAdapater take its
                        // existing-line branch instead of creating a new line.
                        uploadInfo.NetworkId = connection.LineId;
                        selectedConnectionInfo = connection;
                        break;
                    }
                }
                if (!hasPort)
                {
                    isNewConnectForUpload = true;
                }
            }

            // Upload之後新增新的Connection先儲存起來
            if (isNewConnectForUpload)
            {
                // When the project has no lines at all, no dialog is shown and NetworkId stays -1,
                // so RevertAdapater creates a fresh line if any adapters were uploaded.
                List<int> allLineId = Operator.GetAllLineId();
                if (allLineId == null || allLineId.Count == 0)
                {
                    uploadInfo.NetworkId = -1;
                }
                else
                {
                    Dictionary<int, String> lineDic = new Dictionary<int, string>();
                    foreach (int lineId in allLineId)
                    {
                        String lineName = Operator.GetLine(lineId).Name;
                        lineDic.Add(lineId, lineName);
                    }
                    String allCreate = Resource.Resx.MultiLanguage.GetString("IOConn", "NEW_LINE");
                    // Key -1 is the extra "new line" entry. If the user picks it, openDlg.LineId
                    // is -1 and a new line is created later, just as when no lines exist.
                    lineDic.Add(-1, allCreate);

                    String upload = "";
                    if (moduleInfo.Type == ModuleType.CPU)
                    {
                        // The dialog label names the uploaded port. For example, CPU port 1 gives
                        // "Name (P1)", and rack 0, slot 2, port 1 gives "Name (R0:S2:P1)".
                        upload = nodeInfo.CpuModule.Name + " (P" + portInx + ")";
                    }
                    else
                    {
                        upload = nodeInfo.CpuModule.Name + " (R" + moduleInfo.Rack + ":S" + moduleInfo.Slot + ":P" + portInx + ")";
                    }
                    UploadAddConnectionDialog openDlg = new UploadAddConnectionDialog(lineDic, upload);
                    if (openDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        uploadInfo.NetworkId = openDlg.LineId;
                    }
                    else
                    {
                        // Cancelling the dialog aborts the upload before the record file is read,
                        // so the table stays as it was.
                        return false;
                    }
                }
            }

            // The uploaded records sit in the CPU's CreateTime folder, in a file named after the
            // module CreateTime and the port, such as "<module>_P1.temp".
            String projPath = ProjectInfo.ProjectPath + "\\" + nodeInfo.CpuModule.CreateTime;
            String tempPath = projPath + "\\" + moduleInfo.CreateTime + "_P" + portInx + ".temp";
            DataExLenthDefine modLength = new DataExLenthDefine(moduleInfo);
            // The first read assumes the record layout without the tag field. The buffer holds up
            // to 150 records of TOTAL_LENGTH bytes each.
            modLength.NoUseTag(moduleInfo);

            IniHelper ini_all = new IniHelper(tempPath);
            byte[] dataAry = new byte[modLength.TOTAL_LENGTH * 150];
            int actLen = ini_all.ReadMultiKey("IO_CONN", "MAP_DATA", ref dataAry);
            MyLogger.Debug(NodeProtocol.EIP, "UpdateAfterUploadTable_Module length = " + actLen);
            // A byte count that is not a whole number of records means the file uses the layout
            // with the tag field, so it is read again with that length. For example, with records
            // of 64 bytes, 200 bytes leaves 8 over and triggers the retry.
            if (actLen % modLength.TOTAL_LENGTH != 0) // 使用舊資料，所以需帶Tag
            {
                modLength.UseTag(moduleInfo);
                dataAry = new byte[modLength.TOTAL_LENGTH * 150];
                actLen = ini_all.ReadMultiKey("IO_CONN", "MAP_DATA", ref  dataAry);
                MyLogger.Debug(NodeProtocol.EIP, "UpdateAfterUploadTable_CPU length = " + actLen);
            }

            // Integer division drops any trailing partial record. packetCount is also the number
            // of entries Unpack fills.
            int packetCount = actLen / modLength.TOTAL_LENGTH;
            DataExFwPacket[] packets = new DataExFwPacket[packetCount];
            DataExFileProcess convert = DataExFileProcess.GetInstance(moduleInfo);
            convert.Unpack(dataAry, actLen, packetCount, ref packets, moduleInfo, version);

            uploadInfo.Adapters = new List<AdaterData>();
            for (int i = 0; i < packetCount; i++)
            {
                AdaterData adapt = new AdaterData();

                UInt16 hostIp0 = convert.ReverseBytes(packets[i].host_ip_0);
                UInt16 hostIp1 = convert.ReverseBytes(packets[i].host_ip_1);

                Int16 IP0_1 = (Int16)((hostIp0 & 0xFF00) >> 8);
                Int16 IP0_2 = (Int16)(hostIp0 & 0xFF);
                Int16 IP1_1 = (Int16)((hostIp1 & 0xFF00) >> 8);
                Int16 IP1_2 = (Int16)(hostIp1 & 0xFF);

                // Records whose RTU_index equals NO_RTU describe a plain adapter, so its identity
                // is read straight from the record fields.
                if (packets[i].RTU_index == DataExFileProcess.NO_RTU)
                {
                    adapt.IpAddr = IP0_1.ToString() + "." + IP0_2.ToString() + "." + IP1_1.ToString() + "." + IP1_2.ToString();
                    adapt.Vendor = convert.ReverseBytes(packets[i].vendor);
                    adapt.ProdType = convert.ReverseBytes(packets[i].devtype);
                    adapt.ProCode = convert.ReverseBytes(packets[i].code);
                    // Masking with 0x7F keeps only the low seven bits of the major revision. For
                    // example, 0x0081 becomes 1.
                    adapt.Major = (UInt16)((convert.ReverseBytes(packets[i].major)) & 0x7F);
                    adapt.Minor = convert.ReverseBytes(packets[i].minor);
                    // The label is the first 16 bytes decoded with the system default encoding.
                    // Trim removes only surrounding white space.
                    adapt.LabelName = System.Text.Encoding.Default.GetString(packets[i].label_name, 0, 16).Trim();
                    // The EDS name joins five 4-digit uppercase hex fields into 20 characters. For
                    // example, vendor 1, type 12, code 3, major 1, minor 2 gives
                    // "0001000C000300010002".
                    adapt.EDSFileName = adapt.Vendor.ToString("X4") + adapt.ProdType.ToString("X4") + adapt.ProCode.ToString("X4") + adapt.Major.ToString("X4") + adapt.Minor.ToString("X4");
                    adapt.isRTUDevice = false;
                }
                else
                {
                    String ldisIp = IP0_1.ToString() + "." + IP0_2.ToString() + "." + IP1_1.ToString() + "." + IP1_2.ToString();
                    adapt.isRTUDevice = true;
                    // RTU records are filled by CeateRTUDeviceAd from the selected connection. One
                    // whose five identity fields match an entry already in the list is skipped, so
                    // only the first RTU of each identity is kept. Plain adapters are never
                    // deduplicated here.
                    CeateRTUDeviceAd(ref adapt, convert, packets[i], ldisIp, selectedConnectionInfo);
                    if (uploadInfo.Adapters.Exists(x => x.Vendor == adapt.Vendor && x.ProdType == adapt.ProdType
                        && x.ProCode == adapt.ProCode && x.Major == adapt.Major && x.Minor == adapt.Minor))
                    {
                        continue;
                    }
                }
                uploadInfo.Adapters.Add(adapt);                
            }
            // Tabel and tag transform
            string temp_copy = projPath + "\\" + moduleInfo.CreateTime + "_P" + portInx + ".~temp";
            // The .temp file is copied aside before the table is rebuilt and copied back
            // afterwards. Whatever RevertAdapater and LoadParamFromIOConn write to that path is
            // then replaced by the uploaded content before the RTU tag step reads it.
            File.Copy(tempPath, temp_copy, true);

            RevertAdapater(uploadInfo);

            LoadParamFromIOConn();

            File.Copy(temp_copy, tempPath, true);
            File.Delete(temp_copy);

            // Tag's name of RTU Device can't be change 
            RtuIOConn tRtuDevice = new RtuIOConn(moduleInfo, tempPath, false);
            // ========for rtu device tag name problem======
            
            // check tag in on line table with in .ini 
            UpdateDeltaRTUConn.WriteDeltaRTUToDlhwFile(false, moduleInfo, convert, packets, tempPath, Operator);
            // Every open data-exchange form in every network-detail form gets FinishUpload. Null
            // entries in ConnectionToTable are skipped.
            if (m_nwdeFormList.Count > 0)
            {
                foreach (var item in m_nwdeFormList)
                {
                    if (item.ConnectionToTable.Count > 0)
                    {
                        Dictionary<String, DataExchForm>.ValueCollection values = item.ConnectionToTable.Values;
                        foreach (DataExchForm dex in values)
                        {
                            if (dex != null)
                            {
                                dex.FinishUpload();
                            }
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Adds the uploaded port's connection and then one station per new adapter to the Operator
        /// table. It refreshes the diagrams and warns about adapters whose names clash.
        /// </summary>
        private void RevertAdapater(UploadData data)
        {
            // newLineId stays -1 unless a new line is created. The adapter loop later uses it to
            // pick which connections count as matches.
            int newLineId = -1;
            ModuleInfo moduleInfo = data.ModInfo;
            bool isChange = false;

            /* 先新增Module到Table中 */
            if (data.Adapters.Count > 0 && data.NetworkId == -1)
            {
                // A new line is created only when there is at least one adapter. An empty adapter
                // list adds no line and no connection.
                newLineId = Operator.AddLine();
                if (moduleInfo.Type == ModuleType.CPU)
                {
                    Operator.AddConnection(newLineId, data.StationId, ModuleType.CPU, 
                        data.PortInx, false, -1);
                }
                else
                {
                    // For a non-CPU module the right-side slot is tried first and then the left.
                    // If neither lookup finds the module, the new line gets no connection for it,
                    // but isChange is still set.
                    int SlotIdx = Operator.GetRightSlotIdx(data.StationId, moduleInfo);
                    if (SlotIdx != -1)
                    {
                        Operator.AddConnection(newLineId, data.StationId, moduleInfo.Type,
                            data.PortInx, true, SlotIdx);
                    }
                    else
                    {
                        SlotIdx = Operator.GetLeftSlotIdx(data.StationId, moduleInfo);
                        if (SlotIdx != -1)
                        {
                            Operator.AddConnection(newLineId, data.StationId, moduleInfo.Type,
                                data.PortInx, false, SlotIdx);
                        }
                    }
                }
                // isChange is set here, but not in the existing-line branch. There only stations
                // added in the loop below trigger a diagram refresh.
                isChange = true;
            }
            else if (data.Adapters.Count > 0 && data.NetworkId != -1)
            {
                if (moduleInfo.Type == ModuleType.CPU)
                {
                    Operator.AddConnection(data.NetworkId, data.StationId, ModuleType.CPU,
                        data.PortInx, false, -1);
                }
                else
                {
                    int SlotIdx = Operator.GetRightSlotIdx(data.StationId, moduleInfo);
                    if (SlotIdx != -1)
                    {
                        Operator.AddConnection(data.NetworkId, data.StationId, moduleInfo.Type,
                            data.PortInx, true, SlotIdx);
                    }
                    else
                    {
                        SlotIdx = Operator.GetLeftSlotIdx(data.StationId, moduleInfo);
                        if (SlotIdx != -1)
                        {
                            Operator.AddConnection(data.NetworkId, data.StationId, moduleInfo.Type,
                                data.PortInx, false, SlotIdx);
                        }
                    }
                }
            }


            /* 再新增Adapter到Table中 */
            List<AdaterData> notFond = new List<AdaterData>();
            // Each adapter either matches an existing connection, is reported as a name clash, or
            // becomes a new station connected to the target line.
            foreach (AdaterData adapter in data.Adapters)
            {
                // 1. 確認Connection是否已有此Adapter(比IP、ModuleName也對)，如果有就跳過
                // 2. 如果沒有，就比對Module Name是否重複
                // 2.1 如果有->放置bad cell
                // 2.2 如果沒有->建一個

                // 1. 確認Connection是否已有此Adapter(比IP、ModuleName也對)，如果有就跳過
                List<ConnectionInfo> connectionList = Operator.GetAllConnectionFromIP(adapter.IpAddr);
                // isFond marks that an equivalent device is already connected at this IP, so
                // nothing is added for this adapter.
                bool isFond = false;
                if (connectionList != null)
                {
                    foreach (ConnectionInfo connection in connectionList)
                    {
                        // With an existing line, any connection at this IP is compared. With a new
                        // line, only connections on that new line are compared, and it holds just
                        // this port's connection and stations added earlier in this loop.
                        if (data.NetworkId != -1 || connection.LineId == newLineId)
                        {
                            ModuleInfo module = Operator.GetModule(connection.NodeId, connection.IsRightModule,
                                connection.SlotIdx, connection.ModuleType);

                            if (adapter.isRTUDevice)
                            {
                                string descFileName = Path.GetFileNameWithoutExtension(module.DescFilePath);

                                // RTU devices match when the description file name contains either
                                // the EDS identity string or the label. A mismatch moves on to the
                                // next connection.
                                if (descFileName.Contains(adapter.EDSFileName) || descFileName.Contains(adapter.LabelName))
                                {
                                    isFond = true;
                                    break;
                                }
                                else
                                {
                                    continue;
                                }
                            }
                            else
                            {
                                // Plain adapters need both an exact module name match and the
                                // identity string in the description file path.
                                if (module.Name.Equals(adapter.LabelName) &&
                                    module.DescFilePath.Contains(adapter.EDSFileName))
                                {
                                    isFond = true;
                                    break;
                                }
                            }
                        }                        
                    }
                }
                // 2. 如果沒有，就比對Module Name是否重複
                if (!isFond)
                {
                    // A label already used as a CPU name cannot become a new station. The adapter
                    // is collected and listed in the warning at the end.
                    if (Operator.IsExistsCpuName(adapter.LabelName))
                    {
                        // 2.1 如果有->放置bad cell
                        notFond.Add(adapter);
                    }
                    else
                    {
                        // 2.2 如果沒有->建一個
                        String vendor = adapter.Vendor.ToString("X4");
                        String prodType = adapter.ProdType.ToString("X4");
                        String pCode = adapter.ProCode.ToString("X4");
                        String major = adapter.Major.ToString("X4");
                        String minor = adapter.Minor.ToString("X4");
                        String fileName = vendor + prodType + pCode + major + minor;
                        String filePath = ProjectInfo.GetEdsPath() + fileName + ".eds";

                        // Adapters with an all-zero identity and a label containing "User Define"
                        // are not created as stations.
                        if (!(filePath.Contains("00000000000000000000") && adapter.LabelName.Contains("User Define")))
                        {
                            if (!File.Exists(filePath))
                            {
                                // When no EDS file exists for the identity, a fixed fallback EDS
                                // file in the same folder is used, so the station is still
                                // created.
                                filePath = ProjectInfo.GetEdsPath() + "031F0000000100010001.eds";
                            }

                            // A result of -1 from AddStation means no station was added. That
                            // adapter then gets no connection and does not set isChange.
                            int nodeId = AddStation(filePath, adapter.IpAddr);
                            if (nodeId != -1)
                            {
                                if (data.NetworkId != -1)
                                {
                                    // New stations always connect through CPU port 0. They go on
                                    // the chosen line, or on the line created above when NetworkId
                                    // is -1.
                                    Operator.AddConnection(data.NetworkId, nodeId, ModuleType.CPU,
                                        0, false, -1);
                                }
                                else
                                {
                                    Operator.AddConnection(newLineId, nodeId, ModuleType.CPU,
                                        0, false, -1);
                                }

                                if (m_nwdeFormList.Count > 0)
                                {
                                    foreach (NWDEForm nwdeForm in m_nwdeFormList)
                                    {
                                        // Only detail forms showing data.NetworkId draw the new
                                        // station. The station map check keeps a node from being
                                        // drawn twice.
                                        if (nwdeForm.TLineId == data.NetworkId)
                                        {
                                            NodeInfo nodeInfo = Operator.GetNode(nodeId);
                                            if (!nwdeForm.GetNetworkDiagram().GetStationMap().ContainsKey(nodeInfo.Id))
                                            {
                                                nwdeForm.GetNetworkDiagram().AddStation_View(nodeInfo);
                                                nwdeForm.GetNetworkDiagram().AddConnectionLine_View(data.NetworkId, nodeId,
                                                                            ModuleType.CPU, 0, false, -1);
                                            }
                                        }
                                    }
                                }
                                isChange = true;
                            }
                        }
                    }
                }
            }

            if (isChange)
            {
                // The main diagram is refreshed once after all adapters are handled, followed by
                // each detail form for the same line.
                m_nwForm.GetNetworkDiagram().Refresh_View(true, true, true);
                if (m_nwdeFormList.Count > 0)
                {
                    foreach (NWDEForm nwdeForm in m_nwdeFormList)
                    {
                        if (nwdeForm.TLineId == data.NetworkId)
                        {
                            nwdeForm.GetNetworkDiagram().Refresh_View(true, true, true);
                        }
                    }
                }
            }



            // Every clashing label is appended on its own line after the localized failure text
            // and shown in one warning.
            if (notFond.Count > 0)
            {
                String errDesc = Resource.Resx.MultiLanguage.GetString("Main", "REVERT_ADPATER_FAIL");
                foreach (AdaterData adater in notFond)
                {
                    errDesc += ("\r\n" + adater.LabelName);
                }
                DevExpress.XtraEditors.XtraMessageBox.Show(errDesc,
                    Resource.Resx.MultiLanguage.GetString("Common", "WARNING"),
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
            }

        }

        /// <summary>
        /// This Function only locks for ECAT Builder
        /// </summary>
        private void DeleteUnUsedFiles()
        {
            // Project files are pruned first, then every file directly inside the ECATTEMP folder
            // is deleted. Directory.GetFiles throws if that folder does not exist.
            this.DeleteUnUsedProjFiles();
            string tempPath = ProjectInfo.EcatProjectPath + "\\ECATTEMP";
            string[] files = Directory.GetFiles(tempPath);
            foreach (string file in files)
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// Deletes every top-level file in the project folder except ECAT UI files, ENI files and
        /// the IO mapping file. Subfolders are left alone.
        /// </summary>
        private void DeleteUnUsedProjFiles()
        {
            string projectPath = ProjectInfo.ProjectPath;
            // If the project folder no longer exists, there is nothing to prune, and returning
            // early avoids the exception Directory.GetFiles would throw.
            if (!Directory.Exists(projectPath))
            {
                // 原本路徑不見了
                return;
            }
            string[] files = Directory.GetFiles(projectPath);
            foreach (string file in files)
            {
                string fileName = Path.GetFileName(file);
                // A file survives if its name ends with either ECAT extension or equals the IO
                // mapping file name. All other files are deleted.
                if (!fileName.EndsWith(ProjectInfo.ECAT_UI_FILE_EXT)
                    && !fileName.EndsWith(ProjectInfo.ECAT_ENI_EXT)
                    && !fileName.Equals(ProjectInfo.ECAT_IOMAPPING))
                {
                    File.Delete(file);
                }
            }
        }

        /// <summary>
        /// ECAT file is include network.xml, StationESIIniFile, tag.xml, version.ini 
        /// </summary>
        public void SaveProject()
        {
            // Without a project path and name there is nothing to save. The method returns without
            // clearing IsOperated.
            if (String.IsNullOrEmpty(ProjectInfo.ProjectPath) || String.IsNullOrEmpty(ProjectInfo.ProjectName))
            {
                return;
            }
            if (ProjectInfo.BuilderCode == NodeProtocol.EIP)
            {
                // In EIP mode the parameter stores are written before the IO connection table. The
                // project folder is created if it is missing.
                EdsParam.SaveToFile();
                EdsBackup.SaveToFile();
                ConfigurationEdit.SaveToFile();

                if (!Directory.Exists(ProjectInfo.ProjectPath))
                {
                    Directory.CreateDirectory(ProjectInfo.ProjectPath);
                }

                string errMsg = "";
                string message = "";
                // If the table cannot be saved, the error is shown and the method returns before
                // the project file and tabs are written, leaving IsOperated set.
                if (!SaveIOConnTable(ref errMsg))
                {
                    message = errMsg + "\n" + Resource.Resx.MultiLanguage.GetString("Main", "errorTables");
                    string title = Resource.Resx.MultiLanguage.GetString("Common", "CONFIRM");
                    DevExpress.XtraEditors.XtraMessageBox.Show(message, title,
                        System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                    return;
                }
                // The EIP project file is ProjectName plus the save dialog's default extension,
                // written at the project path root.
                string path = ProjectInfo.ProjectPath + "\\" + ProjectInfo.ProjectName + "." + 
                    this.saveFileDialog.DefaultExt;
                this.Operator.Save(path, true);
                SaveTabs();
            }
            else if (ProjectInfo.BuilderCode == NodeProtocol.ECAT)
            {
                // Any visible wait form is closed first, so only one is shown during the ECAT
                // save.
                if (splashScreenManager.IsSplashFormVisible)
                {
                    splashScreenManager.CloseWaitForm();
                }
                splashScreenManager.ShowWaitForm();
                splashScreenManager.SetWaitFormDescription(Resource.Resx.MultiLanguage.GetString("ECATLang", "SaveECATProj") + "...");

                string message = "";
                // ECAT saving runs project file, ENI file and IO mapping ini in order. Each
                // failure closes the wait form, shows an error and returns with IsOperated still
                // set.
                bool isSuccess = CreateECATProject(ref message);
                if (!isSuccess)
                {
                    splashScreenManager.CloseWaitForm();
                    DevExpress.XtraEditors.XtraMessageBox.Show(message, "ECAT Builder", MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                    return;
                }

                isSuccess = CreateECATENI(ref message);
                if (!isSuccess)
                {
                    splashScreenManager.CloseWaitForm();
                    DevExpress.XtraEditors.XtraMessageBox.Show(message, "ECAT Builder", MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                    return;
                }

                isSuccess = TagForIsp.WriteIOMappingIni(m_nwForm);
                if (!isSuccess)
                {
                    splashScreenManager.CloseWaitForm();
                    DevExpress.XtraEditors.XtraMessageBox.Show("Save fail!\nGererate I/O mapping ini file failure",
                        "ECAT Builder", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                splashScreenManager.CloseWaitForm();
            }
            // IsOperated is cleared only after a branch finishes without error, or when
            // BuilderCode is neither EIP nor ECAT.
            ProjectInfo.IsOperated = false;
        }

        /// <summary>
        /// 建立ECAT專案檔：壓縮專案檔案後加上Header
        /// </summary>
        /// <returns>false: fail, true: successful</returns>
        public bool CreateECATProject(ref string errorMsg)
        {           
            // m_nwForm can't be null
            if (m_nwForm.EcatSlaveForm != null)
            {
                // The slave form commits its pending state before the save files are written from
                // the shared data.
                m_nwForm.EcatSlaveForm.CallBeforeSave();
            }

            // The topology, ESI ini, tag and version files must exist on disk before they are
            // compressed into the project file.
            if (!CreateSaveFiles(ref errorMsg))
            {
                return false;
            }
            string projFilePath = ProjectInfo.ProjectPath + "\\" + ProjectInfo.ProjectName + ProjectInfo.ECAT_UI_FILE_EXT;
            List<string> fileList = GetCompressFiles();
            // All listed files are packed with 7z into the project file path. A failure returns
            // false without setting errorMsg.
            if (!Compression.Compress7z(projFilePath, fileList.ToArray()))
            {
                return false;
            }
            // 加Header
            byte[] compData = System.IO.File.ReadAllBytes(projFilePath);
            byte[] headerData = ECATCommunication.FormatHeader(
                "ECAT_PROJECT",
                compData);

            byte[] mergedBytes = headerData.Concat(compData).ToArray();
            System.IO.File.WriteAllBytes(projFilePath, mergedBytes);
            return true;
        }

        /// <summary>
        /// Lists the files packed into the ECAT project: topology, tags, one ESI ini per non-master
        /// node named by its CPU CreateTime, and version info last. Existence is not checked here.
        /// </summary>
        private List<string> GetCompressFiles()
        {
            List<string> list = new List<string>();
            string networkPath = ProjectInfo.ProjectPath + "\\"
                                     + ProjectInfo.ECAT_NETWORK;
            string tagPath = ProjectInfo.ProjectPath + "\\"
                                   + ProjectInfo.ECAT_TAG;
            list.Add(networkPath);
            list.Add(tagPath);

            BaseOperator baseOperator = ProjectInfo.GetOperator();
            foreach (int nodeId in baseOperator.GetAllNodeId())
            {
                NodeInfo info = baseOperator.GetNode(nodeId);

                if (info.IsMaster)
                {
                    continue;
                }
                String createTime = info.CpuModule.CreateTime;
                String esiFilePath = ProjectInfo.ProjectPath + "\\"
                                         + createTime + ".ini";
                list.Add(esiFilePath);
            }

            string versionPath = ProjectInfo.ProjectPath + "\\" + ProjectInfo.ECAT_VERSION;
            list.Add(versionPath);
            return list;
        }

        public bool CreateECATENI(ref string errorMsg)
        {
            // The ENI XML is generated into the ECAT builder folder and compressed into a
            // temporary file. Those bytes are then placed behind a header in the project's ENI
            // file.
            string eniPath = ProjectInfo.EcatProjectPath + "\\ENIBuilder\\ENI\\eni.xml";
            bool result = this.m_nwForm.GenerateEni(eniPath);
            if (!result)
            {
                errorMsg = Resource.Resx.MultiLanguage.GetString("ECATLang", "GenENIFail");
                return false;
            }
            string ecatTempPath = ProjectInfo.EcatProjectPath + "\\ECATTEMP\\Temp_CompressFile";
            result = Compression.Compress(eniPath, ecatTempPath);
            if (!result)
            {
                errorMsg = Resource.Resx.MultiLanguage.GetString("ECATLang", "CompressENIFail");
                return false;
            }

            byte[] compData = File.ReadAllBytes(ecatTempPath);
            // 2000 microseconds is the cycle time used when no master node exists. Otherwise the
            // first master's cycle time is used, and the cast to UInt16 keeps only its low 16
            // bits.
            UInt16 cycleTimeUs = 2000;
            BaseOperator tOperator = ProjectInfo.GetOperator();
            foreach (int nodeId in tOperator.GetAllNodeId())
            {
                NodeInfo info = tOperator.GetNode(nodeId);
                if (!info.IsMaster)
                {
                    continue;
                }
                cycleTimeUs = (UInt16)((info.NodeBase as NodeECAT).CycleTimeUs);
                break;
            }

            byte[] headerData = ECATCommunication.FormatHeader(cycleTimeUs, compData);

            byte[] mergedBytes = headerData.Concat(compData).ToArray();
            // The ENI output is written as header plus compressed ENI data under the project name
            // with the ENI extension.
            File.WriteAllBytes(ProjectInfo.ProjectPath + "\\"
                + ProjectInfo.ProjectName + ProjectInfo.ECAT_ENI_EXT, mergedBytes);

            return true;
        }


        /// <summary>
        /// 這個Save不會save 到 ECAT builder 內容中
        /// </summary>
        private bool CreateSaveFiles(ref string errorMsg)
        {
            // Writes topology, ESI ini and tag files in that order. The first failure stops the
            // chain with "SaveFail: reason" in errorMsg, and the version file is written only when
            // all three succeed.
            string networkPath = ProjectInfo.ProjectPath + "\\"
                                     + ProjectInfo.ECAT_NETWORK;
            bool isSuccess = this.Operator.Save(networkPath, false);
            if (!isSuccess)
            {
                errorMsg = Resource.Resx.MultiLanguage.GetString("ECATLang", "SaveFail") 
                    + ": " + Resource.Resx.MultiLanguage.GetString("ECATLang", "SaveTopologyFail");
                return false;
            }
            isSuccess = this.SaveEsiIni();
            if (!isSuccess)
            {
                errorMsg = Resource.Resx.MultiLanguage.GetString("ECATLang", "SaveFail") 
                    + ": " + Resource.Resx.MultiLanguage.GetString("ECATLang", "SaveESIIniFail");
                return false;
            }
            string tagPath = ProjectInfo.ProjectPath + "\\"
                                 + ProjectInfo.ECAT_TAG;
            isSuccess = TagForIsp.Save(tagPath, false);
            if (!isSuccess)
            {
                errorMsg = Resource.Resx.MultiLanguage.GetString("ECATLang", "SaveFail") 
                    + ": " + Resource.Resx.MultiLanguage.GetString("ECATLang", "SaveECATTagFail");
                return false;
            }
            string versionPath = ProjectInfo.ProjectPath + "\\" + ProjectInfo.ECAT_VERSION;
            ECATProjectInfo.WriteVersionInfo(versionPath);
            return true;
        }

        /// <summary>
        /// Mirrors CreateSaveFiles in the same order: topology, then ESI ini, then tags. The first
        /// failure returns false with a message.
        /// </summary>
        public bool LoadSaveFiles(ref string errorMsg)
        {
            string networkPath = ProjectInfo.ProjectPath + "\\"
                                    + ProjectInfo.ECAT_NETWORK;
            if (!File.Exists(networkPath))
            {
                errorMsg = "File not exists: " + networkPath;
                return false;
            }
            bool isSuccess = this.Operator.Load(networkPath, false);
            if (!isSuccess)
            {
                errorMsg = Resource.Resx.MultiLanguage.GetString("ECATLang", "LoadTopologyFail");
                return false;
            }
            // Operator is fetched again from ProjectInfo after loading, so the ESI ini load and
            // later code use the instance that holds the loaded topology.
            this.Operator = ProjectInfo.GetOperator();

            isSuccess = this.LoadEsiIni();
            if (!isSuccess)
            {
                errorMsg = Resource.Resx.MultiLanguage.GetString("ECATLang", "LoadESIIniFail");
                return false;
            }

            string tagPath = ProjectInfo.ProjectPath + "\\"
                                   + ProjectInfo.ECAT_TAG;
            isSuccess = TagForIsp.Load(tagPath, false);
            if (!isSuccess)
            {
                errorMsg = Resource.Resx.MultiLanguage.GetString("ECATLang", "LoadECATTagFail");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds the uploadable ECAT project image. The layout is the header, then the 4-byte
        /// compressed index length, then the compressed index, then the compressed project data.
        /// </summary>
        private bool ConvertProjectFileToData(ref string errorMsg, ref byte[] totalData)
        {
            ECATProjectIndexInfo info = ECATProjectIndexInfo.GetInstance();
            byte[] projectData = null;
            bool isSuccess = info.CompressProject(ref projectData);
            if (!isSuccess)
            {

                errorMsg = Resource.Resx.MultiLanguage.GetString("ECATLang", "CompressECATProjFail");

                return false;
            }

            string indexPath = ProjectInfo.EcatProjectPath + "\\ECATTEMP\\project.index";
            // The index is saved into ECATTEMP and compressed into the shared temporary file. That
            // same file name is also used by CreateECATENI.
            isSuccess = info.Save(indexPath, true);
            if (!isSuccess)
            {
                errorMsg = Resource.Resx.MultiLanguage.GetString("ECATLang", "SaveECATProjIdxFail");
                return false;
            }
            string ecatTempPath = ProjectInfo.EcatProjectPath + "\\ECATTEMP\\Temp_CompressFile";
            isSuccess = Compression.Compress(ProjectInfo.EcatProjectPath + "\\ECATTEMP\\project.index", ecatTempPath);
            if (!isSuccess)
            {
                errorMsg = Resource.Resx.MultiLanguage.GetString("ECATLang", "CompressECATProjIdxFail");
                return false;
            }
            byte[] indexData = File.ReadAllBytes(ecatTempPath);
            uint indexLen = (uint)indexData.Length;
            MemoryStream memStream = new MemoryStream();
            BinaryWriter bWriter = new BinaryWriter(memStream);
            // BinaryWriter writes the uint in little-endian order. For example, a 300-byte index
            // gives the prefix bytes 2C 01 00 00.
            bWriter.Write(indexLen);
            byte[] prefixByte = memStream.ToArray();
            byte[] fileData = prefixByte.Concat(indexData).ToArray();
            fileData = fileData.Concat(projectData).ToArray();

            // The header is computed over the length prefix, index and project data together, and
            // the result is returned through totalData.
            byte[] headerData = ECATCommunication.FormatHeader(
                "ECAT_PROJECT",
                fileData);

            totalData = headerData.Concat(fileData).ToArray();

            return true;
        }

        /// <summary>
        /// Writes every port's IO connection data to .temp files, then turns each .temp into a .dmp
        /// by copying it and deleting the original. CPU ports come first, then right modules, then
        /// left modules, for every node.
        /// </summary>
        private bool SaveIOConnTable(ref String msg)
        {
            if (!this.SaveIOConnToTemp(ref msg, true))
            {
                return false;
            }

            String tmpPath = "";
            String dmpPath = "";
            foreach (int nodeId in Operator.GetAllNodeId())
            {
                NodeInfo cpuInfo = Operator.GetNode(nodeId);
                String timeFolder = cpuInfo.CpuModule.CreateTime;

                if (cpuInfo.CpuModule.PortNum > 0)
                {
                    for (int i = 0; i < cpuInfo.CpuModule.PortNum; i++)
                    {
                        // CPU port files use the CPU's CreateTime for both the folder and the file
                        // prefix. For example, port 0 of CPU "T" is "T\T_P0.temp".
                        tmpPath = ProjectInfo.ProjectPath + "\\" + timeFolder +
                            "\\" + timeFolder + "_P" + i + ".temp";
                        dmpPath = ProjectInfo.ProjectPath + "\\" + timeFolder +
                            "\\" + timeFolder + "_P" + i + ".dmp";
                        if (File.Exists(tmpPath))
                        {
                            File.Copy(tmpPath, dmpPath, true);
                            try
                            {
                                // If deleting a .temp file throws an IOException, the message is
                                // shown and the save stops. Files already converted keep their
                                // .dmp copies.
                                File.Delete(tmpPath);
                            }
                            catch (IOException ex)
                            {
                                DevExpress.XtraEditors.XtraMessageBox.Show(ex.Message);
                                return false;
                            }
                        }
                    }
                }

                foreach (ModuleInfo info in cpuInfo.RightModualAry)
                {
                    // Empty slots, modules without ports and modules of type NONE have no port
                    // files and are skipped.
                    if (info == null || info.PortNum <= 0 ||
                        info.Type == ModuleType.NONE)
                    {
                        continue;
                    }

                    for (int i = 0; i < info.PortNum; i++)
                    {
                        // Expansion module files live in the owning CPU's folder but are named
                        // after the module's own CreateTime.
                        tmpPath = ProjectInfo.ProjectPath + "\\" + timeFolder +
                            "\\" + info.CreateTime + "_P" + i + ".temp";
                        dmpPath = ProjectInfo.ProjectPath + "\\" + timeFolder +
                            "\\" + info.CreateTime + "_P" + i + ".dmp";
                        if (File.Exists(tmpPath))
                        {
                            File.Copy(tmpPath, dmpPath, true);
                            try
                            {
                                File.Delete(tmpPath);
                            }
                            catch (IOException ex)
                            {
                                DevExpress.XtraEditors.XtraMessageBox.Show(ex.Message);
                                return false;
                            }
                        }
                    }
                }


                foreach (ModuleInfo info in cpuInfo.LeftModualAry)
                {
                    if (info == null || info.PortNum <= 0 ||
                        info.Type == ModuleType.NONE)
                    {
                        continue;
                    }

                    for (int i = 0; i < info.PortNum; i++)
                    {
                        tmpPath = ProjectInfo.ProjectPath + "\\" + timeFolder +
                            "\\" + info.CreateTime + "_P" + i + ".temp";
                        dmpPath = ProjectInfo.ProjectPath + "\\" + timeFolder +
                            "\\" + info.CreateTime + "_P" + i + ".dmp";
                        if (File.Exists(tmpPath))
                        {
                            File.Copy(tmpPath, dmpPath, true);
                            try
                            {
                                File.Delete(tmpPath);
                            }
                            catch (IOException ex)
                            {
                                DevExpress.XtraEditors.XtraMessageBox.Show(ex.Message);
                                return false;
                            }
                        }
                    }
                }
            }
            return true;
        }
        #endregion
    }
}
