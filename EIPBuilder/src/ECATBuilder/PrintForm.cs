/*
 * Turns the ticked boxes of this dialog into one merged PDF report of the project's network and
 * then shows a preview. The Print handler builds a master page from one template and one page for
 * each non-master node from another. For each page it copies the template, loads the copy into
 * DocumentHelper, deletes the rows of unticked sections and replaces the "{@...}" placeholders. It
 * then saves the page as a "~" PDF, and all of those PDFs are merged into Report.pdf.
 * DocumentHelper keeps the loaded document between calls, so one page must be loaded, edited and
 * saved before the next is loaded. The CheckedChanged handlers keep the group boxes and their
 * items in step and enable Print.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using Obledex.ESIPaser;
using Obledex.ESIPaser.EntityController;
using Delta.IO;
using EIPBuilder;
using EIPBuilder.NetworkNode;
using System.Windows.Forms;
using EIPBuilder.Utility;
using DevExpress.XtraEditors;

namespace ECATBuilder
{
    /// <summary>
    /// A DevExpress dialog with nine CheckEdit boxes: Topology, a master group with two items and a
    /// device group with four items. The report sections that get built depend only on the Checked
    /// state of these boxes at the moment Print is clicked.
    /// </summary>
    public class PrintForm : XtraForm
    {
        /// <summary>
        /// Kept only so the print handler can capture the network diagram for the topology picture.
        /// </summary>
        NWForm m_nwForm;

        /// <summary>
        /// Disposed in Dispose. InitializeComponent never assigns it, so it stays null and the
        /// guard there skips it.
        /// </summary>
        private IContainer components = null;
        private TableLayoutPanel tableLayoutPanel1;
        private Panel panel2;
        private GroupBox groupBox1;
        private CheckEdit checkEdit_InitCommands;
        private CheckEdit checkEdit_DistributedClock;
        private CheckEdit checkEdit_Slave_IOMapping;
        private CheckEdit checkEdit_Slave_General;
        private CheckEdit checkEdit_SlaveConfiguration;
        private CheckEdit checkEdit_IOMapping;
        private CheckEdit checkEdit_Master_General;
        private CheckEdit checkEdit_MasterConfiguration;
        private CheckEdit checkEdit_Topology;
        private SimpleButton btnPrint;
        private SimpleButton btnCancel;
        private TableLayoutPanel tableLayoutPanel2;

        /// <summary>
        /// Takes the form whose network diagram is captured at print time. The field is stored
        /// before InitializeComponent runs, and no handler reads it until Print is clicked.
        /// </summary>
        public PrintForm(NWForm m_nwform)
        {
            // The resource name must match the embedded icon exactly. GetManifestResourceStream
            // returns null for an unknown name, and the Icon constructor then throws.
            this.Icon = new Icon(Assembly.GetExecutingAssembly().GetManifestResourceStream("EIPBuilder.Resources.ECAT Builder.ico"));

            m_nwForm = m_nwform;
            // Wires every CheckedChanged handler, the Print and Cancel clicks and the KeyDown
            // handler, so none of them runs before this call.
            this.InitializeComponent();
        }

        /// <summary>
        /// Runs the whole report build in a fixed order. Old PDFs are removed, the master page and
        /// the device pages are built, the "~" PDFs are merged into Report.pdf, the temporary files
        /// are removed and the preview opens.
        /// </summary>
        private void simpleButton_Print_Click(object sender, EventArgs e)
        {
            // The temporary copies, the PDFs and Report.pdf are all written in the project folder,
            // so it must exist before any copy or save.
            if (!Directory.Exists(ProjectInfo.ProjectPath))
            {
                Directory.CreateDirectory(ProjectInfo.ProjectPath);
            }

            if (!Directory.Exists(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));
            }

            // The templates are looked up in the ReportTemplet folder next to the running
            // executable.
            string TempletMaster = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\ReportTemplet\\Master.templet";
            // Both templates come from the same ReportTemplet folder. If a template file is
            // missing, the copy at the start of MakeDocMaster or MakeDocSlave is the first step to
            // fail.
            string TempletSlave = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\ReportTemplet\\Slave.templet";

            // The filled copies are written in the project folder with a "~" prefix, so the
            // cleanup patterns below match them.
            string TargetMaster = ProjectInfo.ProjectPath + "\\~Master.tmp";
            // One shared temporary file serves every device, so device pages must be built one
            // after another and never interleaved.
            string TargetSlave = ProjectInfo.ProjectPath + "\\~Slave.tmp";

            // Deletes every PDF in the project folder, including an earlier Report.pdf, so only
            // files from this run reach the merge step below.
            DocumentHelper.DeleteDocument(ProjectInfo.ProjectPath + "\\", "*.pdf");   // Clean Old Report

            // The master page is built when Topology or any master box is ticked. With Topology
            // alone, MakeDocMaster inserts the picture, blanks the title and deletes every table
            // row.
            if (checkEdit_Topology.Checked || checkEdit_MasterConfiguration.Checked || checkEdit_Master_General.Checked || checkEdit_IOMapping.Checked)
            {
                MakeDocMaster(TempletMaster, TargetMaster, PrintScreenHelper.CaptureDiagram(m_nwForm.GetNetworkDiagram()));
                // SaveAsPdf receives only the output path, so it saves the document loaded last,
                // here the filled master copy. It must run before MakeDocSlave loads the next
                // template.
                DocumentHelper.SaveAsPdf(ProjectInfo.ProjectPath + "\\~Master.pdf");
            }

            // The device group box itself is not in this test, but its handler ticks or clears the
            // four items, so the items alone decide this.
            if (checkEdit_Slave_General.Checked || checkEdit_Slave_IOMapping.Checked || checkEdit_DistributedClock.Checked || checkEdit_InitCommands.Checked)
            {
                // Only non-master nodes get a page. The NodeId text is used both to choose the
                // data inside MakeDocSlave and to name the PDF.
                BaseOperator BaseOperator = ProjectInfo.GetOperator();
                // Each node id is visited once. When there are no non-master nodes, no device PDF
                // is written and only "~Master.pdf", if built, is merged.
                foreach (int nodeId in BaseOperator.GetAllNodeId())
                {
                    NodeInfo nodeInfo = BaseOperator.GetNode(nodeId);
                    // Master nodes are skipped here because MakeDocMaster covers them.
                    if (nodeInfo.IsMaster == false)
                    {
                        // The cast to NodeECAT throws InvalidCastException if a node carries any
                        // other NodeBase type.
                        string NodeId = ((NodeECAT)(nodeInfo.NodeBase)).NodeId.ToString();
                        // Every device reuses the same "~Slave.tmp". MakeDocSlave copies the
                        // template over it first, so each device starts from a clean template with
                        // its placeholders intact.
                        MakeDocSlave(NodeId, TempletSlave, TargetSlave);
                        // The PDF name comes from the NodeId text, so two devices with the same
                        // NodeId produce the same file name. MakeDocSlave also uses only the first
                        // node with that id.
                        DocumentHelper.SaveAsPdf(ProjectInfo.ProjectPath + "\\~Slave_" + NodeId + ".pdf");
                    }
                }
            }

            // The name has no "~" prefix, so the merge search below never picks up its own output
            // and the cleanup leaves the file in place.
            string pdfSavePath = ProjectInfo.ProjectPath + "\\Report.pdf";
            // Merges every remaining "~*.pdf" file: "~Master.pdf" and one "~Slave_<NodeId>.pdf"
            // per device. Page order follows the order Directory.GetFiles returns, and that call
            // does not promise any sorting.
            string[] strPDFlist = Directory.GetFiles(ProjectInfo.ProjectPath + "\\", "~*.pdf", SearchOption.TopDirectoryOnly);
            // With only device items ticked and no non-master node in the project, the list passed
            // here is empty.
            DocumentHelper.Merger(strPDFlist, pdfSavePath);

            // Only the "~" files are removed, so Report.pdf is kept for the preview form. The
            // per-device "~<CreateTime>.ini" files do not match either pattern and stay in place.
            DocumentHelper.DeleteDocument(ProjectInfo.ProjectPath + "\\", "~*.pdf"); // Delete Temporary PDF
            DocumentHelper.DeleteDocument(ProjectInfo.ProjectPath + "\\", "~*.tmp"); // Delete Temporary WORD

            // ShowDialog is modal, so this handler returns only after the preview is closed. The
            // PrintForm stays open underneath.
            PrintPreviewForm form = new PrintPreviewForm();
            form.ShowDialog();

        }

        private void MakeDocSlave(string strNodeId, string templetDoc, string targetDoc)
        {
            //載入Word採用覆寫暫存檔方式，因為嘗試過直接到用原始檔可能會遭佔用的狀況

            DocumentHelper.CopyFile(templetDoc, targetDoc);
            DocumentHelper.DeleteWordTempFile(templetDoc);
            // Every later DocumentHelper call in this method works on the copy loaded here. None
            // of them takes a document argument.
            DocumentHelper.LoadDocx(targetDoc);

            // 刪除Table Row
            if (!checkEdit_InitCommands.Checked)
            {
                // Each unticked section loses its row while its "{@key_N}" text is still present.
                // Its value placeholder is still passed to InsertValue later, but that row is
                // already gone.
                DocumentHelper.DeleteTableRow("{@key_9}");
            }

            if (!checkEdit_Slave_IOMapping.Checked)
            {
                DocumentHelper.DeleteTableRow("{@key_7}");
            }

            if (!checkEdit_DistributedClock.Checked)
            {
                DocumentHelper.DeleteTableRow("{@key_8}");
            }

            if (!checkEdit_Slave_General.Checked)
            {
                // The general section is six rows in a row, "{@key_1}" to "{@key_6}", so this
                // removes six rows starting at "{@key_1}".
                DocumentHelper.DeleteTableRow("{@key_1}", 6);
            }

            //插入Word文件資料
            if (checkEdit_Slave_General.Checked)
            {
                // Only the label cells are written here. The matching "{@value_1}" to "{@value_6}"
                // cells are filled in the node loop below.
                DocumentHelper.InsertValue("{@key_1}", "Unit Name");
                DocumentHelper.InsertValue("{@key_2}", "Description");
                DocumentHelper.InsertValue("{@key_3}", "Vendor");
                DocumentHelper.InsertValue("{@key_4}", "Product Code");
                DocumentHelper.InsertValue("{@key_5}", "Revision Number");
                DocumentHelper.InsertValue("{@key_6}", "Node ID");
            }

            if (checkEdit_Slave_IOMapping.Checked)
            {
                DocumentHelper.InsertValue("{@key_7}", "I/O Mapping");
            }

            if (checkEdit_DistributedClock.Checked)
            {
                DocumentHelper.InsertValue("{@key_8}", "Distributed Clock");
            }

            if (checkEdit_InitCommands.Checked)
            {
                DocumentHelper.InsertValue("{@key_9}", "Init Commands");
            }

            // The node list is walked again to find the node that matches strNodeId, because only
            // its id text is passed in.
            BaseOperator BaseOperator = ProjectInfo.GetOperator();
            foreach (int nodeId in BaseOperator.GetAllNodeId())
            {
                NodeInfo nodeInfo = BaseOperator.GetNode(nodeId);
                if (nodeInfo.IsMaster == false)
                {
                    var NodeId = ((NodeECAT)(nodeInfo.NodeBase)).NodeId.ToString();
                    // The match is by NodeId text, for example "2" equals "2". It is not by the
                    // dictionary key nodeId that the loop walks.
                    if (NodeId == strNodeId)
                    {
                       
                        // The device settings are read from the ini file named after the module's
                        // CreateTime in the project folder. The device database path is derived
                        // from that file.
                        var DeviceIniFile = ProjectInfo.ProjectPath + "\\~" + nodeInfo.CpuModule.CreateTime + ".ini";
                        // The database path is derived from the ini path, so both belong to the
                        // same module instance.
                        var DeviceDatabaseFile = ProjectInfo.GetEcatDbPath(DeviceIniFile);
                        Ini DeviceIni = new Ini(DeviceIniFile);
                        // deviceDb is only used in GetSlaveInitCmd, to look up enum value lists by
                        // data type.
                        ModelEsiOperator deviceDb = new ModelEsiOperator(DeviceDatabaseFile, RepositoryFactory.DbName.Backup);

                        // A missing key reads as "" for text and as 0 for the two numbers. The
                        // page then shows empty cells and "0x0 (0)".
                        var strDeviceType = DeviceIni.ReadString("Device", "Type", "", 1024);
                        var strDeviceName = DeviceIni.ReadString("Device", "Name", "", 1024);
                        var strVendorName = DeviceIni.ReadString("Vendor", "Name", "", 500);
                        var ProductCode = DeviceIni.ReadInteger("Device", "ProductCode", 0);
                        var RevisionNo = DeviceIni.ReadInteger("Device", "RevisionNo", 0);


                        // For example, type "Drive" on node 2 gives the title "Slave - Drive[2]"
                        // and the first value cell "Drive[2]".
                        DocumentHelper.InsertValue("{@title_Grid}", "Slave - " + strDeviceType + "[" + NodeId + "]");
                        DocumentHelper.InsertValue("{@value_1}", strDeviceType + "[" + NodeId + "]");
                        DocumentHelper.InsertValue("{@value_2}", strDeviceName);
                        DocumentHelper.InsertValue("{@value_3}", strVendorName);
                        // Shows the value in hex and decimal. For example, ProductCode 4660 gives
                        // "0x1234 (4660)". A missing key reads as 0 and gives "0x0 (0)".
                        DocumentHelper.InsertValue("{@value_4}", "0x" + ProductCode.ToString("X") + " (" + ProductCode.ToString() + ")");
                        DocumentHelper.InsertValue("{@value_5}", "0x" + RevisionNo.ToString("X") + " (" + RevisionNo.ToString() + ")");
                        // Node ID is printed as decimal text, unlike the two hex-and-decimal cells
                        // above.
                        DocumentHelper.InsertValue("{@value_6}", NodeId);

                        string tmpValue = string.Empty;

                        // Inputs are listed before outputs, and each call counts its offsets from
                        // 0.
                        tmpValue = GetSlaveIOMapping(PdoType.Input, DeviceIni, NodeId);
                        // These lookups run even when I/O Mapping is unticked, so a missing tag
                        // key can still throw KeyNotFoundException here.
                        tmpValue += GetSlaveIOMapping(PdoType.Output, DeviceIni, NodeId);

                        // The lines of all PDOs go into one cell, separated by "\n".
                        DocumentHelper.InsertValue("{@value_7}", tmpValue);

                        BaseOperator bo = ProjectInfo.GetOperator();
                        // The cycle time comes from the first master node found. If there is no
                        // master, "{@value_8}" is not filled.
                        foreach (int id in bo.GetAllNodeId())
                        {
                            NodeInfo node = bo.GetNode(id);
                            if (node.IsMaster)
                            {
                                string strCycleTime = ((NodeECAT)(node.NodeBase)).CycleTimeUs.ToString() + " us";
                                DocumentHelper.InsertValue("{@value_8}", strCycleTime);
                                break;
                            }
                        }

                        // The init command text is built even when Init Commands is unticked. Its
                        // row is already deleted, so the text does not appear in the PDF.
                        DocumentHelper.InsertValue("{@value_9}", GetSlaveInitCmd(DeviceIni, deviceDb));
                        // Only the first node with a matching NodeId is filled. The method ends
                        // after this.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Builds the master page: the title, an optional topology picture, the general rows and
        /// the I/O mapping row. The imageTopology argument is captured even when Topology is
        /// unticked; in that case it is simply not inserted.
        /// </summary>
        private void MakeDocMaster(string templetDoc, string targetDoc, Image imageTopology)
        {
            //載入Word採用覆寫暫存檔方式，因為嘗試過直接到用原始檔可能會遭佔用的狀況

            DocumentHelper.CopyFile(templetDoc, targetDoc);
            DocumentHelper.DeleteWordTempFile(templetDoc);
            // The master copy is loaded, and all InsertValue, InsertPicture and DeleteTableRow
            // calls below act on it until the caller saves it.
            DocumentHelper.LoadDocx(targetDoc);


            // The title is set first, because the step further down finds this cell by the text
            // "Master".
            DocumentHelper.InsertValue("{@title_Grid}", "Master");
            
            // When Topology is unticked, both placeholders are set to empty text so no raw
            // "{@...}" text remains in the PDF.
            if (!checkEdit_Topology.Checked)
            {
                // 插入空值
                DocumentHelper.InsertValue("{@Picture1}", "");
                DocumentHelper.InsertValue("{@title_Picture}", "");
            }
            else
            {
                DocumentHelper.InsertValue("{@title_Picture}", "Topology");
                // The picture goes in place of the "{@Picture1}" text. The image captured by the
                // caller is used as is.
                DocumentHelper.InsertPicture("{@Picture1}", imageTopology);
            }

            // This must run after "{@title_Grid}" has become "Master". It blanks that title text
            // when neither master table section is wanted.
            if (!checkEdit_Master_General.Checked && !checkEdit_IOMapping.Checked)
            {
                // "Master" is passed where a key normally goes, so the title text itself is
                // matched and replaced with empty text.
                DocumentHelper.InsertValue("Master", "");
            }

            if (!checkEdit_Master_General.Checked)
            {
                // Removes the first row of the first table three times. Those are the "{@key_1}"
                // to "{@key_3}" general rows, which are deleted by position rather than by key.
                for (int i = 3; i > 0; i--)
                {
                    // Each deletion moves the next row up to index 0. With rows key_1, key_2,
                    // key_3, key_4, three passes leave key_4 as the first row, where the I/O
                    // mapping step below still finds it by key.
                    DocumentHelper.DeleteTableRow(0, 0);
                }
            }
            else
            {
                // Labels are written only when the general rows were kept. Otherwise those rows no
                // longer exist.
                DocumentHelper.InsertValue("{@key_1}", "Unit Name");
                DocumentHelper.InsertValue("{@key_2}", "Cycle Time");
                DocumentHelper.InsertValue("{@key_3}", "Model Name");

                // The first master node found supplies the cycle time. With no master node,
                // "{@value_2}" stays unreplaced.
                BaseOperator BaseInfo = ProjectInfo.GetOperator();
                foreach (int nodeId in BaseInfo.GetAllNodeId())
                {
                    NodeInfo nodeInfo = BaseInfo.GetNode(nodeId);
                    if (nodeInfo.IsMaster == true)
                    {
                        var NodeId = ((NodeECAT)(nodeInfo.NodeBase)).NodeId.ToString();

                        // CycleTimeUs is printed in decimal with a " us" suffix, for example 1000
                        // gives "1000 us".
                        var strCycleTime = ((NodeECAT)(nodeInfo.NodeBase)).CycleTimeUs.ToString() + " us";
                        DocumentHelper.InsertValue("{@value_2}", strCycleTime);
                        break;

                    }
                }

                // The unit name and model name are fixed text and are not read from the project.
                DocumentHelper.InsertValue("{@value_1}", "DELTA_ECAT_Master");
                DocumentHelper.InsertValue("{@value_3}", "AH10EMC");
            }

            // Unticked I/O mapping removes its row by key, which only works while "{@key_4}" has
            // not been replaced yet.
            if (!checkEdit_IOMapping.Checked)
            {
                // This runs after the general rows are handled either way. Positional deletion
                // above never touches key_4, which is the fourth row.
                DocumentHelper.DeleteTableRow("{@key_4}");
            }
            else
            {
                DocumentHelper.InsertValue("{@key_4}", "I/O Mapping");
                // The master I/O cell gets every mapped tag of every device, not just one node's
                // entries.
                DocumentHelper.InsertValue("{@value_4}", GetMasterIOMapping());
            }
        }

        /// <summary>
        /// Lists all mapped tags, all inputs before all outputs. Each line has the tag name, data
        /// type, area and offset, the offset again, the byte length, the symbol and the comment.
        /// </summary>
        private string GetMasterIOMapping()
        {
            List<IOMappingInfo> ioMappingList = new List<IOMappingInfo>();

            // 改用 Tag內部的IO資料表，採分開解析
            ioMappingList = TagForIsp.IoMappingDic.Values.ToList();

            // Entries of any other PdoType are dropped. Inside each list the order is the order in
            // which the dictionary's Values enumerate.
            var readIOMappingList = ioMappingList.Where(x => x.Type == PdoType.Input).ToList();
            var writeIOMappingList = ioMappingList.Where(x => x.Type == PdoType.Output).ToList();

            string tmpValue = string.Empty;

            // Each entry's offset is the running sum of the byte lengths before it. For example,
            // lengths 2, 0.125 and 4 give offsets 0, 2 and 2.125.
            float offset1 = 0;

            foreach (IOMappingInfo ioMappinglnfo in readIOMappingList)
            {
                // For example, DeviceName "Drive", NodeID 2 and Name "Status" give
                // "Drive[2].Status".
                var tagName = ioMappinglnfo.DeviceName + "[" + ioMappinglnfo.NodeID + "]." + ioMappinglnfo.Name;
                var dataType = ioMappinglnfo.DataType;
                // The list is already filtered to inputs, so this is always "IN" in this loop.
                var TagAttrName = ioMappinglnfo.Type == PdoType.Input ? "IN" : "OUT";
                // Float division, so 16 bits gives 2 bytes and 1 bit gives 0.125, as the slave's
                // I/O mapping shows them.
                var TagAttrLen = ioMappinglnfo.BitLen / 8f;              // bit to byte
                var varName = ioMappinglnfo.Symbol;
                var varComment = ioMappinglnfo.Comment;

                tmpValue += tagName + " ";
                tmpValue += dataType + " ";
                // The offset is written twice, once after the area label and once on its own. For
                // example: "Drive[2].Status UINT IN: 0 0 2 sym note".
                tmpValue += TagAttrName + ": " + offset1.ToString() + " ";
                tmpValue += offset1.ToString() + " ";
                tmpValue += TagAttrLen.ToString() + " ";
                tmpValue += varName + " ";
                tmpValue += varComment + " ";
                // Each entry ends its line with "\n", so every tag is on its own line in the cell.
                tmpValue += "\n";

                // The sum is a float, so a run of bit-sized entries can leave fractional offsets
                // such as 0.375.
                offset1 += TagAttrLen;
            }

            // Outputs restart at offset 0 because they count in their own area, separate from the
            // inputs.
            offset1 = 0;

            foreach (IOMappingInfo ioMappinglnfo in writeIOMappingList)
            {
                var tagName = ioMappinglnfo.DeviceName + "[" + ioMappinglnfo.NodeID + "]." + ioMappinglnfo.Name;
                var dataType = ioMappinglnfo.DataType;
                // The list is already filtered to outputs, so this is always "OUT" in this loop.
                var TagAttrName = ioMappinglnfo.Type == PdoType.Input ? "IN" : "OUT";
                var TagAttrLen = ioMappinglnfo.BitLen / 8f;              // bit to byte
                var varName = ioMappinglnfo.Symbol;
                var varComment = ioMappinglnfo.Comment;

                tmpValue += tagName + " ";
                tmpValue += dataType + " ";
                tmpValue += TagAttrName + ": " + offset1.ToString() + " ";
                tmpValue += offset1.ToString() + " ";
                tmpValue += TagAttrLen.ToString() + " ";
                tmpValue += varName + " ";
                tmpValue += varComment + " ";
                tmpValue += "\n";

                offset1 += TagAttrLen;
            }

            // Returns an empty string when the table has no input or output entries.
            return tmpValue;
        }

        /// <summary>
        /// Builds the I/O lines for one device from its ini file. TxPdoSections is used for inputs
        /// and RxPdoSections for outputs. Offsets are byte counts that start at 0 for each call.
        /// </summary>
        private string GetSlaveIOMapping(PdoType type, Ini DeviceIni, string NodeId)
        {
            string tmpValue = string.Empty;

            // Only PDO sections assigned to sync manager 2 or 3 are listed; either value is
            // accepted for inputs and for outputs alike. A section without an "Sm" key reads as -1
            // and is skipped.
            var SmInput = 3;
            var SmOutput = 2;

            // Input entries come from the TxPdo list and output entries from the RxPdo list of the
            // same ini file.
            var SS = type == PdoType.Input ? "TxPdoSections" : "RxPdoSections";

            var strSSValues = DeviceIni.ReadString("Device", SS, "", 1024);
            // Split always returns at least one item. An empty list gives a single empty section
            // name, and its "Sm" then reads as -1.
            var ssSection = strSSValues.Split(',');

            // A float offset prints through its default ToString, so whole values appear without a
            // decimal point, for example "4".
            float intSSOffset = 0;

            // The device type is read once and becomes the prefix of every tag name.
            var DeviceType = DeviceIni.ReadString("Device", "Type", "", 1024);

            foreach (var strSS in ssSection)
            {
                var intSm = DeviceIni.ReadInteger(strSS, "Sm", -1);
                if (intSm != -1)
                {
                    // Sections assigned to any other sync manager value are skipped without
                    // output.
                    if (intSm == SmInput || intSm == SmOutput)
                    {
                        var strSSSymbol = DeviceIni.ReadString(strSS, "Symbol", "", 500);
                        // A Symbol that contains "Remove" marks a PDO or entry as excluded from
                        // the report.
                        if (!strSSSymbol.Contains("Remove"))
                        {
                            var strSSName = DeviceIni.ReadString(strSS, "Name", "", 500);
                            var intSSIndex = DeviceIni.ReadInteger(strSS, "Index", -1);
                            var strEntrySSValues = DeviceIni.ReadString(strSS, "EntrySections", "", 1024);
                            // The entry list is split the same way as the section list, with no
                            // trimming.
                            var strEntrySSSection = strEntrySSValues.Split(',');

                            foreach (var strEntrySS in strEntrySSSection)
                            {
                                var strEntrySSSymbol = DeviceIni.ReadString(strEntrySS, "Symbol", "", 500);
                                // A removed entry adds nothing to the running offset, so the next
                                // kept entry takes its place.
                                if (!strEntrySSSymbol.Contains("Remove"))
                                {
                                    var intEntryIndex = DeviceIni.ReadInteger(strEntrySS, "Index", -1);
                                    var intEntrySubIndex = DeviceIni.ReadInteger(strEntrySS, "SubIndex", -1);
                                    // Converted to bytes by float division, so an 8-bit entry
                                    // counts 1 and a 1-bit entry counts 0.125.
                                    var intEntrySSBitLen = DeviceIni.ReadInteger(strEntrySS, "BitLen", 0) / 8f;
                                    var strEntrySSDataType = DeviceIni.ReadString(strEntrySS, "DataType", "", 500);
                                    var strEntrySSName = DeviceIni.ReadString(strEntrySS, "name", "", 500);
                                    // For example, type "Drive", node "2", PDO name "Inputs" and
                                    // entry name "Status" give "Drive[2].Inputs.Status".
                                    var tagName = DeviceType + "[" + NodeId + "]." +
                                                         strSSName + "." + strEntrySSName;
                                    var TagAttrName = type == PdoType.Input ? "IN: " : "OUT: ";
                                    // The key is made of decimal numbers, for example
                                    // "2.6656.24576.1" for node 2, PDO 0x1A00, entry 0x6000,
                                    // subindex 1. The dictionary indexer throws
                                    // KeyNotFoundException if the key is absent.
                                    var keyIndex = NodeId + "." + intSSIndex + "." +
                                            intEntryIndex + "." + intEntrySubIndex;
                                    // Symbol and comment come from the shared tag table rather
                                    // than the ini file. This keeps them the same as the master
                                    // I/O list.
                                    var varSymbol = TagForIsp.IoMappingDic[keyIndex].Symbol;
                                    var varComment = TagForIsp.IoMappingDic[keyIndex].Comment;

                                    // Same column layout as the master list: name, data type, area
                                    // and offset, offset, byte length, symbol and comment.
                                    tmpValue += tagName + " ";
                                    tmpValue += strEntrySSDataType + " ";
                                    tmpValue += TagAttrName + intSSOffset + " ";
                                    tmpValue += intSSOffset + " ";
                                    tmpValue += intEntrySSBitLen + " ";
                                    tmpValue += varSymbol + " ";
                                    tmpValue += varComment + " ";
                                    tmpValue += "\n";

                                    // The offset runs on across PDOs and is not reset for each
                                    // one. For example, a 2-byte first PDO makes the first entry
                                    // of the next PDO start at 2.
                                    intSSOffset += intEntrySSBitLen;
                                }
                            }
                        }
                    }
                }
            }

            return tmpValue;
        }

        /// <summary>
        /// Lists the device's startup commands from the comma-separated InitCmdSections. Commands
        /// whose Symbol contains "Remove" are skipped. It returns an empty string when the list is
        /// blank.
        /// </summary>
        private string GetSlaveInitCmd(Ini DeviceIni,ModelEsiOperator deviceDb)
        {
            string tmpValue = string.Empty;

            // The value is a comma-separated list of section names, and each name is read as its
            // own ini section.
            var InitCmdSections = DeviceIni.ReadString("Device", "InitCmdSections", "", 1000);

            if (string.IsNullOrWhiteSpace(InitCmdSections))
                return "";

            var InitCmdSection = InitCmdSections.Split(',');

            // Commands are listed in the order the section names appear.
            for (int i = 0; i < InitCmdSection.Length; i++)
            {
                var strSymbol = DeviceIni.ReadString(InitCmdSection[i], "Symbol", "", 1000);

                if (!strSymbol.Contains("Remove"))
                {
                    var strMyNativeInitCmd = DeviceIni.ReadString(InitCmdSection[i], "MyNativeInitCmd", "", 1000) == "T" ? true : false;
                    // A missing Index or SubIndex reads as -1. The hex conversion below then
                    // prints "FFFFFFFF" for it, which gives "0xFFFFFFFF:FFFFFFFF".
                    var Index = DeviceIni.ReadInteger(InitCmdSection[i], "Index", -1);
                    var SubIndex = DeviceIni.ReadInteger(InitCmdSection[i], "SubIndex", -1);
                    var Transition = DeviceIni.ReadString(InitCmdSection[i], "Transition", "", 1000);
                    // Each two-letter transition code becomes readable text. None of the
                    // replacement texts contains one of these uppercase pairs, so the order of the
                    // replacements does not change the result.
                    if (Transition.Contains("PS"))
                        Transition = Transition.Replace("PS", "Pre-Op->Safe-Op");
                    if (Transition.Contains("SO"))
                        Transition = Transition.Replace("SO", "Safe-Op->Op");
                    if (Transition.Contains("IP"))
                        Transition = Transition.Replace("IP", "Init->Pre-Op");
                    if (Transition.Contains("SP"))
                        Transition = Transition.Replace("SP", "Safe-Op->Pre-Op");
                    if (Transition.Contains("OS"))
                        Transition = Transition.Replace("OS", "Op->Safe-Op");
                    // Removes the trailing separator. For example, "PS, SO, " becomes
                    // "Pre-Op->Safe-Op, Safe-Op->Op".
                    Transition = Transition.TrimEnd(' ');
                    // Spaces are trimmed first, because the commas sit in front of a trailing
                    // space. In the other order, the commas would not be at the very end.
                    Transition = Transition.TrimEnd(',');

                    var Data = DeviceIni.ReadString(InitCmdSection[i], "Data", "", 1000);     // Data 不是Hex數值
                    var Type = DeviceIni.ReadString(InitCmdSection[i], "Type", "", 1000);

                    // An enum list that is null or empty means the type has no named values, and
                    // Data keeps the converted text.
                    List<string> Enum = deviceDb.GetDataTypeEnumInfoList(Type);    //列舉資料


                    // A blank Data value is left empty and is not passed to the data-type
                    // conversion.
                    if (!string.IsNullOrWhiteSpace(Data))
                    {
                        // The ini text is converted according to Type, and the result is turned
                        // back into text with ToString.
                        Data = Obledex.ESIPaser.Utility.GetValueFromDataType(Type, Data).ToString();
                    }
                    else
                    {
                        Data = string.Empty;
                    }



                    if (Enum != null && Enum.Count > 0)                     // 如果有 Enum
                    {
                        // Leading zeros are removed so the value parses as an enum index. For
                        // example, "007" becomes "7", and "000" becomes "" and then "0".
                        Data = Data.TrimStart('0');                                     // 去掉 default值 "0"
                        if (Data == string.Empty)
                        {
                            Data = "0";
                        }

                        int cbo_DataValue;                                              // 從字串轉int
                        // If parsing fails, the index is 0. An index at or beyond the enum count
                        // makes the next line throw ArgumentOutOfRangeException.
                        int.TryParse(Data, out cbo_DataValue);

                        // The enum entry at that index replaces the number. For example, Data "2"
                        // with the entries "Off", "On", "Auto" shows "Auto".
                        Data = Enum[cbo_DataValue];
                    }

                    var Comment = DeviceIni.ReadString(InitCmdSection[i], "Comment", "", 1000);

                    // One command is written per line: transition, "CoE", index:subindex, data,
                    // comment, "RW" and the section name. For example: "Init->Pre-Op CoE
                    // 0x1C12:001 5 note RW Sec1".
                    tmpValue += Transition + " ";

                    tmpValue += "CoE" + " ";
                    // Index is hex without padding and SubIndex is hex padded to three digits. For
                    // example, Index 0x1C12 with SubIndex 1 gives "0x1C12:001".
                    tmpValue += "0x" + Convert.ToString(Index, 16).ToUpper() + ":" +
                    Convert.ToString(SubIndex, 16).ToUpper().PadLeft(3, '0') + " ";

                    tmpValue += Data + " ";
                    tmpValue += Comment + " ";
                    tmpValue += "RW" + " ";
                    // The section name comes last, so each command's line can be traced back to
                    // its ini section.
                    tmpValue += InitCmdSection[i] + " ";
                    tmpValue += "\n";

                }
            }



            // Returns an empty string when every listed command is marked "Remove".
            return tmpValue;
        }

        private void simpleButton_Cancel_Click(object sender, EventArgs e)
        {
            // Closes the dialog without building anything. Any old Report.pdf is left in place.
            this.Close();
        }

        #region Event CheckBox interlocking

        /// <summary>
        /// Ticking the group ticks both master items, and unticking it clears both. Each change
        /// raises that item's own handler in turn.
        /// </summary>
        private void checkEdit_MasterConfiguration_CheckedChanged(object sender, EventArgs e)
        {
            if (checkEdit_MasterConfiguration.Checked)
            {
                // Each assignment fires that item's handler. When both items already agree, their
                // handler sets this box to the value it already has.
                checkEdit_Master_General.Checked = true;
                checkEdit_IOMapping.Checked = true;
            }
            else
            {
                checkEdit_Master_General.Checked = false;
                checkEdit_IOMapping.Checked = false;
            }

            // This runs after the cascaded item handlers, so the button state reflects the final
            // set of ticks.
            FoolproofPrintButton();
        }

        /// <summary>
        /// Same rule for the four device items under the device group.
        /// </summary>
        private void checkEdit_SlaveConfiguration_CheckedChanged(object sender, EventArgs e)
        {
            if (checkEdit_SlaveConfiguration.Checked)
            {
                // The four items change one by one. Only the fourth change makes all four agree,
                // and then the item handler writes this box's current value back to it.
                checkEdit_Slave_General.Checked = true;
                checkEdit_Slave_IOMapping.Checked = true;
                checkEdit_DistributedClock.Checked = true;
                checkEdit_InitCommands.Checked = true;
            }
            else
            {
                checkEdit_Slave_General.Checked = false;
                checkEdit_Slave_IOMapping.Checked = false;
                checkEdit_DistributedClock.Checked = false;
                checkEdit_InitCommands.Checked = false;
            }

            // Called again here, after the item handlers have already called it, so the last call
            // sees the settled state.
            FoolproofPrintButton();
        }

        /// <summary>
        /// The group box follows its items only when they all agree. A mixed state leaves the group
        /// box as it is.
        /// </summary>
        private void checkEdit_Master_General_CheckedChanged(object sender, EventArgs e)
        {
            //當Checkbox label 相同前綴時 "Master" 用來檢查其他附屬項目是否均off

            if (checkEdit_Master_General.Checked == true && checkEdit_IOMapping.Checked == true)
            {
                checkEdit_MasterConfiguration.Checked = true;
            }
            else if (checkEdit_Master_General.Checked == false && checkEdit_IOMapping.Checked == false)
            {
                checkEdit_MasterConfiguration.Checked = false;
            }

            FoolproofPrintButton();
        }

        /// <summary>
        /// Same rule as the general item's handler, so whichever master item changes last settles
        /// the group box.
        /// </summary>
        private void checkEdit_IOMapping_CheckedChanged(object sender, EventArgs e)
        {
            //當Checkbox label 相同前綴時 "Master" 用來檢查其他附屬項目是否均off

            if (checkEdit_Master_General.Checked == true && checkEdit_IOMapping.Checked == true)
            {
                checkEdit_MasterConfiguration.Checked = true;
            }
            else if (checkEdit_Master_General.Checked == false && checkEdit_IOMapping.Checked == false)
            {
                checkEdit_MasterConfiguration.Checked = false;
            }

            FoolproofPrintButton();
        }

        /// <summary>
        /// The group becomes ticked only when all four device items are on, and cleared only when
        /// all four are off.
        /// </summary>
        private void checkEdit_Slave_General_CheckedChanged(object sender, EventArgs e)
        {
            //當Checkbox label 相同前綴時 "Slave" 用來檢查其他附屬項目是否均on

            if (checkEdit_Slave_General.Checked == true
                && checkEdit_Slave_IOMapping.Checked == true
                && checkEdit_DistributedClock.Checked == true
                && checkEdit_InitCommands.Checked == true)
            {
                checkEdit_SlaveConfiguration.Checked = true;
            }
            else if (checkEdit_Slave_General.Checked == false
                && checkEdit_Slave_IOMapping.Checked == false
                && checkEdit_DistributedClock.Checked == false
                && checkEdit_InitCommands.Checked == false)
            {
                checkEdit_SlaveConfiguration.Checked = false;
            }

            FoolproofPrintButton();
        }

        /// <summary>
        /// Same four-way test as the general item's handler. Each device item repeats it, so any
        /// one of them can settle the group.
        /// </summary>
        private void checkEdit_Slave_IOMapping_CheckedChanged(object sender, EventArgs e)
        {
            //當Checkbox label 相同前綴時 "Slave" 用來檢查其他附屬項目是否均on

            if (checkEdit_Slave_General.Checked == true
                && checkEdit_Slave_IOMapping.Checked == true
                && checkEdit_DistributedClock.Checked == true
                && checkEdit_InitCommands.Checked == true)
            {
                checkEdit_SlaveConfiguration.Checked = true;
            }
            else if (checkEdit_Slave_General.Checked == false
                && checkEdit_Slave_IOMapping.Checked == false
                && checkEdit_DistributedClock.Checked == false
                && checkEdit_InitCommands.Checked == false)
            {
                checkEdit_SlaveConfiguration.Checked = false;
            }

            FoolproofPrintButton();
        }

        /// <summary>
        /// Same four-way test, fired by the distributed clock box.
        /// </summary>
        private void checkEdit_DistributedClock_CheckedChanged(object sender, EventArgs e)
        {
            //當Checkbox label 相同前綴時 "Slave" 用來檢查其他附屬項目是否均on

            if (checkEdit_Slave_General.Checked == true
                && checkEdit_Slave_IOMapping.Checked == true
                && checkEdit_DistributedClock.Checked == true
                && checkEdit_InitCommands.Checked == true)
            {
                checkEdit_SlaveConfiguration.Checked = true;
            }
            else if (checkEdit_Slave_General.Checked == false
                && checkEdit_Slave_IOMapping.Checked == false
                && checkEdit_DistributedClock.Checked == false
                && checkEdit_InitCommands.Checked == false)
            {
                checkEdit_SlaveConfiguration.Checked = false;
            }

            FoolproofPrintButton();
        }

        /// <summary>
        /// Same four-way test, fired by the init commands box.
        /// </summary>
        private void checkEdit_InitCommands_CheckedChanged(object sender, EventArgs e)
        {
            //當Checkbox label 相同前綴時 "Slave" 用來檢查其他附屬項目是否均on

            if (checkEdit_Slave_General.Checked == true
                && checkEdit_Slave_IOMapping.Checked == true
                && checkEdit_DistributedClock.Checked == true
                && checkEdit_InitCommands.Checked == true)
            {
                checkEdit_SlaveConfiguration.Checked = true;
            }
            else if (checkEdit_Slave_General.Checked == false
                && checkEdit_Slave_IOMapping.Checked == false
                && checkEdit_DistributedClock.Checked == false
                && checkEdit_InitCommands.Checked == false)
            {
                checkEdit_SlaveConfiguration.Checked = false;
            }

            FoolproofPrintButton();
        }

        /// <summary>
        /// Topology belongs to no group, so only the Print button state is updated.
        /// </summary>
        private void checkEdit_Topology_CheckedChanged(object sender, EventArgs e)
        {
            FoolproofPrintButton();
        }

        #endregion

        /// <summary>
        /// Print stays enabled while at least one box is ticked, so a report is never built with no
        /// sections selected.
        /// </summary>
        private void FoolproofPrintButton()
        {
            //Pritn 按鈕的 function鎖死,Checkbox有on為可啟動

            if (checkEdit_Topology.Checked
                || checkEdit_MasterConfiguration.Checked
                || checkEdit_SlaveConfiguration.Checked
                || checkEdit_Master_General.Checked
                || checkEdit_IOMapping.Checked
                || checkEdit_Slave_General.Checked
                || checkEdit_Slave_IOMapping.Checked
                || checkEdit_DistributedClock.Checked
                || checkEdit_InitCommands.Checked)
            {
                // For example, with every box cleared except Topology, Print stays enabled and
                // builds a master page that holds just the picture.
                btnPrint.Enabled = true;
            }
            else
            {
                btnPrint.Enabled = false;
            }
        }

        /// <summary>
        /// Escape closes the dialog without building a report.
        /// </summary>
        private void PrintForm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Escape)
            {
                // Same effect as Cancel: the dialog closes and no files are touched.
                Close();
            }
        }

        /// <summary>
        /// Releases the components container if one exists, then lets the base form dispose its
        /// controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Most sizes, positions, captions and fonts come from the form's resource file through
        /// ApplyResources. The lines here mainly build the control tree and attach every event
        /// handler the dialog uses.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PrintForm));
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.checkEdit_InitCommands = new DevExpress.XtraEditors.CheckEdit();
            this.checkEdit_DistributedClock = new DevExpress.XtraEditors.CheckEdit();
            this.checkEdit_Slave_IOMapping = new DevExpress.XtraEditors.CheckEdit();
            this.checkEdit_Slave_General = new DevExpress.XtraEditors.CheckEdit();
            this.checkEdit_SlaveConfiguration = new DevExpress.XtraEditors.CheckEdit();
            this.checkEdit_IOMapping = new DevExpress.XtraEditors.CheckEdit();
            this.checkEdit_Master_General = new DevExpress.XtraEditors.CheckEdit();
            this.checkEdit_MasterConfiguration = new DevExpress.XtraEditors.CheckEdit();
            this.checkEdit_Topology = new DevExpress.XtraEditors.CheckEdit();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.btnPrint = new DevExpress.XtraEditors.SimpleButton();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit_InitCommands.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit_DistributedClock.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit_Slave_IOMapping.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit_Slave_General.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit_SlaveConfiguration.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit_IOMapping.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit_Master_General.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit_MasterConfiguration.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit_Topology.Properties)).BeginInit();
            this.tableLayoutPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.panel2, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 1, 2);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // panel2
            // 
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Controls.Add(this.groupBox1);
            this.panel2.Name = "panel2";
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.checkEdit_InitCommands);
            this.groupBox1.Controls.Add(this.checkEdit_DistributedClock);
            this.groupBox1.Controls.Add(this.checkEdit_Slave_IOMapping);
            this.groupBox1.Controls.Add(this.checkEdit_Slave_General);
            this.groupBox1.Controls.Add(this.checkEdit_SlaveConfiguration);
            this.groupBox1.Controls.Add(this.checkEdit_IOMapping);
            this.groupBox1.Controls.Add(this.checkEdit_Master_General);
            this.groupBox1.Controls.Add(this.checkEdit_MasterConfiguration);
            this.groupBox1.Controls.Add(this.checkEdit_Topology);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // checkEdit_InitCommands
            // 
            resources.ApplyResources(this.checkEdit_InitCommands, "checkEdit_InitCommands");
            this.checkEdit_InitCommands.Name = "checkEdit_InitCommands";
            this.checkEdit_InitCommands.Properties.AccessibleDescription = resources.GetString("checkEdit_InitCommands.Properties.AccessibleDescription");
            this.checkEdit_InitCommands.Properties.AccessibleName = resources.GetString("checkEdit_InitCommands.Properties.AccessibleName");
            this.checkEdit_InitCommands.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("checkEdit_InitCommands.Properties.Appearance.Font")));
            this.checkEdit_InitCommands.Properties.Appearance.FontSizeDelta = ((int)(resources.GetObject("checkEdit_InitCommands.Properties.Appearance.FontSizeDelta")));
            this.checkEdit_InitCommands.Properties.Appearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("checkEdit_InitCommands.Properties.Appearance.FontStyleDelta")));
            this.checkEdit_InitCommands.Properties.Appearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("checkEdit_InitCommands.Properties.Appearance.GradientMode")));
            this.checkEdit_InitCommands.Properties.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("checkEdit_InitCommands.Properties.Appearance.Image")));
            this.checkEdit_InitCommands.Properties.Appearance.Options.UseFont = true;
            this.checkEdit_InitCommands.Properties.AutoHeight = ((bool)(resources.GetObject("checkEdit_InitCommands.Properties.AutoHeight")));
            this.checkEdit_InitCommands.Properties.Caption = resources.GetString("checkEdit_InitCommands.Properties.Caption");
            this.checkEdit_InitCommands.Properties.DisplayValueChecked = resources.GetString("checkEdit_InitCommands.Properties.DisplayValueChecked");
            this.checkEdit_InitCommands.Properties.DisplayValueGrayed = resources.GetString("checkEdit_InitCommands.Properties.DisplayValueGrayed");
            this.checkEdit_InitCommands.Properties.DisplayValueUnchecked = resources.GetString("checkEdit_InitCommands.Properties.DisplayValueUnchecked");
            this.checkEdit_InitCommands.CheckedChanged += new System.EventHandler(this.checkEdit_InitCommands_CheckedChanged);
            // 
            // checkEdit_DistributedClock
            // 
            resources.ApplyResources(this.checkEdit_DistributedClock, "checkEdit_DistributedClock");
            this.checkEdit_DistributedClock.Name = "checkEdit_DistributedClock";
            this.checkEdit_DistributedClock.Properties.AccessibleDescription = resources.GetString("checkEdit_DistributedClock.Properties.AccessibleDescription");
            this.checkEdit_DistributedClock.Properties.AccessibleName = resources.GetString("checkEdit_DistributedClock.Properties.AccessibleName");
            this.checkEdit_DistributedClock.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("checkEdit_DistributedClock.Properties.Appearance.Font")));
            this.checkEdit_DistributedClock.Properties.Appearance.FontSizeDelta = ((int)(resources.GetObject("checkEdit_DistributedClock.Properties.Appearance.FontSizeDelta")));
            this.checkEdit_DistributedClock.Properties.Appearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("checkEdit_DistributedClock.Properties.Appearance.FontStyleDelta")));
            this.checkEdit_DistributedClock.Properties.Appearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("checkEdit_DistributedClock.Properties.Appearance.GradientMode")));
            this.checkEdit_DistributedClock.Properties.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("checkEdit_DistributedClock.Properties.Appearance.Image")));
            this.checkEdit_DistributedClock.Properties.Appearance.Options.UseFont = true;
            this.checkEdit_DistributedClock.Properties.AutoHeight = ((bool)(resources.GetObject("checkEdit_DistributedClock.Properties.AutoHeight")));
            this.checkEdit_DistributedClock.Properties.Caption = resources.GetString("checkEdit_DistributedClock.Properties.Caption");
            this.checkEdit_DistributedClock.Properties.DisplayValueChecked = resources.GetString("checkEdit_DistributedClock.Properties.DisplayValueChecked");
            this.checkEdit_DistributedClock.Properties.DisplayValueGrayed = resources.GetString("checkEdit_DistributedClock.Properties.DisplayValueGrayed");
            this.checkEdit_DistributedClock.Properties.DisplayValueUnchecked = resources.GetString("checkEdit_DistributedClock.Properties.DisplayValueUnchecked");
            this.checkEdit_DistributedClock.CheckedChanged += new System.EventHandler(this.checkEdit_DistributedClock_CheckedChanged);
            // 
            // checkEdit_Slave_IOMapping
            // 
            resources.ApplyResources(this.checkEdit_Slave_IOMapping, "checkEdit_Slave_IOMapping");
            this.checkEdit_Slave_IOMapping.Name = "checkEdit_Slave_IOMapping";
            this.checkEdit_Slave_IOMapping.Properties.AccessibleDescription = resources.GetString("checkEdit_Slave_IOMapping.Properties.AccessibleDescription");
            this.checkEdit_Slave_IOMapping.Properties.AccessibleName = resources.GetString("checkEdit_Slave_IOMapping.Properties.AccessibleName");
            this.checkEdit_Slave_IOMapping.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("checkEdit_Slave_IOMapping.Properties.Appearance.Font")));
            this.checkEdit_Slave_IOMapping.Properties.Appearance.FontSizeDelta = ((int)(resources.GetObject("checkEdit_Slave_IOMapping.Properties.Appearance.FontSizeDelta")));
            this.checkEdit_Slave_IOMapping.Properties.Appearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("checkEdit_Slave_IOMapping.Properties.Appearance.FontStyleDelta")));
            this.checkEdit_Slave_IOMapping.Properties.Appearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("checkEdit_Slave_IOMapping.Properties.Appearance.GradientMode")));
            this.checkEdit_Slave_IOMapping.Properties.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("checkEdit_Slave_IOMapping.Properties.Appearance.Image")));
            this.checkEdit_Slave_IOMapping.Properties.Appearance.Options.UseFont = true;
            this.checkEdit_Slave_IOMapping.Properties.AutoHeight = ((bool)(resources.GetObject("checkEdit_Slave_IOMapping.Properties.AutoHeight")));
            this.checkEdit_Slave_IOMapping.Properties.Caption = resources.GetString("checkEdit_Slave_IOMapping.Properties.Caption");
            this.checkEdit_Slave_IOMapping.Properties.DisplayValueChecked = resources.GetString("checkEdit_Slave_IOMapping.Properties.DisplayValueChecked");
            this.checkEdit_Slave_IOMapping.Properties.DisplayValueGrayed = resources.GetString("checkEdit_Slave_IOMapping.Properties.DisplayValueGrayed");
            this.checkEdit_Slave_IOMapping.Properties.DisplayValueUnchecked = resources.GetString("checkEdit_Slave_IOMapping.Properties.DisplayValueUnchecked");
            this.checkEdit_Slave_IOMapping.CheckedChanged += new System.EventHandler(this.checkEdit_Slave_IOMapping_CheckedChanged);
            // 
            // checkEdit_Slave_General
            // 
            resources.ApplyResources(this.checkEdit_Slave_General, "checkEdit_Slave_General");
            this.checkEdit_Slave_General.Name = "checkEdit_Slave_General";
            this.checkEdit_Slave_General.Properties.AccessibleDescription = resources.GetString("checkEdit_Slave_General.Properties.AccessibleDescription");
            this.checkEdit_Slave_General.Properties.AccessibleName = resources.GetString("checkEdit_Slave_General.Properties.AccessibleName");
            this.checkEdit_Slave_General.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("checkEdit_Slave_General.Properties.Appearance.Font")));
            this.checkEdit_Slave_General.Properties.Appearance.FontSizeDelta = ((int)(resources.GetObject("checkEdit_Slave_General.Properties.Appearance.FontSizeDelta")));
            this.checkEdit_Slave_General.Properties.Appearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("checkEdit_Slave_General.Properties.Appearance.FontStyleDelta")));
            this.checkEdit_Slave_General.Properties.Appearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("checkEdit_Slave_General.Properties.Appearance.GradientMode")));
            this.checkEdit_Slave_General.Properties.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("checkEdit_Slave_General.Properties.Appearance.Image")));
            this.checkEdit_Slave_General.Properties.Appearance.Options.UseFont = true;
            this.checkEdit_Slave_General.Properties.AutoHeight = ((bool)(resources.GetObject("checkEdit_Slave_General.Properties.AutoHeight")));
            this.checkEdit_Slave_General.Properties.Caption = resources.GetString("checkEdit_Slave_General.Properties.Caption");
            this.checkEdit_Slave_General.Properties.DisplayValueChecked = resources.GetString("checkEdit_Slave_General.Properties.DisplayValueChecked");
            this.checkEdit_Slave_General.Properties.DisplayValueGrayed = resources.GetString("checkEdit_Slave_General.Properties.DisplayValueGrayed");
            this.checkEdit_Slave_General.Properties.DisplayValueUnchecked = resources.GetString("checkEdit_Slave_General.Properties.DisplayValueUnchecked");
            this.checkEdit_Slave_General.CheckedChanged += new System.EventHandler(this.checkEdit_Slave_General_CheckedChanged);
            // 
            // checkEdit_SlaveConfiguration
            // 
            resources.ApplyResources(this.checkEdit_SlaveConfiguration, "checkEdit_SlaveConfiguration");
            this.checkEdit_SlaveConfiguration.Name = "checkEdit_SlaveConfiguration";
            this.checkEdit_SlaveConfiguration.Properties.AccessibleDescription = resources.GetString("checkEdit_SlaveConfiguration.Properties.AccessibleDescription");
            this.checkEdit_SlaveConfiguration.Properties.AccessibleName = resources.GetString("checkEdit_SlaveConfiguration.Properties.AccessibleName");
            this.checkEdit_SlaveConfiguration.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("checkEdit_SlaveConfiguration.Properties.Appearance.Font")));
            this.checkEdit_SlaveConfiguration.Properties.Appearance.FontSizeDelta = ((int)(resources.GetObject("checkEdit_SlaveConfiguration.Properties.Appearance.FontSizeDelta")));
            this.checkEdit_SlaveConfiguration.Properties.Appearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("checkEdit_SlaveConfiguration.Properties.Appearance.FontStyleDelta")));
            this.checkEdit_SlaveConfiguration.Properties.Appearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("checkEdit_SlaveConfiguration.Properties.Appearance.GradientMode")));
            this.checkEdit_SlaveConfiguration.Properties.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("checkEdit_SlaveConfiguration.Properties.Appearance.Image")));
            this.checkEdit_SlaveConfiguration.Properties.Appearance.Options.UseFont = true;
            this.checkEdit_SlaveConfiguration.Properties.AutoHeight = ((bool)(resources.GetObject("checkEdit_SlaveConfiguration.Properties.AutoHeight")));
            this.checkEdit_SlaveConfiguration.Properties.Caption = resources.GetString("checkEdit_SlaveConfiguration.Properties.Caption");
            this.checkEdit_SlaveConfiguration.Properties.DisplayValueChecked = resources.GetString("checkEdit_SlaveConfiguration.Properties.DisplayValueChecked");
            this.checkEdit_SlaveConfiguration.Properties.DisplayValueGrayed = resources.GetString("checkEdit_SlaveConfiguration.Properties.DisplayValueGrayed");
            this.checkEdit_SlaveConfiguration.Properties.DisplayValueUnchecked = resources.GetString("checkEdit_SlaveConfiguration.Properties.DisplayValueUnchecked");
            this.checkEdit_SlaveConfiguration.CheckedChanged += new System.EventHandler(this.checkEdit_SlaveConfiguration_CheckedChanged);
            // 
            // checkEdit_IOMapping
            // 
            resources.ApplyResources(this.checkEdit_IOMapping, "checkEdit_IOMapping");
            this.checkEdit_IOMapping.Name = "checkEdit_IOMapping";
            this.checkEdit_IOMapping.Properties.AccessibleDescription = resources.GetString("checkEdit_IOMapping.Properties.AccessibleDescription");
            this.checkEdit_IOMapping.Properties.AccessibleName = resources.GetString("checkEdit_IOMapping.Properties.AccessibleName");
            this.checkEdit_IOMapping.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("checkEdit_IOMapping.Properties.Appearance.Font")));
            this.checkEdit_IOMapping.Properties.Appearance.FontSizeDelta = ((int)(resources.GetObject("checkEdit_IOMapping.Properties.Appearance.FontSizeDelta")));
            this.checkEdit_IOMapping.Properties.Appearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("checkEdit_IOMapping.Properties.Appearance.FontStyleDelta")));
            this.checkEdit_IOMapping.Properties.Appearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("checkEdit_IOMapping.Properties.Appearance.GradientMode")));
            this.checkEdit_IOMapping.Properties.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("checkEdit_IOMapping.Properties.Appearance.Image")));
            this.checkEdit_IOMapping.Properties.Appearance.Options.UseFont = true;
            this.checkEdit_IOMapping.Properties.AutoHeight = ((bool)(resources.GetObject("checkEdit_IOMapping.Properties.AutoHeight")));
            this.checkEdit_IOMapping.Properties.Caption = resources.GetString("checkEdit_IOMapping.Properties.Caption");
            this.checkEdit_IOMapping.Properties.DisplayValueChecked = resources.GetString("checkEdit_IOMapping.Properties.DisplayValueChecked");
            this.checkEdit_IOMapping.Properties.DisplayValueGrayed = resources.GetString("checkEdit_IOMapping.Properties.DisplayValueGrayed");
            this.checkEdit_IOMapping.Properties.DisplayValueUnchecked = resources.GetString("checkEdit_IOMapping.Properties.DisplayValueUnchecked");
            this.checkEdit_IOMapping.CheckedChanged += new System.EventHandler(this.checkEdit_IOMapping_CheckedChanged);
            // 
            // checkEdit_Master_General
            // 
            resources.ApplyResources(this.checkEdit_Master_General, "checkEdit_Master_General");
            this.checkEdit_Master_General.Name = "checkEdit_Master_General";
            this.checkEdit_Master_General.Properties.AccessibleDescription = resources.GetString("checkEdit_Master_General.Properties.AccessibleDescription");
            this.checkEdit_Master_General.Properties.AccessibleName = resources.GetString("checkEdit_Master_General.Properties.AccessibleName");
            this.checkEdit_Master_General.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("checkEdit_Master_General.Properties.Appearance.Font")));
            this.checkEdit_Master_General.Properties.Appearance.FontSizeDelta = ((int)(resources.GetObject("checkEdit_Master_General.Properties.Appearance.FontSizeDelta")));
            this.checkEdit_Master_General.Properties.Appearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("checkEdit_Master_General.Properties.Appearance.FontStyleDelta")));
            this.checkEdit_Master_General.Properties.Appearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("checkEdit_Master_General.Properties.Appearance.GradientMode")));
            this.checkEdit_Master_General.Properties.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("checkEdit_Master_General.Properties.Appearance.Image")));
            this.checkEdit_Master_General.Properties.Appearance.Options.UseFont = true;
            this.checkEdit_Master_General.Properties.AutoHeight = ((bool)(resources.GetObject("checkEdit_Master_General.Properties.AutoHeight")));
            this.checkEdit_Master_General.Properties.Caption = resources.GetString("checkEdit_Master_General.Properties.Caption");
            this.checkEdit_Master_General.Properties.DisplayValueChecked = resources.GetString("checkEdit_Master_General.Properties.DisplayValueChecked");
            this.checkEdit_Master_General.Properties.DisplayValueGrayed = resources.GetString("checkEdit_Master_General.Properties.DisplayValueGrayed");
            this.checkEdit_Master_General.Properties.DisplayValueUnchecked = resources.GetString("checkEdit_Master_General.Properties.DisplayValueUnchecked");
            this.checkEdit_Master_General.CheckedChanged += new System.EventHandler(this.checkEdit_Master_General_CheckedChanged);
            // 
            // checkEdit_MasterConfiguration
            // 
            resources.ApplyResources(this.checkEdit_MasterConfiguration, "checkEdit_MasterConfiguration");
            this.checkEdit_MasterConfiguration.Name = "checkEdit_MasterConfiguration";
            this.checkEdit_MasterConfiguration.Properties.AccessibleDescription = resources.GetString("checkEdit_MasterConfiguration.Properties.AccessibleDescription");
            this.checkEdit_MasterConfiguration.Properties.AccessibleName = resources.GetString("checkEdit_MasterConfiguration.Properties.AccessibleName");
            this.checkEdit_MasterConfiguration.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("checkEdit_MasterConfiguration.Properties.Appearance.Font")));
            this.checkEdit_MasterConfiguration.Properties.Appearance.FontSizeDelta = ((int)(resources.GetObject("checkEdit_MasterConfiguration.Properties.Appearance.FontSizeDelta")));
            this.checkEdit_MasterConfiguration.Properties.Appearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("checkEdit_MasterConfiguration.Properties.Appearance.FontStyleDelta")));
            this.checkEdit_MasterConfiguration.Properties.Appearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("checkEdit_MasterConfiguration.Properties.Appearance.GradientMode")));
            this.checkEdit_MasterConfiguration.Properties.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("checkEdit_MasterConfiguration.Properties.Appearance.Image")));
            this.checkEdit_MasterConfiguration.Properties.Appearance.Options.UseFont = true;
            this.checkEdit_MasterConfiguration.Properties.AutoHeight = ((bool)(resources.GetObject("checkEdit_MasterConfiguration.Properties.AutoHeight")));
            this.checkEdit_MasterConfiguration.Properties.Caption = resources.GetString("checkEdit_MasterConfiguration.Properties.Caption");
            this.checkEdit_MasterConfiguration.Properties.DisplayValueChecked = resources.GetString("checkEdit_MasterConfiguration.Properties.DisplayValueChecked");
            this.checkEdit_MasterConfiguration.Properties.DisplayValueGrayed = resources.GetString("checkEdit_MasterConfiguration.Properties.DisplayValueGrayed");
            this.checkEdit_MasterConfiguration.Properties.DisplayValueUnchecked = resources.GetString("checkEdit_MasterConfiguration.Properties.DisplayValueUnchecked");
            this.checkEdit_MasterConfiguration.CheckedChanged += new System.EventHandler(this.checkEdit_MasterConfiguration_CheckedChanged);
            // 
            // checkEdit_Topology
            // 
            resources.ApplyResources(this.checkEdit_Topology, "checkEdit_Topology");
            this.checkEdit_Topology.Name = "checkEdit_Topology";
            this.checkEdit_Topology.Properties.AccessibleDescription = resources.GetString("checkEdit_Topology.Properties.AccessibleDescription");
            this.checkEdit_Topology.Properties.AccessibleName = resources.GetString("checkEdit_Topology.Properties.AccessibleName");
            this.checkEdit_Topology.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("checkEdit_Topology.Properties.Appearance.Font")));
            this.checkEdit_Topology.Properties.Appearance.FontSizeDelta = ((int)(resources.GetObject("checkEdit_Topology.Properties.Appearance.FontSizeDelta")));
            this.checkEdit_Topology.Properties.Appearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("checkEdit_Topology.Properties.Appearance.FontStyleDelta")));
            this.checkEdit_Topology.Properties.Appearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("checkEdit_Topology.Properties.Appearance.GradientMode")));
            this.checkEdit_Topology.Properties.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("checkEdit_Topology.Properties.Appearance.Image")));
            this.checkEdit_Topology.Properties.Appearance.Options.UseFont = true;
            this.checkEdit_Topology.Properties.AutoHeight = ((bool)(resources.GetObject("checkEdit_Topology.Properties.AutoHeight")));
            this.checkEdit_Topology.Properties.Caption = resources.GetString("checkEdit_Topology.Properties.Caption");
            this.checkEdit_Topology.Properties.DisplayValueChecked = resources.GetString("checkEdit_Topology.Properties.DisplayValueChecked");
            this.checkEdit_Topology.Properties.DisplayValueGrayed = resources.GetString("checkEdit_Topology.Properties.DisplayValueGrayed");
            this.checkEdit_Topology.Properties.DisplayValueUnchecked = resources.GetString("checkEdit_Topology.Properties.DisplayValueUnchecked");
            this.checkEdit_Topology.CheckedChanged += new System.EventHandler(this.checkEdit_Topology_CheckedChanged);
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.btnPrint, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.btnCancel, 2, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // btnPrint
            // 
            resources.ApplyResources(this.btnPrint, "btnPrint");
            this.btnPrint.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnPrint.Appearance.Font")));
            this.btnPrint.Appearance.FontSizeDelta = ((int)(resources.GetObject("btnPrint.Appearance.FontSizeDelta")));
            this.btnPrint.Appearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("btnPrint.Appearance.FontStyleDelta")));
            this.btnPrint.Appearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("btnPrint.Appearance.GradientMode")));
            this.btnPrint.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("btnPrint.Appearance.Image")));
            this.btnPrint.Appearance.Options.UseFont = true;
            this.btnPrint.Name = "btnPrint";
            this.btnPrint.Click += new System.EventHandler(this.simpleButton_Print_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnCancel.Appearance.Font")));
            this.btnCancel.Appearance.FontSizeDelta = ((int)(resources.GetObject("btnCancel.Appearance.FontSizeDelta")));
            this.btnCancel.Appearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("btnCancel.Appearance.FontStyleDelta")));
            this.btnCancel.Appearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("btnCancel.Appearance.GradientMode")));
            this.btnCancel.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("btnCancel.Appearance.Image")));
            this.btnCancel.Appearance.Options.UseFont = true;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Click += new System.EventHandler(this.simpleButton_Cancel_Click);
            // 
            // PrintForm
            // 
            resources.ApplyResources(this, "$this");
            this.Appearance.FontSizeDelta = ((int)(resources.GetObject("PrintForm.Appearance.FontSizeDelta")));
            this.Appearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("PrintForm.Appearance.FontStyleDelta")));
            this.Appearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("PrintForm.Appearance.GradientMode")));
            this.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("PrintForm.Appearance.Image")));
            this.Appearance.Options.UseFont = true;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "PrintForm";
            this.ShowIcon = false;
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.PrintForm_KeyDown);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit_InitCommands.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit_DistributedClock.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit_Slave_IOMapping.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit_Slave_General.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit_SlaveConfiguration.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit_IOMapping.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit_Master_General.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit_MasterConfiguration.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit_Topology.Properties)).EndInit();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
