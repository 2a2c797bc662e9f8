namespace EIPBuilder.EIP
{
    partial class CommSetForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CommSetForm));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.comboBox_IPAddr = new DevExpress.XtraEditors.ComboBoxEdit();
            this.comboBox_StationNo = new DevExpress.XtraEditors.ComboBoxEdit();
            this.label_IPAddr = new System.Windows.Forms.Label();
            this.label_StationNo = new System.Windows.Forms.Label();
            this.button_Sync = new DevExpress.XtraEditors.SimpleButton();
            this.label_CommSetting = new System.Windows.Forms.Label();
            this.comboBox_Driver = new DevExpress.XtraEditors.ComboBoxEdit();
            this.button_Add = new DevExpress.XtraEditors.SimpleButton();
            this.button_OK = new DevExpress.XtraEditors.SimpleButton();
            this.button_Cancel = new DevExpress.XtraEditors.SimpleButton();
            this.cultureManager1 = new Infralution.Localization.CultureManager();
            this.button_Setting = new DevExpress.XtraEditors.SimpleButton();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.comboBox_IPAddr.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBox_StationNo.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBox_Driver.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.comboBox_IPAddr);
            this.groupBox1.Controls.Add(this.comboBox_StationNo);
            this.groupBox1.Controls.Add(this.label_IPAddr);
            this.groupBox1.Controls.Add(this.label_StationNo);
            this.groupBox1.Controls.Add(this.button_Sync);
            this.groupBox1.Controls.Add(this.label_CommSetting);
            this.groupBox1.Controls.Add(this.comboBox_Driver);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // comboBox_IPAddr
            // 
            resources.ApplyResources(this.comboBox_IPAddr, "comboBox_IPAddr");
            this.comboBox_IPAddr.Name = "comboBox_IPAddr";
            this.comboBox_IPAddr.Properties.AccessibleDescription = resources.GetString("comboBox_IPAddr.Properties.AccessibleDescription");
            this.comboBox_IPAddr.Properties.AccessibleName = resources.GetString("comboBox_IPAddr.Properties.AccessibleName");
            this.comboBox_IPAddr.Properties.AutoHeight = ((bool)(resources.GetObject("comboBox_IPAddr.Properties.AutoHeight")));
            this.comboBox_IPAddr.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("comboBox_IPAddr.Properties.Buttons"))))});
            this.comboBox_IPAddr.Properties.NullValuePrompt = resources.GetString("comboBox_IPAddr.Properties.NullValuePrompt");
            this.comboBox_IPAddr.Properties.NullValuePromptShowForEmptyValue = ((bool)(resources.GetObject("comboBox_IPAddr.Properties.NullValuePromptShowForEmptyValue")));
            this.comboBox_IPAddr.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            // 
            // comboBox_StationNo
            // 
            resources.ApplyResources(this.comboBox_StationNo, "comboBox_StationNo");
            this.comboBox_StationNo.Name = "comboBox_StationNo";
            this.comboBox_StationNo.Properties.AccessibleDescription = resources.GetString("comboBox_StationNo.Properties.AccessibleDescription");
            this.comboBox_StationNo.Properties.AccessibleName = resources.GetString("comboBox_StationNo.Properties.AccessibleName");
            this.comboBox_StationNo.Properties.AutoHeight = ((bool)(resources.GetObject("comboBox_StationNo.Properties.AutoHeight")));
            this.comboBox_StationNo.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("comboBox_StationNo.Properties.Buttons"))))});
            object[] stationNoItems = new object[256];
            for (int i = 0; i < stationNoItems.Length; i++)
            {
                string itemKey = (i == 0) ? "comboBox_StationNo.Properties.Items" : "comboBox_StationNo.Properties.Items" + i;
                stationNoItems[i] = resources.GetString(itemKey);
            }
            this.comboBox_StationNo.Properties.Items.AddRange(stationNoItems);
            this.comboBox_StationNo.Properties.NullValuePrompt = resources.GetString("comboBox_StationNo.Properties.NullValuePrompt");
            this.comboBox_StationNo.Properties.NullValuePromptShowForEmptyValue = ((bool)(resources.GetObject("comboBox_StationNo.Properties.NullValuePromptShowForEmptyValue")));
            this.comboBox_StationNo.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            // 
            // label_IPAddr
            // 
            resources.ApplyResources(this.label_IPAddr, "label_IPAddr");
            this.label_IPAddr.Name = "label_IPAddr";
            // 
            // label_StationNo
            // 
            resources.ApplyResources(this.label_StationNo, "label_StationNo");
            this.label_StationNo.Name = "label_StationNo";
            // 
            // button_Sync
            // 
            resources.ApplyResources(this.button_Sync, "button_Sync");
            this.button_Sync.Image = ((System.Drawing.Image)(resources.GetObject("button_Sync.Image")));
            this.button_Sync.Name = "button_Sync";
            this.button_Sync.Click += new System.EventHandler(this.button_Sync_Click);
            // 
            // label_CommSetting
            // 
            resources.ApplyResources(this.label_CommSetting, "label_CommSetting");
            this.label_CommSetting.Name = "label_CommSetting";
            // 
            // comboBox_Driver
            // 
            resources.ApplyResources(this.comboBox_Driver, "comboBox_Driver");
            this.comboBox_Driver.Name = "comboBox_Driver";
            this.comboBox_Driver.Properties.AccessibleDescription = resources.GetString("comboBox_Driver.Properties.AccessibleDescription");
            this.comboBox_Driver.Properties.AccessibleName = resources.GetString("comboBox_Driver.Properties.AccessibleName");
            this.comboBox_Driver.Properties.AutoHeight = ((bool)(resources.GetObject("comboBox_Driver.Properties.AutoHeight")));
            this.comboBox_Driver.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("comboBox_Driver.Properties.Buttons"))))});
            this.comboBox_Driver.Properties.NullValuePrompt = resources.GetString("comboBox_Driver.Properties.NullValuePrompt");
            this.comboBox_Driver.Properties.NullValuePromptShowForEmptyValue = ((bool)(resources.GetObject("comboBox_Driver.Properties.NullValuePromptShowForEmptyValue")));
            this.comboBox_Driver.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.comboBox_Driver.SelectedIndexChanged += new System.EventHandler(this.comboBox_Driver_SelectedIndexChanged);
            // 
            // button_Add
            // 
            resources.ApplyResources(this.button_Add, "button_Add");
            this.button_Add.Image = ((System.Drawing.Image)(resources.GetObject("button_Add.Image")));
            this.button_Add.Name = "button_Add";
            this.button_Add.Click += new System.EventHandler(this.button_Add_Click);
            // 
            // button_OK
            // 
            resources.ApplyResources(this.button_OK, "button_OK");
            this.button_OK.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button_OK.Name = "button_OK";
            this.button_OK.Click += new System.EventHandler(this.button_OK_Click);
            // 
            // button_Cancel
            // 
            resources.ApplyResources(this.button_Cancel, "button_Cancel");
            this.button_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button_Cancel.Name = "button_Cancel";
            this.button_Cancel.Click += new System.EventHandler(this.button_Cancel_Click);
            // 
            // cultureManager1
            // 
            this.cultureManager1.ManagedControl = this;
            // 
            // button_Setting
            // 
            resources.ApplyResources(this.button_Setting, "button_Setting");
            this.button_Setting.Cursor = System.Windows.Forms.Cursors.Default;
            this.button_Setting.Image = ((System.Drawing.Image)(resources.GetObject("button_Setting.Image")));
            this.button_Setting.Name = "button_Setting";
            this.button_Setting.Click += new System.EventHandler(this.button_Setting_Click);
            // 
            // CommSetForm
            // 
            this.AcceptButton = this.button_OK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.button_Cancel;
            this.Controls.Add(this.button_Setting);
            this.Controls.Add(this.button_Cancel);
            this.Controls.Add(this.button_OK);
            this.Controls.Add(this.button_Add);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CommSetForm";
            this.Load += new System.EventHandler(this.CommSetForm_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.comboBox_IPAddr.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBox_StationNo.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBox_Driver.Properties)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label_CommSetting;
        private DevExpress.XtraEditors.ComboBoxEdit comboBox_Driver;
        private DevExpress.XtraEditors.SimpleButton button_OK;
        private DevExpress.XtraEditors.SimpleButton button_Cancel;
        private Infralution.Localization.CultureManager cultureManager1;
        private DevExpress.XtraEditors.SimpleButton button_Add;
        private DevExpress.XtraEditors.SimpleButton button_Setting;
        private DevExpress.XtraEditors.SimpleButton button_Sync;
        private DevExpress.XtraEditors.ComboBoxEdit comboBox_IPAddr;
        private DevExpress.XtraEditors.ComboBoxEdit comboBox_StationNo;
        private System.Windows.Forms.Label label_IPAddr;
        private System.Windows.Forms.Label label_StationNo;
    }
}
