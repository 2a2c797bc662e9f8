/*
 * Hosts a network diagram and a set of data-exchange tabs in one vertically split form. The upper
 * panel holds a NetworkDiagram that InitForm embeds, and the lower tab control receives other
 * forms through AddNewTab. ConnectionToTable maps string keys to DataExchForm instances. Both
 * close paths walk that map: they stop monitoring, end grid edits, save each form to a temp file,
 * close the diagram and then clear the map. CheckEachDataExFormAndClose only saves and asks the
 * user whether to go on, so callers can run it before closing.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using EIPBuilder.EIP;
using System.Globalization;
using Resource.Resx;
using Syncfusion.Windows.Forms.Diagram;
using Infralution.Localization;
using System.Data;
using Syncfusion.Windows.Forms.Diagram.Controls;
using Syncfusion.Drawing;
using NLog;
using DevExpress.XtraEditors;
using EIPBuilder.Utility;

namespace EIPBuilder.EIP
{
	public partial class NWDEForm : DevExpress.XtraEditors.XtraForm
	{
        /// <summary>
        /// Only the two-argument constructor creates this map and MonitorForms. Entries with null
        /// values are skipped by every loop that reads the map.
        /// </summary>
        public Dictionary<string,DataExchForm> ConnectionToTable;
        public List<DataExMonitorForm> MonitorForms;
        public Int32 TLineId;
        public MainForm mainForm;
        private NetworkDiagram netForm;
        private HwConfigDiagram hwconfigForm;

		public NWDEForm()
		{
            InitializeComponent();
		}
        public NWDEForm(int lineId, Form callingForm)
            : this()
        {
            // The `as` cast leaves mainForm null when the caller is not a MainForm.
            mainForm = callingForm as MainForm;
            ConnectionToTable = new Dictionary<string, DataExchForm>();
            MonitorForms = new List<DataExMonitorForm>();
            TLineId = lineId;
            InitForm();
        }
        private void cultureManager1_UICultureChanged(CultureInfo newCulture)
        {
            CultureInfo info = CultureManager.ApplicationUICulture;
        }
        private void button3_Click(object sender, EventArgs e)
        {
        }
        
        #region Close the form
        /// <summary>
        /// Saves every non-null DataExchForm to a temp file and collects the keys of those whose
        /// save returns false. It returns false only when at least one save failed and the user
        /// answers No. Otherwise, including when the map is empty, it returns true. It stops no
        /// monitors and closes nothing.
        /// </summary>
        public bool CheckEachDataExFormAndClose()
        {
            List<string> noSavedForms = new List<string>();
            string strMsg = "";
            if (ConnectionToTable.Count > 0)
            {

                foreach (KeyValuePair<string, DataExchForm> pTable in ConnectionToTable)
                {
                    DataExchForm viewForm = pTable.Value;
                    if (viewForm != null)
                    {

                        Dictionary<string, string> result = new Dictionary<string, string>();//holds the params for new exch data instance
                        DataMappingFile filetype = DataMappingFile.Temp;
                        if (!viewForm.SaveToTempFile(ref result,filetype))
                        {//if it doesn't save properly, add the form to a list
                            noSavedForms.Add(pTable.Key);
                        }
                    }
                }
            }
            if (noSavedForms.Count > 0)//if there are unsaved forms, show the form and ask the use if move on
            {
                // Builds the message with each failing key on its own line. For keys "A" and "B"
                // it becomes error, "A", "B", a blank line, then the continue prompt.
                strMsg = MultiLanguage.GetString("Main", "DATAEX_ERROR") + "\n";
                foreach (var tmp in noSavedForms)
                {
                    strMsg += tmp + "\n";
                }
                strMsg += "\n" + MultiLanguage.GetString("Main", "DATAEX_CONTINUE");
                string strcaption = MultiLanguage.GetString("Common", "CONFIRM");
                DialogResult dlgresult = DevExpress.XtraEditors.XtraMessageBox.Show(strMsg, strcaption, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (dlgresult == DialogResult.No)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Runs the same cleanup as FormClose whenever the form closes. Each save result is
        /// ignored, so closing never waits on a failed save. Grid edits are ended before
        /// SaveToTempFile so that a cell still being edited is part of what gets saved.
        /// </summary>
        private void NWDEForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (ConnectionToTable.Count > 0)
            {
                foreach (KeyValuePair<string, DataExchForm> pTable in ConnectionToTable)
                {
                    DataExchForm viewForm = pTable.Value;
                    if (viewForm != null)
                    {
                        viewForm.MonitorStop();
                        viewForm.DataGridViewEndEdit();
                        Dictionary<string, string> result = new Dictionary<string, string>();//holds the params for new exch data instance
                        DataMappingFile filetype = DataMappingFile.Temp;
                        viewForm.SaveToTempFile(ref result, filetype);
                    }
                }
            }
            netForm.Close();
            ConnectionToTable.Clear();

        }
        #endregion

        #region Public Methods
        private void NWDEForm_Shown(object sender, EventArgs e)
        {
            // Puts the splitter at half the current height once the form is shown, replacing the
            // designer's fixed 279.
            splitContainerControl.SplitterPosition = this.splitContainerControl.Height/2;
        }

        #endregion
        #region Private Methods
        /// <summary>
        /// Hides the title-bar buttons and embeds the diagram as a child form. TopLevel must be
        /// false before the form is added to Panel1's Controls, because WinForms rejects adding a
        /// top-level control. netForm is set here and is read by both close paths.
        /// </summary>
        private void InitForm()
        {
            this.ControlBox = false;
            NetworkDiagram newForm = new NetworkDiagram(this);
            newForm.TopLevel = false;
            this.splitContainerControl.Panel1.Controls.Add(newForm);
            newForm.Dock = DockStyle.Fill;
            newForm.Show();
            netForm = newForm;
        }
        /// <summary>
        /// Each new tab starts on image 0, the offline light in the designer's image list. Any
        /// exception is caught and dropped, so a failure adds no tab and the caller gets no signal.
        /// </summary>
        public void AddNewTab(string name, Form form)
        {
            try
            {
                TabPage newPage = new TabPage(name);
                newPage.ImageIndex = 0;
                form.Dock = System.Windows.Forms.DockStyle.Fill;
                form.TopLevel = false;
                form.Parent = newPage;
                form.Visible = true;
                NWtabCtrl.TabPages.Add(newPage);
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Matches the tab text exactly and removes only the first match. Returning right after
        /// RemoveAt means the loop never indexes past the shortened collection.
        /// </summary>
        public bool RemoveTab(string tabName)
        {
            int pageNums = NWtabCtrl.TabPages.Count;
            if (pageNums > 0)
            {
                for (int i = 0; i < pageNums; i++)
                {
                    if (NWtabCtrl.TabPages[i].Text == tabName)
                    {
                        NWtabCtrl.TabPages.RemoveAt(i);
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Expects every tab text to contain " (" and keeps everything from its first occurrence as
        /// the suffix. Example: with "Conn1 (L3)", old "Conn1" and new "Conn2", n is 5 and the text
        /// becomes "Conn2 (L3)". Every matching tab is renamed. If any tab lacks " (", a message
        /// box is shown and the remaining tabs are left as they are.
        /// </summary>
        public void ChangeTabNames(string oldName, string newName)
        {
            int pageNums = NWtabCtrl.TabPages.Count;
            if (pageNums > 0)
            {
                for (int i = 0; i < pageNums; i++)
                {
                    string tablename = NWtabCtrl.TabPages[i].Text;
                    const string spchr = " (";
                    int n = tablename.IndexOf(spchr, 0);
                    if (n == -1)
                    {
                        DevExpress.XtraEditors.XtraMessageBox.Show("BUG Data exchange tab name error");
                        return;
                    }
                    string oldTabName = oldName+tablename.Substring(n, tablename.Length - n);
                    if (oldTabName == tablename)
                    {
				        NWtabCtrl.TabPages[i].Text = newName+tablename.Substring(n, tablename.Length - n);
                        NWtabCtrl.Refresh();
                    }
                }
            }
        }
        /// <summary>
        /// result is used directly as the image index. In the designer, 0, 1 and 2 are keyed to the
        /// offline, online and error light icons. Every tab whose text matches exactly gets the new
        /// image.
        /// </summary>
        public void ChangeTabLights(string tabName, short result)
        {
            int pageNums = NWtabCtrl.TabPages.Count;
            if (pageNums > 0)
            {
                for (int i = 0; i < pageNums; i++)
                {
                    if (tabName == NWtabCtrl.TabPages[i].Text)
                    {
                        NWtabCtrl.TabPages[i].ImageIndex = result;
                        NWtabCtrl.Refresh();
                    }
                 }
            }
        }

        public NetworkDiagram GetNetworkDiagram()
        {
            return this.netForm;
        }
        public HwConfigDiagram GetHwConfigDiagram()
        {
            return this.hwconfigForm;
        }
        /// <summary>
        /// Runs the same stop, end-edit, save, close and clear steps as the FormClosing handler,
        /// but without closing this form. Save failures are ignored here as well.
        /// </summary>
        public void FormClose()
        {
            if (ConnectionToTable.Count > 0)
            {
                foreach (KeyValuePair<string, DataExchForm> pTable in ConnectionToTable)
                {
                    DataExchForm viewForm = pTable.Value;
                    if (viewForm != null)
                    {
                        viewForm.MonitorStop();
                        viewForm.DataGridViewEndEdit();
                        Dictionary<string, string> result = new Dictionary<string, string>();//holds the params for new exch data instance
                        DataMappingFile filetype = DataMappingFile.Temp;
                        viewForm.SaveToTempFile(ref result,filetype);
                    }
                }
            }
            netForm.Close();
            ConnectionToTable.Clear();
        }
        #endregion
	}
}
