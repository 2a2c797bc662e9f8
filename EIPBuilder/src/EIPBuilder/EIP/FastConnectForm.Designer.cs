namespace EIPBuilder.EIP
{
    partial class FastConnectForm
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FastConnectForm));
            this.checkBox2 = new System.Windows.Forms.CheckBox();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.stationList = new DevExpress.XtraTreeList.TreeList();
            this.treeListColumn1 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn2 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.repositoryItemPictureEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemPictureEdit();
            this.label1 = new System.Windows.Forms.Label();
            this.netCombo = new DevExpress.XtraEditors.ComboBoxEdit();
            this.sureBtn = new DevExpress.XtraEditors.SimpleButton();
            this.cancelBtn = new DevExpress.XtraEditors.SimpleButton();
            this.cultureManager1 = new Infralution.Localization.CultureManager();
            ((System.ComponentModel.ISupportInitialize)(this.stationList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemPictureEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.netCombo.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // checkBox2
            // 
            resources.ApplyResources(this.checkBox2, "checkBox2");
            this.checkBox2.Name = "checkBox2";
            this.checkBox2.UseVisualStyleBackColor = true;
            this.checkBox2.Click += new System.EventHandler(this.checkBox2_Click);
            // 
            // checkBox1
            // 
            resources.ApplyResources(this.checkBox1, "checkBox1");
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.UseVisualStyleBackColor = true;
            this.checkBox1.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
            // 
            // stationList
            // 
            resources.ApplyResources(this.stationList, "stationList");
            this.stationList.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.treeListColumn1,
            this.treeListColumn2});
            this.stationList.Name = "stationList";
            this.stationList.OptionsMenu.EnableColumnMenu = false;
            this.stationList.OptionsMenu.EnableFooterMenu = false;
            this.stationList.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemPictureEdit1});
            this.stationList.BeforeCheckNode += new DevExpress.XtraTreeList.CheckNodeEventHandler(this.stationList_BeforeCheckNode);
            this.stationList.CustomDrawNodeCell += new DevExpress.XtraTreeList.CustomDrawNodeCellEventHandler(this.stationList_CustomDrawNodeCell);
            this.stationList.CustomDrawNodeCheckBox += new DevExpress.XtraTreeList.CustomDrawNodeCheckBoxEventHandler(this.stationList_CustomDrawNodeCheckBox);
            // 
            // treeListColumn1
            // 
            resources.ApplyResources(this.treeListColumn1, "treeListColumn1");
            this.treeListColumn1.FieldName = "Station Name";
            this.treeListColumn1.Name = "treeListColumn1";
            this.treeListColumn1.OptionsColumn.AllowEdit = false;
            // 
            // treeListColumn2
            // 
            resources.ApplyResources(this.treeListColumn2, "treeListColumn2");
            this.treeListColumn2.FieldName = "Comment";
            this.treeListColumn2.Name = "treeListColumn2";
            this.treeListColumn2.OptionsColumn.AllowEdit = false;
            // 
            // repositoryItemPictureEdit1
            // 
            resources.ApplyResources(this.repositoryItemPictureEdit1, "repositoryItemPictureEdit1");
            this.repositoryItemPictureEdit1.Name = "repositoryItemPictureEdit1";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // netCombo
            // 
            resources.ApplyResources(this.netCombo, "netCombo");
            this.netCombo.Name = "netCombo";
            this.netCombo.Properties.AccessibleDescription = resources.GetString("netCombo.Properties.AccessibleDescription");
            this.netCombo.Properties.AccessibleName = resources.GetString("netCombo.Properties.AccessibleName");
            this.netCombo.Properties.AutoHeight = ((bool)(resources.GetObject("netCombo.Properties.AutoHeight")));
            this.netCombo.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("netCombo.Properties.Buttons"))))});
            this.netCombo.Properties.NullValuePrompt = resources.GetString("netCombo.Properties.NullValuePrompt");
            this.netCombo.Properties.NullValuePromptShowForEmptyValue = ((bool)(resources.GetObject("netCombo.Properties.NullValuePromptShowForEmptyValue")));
            this.netCombo.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.netCombo.SelectedIndexChanged += new System.EventHandler(this.netCombo_SelectedIndexChanged);
            // 
            // sureBtn
            // 
            resources.ApplyResources(this.sureBtn, "sureBtn");
            this.sureBtn.Name = "sureBtn";
            this.sureBtn.Click += new System.EventHandler(this.sureBtn_Click);
            // 
            // cancelBtn
            // 
            resources.ApplyResources(this.cancelBtn, "cancelBtn");
            this.cancelBtn.Name = "cancelBtn";
            this.cancelBtn.Click += new System.EventHandler(this.cancelBtn_Click);
            // 
            // cultureManager1
            // 
            this.cultureManager1.ManagedControl = this;
            // 
            // FastConnectForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cancelBtn);
            this.Controls.Add(this.sureBtn);
            this.Controls.Add(this.netCombo);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.stationList);
            this.Controls.Add(this.checkBox2);
            this.Controls.Add(this.checkBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FastConnectForm";
            ((System.ComponentModel.ISupportInitialize)(this.stationList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemPictureEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.netCombo.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.CheckBox checkBox2;
        private System.Windows.Forms.CheckBox checkBox1;
        private DevExpress.XtraTreeList.TreeList stationList;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn1;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn2;
        private DevExpress.XtraEditors.Repository.RepositoryItemPictureEdit repositoryItemPictureEdit1;
        private System.Windows.Forms.Label label1;
        private DevExpress.XtraEditors.ComboBoxEdit netCombo;
        private DevExpress.XtraEditors.SimpleButton sureBtn;
        private DevExpress.XtraEditors.SimpleButton cancelBtn;
        private Infralution.Localization.CultureManager cultureManager1;
    }
}
