namespace ECATBuilder
{
    partial class ECATDiagnoseForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ECATDiagnoseForm));
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.treeList_SW = new DevExpress.XtraTreeList.TreeList();
            this.treeList_SW_ModelName = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeList_SW_NodeId = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeList_SW_Vendor = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeList_SW_ProductCode = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeList_SW_RevNo = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeList_SW_MyData = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeList_HW = new DevExpress.XtraTreeList.TreeList();
            this.treeList_HW_ModelName = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeList_HW_NodeId = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeList_HW_Vendor = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeList_HW_ProductCode = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeList_HW_RevNo = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeList_HW_Status = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeList_HW_ErrorCode = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeList_HW_MyData = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.btnOK = new DevExpress.XtraEditors.SimpleButton();
            this.btnRefresh = new DevExpress.XtraEditors.SimpleButton();
            this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.treeList_SW)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.treeList_HW)).BeginInit();
            this.tableLayoutPanel3.SuspendLayout();
            this.tableLayoutPanel4.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel3, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel4, 0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.treeList_SW, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.treeList_HW, 3, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // treeList_SW
            // 
            resources.ApplyResources(this.treeList_SW, "treeList_SW");
            this.treeList_SW.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.treeList_SW_ModelName,
            this.treeList_SW_NodeId,
            this.treeList_SW_Vendor,
            this.treeList_SW_ProductCode,
            this.treeList_SW_RevNo,
            this.treeList_SW_MyData});
            this.treeList_SW.Name = "treeList_SW";
            this.treeList_SW.OptionsClipboard.AllowCopy = DevExpress.Utils.DefaultBoolean.True;
            this.treeList_SW.OptionsClipboard.CopyNodeHierarchy = DevExpress.Utils.DefaultBoolean.True;
            // 
            // treeList_SW_ModelName
            // 
            resources.ApplyResources(this.treeList_SW_ModelName, "treeList_SW_ModelName");
            this.treeList_SW_ModelName.FieldName = "Model Name";
            this.treeList_SW_ModelName.Name = "treeList_SW_ModelName";
            this.treeList_SW_ModelName.OptionsColumn.AllowEdit = false;
            this.treeList_SW_ModelName.OptionsColumn.AllowSort = false;
            this.treeList_SW_ModelName.OptionsColumn.ReadOnly = true;
            // 
            // treeList_SW_NodeId
            // 
            resources.ApplyResources(this.treeList_SW_NodeId, "treeList_SW_NodeId");
            this.treeList_SW_NodeId.FieldName = "Node ID";
            this.treeList_SW_NodeId.Name = "treeList_SW_NodeId";
            this.treeList_SW_NodeId.OptionsColumn.AllowEdit = false;
            this.treeList_SW_NodeId.OptionsColumn.AllowSort = false;
            this.treeList_SW_NodeId.OptionsColumn.ReadOnly = true;
            // 
            // treeList_SW_Vendor
            // 
            resources.ApplyResources(this.treeList_SW_Vendor, "treeList_SW_Vendor");
            this.treeList_SW_Vendor.FieldName = "Vendor";
            this.treeList_SW_Vendor.Name = "treeList_SW_Vendor";
            this.treeList_SW_Vendor.OptionsColumn.AllowEdit = false;
            this.treeList_SW_Vendor.OptionsColumn.AllowSort = false;
            this.treeList_SW_Vendor.OptionsColumn.ReadOnly = true;
            // 
            // treeList_SW_ProductCode
            // 
            resources.ApplyResources(this.treeList_SW_ProductCode, "treeList_SW_ProductCode");
            this.treeList_SW_ProductCode.FieldName = "Product Code";
            this.treeList_SW_ProductCode.Name = "treeList_SW_ProductCode";
            this.treeList_SW_ProductCode.OptionsColumn.AllowEdit = false;
            this.treeList_SW_ProductCode.OptionsColumn.AllowSort = false;
            this.treeList_SW_ProductCode.OptionsColumn.ReadOnly = true;
            // 
            // treeList_SW_RevNo
            // 
            resources.ApplyResources(this.treeList_SW_RevNo, "treeList_SW_RevNo");
            this.treeList_SW_RevNo.FieldName = "Rev No.";
            this.treeList_SW_RevNo.Name = "treeList_SW_RevNo";
            this.treeList_SW_RevNo.OptionsColumn.AllowEdit = false;
            this.treeList_SW_RevNo.OptionsColumn.AllowSort = false;
            this.treeList_SW_RevNo.OptionsColumn.ReadOnly = true;
            // 
            // treeList_SW_MyData
            // 
            resources.ApplyResources(this.treeList_SW_MyData, "treeList_SW_MyData");
            this.treeList_SW_MyData.FieldName = "MyData";
            this.treeList_SW_MyData.Name = "treeList_SW_MyData";
            // 
            // treeList_HW
            // 
            resources.ApplyResources(this.treeList_HW, "treeList_HW");
            this.treeList_HW.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.treeList_HW_ModelName,
            this.treeList_HW_NodeId,
            this.treeList_HW_Vendor,
            this.treeList_HW_ProductCode,
            this.treeList_HW_RevNo,
            this.treeList_HW_Status,
            this.treeList_HW_ErrorCode,
            this.treeList_HW_MyData});
            this.treeList_HW.Name = "treeList_HW";
            this.treeList_HW.OptionsClipboard.AllowCopy = DevExpress.Utils.DefaultBoolean.True;
            this.treeList_HW.OptionsClipboard.CopyNodeHierarchy = DevExpress.Utils.DefaultBoolean.True;
            // 
            // treeList_HW_ModelName
            // 
            resources.ApplyResources(this.treeList_HW_ModelName, "treeList_HW_ModelName");
            this.treeList_HW_ModelName.FieldName = "Model Name";
            this.treeList_HW_ModelName.Name = "treeList_HW_ModelName";
            this.treeList_HW_ModelName.OptionsColumn.AllowEdit = false;
            this.treeList_HW_ModelName.OptionsColumn.AllowSort = false;
            this.treeList_HW_ModelName.OptionsColumn.ReadOnly = true;
            // 
            // treeList_HW_NodeId
            // 
            resources.ApplyResources(this.treeList_HW_NodeId, "treeList_HW_NodeId");
            this.treeList_HW_NodeId.FieldName = "Node ID";
            this.treeList_HW_NodeId.Name = "treeList_HW_NodeId";
            this.treeList_HW_NodeId.OptionsColumn.AllowEdit = false;
            this.treeList_HW_NodeId.OptionsColumn.AllowSort = false;
            this.treeList_HW_NodeId.OptionsColumn.ReadOnly = true;
            // 
            // treeList_HW_Vendor
            // 
            resources.ApplyResources(this.treeList_HW_Vendor, "treeList_HW_Vendor");
            this.treeList_HW_Vendor.FieldName = "Vendor";
            this.treeList_HW_Vendor.Name = "treeList_HW_Vendor";
            this.treeList_HW_Vendor.OptionsColumn.AllowEdit = false;
            this.treeList_HW_Vendor.OptionsColumn.AllowSort = false;
            this.treeList_HW_Vendor.OptionsColumn.ReadOnly = true;
            // 
            // treeList_HW_ProductCode
            // 
            resources.ApplyResources(this.treeList_HW_ProductCode, "treeList_HW_ProductCode");
            this.treeList_HW_ProductCode.FieldName = "Product Code";
            this.treeList_HW_ProductCode.Name = "treeList_HW_ProductCode";
            this.treeList_HW_ProductCode.OptionsColumn.AllowEdit = false;
            this.treeList_HW_ProductCode.OptionsColumn.AllowSort = false;
            this.treeList_HW_ProductCode.OptionsColumn.ReadOnly = true;
            // 
            // treeList_HW_RevNo
            // 
            resources.ApplyResources(this.treeList_HW_RevNo, "treeList_HW_RevNo");
            this.treeList_HW_RevNo.FieldName = "Rev No.";
            this.treeList_HW_RevNo.Name = "treeList_HW_RevNo";
            this.treeList_HW_RevNo.OptionsColumn.AllowEdit = false;
            this.treeList_HW_RevNo.OptionsColumn.AllowSort = false;
            this.treeList_HW_RevNo.OptionsColumn.ReadOnly = true;
            // 
            // treeList_HW_Status
            // 
            resources.ApplyResources(this.treeList_HW_Status, "treeList_HW_Status");
            this.treeList_HW_Status.FieldName = "Status";
            this.treeList_HW_Status.Name = "treeList_HW_Status";
            this.treeList_HW_Status.OptionsColumn.AllowEdit = false;
            this.treeList_HW_Status.OptionsColumn.AllowSort = false;
            this.treeList_HW_Status.OptionsColumn.ReadOnly = true;
            // 
            // treeList_HW_ErrorCode
            // 
            resources.ApplyResources(this.treeList_HW_ErrorCode, "treeList_HW_ErrorCode");
            this.treeList_HW_ErrorCode.FieldName = "Error Code";
            this.treeList_HW_ErrorCode.Name = "treeList_HW_ErrorCode";
            this.treeList_HW_ErrorCode.OptionsColumn.AllowEdit = false;
            this.treeList_HW_ErrorCode.OptionsColumn.AllowSort = false;
            this.treeList_HW_ErrorCode.OptionsColumn.ReadOnly = true;
            // 
            // treeList_HW_MyData
            // 
            resources.ApplyResources(this.treeList_HW_MyData, "treeList_HW_MyData");
            this.treeList_HW_MyData.FieldName = "MyData";
            this.treeList_HW_MyData.Name = "treeList_HW_MyData";
            // 
            // tableLayoutPanel3
            // 
            resources.ApplyResources(this.tableLayoutPanel3, "tableLayoutPanel3");
            this.tableLayoutPanel3.Controls.Add(this.btnOK, 1, 0);
            this.tableLayoutPanel3.Controls.Add(this.btnRefresh, 3, 0);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnOK.Appearance.Font")));
            this.btnOK.Appearance.FontSizeDelta = ((int)(resources.GetObject("btnOK.Appearance.FontSizeDelta")));
            this.btnOK.Appearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("btnOK.Appearance.FontStyleDelta")));
            this.btnOK.Appearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("btnOK.Appearance.GradientMode")));
            this.btnOK.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("btnOK.Appearance.Image")));
            this.btnOK.Appearance.Options.UseFont = true;
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Name = "btnOK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnRefresh
            // 
            resources.ApplyResources(this.btnRefresh, "btnRefresh");
            this.btnRefresh.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnRefresh.Appearance.Font")));
            this.btnRefresh.Appearance.FontSizeDelta = ((int)(resources.GetObject("btnRefresh.Appearance.FontSizeDelta")));
            this.btnRefresh.Appearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("btnRefresh.Appearance.FontStyleDelta")));
            this.btnRefresh.Appearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("btnRefresh.Appearance.GradientMode")));
            this.btnRefresh.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("btnRefresh.Appearance.Image")));
            this.btnRefresh.Appearance.Options.UseFont = true;
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            // 
            // tableLayoutPanel4
            // 
            resources.ApplyResources(this.tableLayoutPanel4, "tableLayoutPanel4");
            this.tableLayoutPanel4.Controls.Add(this.labelControl1, 1, 0);
            this.tableLayoutPanel4.Controls.Add(this.labelControl2, 3, 0);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            // 
            // labelControl1
            // 
            resources.ApplyResources(this.labelControl1, "labelControl1");
            this.labelControl1.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl1.Appearance.Font")));
            this.labelControl1.Appearance.FontSizeDelta = ((int)(resources.GetObject("labelControl1.Appearance.FontSizeDelta")));
            this.labelControl1.Appearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("labelControl1.Appearance.FontStyleDelta")));
            this.labelControl1.Appearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("labelControl1.Appearance.GradientMode")));
            this.labelControl1.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("labelControl1.Appearance.Image")));
            this.labelControl1.Name = "labelControl1";
            // 
            // labelControl2
            // 
            resources.ApplyResources(this.labelControl2, "labelControl2");
            this.labelControl2.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl2.Appearance.Font")));
            this.labelControl2.Appearance.FontSizeDelta = ((int)(resources.GetObject("labelControl2.Appearance.FontSizeDelta")));
            this.labelControl2.Appearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("labelControl2.Appearance.FontStyleDelta")));
            this.labelControl2.Appearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("labelControl2.Appearance.GradientMode")));
            this.labelControl2.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("labelControl2.Appearance.Image")));
            this.labelControl2.Name = "labelControl2";
            // 
            // ECATDiagnoseForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.KeyPreview = true;
            this.Name = "ECATDiagnoseForm";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ECATDiagnoseForm_KeyDown);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.treeList_SW)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.treeList_HW)).EndInit();
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel4.ResumeLayout(false);
            this.tableLayoutPanel4.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private DevExpress.XtraEditors.SimpleButton btnOK;
        private DevExpress.XtraEditors.SimpleButton btnRefresh;
        private DevExpress.XtraTreeList.TreeList treeList_SW;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeList_SW_ModelName;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeList_SW_ProductCode;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeList_SW_RevNo;
        private DevExpress.XtraTreeList.TreeList treeList_HW;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeList_HW_ModelName;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeList_HW_NodeId;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeList_HW_ProductCode;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeList_HW_RevNo;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeList_HW_Status;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeList_HW_ErrorCode;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeList_SW_NodeId;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeList_SW_Vendor;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeList_HW_Vendor;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeList_HW_MyData;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeList_SW_MyData;
    }
}
