/*
 * Edits one PDO section of the device INI in a modal dialog. The caller builds the form with a
 * mode and a PDO type, calls Attach to hand over the INI, the ESI data, the section name and the
 * node, and only then shows it. Load fills the name and index boxes and builds the entry list from
 * the section's EntrySections. Each confirmed add, edit or delete rebuilds that list and sets
 * IsEntryChanged, which decides what Cancel returns.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList.Nodes;
using System;
using System.Windows.Forms;
using Resource.Resx;
using EIPBuilder.Utility;
using Delta.IO;
using Obledex.ESIPaser;
using Obledex.ESIPaser.EntityController;

namespace ECATBuilder
{
    /// <summary>
    /// Edit is its only member; Load makes the index box read-only in Edit mode.
    /// </summary>
    public enum PdoSettingMode
    {
        Edit
    }

    /// <summary>
    /// Edits one PDO of the slave's device INI: its name, and its entries through AddPdoEntryForm and
    /// EditPdoEntryForm (a deleted entry is marked Symbol=Remove, as the PDO list does with a PDO).
    /// </summary>
    public partial class PdoSettingForm : XtraForm
    {
        #region -- Member Variables --
        /// <summary>
        /// The order must match the values appended in CreateEntryTreeList (name, id text, bit
        /// length, section), because each member is cast to int as the column index for GetValue.
        /// </summary>
        private enum COL_ENTRY
        {
            name,
            index,
            bitLen,
            section
        };

        private PdoSettingMode Mode;
        private PdoType PdoType;
        private Ini DeviceIni;
        private ModelEsiOperator DeviceDb;
        private string PdoSectionName;
        private NodeECAT NodeECAT;
        private string InitPdoName;
        // Entries are written to the INI by their own dialogs at once, so the caller must rebuild
        // its list even when this form is cancelled.
        private bool IsEntryChanged = false;
        #endregion

        #region -- Constructor --
        public PdoSettingForm(PdoSettingMode mode, PdoType pdoType)
        {
            InitializeComponent();
            Mode = mode;
            PdoType = pdoType;
        }
        #endregion

        #region -- Public Methods --
        /// <summary>
        /// Must be called before the form is shown, because Load reads the PDO section.
        /// </summary>
        public void Attach(Ini deviceIni, ModelEsiOperator deviceDb, string pdoSectionName, NodeECAT nodeECAT)
        {
            this.DeviceIni = deviceIni;
            this.DeviceDb = deviceDb;
            this.PdoSectionName = pdoSectionName;
            this.NodeECAT = nodeECAT;
            // This name is the baseline btnOk_Click compares against, so it is read once here and
            // not again on Load.
            this.InitPdoName = DeviceIni.ReadString(PdoSectionName, "Name", "", 500);
        }
        #endregion

        #region -- Private Methods --
        private void CreateEntryTreeList()
        {
            // The list is cleared first because it is rebuilt after every change, and appending
            // again would duplicate rows.
            treeListEntry.Nodes.Clear();
            string sectionList = DeviceIni.ReadString(PdoSectionName, "EntrySections", "", 1024);
            // EntrySections is a comma-separated list of section names: "Entry1,,Entry3" gives
            // three parts, and the empty middle one is skipped. Names are not trimmed, so "
            // Entry3" is looked up with its leading space.
            foreach (string section in sectionList.Split(','))
            {
                // Deleted entries stay in the INI and in EntrySections; any Symbol that contains
                // "Remove" hides the entry here.
                if (String.IsNullOrWhiteSpace(section)
                    || DeviceIni.ReadString(section, "Symbol", "", 500).Contains("Remove"))
                {
                    continue;
                }

                string name = DeviceIni.ReadString(section, "Name", "---", 500);
                int index = DeviceIni.ReadInteger(section, "Index", 0);
                int subIndex = DeviceIni.ReadInteger(section, "SubIndex", 0);
                int bitLen = DeviceIni.ReadInteger(section, "BitLen", 0);
                // Hex without padding: index 0x6041 with sub-index 1 gives "0x6041:1". When both
                // are 0, which is also the result for missing keys, the row shows "---".
                string idStr = (index == 0 && subIndex == 0) ? "---" : "0x" + index.ToString("X") + ":" + subIndex.ToString("X");
                // The section name in the fourth column is how edit and delete find the entry's
                // INI section again.
                treeListEntry.AppendNode(new object[] { name, idStr, bitLen.ToString(), section }, null);
            }
            // When the rebuilt list has no focused node, for example when it is empty, edit and
            // delete become disabled.
            ShowButton();
        }

        private void ShowButton()
        {
            bool hasEntry = treeListEntry.FocusedNode != null;
            btnEditEntry.Enabled = hasEntry;
            btnDeleteEntry.Enabled = hasEntry;
        }
        #endregion

        #region -- Other Events Handler --
        private void PdoSettingForm_Load(object sender, EventArgs e)
        {
            tbName.Text = InitPdoName;
            // X4 pads to four hex digits: 0x10 is shown as "0x0010", and a missing Index as
            // "0x0000".
            tbIndex.Text = "0x" + DeviceIni.ReadInteger(PdoSectionName, "Index", 0).ToString("X4");
            tbIndex.ReadOnly = Mode == PdoSettingMode.Edit;
            CreateEntryTreeList();
        }

        private void treeListEntry_AfterFocusNode(object sender, DevExpress.XtraTreeList.NodeEventArgs e)
        {
            ShowButton();
        }

        private void btnAddEntry_Click(object sender, EventArgs e)
        {
            AddPdoEntryForm frm = new AddPdoEntryForm(PdoType);
            frm.Attach(DeviceIni, DeviceDb, PdoSectionName, NodeECAT);
            if (frm.ShowDialog() == DialogResult.OK)
            {
                // Set so that Cancel still reports OK, because the entries have already changed.
                IsEntryChanged = true;
                CreateEntryTreeList();
            }
        }

        private void btnEditEntry_Click(object sender, EventArgs e)
        {
            TreeListNode node = treeListEntry.FocusedNode;
            if (node == null)
            {
                return;
            }

            EditPdoEntryForm frm = new EditPdoEntryForm();
            frm.Attach(DeviceIni, node.GetValue((int)COL_ENTRY.section).ToString(), PdoSectionName, NodeECAT);
            if (frm.ShowDialog() == DialogResult.OK)
            {
                IsEntryChanged = true;
                CreateEntryTreeList();
            }
        }

        /// <summary>
        /// The entry's Symbol becomes "Remove" and its I/O mapping entry is dropped.
        /// </summary>
        private void btnDeleteEntry_Click(object sender, EventArgs e)
        {
            TreeListNode node = treeListEntry.FocusedNode;
            if (node == null)
            {
                return;
            }

            string section = node.GetValue((int)COL_ENTRY.section).ToString();
            DialogResult result = XtraMessageBox.Show(MultiLanguage.GetString("PdoSetting", "SureDelEntry")
                + " (" + node.GetValue((int)COL_ENTRY.name) + ") ?", "ECAT Builder", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (result != DialogResult.Yes)
            {
                return;
            }

            // The section is marked rather than deleted; the rebuild below then leaves it out.
            // Each missing Index or SubIndex is read as -1 for the mapping removal.
            DeviceIni.WriteString(section, "Symbol", "Remove");
            TagForIsp.RemoveIOMappingDic(NodeECAT.NodeId.Value, PdoType, DeviceIni.ReadInteger(PdoSectionName, "Index", -1),
                DeviceIni.ReadInteger(section, "Index", -1), DeviceIni.ReadInteger(section, "SubIndex", -1));
            ProjectInfo.IsOperated = true;
            IsEntryChanged = true;
            CreateEntryTreeList();
        }

        /// <summary>
        /// Only a changed name is written back (Symbol=Edit), and the I/O mapping names follow it.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            // This is an exact string compare, so a change only in case or whitespace also counts
            // as a rename.
            if (tbName.Text != InitPdoName)
            {
                DeviceIni.WriteString(PdoSectionName, "Symbol", "Edit");
                DeviceIni.WriteString(PdoSectionName, "Name", tbName.Text);
                // The mapping names are updated by the PDO's Index as read from the INI, or -1
                // when that key is missing.
                TagForIsp.UpdatePdoNameIOMappingDic(NodeECAT.NodeId.Value, DeviceIni.ReadInteger(PdoSectionName, "Index", -1), tbName.Text);
                ProjectInfo.IsOperated = true;
            }
            this.DialogResult = DialogResult.OK;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = IsEntryChanged ? DialogResult.OK : DialogResult.Cancel;
        }
        #endregion
    }
}
