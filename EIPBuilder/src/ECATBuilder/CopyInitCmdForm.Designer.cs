namespace ECATBuilder
{
    partial class CopyInitCmdForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CopyInitCmdForm));
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.treeList_CopyInitCmd = new DevExpress.XtraTreeList.TreeList();
            this.treeList_NodeID = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeList_Name = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeList_iniName = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.btnOk = new DevExpress.XtraEditors.SimpleButton();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.lb_Show = new DevExpress.XtraEditors.LabelControl();
            this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            this.checkBox_All = new DevExpress.XtraEditors.CheckEdit();
            this.lbNodeID = new DevExpress.XtraEditors.LabelControl();
            this.cultureManager1 = new Infralution.Localization.CultureManager();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.treeList_CopyInitCmd)).BeginInit();
            this.tableLayoutPanel2.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.tableLayoutPanel4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkBox_All.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.treeList_CopyInitCmd, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel3, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel4, 1, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // treeList_CopyInitCmd
            // 
            resources.ApplyResources(this.treeList_CopyInitCmd, "treeList_CopyInitCmd");
            this.treeList_CopyInitCmd.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.treeList_NodeID,
            this.treeList_Name,
            this.treeList_iniName});
            this.treeList_CopyInitCmd.Name = "treeList_CopyInitCmd";
            this.treeList_CopyInitCmd.OptionsClipboard.AllowCopy = DevExpress.Utils.DefaultBoolean.False;
            this.treeList_CopyInitCmd.OptionsClipboard.CopyNodeHierarchy = DevExpress.Utils.DefaultBoolean.False;
            this.treeList_CopyInitCmd.OptionsView.ShowCheckBoxes = true;
            // 
            // treeList_NodeID
            // 
            resources.ApplyResources(this.treeList_NodeID, "treeList_NodeID");
            this.treeList_NodeID.FieldName = "Node ID";
            this.treeList_NodeID.Name = "treeList_NodeID";
            this.treeList_NodeID.OptionsColumn.AllowEdit = false;
            // 
            // treeList_Name
            // 
            resources.ApplyResources(this.treeList_Name, "treeList_Name");
            this.treeList_Name.FieldName = "Name";
            this.treeList_Name.Name = "treeList_Name";
            this.treeList_Name.OptionsColumn.AllowEdit = false;
            // 
            // treeList_iniName
            // 
            resources.ApplyResources(this.treeList_iniName, "treeList_iniName");
            this.treeList_iniName.FieldName = "treeList_iniName";
            this.treeList_iniName.Name = "treeList_iniName";
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.btnOk, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.btnCancel, 2, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // btnOk
            // 
            resources.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnOk.Appearance.Font")));
            this.btnOk.Appearance.FontSizeDelta = ((int)(resources.GetObject("btnOk.Appearance.FontSizeDelta")));
            this.btnOk.Appearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("btnOk.Appearance.FontStyleDelta")));
            this.btnOk.Appearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("btnOk.Appearance.GradientMode")));
            this.btnOk.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("btnOk.Appearance.Image")));
            this.btnOk.Appearance.Options.UseFont = true;
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Name = "btnOk";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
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
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            // 
            // tableLayoutPanel3
            // 
            resources.ApplyResources(this.tableLayoutPanel3, "tableLayoutPanel3");
            this.tableLayoutPanel3.Controls.Add(this.lb_Show, 0, 0);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            // 
            // lb_Show
            // 
            resources.ApplyResources(this.lb_Show, "lb_Show");
            this.lb_Show.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lb_Show.Appearance.Font")));
            this.lb_Show.Appearance.FontSizeDelta = ((int)(resources.GetObject("lb_Show.Appearance.FontSizeDelta")));
            this.lb_Show.Appearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("lb_Show.Appearance.FontStyleDelta")));
            this.lb_Show.Appearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("lb_Show.Appearance.GradientMode")));
            this.lb_Show.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("lb_Show.Appearance.Image")));
            this.lb_Show.Name = "lb_Show";
            // 
            // tableLayoutPanel4
            // 
            resources.ApplyResources(this.tableLayoutPanel4, "tableLayoutPanel4");
            this.tableLayoutPanel4.Controls.Add(this.checkBox_All, 0, 0);
            this.tableLayoutPanel4.Controls.Add(this.lbNodeID, 1, 0);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            // 
            // checkBox_All
            // 
            resources.ApplyResources(this.checkBox_All, "checkBox_All");
            this.checkBox_All.Name = "checkBox_All";
            this.checkBox_All.Properties.AccessibleDescription = resources.GetString("checkBox_All.Properties.AccessibleDescription");
            this.checkBox_All.Properties.AccessibleName = resources.GetString("checkBox_All.Properties.AccessibleName");
            this.checkBox_All.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("checkBox_All.Properties.Appearance.Font")));
            this.checkBox_All.Properties.Appearance.FontSizeDelta = ((int)(resources.GetObject("checkBox_All.Properties.Appearance.FontSizeDelta")));
            this.checkBox_All.Properties.Appearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("checkBox_All.Properties.Appearance.FontStyleDelta")));
            this.checkBox_All.Properties.Appearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("checkBox_All.Properties.Appearance.GradientMode")));
            this.checkBox_All.Properties.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("checkBox_All.Properties.Appearance.Image")));
            this.checkBox_All.Properties.Appearance.Options.UseFont = true;
            this.checkBox_All.Properties.AutoHeight = ((bool)(resources.GetObject("checkBox_All.Properties.AutoHeight")));
            this.checkBox_All.Properties.Caption = resources.GetString("checkBox_All.Properties.Caption");
            this.checkBox_All.Properties.DisplayValueChecked = resources.GetString("checkBox_All.Properties.DisplayValueChecked");
            this.checkBox_All.Properties.DisplayValueGrayed = resources.GetString("checkBox_All.Properties.DisplayValueGrayed");
            this.checkBox_All.Properties.DisplayValueUnchecked = resources.GetString("checkBox_All.Properties.DisplayValueUnchecked");
            this.checkBox_All.CheckedChanged += new System.EventHandler(this.checkBox_All_CheckedChanged);
            // 
            // lbNodeID
            // 
            resources.ApplyResources(this.lbNodeID, "lbNodeID");
            this.lbNodeID.Name = "lbNodeID";
            // 
            // cultureManager1
            // 
            this.cultureManager1.ManagedControl = this;
            this.cultureManager1.UICultureChanged += new Infralution.Localization.CultureManager.CultureChangedHandler(this.cultureManager1_UICultureChanged);
            // 
            // CopyInitCmdForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.KeyPreview = true;
            this.Name = "CopyInitCmdForm";
            this.Load += new System.EventHandler(this.CopyInitCmdForm_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.CopyInitCmdForm_KeyDown);
            this.tableLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.treeList_CopyInitCmd)).EndInit();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            this.tableLayoutPanel4.ResumeLayout(false);
            this.tableLayoutPanel4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkBox_All.Properties)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private DevExpress.XtraTreeList.TreeList treeList_CopyInitCmd;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private DevExpress.XtraEditors.SimpleButton btnOk;
        private DevExpress.XtraEditors.SimpleButton btnCancel;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private DevExpress.XtraEditors.LabelControl lb_Show;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeList_NodeID;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeList_Name;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeList_iniName;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
        private DevExpress.XtraEditors.CheckEdit checkBox_All;
        private Infralution.Localization.CultureManager cultureManager1;
        private DevExpress.XtraEditors.LabelControl lbNodeID;
    }
}
