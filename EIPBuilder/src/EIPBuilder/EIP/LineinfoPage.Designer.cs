namespace EIPBuilder.EIP
{
    partial class LineInfoPage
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LineInfoPage));
            this.treeList = new DevExpress.XtraTreeList.TreeList();
            this.treeListColumn_UserDefName = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn_Name = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn_PortNo = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn_IP = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.repositoryItemTextEdit_IP = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.treeListColumn_DataEx = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.label_Line = new System.Windows.Forms.Label();
            this.cultureManager = new Infralution.Localization.CultureManager(this.components);
            this.treeListColumn_Owner = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            ((System.ComponentModel.ISupportInitialize)(this.treeList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit_IP)).BeginInit();
            this.SuspendLayout();
            // 
            // treeList
            // 
            resources.ApplyResources(this.treeList, "treeList");
            this.treeList.Appearance.HeaderPanel.Options.UseTextOptions = true;
            this.treeList.Appearance.HeaderPanel.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.treeList.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.treeListColumn_UserDefName,
            this.treeListColumn_Name,
            this.treeListColumn_PortNo,
            this.treeListColumn_IP,
            this.treeListColumn_DataEx,
            this.treeListColumn_Owner});
            this.treeList.Name = "treeList";
            this.treeList.OptionsBehavior.PopulateServiceColumns = true;
            this.treeList.OptionsCustomization.AllowColumnMoving = false;
            this.treeList.OptionsMenu.EnableColumnMenu = false;
            this.treeList.OptionsMenu.EnableFooterMenu = false;
            this.treeList.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemTextEdit_IP});
            this.treeList.CustomDrawNodeCell += new DevExpress.XtraTreeList.CustomDrawNodeCellEventHandler(this.treeList_CustomDrawNodeCell);
            // 
            // treeListColumn_UserDefName
            // 
            resources.ApplyResources(this.treeListColumn_UserDefName, "treeListColumn_UserDefName");
            this.treeListColumn_UserDefName.FieldName = "User Define Name";
            this.treeListColumn_UserDefName.Name = "treeListColumn_UserDefName";
            this.treeListColumn_UserDefName.OptionsColumn.AllowEdit = false;
            this.treeListColumn_UserDefName.OptionsColumn.ReadOnly = true;
            // 
            // treeListColumn_Name
            // 
            resources.ApplyResources(this.treeListColumn_Name, "treeListColumn_Name");
            this.treeListColumn_Name.FieldName = "Module Name";
            this.treeListColumn_Name.Name = "treeListColumn_Name";
            this.treeListColumn_Name.OptionsColumn.AllowEdit = false;
            this.treeListColumn_Name.OptionsColumn.ReadOnly = true;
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
            this.treeListColumn_IP.OptionsColumn.AllowEdit = false;
            this.treeListColumn_IP.OptionsColumn.ReadOnly = true;
            // 
            // repositoryItemTextEdit_IP
            // 
            resources.ApplyResources(this.repositoryItemTextEdit_IP, "repositoryItemTextEdit_IP");
            this.repositoryItemTextEdit_IP.Mask.EditMask = resources.GetString("repositoryItemTextEdit_IP.Mask.EditMask");
            this.repositoryItemTextEdit_IP.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("repositoryItemTextEdit_IP.Mask.MaskType")));
            this.repositoryItemTextEdit_IP.Name = "repositoryItemTextEdit_IP";
            // 
            // treeListColumn_DataEx
            // 
            resources.ApplyResources(this.treeListColumn_DataEx, "treeListColumn_DataEx");
            this.treeListColumn_DataEx.FieldName = "Data Exchange Setting";
            this.treeListColumn_DataEx.Name = "treeListColumn_DataEx";
            this.treeListColumn_DataEx.OptionsColumn.AllowEdit = false;
            this.treeListColumn_DataEx.OptionsColumn.ReadOnly = true;
            // 
            // label_Line
            // 
            resources.ApplyResources(this.label_Line, "label_Line");
            this.label_Line.Name = "label_Line";
            // 
            // cultureManager
            // 
            this.cultureManager.ManagedControl = this;
            this.cultureManager.UICultureChanged += new Infralution.Localization.CultureManager.CultureChangedHandler(this.cultureManager_UICultureChanged);
            // 
            // treeListColumn_Owner
            // 
            resources.ApplyResources(this.treeListColumn_Owner, "treeListColumn_Owner");
            this.treeListColumn_Owner.FieldName = "Owner";
            this.treeListColumn_Owner.Name = "treeListColumn_Owner";
            this.treeListColumn_Owner.OptionsColumn.AllowEdit = false;
            this.treeListColumn_Owner.OptionsColumn.ReadOnly = true;
            // 
            // LineInfoPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label_Line);
            this.Controls.Add(this.treeList);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "LineInfoPage";
            this.Load += new System.EventHandler(this.LineInfoPage_Load);
            ((System.ComponentModel.ISupportInitialize)(this.treeList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit_IP)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private DevExpress.XtraTreeList.TreeList treeList;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn_UserDefName;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn_Name;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn_PortNo;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn_IP;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryItemTextEdit_IP;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn_DataEx;
        private System.Windows.Forms.Label label_Line;
        private Infralution.Localization.CultureManager cultureManager;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn_Owner;
    }
}
