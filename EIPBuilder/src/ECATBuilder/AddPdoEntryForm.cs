/*
 * Lists the device's object dictionary entries that allow mapping in this dialog's PDO direction,
 * lets the user pick one, and records the choice as a PDO entry in the device INI file. Attach
 * stores the INI, the object database and the PDO section, and builds the list of entries already
 * present; Load and the focus handlers use these, so Attach has to run before the form is shown.
 * Focusing a row copies its values into the text boxes and disables OK when that index is already
 * listed. OK either restores a removed native entry or appends a new numbered entry section, then
 * marks the project as changed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Delta.IO;
using EIPBuilder.Utility;
using DevExpress.XtraTreeList.Nodes;
using Obledex.ESIPaser;
using Obledex.ESIPaser.EntityController;
using DevExpress.XtraTreeList;

namespace ECATBuilder
{
    public partial class AddPdoEntryForm : DevExpress.XtraEditors.XtraForm
    {
        #region ### Private Members ###
        /// <summary>
        /// Column positions of the values stored per node; the order must match the object arrays
        /// built in CreatetreeListCoEObjDic (index, name, type, bit size).
        /// </summary>
        private enum COL_OBJECT
        {
            index,
            name,
            type,
            bitSize
        };

        /// <summary>
        /// Chooses which mapping flag letter filters the list: "T" for TXPDO, "R" for RXPDO; the
        /// constructor overwrites this default.
        /// </summary>
        private PdoType PdoType = Obledex.ESIPaser.PdoType.TXPDO;
        private Ini DeviceIni = null;
        private ModelEsiOperator DeviceDb = null;
        private string PdoSectionName = null;

        private NodeECAT NodeECAT;        
        private TreeListNode CurrObjFocusTreeListNode = null;

        /// <summary>
        /// Keys of the form "index:subIndex" in decimal, e.g. index 0x6041 with subindex 0 gives
        /// "24641:0".
        /// </summary>
        private List<string> existAddPdeEntry;
        #endregion

        #region ### Constructor ###
        public AddPdoEntryForm(PdoType pdoType)
        {
            InitializeComponent();
            PdoType = pdoType;
        }
        #endregion

        #region ### public method ###
        /// <summary>
        /// Walks the comma-separated EntrySections list of the PDO section and reads each named
        /// entry section; entries whose Symbol is exactly "Remove" are left out so they can be
        /// added again, and a missing Index or SubIndex yields -1.
        /// </summary>
        public void Attach(Ini deviceIni, ModelEsiOperator deviceDb, string pdoSecName, NodeECAT nodeECAT)
        {
            DeviceIni = deviceIni;
            DeviceDb = deviceDb;
            PdoSectionName = pdoSecName;
            NodeECAT = nodeECAT;
            string entriesStr = DeviceIni.ReadString(PdoSectionName, "EntrySections", "", 1000);
            string[] entries = entriesStr.Split(new char[] { ',' });

            existAddPdeEntry = new List<string>();
            foreach(string entry in entries)
            {
                string strSymbol = DeviceIni.ReadString(entry, "Symbol", "", 1000);
                if (strSymbol != "Remove")
                {
                    int index = DeviceIni.ReadInteger(entry, "Index", -1);  
                    int subIndex = DeviceIni.ReadInteger(entry, "SubIndex", -1);                  
                    existAddPdeEntry.Add(index.ToString() + ":" + subIndex.ToString() );
                }
            }
        }
        #endregion
        
        #region ### private menthd ###
        private void CreatetreeListCoEObjDic()
        {
            int index;
            string name, type, flagPdoMapping, bitSize;

            List<Obledex.ESIPaser.EntityDataModel.ObjectType> pObject = DeviceDb.GetObjectList();
            foreach (Obledex.ESIPaser.EntityDataModel.ObjectType curObjecType in pObject)
            {
                // The Index text is parsed as decimal, e.g. "24641" is later shown as "0x6041";
                // the loop stops at the first object with a blank index, so no object after it is
                // listed.
                index = String.IsNullOrWhiteSpace(curObjecType.Index) == true ? -1 : Int32.Parse(curObjecType.Index);
                if (index == -1)
                    break;
                name = curObjecType.ObjectType_Name.FirstOrDefault().Name;
                type = DeviceDb.GetMyDataType(curObjecType);
                flagPdoMapping = DeviceDb.GetMyFlagPdoMapping(curObjecType);
                bitSize = DeviceDb.GetMySize(curObjecType);

                // Objects whose mapping flag contains neither letter for the current direction get
                // no node.
                if (PdoType == Obledex.ESIPaser.PdoType.TXPDO && flagPdoMapping.Contains("T"))
                {
                    treeListCoEObjDic.AppendNode(new object[] { "0x" + index.ToString("X"), name, type, bitSize }, null);
                }
                else if (PdoType == Obledex.ESIPaser.PdoType.RXPDO && flagPdoMapping.Contains("R"))
                {
                    treeListCoEObjDic.AppendNode(new object[] { "0x" + index.ToString("X"), name, type, bitSize }, null);
                }
            }
        }
        #endregion

        #region ### private method ###
        /// <summary>
        /// Focus changes and clicks run the same refresh; Click also covers clicking the node that
        /// already has focus, which does not change focus.
        /// </summary>
        private void treeListCoEObjDic_AfterFocusNode(object sender, NodeEventArgs e)
        {
            GetObjFocusNode();
            PrintEntryInfo();
        }

        private void treeListCoEObjDic_Click(object sender, EventArgs e)
        {
            GetObjFocusNode();
            PrintEntryInfo();
        }

        private void GetObjFocusNode()
        {
            CurrObjFocusTreeListNode = this.treeListCoEObjDic.FocusedNode;
        }

        private void PrintEntryInfo()
        {
            // With no focused node, e.g. an empty list, OK is disabled and the text boxes keep
            // their previous values.
            if (CurrObjFocusTreeListNode == null)
            {
                btnOk.Enabled = false;
                return;
            }

            tbIndex.Text = CurrObjFocusTreeListNode.GetValue((int)COL_OBJECT.index).ToString();
            tbName.Text = CurrObjFocusTreeListNode.GetValue((int)COL_OBJECT.name).ToString();
            tbDatatype.Text = CurrObjFocusTreeListNode.GetValue((int)COL_OBJECT.type).ToString();
            tbBitLength.Text = CurrObjFocusTreeListNode.GetValue((int)COL_OBJECT.bitSize).ToString();

            // Base 16 conversion accepts the "0x" prefix, so "0x6041" becomes 24641 to match the
            // decimal keys from Attach.
            int objectIndex = Convert.ToInt32(tbIndex.Text, 16);
            // Only subindex 0 is checked, so a duplicate is detected by index alone; tbSubIndex is
            // not filled here.
            string objSubIndex = "0";
            if (existAddPdeEntry.Contains(objectIndex.ToString() + ":" + objSubIndex))
            {
                btnOk.Enabled = false;
            }
            else
            {
                btnOk.Enabled = true;
            }
        }

        /// <summary>
        /// The button's DialogResult is OK, so the dialog closes after this handler runs.
        /// </summary>
        private void btOk_Click(object sender, EventArgs e)
        {
            string symbolSection = DeviceIni.ReadString(PdoSectionName, "EntrySections", "", 1000);
            string[] SymbolSectionStr = symbolSection.Split(new char[] { ',' });
            UInt32 selectedObjectIndex = 0;
            DataHandling.UIntTryParse(tbIndex.Text, out selectedObjectIndex);
            bool isHasRemoveStatus = false;
            string targetSection = string.Empty;
            foreach (string section in SymbolSectionStr)
            {
                Int32 entryIndex = DeviceIni.ReadInteger(section, "Index", -1);
                string entrySymbol = DeviceIni.ReadString(section, "Symbol", "", 1000);

                // A section with the same index whose Symbol contains "Remove" is the target; if
                // several match, the last one wins.
                if (entryIndex == (int)selectedObjectIndex && entrySymbol.Contains("Remove"))
                {
                    string strMyNativePdo = DeviceIni.ReadString(section, "MyNativePdo", "", 1000);
                    // Only a removed entry with MyNativePdo "T" is restored in place; any other
                    // case falls through to adding a new section.
                    isHasRemoveStatus = (strMyNativePdo == "T") ? true : false;
                    targetSection = section;
                }
            }
            // exist remove status in symbol table

          // 1.找到的話 3.把 symbol tag改成 Edit
          // 2.沒找到的話 3. 把 MyNativePdo tag 的設成 F, symbol tag改成 Add, 並更PdoSectionName的entry tag


          if (isHasRemoveStatus)
          {
              DeviceIni.WriteString(targetSection, "Symbol", "Edit");
              /* user have remove item before, so no need to record in list*/
          }
          else
          {
              StringBuilder original = new StringBuilder();
              // The new entry number is the number after the last underscore of the last listed
              // section plus one, e.g. "..._Entry_3" gives "_Entry_4".
              original.Insert(0, SymbolSectionStr[SymbolSectionStr.Length - 1]);
              Int32 lastUnderlineIndex = original.ToString().LastIndexOf('_');
              // An empty EntrySections value gives 0, so the first added section ends in
              // "_Entry_1".
              Int32 lastEntrySectionNumber = String.IsNullOrEmpty(symbolSection) ? 0 : Int32.Parse(original.ToString().Substring(lastUnderlineIndex + 1));
              original.Clear();

              string entryName = PdoSectionName + "_Entry_" + (lastEntrySectionNumber + 1);

              StringBuilder strbEntrySections = new StringBuilder();
              strbEntrySections.Append(symbolSection);
              // The comma is added only when the list is not empty, so the list never starts with
              // a separator.
              if (!String.IsNullOrEmpty(symbolSection))
                  strbEntrySections.Append(",");
              strbEntrySections.Append(entryName);
              DeviceIni.WriteString(PdoSectionName, "EntrySections", strbEntrySections.ToString());

              // The new section is marked "Add" and not native ("F"), with the index stored in
              // decimal and the other values taken from the text boxes.
              DeviceIni.WriteString(entryName, "Symbol", "Add");
              DeviceIni.Write(entryName, "Index", selectedObjectIndex.ToString());
              DeviceIni.Write(entryName, "SubIndex", tbSubIndex.Text);
              DeviceIni.Write(entryName, "MyNativePdo", "F");
              DeviceIni.Write(entryName, "BitLen", tbBitLength.Text);
              DeviceIni.Write(entryName, "Name", tbName.Text);
              DeviceIni.Write(entryName, "DataType", tbDatatype.Text);
              DeviceIni.Write(entryName, "Comment", tbComment.Text);
          }

          // for Isp tool
          ProjectInfo.IsOperated = true;
          // Registers the PDO mapping for this node's INI file with the direction of this dialog.
          TagForIsp.AddIOMappingDic(PdoType, DeviceIni.IniPath, NodeECAT.NodeId.Value);
        }

        private void AddPdoEntryForm_Load(object sender, EventArgs e)
        {
            CreatetreeListCoEObjDic();
            GetObjFocusNode();
            PrintEntryInfo();
        }
        #endregion


        /// <summary>
        /// KeyPreview is on, so the form receives these keys before the focused control does.
        /// </summary>
        private void AddPdoEntryForm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Escape)
                Close();
            if (e.KeyData == Keys.Enter)
                btnOk.PerformClick();

        }
        
        private void btCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void cultureManager1_UICultureChanged(System.Globalization.CultureInfo newCulture)
        {
            System.Globalization.CultureInfo T = Infralution.Localization.CultureManager.ApplicationUICulture;
        }

        private void treeListCoEObjDic_CustomDrawNodeCell(object sender, CustomDrawNodeCellEventArgs e)
        {
            // shading the alternate rows
            if (e.Node.Id % 2 != 0)
            {
                Brush brush = Brushes.Gainsboro;
                e.Graphics.FillRectangle(brush, e.Bounds);
            }

            // disable drawing the dotted focus rectangle around the node cell
            this.treeListCoEObjDic.Painter.DefaultPaintHelper.DrawNodeCell(e);
            // Marking the event handled stops the tree list's own drawing, so only the background
            // and the default paint helper's output appear.
            e.Handled = true;
        }
    }
}
