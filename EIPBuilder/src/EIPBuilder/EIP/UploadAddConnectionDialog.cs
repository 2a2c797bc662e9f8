/*
 * Lets the user pick one line for a scanner during upload. The caller passes a map from line id to
 * line name and the scanner name. When the dialog is shown, a prompt that contains the scanner
 * name is displayed and every line name is listed. The item-check handler keeps at most one line
 * checked. OK turns the checked name back into its id through GetLineId, stores it in LineId and
 * closes with DialogResult.OK.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using System.Text;
using System.Windows.Forms;
using Infralution.Localization;
using System.Globalization;
using EIPBuilder.EIP;
using EIPBuilder.NetworkNode;
using EIPBuilder.Utility;

namespace EIPBuilder.EIP
{
    public partial class UploadAddConnectionDialog : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// Source of both the listed names and the name-to-id lookup. The list is filled from it
        /// when the dialog is shown, so the parameterless constructor leaves nothing to show.
        /// </summary>
        private Dictionary<int ,String> LineIdToName = null;
        private String ScannerName;
        /// <summary>
        /// The chosen line id, set only when OK succeeds. It is -1 if the checked name has no entry
        /// in the map.
        /// </summary>
        public int LineId;

        public UploadAddConnectionDialog()
        {
            InitializeComponent();
        }

        public UploadAddConnectionDialog(Dictionary<int, string> lineIdToName, string scannerName)
        {
            InitializeComponent();
            LineIdToName = lineIdToName;
            ScannerName = scannerName;
        }

        private void UploadAddConnectionDialog_Shown(object sender, EventArgs e)
        {
            Label_Discription.Text = Resource.Resx.MultiLanguage.GetString("IOConn", "SELECT_LINE1") + " "
                    + ScannerName + " " + Resource.Resx.MultiLanguage.GetString("IOConn", "SELECT_LINE2");

            Dictionary<int, String>.ValueCollection lineNames = LineIdToName.Values;
            foreach (String lineName in lineNames)
            {
                CheckedListBox_Lines.Items.Add(lineName);
            }
        }

        private void cultureManager1_UICultureChanged(CultureInfo newCulture)
        {
            CultureInfo ci = CultureManager.ApplicationUICulture;
        }

        private void CheckedListBox_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (e.NewValue == CheckState.Checked)
            {
                // Every item checked so far is cleared before the new check takes effect, so
                // choosing a line replaces the previous choice.
                foreach (int i in CheckedListBox_Lines.CheckedIndices)
                {
                    CheckedListBox_Lines.SetItemCheckState(i, CheckState.Unchecked);
                }
            }
        }

        private void Btn_OK_Click(object sender, EventArgs e)
        {
            if (CheckedListBox_Lines.CheckedIndices == null || CheckedListBox_Lines.CheckedIndices.Count == 0)
            {
                String Mg = Resource.Resx.MultiLanguage.GetString("IOConn", "SELECT_LINE1") + " "
                    + ScannerName + " " + Resource.Resx.MultiLanguage.GetString("IOConn", "SELECT_LINE2");
                String title = Resource.Resx.MultiLanguage.GetString("Common", "WARNING");
                DevExpress.XtraEditors.XtraMessageBox.Show(Mg, title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            else if (CheckedListBox_Lines.CheckedItems.Count > 1)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("BUG CheckedListBox_Lines.CheckedItems.Count > 1");
                return;
            }
            else
            {
                // Only the first checked item is read; the single-check rule above means there is
                // only one.
                foreach (Object item in CheckedListBox_Lines.CheckedItems)
                {
                    LineId = GetLineId(item.ToString());
                    break;
                }
            }

            DialogResult = DialogResult.OK;
            Close();
        }

        private void Btn_Cancel_Click(object sender, EventArgs e)
        {

        }

        private int GetLineId(String name)
        {
            // -2 marks "not found" inside the search. It is turned into -1 before being returned,
            // so callers never see -2.
            int lineId = -2;
            foreach (KeyValuePair<int, String> idName in LineIdToName)
            {
                // Names are matched exactly. If two lines share a name, the first one in the
                // dictionary's enumeration order is chosen.
                if (idName.Value == name)
                {
                    lineId = idName.Key;
                    break;
                }
            }
            if (lineId == -2)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("BUG cannot fine the line id from name");
                return -1;
            }
            return lineId;
        }
    }
}
