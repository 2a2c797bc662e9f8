/*
 * Hosts a project's network view: a diagram in the top panel and, below it, a tab area that shows
 * pages for whatever the diagram selects. The ShowBottomTab methods each empty the tab area
 * through ClearTabPages and then add embedded form pages through AddNewTab. Cut, copy, paste and
 * delete arrive from the main window through the observer interface and are passed on to the
 * diagram. GenerateEni walks the project's nodes, turns each non-master node's ini file into slave
 * settings, writes a configuration XML and builds the ENI file from it. Only the constructor that
 * takes a calling form builds the diagram and selects a starting station.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;

using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;

using EIPBuilder.Utility;

using DevExpress.XtraTab;
using Infralution.Localization;
using DevExpress.XtraEditors;


using ECATBuilder;
using Delta.Communication.Protocol.EIPNET.EIP;
using Delta.Communication.Protocol;
using AHPacketFactory = Obledex.PLC.Common.Communication.AhPacketFactory;

using EIPBuilder.NetworkNode;
using EIPBuilder.EIP;

using Obledex.ESIPaser;

namespace EIPBuilder
{
    public partial class NWForm : DevExpress.XtraEditors.XtraForm, MessageWindow.ICheckingMsg_Observer, IMainForm_Observer
    {
        #region   -----     define variable     -----
        /// <summary>
        /// Set only when the calling form is the main window. It is then registered as an observer
        /// and removed again when this form closes, and ClearTabPages uses it to reset the product
        /// list.
        /// </summary>
        public MainForm mainForm;
        /// <summary>
        /// Holds the EIP parameter page built by the latest station or online view. Each view
        /// replaces it, and ClearTabPages disposes the earlier page together with its tab.
        /// </summary>
        public Parameter.EipParam EipParamForm = null;
        /// <summary>
        /// Only ShowBottomTab_StationInfo sets this field; the online view keeps its EDS page in a
        /// local variable instead.
        /// </summary>
        public Parameter.EdsParam EdsParamForm = null;
        /// <summary>
        /// Created in InitForm. The closing handler and the four edit commands all go to this
        /// diagram.
        /// </summary>
        private NetworkDiagram netForm;
        private HwConfigDiagram hwconfigForm;
        /// <summary>
        /// Taken from ProjectInfo in the constructor, before InitForm reads nodes from it.
        /// GenerateEni takes it again before walking the nodes.
        /// </summary>
        private BaseOperator Operator;
        /// <summary>
        /// When set, GenerateEni calls Save on this page and on the master page before any ini file
        /// is read. This way their latest edits are included.
        /// </summary>
        public ECATBuilder.SlaveConfigForm EcatSlaveForm = null;
        public ECATBuilder.MasterConfigForm EcatMasterForm = null;
        #endregion

        #region   -----     function      -----
        /* ＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊
         * function: 初始化
         * ＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊ */
        public NWForm()
        {
            // Creates the split container, the tab control, the culture manager and the wait-form
            // manager. The other constructor chains here, so these exist before InitForm adds
            // anything to them.
            InitializeComponent();
        }

        public NWForm(System.Windows.Forms.Form callingForm)
            : this()
        {
            // Any other calling form leaves mainForm null. Edit commands then never reach this
            // form, and clearing the tabs does not reset the product list.
            if (callingForm is MainForm)
            {
                mainForm = callingForm as MainForm;
                // 編輯指令 (剪下, 複製, 貼上, 刪除) 由主視窗通知
                mainForm.RegisterObserver(this);
            }

            // Operator must be assigned before InitForm, which asks it for the master node or for
            // the node-id list.
            Operator = ProjectInfo.GetOperator();
            InitForm();
        }
        #endregion


        #region   -----     event function     -----
        private void cultureManager1_UICultureChanged(System.Globalization.CultureInfo newCulture)
        {
            System.Globalization.CultureInfo culture = CultureManager.ApplicationUICulture;
        }

        private void HwConfigForm_Shown(object sender, EventArgs e)
        {
            // The split is vertical, so the diagram panel gets two thirds of the height and the
            // tab area the rest. Multiplication comes before division, so a height of 601 gives
            // 1202 / 3 = 400.
            splitContainerControl.SplitterPosition = (splitContainerControl.Height) * 2 / 3;          
        }

        private void HwConfigForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            netForm.Close();
            // Unregistering stops the main window from sending edit commands to this form after it
            // has closed.
            if (mainForm != null)
                mainForm.RemoveObserver(this);
        }
        #endregion

        //
        // Summary:
        //     顯示network tab的網路上資訊
        // Returns:
        //     void
        //
        public void ShowBottomTab_LineInfo(LineInfo lineInfo)
        {
            try
            {
                // The tabs are cleared before the null check. A null line therefore leaves the tab
                // area empty instead of showing the previous selection's pages.
                ClearTabPages();

                if (lineInfo == null)
                    return;
                LineInfoPage LineInfo = new LineInfoPage(lineInfo);
                AddNewTab(Resource.Resx.MultiLanguage.GetString("NwInfoPage", "INFORMATION"), LineInfo);
            }
            catch (Exception err)
            {
                // Any exception, including one thrown by a page constructor, is shown in full as a
                // warning (err.ToString includes the stack trace) rather than passed on to the
                // diagram.
                string msg = err.ToString();
                string warn = Resource.Resx.MultiLanguage.GetString("Common", "WARNING");
                DevExpress.XtraEditors.XtraMessageBox.Show(msg, warn, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        //
        // Summary:
        //     顯示station tab的站點資訊
        // Returns:
        //     void
        //
        public void ShowBottomTab_StationInfo(NodeInfo nodeInfo, ModuleInfo moduleInfo)
        {
            // The wait form opens first and is closed on every path. The null return closes it
            // itself, and a caught exception falls through to the closing call at the end.
            splashScreenManager.ShowWaitForm();
            try
            {
                ClearTabPages();

                if (nodeInfo == null)
                {
                    splashScreenManager.CloseWaitForm();
                    return;
                }

                //show information page   
                StationInfoPage StationInfo = new StationInfoPage(nodeInfo);
                // Tabs appear in the order they are added: information, EIP parameters, EDS
                // parameters, the EDS parameter backup (master CPU only), parameter backup, then
                // the optional configuration tab.
                AddNewTab(StationInfo.Text, StationInfo);

                //show EIP parameter
                EipParamForm = new Parameter.EipParam(nodeInfo, moduleInfo, null, false); //if is selected node or not
                // Here the page gets no line and false. The online view passes the line and true
                // when the node has a connection on that line.
                AddNewTab(EipParamForm.Text, EipParamForm);

                //show EDS parameter
                EdsParamForm = new Parameter.EdsParam(nodeInfo, moduleInfo);
                AddNewTab(EdsParamForm.Text, EdsParamForm);

                //show EDS parameter backup (the master CPU's backup table)
                if (nodeInfo.IsMaster)
                {
                    // Only a master node gets this page, and it is built without any node or
                    // module data.
                    Parameter.EdsBackup EdsBackup = new Parameter.EdsBackup();
                    AddNewTab(EdsBackup.Text, EdsBackup);
                }

                //show parameter backup
                ParameterBackup.ParamBackupForm ParamBackup = new ParameterBackup.ParamBackupForm(nodeInfo, moduleInfo);
                // The parameter backup page is added for every node, master or not.
                AddNewTab(ParamBackup.Text, ParamBackup);

                //show Configuration
                if (Parameter.ConfigurationEdit.IsSupported(moduleInfo))
                {
                    // This page is added only for modules that ConfigurationEdit.IsSupported
                    // accepts. A module it rejects gets no configuration tab.
                    Parameter.ConfigurationEdit Configuration = new Parameter.ConfigurationEdit(nodeInfo, moduleInfo);
                    AddNewTab(Configuration.Text, Configuration);
                }

            }
            catch (Exception err)
            {
                string msg = err.ToString();
                string warn = Resource.Resx.MultiLanguage.GetString("Common", "WARNING");
                DevExpress.XtraEditors.XtraMessageBox.Show(msg, warn, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            splashScreenManager.CloseWaitForm(); 
        }

        public void ShowBottomTab_EipOnline(NodeInfo nodeInfo, ModuleInfo moduleInfo, LineInfo lineInfo)
        {
            splashScreenManager.ShowWaitForm();
            try
            {
                ClearTabPages();

                // All three values are needed: the module's ports are matched against the line,
                // and the EIP page is built from all three.
                if (nodeInfo == null || moduleInfo == null || lineInfo == null)
                {
                    splashScreenManager.CloseWaitForm();
                    return;
                }

                //show information page   
                StationInfoPage StationInfo = new StationInfoPage(nodeInfo);
                AddNewTab(StationInfo.Text, StationInfo);

                //show EIP parameter
                bool isSelectedNode = false;
                // A node counts as selected when any port of its module has a connection whose
                // LineId equals the line's Id. Example: port P1 has no connection and P2 is
                // connected to this line, so the loop stops at P2 and the page receives the line
                // with true.
                BaseOperator nodeOperator = ProjectInfo.GetOperator();
                foreach (PortInfo port in moduleInfo.PortList)
                {
                    ConnectionInfo connection = nodeOperator.GetConnection(port);
                    if (connection != null && connection.LineId == lineInfo.Id)
                    {
                        isSelectedNode = true;
                        break;
                    }
                }
                if (!isSelectedNode)
                {
                    // Without a connection on this line, the page is built exactly as in the
                    // station view.
                    EipParamForm = new Parameter.EipParam(nodeInfo, moduleInfo, null, false); //if is selected node or not
                    AddNewTab(EipParamForm.Text, EipParamForm);
                }
                else
                {
                    EipParamForm = new Parameter.EipParam(nodeInfo, moduleInfo, lineInfo, true); //if is selected node or not
                    AddNewTab(EipParamForm.Text, EipParamForm);
                }


                //show EDS parameter
                Parameter.EdsParam EdsParam = new Parameter.EdsParam(nodeInfo, moduleInfo);
                // This EDS page goes only into a local, so EdsParamForm keeps whatever the last
                // station view stored.
                AddNewTab(EdsParam.Text, EdsParam);

                //show Configuration
                if(Parameter.ConfigurationEdit.IsSupported(moduleInfo))
                {
                    Parameter.ConfigurationEdit Configuration = new Parameter.ConfigurationEdit(nodeInfo, moduleInfo);
                    AddNewTab(Configuration.Text, Configuration);
                }
            }
            catch (Exception err)
            {
                string msg = err.ToString();
                string warn = Resource.Resx.MultiLanguage.GetString("Common", "WARNING");
                DevExpress.XtraEditors.XtraMessageBox.Show(msg, warn, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            splashScreenManager.CloseWaitForm();
        }

        //顯示硬體設定
        public void ShowBottomTab_HwConfig(string DdfFileName,EIPBuilder.NetworkNode.NodeInfo nodeInfo)
        {
            try
            {
                // The tab titles in this view are fixed English text, not language resources.
                ClearTabPages();

                //add page 2
                HwConfiguration COnfgTable = new HwConfiguration();
                AddNewTab("Configuration Table", COnfgTable);
                
                string descFilePath = ProjectInfo.GetDdfPath();
                // The DDF operator is built from the project's DDF folder and the given file name,
                // and the parameter page is built from that operator. If either step throws, the
                // configuration table tab added above stays and the warning box is shown.
                HardwareConfig.DdfOperator ddfOpertor = new HardwareConfig.DdfOperator(descFilePath, DdfFileName);
                Parameter.HwParam HwParam = new Parameter.HwParam(ddfOpertor);
                AddNewTab("Parameter", HwParam);
            }
            catch (Exception err)
            {
                string msg = err.ToString();
                string warn = Resource.Resx.MultiLanguage.GetString("Common", "WARNING");
                DevExpress.XtraEditors.XtraMessageBox.Show(msg, warn, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        //
        // Summary:
        //     將tab page全部清空
        // Returns:
        //     void
        //
        public void ClearTabPages()
        {
            // The pages' forms are disposed with them, so that a page no longer shown does not
            // follow later language changes.
            foreach (XtraTabPage page in NWtabCtrl.TabPages)
            {
                // ToArray takes a snapshot first. Disposing a WinForms control removes it from its
                // parent's Controls collection, which would otherwise change the collection while
                // the loop runs.
                foreach (Control control in page.Controls.Cast<Control>().ToArray())
                    control.Dispose();
            }
            // No page stays selected (under Mono the index would outlive the pages).
            if (NWtabCtrl.TabPages.Count > 0)
                NWtabCtrl.SelectedIndex = -1;
            // Removing all pages leaves the tab control empty until the next AddNewTab call.
            NWtabCtrl.TabPages.Clear();
            // The selection has left the module: the product list is the EDS one again.
            if (mainForm != null)
                mainForm.SetProdListForm();
        }

        #region   -----     private function      -----

        /* ＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊
        * function: 初始化表單
        * ＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊ */
        private void InitForm()
        {
            // Turning off the control box removes the title-bar buttons from this form.
            this.ControlBox = false;
            
            //加入NetworkDiagram表單
            NetworkDiagram f = new NetworkDiagram(this);
            // WinForms refuses to add a Form to another control's Controls while its TopLevel is
            // true, so this has to come before the Add call.
            f.TopLevel = false;
            this.splitContainerControl.Panel1.Controls.Add(f);
            f.Dock = DockStyle.Fill;
            // 模組的硬體設定 (DDF 產品清單與參數) 屬於由硬體設定開啟的專案
            f.HWCONFIG_Enable = ProjectInfo.IsOpenFromHw;
            // The diagram is shown before any station is selected, because the selection code
            // below calls into it.
            f.Show();
            this.netForm = f;

            // Only EIP projects get a station selected at startup. Other builder codes leave the
            // tab area empty.
            if (ProjectInfo.BuilderCode == NodeProtocol.EIP)
            {
                //get master node or node 0
                NodeInfo nodeInfo = null;
                // A project opened from hardware configuration starts on the operator's master
                // node.
                if (ProjectInfo.IsOpenFromHw)
                {
                    nodeInfo = this.Operator.GetMasterNode();
                }
                else
                {
                    // IndexOf gives the position of id 0 in the id list, or -1 when no node has id
                    // 0. That position is what GetNode receives.
                    int firstNodeID = this.Operator.GetAllNodeId().IndexOf(0);
                    nodeInfo = this.Operator.GetNode(firstNodeID);
                }

                // A null node leaves the diagram unselected and the tabs empty. Otherwise the node
                // is selected in the diagram and its CPU module's pages are shown.
                if (nodeInfo != null)
                {
                    netForm.SelectStation(nodeInfo.Id);
                    ShowBottomTab_StationInfo(nodeInfo, nodeInfo.CpuModule);
                }
            }
        }

        private void AddNewTab(string name, System.Windows.Forms.Form form)
        {
            // BeginUpdate and EndUpdate batch the tab control's redraw while the page is added.
            NWtabCtrl.BeginUpdate();
            XtraTabPage newPage1 = new XtraTabPage();
            // A Form hosted inside a page needs TopLevel false. It also needs Visible set
            // explicitly, because a form added to a control stays hidden until shown.
            form.Dock = DockStyle.Fill;
            form.TopLevel = false;
            form.Visible = true;
            newPage1.Controls.Add(form);
            newPage1.Text = name;
            // Pages are appended, so the tabs appear in the order AddNewTab is called.
            NWtabCtrl.TabPages.Add(newPage1);
            NWtabCtrl.EndUpdate();
        }

        public HwConfigDiagram GetHwConfigDiagram()
        {
            return hwconfigForm;
        }
        public bool GenerateEni(string eniFilePath)
        {
            // Both ECAT pages are saved before the ini files are read, so the generated
            // configuration includes their current edits.
            if (EcatMasterForm != null)
            {
                EcatMasterForm.Save();
            }
            if (EcatSlaveForm != null)
            {
                EcatSlaveForm.Save();
            }

            // The defaults are the "EtherCAT" ESI path, the given ENI file name, a 2000 µs cycle
            // and BusShift DC mode. A master node's own cycle time replaces the 2000 µs; if
            // several nodes are master, the last in the list wins.
            ECATBuilder.ConfigGenerator.Configuration config = new ECATBuilder.ConfigGenerator.Configuration();
            config.Info.EsiPath = "EtherCAT";
            config.Info.EniFileName = eniFilePath;
            config.Master.CycleTimeUs = 2000;
            config.Master.Dc = new ECATBuilder.ConfigGenerator.Master.MasterDc();
            config.Master.Dc.DcMode = "BusShift";

            Operator = ProjectInfo.GetOperator();
            List<int> lstNodes = Operator.GetAllNodeId();
            // The index counts slaves only, so slaves get contiguous positions from 0 wherever the
            // master sits. For nodes [slave A, master, slave B], A gets 0 and B gets 1.
            int index = 0;
            foreach (int nodeId in lstNodes)
            {
                NodeInfo nodeInfo = Operator.GetNode(nodeId);
                if (nodeInfo.IsMaster == true)
                {
                    // The master's NodeBase is cast to NodeECAT. Any other type throws
                    // InvalidCastException, which nothing in this method catches.
                    config.Master.CycleTimeUs = ((ECATBuilder.NodeECAT)nodeInfo.NodeBase).CycleTimeUs;
                }
                else
                {
                    // The ini name comes from the CPU module's CreateTime, and the "~"-prefixed
                    // file is the one read. For CreateTime X, "~X.ini" is used; if it is missing,
                    // "X.ini" is copied to that name; if neither exists, an error box is shown and
                    // false is returned before any XML is written.
                    string cCreateTime = Operator.GetCpuModule(nodeId).CreateTime;
                    string pathEsiIni = ProjectInfo.ProjectPath + "\\~" + cCreateTime + ".ini";
                    string pathEsiIni2 = ProjectInfo.ProjectPath + "\\" + cCreateTime + ".ini";
                    if (!System.IO.File.Exists(pathEsiIni))
                    {
                        if (!System.IO.File.Exists(pathEsiIni2))
                        {
                            DevExpress.XtraEditors.XtraMessageBox.Show("Can't found ini file!!", "ECAT Builder", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                            return false;
                        }
                        // File.Copy is called without overwrite. It runs only after the check
                        // above found that the target does not exist.
                        System.IO.File.Copy(pathEsiIni2, pathEsiIni);
                    }
                    // The node's NodeId value, cast to ushort, becomes the slave's address in the
                    // configuration.
                    ushort nSlaveAddress = (ushort)((ECATBuilder.NodeECAT)nodeInfo.NodeBase).NodeId.Value;

                    Delta.IO.Ini EsiIni = new Delta.IO.Ini(pathEsiIni);
                    ECATBuilder.ConfigGenerator.Slave configSlave = new ECATBuilder.ConfigGenerator.Slave(nSlaveAddress);
                    // Missing keys read as 0 and are then cast to uint. A slave with no Vendor
                    // section therefore gets vendor id 0.
                    configSlave.Description.VendorId = (uint)EsiIni.ReadInteger("Vendor", "Id", 0);
                    configSlave.Description.ProductCode = (uint)EsiIni.ReadInteger("Device", "ProductCode", 0);
                    configSlave.Description.RevisionNo = (uint)EsiIni.ReadInteger("Device", "RevisionNo", 0);

                    // Tx PDOs are handled before Rx PDOs, and init commands come last. Each step
                    // reads its section names from the ini's Device section.
                    SetPdoConfig(EsiIni, configSlave, PdoType.Tx);
                    SetPdoConfig(EsiIni, configSlave, PdoType.Rx);
                    SetInitCmdsConfig(EsiIni, configSlave);

                    config.AddSlave(index, configSlave, false);
                    index++;
                }
            }

            // The XML goes to the executable's ECATTEMP folder. Each failure shows an error box
            // and returns false at once, so CreateEni is never attempted after a failed XML write.
            string pathConfigXml = ProjectInfo.GetEipExePath() + @"\ECATTEMP\config.xml";
            bool bSuccess = config.CreateXml(pathConfigXml);
            if (!bSuccess)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("Create config file failure", "ECAT Builder", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                return false;
            }
            // The ESI cache is refreshed right before the ENI is built from the XML just written.
            ECATBuilder.ENI.UpdateESICache();
            bSuccess = ECATBuilder.ENI.CreateEni(pathConfigXml);
            if (!bSuccess)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("Create ENI file failure", "ECAT Builder", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                return false;
            }
            return true;
        }
        private void SetPdoConfig(Delta.IO.Ini esiIni, ECATBuilder.ConfigGenerator.Slave configSlave, PdoType pdoType)
        {
            // The Device key holds a comma-separated list of section names, each read as one PDO;
            // "PdoA,PdoB" gives two passes of the loop. An empty or missing list leaves the
            // slave's PDOs as they are.
            string pdoTag = (pdoType == PdoType.Tx) ? "TxPdoSections" : "RxPdoSections";
            string Sections = esiIni.ReadString("Device", pdoTag, "", 1024);
            if (string.IsNullOrWhiteSpace(Sections))
            {
                return;
            }
            string[] lstSections = Sections.Split(',');
            foreach (string strPdoSection in lstSections)
            {
                ushort pdoIndex;
                string symbol, pdoName;

                pdoIndex = (ushort)esiIni.ReadInteger(strPdoSection, "Index", 0);
                symbol = esiIni.ReadString(strPdoSection, "Symbol", "", 500);
                // "Remove" is tested before "Edit", so a symbol containing both words removes the
                // PDO. The continue then skips its Sm and entry handling.
                if (symbol.Contains("Remove"))
                {
                    configSlave.RemovePdo(pdoIndex);
                    continue;
                }
                else if (symbol.Contains("Edit"))
                {
                    // An edited PDO is renamed with "Tx" or "Rx" and the Name stored in its
                    // section.
                    pdoName = (pdoType == PdoType.Tx) ? "Tx" : "Rx";
                    string name = esiIni.ReadString(strPdoSection, "Name", "", 500);
                    configSlave.EditPdo(pdoIndex, pdoName, name);
                }

                // Only a PDO with Sm 2 or 3 is taken off the exclude list. A missing key (default
                // -1) or any other value excludes the PDO.
                int sm = esiIni.ReadInteger(strPdoSection, "Sm", -1);
                if (sm == 2 || sm == 3)
                {
                    configSlave.RemoveExcludePdo(pdoIndex);
                }
                else
                {
                    configSlave.AddExcludePdo(pdoIndex);
                }
                // Entries are handled for every PDO that was not removed, whether or not it was
                // edited.
                SetEntryConfig(esiIni, configSlave, pdoIndex, strPdoSection);
            }
        }
        private void SetEntryConfig(Delta.IO.Ini esiIni, ECATBuilder.ConfigGenerator.Slave configSlave, ushort pdoIndex, string pdoSection)
        {
            // Each PDO section lists its own entry sections in the same comma-separated form. An
            // empty list means no entry changes.
            string entrySections = esiIni.ReadString(pdoSection, "EntrySections", "", 1024);
            if (string.IsNullOrWhiteSpace(entrySections))
            {
                return;
            }
            string[] lstEntrySections = entrySections.Split(',');
            foreach (string strEntrySection in lstEntrySections)
            {
                ushort entryIndex, subIndex;
                string symbol, name;

                entryIndex = (ushort)esiIni.ReadInteger(strEntrySection, "Index", 0);
                subIndex = (ushort)esiIni.ReadInteger(strEntrySection, "SubIndex", 0);
                // Index and SubIndex default to 0 when missing. A symbol without "Remove", "Edit"
                // or "Add" leaves the entry unchanged.
                symbol = esiIni.ReadString(strEntrySection, "Symbol", "", 500);
                // An entry added from the dictionary (MyNativePdo=F) and removed again is not in the
                // ESI: it is left out.
                if (symbol.Contains("Remove"))
                {
                    if (esiIni.ReadString(strEntrySection, "MyNativePdo", "", 500) != "F")
                        configSlave.RemovePdoEntry(pdoIndex, entryIndex, subIndex);
                }
                else if (symbol.Contains("Edit"))
                {
                    name = esiIni.ReadString(strEntrySection, "Name", "", 500);
                    // An edited entry is found by PDO index, entry index and subindex, and only
                    // its name is changed.
                    configSlave.EditPdoEntry(pdoIndex, entryIndex, subIndex, name);
                }
                else if (symbol.Contains("Add"))
                {
                    // An added entry takes its data type, bit length and name from the ini.
                    // Missing keys give empty text and a bit length of 0.
                    string curType = esiIni.ReadString(strEntrySection, "DataType", "", 500);
                    ushort bitLen = (ushort)esiIni.ReadInteger(strEntrySection, "BitLen", 0);
                    string entryName = esiIni.ReadString(strEntrySection, "Name", "", 500);
                    configSlave.AddPdoEntry(pdoIndex, entryIndex, subIndex, curType, bitLen, entryName);
                }
                
            }
        }
        private void SetInitCmdsConfig(Delta.IO.Ini esiIni, ECATBuilder.ConfigGenerator.Slave configSlave)
        {
            // Init commands are listed in the Device section the same way. An empty list leaves
            // the slave's init commands as they are.
            string initCmdSections = esiIni.ReadString("Device", "InitCmdSections", "", 1024);
            if (string.IsNullOrWhiteSpace(initCmdSections))
            {
                return;
            }
            string[] lstInitCmdSections = initCmdSections.Split(',');
            foreach (string strInitCmdSection in lstInitCmdSections)
            {
                ushort index, subIndex, ccs;
                string symbol;

                index = (ushort)esiIni.ReadInteger(strInitCmdSection, "Index", 0);
                subIndex = (ushort)esiIni.ReadInteger(strInitCmdSection, "SubIndex", 0);
                ccs = (ushort)esiIni.ReadInteger(strInitCmdSection, "Ccs", 1);//Read------Specify(2)
                symbol = esiIni.ReadString(strInitCmdSection, "Symbol", "", 500);
                // A removed command is matched on index, subindex and ccs together.
                if (symbol.Contains("Remove"))
                {
                    configSlave.RemoveInitCmd(index, subIndex, ccs);
                }
                else if (symbol.Contains("Edit"))
                {
                    string value = esiIni.ReadString(strInitCmdSection, "Data", "", 500);
                    if (ccs == 2)
                    {
                        //读init命令需将value设为null，因为可能时Edit的Data
                        //中包含value但是读init命令没有value
                        value = null;
                    }
                    configSlave.EditInitCmd(index, subIndex, ccs, value);
                }
                else if (symbol.Contains("Add"))
                {
                    string strState = esiIni.ReadString(strInitCmdSection, "Transition", "", 1024);
                    // Commas in the stored transition list become semicolons; for example, "A,B"
                    // is passed on as "A;B".
                    strState = strState.Replace(',', ';');
                    string value = esiIni.ReadString(strInitCmdSection, "Data", "", 500);
                    string comment = esiIni.ReadString(strInitCmdSection, "Comment", "", 500);
                    // CompleteAccess is passed on as the raw text read from the ini.
                    string completeAccess = esiIni.ReadString(strInitCmdSection, "CompleteAccess", "", 500);
                    if (ccs == 2)
                    {
                        //读init命令需将value设为null，因为可能时Edit的Data
                        //中包含value但是读init命令没有value
                        value = null;
                    }
                    configSlave.AddInitCmd(index, subIndex, ccs, strState, value, comment, completeAccess);
                }
            }
        }
        private void Example_GetIPMode()
        {
            // The steps go in nested order: register the session, open the connection, query, then
            // ForwardClose before UnregisterSession, because the connection runs inside the
            // session. SessionInfo is passed by ref, so each call updates it.
            EncapsReply encapsReply = new EncapsReply();
            SessionInfo sessionInfo = new SessionInfo();
            EIPCommLib EIPNET = new EIPCommLib();
            EIPNET.RegisterSession(ref sessionInfo, "172.16.155.220");
            EIPNET.ForwardOpen(ref sessionInfo, 0);

            EIPNET.GetIPMode(sessionInfo, 1, 1);
            
            EIPNET.ForwardClose(ref sessionInfo);
            EIPNET.UnregisterSession(ref sessionInfo);

        }
        private void ReadEDSParam()
        {
            EncapsReply encapsReply = new EncapsReply();
            SessionInfo sessionInfo = new SessionInfo();
            EIPCommLib EIPNET = new EIPCommLib();
            EIPNET.RegisterSession(ref sessionInfo, "172.16.155.220");
            EIPNET.ForwardOpen(ref sessionInfo, 0);

            EIPNET.ForwardClose(ref sessionInfo);
            EIPNET.UnregisterSession(ref sessionInfo);

        }
        private void WriteEDSParam()
        {
            EncapsReply encapsReply = new EncapsReply();
            SessionInfo sessionInfo = new SessionInfo();
            EIPCommLib EIPNET = new EIPCommLib();
            EIPNET.RegisterSession(ref sessionInfo, "172.16.155.220");
            EIPNET.ForwardOpen(ref sessionInfo, 0);

            EIPNET.ForwardClose(ref sessionInfo);
            EIPNET.UnregisterSession(ref sessionInfo);

        }
        public void EIPMonitor()
        {
            byte[] remainedData;
            byte[] reqPacketBytes;
            byte[] response;
            string txtIp = "172.16.155.220";
            UInt32 hostId = 0;


            // The QIP request is built first and then wrapped in a COMMGR envelope addressed to
            // the target host. The reply is unwrapped in reverse order: COMMGR first, then QIP.
            QIPPacketFactory qipPktFac = new QIPPacketFactory();
            qipPktFac.Set470114FuncParams(0, 10);
            reqPacketBytes  = qipPktFac.Pack(null, 0, true);

            System.Net.IPAddress remoteAddress = System.Net.IPAddress.Parse(txtIp);
            byte[] addrByteArray = remoteAddress.GetAddressBytes();
            // GetAddressBytes returns the octets in network order. After reversing them,
            // BitConverter reads them on a little-endian machine with the first octet in the high
            // byte, so a.b.c.d becomes 0xaabbccdd.
            Array.Reverse(addrByteArray);
            hostId = BitConverter.ToUInt32(addrByteArray, 0);

            COMMGRLib commgr = new COMMGRLib();
            commgr.SetCOMMGRParams(50686, hostId, 502);
            remainedData = commgr.Pack(reqPacketBytes, reqPacketBytes.Length);

            TcpClientConnctor connector = new TcpClientConnctor();
            // The envelope goes to a local TCP listener at the port CommSetInfo reports, not
            // straight to the device.
            connector.Open("127.0.0.1", CommSetInfo.GetCommgrPort());
            connector.Send(remainedData, remainedData.Length);

            response = connector.Recv();
            commgr.Unpack(response);
            remainedData = commgr.Data;

            qipPktFac.Unpack(remainedData, true);
            // The response block's FuncCode is read into a local only after both layers have been
            // unpacked.
            var lostPacketCount = qipPktFac.ResponseBlock.FuncCode;
            connector.Close();

        }
        private void Example2()
        {
            
        }
        private void Example_Read4221()
        {
            // Follows the same flow as EIPMonitor, but with an AH request and a fixed local port.
            // Only the COMMGR layer of the reply is unpacked.
            byte[] remainedData;
            byte[] reqPacketBytes;
            byte[] response;
            string txtIp = "172.16.155.220";
            UInt32 hostId = 0;

            AHPacketFactory ahPktFac = new AHPacketFactory();
            ahPktFac.Set4221FuncParams(0, 256, 0, 32);
            reqPacketBytes = ahPktFac.Pack(null, 0);

            System.Net.IPAddress remoteAddress = System.Net.IPAddress.Parse(txtIp);
            byte[] addrByteArray = remoteAddress.GetAddressBytes();
            Array.Reverse(addrByteArray);
            hostId = BitConverter.ToUInt32(addrByteArray, 0);

            COMMGRLib commgr = new COMMGRLib();
            commgr.SetCOMMGRParams(52683, hostId, 502);
            remainedData = commgr.Pack(reqPacketBytes, reqPacketBytes.Length);

            TcpClientConnctor connector = new TcpClientConnctor();
            connector.Open("127.0.0.1", 8895);
            connector.Send(remainedData, remainedData.Length);

            response = connector.Recv();
            commgr.Unpack(response);
            connector.Close();

        }
        private void Example_UnpackAhResponse()
        {
            byte[] reqBytes = { 0x01 };
            string ahadasResp = "004252008200010001000100000001010160821020000000000102000000000000000001030000000000000000010400000000000000000105000000000000000001060000000000000000010700000000000000000108000000000000000001090000000000000000010A0000000000000000010B0000000000000000010C0000000000000000";

            // StringToByteArray turns each hex text into bytes for feeding to the factory.
            byte[] respBytes = DataHandling.StringToByteArray(ahadasResp);

            string respPort = "0042210044010000204000556E7469746C6564300000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000";
            byte[] respPortBytes = DataHandling.StringToByteArray(respPort);

            string respPortConfig = "004229008EE001100300000004000002BC0006000000000064FF5600000000000000000000000000000000000000000000000000000000000000010000000300000014000000000014001420008000000101000800000000040000035740000040100008000800004008000000000000000000000000000000000000000000000000000000000000000000000000000000000062";
            byte[] respPortConfigBytes = DataHandling.StringToByteArray(respPortConfig);

            string respPortConfig2 = "004229008EE001100300000004000002BC0006000000000064FF5600000000000000000000000000000000000000000000000000000000000000010000000300000014000000000014001420008000000101000800000000040000035740000040100008000800004008000000000000000000000000000000000000000000000000000000000000000000000000000000000062";
            byte[] respPortConfigBytes2 = DataHandling.StringToByteArray(respPortConfig2);

            // A one-byte request is packed, the factory's last error is read, and then the first
            // response bytes are unpacked.
            AHPacketFactory ahPktFac = new AHPacketFactory();
            ahPktFac.Pack(reqBytes, 0);
            var lastError = ahPktFac.GetLastError();
            ahPktFac.Unpack(respBytes);
            

        }
        private void Example_ReadMultiKey()
        {
            // ReadMultiKey fills the 4096-byte buffer, which is passed by ref.
            Delta.IO.IniHelper iniHlp = new Delta.IO.IniHelper(@"c:\SCMProj.ini");
            Byte[] buf = new Byte[4096];
            iniHlp.ReadMultiKey("SLOT10", "GrpList", ref buf);
        }
        private void Example_ResourceText()
        {
            // Looks up the resource key "button1.Text" under the base name
            // "EIPBuilder.HwConfigForm" in this form's assembly, then shows the text.
            ResourceHelper resourceHelper = new ResourceHelper(@"EIPBuilder.HwConfigForm", this.GetType().Assembly);
            string text = resourceHelper.GetResourceValue("button1.Text");
            DevExpress.XtraEditors.XtraMessageBox.Show(text);
        }
        private void Example_ParseDDF()
        {
            // The parser is a single shared instance. Each query is a "->"-separated element path
            // plus version and language text, and the ref argument's type selects whether a string
            // or a DDF_Elements result comes back.
            Delta.IO.DDFParser ddfParser = Delta.IO.DDFParser.Instance;
            string DDF_ProdFuncName = "";
            ddfParser.ApiForAll(0xE00D, "Product->Version->ProdDescr->ProdFuncName", "01.00.00", "ENG", ref DDF_ProdFuncName);
            Delta.IO.DDF_Elements DDF_Para = new Delta.IO.DDF_Elements();
            ddfParser.ApiForAll(0xE00D, "Parameter->Version", "01.00.00", "ENG", ref DDF_Para);

        }
        public void Example_ParseEDS()
        {
            // The parser is a single shared instance. ReadAllKeys and ReadStringList fill lists
            // passed by ref, while ReadString returns its value through out, falling back to the
            // given default.
            Obledex.PLC.DescriptionFile.Parser.EdsParser edsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();
            List<string> allKeys = new List<string>();
            edsParser.ReadAllKeys("completely EDS Path", "The name of the section", ref allKeys);

            string stringValue;
            edsParser.ReadString("completely EDS Path", "The name of the section", "the name of the key", "default", out stringValue);

            List<string> liststringValue = new List<string>();
            edsParser.ReadStringList("completely EDS Path", "The name of the section", "the name of the key", ref liststringValue);
        }
        public void Example_CheckingMessage()
        {
            // Checking messages carry this form as Owner, along with category, location, type,
            // hint and tag. They are added to the checking window before it is shown.
            List<MessageWindow.CheckingMessage> messages = new List<MessageWindow.CheckingMessage>();

            var message1 = new MessageWindow.CheckingMessage();
            message1.Owner = this;
            message1.Description = "IP Error ... ";
            message1.Category = "Network Topology";
            message1.Location = "Dev1_0 ...";
            message1.MsgType = MessageWindow.CheckingMessage.MessageType.Error;
            message1.Hint = " ... ";
            message1.Tag = " ... ";

            messages.Add(message1);

            var message2 = new MessageWindow.CheckingMessage();
            message2.Owner = this;
            message2.Description = "value is out of range";
            message2.Category = "EIP Parameter";
            message2.Location = "PLC_0";
            message2.MsgType = MessageWindow.CheckingMessage.MessageType.Warning;
            message2.Hint = " ... ";
            message2.Tag = " ... ";
            messages.Add(message2);


            if (messages.Count > 0)
            {
                Callback.CheckingMsgWindow.AddMessages(messages);
                Callback.CheckingMsgWindow.Show();
            }
        }
        public void Example_ConnectionMessage()
        {
            // Connection messages follow the same pattern but go to the connection window.
            List<MessageWindow.ConnectionMessage> messages = new List<MessageWindow.ConnectionMessage>();

            var message1 = new MessageWindow.ConnectionMessage();
            // Owner is no need.
            message1.Description = " Online Failed..... ";
            message1.Category = "Network Topology";
            message1.Location = " - ";
            message1.MsgType = MessageWindow.ConnectionMessage.MessageType.Error;
            message1.Hint = "Please check the connection of the device.";
            message1.Tag = " ... ";

            messages.Add(message1);

            var message2 = new MessageWindow.ConnectionMessage();
            // Owner is no need.
            message2.Description = "Counication Error, Error code: ....";
            message2.Category = "EIP Parameter";
            message2.Location = "PLC_0 | Parameter 50";
            message2.MsgType = MessageWindow.ConnectionMessage.MessageType.Warning;
            message2.Hint = " ... ";
            message2.Tag = " ... ";
            messages.Add(message2);


            if (messages.Count > 0)
            {
                Callback.ConnectionMsgWindow.AddMessages(messages);
                Callback.ConnectionMsgWindow.Show();
            }
        }
        public void Example_OutputMessage()
        {
            // Output messages take a text label as Owner and have no message type.
            List<MessageWindow.OutputMessage> messages = new List<MessageWindow.OutputMessage>();

            var message1 = new MessageWindow.OutputMessage();
            message1.Owner = "NWTopology";
            message1.Description = "IP Error ... ";
            message1.Category = "Network Topology";
            message1.Location = "Dev1_0 ...";
            message1.Hint = " ... ";
            message1.Tag = " ... ";

            messages.Add(message1);

            var message2 = new MessageWindow.OutputMessage();
            message2.Owner = "EIP_Para";
            message2.Description = "value is out of range";
            message2.Category = "EIP Parameter";
            message2.Location = "PLC_0";
            message2.Hint = " ... ";
            message2.Tag = " ... ";
            messages.Add(message2);


            if (messages.Count > 0)
            {
                Callback.OutputMsgWindow.AddMessages(messages);
                Callback.OutputMsgWindow.Show();
            }
        }

        #endregion


        #region   -----     Interface -----

        #region   -----     MessageWindow.ICheckingMsg_Observer implementation      -----

        /// <summary>
        /// Called through the checking-message observer interface; this form does nothing in
        /// response.
        /// </summary>
        public void CheckingMessageDoubleClick(MessageWindow.CheckingMessage message)
        {

        }
        #endregion


        #region   -----     EIP.IMainForm_Observer implementation      -----

        public void BeforeLaunchUpDownForm(bool isupload)
        {
        }

        public void BeforeMonitor(out bool cancel)
        {
            // Always false, so this form never blocks monitoring.
            cancel = false;
        }

        public void MainFormClosing(out bool cancel)
        {
            // Always false, so this form never blocks the main window from closing.
            cancel = false;
        }

        public void MainFormClosed()
        {
        }

        public void Monitor()
        {
        }

        public void UnMonitor()
        {
        }

        public void SaveToFile()
        {
        }

        public void MainFormClosing()
        {
        }

        public bool Check()
        {
            // Always true, so this form never fails the main window's check.
            return true;
        }

        public void Delete()
        {
            // Edit commands from the main window act on the station selected in the diagram.
            netForm.DeleteStation();
        }

        public void Copy()
        {
            netForm.CopyStation();
        }

        public void Paste()
        {
            netForm.PasteStation();
        }

        public void Cut()
        {
            netForm.CutStation();
        }
        #endregion

        #endregion
    }
}
