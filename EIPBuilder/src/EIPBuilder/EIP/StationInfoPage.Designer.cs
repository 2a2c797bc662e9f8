namespace EIPBuilder.EIP
{
    partial class StationInfoPage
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StationInfoPage));
            this.treeList = new DevExpress.XtraTreeList.TreeList();
            this.treeListColumn_Name = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn_Version = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn_Rack = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn_Slot = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn_PortNo = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn_IP = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.repositoryItemTextEdit_IP = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.treeListColumn_Mask = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn_LinkName = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn_DataEx = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.repositoryItemComboBox_Version = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.cultureManager = new Infralution.Localization.CultureManager();
            ((System.ComponentModel.ISupportInitialize)(this.treeList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit_IP)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox_Version)).BeginInit();
            this.SuspendLayout();
            // 
            // treeList
            // 
            this.treeList.Appearance.HeaderPanel.Options.UseTextOptions = true;
            this.treeList.Appearance.HeaderPanel.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.treeList.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.treeListColumn_Name,
            this.treeListColumn_Version,
            this.treeListColumn_Rack,
            this.treeListColumn_Slot,
            this.treeListColumn_PortNo,
            this.treeListColumn_IP,
            this.treeListColumn_Mask,
            this.treeListColumn_LinkName,
            this.treeListColumn_DataEx});
            resources.ApplyResources(this.treeList, "treeList");
            this.treeList.Name = "treeList";
            this.treeList.OptionsCustomization.AllowColumnMoving = false;
            this.treeList.OptionsMenu.EnableColumnMenu = false;
            this.treeList.OptionsMenu.EnableFooterMenu = false;
            this.treeList.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemTextEdit_IP,
            this.repositoryItemComboBox_Version});
            this.treeList.CustomNodeCellEdit += new DevExpress.XtraTreeList.GetCustomNodeCellEditEventHandler(this.treeList_CustomNodeCellEdit);
            this.treeList.ShownEditor += new System.EventHandler(this.treeList_ShownEditor);
            this.treeList.CustomDrawNodeCell += new DevExpress.XtraTreeList.CustomDrawNodeCellEventHandler(this.treeList_CustomDrawNodeCell);
            this.treeList.CellValueChanged += new DevExpress.XtraTreeList.CellValueChangedEventHandler(this.treeList_CellValueChanged);
            this.treeList.ShowingEditor += new System.ComponentModel.CancelEventHandler(this.treeList_ShowingEditor);
            // 
            // treeListColumn_Name
            // 
            resources.ApplyResources(this.treeListColumn_Name, "treeListColumn_Name");
            this.treeListColumn_Name.FieldName = "Module Name";
            this.treeListColumn_Name.Name = "treeListColumn_Name";
            this.treeListColumn_Name.OptionsColumn.AllowEdit = false;
            this.treeListColumn_Name.OptionsColumn.ReadOnly = true;
            // 
            // treeListColumn_Version
            // 
            resources.ApplyResources(this.treeListColumn_Version, "treeListColumn_Version");
            this.treeListColumn_Version.FieldName = "Version";
            this.treeListColumn_Version.Name = "treeListColumn_Version";
            // 
            // treeListColumn_Rack
            // 
            resources.ApplyResources(this.treeListColumn_Rack, "treeListColumn_Rack");
            this.treeListColumn_Rack.FieldName = "背板號";
            this.treeListColumn_Rack.Name = "treeListColumn_Rack";
            this.treeListColumn_Rack.OptionsColumn.AllowEdit = false;
            this.treeListColumn_Rack.OptionsColumn.ReadOnly = true;
            // 
            // treeListColumn_Slot
            // 
            resources.ApplyResources(this.treeListColumn_Slot, "treeListColumn_Slot");
            this.treeListColumn_Slot.FieldName = "Slot No.";
            this.treeListColumn_Slot.Name = "treeListColumn_Slot";
            this.treeListColumn_Slot.OptionsColumn.AllowEdit = false;
            this.treeListColumn_Slot.OptionsColumn.ReadOnly = true;
            // 
            // treeListColumn_PortNo
            // 
            resources.ApplyResources(this.treeListColumn_PortNo, "treeListColumn_PortNo");
            this.treeListColumn_PortNo.FieldName = "Port No.";
            this.treeListColumn_PortNo.Name = "treeListColumn_PortNo";
            this.treeListColumn_PortNo.OptionsColumn.AllowEdit = false;
            this.treeListColumn_PortNo.OptionsColumn.ReadOnly = true;
            // 
            // treeListColumn_IP
            // 
            resources.ApplyResources(this.treeListColumn_IP, "treeListColumn_IP");
            this.treeListColumn_IP.ColumnEdit = this.repositoryItemTextEdit_IP;
            this.treeListColumn_IP.FieldName = "IP";
            this.treeListColumn_IP.Name = "treeListColumn_IP";
            // 
            // repositoryItemTextEdit_IP
            // 
            resources.ApplyResources(this.repositoryItemTextEdit_IP, "repositoryItemTextEdit_IP");
            this.repositoryItemTextEdit_IP.Mask.EditMask = resources.GetString("repositoryItemTextEdit_IP.Mask.EditMask");
            this.repositoryItemTextEdit_IP.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("repositoryItemTextEdit_IP.Mask.MaskType")));
            this.repositoryItemTextEdit_IP.Name = "repositoryItemTextEdit_IP";
            // 
            // treeListColumn_Mask
            // 
            resources.ApplyResources(this.treeListColumn_Mask, "treeListColumn_Mask");
            this.treeListColumn_Mask.ColumnEdit = this.repositoryItemTextEdit_IP;
            this.treeListColumn_Mask.FieldName = "Mask";
            this.treeListColumn_Mask.Name = "treeListColumn_Mask";
            this.treeListColumn_Mask.OptionsColumn.AllowEdit = false;
            this.treeListColumn_Mask.OptionsColumn.ReadOnly = true;
            // 
            // treeListColumn_LinkName
            // 
            resources.ApplyResources(this.treeListColumn_LinkName, "treeListColumn_LinkName");
            this.treeListColumn_LinkName.FieldName = "Link Name";
            this.treeListColumn_LinkName.Name = "treeListColumn_LinkName";
            this.treeListColumn_LinkName.OptionsColumn.AllowEdit = false;
            this.treeListColumn_LinkName.OptionsColumn.ReadOnly = true;
            // 
            // treeListColumn_DataEx
            // 
            resources.ApplyResources(this.treeListColumn_DataEx, "treeListColumn_DataEx");
            this.treeListColumn_DataEx.FieldName = "Data Exchange Setting";
            this.treeListColumn_DataEx.Name = "treeListColumn_DataEx";
            this.treeListColumn_DataEx.OptionsColumn.AllowEdit = false;
            this.treeListColumn_DataEx.OptionsColumn.ReadOnly = true;
            // 
            // repositoryItemComboBox_Version
            // 
            resources.ApplyResources(this.repositoryItemComboBox_Version, "repositoryItemComboBox_Version");
            this.repositoryItemComboBox_Version.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("repositoryItemComboBox_Version.Buttons"))))});
            this.repositoryItemComboBox_Version.Name = "repositoryItemComboBox_Version";
            this.repositoryItemComboBox_Version.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            // 
            // cultureManager
            // 
            this.cultureManager.ManagedControl = this;
            this.cultureManager.UICultureChanged += new Infralution.Localization.CultureManager.CultureChangedHandler(this.cultureManager_UICultureChanged);
            // 
            // StationInfoPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.treeList);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "StationInfoPage";
            this.Load += new System.EventHandler(this.StationInfo_Load);
            ((System.ComponentModel.ISupportInitialize)(this.treeList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit_IP)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox_Version)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraTreeList.TreeList treeList;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn_Name;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn_Rack;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn_Slot;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn_PortNo;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn_IP;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn_Mask;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn_LinkName;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn_DataEx;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryItemTextEdit_IP;
        private Infralution.Localization.CultureManager cultureManager;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn_Version;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox repositoryItemComboBox_Version;
    }
}
