namespace EIPBuilder.EIP
{
    partial class HwConfiguration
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HwConfiguration));
            this.treeList = new DevExpress.XtraTreeList.TreeList();
            this.treeListColumn_Location = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn_Name = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn_Type = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn_ModuleName = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn_Version = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn_InputDeviceAddress = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.repositoryItemTextEdit_IP = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.treeListColumn_OutputDeviceAddress = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn_Comment = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.repositoryItemComboBox_Version = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.cultureManager = new Infralution.Localization.CultureManager(this.components);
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
            this.treeListColumn_Location,
            this.treeListColumn_Name,
            this.treeListColumn_Type,
            this.treeListColumn_ModuleName,
            this.treeListColumn_Version,
            this.treeListColumn_InputDeviceAddress,
            this.treeListColumn_OutputDeviceAddress,
            this.treeListColumn_Comment});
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
            // treeListColumn_Location
            // 
            resources.ApplyResources(this.treeListColumn_Location, "treeListColumn_Location");
            this.treeListColumn_Location.FieldName = "Location";
            this.treeListColumn_Location.Name = "treeListColumn_Location";
            this.treeListColumn_Location.OptionsColumn.AllowEdit = false;
            this.treeListColumn_Location.OptionsColumn.ReadOnly = true;
            // 
            // treeListColumn_Name
            // 
            resources.ApplyResources(this.treeListColumn_Name, "treeListColumn_Name");
            this.treeListColumn_Name.FieldName = "Name";
            this.treeListColumn_Name.Name = "treeListColumn_Name";
            // 
            // treeListColumn_Type
            // 
            resources.ApplyResources(this.treeListColumn_Type, "treeListColumn_Type");
            this.treeListColumn_Type.FieldName = "Type";
            this.treeListColumn_Type.Name = "treeListColumn_Type";
            this.treeListColumn_Type.OptionsColumn.AllowEdit = false;
            this.treeListColumn_Type.OptionsColumn.ReadOnly = true;
            // 
            // treeListColumn_ModuleName
            // 
            resources.ApplyResources(this.treeListColumn_ModuleName, "treeListColumn_ModuleName");
            this.treeListColumn_ModuleName.FieldName = "Module Name";
            this.treeListColumn_ModuleName.Name = "treeListColumn_ModuleName";
            this.treeListColumn_ModuleName.OptionsColumn.AllowEdit = false;
            this.treeListColumn_ModuleName.OptionsColumn.ReadOnly = true;
            // 
            // treeListColumn_Version
            // 
            resources.ApplyResources(this.treeListColumn_Version, "treeListColumn_Version");
            this.treeListColumn_Version.FieldName = "Version";
            this.treeListColumn_Version.Name = "treeListColumn_Version";
            this.treeListColumn_Version.OptionsColumn.AllowEdit = false;
            this.treeListColumn_Version.OptionsColumn.ReadOnly = true;
            // 
            // treeListColumn_InputDeviceAddress
            // 
            resources.ApplyResources(this.treeListColumn_InputDeviceAddress, "treeListColumn_InputDeviceAddress");
            this.treeListColumn_InputDeviceAddress.ColumnEdit = this.repositoryItemTextEdit_IP;
            this.treeListColumn_InputDeviceAddress.FieldName = "Input Device Address";
            this.treeListColumn_InputDeviceAddress.Name = "treeListColumn_InputDeviceAddress";
            // 
            // repositoryItemTextEdit_IP
            // 
            resources.ApplyResources(this.repositoryItemTextEdit_IP, "repositoryItemTextEdit_IP");
            this.repositoryItemTextEdit_IP.Mask.EditMask = resources.GetString("repositoryItemTextEdit_IP.Mask.EditMask");
            this.repositoryItemTextEdit_IP.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("repositoryItemTextEdit_IP.Mask.MaskType")));
            this.repositoryItemTextEdit_IP.Name = "repositoryItemTextEdit_IP";
            // 
            // treeListColumn_OutputDeviceAddress
            // 
            resources.ApplyResources(this.treeListColumn_OutputDeviceAddress, "treeListColumn_OutputDeviceAddress");
            this.treeListColumn_OutputDeviceAddress.ColumnEdit = this.repositoryItemTextEdit_IP;
            this.treeListColumn_OutputDeviceAddress.FieldName = "Output Device Address";
            this.treeListColumn_OutputDeviceAddress.Name = "treeListColumn_OutputDeviceAddress";
            this.treeListColumn_OutputDeviceAddress.OptionsColumn.AllowEdit = false;
            this.treeListColumn_OutputDeviceAddress.OptionsColumn.ReadOnly = true;
            // 
            // treeListColumn_Comment
            // 
            resources.ApplyResources(this.treeListColumn_Comment, "treeListColumn_Comment");
            this.treeListColumn_Comment.FieldName = "Comment";
            this.treeListColumn_Comment.Name = "treeListColumn_Comment";
            this.treeListColumn_Comment.OptionsColumn.AllowEdit = false;
            this.treeListColumn_Comment.OptionsColumn.ReadOnly = true;
            // 
            // repositoryItemComboBox_Version
            // 
            resources.ApplyResources(this.repositoryItemComboBox_Version, "repositoryItemComboBox_Version");
            this.repositoryItemComboBox_Version.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("repositoryItemComboBox_Version.Buttons"))))});
            this.repositoryItemComboBox_Version.Name = "repositoryItemComboBox_Version";
            this.repositoryItemComboBox_Version.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            // 
            // cultureManager
            // 
            this.cultureManager.ManagedControl = this;
            this.cultureManager.UICultureChanged += new Infralution.Localization.CultureManager.CultureChangedHandler(this.cultureManager_UICultureChanged);
            // 
            // HwConfiguration
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.treeList);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "HwConfiguration";
            this.Load += new System.EventHandler(this.StationInfo_Load);
            ((System.ComponentModel.ISupportInitialize)(this.treeList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit_IP)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox_Version)).EndInit();
            this.ResumeLayout(false);
        }

        private DevExpress.XtraTreeList.TreeList treeList;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn_Location;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn_Type;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn_ModuleName;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn_Version;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn_InputDeviceAddress;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn_OutputDeviceAddress;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn_Comment;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryItemTextEdit_IP;
        private Infralution.Localization.CultureManager cultureManager;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn_Name;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox repositoryItemComboBox_Version;
    }
}
