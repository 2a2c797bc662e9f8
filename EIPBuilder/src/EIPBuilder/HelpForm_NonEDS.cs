/*
 * Shows a connection's configuration bytes as a grid of decimal values that the user can edit.
 * When the block has EDS data, a combo box also lets the user pick another connection. The Shown
 * handler fills the grid from DeBlock.ConfigData and fills the combo box with connection names.
 * Changing the selection rebuilds default bytes from that connection's parameters, packs them bit
 * by bit into ConfigData and refreshes the grid. On OK, every cell is validated and written back
 * into DeBlock, together with the chosen connection key and its read/write adjust flags. Keys
 * named ProxiedConnect are shown as ProxyConnect in RTU AIO/DIO mode and are translated back
 * before use.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using EIPBuilder.Utility;
using Resource.Resx;

namespace EIPBuilder
{
    public class HelpForm_NonEDS : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// True until ComboBox_Connection first changes selection; that first change is ignored so
        /// it does not replace the bytes loaded in Shown with defaults.
        /// </summary>
        private bool firstOpen;
        /// <summary>
        /// Number of grid rows, and of bytes Check validates and writes; it starts as the caller's
        /// value and is replaced by GetConfigSize when the connection changes.
        /// </summary>
        private int CfgSize;
        private DataExBlock DeBlock;
        private EIPBuilder.NetworkNode.ModuleInfo modInfo;
        /// <summary>
        /// Connection key to display name; only keys with a non-blank name are added, a repeated
        /// key would make Add throw, and reverse lookups by name take the first match.
        /// </summary>
        private Dictionary<string, string> AllConnKey2Name = new Dictionary<string, string>();
        /// <summary>
        /// Filled through ref by GetConnectionDefaultParams; each entry's first ParamInfo supplies
        /// one bit field of the default bytes.
        /// </summary>
        private List<ParamSet> paramSet;
        private DevExpress.XtraSplashScreen.SplashScreenManager splashScreenManager1;

        /// <summary>
        /// Count of leading DeBlock.ConfigData bytes that Check clears before writing the grid
        /// values.
        /// </summary>
        private int ConfigDataLength;
        /// <summary>
        /// Default bytes for the selected connection, CFG_DATA_LENGTH long; they stay all zero
        /// until a selection change packs parameters into them.
        /// </summary>
        byte[] ConfigData;

        private System.ComponentModel.IContainer components;
        private DevExpress.XtraEditors.SimpleButton Btn_Cancel;
        private DevExpress.XtraEditors.SimpleButton Btn_OK;
        private System.Windows.Forms.DataGridView Dgv_cfg;
        private DevExpress.XtraEditors.ComboBoxEdit ComboBox_Connection;
        private System.Windows.Forms.Label Label_ConfigZero;
        private System.Windows.Forms.DataGridViewTextBoxColumn In_Column_no;
        private System.Windows.Forms.DataGridViewTextBoxColumn In_Column_value;

        /// <summary>
        /// Stores the inputs and zero-fills ConfigData; the grid and combo box are filled later in
        /// Shown, and the wait-form manager from InitializeComponent is replaced by one created
        /// with no parent form.
        /// </summary>
        public HelpForm_NonEDS(EIPBuilder.NetworkNode.ModuleInfo TModuleInfo,int cfgSize, ref DataExBlock deBlock,int configDataLength)
        {
            InitializeComponent();
            this.splashScreenManager1 = new DevExpress.XtraSplashScreen
                .SplashScreenManager(null, typeof(EIPBuilder.EIP.MyWaitForm), true, true);
            this.CfgSize = cfgSize;
            this.DeBlock = deBlock;
            this.modInfo = TModuleInfo;
            this.firstOpen = true;
            DataExLenthDefine defConfigLength = new DataExLenthDefine(modInfo);
            ConfigData = new byte[defConfigLength.CFG_DATA_LENGTH];
            for (int i = 0; i < defConfigLength.CFG_DATA_LENGTH; i++)
            {
                ConfigData[i] = 0;
            }
            this.ConfigDataLength = configDataLength;


        }

        private void HelpForm_NonEDS_Shown(object sender, EventArgs e)
        {
            if (this.CfgSize == 0)
            {
                this.Label_ConfigZero.Visible = true;
                this.Label_ConfigZero.Text = MultiLanguage.GetString("IOConn", "CONFIG_NULL");
            }
            else
            {
                this.Label_ConfigZero.Visible = false;
            }

            // Column 0 holds 1-based row numbers, for example row index 2 shows 3, and column 1
            // holds the current byte.
            Dgv_cfg.RowCount = this.CfgSize;
            for (int i = 0; i < this.CfgSize; i++)
            {
                Dgv_cfg[0, i].Value = (i + 1).ToString();
                // For vendor 0x31F RTU connections, the raw byte values are shown and the
                // rows are locked and greyed. Otherwise the raw byte values are shown and can be
                // edited.
                if (this.DeBlock.VendCode == 0x31F && this.DeBlock.isRTUConn)
                {
                    Dgv_cfg[1, i].Value = this.DeBlock.ConfigData[i];
                    Dgv_cfg[0, i].ReadOnly = true;
                    Dgv_cfg[0, i].Style.BackColor = Color.LightGray;
                    Dgv_cfg[1, i].ReadOnly = true;
                    Dgv_cfg[1, i].Style.BackColor = Color.LightGray;
                }
                else
                {
                    Dgv_cfg[1, i].Value = this.DeBlock.ConfigData[i];
                }
            }

            // For vendor 0x31F with one of these product codes the grid is hidden, but its rows
            // are still filled, so Check still validates and writes them.
            if (this.DeBlock.VendCode == 0x31F)
            {
                if (this.DeBlock.ProdCode == 0x103 || this.DeBlock.ProdCode == 0x200 ||
                    this.DeBlock.ProdCode == 0x102 || this.DeBlock.ProdCode == 0x101 || this.DeBlock.ProdCode == 0x201 || this.DeBlock.ProdCode == 0x202 || this.DeBlock.ProdCode == 0x4000 || this.DeBlock.ProdCode == 0x3200)
                {
                    Dgv_cfg.Visible = false;
                }
            }

            #region 新增Connection combox選項
            // Without EDS data the combo box is hidden and AllConnKey2Name stays empty, which
            // makes Btn_OK_Click skip the connection-key update.
            if (this.DeBlock.HasEds)
            {
                ConnectionEds connEds = new ConnectionEds();
                List<string> tAllConnKeys = new List<string>();
                tAllConnKeys.Clear();
                ComboBox_Connection.Properties.Items.Clear();

                connEds.GetAllConnectionKey(this.DeBlock.AdapterEdsName, ref tAllConnKeys, this.DeBlock.isRTUConn);

                // In RTU mode, AIO/DIO connections keep only keys without Connection; otherwise
                // Prox keys are dropped when any Connection key exists.
                if (this.DeBlock.isRTUConn == true)
                {
                    if (this.DeBlock.isAIODIOConn == true)
                    {
                        tAllConnKeys.RemoveAll(x => x.Contains("Connection"));
                    }
                    else
                    {
                        if (tAllConnKeys.Exists(x => x.Contains("Connection")))
                        {
                            tAllConnKeys.RemoveAll(x => x.Contains("Prox"));
                        }
                    }
                }

                foreach (string item in tAllConnKeys)
                {
                    string tKey = item;

                    // In RTU AIO/DIO mode only ProxiedConnect keys are listed, renamed and named
                    // from the RTU EDS: ProxiedConnect2 becomes 2, then ProxyConnect2.
                    if (this.DeBlock.isRTUConn && this.DeBlock.isAIODIOConn)
                    {
                        if (item.Contains("ProxiedConnect"))
                        {
                            tKey = tKey.Replace("ProxiedConnect", "");
                            tKey = "ProxyConnect" + tKey;
                            string tName = connEds.GetConnectionName(this.DeBlock.RTUEdsName, tKey);
                            if (!String.IsNullOrWhiteSpace(tName))
                            {
                                AllConnKey2Name.Add(tKey, tName);
                                ComboBox_Connection.Properties.Items.Add(tName);
                            }
                        }
                    }
                    else
                    {
                        string tName = connEds.GetConnectionName(this.DeBlock.AdapterEdsName, tKey);
                        if (!String.IsNullOrWhiteSpace(tName))
                        {
                            AllConnKey2Name.Add(tKey, tName);
                            ComboBox_Connection.Properties.Items.Add(tName);

                        }
                    }

                }

                

                // Selects the name of the current connection with the same key renaming; the
                // indexer throws if that key had no non-blank name.
                if (this.DeBlock.isRTUConn && this.DeBlock.isAIODIOConn)
                {
                    String tKey = this.DeBlock.ConnectionKey;
                    if (tKey.Contains("ProxiedConnect"))
                    {
                        tKey = tKey.Replace("ProxiedConnect", "");
                        tKey = "ProxyConnect" + tKey;
                    }
                    ComboBox_Connection.Text = AllConnKey2Name[tKey];
                }
                else
                {
                    ComboBox_Connection.Text = AllConnKey2Name[this.DeBlock.ConnectionKey];
                }




            }
            else
            {
                ComboBox_Connection.Visible = false;
            }

            // Vendor 0x31F RTU connections cannot change connection, matching their read-only
            // grid.
            if (this.DeBlock.VendCode == 0x31F && this.DeBlock.isRTUConn)
            {
                ComboBox_Connection.Enabled = false;
            }
            #endregion
        }

        /// <summary>
        /// Validates and writes the grid into DeBlock.ConfigData, then stores the selected
        /// connection key and the adjust flags; the form closes only if Check passes.
        /// </summary>
        private void Btn_OK_Click(object sender, EventArgs e)
        {
            if (!Check())
            {
                // Btn_OK carries DialogResult OK, so resetting it to None keeps the form open
                // after a failed check.
                this.DialogResult = DialogResult.None;
                return;
            }
            if (AllConnKey2Name.Count != 0)
            {
                int CanAdjestRead = 0;
                int CanAdjestWrite = 0;
                ConnectionEds connEds = new ConnectionEds();
                // Reverse lookup from the displayed name; First throws if no entry has that name.
                string tConnectionKey = AllConnKey2Name.First(n => n.Value == ComboBox_Connection.Text).Key;
                // Undoes the display renaming, for example ProxyConnect2 becomes ProxiedConnect2,
                // so DeBlock keeps the EDS key form.
                if (tConnectionKey.Contains("ProxyConnect"))
                {
                    tConnectionKey = tConnectionKey.Replace("ProxyConnect", "");
                    tConnectionKey = "ProxiedConnect" + tConnectionKey;
                }
                this.DeBlock.ConnectionKey = tConnectionKey;
                if (this.DeBlock.isRTUConn && this.DeBlock.isAIODIOConn)
                {
                   
                    // The first argument selects read (true) or write (false); the RTU EDS name is
                    // passed only for RTU AIO/DIO connections.
                    this.DeBlock.CanAdjestRead = connEds.isAdjustLength(
                       true, this.DeBlock.AdapterEdsName, this.DeBlock.ConnectionKey,
                       ref CanAdjestRead, ref CanAdjestWrite, this.DeBlock.RTUEdsName);
                    this.DeBlock.CanAdjestWrite = connEds.isAdjustLength(
                       false, this.DeBlock.AdapterEdsName, this.DeBlock.ConnectionKey,
                       ref CanAdjestRead, ref CanAdjestWrite, this.DeBlock.RTUEdsName);
                }
                else
                {


                    this.DeBlock.CanAdjestRead = connEds.isAdjustLength(
                        true, this.DeBlock.AdapterEdsName, this.DeBlock.ConnectionKey,
                        ref CanAdjestRead, ref CanAdjestWrite);
                    this.DeBlock.CanAdjestWrite = connEds.isAdjustLength(
                        false, this.DeBlock.AdapterEdsName, this.DeBlock.ConnectionKey,
                        ref CanAdjestRead, ref CanAdjestWrite);
                }

				// Copies the form's default bytes over DeBlock.ConfigData for the whole ConfigData
				// length.
				for (int i =0;i<ConfigData.Length; i++){
                    DeBlock.ConfigData[i] = ConfigData[i];
                }
            }
            // The second Check clears ConfigDataLength bytes and rewrites the grid values, so grid
            // edits take precedence over the default bytes copied just above.
            if (!Check())
                return;

            this.Close();
        }
        /// <summary>
        /// Returns false, after a message naming the 1-based row, at the first empty cell or text
        /// that byte.TryParse rejects, such as 256 or abc. Only when all cells pass does it
        /// overwrite DeBlock.ConfigData.
        /// </summary>
        private bool Check()
        {
            for (int i = 0; i < this.CfgSize; i++)
            {
                byte tTempForCheckOnly = 0;
                string tString = Dgv_cfg[1, i].Value.ToString();
                if (tString != null && tString != "")
                {
                    bool tResult = byte.TryParse(tString, out tTempForCheckOnly);
                    if (tResult == false)
                    {
                        DevExpress.XtraEditors.XtraMessageBox.Show("No. " + (i + 1).ToString() + " " + MultiLanguage.GetString("IOConn", "VALUE_ILLEGAL"));
                        return false;
                    }
                }
                else
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show("No. " + (i + 1).ToString() + " " + MultiLanguage.GetString("IOConn", "VALUE_ILLEGAL"));
                    return false;
                }
            }

            // Clears the leading ConfigDataLength bytes so no earlier values remain beyond
            // CfgSize; for example, with CfgSize 2 and the cells 1 and 255, the result is 1, 255,
            // 0, 0, and so on.
            for (int i = 0; i < this.ConfigDataLength; i++)
            {
                DeBlock.ConfigData[i] = 0x00;
            }
            for (int i = 0; i < this.CfgSize; i++)
            {
                string value= this.Dgv_cfg[1, i].Value.ToString();
                this.DeBlock.ConfigData[i] = Convert.ToByte(value,10);
            }
            return true;
        }

        /// <summary>
        /// Btn_Cancel carries DialogResult Cancel, so closing here leaves DeBlock untouched.
        /// </summary>
        private void Btn_Cancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Loads the newly selected connection's default parameters, packs them into ConfigData,
        /// rereads CfgSize and refills the grid, discarding edits made for the previous connection.
        /// </summary>
        private void ComboBox_Connection_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (firstOpen)
            {
                firstOpen = false;
                return;
            }
            // Closes any wait form still showing before showing a new one.
            if (this.splashScreenManager1.IsSplashFormVisible)
            {
                this.splashScreenManager1.CloseWaitForm();
            }
            this.splashScreenManager1.ShowWaitForm();
            this.Cursor = Cursors.WaitCursor;

            // Starts from zero bytes, so if loading defaults fails the grid shows zeros for the
            // new size.
            DataExLenthDefine defConfigLength = new DataExLenthDefine(modInfo);
            ConfigData = new byte[defConfigLength.CFG_DATA_LENGTH];
            for (int i = 0; i < defConfigLength.CFG_DATA_LENGTH; i++)
            {
                ConfigData[i] = 0;
            }

            ConnectionEds connEds = new ConnectionEds();
            string tKey = AllConnKey2Name.First(p => p.Value == ComboBox_Connection.Text).Key;

            bool Check;
            if (this.DeBlock.isRTUConn && this.DeBlock.isAIODIOConn)
            {
                string tSettingKey = "";
                // The EDS lookups expect the ProxiedConnect form of the key, so the display form
                // is converted back first.
                if (tKey.Contains("ProxyConnect"))
                {
                    tSettingKey = tKey.Replace("ProxyConnect", "");
                    tSettingKey = "ProxiedConnect" + tSettingKey;
                }
                else {
                    tSettingKey = tKey;
                }
                
                Check = connEds.GetConnectionDefaultParams(DeBlock.AdapterEdsName, ref paramSet, tSettingKey,this.DeBlock.RTUEdsName);
            }
            else {
                Check = connEds.GetConnectionDefaultParams(DeBlock.AdapterEdsName, ref paramSet, tKey);
            }

            if (Check)
            {
                string buffer = "";
                #region ConfigData
                // Each parameter is prepended as a binary string padded to BitSize, so the first
                // parameter ends up rightmost. With sizes 4 and 4 and values 3 and 1, the buffer
                // becomes 0001 followed by 0011, that is 00010011.
                for (int i = 0; i < paramSet.Count; i++)
                {
                    ParamInfo item = paramSet[i].Params[0];

                    ushort ucSize = (ushort)item.BitSize;
                    ushort ucValue = (ushort)item.CurrValue;
                    CreateTotalData(ref buffer, ucSize, ucValue);
                }

                #region ConfigData
                // The buffer is split into 8-character pieces and the list is reversed, so the
                // last piece, which holds the first parameter's bits, goes to ConfigData[0].
                List<string> HexStringBuffer = DataHandling.FragmentStringPacket(buffer, 8);
                HexStringBuffer.Reverse();
                for (int i = 0; i < HexStringBuffer.Count; i++)
                {
                    int val = 0;
                    string tempString = HexStringBuffer[i];
                    // Reads the piece most significant bit first: 00010011 gives 19, and any
                    // character other than 1 counts as 0.
                    foreach (char c in tempString)
                    {
                        val <<= 1;
                        if (c == '1')
                            val++;
                    }
                    this.ConfigData[i] = Convert.ToByte(val);
                }
                #endregion
                #endregion
            }
            if (this.DeBlock.isRTUConn && this.DeBlock.isAIODIOConn)
            {
                string tSettingKey = "";
                if (tKey.Contains("ProxyConnect"))
                {
                    tSettingKey = tKey.Replace("ProxyConnect", "");
                    tSettingKey = "ProxiedConnect" + tSettingKey;
                }
                else {
                    tSettingKey = tKey;
                }
                // The new size also sets how many rows Check will validate on OK.
                CfgSize = connEds.GetConfigSize(DeBlock.AdapterEdsName, tSettingKey, DeBlock.RTUEdsName);//取得configSize
            }
            else {
                CfgSize = connEds.GetConfigSize(DeBlock.AdapterEdsName, tKey);//取得configSize
            }

            if (this.CfgSize == 0)
            {
                this.Label_ConfigZero.Visible = true;
                this.Label_ConfigZero.Text = MultiLanguage.GetString("IOConn", "CONFIG_NULL");
            }
            else
            {
                this.Label_ConfigZero.Visible = false;
            }
            // Rows show the new default bytes, locked and grey for vendor 0x31F RTU connections as
            // in Shown.
            Dgv_cfg.RowCount = this.CfgSize;
            for (int i = 0; i < this.CfgSize; i++)
            {
                Dgv_cfg[0, i].Value = (i + 1).ToString();
                Dgv_cfg[1, i].Value = this.ConfigData[i];
                if (this.DeBlock.VendCode == 0x31F && this.DeBlock.isRTUConn)
                {
                    Dgv_cfg[0, i].ReadOnly = true;
                    Dgv_cfg[0, i].Style.BackColor = Color.LightGray;
                    Dgv_cfg[1, i].ReadOnly = true;
                    Dgv_cfg[1, i].Style.BackColor = Color.LightGray;
                }
            }
            this.Cursor = Cursors.Default;
            this.splashScreenManager1.CloseWaitForm();
        }

        /// <summary>
        /// Prepends the value in binary, left-padded with zeros to size; for example, value 5 and
        /// size 4 give 0101. A value wider than size is kept whole, not truncated.
        /// </summary>
        private void CreateTotalData(ref string totalData, ushort size, ushort value)
        {
            string bits = Convert.ToString(value, 2);
            bits = bits.PadLeft(size, '0');
            totalData = bits + totalData;
        }

        /// <summary>
        /// Disposes the designer components container when disposing, then the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the OK and Cancel buttons carry DialogResult OK and Cancel, Cancel is
        /// the CancelButton so Escape triggers it, the number column is read-only, and the Shown
        /// and SelectedIndexChanged handlers are wired here.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HelpForm_NonEDS));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            this.Btn_Cancel = new DevExpress.XtraEditors.SimpleButton();
            this.Btn_OK = new DevExpress.XtraEditors.SimpleButton();
            this.Dgv_cfg = new System.Windows.Forms.DataGridView();
            this.ComboBox_Connection = new DevExpress.XtraEditors.ComboBoxEdit();
            this.Label_ConfigZero = new System.Windows.Forms.Label();
            this.splashScreenManager1 = new DevExpress.XtraSplashScreen.SplashScreenManager(this, typeof(EIPBuilder.EIP.MyWaitForm), true, true);
            this.In_Column_no = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.In_Column_value = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.Dgv_cfg)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ComboBox_Connection.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // Btn_Cancel
            // 
            this.Btn_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.Btn_Cancel, "Btn_Cancel");
            this.Btn_Cancel.Name = "Btn_Cancel";
            this.Btn_Cancel.Click += new System.EventHandler(this.Btn_Cancel_Click);
            // 
            // Btn_OK
            // 
            this.Btn_OK.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.Btn_OK, "Btn_OK");
            this.Btn_OK.Name = "Btn_OK";
            this.Btn_OK.Click += new System.EventHandler(this.Btn_OK_Click);
            // 
            // Dgv_cfg
            // 
            this.Dgv_cfg.AllowUserToAddRows = false;
            this.Dgv_cfg.AllowUserToDeleteRows = false;
            this.Dgv_cfg.AllowUserToResizeColumns = false;
            this.Dgv_cfg.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Tahoma", 9F);
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.Dgv_cfg.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.Dgv_cfg.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.Dgv_cfg.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.In_Column_no,
            this.In_Column_value});
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Tahoma", 9F);
            dataGridViewCellStyle2.ForeColor = System.Drawing.Color.FromArgb(32, 31, 53);
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.Dgv_cfg.DefaultCellStyle = dataGridViewCellStyle2;
            resources.ApplyResources(this.Dgv_cfg, "Dgv_cfg");
            this.Dgv_cfg.MultiSelect = false;
            this.Dgv_cfg.Name = "Dgv_cfg";
            this.Dgv_cfg.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.Dgv_cfg.RowsDefaultCellStyle = dataGridViewCellStyle3;
            this.Dgv_cfg.RowTemplate.Height = 24;
            this.Dgv_cfg.RowTemplate.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.Dgv_cfg.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            // 
            // ComboBox_Connection
            // 
            resources.ApplyResources(this.ComboBox_Connection, "ComboBox_Connection");
            this.ComboBox_Connection.Name = "ComboBox_Connection";
            this.ComboBox_Connection.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("ComboBox_Connection.Properties.Buttons"))))});
            this.ComboBox_Connection.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            this.ComboBox_Connection.SelectedIndexChanged += new System.EventHandler(this.ComboBox_Connection_SelectedIndexChanged);
            // 
            // Label_ConfigZero
            // 
            resources.ApplyResources(this.Label_ConfigZero, "Label_ConfigZero");
            this.Label_ConfigZero.Name = "Label_ConfigZero";
            // 
            // splashScreenManager1
            // 
            this.splashScreenManager1.ClosingDelay = 500;
            // 
            // In_Column_no
            // 
            this.In_Column_no.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.In_Column_no.DefaultCellStyle = dataGridViewCellStyle4;
            this.In_Column_no.FillWeight = 10F;
            resources.ApplyResources(this.In_Column_no, "In_Column_no");
            this.In_Column_no.Name = "In_Column_no";
            this.In_Column_no.ReadOnly = true;
            this.In_Column_no.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.In_Column_no.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // In_Column_value
            // 
            this.In_Column_value.FillWeight = 90F;
            resources.ApplyResources(this.In_Column_value, "In_Column_value");
            this.In_Column_value.Name = "In_Column_value";
            this.In_Column_value.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // HelpForm_NonEDS
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.Btn_Cancel;
            this.Controls.Add(this.Label_ConfigZero);
            this.Controls.Add(this.ComboBox_Connection);
            this.Controls.Add(this.Dgv_cfg);
            this.Controls.Add(this.Btn_OK);
            this.Controls.Add(this.Btn_Cancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "HelpForm_NonEDS";
            this.Shown += new System.EventHandler(this.HelpForm_NonEDS_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.Dgv_cfg)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ComboBox_Connection.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
