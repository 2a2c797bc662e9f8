namespace ECATBuilder
{
    partial class ECATScanForm
    {
        private System.ComponentModel.IContainer components;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ECATScanForm));
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.btnJoin = new DevExpress.XtraEditors.SimpleButton();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.btnScan = new DevExpress.XtraEditors.SimpleButton();
            this.treeList_Scan = new DevExpress.XtraTreeList.TreeList();
            this.treeList_ModelName = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeList_NodeID = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeList_Vendor = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeList_ProductCode = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeList_RevisionNumber = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeList_IsExist = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeList_MyData = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeList_DeviceIdx = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.cultureManager1 = new Infralution.Localization.CultureManager();
            this.splashScreenManager = new DevExpress.XtraSplashScreen.SplashScreenManager(this, typeof(global::EIPBuilder.EIP.MyWaitForm), true, true);
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.treeList_Scan)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel3, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.treeList_Scan, 0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // tableLayoutPanel3
            // 
            resources.ApplyResources(this.tableLayoutPanel3, "tableLayoutPanel3");
            this.tableLayoutPanel3.Controls.Add(this.btnJoin, 2, 0);
            this.tableLayoutPanel3.Controls.Add(this.btnCancel, 3, 0);
            this.tableLayoutPanel3.Controls.Add(this.btnScan, 0, 0);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            // 
            // btnJoin
            // 
            resources.ApplyResources(this.btnJoin, "btnJoin");
            this.btnJoin.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnJoin.Appearance.Font")));
            this.btnJoin.Appearance.FontSizeDelta = ((int)(resources.GetObject("btnJoin.Appearance.FontSizeDelta")));
            this.btnJoin.Appearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("btnJoin.Appearance.FontStyleDelta")));
            this.btnJoin.Appearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("btnJoin.Appearance.GradientMode")));
            this.btnJoin.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("btnJoin.Appearance.Image")));
            this.btnJoin.Appearance.Options.UseFont = true;
            this.btnJoin.Name = "btnJoin";
            this.btnJoin.Click += new System.EventHandler(this.bt_Join_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnCancel.Appearance.Font")));
            this.btnCancel.Appearance.FontSizeDelta = ((int)(resources.GetObject("btnCancel.Appearance.FontSizeDelta")));
            this.btnCancel.Appearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("btnCancel.Appearance.FontStyleDelta")));
            this.btnCancel.Appearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("btnCancel.Appearance.GradientMode")));
            this.btnCancel.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("btnCancel.Appearance.Image")));
            this.btnCancel.Appearance.Options.UseFont = true;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Click += new System.EventHandler(this.bt_Cancel_Click);
            // 
            // btnScan
            // 
            resources.ApplyResources(this.btnScan, "btnScan");
            this.btnScan.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnScan.Appearance.Font")));
            this.btnScan.Appearance.FontSizeDelta = ((int)(resources.GetObject("btnScan.Appearance.FontSizeDelta")));
            this.btnScan.Appearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("btnScan.Appearance.FontStyleDelta")));
            this.btnScan.Appearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("btnScan.Appearance.GradientMode")));
            this.btnScan.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("btnScan.Appearance.Image")));
            this.btnScan.Appearance.Options.UseFont = true;
            this.btnScan.Name = "btnScan";
            this.btnScan.Click += new System.EventHandler(this.bt_Scan_Click);
            // 
            // treeList_Scan
            // 
            resources.ApplyResources(this.treeList_Scan, "treeList_Scan");
            this.treeList_Scan.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.treeList_ModelName,
            this.treeList_NodeID,
            this.treeList_Vendor,
            this.treeList_ProductCode,
            this.treeList_RevisionNumber,
            this.treeList_IsExist,
            this.treeList_MyData,
            this.treeList_DeviceIdx});
            this.treeList_Scan.Name = "treeList_Scan";
            this.treeList_Scan.BeforeCheckNode += new DevExpress.XtraTreeList.CheckNodeEventHandler(this.treeList_Scan_BeforeCheckNode);
            this.treeList_Scan.CustomDrawNodeCheckBox += new DevExpress.XtraTreeList.CustomDrawNodeCheckBoxEventHandler(this.treeList_Scan_CustomDrawNodeCheckBox);
            // 
            // treeList_ModelName
            // 
            resources.ApplyResources(this.treeList_ModelName, "treeList_ModelName");
            this.treeList_ModelName.FieldName = "Model Name";
            this.treeList_ModelName.Name = "treeList_ModelName";
            this.treeList_ModelName.OptionsColumn.AllowEdit = false;
            this.treeList_ModelName.OptionsColumn.AllowSort = false;
            this.treeList_ModelName.OptionsColumn.ReadOnly = true;
            // 
            // treeList_NodeID
            // 
            resources.ApplyResources(this.treeList_NodeID, "treeList_NodeID");
            this.treeList_NodeID.FieldName = "NodeID";
            this.treeList_NodeID.Name = "treeList_NodeID";
            this.treeList_NodeID.OptionsColumn.AllowEdit = false;
            this.treeList_NodeID.OptionsColumn.AllowSort = false;
            this.treeList_NodeID.OptionsColumn.ReadOnly = true;
            // 
            // treeList_Vendor
            // 
            resources.ApplyResources(this.treeList_Vendor, "treeList_Vendor");
            this.treeList_Vendor.FieldName = "Vendor";
            this.treeList_Vendor.Name = "treeList_Vendor";
            this.treeList_Vendor.OptionsColumn.AllowEdit = false;
            this.treeList_Vendor.OptionsColumn.AllowSort = false;
            this.treeList_Vendor.OptionsColumn.ReadOnly = true;
            // 
            // treeList_ProductCode
            // 
            resources.ApplyResources(this.treeList_ProductCode, "treeList_ProductCode");
            this.treeList_ProductCode.FieldName = "ProductCode";
            this.treeList_ProductCode.Name = "treeList_ProductCode";
            this.treeList_ProductCode.OptionsColumn.AllowEdit = false;
            this.treeList_ProductCode.OptionsColumn.AllowSort = false;
            this.treeList_ProductCode.OptionsColumn.ReadOnly = true;
            // 
            // treeList_RevisionNumber
            // 
            resources.ApplyResources(this.treeList_RevisionNumber, "treeList_RevisionNumber");
            this.treeList_RevisionNumber.FieldName = "RevisionNumber";
            this.treeList_RevisionNumber.Name = "treeList_RevisionNumber";
            this.treeList_RevisionNumber.OptionsColumn.AllowEdit = false;
            this.treeList_RevisionNumber.OptionsColumn.AllowSort = false;
            this.treeList_RevisionNumber.OptionsColumn.ReadOnly = true;
            // 
            // treeList_IsExist
            // 
            resources.ApplyResources(this.treeList_IsExist, "treeList_IsExist");
            this.treeList_IsExist.FieldName = "IsExist";
            this.treeList_IsExist.Name = "treeList_IsExist";
            // 
            // treeList_MyData
            // 
            resources.ApplyResources(this.treeList_MyData, "treeList_MyData");
            this.treeList_MyData.FieldName = "MyData";
            this.treeList_MyData.Name = "treeList_MyData";
            // 
            // treeList_DeviceIdx
            // 
            resources.ApplyResources(this.treeList_DeviceIdx, "treeList_DeviceIdx");
            this.treeList_DeviceIdx.FieldName = "DeviceIdx";
            this.treeList_DeviceIdx.Name = "treeList_DeviceIdx";
            // 
            // cultureManager1
            // 
            this.cultureManager1.ManagedControl = this;
            this.cultureManager1.UICultureChanged += new Infralution.Localization.CultureManager.CultureChangedHandler(this.cultureManager1_UICultureChanged);
            // 
            // splashScreenManager
            // 
            this.splashScreenManager.ClosingDelay = 500;
            // 
            // ECATScanForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ECATScanForm";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ECATScanForm_KeyDown);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.treeList_Scan)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private DevExpress.XtraTreeList.TreeList treeList_Scan;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeList_ModelName;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeList_NodeID;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private DevExpress.XtraEditors.SimpleButton btnScan;
        private DevExpress.XtraEditors.SimpleButton btnCancel;
        private DevExpress.XtraEditors.SimpleButton btnJoin;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeList_IsExist;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeList_MyData;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeList_Vendor;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeList_ProductCode;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeList_RevisionNumber;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeList_DeviceIdx;
        private Infralution.Localization.CultureManager cultureManager1;
        private DevExpress.XtraSplashScreen.SplashScreenManager splashScreenManager;
    }
}
