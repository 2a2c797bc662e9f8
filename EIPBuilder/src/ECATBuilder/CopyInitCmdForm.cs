/*
 * Lets the user copy the init command sections of one slave device's INI file into the INI files
 * of other network nodes of the same device type. CopyInitCmdAttach must be called before the form
 * loads, because ShowCopyList and btnOk_Click rely on the node ID, identity values and source INI
 * it stores. On load, every other node whose INI has the same vendor ID, product code and revision
 * number becomes a row in the tree list. On OK, the source commands are collected once by
 * CheckDeviceIniCmd, then each checked node's INI is checked for conflicting commands by
 * IsReplaceSameInitCmd and written by CopyInitCmd.
 */
using DevExpress.XtraEditors;
using Resource.Resx;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DevExpress.XtraTreeList.Nodes;

namespace ECATBuilder
{
    public partial class CopyInitCmdForm : Form
    {
        /// <summary>
        /// Node being copied from; ShowCopyList shows it in the label and leaves it out of the tree
        /// list.
        /// </summary>
        private uint NodeID;
        /// <summary>
        /// Identity of the source device, matched by CheckSameDevice against each candidate INI.
        /// </summary>
        private int currVendorID;
        private int currProCode;
        private int currRevNum;
        /// <summary>
        /// Source INI whose InitCmdSections are read and copied to the checked nodes.
        /// </summary>
        private Delta.IO.Ini DeviceIni;
        /// <summary>
        /// Column positions in the tree list rows built by ShowCopyList: 0 is the node ID and 2 is
        /// the INI name, with the node name at 1.
        /// </summary>
        private static int CURR_NODEID = 0;
        private static int CURR_ININAME = 2;

        public CopyInitCmdForm()
        {
            InitializeComponent();
        }

        public void CopyInitCmdAttach(uint? nodeID, Delta.IO.Ini deviceIni, int vendorId, int proCode, int revNum)
        {
            // Reading Value throws InvalidOperationException when nodeID is null, so a node ID is
            // required.
            NodeID = nodeID.Value;
            DeviceIni = deviceIni;
            currVendorID = vendorId;
            currProCode = proCode;
            currRevNum = revNum;
        }

        private void CopyInitCmdForm_Load(object sender, EventArgs e)
        {
            ShowCopyList();
        }

        private bool CheckSameDevice(string file)
        {
            // The INI path is the project folder plus "\~", the given name and ".ini".
            string iniPath = EIPBuilder.Utility.ProjectInfo.ProjectPath + "\\~" + file + ".ini";
            Delta.IO.Ini device = new Delta.IO.Ini(iniPath);
            // Missing keys read as 0, so a file lacking these keys matches only when the stored
            // source values are also 0.
            int vendorID = device.ReadInteger("Vendor", "Id", 0);
            int proCode = device.ReadInteger("Device", "ProductCode", 0);
            int revNum = device.ReadInteger("Device", "RevisionNo", 0);
            if (vendorID == currVendorID && proCode == currProCode && revNum == currRevNum)
            {
                return true;
            }
            return false;
        }

        private void ShowCopyList()
        {
            lbNodeID.Text = MultiLanguage.GetString("ECATSlave","CurrentNodeID") + ": " + NodeID;
            EIPBuilder.NetworkNode.BaseOperator networkOperator = EIPBuilder.Utility.ProjectInfo.GetOperator();
            foreach (int nodeId in networkOperator.GetAllNodeId())
            {
                EIPBuilder.NetworkNode.NodeInfo nodeInfo = networkOperator.GetNode(nodeId);
                // The cast throws InvalidCastException if a node's NodeBase is not a NodeECAT.
                NodeECAT nodeECAT = (NodeECAT)nodeInfo.NodeBase;
                // The module's CreateTime string is used as the INI file name for this node and is
                // kept in the row's third column for btnOk_Click.
                string iniName = nodeInfo.CpuModule.CreateTime;
                bool isSame = CheckSameDevice(iniName);
                if (isSame)
                {
                    // Matching devices other than the source become top-level rows with no parent.
                    if (nodeECAT.NodeId != NodeID)
                        treeList_CopyInitCmd.AppendNode(new object[] { nodeECAT.NodeId, nodeInfo.NodeName, iniName }, null);
                }
            }
        }

        private void CopyInitCmdForm_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview is set on the form, so these keys reach this handler even while a child
            // control has focus.
            if (e.KeyData == Keys.Escape)
                this.Close();
            if (e.KeyData == Keys.Enter)
                btnOk.PerformClick();
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // Built once and shared by every checked node, since it comes only from the source
            // INI.
            Dictionary<string, string[]> DeviceDic = CheckDeviceIniCmd();
            foreach (TreeListNode node in treeList_CopyInitCmd.GetAllCheckedNodes())
            {
                string curNodeID = node.GetValue(CURR_NODEID).ToString();
                string curIni = node.GetValue(CURR_ININAME).ToString();
                string iniPath = EIPBuilder.Utility.ProjectInfo.ProjectPath + "\\~" + curIni + ".ini";
                Delta.IO.Ini ini = new Delta.IO.Ini(iniPath);
                // True means the target already holds a command with the same index and subindex
                // but different values, so the user is asked before it is overwritten.
                bool isReplace = IsReplaceSameInitCmd(ini, DeviceDic);
                if (isReplace)
                {
                    DialogResult rlt = XtraMessageBox.Show(MultiLanguage.GetString("ECATSlave", "CopyInitCmd") + "!\n" + MultiLanguage.GetString("ECATSlave", "ReplaceInitCmd") + " (" + curNodeID + ") ?",
                                                           "ECAT Builder", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
                    // Cancel skips only this node; the loop goes on with the remaining checked
                    // nodes.
                    if (rlt == DialogResult.OK)
                        CopyInitCmd(ini, DeviceDic);
                }
                else
                {
                    CopyInitCmd(ini, DeviceDic);
                }
            }
        }

        private void CopyInitCmd(Delta.IO.Ini ini, Dictionary<string, string[]> DeviceDic)
        {
            // Section list of the target as it was before any change; sections appended below are
            // not added to this array.
            string[] allSection = ini.ReadString("Device", "InitCmdSections", "", 1000).Split(',');
            //proecess userinitcmd
            foreach (KeyValuePair<string, string[]> curCmd in DeviceDic)
            {
                // Array layout from CheckDeviceIniCmd: 0 section, 1 symbol, 2 transition, 3 index,
                // 4 subindex, 5 type, 6 data, 7 native flag, 8 Ccs, 9 comment, 10 CompleteAccess.
                string[] ingInit = curCmd.Value;
                string curSection = ingInit[0];
                string curSymbol = ingInit[1];
                string curTransition = ingInit[2];
                string curIndex = ingInit[3];
                string curSubIndex = ingInit[4];
                string curType = ingInit[5];
                string curData = ingInit[6];
                string curNative = ingInit[7];
                string curCcs = ingInit[8];
                string curComment = ingInit[9];
                string curComplete = ingInit[10];
               
                // Commands whose native flag is "T" are written into their section as is, without
                // clearing it or touching the section list.
                if (curNative != "T")
                {
                    if (allSection.Contains(curSection))
                    {
                        // Deleting first drops any keys of the old section that are not rewritten
                        // below.
                        ini.DeleteSection(curSection);
                    }
                    else
                    {
                        string sectionList = ini.ReadString("Device", "InitCmdSections", "", 1000);
                        // The list is re-read on each pass so earlier additions are kept; for
                        // example "A,B" becomes "A,B,C" when section C is new.
                        sectionList += ("," + curSection);
                        ini.WriteString("Device", "InitCmdSections", sectionList);
                    }
                }
                ini.WriteString(curSection, "Symbol", curSymbol);
                ini.WriteString(curSection, "MyNativeInitCmd", curNative);
                ini.WriteString(curSection, "CompleteAccess", curComplete);
                ini.WriteString(curSection, "Transition", curTransition);
                ini.WriteString(curSection, "Index", curIndex);
                ini.WriteString(curSection, "SubIndex", curSubIndex);
                ini.WriteString(curSection, "Type", curType);
                ini.WriteString(curSection, "Ccs", curCcs);
                ini.WriteString(curSection, "Comment", curComment);
                ini.WriteString(curSection, "Data", curData);
            }
        }

        private bool IsReplaceSameInitCmd(Delta.IO.Ini ini, Dictionary<string, string[]> DeviceDic)
        {
            // Walks the target's sections and matches them to source commands by an
            // "Index:SubIndex" key, the same form CheckDeviceIniCmd uses.
            string[] allSection = ini.ReadString("Device", "InitCmdSections", "", 1000).Split(',');
            foreach (string curSection in allSection)
            {
                string curSymbol = ini.ReadString(curSection, "Symbol", "", 1000);
                string curIndex = ini.ReadString(curSection, "Index", "", 1000);
                string curSubIndex = ini.ReadString(curSection, "SubIndex", "", 1000);
                string curNative = ini.ReadString(curSection, "MyNativeInitCmd", "", 1000);

                if (DeviceDic.ContainsKey(curIndex + ":" + curSubIndex))
                {

                    if (curNative == "T")
                    {
                        // Native commands are compared only when their symbol contains "Edit" or
                        // "Remove", and then only by Data.
                        if (!curSymbol.Contains("Edit") && !curSymbol.Contains("Remove"))
                            continue;

                        string curData = ini.ReadString(curSection, "Data", "", 1000);
                        // The source value comes from the section of the same name in DeviceIni.
                        string sdData = DeviceIni.ReadString(curSection, "Data", "", 1000);

                        if (curData != sdData)
                            return true;
                    }
                    else
                    {
                        string curData = ini.ReadString(curSection, "Data", "", 1000);
                        string sdData = DeviceIni.ReadString(curSection, "Data", "", 1000);

                        string curCcs = ini.ReadString(curSection, "Ccs", "", 1000);
                        string sdCcc = DeviceIni.ReadString(curSection, "Ccs", "", 1000);

                        string curCompleteAccess = ini.ReadString(curSection, "CompleteAccess", "", 1000);
                        string sdCompleteAccess = DeviceIni.ReadString(curSection, "CompleteAccess", "", 1000);

                        string curTransition = ini.ReadString(curSection, "Transition", "", 1000);
                        string sdTransition = DeviceIni.ReadString(curSection, "Transition", "", 1000);
                        // Non-native commands count as different if any of Data, Ccs,
                        // CompleteAccess or Transition differs; the first difference ends the
                        // search.
                        if (curData != sdData || curCcs != sdCcc || curCompleteAccess != sdCompleteAccess || curTransition != sdTransition)
                            return true;
                    }
                }
            }
            // False when no shared index and subindex pair holds different values, so copying
            // needs no confirmation.
            return false;
        }

        private Dictionary<string, string[]> CheckDeviceIniCmd()
        {
            Dictionary<string, string[]> rlt = new Dictionary<string, string[]>();
            string[] allSection = DeviceIni.ReadString("Device", "InitCmdSections", "", 1000).Split(',');
            //proecess userinitcmd
            foreach (string curSection in allSection)
            {
                // Captures all eleven keys of a source section so CopyInitCmd can rewrite it
                // without reading DeviceIni again.
                string[] curCmd = new string[11];
                curCmd[0] = curSection;
                curCmd[1] = DeviceIni.ReadString(curSection, "Symbol", "", 1000);
                curCmd[2] = DeviceIni.ReadString(curSection, "Transition", "", 1000);
                curCmd[3] = DeviceIni.ReadString(curSection, "Index", "", 1000);
                curCmd[4] = DeviceIni.ReadString(curSection, "SubIndex", "", 1000);
                curCmd[5] = DeviceIni.ReadString(curSection, "Type", "", 1000);
                curCmd[6] = DeviceIni.ReadString(curSection, "Data", "", 1000);
                curCmd[7] = DeviceIni.ReadString(curSection, "MyNativeInitCmd", "", 1000);
                curCmd[8] = DeviceIni.ReadString(curSection, "Ccs", "", 1000);
                curCmd[9] = DeviceIni.ReadString(curSection, "Comment", "", 1000);
                curCmd[10] = DeviceIni.ReadString(curSection, "CompleteAccess", "", 1000);

                // Keyed by index and subindex, so Index "10" with SubIndex "2" gives "10:2"; a
                // second section with the same pair makes Add throw ArgumentException.
                rlt.Add(curCmd[3] + ":" + curCmd[4], curCmd);
            }
            return rlt;
        }

        private void checkBox_All_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBox_All.Checked)
            {
                // Rows are appended without parents, so this node list holds every row in the
                // tree.
                foreach (TreeListNode curNode in treeList_CopyInitCmd.GetNodeList())
                {
                    curNode.Checked = true;
                }
            }
            else
            {
                foreach (TreeListNode curNode in treeList_CopyInitCmd.GetNodeList())
                {
                    curNode.Checked = false;
                }
            }
        }

        /// <summary>
        /// Raised by cultureManager1, which manages this form, when the application UI culture
        /// changes.
        /// </summary>
        private void cultureManager1_UICultureChanged(System.Globalization.CultureInfo newCulture)
        {
            System.Globalization.CultureInfo currentCulture = Infralution.Localization.CultureManager.ApplicationUICulture;
        }
    }
}
