/*
 * Scans the ECAT network, shows each device it finds in a tree list, and can then rebuild the
 * project's network from those devices. bt_Scan_Click fills ScanDataList through ECATComm, gives
 * each device a slave id, and uses IsEsiFileExist to look it up in ESICache.xml. Each row keeps
 * its ScanInfo object in a hidden column. bt_Join_Click reads the rows back, checks them, removes
 * every non-master node, adds one station per row and connects each station to node 0. A scan has
 * to happen before Join, because Join works only on the rows in the tree list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
using System.Windows.Forms;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraEditors;
using EIPBuilder.NetworkNode;
using EIPBuilder.Utility;

namespace ECATBuilder
{
    public partial class ECATScanForm : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// Positions in the object array that bt_Scan_Click appends for each row. They must match
        /// the column order set in InitializeComponent (IsExist 5, MyData 6, DeviceIdx 7), because
        /// bt_Join_Click reads cells by index through GetValue.
        /// </summary>
        static private int SCAN_COL_IS_EXIST = 5;
        static private int SCAN_COL_MY_DATA = 6;
        static private int SCAN_COL_DEVICE_INDEX = 7;
        /// <summary>
        /// ScanDataList is cleared and refilled on each scan. Join uses mainForm and Operator, and
        /// only the one-argument constructor sets them.
        /// </summary>
        private ECATBuilder.Communication.ECATCommunication ECATComm;
        private List<ECATBuilder.Communication.ScanInfo> ScanDataList;
        private EIPBuilder.EIP.MainForm mainForm;
        BaseOperator Operator;

        public ECATScanForm()
        {
            InitializeComponent();

            ECATComm = new Communication.ECATCommunication();
            ScanDataList = new List<ECATBuilder.Communication.ScanInfo>();
        }

        public ECATScanForm(Form callingForm) : this()
        {
            // The cast uses "as", so a calling form that is not a MainForm leaves mainForm null.
            mainForm = callingForm as EIPBuilder.EIP.MainForm;
            Operator = ProjectInfo.GetOperator();
        }

        private void ECATScanForm_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview is set in InitializeComponent, so the form gets Escape even when a child
            // control has focus.
            if (e.KeyData == Keys.Escape)
            {
                this.Close();
            }
        }

        /// <summary>
        /// Looks up a scanned device in ESICache.xml under the project path. It returns false if no
        /// Vendor entry matches vendorId. Otherwise it returns true at the first Device whose
        /// VendorID, ProductCode and RevisionNo all match. The ref outputs keep the caller's
        /// defaults for any field the cache lacks.
        /// </summary>
        bool IsEsiFileExist(uint vendorId, uint productCode, uint revisionNo, ref string vendorName, ref string modelName, ref string deviceIdx)
        {
            using (XmlTextReader xmlReader = new XmlTextReader(ProjectInfo.EcatProjectPath + "\\ESICache.xml"))
            {
                // With XmlResolver set to null, the reader does not resolve external references
                // found in the cache file.
                xmlReader.XmlResolver = null;
                xmlReader.MoveToContent();
                XPathDocument doc = new XPathDocument(xmlReader.ReadSubtree());
                XPathNavigator nav = doc.CreateNavigator();

                XPathNodeIterator iter;
                // The loop keeps going after a match, so if several Vendor entries match, the name
                // from the last one wins. IDs are compared as decimal text, so vendorId 2 matches
                // "2" but not "0x2".
                iter = nav.Select("ESICache/Vendors/Vendor");
                bool bIsFound = false;
                while (iter.MoveNext())
                {
                    if (iter.Current != null)
                    {
                        XPathNavigator v = iter.Current;
                        XPathNavigator n = v.SelectSingleNode("VendorID");
                        if (n != null)
                        {
                            if (n.Value == vendorId.ToString())
                            {
                                bIsFound = true;

                                n = v.SelectSingleNode("VendorName");
                                if (n != null)
                                {
                                    vendorName = n.Value;
                                }
                            }
                        }
                    }
                }

                // With no matching vendor, device entries are never searched.
                if (bIsFound == false)
                {
                    return false;
                }

                // Device entries are matched on VendorID, ProductCode and RevisionNo, so a device
                // of another vendor with the same codes does not match.
                iter = nav.Select("ESICache/Devices/Device");
                while (iter.MoveNext())
                {
                    if (iter.Current != null)
                    {
                        XPathNavigator d = iter.Current;
                        XPathNavigator n = d.SelectSingleNode("ProductCode");
                        if (n != null && d.SelectSingleNode("VendorID")?.Value == vendorId.ToString())
                        {
                            if (n.Value == productCode.ToString())
                            {
                                n = d.SelectSingleNode("RevisionNo");
                                if (n != null)
                                {
                                    // The first device that matches on all three codes sets
                                    // modelName and deviceIdx and ends the search.
                                    if (n.Value == revisionNo.ToString())
                                    {
                                        n = d.SelectSingleNode("Name");
                                        if (n != null)
                                        {
                                            modelName = n.Value;
                                        }
                                        n = d.SelectSingleNode("DeviceIdx");
                                        if (n != null)
                                        {
                                            deviceIdx = n.Value;
                                        }

                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }

                // Reached only when the vendor exists but no device matches.
                xmlReader.Close();
                return false;
            }
        }

        private void bt_Scan_Click(object sender, EventArgs e)
        {
            // Closes any wait form still open before showing a new one.
            if (this.splashScreenManager.IsSplashFormVisible)
            {
                this.splashScreenManager.CloseWaitForm();
            }
            this.splashScreenManager.ShowWaitForm();
            this.splashScreenManager.SetWaitFormDescription(Resource.Resx.MultiLanguage.GetString("ECATScan", "ScanECATDevice") + "...");

            // Clearing first keeps earlier scan results from mixing with the new ones, since
            // ScanECATNetwork adds into the given list.
            ScanDataList.Clear();
            bool bRetC = ECATComm.ScanECATNetwork(ScanDataList);
            // On failure the tree list keeps the rows from the previous scan, because nodes are
            // cleared only after a scan succeeds.
            if (bRetC == false)
            {
                this.splashScreenManager.CloseWaitForm();
                XtraMessageBox.Show(Resource.Resx.MultiLanguage.GetString("ECATScan", "ScanError") + ": " + ECATComm.GetLastError(), 
                    "ECAT Builder", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            this.splashScreenManager.CloseWaitForm();

            // Update treelist
            this.treeList_Scan.ClearNodes();
            // An empty scan leaves the tree empty, so a later Join shows the NoScanData warning.
            if (ScanDataList.Count == 0)
            {
                XtraMessageBox.Show(Resource.Resx.MultiLanguage.GetString("ECATScan", "ScanNothing") + "!", 
                    "ECAT Builder", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // Slave ids are numbered from 1001 in scan order. The third device found gets 1003.
            uint h = 1001;
            foreach (var v in ScanDataList)
            {
                string sVendorName = "-";
                string sModelName = "-";
                string sDeviceIdx = "-1";
                // If the cache has no match, the defaults "-", "-" and "-1" stay, and bIdExist is
                // false, which stops Join for this row.
                bool bIdExist = IsEsiFileExist(v.VendorId, v.ProductCode, v.RevisionNo, ref sVendorName, ref sModelName, ref sDeviceIdx);
                bool bIsAutoId = true;                

                // The id is written onto the ScanInfo object itself. That object goes into the
                // MyData column, so Join reads the same id.
                v.SlaveId = h++;
                // Model name, slave id, vendor, product code, revision, is existed, my custom data, device index
                treeList_Scan.AppendNode(new object[] 
                { 
                    sModelName, 
                    (bIsAutoId == false) ? v.SlaveId.ToString() : v.SlaveId.ToString() + " (auto)", 
                    sVendorName,
                    "0x" + v.ProductCode.ToString("X") + "(" + v.ProductCode.ToString() + ")",
                    "0x" + v.RevisionNo.ToString("X") + "(" + v.RevisionNo.ToString() + ")",
                    bIdExist,
                    v,
                    sDeviceIdx
                }, null);
            }
        }

        private void bt_Join_Click(object sender, EventArgs e)
        {
            if (this.treeList_Scan.Nodes.Count == 0)
            {
                XtraMessageBox.Show(Resource.Resx.MultiLanguage.GetString("ECATScan", "NoScanData") + "!", 
                    "ECAT Builder", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            List<uint> ids = new List<uint>();

            // This first pass checks every row before anything in the project changes. A single
            // row without an ESI entry ends Join with no changes made.
            foreach (TreeListNode row in this.treeList_Scan.Nodes)
            {
                var info = row.GetValue(SCAN_COL_MY_DATA) as Communication.ScanInfo;
                if (info != null)
                {
                    ids.Add(info.SlaveId);

                    bool bIsExist = (bool)row.GetValue(SCAN_COL_IS_EXIST);
                    if (bIsExist == false)  // If ESI file does not exist, show it
                    {
                        XtraMessageBox.Show(Resource.Resx.MultiLanguage.GetString("ECATScan", "NoESIFile")+": \n" + 
                            Resource.Resx.MultiLanguage.GetString("ECATScan", "Vendor")+" = " + row.GetValue(2) + "\n" +
                            Resource.Resx.MultiLanguage.GetString("ECATScan", "Product") + " = " + row.GetValue(3) + "\n" +
                            Resource.Resx.MultiLanguage.GetString("ECATScan", "Revision") + " = " + row.GetValue(4),
                            "ECAT Builder", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }
            }

            // GroupBy on the ids finds any slave id that appears more than once.
            bool bIsDuplicate = ids.GroupBy(n => n).Any(c => c.Count() > 1);    // Find duplicate item
            if (bIsDuplicate == true)   // If find duplicate slave id
            {
                // The first repeated group holds copies of a single id, so element 0 is that id.
                List<uint> duplicateSlaveIds = ids.GroupBy(n => n).First(c => c.Count() > 1)
                      .ToList();

                XtraMessageBox.Show(Resource.Resx.MultiLanguage.GetString("ECATScan", "DuplicateSlave") + " id: \n" + "Id = " + duplicateSlaveIds[0], "ECAT Builder", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Choosing No leaves the project as it was. Nodes are removed only after Yes.
            DialogResult rv = XtraMessageBox.Show(Resource.Resx.MultiLanguage.GetString("ECATScan", "ReplaceNetwork") + "?", "ECAT Builder", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (rv == DialogResult.No)
            {
                return;
            }

            // Remove all nodes except master
            var nodeIdList = Operator.GetAllNodeId();
            foreach (int w in nodeIdList)
            {
                NodeInfo node = Operator.GetNode(w);
                // Master nodes are kept, and new stations are connected to node 0.
                if (node.IsMaster == false)
                {
                    Operator.RemoveNode(w);
                }
            }
            // Clear DI/AI tag mapping dictionary
            TagForIsp.ClearIOMappingDic();

            // Add node after scanning
            foreach (TreeListNode row in this.treeList_Scan.Nodes)
            {
                // This second pass adds the rows in tree order, so stations are created in slave
                // id order.
                var info = row.GetValue(SCAN_COL_MY_DATA) as Communication.ScanInfo;
                if (info != null)
                {
                    // The key is the device index, an underscore, then vendor, product and
                    // revision joined with no separators. For example, index "3", vendor 2,
                    // product 26 and revision 1 give "3_2261".
                    string nodeName = row.GetValue(SCAN_COL_DEVICE_INDEX) + "_"+info.VendorId.ToString() + info.ProductCode.ToString() + info.RevisionNo.ToString();
                    // Find with searchAllChildren set to true searches the whole product tree, and
                    // only the first match is used.
                    TreeNode[] foundNodes = mainForm.GetProdListForm().GetProductList().Nodes.Find(nodeName, true);
                    object[] args = new object[1];
                    // The slave id is the only argument passed to AddStation.
                    args[0] = info.SlaveId;
                    int id = mainForm.AddStation(foundNodes[0], args);
                    // On -1 the method returns at once. Nodes already removed stay removed,
                    // stations added earlier stay in place, and the form stays open.
                    if (id == -1)   // Error occur
                    {
                        XtraMessageBox.Show(Resource.Resx.MultiLanguage.GetString("ECATScan", "ErrorOccur") + "!", 
                            "ECAT Builder", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }

                    // Connects the new station to node 0 as a CPU-type module.
                    Operator.AddConnection(0, id, ModuleType.CPU, 0, false, -1);                                
                }
            }
            // The form closes only after every row has been added.
            this.Close();
        }

        private void treeList_Scan_CustomDrawNodeCheckBox(object sender, DevExpress.XtraTreeList.CustomDrawNodeCheckBoxEventArgs e)
        {
            
        }

        private void treeList_Scan_BeforeCheckNode(object sender, DevExpress.XtraTreeList.CheckNodeEventArgs e)
        {
            
        }

        /// <summary>
        /// Closes the form without changing the project.
        /// </summary>
        private void bt_Cancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void cultureManager1_UICultureChanged(System.Globalization.CultureInfo newCulture)
        {
            var x = Infralution.Localization.CultureManager.ApplicationUICulture;
        }
    }
}
