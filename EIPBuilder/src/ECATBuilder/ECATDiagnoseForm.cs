/*
 * Compares the slaves configured in the project (the SW tree list) with the slaves found by
 * scanning the EtherCAT network (the HW tree list), and warns when they differ. The constructor
 * fills the SW list once from per-node ini files, then fills the HW list from a scan, then
 * compares the two. Refresh repeats only the scan and the comparison. Each row keeps its raw
 * values in a hidden last column, which CheckTopology reads back by column index. Because of this,
 * the designer's column order and the index constants must stay in step. Model and vendor names
 * for scanned slaves come from a lookup in an ESI cache XML file.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using System.Xml.XPath;

using DevExpress.XtraEditors;
using DevExpress.XtraTreeList.Nodes;

using EIPBuilder.Utility;
using EIPBuilder.NetworkNode;
using ECATBuilder.Communication;

namespace ECATBuilder
{
    public partial class ECATDiagnoseForm : XtraForm
    {
        private BaseOperator Operator;
        private ECATCommunication ECATComm;

        //SW: on software
        //HW: on hardware
        private static int SW_COL_MY_DATA = 5;
        /// <summary>
        /// These are zero-based indexes into the value arrays that the Update methods append.
        /// Vendor is the third column, and the hidden data column is the last one: index 5 of six
        /// for SW rows and index 7 of eight for HW rows.
        /// </summary>
        private static int HW_COL_VENDOR = 2;
        private static int HW_COL_MY_DATA = 7;

        public ECATDiagnoseForm()
        {
            InitializeComponent();

            //Initial the local backend engine object.
            Operator = global::EIPBuilder.Utility.ProjectInfo.GetOperator();
            // ECATComm must be created before UpdateFromHW runs, because the scan goes through it.
            ECATComm = new ECATCommunication();

            //(1) Update the information on the software (SW)
            UpdateFromSW();

            //(2) Update the information on the hardware (HW)
            UpdateFromHW();

            //(3) Check the topology
            if (!CheckTopology())
            {
                XtraMessageBox.Show("The slaves on the software do not match the slaves on the hardware.",
                    "ECAT Builder", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Nothing runs here. The designer gives this button a DialogResult of OK, and that is what
        /// ends a modal showing.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// The SW list is not rebuilt here, so project changes made after the form opened are not
        /// reflected in the comparison.
        /// </summary>
        private void btnRefresh_Click(object sender, EventArgs e)
        {
            //(1) Update the information on the hardware (HW)
            UpdateFromHW();

            //(2) Check the topology
            if (!CheckTopology())
            {
                XtraMessageBox.Show("The slaves on the software do not match the slaves on the hardware.",
                    "ECAT Builder", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void UpdateFromSW()
        {
            var nodeIds = Operator.GetAllNodeId();

            foreach (var nodeId in nodeIds)
            {
                var node = Operator.GetNode(nodeId);

                // Master nodes are skipped, so the SW list holds only slaves, in the order
                // GetAllNodeId returns them.
                if (!node.IsMaster)
                {
                    uint slaveId = (uint)((NodeECAT)node.NodeBase).NodeId;
                    string createTime = node.CpuModule.CreateTime;
                    // Each slave's settings come from an ini file in the project folder whose name
                    // is a tilde followed by the node's CreateTime.
                    string iniPath = ProjectInfo.ProjectPath + "\\~" + createTime + ".ini";
                    Delta.IO.Ini iniFile = new Delta.IO.Ini(iniPath);

                    // Missing keys fall back to an empty string or 0, and those values are then
                    // displayed and compared as they are.
                    string slaveName = iniFile.ReadString("Device", "Type", "", 500);
                    string vendorName = iniFile.ReadString("Vendor", "Name", "", 500);
                    int productCode = iniFile.ReadInteger("Device", "ProductCode", 0);
                    int revisionNo = iniFile.ReadInteger("Device", "RevisionNo", 0);

                    // Codes are shown in hex and decimal, for example 4660 becomes "0x1234(4660)".
                    // The last element holds the vendor name as a string and the codes as ints,
                    // and CheckTopology casts them back in that order.
                    treeList_SW.AppendNode(
                        new object[] 
                        {
                            slaveName,
                            slaveId.ToString(),
                            vendorName,
                            "0x" + productCode.ToString("X") + "(" + productCode.ToString() + ")",
                            "0x" + revisionNo.ToString("X") + "(" + revisionNo.ToString() + ")",
                            new object[] { vendorName, productCode, revisionNo} 
                        }, null);
                }
            }
        }

        private void UpdateFromHW()
        {
            List<ScanInfo> scanResults = new List<ScanInfo>();

            //(1) Scan the EtherCAT and get the scan information
            bool status = ECATComm.ScanECATNetwork(scanResults);
            // On a failed scan the HW list keeps its previous rows, and the callers still run
            // CheckTopology against them.
            if (!status)
            {
                XtraMessageBox.Show(Resource.Resx.MultiLanguage.GetString("ECATMsg", "DiagnoseErr") + ": " + ECATComm.GetLastError(),
                    "ECAT Builder", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            //(2) Clear the tree list of hardware (HW) nodes
            treeList_HW.ClearNodes();

            //(3) Check
            if (scanResults.Count == 0)
            {
                XtraMessageBox.Show(Resource.Resx.MultiLanguage.GetString("ECATScan", "ScanNothing") + "!",
                    "ECAT Builder", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            //(4) Show the scan results on the tree list of hardware (HW) nodes
            uint autoId = 1001;
            foreach (var info in scanResults)
            {
                string modelName = "-", vendorName = "-", deviceIdx = "-1";
                string destSlaveId = "-";
                string L = "-";
                string M = "-";

                // The lookup's return value is not used. Where nothing matches, the "-" defaults
                // stay, though the vendor name can still be filled if only the vendor matched.
                IsEsiFileExist(info.VendorId, info.ProductCode, info.RevisionNo,
                    ref vendorName, ref modelName, ref deviceIdx);
                // isES is always true here, so the ID column always reads like "1001 (auto)". L
                // and M put "-" in the Status and Error Code columns.
                bool isES = true;

                info.SlaveId = autoId++;
                destSlaveId = isES ? info.SlaveId.ToString() + " (auto)" : info.SlaveId.ToString();

                treeList_HW.AppendNode(
                    new object[] 
                    {
                        modelName,
                        destSlaveId,
                        vendorName,
                        "0x" + info.ProductCode.ToString("X") + "(" + info.ProductCode.ToString() + ")",
                        "0x" + info.RevisionNo.ToString("X") + "(" + info.RevisionNo.ToString() + ")",
                        L,
                        M,
                        info
                    }, null);
            }
        }

        /// <summary>
        /// Reads ESICache.xml afresh on every call, and a missing or malformed file throws. IDs are
        /// compared as decimal text, so a vendorId of 2 matches "2" but not "0x2".
        /// </summary>
        private bool IsEsiFileExist(uint vendorId, uint productCode, uint revisionNo,
                    ref string vendorName, ref string modelName, ref string deviceIdx)
        {
            XmlTextReader reader = new XmlTextReader(ProjectInfo.EcatProjectPath + "\\ESICache.xml");
            // External entities and DTDs in the cache file are not resolved.
            reader.XmlResolver = null;
            reader.MoveToContent();
            XPathNavigator xnav = new XPathDocument(reader.ReadSubtree()).CreateNavigator();

            //Find vendor XML node
            XPathNodeIterator xniVendors = xnav.Select("ESICache/Vendors/Vendor");
            bool isVendorOK = false;
            // The loop does not stop at a match, so when several entries share the VendorID, the
            // last VendorName wins.
            while (xniVendors.MoveNext())
            {
                if (xniVendors.Current != null)
                {
                    XPathNavigator xnavVendor = xniVendors.Current;

                    XPathNavigator xnav1 = xnavVendor.SelectSingleNode("VendorID");
                    if (xnav1 != null && xnav1.Value == vendorId.ToString())
                    {
                        isVendorOK = true;

                        xnav1 = xnavVendor.SelectSingleNode("VendorName");
                        if (xnav1 != null)
                        {
                            vendorName = xnav1.Value;
                        }
                    }
                }
            }

            // When no vendor matches, modelName and deviceIdx keep the caller's values.
            if (!isVendorOK)
            {
                reader.Close();
                return false;
            }

            // Devices match on vendor, product code and revision; the first match fills model and
            // device index.
            XPathNodeIterator xniDevices = xnav.Select("ESICache/Devices/Device");
            while (xniDevices.MoveNext())
            {
                if (xniDevices.Current != null)
                {
                    XPathNavigator xnavDevice = xniDevices.Current;

                    XPathNavigator xnav1 = xnavDevice.SelectSingleNode("ProductCode");
                    if (xnav1 != null && xnav1.Value == productCode.ToString() && xnavDevice.SelectSingleNode("VendorID")?.Value == vendorId.ToString())
                    {
                        xnav1 = xnavDevice.SelectSingleNode("RevisionNo");
                        // A device with the same product code but a different revision is skipped,
                        // and the search goes on.
                        if (xnav1 != null && xnav1.Value == revisionNo.ToString())
                        {
                            xnav1 = xnavDevice.SelectSingleNode("Name");
                            if (xnav1 != null)
                            {
                                modelName = xnav1.Value;
                            }

                            xnav1 = xnavDevice.SelectSingleNode("DeviceIdx");
                            if (xnav1 != null)
                            {
                                deviceIdx = xnav1.Value;
                            }

                            reader.Close();
                            return true;
                        }
                    }
                }
            }

            reader.Close();
            return false;
        }

        private bool CheckTopology()
        {
            // Two empty lists count as a match.
            if (treeList_SW.Nodes.Count != treeList_HW.Nodes.Count) return false;

            //Compare each devcie
            for (int index = 0; index < treeList_SW.Nodes.Count; index++)
            {
                object[] values = treeList_SW.Nodes[index].GetValue(SW_COL_MY_DATA) as object[];
                string swVendor = (string)values[0];
                int swProductCode = (int)values[1];
                int swRevisionNo = (int)values[2];

                string hwVendor = treeList_HW.Nodes[index].GetValue(HW_COL_VENDOR) as string;
                ScanInfo hwScanValue = treeList_HW.Nodes[index].GetValue(HW_COL_MY_DATA) as ScanInfo;

                // Comparing int with uint promotes both to long. An ini value of -1 therefore
                // never equals a scanned 0xFFFFFFFF (4294967295).
                if (swVendor != hwVendor || swProductCode != hwScanValue.ProductCode ||
                    swRevisionNo != hwScanValue.RevisionNo)
                {
                    return false;
                }
            }

            return true;
        }

        private void ECATDiagnoseForm_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview is set in the designer, so Escape reaches the form even while a child
            // control has focus.
            if (e.KeyData == Keys.Escape)
            {
                Close();
            }
        }
    }
}
