/*
 * Dialog for renaming one PDO entry stored as a section of a device INI file. Attach must be
 * called before the form loads, because Load reads the name and comment from the INI. Pressing OK
 * with a changed name writes it back, marks the entry as edited, renames it in the IO mapping
 * table and flags the project as modified.
 */
using DevExpress.XtraEditors;
using Infralution.Localization;
using System;
using System.Windows.Forms;
using Resource.Resx;
using EIPBuilder.Utility;
using Delta.IO;

namespace ECATBuilder
{
    public partial class EditPdoEntryForm : XtraForm
    {
        #region -- Member Variables --
        private string EntrySectionName;
        private string PdoSectionName;
        private string InitEntryName;
        private Ini DeviceIni;
        private NodeECAT NodeECAT;
        #endregion

        #region -- Constructor --
        public EditPdoEntryForm()
        {
            InitializeComponent();
        }
        #endregion

        #region -- Public Methods --
        /// <summary>
        /// Keeps the name read here as the baseline that OK compares against.
        /// </summary>
        public void Attach(Ini deviceIni,string entrySectionName, string pdoSectionName, NodeECAT nodeECAT)
        {
            this.DeviceIni = deviceIni;
            this.EntrySectionName = entrySectionName;
            this.PdoSectionName = pdoSectionName;
            this.NodeECAT = nodeECAT;
            this.InitEntryName = DeviceIni.ReadString(EntrySectionName, "Name", "",500);
        }
        #endregion

        #region -- Other Events Handler --
        private void EditPdoEntryForm_Load(object sender, EventArgs e)
        {
            textBoxName.Text = InitEntryName;
            textBoxComment.Text = DeviceIni.ReadString(EntrySectionName, "Comment", "", 500);
        }

        /// <summary>
        /// An unchanged name writes nothing. The mapping key joins node ID, PDO index, entry index
        /// and subindex in decimal, so node 2, PDO 6656, entry 24576, subindex 1 gives
        /// 2.6656.24576.1, and a missing index reads as -1. Setting IsOperated makes the next
        /// download offer to save.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            string strRenameEntryName = textBoxName.Text;
            if (strRenameEntryName != InitEntryName)
            {
                // An entry added from the dictionary stays Add: the Add takes its new name to the ENI.
                if (!DeviceIni.ReadString(EntrySectionName, "Symbol", "", 500).Contains("Add"))
                    DeviceIni.WriteString(EntrySectionName, "Symbol", "Edit");
                DeviceIni.WriteString(EntrySectionName, "Name", strRenameEntryName);
                //update network data map
                int pdoIndex = DeviceIni.ReadInteger(PdoSectionName, "Index", -1);
                int entryIndex = DeviceIni.ReadInteger(EntrySectionName, "Index", -1);
                int entrySubIndex = DeviceIni.ReadInteger(EntrySectionName, "SubIndex", -1);
                string mappingName = NodeECAT.NodeId.ToString() + "." + pdoIndex.ToString()
                                    + "." + entryIndex.ToString() + "." + entrySubIndex.ToString();
                TagForIsp.UpdateEntryNameIOMappingDic(mappingName, strRenameEntryName);
                //Save
                ProjectInfo.IsOperated = true;
            }
        }
        
        /// <summary>
        /// KeyPreview lets the form see these keys first. Enter clicks OK, whose DialogResult then
        /// closes the dialog after the rename.
        /// </summary>
        private void EditPdoEntryForm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Escape)
                Close();
            if (e.KeyData == Keys.Enter)
                btnOk.PerformClick();
        }
        #endregion

        #region -- Local Events Handler --
        private void cultureManager1_UICultureChanged(System.Globalization.CultureInfo newCulture)
        {
            string culturename = CultureManager.ApplicationUICulture.EnglishName;
        }
        #endregion
    }
}
