namespace ECATBuilder
{
    partial class AddSlaveParameterForm
    {
        /// <summary>
        /// 設計工具所需的變數。
        /// </summary>
        private System.ComponentModel.IContainer components = null ;

        /// <summary>
        /// 清除任何使用中的資源。
        /// </summary>
        /// <param name="disposing">如果應該處置 Managed 資源則為 true，否則為 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form 設計工具產生的程式碼

        /// <summary>
        /// 此為設計工具支援所必須的方法 - 請勿使用程式碼編輯器修改
        /// 這個方法的內容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            global::System.ComponentModel.ComponentResourceManager resources = new global::System.ComponentModel.ComponentResourceManager(typeof(AddSlaveParameterForm));
            this.splashScreenManager = new DevExpress.XtraSplashScreen.SplashScreenManager(this, typeof(EIPBuilder.EIP.MyWaitForm), true, true);
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.treeList_Parameter = new DevExpress.XtraTreeList.TreeList();
            this.treeList_Index = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeList_Name = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeList_Flags = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeList_Type = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeList_Value = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeList_SubItemIdx = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeList_Color = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.simpleButton_UnSelectAll = new DevExpress.XtraEditors.SimpleButton();
            this.simpleButton_SelectAll = new DevExpress.XtraEditors.SimpleButton();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.btnOk = new DevExpress.XtraEditors.SimpleButton();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.btnASDAImport = new DevExpress.XtraEditors.SimpleButton();
            this.lb_Add = new System.Windows.Forms.Label();
            this.cultureManager1 = new Infralution.Localization.CultureManager(this.components);
            this.tableLayoutPanel2.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.treeList_Parameter)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // splashScreenManager
            // 
            this.splashScreenManager.ClosingDelay = 500;
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.panel1, 1, 1);
            this.tableLayoutPanel2.Controls.Add(this.tableLayoutPanel1, 1, 2);
            this.tableLayoutPanel2.Controls.Add(this.tableLayoutPanel3, 1, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this.treeList_Parameter);
            this.panel1.Name = "panel1";
            // 
            // treeList_Parameter
            // 
            resources.ApplyResources(this.treeList_Parameter, "treeList_Parameter");
            this.treeList_Parameter.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.treeList_Index,
            this.treeList_Name,
            this.treeList_Flags,
            this.treeList_Type,
            this.treeList_Value,
            this.treeList_SubItemIdx,
            this.treeList_Color});
            this.treeList_Parameter.Name = "treeList_Parameter";
            this.treeList_Parameter.OptionsClipboard.AllowCopy = DevExpress.Utils.DefaultBoolean.False;
            this.treeList_Parameter.OptionsClipboard.CopyNodeHierarchy = DevExpress.Utils.DefaultBoolean.False;
            this.treeList_Parameter.OptionsView.ShowCheckBoxes = true;
            this.treeList_Parameter.AfterExpand += new DevExpress.XtraTreeList.NodeEventHandler(this.treeList_Parameter_AfterExpand);
            this.treeList_Parameter.AfterCollapse += new DevExpress.XtraTreeList.NodeEventHandler(this.treeList_Parameter_AfterCollapse);
            this.treeList_Parameter.BeforeCheckNode += new DevExpress.XtraTreeList.CheckNodeEventHandler(this.treeList_Parameter_BeforeCheckNode);
            this.treeList_Parameter.FocusedNodeChanged += new DevExpress.XtraTreeList.FocusedNodeChangedEventHandler(this.treeList_Parameter_FocusedNodeChanged);
            this.treeList_Parameter.CustomDrawNodeCell += new DevExpress.XtraTreeList.CustomDrawNodeCellEventHandler(this.treeList_Parameter_CustomDrawNodeCell);
            this.treeList_Parameter.Click += new System.EventHandler(this.treeList_Parameter_Click);
            // 
            // treeList_Index
            // 
            resources.ApplyResources(this.treeList_Index, "treeList_Index");
            this.treeList_Index.FieldName = "treeList_Index";
            this.treeList_Index.Name = "treeList_Index";
            this.treeList_Index.OptionsColumn.AllowEdit = false;
            this.treeList_Index.OptionsColumn.AllowSort = false;
            // 
            // treeList_Name
            // 
            resources.ApplyResources(this.treeList_Name, "treeList_Name");
            this.treeList_Name.FieldName = "treeList_Name";
            this.treeList_Name.Name = "treeList_Name";
            this.treeList_Name.OptionsColumn.AllowEdit = false;
            this.treeList_Name.OptionsColumn.AllowSort = false;
            // 
            // treeList_Flags
            // 
            resources.ApplyResources(this.treeList_Flags, "treeList_Flags");
            this.treeList_Flags.FieldName = "treeList_Flags";
            this.treeList_Flags.Name = "treeList_Flags";
            this.treeList_Flags.OptionsColumn.AllowEdit = false;
            this.treeList_Flags.OptionsColumn.AllowSort = false;
            // 
            // treeList_Type
            // 
            resources.ApplyResources(this.treeList_Type, "treeList_Type");
            this.treeList_Type.FieldName = "Type";
            this.treeList_Type.Name = "treeList_Type";
            this.treeList_Type.OptionsColumn.AllowEdit = false;
            this.treeList_Type.OptionsColumn.AllowSort = false;
            // 
            // treeList_Value
            // 
            resources.ApplyResources(this.treeList_Value, "treeList_Value");
            this.treeList_Value.FieldName = "Value";
            this.treeList_Value.Name = "treeList_Value";
            this.treeList_Value.OptionsColumn.AllowEdit = false;
            this.treeList_Value.OptionsColumn.AllowSort = false;
            // 
            // treeList_SubItemIdx
            // 
            resources.ApplyResources(this.treeList_SubItemIdx, "treeList_SubItemIdx");
            this.treeList_SubItemIdx.FieldName = "treeList_SubItemIdx";
            this.treeList_SubItemIdx.Name = "treeList_SubItemIdx";
            this.treeList_SubItemIdx.OptionsColumn.AllowEdit = false;
            // 
            // treeList_Color
            // 
            resources.ApplyResources(this.treeList_Color, "treeList_Color");
            this.treeList_Color.FieldName = "treeList_Color";
            this.treeList_Color.Name = "treeList_Color";
            this.treeList_Color.OptionsColumn.AllowEdit = false;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.simpleButton_UnSelectAll, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.simpleButton_SelectAll, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.btnCancel, 4, 0);
            this.tableLayoutPanel1.Controls.Add(this.btnOk, 3, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // simpleButton_UnSelectAll
            // 
            resources.ApplyResources(this.simpleButton_UnSelectAll, "simpleButton_UnSelectAll");
            this.simpleButton_UnSelectAll.Name = "simpleButton_UnSelectAll";
            this.simpleButton_UnSelectAll.Click += new System.EventHandler(this.simpleButton_UnSelectAll_Click);
            // 
            // simpleButton_SelectAll
            // 
            resources.ApplyResources(this.simpleButton_SelectAll, "simpleButton_SelectAll");
            this.simpleButton_SelectAll.Name = "simpleButton_SelectAll";
            this.simpleButton_SelectAll.Click += new System.EventHandler(this.simpleButton_SelectAll_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOk
            // 
            resources.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Name = "btnOk";
            this.btnOk.Click += new System.EventHandler(this.bt_Ok_Click);
            // 
            // tableLayoutPanel3
            // 
            resources.ApplyResources(this.tableLayoutPanel3, "tableLayoutPanel3");
            this.tableLayoutPanel3.Controls.Add(this.btnASDAImport, 2, 0);
            this.tableLayoutPanel3.Controls.Add(this.lb_Add, 0, 0);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            // 
            // btnASDAImport
            // 
            resources.ApplyResources(this.btnASDAImport, "btnASDAImport");
            this.btnASDAImport.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnASDAImport.Appearance.Font")));
            this.btnASDAImport.Appearance.FontSizeDelta = ((int)(resources.GetObject("btnASDAImport.Appearance.FontSizeDelta")));
            this.btnASDAImport.Appearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("btnASDAImport.Appearance.FontStyleDelta")));
            this.btnASDAImport.Appearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("btnASDAImport.Appearance.GradientMode")));
            this.btnASDAImport.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("btnASDAImport.Appearance.Image")));
            this.btnASDAImport.Appearance.Options.UseFont = true;
            this.btnASDAImport.Name = "btnASDAImport";
            this.btnASDAImport.Click += new System.EventHandler(this.bt_ASDAImport_Click);
            // 
            // lb_Add
            // 
            resources.ApplyResources(this.lb_Add, "lb_Add");
            this.lb_Add.Name = "lb_Add";
            // 
            // cultureManager1
            // 
            this.cultureManager1.ManagedControl = this;
            this.cultureManager1.UICultureChanged += new Infralution.Localization.CultureManager.CultureChangedHandler(this.cultureManager1_UICultureChanged);
            // 
            // AddSlaveParameterForm
            // 
            resources.ApplyResources(this, "$this");
            this.Appearance.FontSizeDelta = ((int)(resources.GetObject("AddSlaveParameterForm.Appearance.FontSizeDelta")));
            this.Appearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("AddSlaveParameterForm.Appearance.FontStyleDelta")));
            this.Appearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("AddSlaveParameterForm.Appearance.GradientMode")));
            this.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("AddSlaveParameterForm.Appearance.Image")));
            this.Appearance.Options.UseFont = true;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel2);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.KeyPreview = true;
            this.Name = "AddSlaveParameterForm";
            this.Load += new System.EventHandler(this.AddSlaveParameterForm_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.AddSlaveParameterForm_KeyDown);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.treeList_Parameter)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.Panel panel1;
        private DevExpress.XtraTreeList.TreeList treeList_Parameter;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private DevExpress.XtraEditors.SimpleButton btnOk;
        private DevExpress.XtraEditors.SimpleButton btnCancel;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeList_Index;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeList_Name;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeList_Flags;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeList_Type;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeList_Value;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeList_SubItemIdx;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeList_Color;
        private DevExpress.XtraEditors.SimpleButton btnASDAImport;
        private System.Windows.Forms.Label lb_Add;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private Infralution.Localization.CultureManager cultureManager1;
        private DevExpress.XtraSplashScreen.SplashScreenManager splashScreenManager;
        private DevExpress.XtraEditors.SimpleButton simpleButton_UnSelectAll;
        private DevExpress.XtraEditors.SimpleButton simpleButton_SelectAll;
    }
}
