/*
 * Shows the objects read from DeviceDb as a checkable two-level tree and, on OK, turns the check
 * marks into additions to and removals from NodeECAT's monitor list. ParaAttach must supply the
 * ini, database and node before the form loads, because Load builds the tree from them and
 * pre-checks each entry NodeECAT already monitors. Each root row is one object, and its child rows
 * come from CheckSubObj or, failing that, ChechBaseDataType. Check marks change only through
 * clicks: BeforeCheckNode refuses direct checkbox changes, the Click handler toggles the focused
 * node, and the start, end and cancel anchor nodes let Shift-clicks toggle ranges.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using EIPBuilder.Utility;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using Obledex.ESIPaser.EntityDataModel;
using Resource.Resx;
using Delta.Libraries.ESI;
using DevExpress.XtraSplashScreen;
using DevExpress.Utils;

namespace ECATBuilder
{
    public partial class AddSlaveParameterForm : DevExpress.XtraEditors.XtraForm
    {
        #region Protected Variables
        /// <summary>
        /// Shift-range anchors kept by treeList_Parameter_FocusedNodeChanged: m_StartNode is where
        /// a range starts, m_EndNode the last focused node, and m_CancelNode the previous Shift end
        /// whose range the next Shift-click toggles back.
        /// </summary>
        protected TreeListNode m_StartNode;
        protected TreeListNode m_EndNode;
        protected TreeListNode m_CancelNode;
        #endregion

        #region Private Variables
   
        private Delta.IO.Ini DeviceIni;
        private Obledex.ESIPaser.EntityController.ModelEsiOperator DeviceDb;
        private NodeECAT NodeECAT;
        /// <summary>
        /// Column positions in treeList_Parameter rows. CURR_INDEX and CURR_SUBINDEX are both 0
        /// because column 0 holds the object index on root rows and the sub-index on child rows; 3
        /// is the type, 5 the parent index copied onto child rows, and 6 the root stripe counter.
        /// </summary>
        private static int CURR_INDEX = 0;
        private static int CURR_SUBINDEX = 0;
        private static int CURR_DATATYPE = 3;
        private static int CURR_SUBITEM_IDX = 5;
        private static int CURR_COLORCOUNT = 6;
        /// <summary>
        /// Set after a node expands or collapses so that the next Click is swallowed once instead
        /// of toggling the row's check.
        /// </summary>
        private bool bWhenExpandDisableClick = false;
        /// <summary>
        /// Both bulk select handlers run their whole update while holding a lock on this object.
        /// </summary>
        private object _lockClickRun = new object();
        #endregion

        public AddSlaveParameterForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Must run before the form loads: Load reads DeviceIni, and building the tree needs
        /// DeviceDb and NodeECAT, which stay null until this is called.
        /// </summary>
        public void ParaAttach(Delta.IO.Ini ini, Obledex.ESIPaser.EntityController.ModelEsiOperator deviceDb , NodeECAT ECAT)
        {
            DeviceIni = ini;
            DeviceDb = deviceDb;
            this.NodeECAT = ECAT;
        }
        private void AddSlaveParameterForm_Load(object sender, EventArgs e)
        {
            int VendorId = DeviceIni.ReadInteger("Vendor", "Id", -1);
            int ProductCode = DeviceIni.ReadInteger("Device", "ProductCode", -1);
            int RevisionNo = DeviceIni.ReadInteger("Device", "RevisionNo", -1);

            CreateParameterTreeList();
        }

        #region Create TreeList
        /// <summary>
        /// Rebuilds the tree from scratch: one root tagged "root" per object with a usable index,
        /// followed by its sub-entries as children. A node starts checked when NodeECAT already
        /// monitors its index/sub-index pair, with sub-index 0 used for the root.
        /// </summary>
        private void CreateParameterTreeList()
        {
            // Counts only roots actually added and is stored in the color column, so the even/odd
            // shading in CustomDrawNodeCell alternates over the shown rows even when objects are
            // skipped.
            int CHECKCOUNT = 0;
            treeList_Parameter.ClearNodes();
            List<ObjectType> objectList = DeviceDb.GetObjectList();
            foreach (ObjectType obj in objectList)
            {
                // An object with an empty index is skipped; the listing goes on with the next one.
                int objIndex = string.IsNullOrWhiteSpace(obj.Index) ? -1 : int.Parse(obj.Index);
                if (objIndex == -1) continue;

                // Only the first name entry of the object is shown.
                string objName = obj.ObjectType_Name.FirstOrDefault().Name;

                // Name/default pairs from the object's info sub-items; CheckSubObj and
                // ChechBaseDataType match rows to them by name to fill the Value column.
                List<string[]> objSubItemArry = new List<string[]>();
                List<ObjectType_ObjectInfoType_SubItem> objSubItemList = DeviceDb.GetObjectInfoSubItemList(obj);
                if (objSubItemList != null)
                {
                    foreach (var item in objSubItemList)
                    {
                        string[] arry = new string[2];
                        arry[0] = item.Name;
                        arry[1] = item.Info_DefaultData;

                        objSubItemArry.Add(arry);
                    }
                }
                string objType = obj.Type;
                string objAccess = obj.Flags_Access;
                string objSubItem = string.Empty;

                // CheckSubObj gives null when the type has no sub-items and may give an empty list
                // when every sub-item is filtered out; in both cases the array expansion in
                // ChechBaseDataType is tried next. objSubItem receives the sub-index 0 default
                // when one matches.
                List<string[]> types = CheckSubObj(objType, objSubItemArry, ref objSubItem);

                if (types == null || types.Count == 0)
                {
                    types = ChechBaseDataType(obj.Type, objSubItemArry);
                }

                string pdoMapping = obj.Flags_PdoMapping;
                string pdoMappingStr = string.Empty;
                // "TR" is tested before "T" and "R" because such a flag contains both letters; a
                // flag matching none of the tests leaves the text empty. For example, "R" gives
                // "RX --".
                if (pdoMapping.Contains("N"))
                {

                    pdoMappingStr = "-- --";
                }
                else if (pdoMapping.Contains("TR"))
                {
                    pdoMappingStr = "RX TX";
                }
                else if (pdoMapping.Contains("T"))
                {
                    pdoMappingStr = "-- TX";
                }
                else if (pdoMapping.Contains("R"))
                {
                    pdoMappingStr = "RX --";
                }

                //檢查Type是不是列舉 如果是，TreeList的Type顯示Enum
                string myType = DeviceDb.GetMyDataType(obj);
                bool check = false;

                // Only types the parser classes as BasedOn are checked for enum entries; other
                // types keep their own name in the Type column.
                if (Obledex.ESIPaser.Utility.IsBasedDataType(myType) == (int)DataType.BasedOn)
                {
                    check = IsEnumDataType(objIndex, myType);
                }

                if (check)
                {
                    myType = "ENUM";
                }

                // -1 means "no default". DefaultData is preferred over DefaultValue; both are
                // parsed as decimal, and an empty string counts as absent.
                int DefaultData1 = -1;
                int DefaultData2 = -1;         
                if (obj.ObjectType_ObjectInfoType.FirstOrDefault() != null)
                {
                    DefaultData1 = obj.ObjectType_ObjectInfoType.FirstOrDefault().DefaultData == "" ? -1 : int.Parse(obj.ObjectType_ObjectInfoType.FirstOrDefault().DefaultData);
                    DefaultData2 = obj.ObjectType_ObjectInfoType.FirstOrDefault().DefaultValue == "" ? -1 : int.Parse(obj.ObjectType_ObjectInfoType.FirstOrDefault().DefaultValue);
                }

                // With DefaultData "16", the cell reads "16 (0x" followed by GetEvenByteLength of
                // "10" and ")". The third fallback parses the sub-index 0 default as hex, and "-"
                // remains when none applies.
                string strDefaultData1 = "-";
                if (DefaultData1 != -1)
                {
                    strDefaultData1 = DefaultData1 + " (0x" + DataHandling.GetEvenByteLength(Convert.ToString(DefaultData1, 16)) + ")";
                }
                else if (DefaultData2 != -1)
                {
                    strDefaultData1 = DefaultData2 + " (0x" + DataHandling.GetEvenByteLength(Convert.ToString(DefaultData2, 16)) + ")";
                }
                else if (objSubItemArry != null && objSubItemArry.Count != 0 && !string.IsNullOrEmpty(objSubItem))
                {
                    strDefaultData1 = objSubItem + " (0x" + DataHandling.GetEvenByteLength(Convert.ToString(Convert.ToInt32(objSubItem, 16), 16)) + ")";
                }

                // Root columns in designer order: "0x" plus the upper-case hex index (for example,
                // 4096 gives "0x1000"), the name, the PDO text with the access flag repeated three
                // times, the type, the default, an empty SubItemIdx and the stripe counter.
                TreeListNode item1 = treeList_Parameter.AppendNode(new object[] { "0x" + Convert.ToString(objIndex, 16).ToUpper(), objName, pdoMappingStr + "(" + objAccess + "," + objAccess + "," + objAccess + ")", myType, strDefaultData1, "", CHECKCOUNT }, null);
                item1.Tag = "root";
                if (NodeECAT.ExistObjectMonitorList(Convert.ToUInt32(objIndex), 0)) item1.Checked = true;
                 

                if (types != null)
                {
                    foreach (string[] row in types)
                    {
                       // Child rows hold the sub-index in column 0 and the parent's "0x" index in
                       // column 5, which bt_Ok_Click reads back; the sub-index text is parsed as
                       // decimal for the monitor lookup.
                       TreeListNode item2 =  item1.Nodes.Add(new object[] { row[0], row[1], row[2] + "(" + row[3] + "," + row[3] + "," + row[3] + ")", row[4], row[5], "0x" + Convert.ToString(objIndex, 16).ToUpper(), "" });
                       if (NodeECAT.ExistObjectMonitorList(Convert.ToUInt32(objIndex), Convert.ToUInt32(row[0]))) item2.Checked = true;
                    }
                }

                
                
                CHECKCOUNT += 1;
            }
        }

        /// <summary>
        /// Turns the sub-items of the named data type into six-column rows: sub-index, name, PDO
        /// text, access, type and value. Sub-index 0 adds no row; its default goes out through
        /// objSubItem only when the first object sub-item has the same name. Sub-items whose type
        /// is classed BasedOn are dropped here, and null is returned when the type has no
        /// sub-items.
        /// </summary>
        private List<string[]> CheckSubObj(string type, List<string[]> objSubItemArry, ref string objSubItem)
        {


            List<string[]> list = new List<string[]>();


            List<DataTypeType_SubItemType> subItemList = DeviceDb.GetDataTypeSubItemList(type);

            if (subItemList == null || subItemList.Count == 0)
            {
                return null;
            }


            foreach (DataTypeType_SubItemType subItem in subItemList)
            {
                string[] row = new string[6];
                row[0] = subItem.SubIdx;
                row[1] = subItem.Name;

                if (row[0] == "0")
                {
                    if (objSubItemArry.Count > 0)
                    {
                        string[] item = objSubItemArry.ToArray()[0];
                        if (row[1] == item[0])
                        {
                            objSubItem = item[1];
                        }
                    }                  
                }
                else
                {


                    row[3] = subItem.Flags_Access;
                    row[4] = subItem.Type;

                    if (Obledex.ESIPaser.Utility.IsBasedDataType(row[4]) != (int)DataType.BasedOn)
                    {
                        string pdoMapping = subItem.Flags_PdoMapping;
                        row[2] = string.Empty;
                        if (pdoMapping.Contains("N"))
                        {
                            row[2] = "-- --";
                        }
                        else if (pdoMapping.Contains("TR"))
                        {
                            row[2] = "RX TX";
                        }
                        else if (pdoMapping.Contains("T"))
                        {
                            row[2] += "-- TX";
                        }
                        else if (pdoMapping.Contains("R"))
                        {
                            row[2] += "RX --";
                        }

                        // Value is "-" unless an object sub-item has the same name; when several
                        // match, the last one wins.
                        row[5] = "-";
                        foreach (var item in objSubItemArry)
                        {
                            if (item[0] == row[1])
                            {
                                row[5] = item[1];
                            }
                        }

                        list.Add(row);
                    }
                }
            }


            return list;
        }


        /// <summary>
        /// Expands array-typed sub-items into one row per element. It returns null for a type that
        /// isn't BasedOn and an empty list when the type has no sub-items. Otherwise it returns
        /// rows only for sub-items that have a sub-index other than 0, a BasedOn type and array
        /// info giving an element count.
        /// </summary>
        private List<string[]> ChechBaseDataType(string objType, List<string[]> objSubItemArry)
        {
            List<string[]> list = new List<string[]>();

            if (Obledex.ESIPaser.Utility.IsBasedDataType(objType) != (int)DataType.BasedOn)
            {
                return null;
            }

            List<DataTypeType_SubItemType> subItemList = DeviceDb.GetDataTypeSubItemList(objType);

          

            if (subItemList == null)
            {
                return list;
            }


            foreach (DataTypeType_SubItemType subItem in subItemList)
            {

                string subIdx = subItem.SubIdx;
                if (subIdx == "0") continue;
                string type = subItem.Type;
                if ((Obledex.ESIPaser.Utility.IsBasedDataType(type) != (int)DataType.BasedOn)) continue;
                DataTypeType dataTypeItem = DeviceDb.GetDataType(type);

                string baseType = string.Empty;
                int elements = -1;
                int lBound = -1;

                if (dataTypeItem != null)
                {
                    baseType = dataTypeItem.BaseType;
                    DataTypeType_ArrayInfoType arrayInfoItem = DeviceDb.GetDataTypeArrayInfo(type);
                    if (arrayInfoItem != null)
                    {
                        elements = string.IsNullOrWhiteSpace(arrayInfoItem.Elements) ? -1 : int.Parse(arrayInfoItem.Elements);
                        lBound = string.IsNullOrWhiteSpace(arrayInfoItem.LBound) ? -1 : int.Parse(arrayInfoItem.LBound);
                    }

                }

                if (elements != -1)
                {
                    // Rows run from LBound over Elements entries: Elements 4 with LBound 1 gives
                    // sub-indices 1 to 4, named "Index 1" to "Index 4", each "RW" with the array's
                    // base type.
                    for (int i = lBound; i < (elements + lBound); i++)
                    {
                        string[] row = new string[6];

                        row[0] = i.ToString();
                        row[1] = "Index " + i;
                        row[2] = "-- --";
                        row[3] = "RW";
                        row[4] = baseType;
                        row[5] = "-";

                        foreach (var item in objSubItemArry)
                        {
                            if (item[0] == row[1])
                            {
                                row[5] = item[1];
                            }
                        }

                        list.Add(row);
                    }
                }


            }

            return list;
        }

        /// <summary>
        /// Splits both comma lists and pairs them by position, so "A,B" with "1,2" gives [A,1] and
        /// [B,2]; the default list must have at least as many entries as the name list.
        /// </summary>
        private List<string[]> CreateobjSubItem(string objSubName, string objSubDefaultData)
        {
            List<string[]> list = new List<string[]>();

            string[] SubName = objSubName.Split(',');
            string[] SubDefaultData = objSubDefaultData.Split(',');

            for (int i = 0; i < SubName.Length; i++)
            {
                string[] row = new string[2];

                row[0] = SubName[i];
                row[1] = SubDefaultData[i];

                list.Add(row);
            }

            return list;
        }

        /// <summary>
        /// True when DeviceDb lists at least one enum entry for the type.
        /// </summary>
        private bool IsEnumDataType(int objIndex, string myType)
        {
            List<string> enumItemList = DeviceDb.GetDataTypeEnumInfoList(myType);
            return enumItemList != null && enumItemList.Count > 0 ? true : false;
        }

        #endregion

        #region UI Event

        /// <summary>
        /// Shades every second root row so that objects stand apart from their children.
        /// </summary>
        private void treeList_Parameter_CustomDrawNodeCell(object sender, DevExpress.XtraTreeList.CustomDrawNodeCellEventArgs e)
        {
            // The root tag is tested first so that the color column, which is empty on child rows,
            // is only converted on roots.
            if (e.Node.Tag != null && e.Node.Tag.ToString().Contains("root") && Convert.ToInt32((e.Node.GetValue(CURR_COLORCOUNT)).ToString()) % 2 == 0)
            {
                Brush backbrush;
                backbrush = Brushes.Gainsboro;
                e.Graphics.FillRectangle(backbrush, e.Bounds);
            }
            (sender as DevExpress.XtraTreeList.TreeList).Painter.DefaultPaintHelper.DrawNodeCell(e);
            e.Handled = true;

        }

        /// <summary>
        /// KeyPreview is on, so these keys reach the form even while the tree has focus. Return
        /// goes through btnOk, whose DialogResult is OK, so it runs the same save path as a mouse
        /// click.
        /// </summary>
        private void AddSlaveParameterForm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Escape)
            {
                this.Close();
            }
            if (e.KeyData == Keys.Return)
            {
                btnOk.PerformClick();
            }
        }

        /// <summary>
        /// Compares the checked rows with what NodeECAT already monitors and applies only the
        /// difference: pairs no longer checked are removed first, then newly checked pairs are
        /// added with their type text.
        /// </summary>
        private void bt_Ok_Click(object sender, EventArgs e)
        {
            List<Tuple<uint, uint>> existObj = NodeECAT.GetIndexSubIndex();
            List<Tuple<uint, uint, string>> checkedObj = new List<Tuple<uint, uint, string>>();
            List<Tuple<uint, uint>> checkedObj2 = new List<Tuple<uint, uint>>();

            foreach (TreeListNode node in treeList_Parameter.GetAllCheckedNodes ())
            {
                string work;
                string subIdx;
                // Root rows yield (index, 0); child rows take the parent index from the SubItemIdx
                // column and the sub-index from column 0.
                if (node.Tag != null && node.Tag.ToString().Contains("root"))
                {
                    work = node.GetValue(CURR_INDEX).ToString();
                    subIdx = "0";
                }
                else
                {
                    work = node.GetValue(CURR_SUBITEM_IDX).ToString();
                    subIdx = node.GetValue(CURR_SUBINDEX).ToString();
                }
                // The index is parsed as hex, so the root row's "0x" index text is accepted; the
                // sub-index column holds decimal text and is parsed as decimal.
                checkedObj.Add(new Tuple<uint, uint, string>(Convert.ToUInt32(work, 16), Convert.ToUInt32(subIdx), node.GetValue(CURR_DATATYPE).ToString()));
            }

            foreach (Tuple<uint, uint,string> para in checkedObj)
            {
                checkedObj2 .Add (new Tuple<uint, uint> (para .Item1,para .Item2 ));
            }

            // Tuple equality is by value, so Except compares index/sub-index pairs and drops
            // duplicates. For example, existing {(0x6000,0),(0x6040,0)} and checked
            // {(0x6040,0),(0x607A,0)} give remove {(0x6000,0)} and add {(0x607A,0)}.
            IEnumerable<Tuple<uint, uint>> remove = existObj.Except(checkedObj2);
            IEnumerable<Tuple<uint, uint>> add = checkedObj2.Except(existObj);

            // The project is marked as changed only when the sets differ, so pressing OK without
            // changes leaves the flag as it was.
            if (remove.Count() != 0 || add.Count() !=0)
            {
                ProjectInfo.IsOperated = true;
            }

            foreach (Tuple<uint, uint> para in remove)
            {
                NodeECAT.RemoveObjectFromMonitor(para.Item1, para.Item2);
            }

            foreach (Tuple<uint, uint> para in add)
            {
                // The type text isn't part of the compared pair, so it is looked up again in
                // checkedObj, and the first match is used.
                Tuple<uint, uint, string> newOne = checkedObj.ToList().Find(x => x.Item1 == para.Item1 && x.Item2 == para.Item2);
                NodeECAT.AddObjectToMonitor(newOne.Item1, newOne.Item2, newOne.Item3);
            }
        }



        private void treeList_Parameter_Click(object sender, EventArgs e)
        {
            // A click right after an expand or collapse only clears the flag, so using the expand
            // button doesn't also toggle the row.
            if (!bWhenExpandDisableClick)
            {
                TreeListNode currentNode = treeList_Parameter.FocusedNode;
                // Without Shift, the click toggles the focused node; this is how a single row
                // changes, since BeforeCheckNode refuses checkbox clicks.
                if (ModifierKeys != Keys.Shift)
                {
                    if (currentNode.Checked)
                        currentNode.Checked = false;
                    else
                        currentNode.Checked = true;
                }

                // Toggling undoes itself, so running the range up to the previous Shift end again
                // first reverts the last range before the new one is applied. For example, with
                // the anchor at ID 2, a previous Shift-click at ID 5 and a new one at ID 7, IDs 3
                // to 5 flip back and then IDs 3 to 7 flip. Both calls do nothing unless Shift is
                // held.
                if (m_CancelNode.Id != m_EndNode.Id)
                {
                    shiftFuntion(m_StartNode.Id, m_CancelNode.Id);
                }

                shiftFuntion(m_StartNode.Id, m_EndNode.Id);


                string work = currentNode.GetValue(CURR_INDEX).ToString();

                if (currentNode.Tag != null && currentNode.Tag.ToString() != "root")
                {

                    uint iIndex = Convert.ToUInt32(work, 16);

                }
                else
                {

                    string subIndex = currentNode.GetValue(CURR_SUBITEM_IDX).ToString();

                    if (!string.IsNullOrEmpty(subIndex))
                    {
                        uint iSubIndex = Convert.ToUInt32(subIndex, 16);
                        uint iIndex = Convert.ToUInt32(work, 16);

                    }
                }
            }
            else
                bWhenExpandDisableClick = false;
        }

        private void bt_ASDAImport_Click(object sender, EventArgs e)
        {
            OpenFileDialog fq = new System.Windows.Forms.OpenFileDialog();
            fq.Filter = "NORTHWIND ASDA ESI File (.xml)|*.xml";

            fq.ShowDialog();
        }

        /// <summary>
        /// Nothing to undo here: the monitor list changes only in bt_Ok_Click, and the button's
        /// Cancel DialogResult closes the form when it is shown modally.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {

        }

        private void cultureManager1_UICultureChanged(System.Globalization.CultureInfo newCulture)
        {
            System.Globalization.CultureInfo uiCulture = Infralution.Localization.CultureManager.ApplicationUICulture;
        }
        #endregion

        #region "Shift多選功能" 
        /// <summary>
        /// Selects the node whose box was clicked but refuses the check change, so user check marks
        /// change only through treeList_Parameter_Click and the range toggling.
        /// </summary>
        private void treeList_Parameter_BeforeCheckNode(object sender, CheckNodeEventArgs e)
        {
                e.Node.Selected = true;
                e.CanCheck = false;
        }

        /// <summary>
        /// While Shift is held, flips the check state of node IDs from iStart (excluded) to iEnd
        /// (included), in either direction; equal IDs do nothing. Roots always flip, and children
        /// flip only when their parent is expanded, so hidden rows keep their state. It relies on
        /// node IDs rising in the order CreateParameterTreeList added them, each root followed by
        /// its children.
        /// </summary>
        private void shiftFuntion(int iStart, int iEnd)
        {
            if (ModifierKeys == Keys.Shift)
            {
                if (iStart > iEnd)
                {
                    for (int i = iStart; i >= iEnd; i--)
                    {
                        if (i != iStart)
                        {
                            TreeListNode shiftTreeNode = this.treeList_Parameter.FindNodeByID(i);
                            if (shiftTreeNode.Level == 1 && shiftTreeNode.ParentNode.Expanded == true)
                            {
                                shiftTreeNode.Checked = !shiftTreeNode.Checked;
                            }
                            else if (shiftTreeNode.Level == 0)
                            {
                                shiftTreeNode.Checked = !shiftTreeNode.Checked;
                            }
                        }
                    }
                }
                else if (iStart < iEnd)
                {
                    for (int i = iStart; i <= iEnd; i++)
                    {
                        if (i != iStart)
                        {
                            TreeListNode shiftTreeNode = this.treeList_Parameter.FindNodeByID(i);
                            if (shiftTreeNode.Level == 1 && shiftTreeNode.ParentNode.Expanded == true)
                            {
                                shiftTreeNode.Checked = !shiftTreeNode.Checked;
                            }
                            else if (shiftTreeNode.Level == 0)
                            {
                                shiftTreeNode.Checked = !shiftTreeNode.Checked;
                            }
                        }
                    }
                }

            }
        }
        #endregion

        /// <summary>
        /// Keeps the Shift-range anchors that treeList_Parameter_Click uses.
        /// </summary>
        private void treeList_Parameter_FocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
        {
            // The first focus sets all three anchors to the same node, so none of them is null
            // afterwards.
            if (m_StartNode == null)
            {
                m_EndNode = e.Node;
                m_StartNode = e.Node;
                m_CancelNode = e.Node;
            }

            // A plain focus change makes the new node the start of the next range.
            if (ModifierKeys != Keys.Shift)
            {
                m_EndNode = e.Node;
                m_StartNode = e.Node;
            }
            else if (ModifierKeys == Keys.Shift)
            {
                // Under Shift, the previous end becomes the range that the next click toggles
                // back.
                m_CancelNode = m_EndNode;
            }

            // The end always follows the newly focused node.
            m_EndNode = e.Node;
        }

        /// <summary>
        /// Marks the next Click to be ignored, so expanding a row doesn't toggle its check.
        /// </summary>
        private void treeList_Parameter_AfterExpand(object sender, NodeEventArgs e)
        {
            bWhenExpandDisableClick = true;
        }

        /// <summary>
        /// Sets every descendant of the node to the given state, depth first.
        /// </summary>
        private void CheckedChildNodes(TreeListNode node, bool checkedstat)
        {
            foreach (TreeListNode child in node.Nodes)
            {
                child.Checked = checkedstat;
                if (child.HasChildren)
                {
                    CheckedChildNodes(child, checkedstat);
                }
            }
        }

        /// <summary>
        /// Same as after expanding: the next Click is ignored once.
        /// </summary>
        private void treeList_Parameter_AfterCollapse(object sender, NodeEventArgs e)
        {
            bWhenExpandDisableClick = true;
        }

        /// <summary>
        /// Unchecks each root and, through CheckedChildNodes, all of its descendants, with both
        /// bulk buttons disabled and the wait form shown meanwhile. Invoke from the UI thread runs
        /// each action at once and in order.
        /// </summary>
        private void simpleButton_UnSelectAll_Click(object sender, EventArgs e)
        {
            lock (_lockClickRun)
            {
                // A wait form still open is closed first so that ShowWaitForm is not called while
                // one is visible.
                if (splashScreenManager.IsSplashFormVisible == true) splashScreenManager.CloseWaitForm();
                splashScreenManager.ShowWaitForm();
                splashScreenManager.SetWaitFormDescription(MultiLanguage.GetString("ECATSlave", "Tran") + "...");

                treeList_Parameter.Invoke(new Action(() =>
                {
                    simpleButton_SelectAll.Enabled = false;
                }));
                treeList_Parameter.Invoke(new Action(() =>
                {
                    simpleButton_UnSelectAll.Enabled = false;
                }));
                foreach (TreeListNode mynode in treeList_Parameter.Nodes)
                {
                    treeList_Parameter.Invoke(new Action(() =>
                    {
                        mynode.Checked = false;

                    }));
                    CheckedChildNodes(mynode, false);
                }
                treeList_Parameter.Invoke(new Action(() =>
                {
                    simpleButton_SelectAll.Enabled = true;
                }));
                treeList_Parameter.Invoke(new Action(() =>
                {
                    simpleButton_UnSelectAll.Enabled = true;
                }));

                splashScreenManager.CloseWaitForm();
            }
        }

        /// <summary>
        /// Same framing as the unselect handler, but CheckAll sets every node's check mark in one
        /// call; these changes made in code are not refused by BeforeCheckNode.
        /// </summary>
        private void simpleButton_SelectAll_Click(object sender, EventArgs e)
        {
            lock (_lockClickRun)
            {
                if (splashScreenManager.IsSplashFormVisible == true) splashScreenManager.CloseWaitForm();
                splashScreenManager.ShowWaitForm();
                splashScreenManager.SetWaitFormDescription(MultiLanguage.GetString("ECATSlave", "Tran") + "...");

                treeList_Parameter.Invoke(new Action(() =>
                {
                    simpleButton_SelectAll.Enabled = false;
                }));
                treeList_Parameter.Invoke(new Action(() =>
                {
                    simpleButton_UnSelectAll.Enabled = false;
                }));
                this.treeList_Parameter.CheckAll();
                treeList_Parameter.Invoke(new Action(() =>
                {
                    simpleButton_SelectAll.Enabled = true;
                }));
                treeList_Parameter.Invoke(new Action(() =>
                {
                    simpleButton_UnSelectAll.Enabled = true;
                }));
                splashScreenManager.CloseWaitForm();
            }
        }
  
    }
}
