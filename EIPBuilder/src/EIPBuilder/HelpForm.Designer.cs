namespace EIPBuilder
{
    partial class HelpForm
    {
        /// <summary>
        /// 設計工具所需的變數。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
        /// 此為設計工具支援所需的方法 - 請勿使用程式碼編輯器修改
        /// 這個方法的內容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HelpForm));
            this.ComboBox_Connection = new DevExpress.XtraEditors.ComboBoxEdit();
            this.Btn_OK = new DevExpress.XtraEditors.SimpleButton();
            this.Btn_Cancel = new DevExpress.XtraEditors.SimpleButton();
            this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            this.TabControl_InOut = new DevExpress.XtraTab.XtraTabControl();
            this.TabPage_in = new DevExpress.XtraTab.XtraTabPage();
            this.TreeList_in = new DevExpress.XtraTreeList.TreeList();
            this.treeListColumn_no = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn_name = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn_value = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.persistentRepository1 = new DevExpress.XtraEditors.Repository.PersistentRepository(this.components);
            this.repositoryItemTextEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.repositoryItemComboBox1 = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.repositoryItemComboBox2 = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.toolTipController1 = new DevExpress.Utils.ToolTipController(this.components);
            this.TabPage_out = new DevExpress.XtraTab.XtraTabPage();
            this.TreeList_out = new DevExpress.XtraTreeList.TreeList();
            this.treeListColumn1 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn2 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn3 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.toolTipController2 = new DevExpress.Utils.ToolTipController(this.components);
            this.splashScreenManager1 = new DevExpress.XtraSplashScreen.SplashScreenManager(this, typeof(EIPBuilder.EIP.MyWaitForm), true, true);
            ((System.ComponentModel.ISupportInitialize)(this.ComboBox_Connection.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TabControl_InOut)).BeginInit();
            this.TabControl_InOut.SuspendLayout();
            this.TabPage_in.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TreeList_in)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox2)).BeginInit();
            this.TabPage_out.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TreeList_out)).BeginInit();
            this.SuspendLayout();
            // 
            // ComboBox_Connection
            // 
            resources.ApplyResources(this.ComboBox_Connection, "ComboBox_Connection");
            this.ComboBox_Connection.Name = "ComboBox_Connection";
            this.ComboBox_Connection.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("ComboBox_Connection.Properties.Buttons"))))});
            this.ComboBox_Connection.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.ComboBox_Connection.SelectedIndexChanged += new System.EventHandler(this.ComboBox_Connection_SelectedIndexChanged);
            // 
            // Btn_OK
            // 
            this.Btn_OK.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.Btn_OK, "Btn_OK");
            this.Btn_OK.Name = "Btn_OK";
            this.Btn_OK.Click += new System.EventHandler(this.Btn_OK_Click);
            // 
            // Btn_Cancel
            // 
            this.Btn_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.Btn_Cancel, "Btn_Cancel");
            this.Btn_Cancel.Name = "Btn_Cancel";
            this.Btn_Cancel.Click += new System.EventHandler(this.Btn_Cancel_Click);
            // 
            // TabControl_InOut
            // 
            resources.ApplyResources(this.TabControl_InOut, "TabControl_InOut");
            this.TabControl_InOut.Name = "TabControl_InOut";
            this.TabControl_InOut.SelectedTabPage = this.TabPage_in;
            this.TabControl_InOut.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.TabPage_in,
            this.TabPage_out});
            this.TabControl_InOut.SelectedPageChanged += new DevExpress.XtraTab.TabPageChangedEventHandler(this.TabControl_InOut_SelectedPageChanged);
            // 
            // TabPage_in
            // 
            this.TabPage_in.Controls.Add(this.TreeList_in);
            this.TabPage_in.Name = "TabPage_in";
            resources.ApplyResources(this.TabPage_in, "TabPage_in");
            this.TabPage_in.Tag = "0";
            // 
            // TreeList_in
            // 
            this.TreeList_in.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.treeListColumn_no,
            this.treeListColumn_name,
            this.treeListColumn_value});
            resources.ApplyResources(this.TreeList_in, "TreeList_in");
            this.TreeList_in.ExternalRepository = this.persistentRepository1;
            this.TreeList_in.Name = "TreeList_in";
            this.TreeList_in.OptionsMenu.EnableColumnMenu = false;
            this.TreeList_in.OptionsMenu.EnableFooterMenu = false;
            this.TreeList_in.ToolTipController = this.toolTipController1;
            this.TreeList_in.CustomNodeCellEdit += new DevExpress.XtraTreeList.GetCustomNodeCellEditEventHandler(this.TreeList_in_CustomNodeCellEdit);
            this.TreeList_in.NodeCellStyle += new DevExpress.XtraTreeList.GetCustomNodeCellStyleEventHandler(this.TreeList_in_NodeCellStyle);
            this.TreeList_in.CellValueChanged += new DevExpress.XtraTreeList.CellValueChangedEventHandler(this.TreeList_in_CellValueChanged);
            this.TreeList_in.ShowingEditor += new System.ComponentModel.CancelEventHandler(this.TreeList_in_ShowingEditor);
            this.TreeList_in.Click += new System.EventHandler(this.TreeList_in_Click);
            // 
            // treeListColumn_no
            // 
            resources.ApplyResources(this.treeListColumn_no, "treeListColumn_no");
            this.treeListColumn_no.FieldName = "no";
            this.treeListColumn_no.Name = "treeListColumn_no";
            this.treeListColumn_no.OptionsColumn.AllowEdit = false;
            this.treeListColumn_no.OptionsColumn.AllowMove = false;
            this.treeListColumn_no.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn_no.OptionsColumn.AllowSort = false;
            this.treeListColumn_no.OptionsColumn.ReadOnly = true;
            // 
            // treeListColumn_name
            // 
            resources.ApplyResources(this.treeListColumn_name, "treeListColumn_name");
            this.treeListColumn_name.FieldName = "Address";
            this.treeListColumn_name.Name = "treeListColumn_name";
            this.treeListColumn_name.OptionsColumn.AllowMove = false;
            this.treeListColumn_name.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn_name.OptionsColumn.AllowSort = false;
            // 
            // treeListColumn_value
            // 
            resources.ApplyResources(this.treeListColumn_value, "treeListColumn_value");
            this.treeListColumn_value.FieldName = "Value";
            this.treeListColumn_value.Name = "treeListColumn_value";
            this.treeListColumn_value.OptionsColumn.AllowMove = false;
            this.treeListColumn_value.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn_value.OptionsColumn.AllowSort = false;
            // 
            // persistentRepository1
            // 
            this.persistentRepository1.Items.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemTextEdit1,
            this.repositoryItemComboBox1,
            this.repositoryItemComboBox2});
            // 
            // repositoryItemTextEdit1
            // 
            this.repositoryItemTextEdit1.Name = "repositoryItemTextEdit1";
            // 
            // repositoryItemComboBox1
            // 
            this.repositoryItemComboBox1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("repositoryItemComboBox1.Buttons"))))});
            this.repositoryItemComboBox1.Name = "repositoryItemComboBox1";
            // 
            // repositoryItemComboBox2
            // 
            resources.ApplyResources(this.repositoryItemComboBox2, "repositoryItemComboBox2");
            this.repositoryItemComboBox2.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("repositoryItemComboBox2.Buttons"))))});
            this.repositoryItemComboBox2.Name = "repositoryItemComboBox2";
            // 
            // toolTipController1
            // 
            this.toolTipController1.GetActiveObjectInfo += new DevExpress.Utils.ToolTipControllerGetActiveObjectInfoEventHandler(this.toolTipController1_GetActiveObjectInfo);
            // 
            // TabPage_out
            // 
            this.TabPage_out.Controls.Add(this.TreeList_out);
            this.TabPage_out.Name = "TabPage_out";
            resources.ApplyResources(this.TabPage_out, "TabPage_out");
            this.TabPage_out.Tag = "1";
            // 
            // TreeList_out
            // 
            this.TreeList_out.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.treeListColumn1,
            this.treeListColumn2,
            this.treeListColumn3});
            resources.ApplyResources(this.TreeList_out, "TreeList_out");
            this.TreeList_out.Name = "TreeList_out";
            this.TreeList_out.OptionsMenu.EnableColumnMenu = false;
            this.TreeList_out.OptionsMenu.EnableFooterMenu = false;
            this.TreeList_out.ToolTipController = this.toolTipController2;
            this.TreeList_out.CustomNodeCellEdit += new DevExpress.XtraTreeList.GetCustomNodeCellEditEventHandler(this.TreeList_out_CustomNodeCellEdit);
            this.TreeList_out.NodeCellStyle += new DevExpress.XtraTreeList.GetCustomNodeCellStyleEventHandler(this.TreeList_out_NodeCellStyle);
            this.TreeList_out.ShownEditor += new System.EventHandler(this.TreeList_out_ShownEditor);
            this.TreeList_out.CellValueChanged += new DevExpress.XtraTreeList.CellValueChangedEventHandler(this.TreeList_out_CellValueChanged);
            this.TreeList_out.ShowingEditor += new System.ComponentModel.CancelEventHandler(this.TreeList_out_ShowingEditor);
            this.TreeList_out.Click += new System.EventHandler(this.TreeList_out_Click);
            // 
            // treeListColumn1
            // 
            resources.ApplyResources(this.treeListColumn1, "treeListColumn1");
            this.treeListColumn1.FieldName = "no";
            this.treeListColumn1.Name = "treeListColumn1";
            this.treeListColumn1.OptionsColumn.AllowEdit = false;
            this.treeListColumn1.OptionsColumn.AllowMove = false;
            this.treeListColumn1.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn1.OptionsColumn.AllowSort = false;
            this.treeListColumn1.OptionsColumn.ReadOnly = true;
            // 
            // treeListColumn2
            // 
            resources.ApplyResources(this.treeListColumn2, "treeListColumn2");
            this.treeListColumn2.FieldName = "Address";
            this.treeListColumn2.Name = "treeListColumn2";
            this.treeListColumn2.OptionsColumn.AllowMove = false;
            this.treeListColumn2.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn2.OptionsColumn.AllowSort = false;
            // 
            // treeListColumn3
            // 
            resources.ApplyResources(this.treeListColumn3, "treeListColumn3");
            this.treeListColumn3.FieldName = "Value";
            this.treeListColumn3.Name = "treeListColumn3";
            this.treeListColumn3.OptionsColumn.AllowMove = false;
            this.treeListColumn3.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn3.OptionsColumn.AllowSort = false;
            // 
            // toolTipController2
            // 
            this.toolTipController2.GetActiveObjectInfo += new DevExpress.Utils.ToolTipControllerGetActiveObjectInfoEventHandler(this.toolTipController2_GetActiveObjectInfo);
            // 
            // splashScreenManager1
            // 
            this.splashScreenManager1.ClosingDelay = 500;
            // 
            // HelpForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.Btn_Cancel;
            this.Controls.Add(this.TabControl_InOut);
            this.Controls.Add(this.Btn_Cancel);
            this.Controls.Add(this.Btn_OK);
            this.Controls.Add(this.ComboBox_Connection);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "HelpForm";
            this.Load += new System.EventHandler(this.HelpForm_Load);
            this.Shown += new System.EventHandler(this.HelpForm_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.ComboBox_Connection.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TabControl_InOut)).EndInit();
            this.TabControl_InOut.ResumeLayout(false);
            this.TabPage_in.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.TreeList_in)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox2)).EndInit();
            this.TabPage_out.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.TreeList_out)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraEditors.ComboBoxEdit ComboBox_Connection;
        private DevExpress.XtraEditors.SimpleButton Btn_OK;
        private DevExpress.XtraEditors.SimpleButton Btn_Cancel;
        private System.ComponentModel.BackgroundWorker backgroundWorker1;
        private DevExpress.XtraTab.XtraTabControl TabControl_InOut;
        private DevExpress.XtraTab.XtraTabPage TabPage_in;
        private DevExpress.XtraTreeList.TreeList TreeList_in;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn_no;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn_name;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn_value;
        private DevExpress.XtraEditors.Repository.PersistentRepository persistentRepository1;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryItemTextEdit1;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox repositoryItemComboBox1;
        private DevExpress.Utils.ToolTipController toolTipController1;
        private DevExpress.Utils.ToolTipController toolTipController2;
        private DevExpress.XtraSplashScreen.SplashScreenManager splashScreenManager1;
        private DevExpress.XtraTab.XtraTabPage TabPage_out;
        private DevExpress.XtraTreeList.TreeList TreeList_out;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn1;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn2;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn3;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox repositoryItemComboBox2;
    }
}
