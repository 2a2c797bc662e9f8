/*
 * Builds a network map from a hardware-configuration project INI file, writes the map back out as
 * a node list, and merges uploaded I/O connection tables into the project. LoadingHWConfig fills a
 * BaseOperator that the caller passes by ref. It adds one CPU node and its rack modules, using
 * PadDeltaModuleID and GetEDSFileName to find the newest EDS for each module id and
 * GetPortNumberByEDS to size each module's port list. SaveNwListToIniForEip reads the live
 * Operator instead and writes one INI section per node. UpdateAfterUploadTable_CPU reads a port's
 * .temp file and unpacks it into adapter records, using CeateRTUDeviceAd for RTU entries, and then
 * applies them. m_nwdeFormList and m_nwdeParamList are shared state, and DelDocument keeps them in
 * step with the tabs of tabbedView1.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using System.ComponentModel;
using System.Text;
using System.Security.Cryptography.X509Certificates;
using System.Xml.Linq;
using System.Linq;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraBars.Docking2010.Views;
using DevExpress.XtraBars.Docking2010.Views.Tabbed;
using DevExpress.Skins;
using DevExpress.LookAndFeel;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using Resource.Resx;
using Delta.IO;
using EdsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser;
using EIPBuilder.MessageWindow;
using EIPBuilder.Utility;
using EIPBuilder.NetworkNode;
using FolderSelect;
using EIPBuilder.Rtu;
using EIPBuilder.Parameter;
using Infralution.Localization;
using EIPBuilder.UpDown.Communication;
using EIPBuilder.UpDown.UpDownload;
using EIPBuilder.Callback;
using NLog;

namespace EIPBuilder.EIP
{
    public partial class MainForm : DevExpress.XtraEditors.XtraForm, IMainForm_Subject
    {
        /// <summary>
        /// Looks for the first tab whose hosted form is an NWDEForm for the given line id. It
        /// closes that form, drops the list entries that share the tab's caption, removes the tab
        /// and returns true. It returns false when no tab matches. Because it returns at once, at
        /// most one tab is removed, and Documents is not enumerated again after it has been
        /// changed.
        /// </summary>
        public bool DelDocument(int lineId)
        {
            foreach (BaseDocument doc in this.tabbedView1.Documents)
            {
                UserControl_Form userctrl = doc.Control as UserControl_Form;
                if (userctrl.ChildForm is NWDEForm)
                {
                    NWDEForm nwdeform = userctrl.ChildForm as NWDEForm;
                    if (nwdeform.TLineId == lineId)
                    {
                        // Entries are matched by tab caption, against the form's Text and the
                        // parameter entry's Name. Those values must equal the caption or the
                        // entries stay in the lists. RemoveAll drops every entry with that
                        // caption, including duplicates.
                        if (m_nwdeFormList.Exists(f => f.Text == doc.Caption))
                        {
                            nwdeform.Close();
                            m_nwdeFormList.RemoveAll(f => f.Text == doc.Caption);
                        }
                        if (m_nwdeParamList.Exists(f => f.Name == doc.Caption))
                            m_nwdeParamList.RemoveAll(f => f.Name == doc.Caption);
                        this.tabbedView1.Documents.Remove(doc);
                        return true;
                    }
                }
            }
            return false;
        }

        public NWForm GetNWForm()
        {
            return m_nwForm;
        }

        /// <summary>
        /// 從HW ConfigTool的設定檔讀取網路拓樸圖, 新增CPU及擴充模組
        /// </summary>
        /// <param name="tempOp">new一個再指進來, 設定都放在這邊, 最後再交換兩BaseOperator的參考</param>
        /// <returns>未讀到CPU模組回傳-1, 否則回傳CPU的node id</returns>
        private int LoadingHWConfig(ref BaseOperator tempOp)
        {
            // The INI file sits in the project folder and is named after the project. Section
            // SLOT00 describes the CPU. An empty or missing MODULE_ID there returns -1 before
            // anything is added to tempOp.
            Ini ini = new Ini(ProjectInfo.IspProjectPath + "\\" + ProjectInfo.IspProjectName + ".ini");

            string strDeltaModuleId = ini.ReadIni("SLOT00", "MODULE_ID", 500);
            if (strDeltaModuleId == null || strDeltaModuleId == "")
                return -1;
            // The id is padded before the lookup so that short hex forms match the keys in the
            // DELTATOEIP section of DeviceMapping.ini.
            strDeltaModuleId = PadDeltaModuleID(strDeltaModuleId);
            string edsPath = GetEDSFileName(strDeltaModuleId);

            // Add node in network map
            int nodeId = tempOp.AddNode();
            NodeInfo nodeInfo = tempOp.GetNode(nodeId);
            // as no drag, it doesn't need to add devices to search
            nodeInfo.IsDrag = false;
            // The single node created here is the project's CPU, so it becomes the master of the
            // map.
            tempOp.SetNodeMaster(nodeId, true);

            //取得主機的資訊
            string strModName = "";
            // The product name comes from ProdName in the EDS Device section when an EDS file was
            // found. Otherwise the NAMETODELTA section of DeviceMapping.ini is searched, and the
            // first key whose value contains the padded id wins, because the match is by
            // substring. If neither source gives a name, it stays empty.
            if (!String.IsNullOrEmpty(edsPath))
            {
                EdsParser parser = EdsParser.GetInstance();
                parser.ReadString(edsPath, "Device", "ProdName", "", out strModName);
            }
            else
            {
                string DeviceMappingPath = ProjectInfo.GetEipExePath() + "\\DeviceMapping.ini";
                IniHelper ini_help = new IniHelper(DeviceMappingPath);
                string[] out_key, out_modeid;
                int count = ini_help.ReadAllKeyValues("NAMETODELTA", out out_key, out out_modeid);
                for (int i = 0; i < count; i++)
                {
                    if (out_modeid[i].Contains(strDeltaModuleId))
                    {
                        strModName = out_key[i];
                        break;
                    }
                }
            }
            tempOp.SetNodeName(nodeId, strModName);
            // edsPath is stored as returned, so it may be null or empty when no EDS matched.
            tempOp.SetCpuModuleDescFilePath(nodeId, edsPath);
            ModuleInfo myModule = tempOp.GetCpuModule(nodeId);
            myModule.DeltaModuleId = strDeltaModuleId;
            myModule.CommModuleId = GetCommModuleID(myModule.DeltaModuleId);
            // The project label in PRJ_DATA/DEVICE_LABEL becomes the CPU module's Name, separate
            // from the product name set on the node just above.
            string myModuleName = ini.ReadIni("PRJ_DATA", "DEVICE_LABEL", 500);
            myModule.Name = myModuleName;            

            // Add all IP addresses...

            // Get the port count from the EDS file
            int portNum = GetPortNumberByEDS(edsPath);
            // GetPortNumberByEDS returns 0 for a missing EDS path, so a CPU without an EDS gets no
            // ports and the address loop below is skipped.
            tempOp.SetCpuModulePortNum(nodeId, portNum);

            for (int i = 0; i < portNum; ++i)
            {
                // The INI keys are 1-based (IP1, MASK1, IP2, ...) while the port index is 0-based.
                // Missing keys default to 0.0.0.0. If one port's address fails to convert or
                // apply, a message box is shown and the loop carries on with the next port.
                string ipaddr = ini.ReadString("SLOT00", "IP" + (i + 1), "0.0.0.0", 500);
                string subnetmask = ini.ReadString("SLOT00", "MASK" + (i + 1), "0.0.0.0", 500);
                try
                {
                    uint ipData = DataHandling.IpStrToUint(ipaddr);
                    tempOp.SetConnectionPortIp(nodeId, ModuleType.CPU, i, ipData, false, -1);
                    nodeInfo.CpuModule.PortList[i].SetSubnetMask(subnetmask);
                }
                catch (Exception e)
                {
                    XtraMessageBox.Show(e.ToString());
                }
            }

            NodeEIP myCpu = (NodeEIP)nodeInfo.NodeBase;
            myCpu.EDSFile = edsPath;
            myCpu.EDSVER = "";

            if (!string.IsNullOrEmpty(edsPath))
            {
                // EDSVER is the eight characters at offsets 12 to 19 of the uppercased file name
                // without its extension, taken only when the name has at least 20 characters. For
                // a name built from five 4-digit hex groups, like the EDSFileName in
                // UpdateAfterUploadTable_CPU, that is the last two groups. Shorter names leave
                // EDSVER empty.
                string filename = Path.GetFileNameWithoutExtension(edsPath).ToUpper();
                if (filename.Length >= 20)
                {
                    string strEdsVer = filename.Substring(12, 8);
                    myCpu.EDSVER = strEdsVer;
                }
            }

            //add extend module            
            int dxSlotCnt = ProjectInfo.AH_SLOTS_MAX;

            // Rack 0 is scanned for AH_SLOTS_MAX slots and every later rack for 8. slotPos still
            // spaces racks AH_SLOTS_MAX apart, so rack 2, slot 3 becomes 2 * AH_SLOTS_MAX + 3.
            for (int rackIdx = 0; rackIdx < ProjectInfo.AH_RACKS_MAX; rackIdx++)
            {
                if (rackIdx > 0)
                    dxSlotCnt = 8;
                for (int i = 0; i < dxSlotCnt; ++i)
                {
                    int slotPos = rackIdx * ProjectInfo.AH_SLOTS_MAX + i;
                    // The section name joins the 1-based rack number and the 0-based slot index
                    // without padding. Rack 0, slot 3 gives "SLOT13" and rack 1, slot 0 gives
                    // "SLOT20", so module sections never collide with the CPU's SLOT00.
                    string slotName = "SLOT" + (rackIdx + 1) + i;
                    string deltaModuleId = ini.ReadIni(slotName, "MODULE_ID", 500);
                    // A slot is skipped entirely, with no module added, when its id is empty or
                    // has no EDS mapping.
                    if (deltaModuleId != "")
                    {
                        deltaModuleId = PadDeltaModuleID(deltaModuleId);
                        string edsPath2 = GetEDSFileName(deltaModuleId);
                        if (edsPath2 == null || edsPath2 == "")
                            continue;
                        EdsParser parser = EdsParser.GetInstance();
                        string strModName2 = "";
                        parser.ReadString(edsPath2, "Device", "ProdName", "", out strModName2);
                        int portNum2 = GetPortNumberByEDS(edsPath2);
                        // The module is created with the port count from its own EDS and then
                        // fetched back, so its PortList has exactly portNum2 entries to fill
                        // below.
                        tempOp.AddModule(nodeId, true, slotPos, portNum2);
                        myModule = tempOp.GetModule(nodeId, true, slotPos, ModuleType.NORMAL);

                        for (int j = 0; j < portNum2; ++j)
                        {
                            // Unlike the CPU loop, these reads have no default and no try/catch,
                            // so an address that cannot be converted throws out of
                            // LoadingHWConfig.
                            string ipaddr = ini.ReadIni(slotName, "IP" + (j + 1), 500);
                            string subnetmask = ini.ReadIni(slotName, "MASK" + (j + 1), 500);
                            uint ipData = DataHandling.IpStrToUint(ipaddr);
                            tempOp.SetConnectionPortIp(nodeId, myModule.Type, j, ipData, true, slotPos);
                            myModule.PortList[j].SetSubnetMask(subnetmask);
                        }
                        myModule.DeltaModuleId = deltaModuleId;
                        myModule.CommModuleId = GetCommModuleID(myModule.DeltaModuleId);
                        tempOp.SetModuleDescFilePath(nodeId, myModule, edsPath2);
                        // Rack and slot are stored 1-based, while slotPos above is a 0-based flat
                        // index.
                        tempOp.SetModuleRack(nodeId, myModule, rackIdx + 1);
                        tempOp.SetModuleSlot(nodeId, myModule, i + 1);

                        // SYNCH_ID must be present and numeric, because Int32.Parse throws on an
                        // empty or non-numeric value.
                        Int32 deltaSynchId = Int32.Parse(ini.ReadIni(slotName, "SYNCH_ID", 500));
                        myModule.SynchId = deltaSynchId;
                    }
                }
            }

            return nodeId;
        }		
		
		//For Delta model id to EIP model id
		/// <summary>
        /// 將長度非10的字串補滿成10個字元, 中間填0
        /// </summary>
        /// <param name="deviceId"></param>
        /// <returns></returns>
        public static string PadDeltaModuleID(string deviceId)
        {
            if (deviceId.StartsWith("0x") && deviceId.Length != 10)
            {
                // There are 2 bytes only
                deviceId = deviceId.Substring(2, deviceId.Length - 2);
                deviceId = deviceId.PadLeft(8, '0');
                deviceId = deviceId.Insert(0, "0x");
            }
            return deviceId;
        }    
        
		/// <summary>
        /// 根據Delta機種ID取得EDS檔名, 檔名有可能帶有版本資訊
        /// </summary>
        /// <param name="deviceId"></param>
        /// <returns></returns>
        public static string GetEDSFileName(string deviceId)
        {
            string DeviceMappingPath = ProjectInfo.GetEipExePath() + "\\DeviceMapping.ini";
            Ini ini = new Ini(DeviceMappingPath);
            deviceId = PadDeltaModuleID(deviceId);
            string prefix = ini.ReadIni("DELTATOEIP", deviceId, 500);

            if (prefix == null || prefix == "")
                return null;

            // The search covers every subfolder of the EDS folder. Only a strictly newer revision
            // replaces the current choice, so among equal revisions the first file returned by the
            // search is kept.
            string[] files = Directory.GetFiles(ProjectInfo.GetEdsPath(), prefix + "*.eds", SearchOption.AllDirectories);

            string temp = "";
            UInt32 majorRev = 0;
            UInt32 minRev = 0;

            foreach (string filename in files)
            {
                // The first file seeds the best revision and every later file is compared with it.
                // A revision may be hex with a 0x or 0X prefix, or decimal: "0x0A" reads as 10 and
                // "3" as 3. An empty or non-numeric revision makes the conversion throw.
                if (temp == "")
                {
                    temp = filename;
                    EdsParser parser0 = EdsParser.GetInstance();
                    string devMajRev = "";
                    parser0.ReadString(filename, "Device", "MajRev", "", out devMajRev);
                    string devMinRev = "";
                    parser0.ReadString(filename, "Device", "MinRev", "", out devMinRev);
                    majorRev = devMajRev.StartsWith("0x") || devMajRev.StartsWith("0X") ? UInt32.Parse(devMajRev.Substring(2), System.Globalization.NumberStyles.HexNumber) : Convert.ToUInt32(devMajRev);
                    minRev = devMinRev.StartsWith("0x") || devMinRev.StartsWith("0X") ? UInt32.Parse(devMinRev.Substring(2), System.Globalization.NumberStyles.HexNumber) : Convert.ToUInt32(devMinRev);

                }
                else
                {
                    EdsParser parser0 = EdsParser.GetInstance();
                    string devMajRev = "";
                    parser0.ReadString(filename, "Device", "MajRev", "", out devMajRev);
                    string devMinRev = "";
                    parser0.ReadString(filename, "Device", "MinRev", "", out devMinRev);
                    UInt32 major = devMajRev.StartsWith("0x") || devMajRev.StartsWith("0X") ? UInt32.Parse(devMajRev.Substring(2), System.Globalization.NumberStyles.HexNumber) : Convert.ToUInt32(devMajRev);//需考慮是16進位
                    UInt32 min = devMinRev.StartsWith("0x") || devMinRev.StartsWith("0X") ? UInt32.Parse(devMinRev.Substring(2), System.Globalization.NumberStyles.HexNumber) : Convert.ToUInt32(devMinRev);//需要考慮是16進位

                    // With a current best of 2.5, a candidate of 3.1 or 2.7 replaces it, while 2.4
                    // or 2.5 leaves it unchanged.
                    if (major > majorRev || (major == majorRev && min > minRev))//找最大的EDS                    
                    {
                        majorRev = major;
                        minRev = min;
                        temp = filename;
                    }
                }
            }
            return temp;
        }
        		
        /// <summary>
        /// 讀取EDS檔取得 port 的數量
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public int GetPortNumberByEDS(string path)
        {
            bool isCommSupported = false;
            if (string.IsNullOrEmpty(path))
            {
                return 0;
            }
            EdsParser EdsParser = EdsParser.GetInstance();
            List<string> devTypeKeys = new List<string>();
            EdsParser.ReadAllKeys(path, "Device Classification", ref devTypeKeys);
            string temp = "";
            foreach (string key in devTypeKeys)
            {
                temp = "";
                EdsParser.ReadString(path, "Device Classification", key, "", out temp);
                if (temp.ToLower().Equals("EtherNetIP".ToLower()))
                {
                    isCommSupported = true;
                    break;
                }
            }
            if (!isCommSupported) return 0;
            string MaxInst = "";
            EdsParser.ReadString(path, "TCP/IP Interface Class", "MaxInst", "", out MaxInst);
            if (MaxInst == "")
            {
                return 1;
            }
            return Convert.ToInt32(MaxInst);
        }
        
		/// <summary>
        /// 由EDS檔名判斷是否為 Super Master
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public bool IsMasterByEDS(string path)
        {
            //from file name
            string filename = Path.GetFileNameWithoutExtension(path).ToUpper();
            if (filename.Length < 16)
                return false;

            string strProdClass = filename.Substring(0, 4);
            string strRegCode = filename.Substring(4, 4);
            string strRevision = filename.Substring(8, 4);

            if (strProdClass == "031F")
            {
                if (strRegCode == "000E" ||
                    strRegCode == "0018")
                    return true;
                else if (strProdClass == "031F" &&
                         strRegCode == "000C" &&
                         strRevision == "4000")
                {
                    return true;
                }
            }

            return false;
        }
        
		/// <summary>
        /// 由EDS檔名判斷是否為 Delta產品
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public bool IsDeltaByEDS(string path)
        {
            //from file name
            string filename = Path.GetFileNameWithoutExtension(path).ToUpper();
            if (filename.Length < 16)
                return false;

            string strProdClass = filename.Substring(0, 4);
            if (strProdClass == "031F")
            {
                return true;
            }

            return false;
        }
        
		/// <summary>
        /// 讀取EDS檔取得 是否有Connection Manager
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public bool IsExistConnectionManagerAtEDS(string path)
        {
            if (!File.Exists(path))
            {
                return true;
            }

            EdsParser EdsParser = EdsParser.GetInstance();
            List<string> keys = new List<string>();
            EdsParser.ReadAllKeys(path, "Connection Manager", ref keys);
            if (keys.Count > 0)
            {
                return true;
            }
            return false;
        }
		
		/// <summary>
		/// Any exception from the project's language code, such as an unknown culture name, falls
		/// back to en-US. LocalizerDX is installed as the active editor localizer in either case.
		/// </summary>
		private void InitUICulture()
        {
            try
            {
                CultureManager.ApplicationUICulture = new System.Globalization.CultureInfo(ProjectInfo.LangCode);
            }
            catch
            {
                CultureManager.ApplicationUICulture = new System.Globalization.CultureInfo("en-US");
            }
            Localizer.Active = new LocalizerDX();
        }

        /// <summary>
        /// Rebuilds EIPNodeList.ini in the project folder from scratch. It deletes the old file,
        /// writes the communication driver id, and then writes one section per node id. Each
        /// section holds the module id, label, firmware and EDS data, owner data for AH RTU nodes,
        /// and the folder name for the node's files.
        /// </summary>
        public void SaveNwListToIniForEip()
        {
            string smPath = ProjectInfo.ProjectPath;
            if (!Directory.Exists(smPath)) Directory.CreateDirectory(smPath);
            string INI_PATH = smPath + "\\" + "EIPNodeList.ini";
            if (File.Exists(INI_PATH)) File.Delete(INI_PATH);
            Ini handle = new Ini(INI_PATH);
            handle.Write("COMM", "DRIVER_ID", CommSetInfo.GetDriverId().ToString());
            foreach (int id in Operator.GetAllNodeId())
            {
                handle.DeleteSection(id.ToString());                
                NodeInfo nodeInfo = Operator.GetNode(id);
                ModuleInfo cpuModuleInfo = Operator.GetCpuModule(id);
                NodeEIP cpuBase = (NodeEIP)nodeInfo.NodeBase;
                handle.Write(id.ToString(), "MODULE_ID", cpuModuleInfo.DeltaModuleId);
                handle.Write(id.ToString(), "Label", nodeInfo.CpuModule.Name);
                // 將外部的version存到ini 中,供未來開檔使用
                handle.Write(id.ToString(), "FWVER", cpuBase.FWVER);
                // 將外部的edsfile存到ini
                handle.Write(id.ToString(), "EDSFile", cpuBase.EDSFile);
                // 將EDSVER存到檔案中
                handle.Write(id.ToString(), "EDSVER", cpuBase.EDSVER);

                // Only the first port's address is saved, and a node with no ports gets no IP key.
                if (cpuModuleInfo.PortNum > 0)
                {
                    handle.Write(id.ToString(), "IP", cpuModuleInfo.PortList[0].GetIPAddrStr());
                }
                // AH500 DLHW : RTU Scanner ownerType
                if (EIPCommon.IsAHRTU(nodeInfo.CpuModule.DeltaModuleId))
                {
                    // OwnerType defaults to AHCPU and becomes THIRDPARTY when the node has no
                    // owner. Both known owner kinds write OwnerName. An AHEN_MODULE owner also
                    // writes the input and output start and length, but only when
                    // GetStartAddrFromHw succeeds. An owner that matches neither check keeps AHCPU
                    // and gets no OwnerName.
                    EIPBuilder.Rtu.ConnRtuPort.RtuHwScannerType ownerType = EIPBuilder.Rtu.ConnRtuPort.RtuHwScannerType.AHCPU;
                    if (nodeInfo.Owner == null)
                    {
                        ownerType = EIPBuilder.Rtu.ConnRtuPort.RtuHwScannerType.THIRDPARTY;
                    }
                    else if ( EIPCommon.IsAH500Series(nodeInfo.Owner.GetModule().DeltaModuleId) )
                    {
                        ownerType = EIPBuilder.Rtu.ConnRtuPort.RtuHwScannerType.AHCPU;
                        handle.Write(id.ToString(), "OwnerName", nodeInfo.Owner.GetOwnerName());
                    }
                    else if (EIPCommon.IsAH10EN(nodeInfo.Owner.GetModule().DeltaModuleId))
                    {
                        ownerType = EIPBuilder.Rtu.ConnRtuPort.RtuHwScannerType.AHEN_MODULE;
                        handle.Write(id.ToString(), "OwnerName", nodeInfo.Owner.GetOwnerName());

                        string start_input = "", length_input = "";
                        string start_output = "", length_output = "";
                        if (RtuCommon.GetStartAddrFromHw(nodeInfo.Owner.GetModule(), ref start_input, ref length_input, ref start_output, ref length_output))
                        {
                            handle.Write(id.ToString(), "InStart", start_input.ToString());
                            handle.Write(id.ToString(), "InLength", length_input.ToString());
                            handle.Write(id.ToString(), "OutStart", start_output.ToString());
                            handle.Write(id.ToString(), "OutLength", length_output.ToString());
                        }
                    }
                    // The enum is stored by name, for example "THIRDPARTY", not as a number.
                    handle.Write(id.ToString(), "OwnerType", ownerType.ToString());
                }

                // AH RTU : Get Q-IP Setting for Upload to Hardware
                if (EIPCommon.IsAHRTU(nodeInfo.CpuModule.DeltaModuleId) && ProjectInfo.IsOpenFromHw && CommSetInfo.GetDriverType() != CommSetInfo.DriverType.ETHERNET_PORT)
                {
                    // QIP is written only for AH RTU nodes of a project opened from hardware, and
                    // only when the driver is not the Ethernet port type.
                    handle.Write(id.ToString(), "QIP", GeneralCommManger.GetRtuQipHeader(nodeInfo.Id));
                }

                // The CPU module's CreateTime is used both as the FilePath value and as the
                // subfolder name. UpdateAfterUploadTable_CPU looks for a port's .temp file in that
                // same folder, so the folder is created here whenever it is missing.
                handle.Write(id.ToString(), "FilePath", nodeInfo.CpuModule.CreateTime);
                string path = smPath + "\\" + nodeInfo.CpuModule.CreateTime;
                if (!Directory.Exists(path)) Directory.CreateDirectory(path);

                // AS RTU of the HW project: its reserved D/X/Y ranges of the CPU (node 0), asked for when the default ones do not fit
                if (EIPCommon.IsASRTU(cpuModuleInfo.DeltaModuleId) && ProjectInfo.IsOpenFromHw)
                {
                    // The dialog is given the module id of node 0's CPU together with this node.
                    // It is shown only when the maximum reserved range cannot be set and
                    // LastRTUDeviceRange is true.
                    RTUDeviceRangeSettingForm rangeForm = new RTUDeviceRangeSettingForm(Operator.GetCpuModule(0).DeltaModuleId, id, cpuModuleInfo);
                    if (!rangeForm.CanSetMaxReservedDeviceRange() && rangeForm.LastRTUDeviceRange)
                        rangeForm.ShowDialog();
                }
            }
        }
        
        /// <summary>
        /// 將IOConn存到temp中
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="showOutputForm"></param>
        /// <returns></returns>
        public bool SaveIOConnToTemp(ref string msg, bool showOutputForm)
        {
            msg = "";
            if (m_nwdeFormList == null)
                return true;
            List<string> errlist = new List<string>();
            if (m_nwdeFormList.Count > 0)
            {
                List<CheckingMessage> msgList = new List<CheckingMessage>(); //用來顯示錯誤訊息
              
                foreach (NWDEForm item in m_nwdeFormList)
                {
                    if (item.ConnectionToTable.Count > 0)
                    {                     
                        foreach (var itemValue in item.ConnectionToTable)
                        {
                            DataExchForm dataExchanger = itemValue.Value;
                            if (dataExchanger == null) continue;
                            // Ending the grid edit first makes sure a cell still being edited is
                            // included in the save.
                            dataExchanger.DataGridViewEndEdit();//store data from datagridview to dataexchdictionary
                            Dictionary<string, string> retCollection = new Dictionary<string, string>();
                            if (!dataExchanger.SaveToTempFile(ref retCollection, DataMappingFile.Temp))
                            {
                                string type = MultiLanguage.GetString("IOConn", "DATA_EXCHANGE");
                                errlist.Add(itemValue.Key); //alert after save all io conn

                                if (showOutputForm)
                                {
                                    foreach (var iteReturn in retCollection)
                                    {
                                        CheckingMessage cMsg = new CheckingMessage();
                                        cMsg.Location = "[" + itemValue.Key + "] " + iteReturn.Key;
                                        cMsg.Category = type;
                                        cMsg.Description = iteReturn.Value;
                                        cMsg.MsgType = CheckingMessage.MessageType.Error;
                                        msgList.Add(cMsg);
                                    }
                                }
                            }
                        }
                    }

                    if (msgList.Count > 0)
                    {
                        CheckingMsgWindow.AddMessages(msgList);
                        CheckingMsgWindow.Show();
                    }
                }

                if (errlist.Count > 0)
                {
                    // With failing connection keys "A" and "B", msg becomes the localized heading,
                    // a newline, "A", a newline, "B" and a final newline.
                    msg = MultiLanguage.GetString("Main", "DATAEX_ERROR") + "\n";
                    foreach (string item in errlist)
                    {
                        msg += item + "\n";
                    }
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Merges one CPU port's uploaded I/O connection table into the project. It first decides
        /// which network line the port belongs to and then reads, unpacks and applies the port's
        /// .temp data. Finally every open data-exchange table is told that the upload has finished.
        /// It returns false only when the user cancels the line dialog.
        /// </summary>
        public bool UpdateAfterUploadTable_CPU(ModuleInfo moduleInfo, int portInx, int stationId, string version)
        {
            UploadData uploadData;
            uploadData.ModInfo = moduleInfo;
            uploadData.PortInx = portInx;
            uploadData.Adapters = null;
            uploadData.StationId = stationId;
            uploadData.NetworkId = -1;
            bool bNewLine = false;
            // Reuses an existing connection of this CPU module on the same port. Its LineId
            // becomes the target network, and that connection is passed on to CeateRTUDeviceAd.
            List<ConnectionInfo> connectionList = Operator.GetAllConnectionFromModule(stationId, moduleInfo.Type, false, -1);
            ConnectionInfo myConn = null;
            if (connectionList == null || connectionList.Count == 0)
                bNewLine = true;
            else
            {
                bool bConnInfoExit = false;
                foreach (ConnectionInfo connInfo in connectionList)
                {
                    if (connInfo.PortIdx == uploadData.PortInx)
                    {
                        Operator.GetModule(connInfo.NodeId, connInfo.IsRightModule, connInfo.SlotIdx, connInfo.ModuleType);
                        bConnInfoExit = true;
                        uploadData.NetworkId = connInfo.LineId;
                        myConn = connInfo;
                        break;
                    }
                }
                if (!bConnInfoExit)
                {
                    bNewLine = true;
                }
            }          
            if (bNewLine)
            {
                // No connection for this port yet, choose the line first
                #region 建立 Add Connection 選單清單
                List<int> tmpAllLineIds = Operator.GetAllLineId();//若是第一次進來應該為空
                if (tmpAllLineIds == null || tmpAllLineIds.Count == 0)
                {
                    uploadData.NetworkId = -1;
                }
                else
                {
                    //找出所有已存在的網路
                    Dictionary<int, string> lineItems = new Dictionary<int, string>();
                    foreach (int lineID in tmpAllLineIds)
                    {
                        string tmp = Operator.GetLine(lineID).Name;
                        lineItems.Add(lineID, tmp);
                    }
                    // Add [New Line...] option
                    string strNewLine = MultiLanguage.GetString("IOConn", "NEW_LINE");
                    // The key -1 stands for the new-line choice, which is the same value used when
                    // no line exists yet, so both cases pass -1 on as NetworkId.
                    lineItems.Add(-1, strNewLine);
                    //取的模塊名稱
                    string strModName = uploadData.ModInfo.Name;
                    //call dialog
                    UploadAddConnectionDialog NWDEAddDlg = new UploadAddConnectionDialog(lineItems, strModName);
                    if (NWDEAddDlg.ShowDialog() == DialogResult.OK)
                    {
                        uploadData.NetworkId = NWDEAddDlg.LineId;
                    }
                    else
                    {
                        return false;
                    }
                }
                #endregion 建立 Add Connection 選單清單
            }
            string m_stationFolderPath = ProjectInfo.ProjectPath + "\\" + moduleInfo.CreateTime;//CreateTime
            // For CreateTime "T" and port 1, the file is <ProjectPath>\T\T_P1.temp, in the folder
            // created by SaveNwListToIniForEip.
            string m_tempPath = m_stationFolderPath + "\\" + moduleInfo.CreateTime + "_P" + portInx + ".temp";
            DataExLenthDefine exLenthDef = new DataExLenthDefine(moduleInfo);
            exLenthDef.NoUseTag(moduleInfo);
            IniHelper iniDataMapping = new IniHelper(m_tempPath);
            const int MAX_KEY_AMOUNT = 150;//keyvalue是從hw CONFIG獲得
            // The buffer holds up to MAX_KEY_AMOUNT records of TOTAL_LENGTH bytes each.
            byte[] buffer = new byte[exLenthDef.TOTAL_LENGTH * MAX_KEY_AMOUNT];
            int dataSize = iniDataMapping.ReadMultiKey("IO_CONN", "MAP_DATA", ref buffer);
            MyLogger.Debug(NodeProtocol.EIP, "UpdateAfterUploadTable_CPU length = " + dataSize);
            // The first read assumes the record layout without tags. If the byte count is not a
            // whole number of records, the layout switches to the tagged one and the file is read
            // again. For example, 300 bytes with 64-byte records leaves 44 over, which triggers
            // the second read.
            if (dataSize % exLenthDef.TOTAL_LENGTH != 0)//destination issue, need recalculate
            {
                exLenthDef.UseTag(moduleInfo);
                buffer = new byte[exLenthDef.TOTAL_LENGTH * MAX_KEY_AMOUNT];
                dataSize = iniDataMapping.ReadMultiKey("IO_CONN", "MAP_DATA", ref buffer);
                MyLogger.Debug(NodeProtocol.EIP, "UpdateAfterUploadTable_CPU length = " + dataSize);
            }
            // The record count is a whole-number division: 600 bytes at 100 bytes per record gives
            // 6 packets.
            int IOCONN_ITEM_SIZE = dataSize / exLenthDef.TOTAL_LENGTH;
            DataExFwPacket[] fwPacket = new DataExFwPacket[IOCONN_ITEM_SIZE];//IOCONN

            DataExFileProcess dataExMgr = DataExFileProcess.GetInstance(moduleInfo);

            dataExMgr.Unpack(buffer, dataSize, IOCONN_ITEM_SIZE, ref fwPacket, moduleInfo, version);

            uploadData.Adapters = new List<AdaterData>();
            for (int i = 0; i < IOCONN_ITEM_SIZE; i++)
            {
                AdaterData adapDataInPacket;
                adapDataInPacket = new AdaterData();

                ushort host_ipL = dataExMgr.ReverseBytes(fwPacket[i].host_ip_0);
                ushort host_ipH = dataExMgr.ReverseBytes(fwPacket[i].host_ip_1);
                short p0 = (short)((host_ipL & 0xFF00) >> 8);
                short p1 = (short)(host_ipL & 0x00FF);
                short p2 = (short)((host_ipH & 0xFF00) >> 8);
                short p3 = (short)(host_ipH & 0x00FF);

                // Non-RTU entries take their identity straight from the packet. Major keeps only
                // its low 7 bits, so 0x83 gives 3. The label is the first 16 bytes of label_name,
                // decoded with the system default encoding and trimmed. EDSFileName joins five
                // 4-digit uppercase hex groups: vendor 1, type 0xC, code 2, major 1 and minor 5
                // give "0001000C000200010005".
                if (fwPacket[i].RTU_index == DataExFileProcess.NO_RTU)
                {
                    adapDataInPacket.IpAddr = p0.ToString() + "." + p1.ToString() + "." + p2.ToString() + "." + p3.ToString();
                    adapDataInPacket.Vendor = dataExMgr.ReverseBytes(fwPacket[i].vendor);
                    adapDataInPacket.ProdType = dataExMgr.ReverseBytes(fwPacket[i].devtype);
                    adapDataInPacket.ProCode = dataExMgr.ReverseBytes(fwPacket[i].code);
                    adapDataInPacket.Major = (ushort)(0x7F & dataExMgr.ReverseBytes(fwPacket[i].major));
                    adapDataInPacket.Minor = dataExMgr.ReverseBytes(fwPacket[i].minor);
                    adapDataInPacket.LabelName = System.Text.Encoding.Default.GetString(fwPacket[i].label_name, 0, 16).Trim();
                    adapDataInPacket.EDSFileName = adapDataInPacket.Vendor.ToString("X4") + adapDataInPacket.ProdType.ToString("X4") + adapDataInPacket.ProCode.ToString("X4") + adapDataInPacket.Major.ToString("X4") + adapDataInPacket.Minor.ToString("X4");
                    adapDataInPacket.isRTUDevice = false;
                }
                else //RTU   
                {
                    string ip = p0.ToString() + "." + p1.ToString() + "." + p2.ToString() + "." + p3.ToString();
                    CeateRTUDeviceAd(ref adapDataInPacket, dataExMgr, fwPacket[i], ip, myConn);
                    adapDataInPacket.isRTUDevice = true;

                    // An RTU entry whose identity and address match an adapter already added is
                    // skipped, so several packets for one RTU device yield a single adapter.
                    // Non-RTU entries are never deduplicated.
                    if (uploadData.Adapters.Exists(x => (x.Vendor == adapDataInPacket.Vendor) && (x.ProdType == adapDataInPacket.ProdType) && (x.ProCode == adapDataInPacket.ProCode)
                       && (x.Major == adapDataInPacket.Major) && (x.Minor == adapDataInPacket.Minor) && (x.IpAddr == adapDataInPacket.IpAddr))) continue;
                }
                uploadData.Adapters.Add(adapDataInPacket);
            }
            // The .temp file is backed up before RevertAdapater and LoadParamFromIOConn and copied
            // back afterwards, so those two calls leave it exactly as it was. RtuIOConn and
            // WriteDeltaRTUToDlhwFile below then work from that restored file.
            string oldConfig = m_stationFolderPath + "\\" + moduleInfo.CreateTime + "_P" + portInx + ".~temp";
            //backup current config
            File.Copy(m_tempPath, oldConfig, true);
            //load new uploaded data
            RevertAdapater(uploadData);
            //update param
            LoadParamFromIOConn();
            //load old config
            File.Copy(oldConfig, m_tempPath, true);
            File.Delete(oldConfig);

            //update IOModule
            new RtuIOConn(moduleInfo, m_tempPath, false);
            // The dlhw file is written from the same packet array, so it matches the adapters
            // built above.
            UpdateDeltaRTUConn.WriteDeltaRTUToDlhwFile(false, moduleInfo, dataExMgr, fwPacket, m_tempPath, this.Operator);
            // Every data-exchange table of each open form is told that the upload has finished,
            // and null entries are skipped.
            if (m_nwdeFormList.Count > 0)
            {
                foreach (NWDEForm item in m_nwdeFormList)
                {
                    if (item.ConnectionToTable.Count > 0)
                    {                        
                        Dictionary<string, DataExchForm>.ValueCollection vc = item.ConnectionToTable.Values;
                        foreach (DataExchForm dataExch in vc)
                        {
                            if (dataExch == null) continue;
                            dataExch.FinishUpload();
                        }
                    }
                }
            }

            return true;           
        }
        /// <summary>
        /// Fills an adapter for an RTU packet. If the trimmed label is exactly 16 characters and a
        /// file named from the 4-digit vendor hex plus the label plus ".eds" exists directly under
        /// GetEdsPath(), the identity is parsed from the label. Otherwise it is copied from the
        /// packet fields, as for non-RTU entries.
        /// </summary>
        private void CeateRTUDeviceAd(ref AdaterData ad, DataExFileProcess fp, DataExFwPacket packet, string ip, ConnectionInfo connInfo)
        {
            bool bIsDatabase = true;
            ad.IpAddr = ip;
            ad.LabelName = System.Text.Encoding.Default.GetString(packet.label_name, 0, 16).Trim();
            if (ad.LabelName.Length == 16)
            {
                ushort vendor = fp.ReverseBytes(packet.vendor);
                // Vendor 0x1 becomes "0001". A ushort never needs more than four hex digits, so
                // padding is all that is needed.
                string strVendor = vendor.ToString("X").PadLeft(4, '0');//取得四位數hex字串
                string edsPath = ProjectInfo.GetEdsPath() + strVendor + ad.LabelName + ".eds";
                if (File.Exists(edsPath))
                {
                    bIsDatabase = false;
                }
                else
                {
                    bIsDatabase = true;
                }
            }
            else
            {
                bIsDatabase = true;
            }
            if (bIsDatabase)
            {
                ad.Vendor = fp.ReverseBytes(packet.vendor);
                ad.ProdType = fp.ReverseBytes(packet.devtype);
                ad.ProCode = fp.ReverseBytes(packet.code);
                ad.Major = (ushort)(0x7F & fp.ReverseBytes(packet.major));
                ad.Minor = fp.ReverseBytes(packet.minor);
            }
            else
            {
                ad.Vendor = fp.ReverseBytes(packet.vendor);
                // The label is read as four hex groups: "000C00020001000A" gives type 0x000C, code
                // 2, major 1 and minor 10. Any non-hex group makes Convert.ToUInt16 throw. Major
                // is taken as given here, without the 7-bit mask used on the packet path.
                ad.ProdType = Convert.ToUInt16( ad.LabelName.Substring(0,4) , 16);
                ad.ProCode = Convert.ToUInt16(ad.LabelName.Substring(4, 4), 16);
                ad.Major = Convert.ToUInt16(ad.LabelName.Substring(8, 4), 16);
                ad.Minor = Convert.ToUInt16(ad.LabelName.Substring(12, 4), 16);
            }
            // This uses the same five-group format as non-RTU adapters, so both kinds of entry
            // name their EDS files the same way.
            ad.EDSFileName = ad.Vendor.ToString("X4") + ad.ProdType.ToString("X4") + ad.ProCode.ToString("X4") + ad.Major.ToString("X4") + ad.Minor.ToString("X4");
        }             
    }
}
