namespace EIPBuilder.Parameter
{
    partial class EdsBackup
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EdsBackup));
            this.comboBoxEdit_Device = new DevExpress.XtraEditors.ComboBoxEdit();
            this.searchControl1 = new DevExpress.XtraEditors.SearchControl();
            this.treeList_Device = new DevExpress.XtraTreeList.TreeList();
            this.treeListColumn_No = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn_Name = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeList_Backup = new DevExpress.XtraTreeList.TreeList();
            this.treeListColumn_Device = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn_No1 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn_Name1 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn_Value1 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn_Unit = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.repositoryItemComboBox = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.simpleButton_Add = new DevExpress.XtraEditors.SimpleButton();
            this.simpleButton_AddAll = new DevExpress.XtraEditors.SimpleButton();
            this.simpleButton_Remove = new DevExpress.XtraEditors.SimpleButton();
            this.simpleButton_RemoveAll = new DevExpress.XtraEditors.SimpleButton();
            this.searchControl2 = new DevExpress.XtraEditors.SearchControl();
            this.panel1 = new System.Windows.Forms.Panel();
            this.simpleButton_Export = new DevExpress.XtraEditors.SimpleButton();
            this.simpleButton_Import = new DevExpress.XtraEditors.SimpleButton();
            this.checkBox_Backup = new System.Windows.Forms.CheckBox();
            this.label_Backup = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.label_Device = new System.Windows.Forms.Label();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.barManager_Backup = new DevExpress.XtraBars.BarManager();
            this.bar3 = new DevExpress.XtraBars.Bar();
            this.barButtonItem_Default = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem_Min = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem_Max = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem_HelpString = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem_Sum = new DevExpress.XtraBars.BarButtonItem();
            this.cultureManager = new Infralution.Localization.CultureManager();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEdit_Device.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.searchControl1.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.treeList_Device)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.treeList_Backup)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.searchControl2.Properties)).BeginInit();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel.SuspendLayout();
            this.panel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.barManager_Backup)).BeginInit();
            this.SuspendLayout();
            // 
            // comboBoxEdit_Device
            // 
            resources.ApplyResources(this.comboBoxEdit_Device, "comboBoxEdit_Device");
            this.comboBoxEdit_Device.Name = "comboBoxEdit_Device";
            this.comboBoxEdit_Device.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("comboBoxEdit_Device.Properties.Buttons"))))});
            this.comboBoxEdit_Device.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.comboBoxEdit_Device.SelectedIndexChanged += new System.EventHandler(this.comboBoxEdit_Device_SelectedIndexChanged);
            // 
            // searchControl1
            // 
            resources.ApplyResources(this.searchControl1, "searchControl1");
            this.searchControl1.Client = this.treeList_Device;
            this.searchControl1.Name = "searchControl1";
            this.searchControl1.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Repository.ClearButton(),
            new DevExpress.XtraEditors.Repository.SearchButton()});
            this.searchControl1.Properties.Client = this.treeList_Device;
            // 
            // treeList_Device
            // 
            this.treeList_Device.Appearance.HeaderPanel.Options.UseTextOptions = true;
            this.treeList_Device.Appearance.HeaderPanel.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.treeList_Device.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.treeListColumn_No,
            this.treeListColumn_Name});
            this.treeList_Device.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.treeList_Device, "treeList_Device");
            this.treeList_Device.Name = "treeList_Device";
            this.treeList_Device.OptionsBehavior.Editable = false;
            this.treeList_Device.OptionsBehavior.EnableFiltering = true;
            this.treeList_Device.OptionsBehavior.ReadOnly = true;
            this.treeList_Device.OptionsCustomization.AllowBandMoving = false;
            this.treeList_Device.OptionsCustomization.AllowColumnMoving = false;
            this.treeList_Device.OptionsCustomization.AllowQuickHideColumns = false;
            this.treeList_Device.OptionsMenu.EnableColumnMenu = false;
            this.treeList_Device.OptionsMenu.EnableFooterMenu = false;
            this.treeList_Device.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.treeList_Device.OptionsView.FocusRectStyle = DevExpress.XtraTreeList.DrawFocusRectStyle.None;
            this.treeList_Device.OptionsView.ShowCheckBoxes = true;
            this.treeList_Device.OptionsView.ShowIndentAsRowStyle = true;
            this.treeList_Device.OptionsView.ShowRoot = false;
            this.treeList_Device.BeforeCheckNode += new DevExpress.XtraTreeList.CheckNodeEventHandler(this.treeList_BeforeCheckNode);
            this.treeList_Device.CustomDrawColumnHeader += new DevExpress.XtraTreeList.CustomDrawColumnHeaderEventHandler(this.treeList_Device_CustomDrawColumnHeader);
            this.treeList_Device.MouseDown += new System.Windows.Forms.MouseEventHandler(this.treeList_MouseDown);
            this.treeList_Device.MouseUp += new System.Windows.Forms.MouseEventHandler(this.treeList_MouseUp);
            // 
            // treeListColumn_No
            // 
            resources.ApplyResources(this.treeListColumn_No, "treeListColumn_No");
            this.treeListColumn_No.FieldName = "No.";
            this.treeListColumn_No.Name = "treeListColumn_No";
            this.treeListColumn_No.OptionsColumn.AllowEdit = false;
            this.treeListColumn_No.OptionsColumn.ReadOnly = true;
            // 
            // treeListColumn_Name
            // 
            resources.ApplyResources(this.treeListColumn_Name, "treeListColumn_Name");
            this.treeListColumn_Name.FieldName = "Name";
            this.treeListColumn_Name.Name = "treeListColumn_Name";
            this.treeListColumn_Name.OptionsColumn.AllowEdit = false;
            this.treeListColumn_Name.OptionsColumn.ReadOnly = true;
            // 
            // treeList_Backup
            // 
            this.treeList_Backup.Appearance.HeaderPanel.Options.UseTextOptions = true;
            this.treeList_Backup.Appearance.HeaderPanel.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.treeList_Backup.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.treeListColumn_Device,
            this.treeListColumn_No1,
            this.treeListColumn_Name1,
            this.treeListColumn_Value1,
            this.treeListColumn_Unit});
            this.treeList_Backup.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.treeList_Backup, "treeList_Backup");
            this.treeList_Backup.Name = "treeList_Backup";
            this.treeList_Backup.OptionsBehavior.EnableFiltering = true;
            this.treeList_Backup.OptionsCustomization.AllowBandMoving = false;
            this.treeList_Backup.OptionsCustomization.AllowColumnMoving = false;
            this.treeList_Backup.OptionsCustomization.AllowQuickHideColumns = false;
            this.treeList_Backup.OptionsMenu.EnableColumnMenu = false;
            this.treeList_Backup.OptionsMenu.EnableFooterMenu = false;
            this.treeList_Backup.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.treeList_Backup.OptionsView.FocusRectStyle = DevExpress.XtraTreeList.DrawFocusRectStyle.None;
            this.treeList_Backup.OptionsView.ShowCheckBoxes = true;
            this.treeList_Backup.OptionsView.ShowIndentAsRowStyle = true;
            this.treeList_Backup.OptionsView.ShowRoot = false;
            this.treeList_Backup.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemComboBox});
            this.treeList_Backup.CustomNodeCellEdit += new DevExpress.XtraTreeList.GetCustomNodeCellEditEventHandler(this.treeList_Backup_CustomNodeCellEdit);
            this.treeList_Backup.BeforeCheckNode += new DevExpress.XtraTreeList.CheckNodeEventHandler(this.treeList_BeforeCheckNode);
            this.treeList_Backup.FocusedNodeChanged += new DevExpress.XtraTreeList.FocusedNodeChangedEventHandler(this.treeList_Backup_FocusedNodeChanged);
            this.treeList_Backup.ShownEditor += new System.EventHandler(this.treeList_Backup_ShownEditor);
            this.treeList_Backup.CustomDrawColumnHeader += new DevExpress.XtraTreeList.CustomDrawColumnHeaderEventHandler(this.treeList_Backup_CustomDrawColumnHeader);
            this.treeList_Backup.CellValueChanged += new DevExpress.XtraTreeList.CellValueChangedEventHandler(this.treeList_Backup_CellValueChanged);
            this.treeList_Backup.MouseDown += new System.Windows.Forms.MouseEventHandler(this.treeList_MouseDown);
            this.treeList_Backup.MouseUp += new System.Windows.Forms.MouseEventHandler(this.treeList_MouseUp);
            // 
            // treeListColumn_Device
            // 
            resources.ApplyResources(this.treeListColumn_Device, "treeListColumn_Device");
            this.treeListColumn_Device.FieldName = "Device";
            this.treeListColumn_Device.Name = "treeListColumn_Device";
            this.treeListColumn_Device.OptionsColumn.AllowEdit = false;
            this.treeListColumn_Device.OptionsColumn.ReadOnly = true;
            // 
            // treeListColumn_No1
            // 
            resources.ApplyResources(this.treeListColumn_No1, "treeListColumn_No1");
            this.treeListColumn_No1.FieldName = "No.";
            this.treeListColumn_No1.Name = "treeListColumn_No1";
            this.treeListColumn_No1.OptionsColumn.AllowEdit = false;
            this.treeListColumn_No1.OptionsColumn.ReadOnly = true;
            // 
            // treeListColumn_Name1
            // 
            resources.ApplyResources(this.treeListColumn_Name1, "treeListColumn_Name1");
            this.treeListColumn_Name1.FieldName = "Name";
            this.treeListColumn_Name1.Name = "treeListColumn_Name1";
            this.treeListColumn_Name1.OptionsColumn.AllowEdit = false;
            this.treeListColumn_Name1.OptionsColumn.ReadOnly = true;
            // 
            // treeListColumn_Value1
            // 
            resources.ApplyResources(this.treeListColumn_Value1, "treeListColumn_Value1");
            this.treeListColumn_Value1.FieldName = "Value";
            this.treeListColumn_Value1.Name = "treeListColumn_Value1";
            // 
            // treeListColumn_Unit
            // 
            resources.ApplyResources(this.treeListColumn_Unit, "treeListColumn_Unit");
            this.treeListColumn_Unit.FieldName = "Unit";
            this.treeListColumn_Unit.Name = "treeListColumn_Unit";
            this.treeListColumn_Unit.OptionsColumn.AllowEdit = false;
            this.treeListColumn_Unit.OptionsColumn.ReadOnly = true;
            // 
            // repositoryItemComboBox
            // 
            resources.ApplyResources(this.repositoryItemComboBox, "repositoryItemComboBox");
            this.repositoryItemComboBox.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("repositoryItemComboBox.Buttons"))))});
            this.repositoryItemComboBox.Name = "repositoryItemComboBox";
            this.repositoryItemComboBox.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            resources.ApplyResources(this.barDockControlLeft, "barDockControlLeft");
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            resources.ApplyResources(this.barDockControlRight, "barDockControlRight");
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            resources.ApplyResources(this.barDockControlBottom, "barDockControlBottom");
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            resources.ApplyResources(this.barDockControlTop, "barDockControlTop");
            // 
            // simpleButton_Add
            // 
            resources.ApplyResources(this.simpleButton_Add, "simpleButton_Add");
            this.simpleButton_Add.Name = "simpleButton_Add";
            this.simpleButton_Add.Click += new System.EventHandler(this.simpleButton_Add_Click);
            // 
            // simpleButton_AddAll
            // 
            resources.ApplyResources(this.simpleButton_AddAll, "simpleButton_AddAll");
            this.simpleButton_AddAll.Name = "simpleButton_AddAll";
            this.simpleButton_AddAll.Click += new System.EventHandler(this.simpleButton_AddAll_Click);
            // 
            // simpleButton_Remove
            // 
            resources.ApplyResources(this.simpleButton_Remove, "simpleButton_Remove");
            this.simpleButton_Remove.Name = "simpleButton_Remove";
            this.simpleButton_Remove.Click += new System.EventHandler(this.simpleButton_Remove_Click);
            // 
            // simpleButton_RemoveAll
            // 
            resources.ApplyResources(this.simpleButton_RemoveAll, "simpleButton_RemoveAll");
            this.simpleButton_RemoveAll.Name = "simpleButton_RemoveAll";
            this.simpleButton_RemoveAll.Click += new System.EventHandler(this.simpleButton_RemoveAll_Click);
            // 
            // searchControl2
            // 
            resources.ApplyResources(this.searchControl2, "searchControl2");
            this.searchControl2.Client = this.treeList_Backup;
            this.searchControl2.Name = "searchControl2";
            this.searchControl2.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Repository.ClearButton(),
            new DevExpress.XtraEditors.Repository.SearchButton()});
            this.searchControl2.Properties.Client = this.treeList_Backup;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.simpleButton_Export);
            this.panel1.Controls.Add(this.simpleButton_Import);
            this.panel1.Controls.Add(this.checkBox_Backup);
            this.panel1.Controls.Add(this.label_Backup);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // simpleButton_Export
            // 
            this.simpleButton_Export.Image = ((System.Drawing.Image)(resources.GetObject("simpleButton_Export.Image")));
            resources.ApplyResources(this.simpleButton_Export, "simpleButton_Export");
            this.simpleButton_Export.Name = "simpleButton_Export";
            this.simpleButton_Export.Click += new System.EventHandler(this.simpleButton_Export_Click);
            // 
            // simpleButton_Import
            // 
            this.simpleButton_Import.Image = ((System.Drawing.Image)(resources.GetObject("simpleButton_Import.Image")));
            resources.ApplyResources(this.simpleButton_Import, "simpleButton_Import");
            this.simpleButton_Import.Name = "simpleButton_Import";
            this.simpleButton_Import.Click += new System.EventHandler(this.simpleButton_Import_Click);
            // 
            // checkBox_Backup
            // 
            resources.ApplyResources(this.checkBox_Backup, "checkBox_Backup");
            this.checkBox_Backup.Name = "checkBox_Backup";
            this.checkBox_Backup.UseVisualStyleBackColor = true;
            this.checkBox_Backup.CheckedChanged += new System.EventHandler(this.checkBox_Backup_CheckedChanged);
            // 
            // label_Backup
            // 
            resources.ApplyResources(this.label_Backup, "label_Backup");
            this.label_Backup.Name = "label_Backup";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.label_Device);
            this.panel2.Controls.Add(this.comboBoxEdit_Device);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // label_Device
            // 
            resources.ApplyResources(this.label_Device, "label_Device");
            this.label_Device.Name = "label_Device";
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.simpleButton_Add, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.simpleButton_AddAll, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.simpleButton_RemoveAll, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.simpleButton_Remove, 0, 3);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // tableLayoutPanel
            // 
            resources.ApplyResources(this.tableLayoutPanel, "tableLayoutPanel");
            this.tableLayoutPanel.Controls.Add(this.tableLayoutPanel1, 2, 2);
            this.tableLayoutPanel.Controls.Add(this.treeList_Device, 1, 2);
            this.tableLayoutPanel.Controls.Add(this.searchControl2, 3, 1);
            this.tableLayoutPanel.Controls.Add(this.panel2, 1, 0);
            this.tableLayoutPanel.Controls.Add(this.panel1, 3, 0);
            this.tableLayoutPanel.Controls.Add(this.searchControl1, 1, 1);
            this.tableLayoutPanel.Controls.Add(this.panel3, 3, 2);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.treeList_Backup);
            this.panel3.Controls.Add(this.barDockControlLeft);
            this.panel3.Controls.Add(this.barDockControlRight);
            this.panel3.Controls.Add(this.barDockControlBottom);
            this.panel3.Controls.Add(this.barDockControlTop);
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            // 
            // barManager_Backup
            // 
            this.barManager_Backup.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.bar3});
            this.barManager_Backup.DockControls.Add(this.barDockControlTop);
            this.barManager_Backup.DockControls.Add(this.barDockControlBottom);
            this.barManager_Backup.DockControls.Add(this.barDockControlLeft);
            this.barManager_Backup.DockControls.Add(this.barDockControlRight);
            this.barManager_Backup.Form = this.panel3;
            this.barManager_Backup.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.barButtonItem_Default,
            this.barButtonItem_Max,
            this.barButtonItem_HelpString,
            this.barButtonItem_Min,
            this.barButtonItem_Sum});
            this.barManager_Backup.MaxItemId = 8;
            this.barManager_Backup.StatusBar = this.bar3;
            // 
            // bar3
            // 
            this.bar3.BarName = "Status bar";
            this.bar3.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Bottom;
            this.bar3.DockCol = 0;
            this.bar3.DockRow = 0;
            this.bar3.DockStyle = DevExpress.XtraBars.BarDockStyle.Bottom;
            this.bar3.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem_Default),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem_Min),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem_Max),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem_HelpString),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem_Sum)});
            this.bar3.OptionsBar.AllowQuickCustomization = false;
            this.bar3.OptionsBar.DrawDragBorder = false;
            this.bar3.OptionsBar.UseWholeRow = true;
            resources.ApplyResources(this.bar3, "bar3");
            // 
            // barButtonItem_Default
            // 
            this.barButtonItem_Default.Id = 1;
            this.barButtonItem_Default.Name = "barButtonItem_Default";
            // 
            // barButtonItem_Min
            // 
            this.barButtonItem_Min.Id = 5;
            this.barButtonItem_Min.Name = "barButtonItem_Min";
            // 
            // barButtonItem_Max
            // 
            this.barButtonItem_Max.Id = 2;
            this.barButtonItem_Max.Name = "barButtonItem_Max";
            // 
            // barButtonItem_HelpString
            // 
            this.barButtonItem_HelpString.Id = 4;
            this.barButtonItem_HelpString.Name = "barButtonItem_HelpString";
            // 
            // barButtonItem_Sum
            // 
            this.barButtonItem_Sum.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
            this.barButtonItem_Sum.Id = 6;
            this.barButtonItem_Sum.Name = "barButtonItem_Sum";
            // 
            // cultureManager
            // 
            this.cultureManager.ManagedControl = this;
            this.cultureManager.UICultureChanged += new Infralution.Localization.CultureManager.CultureChangedHandler(this.cultureManager_UICultureChanged);
            // 
            // EdsBackup
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EdsBackup";
            this.Shown += new System.EventHandler(this.EdsBackup_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEdit_Device.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.searchControl1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.treeList_Device)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.treeList_Backup)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.searchControl2.Properties)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.barManager_Backup)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private DevExpress.XtraEditors.ComboBoxEdit comboBoxEdit_Device;
        private DevExpress.XtraEditors.SearchControl searchControl1;
        private DevExpress.XtraTreeList.TreeList treeList_Backup;
        private DevExpress.XtraEditors.SimpleButton simpleButton_Add;
        private DevExpress.XtraEditors.SimpleButton simpleButton_AddAll;
        private DevExpress.XtraEditors.SimpleButton simpleButton_Remove;
        private DevExpress.XtraEditors.SimpleButton simpleButton_RemoveAll;
        private DevExpress.XtraEditors.SearchControl searchControl2;
        private DevExpress.XtraTreeList.TreeList treeList_Device;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn_No;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn_Name;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn_Device;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn_No1;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn_Name1;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn_Value1;
        private System.Windows.Forms.Label label_Backup;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Label label_Device;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarManager barManager_Backup;
        private DevExpress.XtraBars.Bar bar3;
        private DevExpress.XtraBars.BarButtonItem barButtonItem_Default;
        private DevExpress.XtraBars.BarButtonItem barButtonItem_Max;
        private DevExpress.XtraBars.BarButtonItem barButtonItem_HelpString;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn_Unit;
        private System.Windows.Forms.CheckBox checkBox_Backup;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox repositoryItemComboBox;
        private System.Windows.Forms.Panel panel3;
        private DevExpress.XtraBars.BarButtonItem barButtonItem_Min;
        private Infralution.Localization.CultureManager cultureManager;
        private DevExpress.XtraEditors.SimpleButton simpleButton_Import;
        private DevExpress.XtraEditors.SimpleButton simpleButton_Export;
        private DevExpress.XtraBars.BarButtonItem barButtonItem_Sum;
    }
}
