namespace ECATBuilder
{
    partial class SlaveConfigForm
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
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SlaveConfigForm));
            tabControl = new System.Windows.Forms.TabControl();
            tabPage_General = new System.Windows.Forms.TabPage();
            lb_UnitName = new System.Windows.Forms.Label();
            label_VerNum_Edit = new System.Windows.Forms.Label();
            label_ProdCode_Edit = new System.Windows.Forms.Label();
            label_Vendor_Edit = new System.Windows.Forms.Label();
            label_Descr_Edit = new System.Windows.Forms.Label();
            numUpDown_NodeId = new System.Windows.Forms.NumericUpDown();
            label_VerNum = new System.Windows.Forms.Label();
            label_ProdCode = new System.Windows.Forms.Label();
            label_Vendor = new System.Windows.Forms.Label();
            label_Descr = new System.Windows.Forms.Label();
            label_UnitName = new System.Windows.Forms.Label();
            label_NodeId = new System.Windows.Forms.Label();
            tabPage_PdoMapping = new System.Windows.Forms.TabPage();
            tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            cellMergeTreeList_Output = new MergeCellTreeList.CellMergeTreeList();
            treeListColumn_Output_Name = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            treeListColumn_Output_Index = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            treeListColumn_Output_Length = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            treeListColumn_Output_SectionName = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            repositoryItemCheckEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            panel2 = new System.Windows.Forms.Panel();
            label17 = new System.Windows.Forms.Label();
            panel3 = new System.Windows.Forms.Panel();
            label18 = new System.Windows.Forms.Label();
            cellMergeTreeList_Input = new MergeCellTreeList.CellMergeTreeList();
            treeListColumn_Input_Name = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            treeListColumn_Input_Index = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            treeListColumn_Input_Length = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            treeListColumn_Input_SectionName = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            repositoryItemCheckEdit = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            btnPdoMappingEdit = new DevExpress.XtraEditors.SimpleButton();
            btnPdoMappingDelete = new DevExpress.XtraEditors.SimpleButton();
            tabPage_IOMapping = new System.Windows.Forms.TabPage();
            tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            tableLayoutPanel5 = new System.Windows.Forms.TableLayoutPanel();
            btnAutoFillSymbol = new DevExpress.XtraEditors.SimpleButton();
            btnClearSymbol = new DevExpress.XtraEditors.SimpleButton();
            IOMapping_TreeList = new DevExpress.XtraTreeList.TreeList();
            Variables_Name = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            Variables_Datatype = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            Variables_Offset = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            Variables_Size = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            Variables_Variables = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            Variables_Comment = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            Variables_Key = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            Variables = new System.Windows.Forms.Label();
            tabPage_InitCmd = new System.Windows.Forms.TabPage();
            tableLayoutPanel7 = new System.Windows.Forms.TableLayoutPanel();
            lb_InitCommands = new System.Windows.Forms.Label();
            treeList_InitCmd = new DevExpress.XtraTreeList.TreeList();
            InittreeList_Transition = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            InittreeList_Protocol = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            InittreeList_Index = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            InittreeList_Value = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            InittreeList_Comment = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            InittreeList_Access = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            treeList_Section = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            tableLayoutPanel9 = new System.Windows.Forms.TableLayoutPanel();
            btnInitCmdCopy = new DevExpress.XtraEditors.SimpleButton();
            btnInitCmdNew = new DevExpress.XtraEditors.SimpleButton();
            btnInitCmdDelete = new DevExpress.XtraEditors.SimpleButton();
            btnInitCmdEdit = new DevExpress.XtraEditors.SimpleButton();
            tabPage_Para = new System.Windows.Forms.TabPage();
            tableLayoutPanel8 = new System.Windows.Forms.TableLayoutPanel();
            tableLayoutPanel10 = new System.Windows.Forms.TableLayoutPanel();
            treeList_Parameter = new DevExpress.XtraTreeList.TreeList();
            treeList_ParaIndex = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            treeList_ParaName = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            treeList_ParaFlags = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            treeList_ParaType = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            treeList_ParaValue = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            tableLayoutPanel12 = new System.Windows.Forms.TableLayoutPanel();
            btnParaUpload = new DevExpress.XtraEditors.SimpleButton();
            btnParaAdd = new DevExpress.XtraEditors.SimpleButton();
            btnParaDelete = new DevExpress.XtraEditors.SimpleButton();
            btnParaDownloadAll = new DevExpress.XtraEditors.SimpleButton();
            tabPage_distributedClock = new System.Windows.Forms.TabPage();
            tableLayoutPanel6 = new System.Windows.Forms.TableLayoutPanel();
            panel5 = new System.Windows.Forms.Panel();
            cB_OperationMode = new DevExpress.XtraEditors.ComboBoxEdit();
            lb_S0C_0us = new System.Windows.Forms.Label();
            lb_SUC_0us = new System.Windows.Forms.Label();
            lb_1000us = new System.Windows.Forms.Label();
            tB_ShiftTime2 = new System.Windows.Forms.TextBox();
            tB_UserDefined2 = new System.Windows.Forms.TextBox();
            tB_Sync0Cycle = new System.Windows.Forms.TextBox();
            tB_SyncUnitCycle2 = new System.Windows.Forms.TextBox();
            tB_ShiftTime1 = new System.Windows.Forms.TextBox();
            tB_UserDefined1 = new System.Windows.Forms.TextBox();
            tB_SyncUnitCycle1 = new System.Windows.Forms.TextBox();
            cB_OverwriteMode = new System.Windows.Forms.CheckBox();
            tB_SyncUnitCycle = new System.Windows.Forms.TextBox();
            lb_ShitTime2 = new System.Windows.Forms.Label();
            gB_Sync0User = new System.Windows.Forms.GroupBox();
            rB_UserDefined2 = new System.Windows.Forms.RadioButton();
            rB_Sync0Cycle = new System.Windows.Forms.RadioButton();
            rB_SyncUnitCycle2 = new System.Windows.Forms.RadioButton();
            lb_CycleTime2 = new System.Windows.Forms.Label();
            cB_SyncUnit1 = new System.Windows.Forms.CheckBox();
            lb_ShitTime1 = new System.Windows.Forms.Label();
            gB_SyucUser = new System.Windows.Forms.GroupBox();
            rB_UserDefined1 = new System.Windows.Forms.RadioButton();
            rB_SyncUnitCycle1 = new System.Windows.Forms.RadioButton();
            lb_CycleTime1 = new System.Windows.Forms.Label();
            cB_SyncUnit0 = new System.Windows.Forms.CheckBox();
            cB_SyncUnit = new System.Windows.Forms.CheckBox();
            lb_OverwriteMode = new System.Windows.Forms.Label();
            lb_SyncUnitCycle = new System.Windows.Forms.Label();
            lb_OperationMode = new System.Windows.Forms.Label();
            lb_DistributedClock = new System.Windows.Forms.Label();
            tabPage_AdvOptions = new System.Windows.Forms.TabPage();
            tableLayoutPanel11 = new System.Windows.Forms.TableLayoutPanel();
            panel7 = new System.Windows.Forms.Panel();
            cB_CheckRevNum = new DevExpress.XtraEditors.ComboBoxEdit();
            cB_PotentialReferenceClock = new System.Windows.Forms.CheckBox();
            lb_DistributedClocks = new System.Windows.Forms.Label();
            lb_ms6 = new System.Windows.Forms.Label();
            numUpDown_Cyclic = new System.Windows.Forms.NumericUpDown();
            groupBox1 = new System.Windows.Forms.GroupBox();
            rB_StateChange = new System.Windows.Forms.RadioButton();
            rB_Cyclic = new System.Windows.Forms.RadioButton();
            lb_MailboxMode = new System.Windows.Forms.Label();
            numeUpDown_SMWatchdog = new System.Windows.Forms.NumericUpDown();
            numeUpDown_PDIWatchdog = new System.Windows.Forms.NumericUpDown();
            numUpDown_Multiplier = new System.Windows.Forms.NumericUpDown();
            cB_SetSMWatchdog = new System.Windows.Forms.CheckBox();
            cB_SetPDIWatchdog = new System.Windows.Forms.CheckBox();
            cB_SetMultiplier = new System.Windows.Forms.CheckBox();
            lb_OverwriteWatchdog = new System.Windows.Forms.Label();
            lb_bytes2 = new System.Windows.Forms.Label();
            numUpDown_InputSize = new System.Windows.Forms.NumericUpDown();
            cB_InputSize = new System.Windows.Forms.CheckBox();
            lb_bytes1 = new System.Windows.Forms.Label();
            numUpDown_OutputSize = new System.Windows.Forms.NumericUpDown();
            cB_OutputSize = new System.Windows.Forms.CheckBox();
            lb_OverwriteMailboxSize = new System.Windows.Forms.Label();
            lb_ms5 = new System.Windows.Forms.Label();
            lb_ms4 = new System.Windows.Forms.Label();
            lb_ms3 = new System.Windows.Forms.Label();
            lb_OpSafeOp = new System.Windows.Forms.Label();
            lb_BacktoPreOp = new System.Windows.Forms.Label();
            numUpDown_OpSafeOp = new System.Windows.Forms.NumericUpDown();
            numUpDown_BacktoPreOp = new System.Windows.Forms.NumericUpDown();
            numUpDown_PreOpSafeOp = new System.Windows.Forms.NumericUpDown();
            lb_InitPreOp = new System.Windows.Forms.Label();
            lb_ms2 = new System.Windows.Forms.Label();
            lb_ms1 = new System.Windows.Forms.Label();
            numUpDown_InitPreOp = new System.Windows.Forms.NumericUpDown();
            lb_PreOpSafeOp = new System.Windows.Forms.Label();
            UpDown_SDOAccess = new System.Windows.Forms.NumericUpDown();
            lb_SDOAccess = new System.Windows.Forms.Label();
            lb_Timeouts = new System.Windows.Forms.Label();
            cB_DisableLRW = new System.Windows.Forms.CheckBox();
            lb_ProcessDataMode = new System.Windows.Forms.Label();
            cB_CheckSerialNumber = new System.Windows.Forms.CheckBox();
            cB_CheckRevisionNumber = new System.Windows.Forms.CheckBox();
            cB_CheckProductCode = new System.Windows.Forms.CheckBox();
            cB_CheckVenderID = new System.Windows.Forms.CheckBox();
            lb_StartupChecking = new System.Windows.Forms.Label();
            cultureManager1 = new Infralution.Localization.CultureManager(components);
            splashScreenManager = new DevExpress.XtraSplashScreen.SplashScreenManager(this, typeof(EIPBuilder.EIP.MyWaitForm), true, true);
            tabControl.SuspendLayout();
            tabPage_General.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(numUpDown_NodeId)).BeginInit();
            tabPage_PdoMapping.SuspendLayout();
            tableLayoutPanel2.SuspendLayout();
            tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(cellMergeTreeList_Output)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(repositoryItemCheckEdit1)).BeginInit();
            panel2.SuspendLayout();
            panel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(cellMergeTreeList_Input)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(repositoryItemCheckEdit)).BeginInit();
            tableLayoutPanel3.SuspendLayout();
            tabPage_IOMapping.SuspendLayout();
            tableLayoutPanel4.SuspendLayout();
            tableLayoutPanel5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(IOMapping_TreeList)).BeginInit();
            tabPage_InitCmd.SuspendLayout();
            tableLayoutPanel7.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(treeList_InitCmd)).BeginInit();
            tableLayoutPanel9.SuspendLayout();
            tabPage_Para.SuspendLayout();
            tableLayoutPanel8.SuspendLayout();
            tableLayoutPanel10.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(treeList_Parameter)).BeginInit();
            tableLayoutPanel12.SuspendLayout();
            tabPage_distributedClock.SuspendLayout();
            tableLayoutPanel6.SuspendLayout();
            panel5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(cB_OperationMode.Properties)).BeginInit();
            gB_Sync0User.SuspendLayout();
            gB_SyucUser.SuspendLayout();
            tabPage_AdvOptions.SuspendLayout();
            tableLayoutPanel11.SuspendLayout();
            panel7.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(cB_CheckRevNum.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(numUpDown_Cyclic)).BeginInit();
            groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(numeUpDown_SMWatchdog)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(numeUpDown_PDIWatchdog)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(numUpDown_Multiplier)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(numUpDown_InputSize)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(numUpDown_OutputSize)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(numUpDown_OpSafeOp)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(numUpDown_BacktoPreOp)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(numUpDown_PreOpSafeOp)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(numUpDown_InitPreOp)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(UpDown_SDOAccess)).BeginInit();
            SuspendLayout();
            // 
            // tabControl
            // 
            resources.ApplyResources(tabControl, "tabControl");
            tabControl.Controls.Add(tabPage_General);
            tabControl.Controls.Add(tabPage_PdoMapping);
            tabControl.Controls.Add(tabPage_IOMapping);
            tabControl.Controls.Add(tabPage_InitCmd);
            tabControl.Controls.Add(tabPage_Para);
            tabControl.Controls.Add(tabPage_distributedClock);
            tabControl.Controls.Add(tabPage_AdvOptions);
            tabControl.Name = "tabControl";
            tabControl.SelectedIndex = 0;
            tabControl.SelectedIndexChanged += new System.EventHandler(tabControl_SelectedIndexChanged);
            // 
            // tabPage_General
            // 
            resources.ApplyResources(tabPage_General, "tabPage_General");
            tabPage_General.Controls.Add(lb_UnitName);
            tabPage_General.Controls.Add(label_VerNum_Edit);
            tabPage_General.Controls.Add(label_ProdCode_Edit);
            tabPage_General.Controls.Add(label_Vendor_Edit);
            tabPage_General.Controls.Add(label_Descr_Edit);
            tabPage_General.Controls.Add(numUpDown_NodeId);
            tabPage_General.Controls.Add(label_VerNum);
            tabPage_General.Controls.Add(label_ProdCode);
            tabPage_General.Controls.Add(label_Vendor);
            tabPage_General.Controls.Add(label_Descr);
            tabPage_General.Controls.Add(label_UnitName);
            tabPage_General.Controls.Add(label_NodeId);
            tabPage_General.Name = "tabPage_General";
            tabPage_General.UseVisualStyleBackColor = true;
            tabPage_General.Leave += new System.EventHandler(tabPage_Leave);
            // 
            // lb_UnitName
            // 
            resources.ApplyResources(lb_UnitName, "lb_UnitName");
            lb_UnitName.Name = "lb_UnitName";
            // 
            // label_VerNum_Edit
            // 
            resources.ApplyResources(label_VerNum_Edit, "label_VerNum_Edit");
            label_VerNum_Edit.Name = "label_VerNum_Edit";
            // 
            // label_ProdCode_Edit
            // 
            resources.ApplyResources(label_ProdCode_Edit, "label_ProdCode_Edit");
            label_ProdCode_Edit.Name = "label_ProdCode_Edit";
            // 
            // label_Vendor_Edit
            // 
            resources.ApplyResources(label_Vendor_Edit, "label_Vendor_Edit");
            label_Vendor_Edit.Name = "label_Vendor_Edit";
            // 
            // label_Descr_Edit
            // 
            resources.ApplyResources(label_Descr_Edit, "label_Descr_Edit");
            label_Descr_Edit.Name = "label_Descr_Edit";
            // 
            // numUpDown_NodeId
            // 
            resources.ApplyResources(numUpDown_NodeId, "numUpDown_NodeId");
            numUpDown_NodeId.Maximum = new decimal(new int[] { 9999, 0, 0, 0 });
            numUpDown_NodeId.Name = "numUpDown_NodeId";
            numUpDown_NodeId.Value = new decimal(new int[] { 1001, 0, 0, 0 });
            numUpDown_NodeId.ValueChanged += new System.EventHandler(numUpDown_NodeId_ValueChanged);
            // 
            // label_VerNum
            // 
            resources.ApplyResources(label_VerNum, "label_VerNum");
            label_VerNum.Name = "label_VerNum";
            // 
            // label_ProdCode
            // 
            resources.ApplyResources(label_ProdCode, "label_ProdCode");
            label_ProdCode.Name = "label_ProdCode";
            // 
            // label_Vendor
            // 
            resources.ApplyResources(label_Vendor, "label_Vendor");
            label_Vendor.Name = "label_Vendor";
            // 
            // label_Descr
            // 
            resources.ApplyResources(label_Descr, "label_Descr");
            label_Descr.Name = "label_Descr";
            // 
            // label_UnitName
            // 
            resources.ApplyResources(label_UnitName, "label_UnitName");
            label_UnitName.Name = "label_UnitName";
            // 
            // label_NodeId
            // 
            resources.ApplyResources(label_NodeId, "label_NodeId");
            label_NodeId.Name = "label_NodeId";
            // 
            // tabPage_PdoMapping
            // 
            resources.ApplyResources(tabPage_PdoMapping, "tabPage_PdoMapping");
            tabPage_PdoMapping.Controls.Add(tableLayoutPanel2);
            tabPage_PdoMapping.Name = "tabPage_PdoMapping";
            tabPage_PdoMapping.UseVisualStyleBackColor = true;
            tabPage_PdoMapping.Leave += new System.EventHandler(tabPage_Leave);
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(tableLayoutPanel2, "tableLayoutPanel2");
            tableLayoutPanel2.Controls.Add(tableLayoutPanel1, 0, 0);
            tableLayoutPanel2.Controls.Add(tableLayoutPanel3, 0, 1);
            tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(tableLayoutPanel1, "tableLayoutPanel1");
            tableLayoutPanel1.Controls.Add(cellMergeTreeList_Output, 3, 1);
            tableLayoutPanel1.Controls.Add(panel2, 1, 0);
            tableLayoutPanel1.Controls.Add(panel3, 3, 0);
            tableLayoutPanel1.Controls.Add(cellMergeTreeList_Input, 1, 1);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // cellMergeTreeList_Output
            // 
            resources.ApplyResources(cellMergeTreeList_Output, "cellMergeTreeList_Output");
            cellMergeTreeList_Output.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
                treeListColumn_Output_Name,
                treeListColumn_Output_Index,
                treeListColumn_Output_Length,
                treeListColumn_Output_SectionName});
            cellMergeTreeList_Output.Name = "cellMergeTreeList_Output";
            cellMergeTreeList_Output.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
                repositoryItemCheckEdit1});
            cellMergeTreeList_Output.CustomNodeCellEdit += new DevExpress.XtraTreeList.GetCustomNodeCellEditEventHandler(cellMergeTreeList_CustomNodeCellEdit);
            cellMergeTreeList_Output.AfterFocusNode += new DevExpress.XtraTreeList.NodeEventHandler(cellMergeTreeList_Output_AfterFocusNode);
            cellMergeTreeList_Output.CustomDrawNodeCell += new DevExpress.XtraTreeList.CustomDrawNodeCellEventHandler(TreeListDrawCell);
            cellMergeTreeList_Output.ShowingEditor += new System.ComponentModel.CancelEventHandler(cellMergeTreeList_Output_ShowingEditor);
            // 
            // treeListColumn_Output_Name
            // 
            resources.ApplyResources(treeListColumn_Output_Name, "treeListColumn_Output_Name");
            treeListColumn_Output_Name.FieldName = "Name";
            treeListColumn_Output_Name.Name = "treeListColumn_Output_Name";
            treeListColumn_Output_Name.OptionsColumn.AllowSort = false;
            // 
            // treeListColumn_Output_Index
            // 
            resources.ApplyResources(treeListColumn_Output_Index, "treeListColumn_Output_Index");
            treeListColumn_Output_Index.FieldName = "Index";
            treeListColumn_Output_Index.Name = "treeListColumn_Output_Index";
            treeListColumn_Output_Index.OptionsColumn.AllowEdit = false;
            treeListColumn_Output_Index.OptionsColumn.AllowSort = false;
            // 
            // treeListColumn_Output_Length
            // 
            resources.ApplyResources(treeListColumn_Output_Length, "treeListColumn_Output_Length");
            treeListColumn_Output_Length.FieldName = "Length";
            treeListColumn_Output_Length.Name = "treeListColumn_Output_Length";
            treeListColumn_Output_Length.OptionsColumn.AllowEdit = false;
            treeListColumn_Output_Length.OptionsColumn.AllowSort = false;
            // 
            // treeListColumn_Output_SectionName
            // 
            resources.ApplyResources(treeListColumn_Output_SectionName, "treeListColumn_Output_SectionName");
            treeListColumn_Output_SectionName.FieldName = "SectionName";
            treeListColumn_Output_SectionName.Name = "treeListColumn_Output_SectionName";
            treeListColumn_Output_SectionName.OptionsColumn.AllowSort = false;
            // 
            // repositoryItemCheckEdit1
            // 
            resources.ApplyResources(repositoryItemCheckEdit1, "repositoryItemCheckEdit1");
            repositoryItemCheckEdit1.Name = "repositoryItemCheckEdit1";
            // 
            // panel2
            // 
            resources.ApplyResources(panel2, "panel2");
            panel2.Controls.Add(label17);
            panel2.Name = "panel2";
            // 
            // label17
            // 
            resources.ApplyResources(label17, "label17");
            label17.Name = "label17";
            // 
            // panel3
            // 
            resources.ApplyResources(panel3, "panel3");
            panel3.Controls.Add(label18);
            panel3.Name = "panel3";
            // 
            // label18
            // 
            resources.ApplyResources(label18, "label18");
            label18.Name = "label18";
            // 
            // cellMergeTreeList_Input
            // 
            resources.ApplyResources(cellMergeTreeList_Input, "cellMergeTreeList_Input");
            cellMergeTreeList_Input.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
                treeListColumn_Input_Name,
                treeListColumn_Input_Index,
                treeListColumn_Input_Length,
                treeListColumn_Input_SectionName});
            cellMergeTreeList_Input.Name = "cellMergeTreeList_Input";
            cellMergeTreeList_Input.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
                repositoryItemCheckEdit});
            cellMergeTreeList_Input.CustomNodeCellEdit += new DevExpress.XtraTreeList.GetCustomNodeCellEditEventHandler(cellMergeTreeList_CustomNodeCellEdit);
            cellMergeTreeList_Input.AfterFocusNode += new DevExpress.XtraTreeList.NodeEventHandler(cellMergeTreeList_Input_AfterFocusNode);
            cellMergeTreeList_Input.CustomDrawNodeCell += new DevExpress.XtraTreeList.CustomDrawNodeCellEventHandler(TreeListDrawCell);
            cellMergeTreeList_Input.ShowingEditor += new System.ComponentModel.CancelEventHandler(cellMergeTreeList_Input_ShowingEditor);
            // 
            // treeListColumn_Input_Name
            // 
            resources.ApplyResources(treeListColumn_Input_Name, "treeListColumn_Input_Name");
            treeListColumn_Input_Name.FieldName = "Name";
            treeListColumn_Input_Name.Name = "treeListColumn_Input_Name";
            treeListColumn_Input_Name.OptionsColumn.AllowSort = false;
            // 
            // treeListColumn_Input_Index
            // 
            resources.ApplyResources(treeListColumn_Input_Index, "treeListColumn_Input_Index");
            treeListColumn_Input_Index.FieldName = "Index";
            treeListColumn_Input_Index.Name = "treeListColumn_Input_Index";
            treeListColumn_Input_Index.OptionsColumn.AllowEdit = false;
            treeListColumn_Input_Index.OptionsColumn.AllowSort = false;
            // 
            // treeListColumn_Input_Length
            // 
            resources.ApplyResources(treeListColumn_Input_Length, "treeListColumn_Input_Length");
            treeListColumn_Input_Length.FieldName = "Length";
            treeListColumn_Input_Length.Name = "treeListColumn_Input_Length";
            treeListColumn_Input_Length.OptionsColumn.AllowEdit = false;
            treeListColumn_Input_Length.OptionsColumn.AllowSort = false;
            // 
            // treeListColumn_Input_SectionName
            // 
            resources.ApplyResources(treeListColumn_Input_SectionName, "treeListColumn_Input_SectionName");
            treeListColumn_Input_SectionName.FieldName = "SectionName";
            treeListColumn_Input_SectionName.Name = "treeListColumn_Input_SectionName";
            treeListColumn_Input_SectionName.OptionsColumn.AllowSort = false;
            // 
            // repositoryItemCheckEdit
            // 
            resources.ApplyResources(repositoryItemCheckEdit, "repositoryItemCheckEdit");
            repositoryItemCheckEdit.Name = "repositoryItemCheckEdit";
            // 
            // tableLayoutPanel3
            // 
            resources.ApplyResources(tableLayoutPanel3, "tableLayoutPanel3");
            tableLayoutPanel3.Controls.Add(btnPdoMappingEdit, 3, 0);
            tableLayoutPanel3.Controls.Add(btnPdoMappingDelete, 1, 0);
            tableLayoutPanel3.Name = "tableLayoutPanel3";
            // 
            // btnPdoMappingEdit
            // 
            resources.ApplyResources(btnPdoMappingEdit, "btnPdoMappingEdit");
            btnPdoMappingEdit.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnPdoMappingEdit.Appearance.Font")));
            btnPdoMappingEdit.Appearance.FontSizeDelta = ((int)(resources.GetObject("btnPdoMappingEdit.Appearance.FontSizeDelta")));
            btnPdoMappingEdit.Appearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("btnPdoMappingEdit.Appearance.FontStyleDelta")));
            btnPdoMappingEdit.Appearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("btnPdoMappingEdit.Appearance.GradientMode")));
            btnPdoMappingEdit.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("btnPdoMappingEdit.Appearance.Image")));
            btnPdoMappingEdit.Appearance.Options.UseFont = true;
            btnPdoMappingEdit.Name = "btnPdoMappingEdit";
            btnPdoMappingEdit.Click += new System.EventHandler(edit_btn_Click);
            // 
            // btnPdoMappingDelete
            // 
            resources.ApplyResources(btnPdoMappingDelete, "btnPdoMappingDelete");
            btnPdoMappingDelete.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnPdoMappingDelete.Appearance.Font")));
            btnPdoMappingDelete.Appearance.FontSizeDelta = ((int)(resources.GetObject("btnPdoMappingDelete.Appearance.FontSizeDelta")));
            btnPdoMappingDelete.Appearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("btnPdoMappingDelete.Appearance.FontStyleDelta")));
            btnPdoMappingDelete.Appearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("btnPdoMappingDelete.Appearance.GradientMode")));
            btnPdoMappingDelete.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("btnPdoMappingDelete.Appearance.Image")));
            btnPdoMappingDelete.Appearance.Options.UseFont = true;
            btnPdoMappingDelete.Name = "btnPdoMappingDelete";
            btnPdoMappingDelete.Click += new System.EventHandler(delete_btn_Click);
            // 
            // tabPage_IOMapping
            // 
            resources.ApplyResources(tabPage_IOMapping, "tabPage_IOMapping");
            tabPage_IOMapping.Controls.Add(tableLayoutPanel4);
            tabPage_IOMapping.Name = "tabPage_IOMapping";
            tabPage_IOMapping.UseVisualStyleBackColor = true;
            tabPage_IOMapping.Leave += new System.EventHandler(tabPage_Leave);
            // 
            // tableLayoutPanel4
            // 
            resources.ApplyResources(tableLayoutPanel4, "tableLayoutPanel4");
            tableLayoutPanel4.Controls.Add(tableLayoutPanel5, 1, 2);
            tableLayoutPanel4.Controls.Add(IOMapping_TreeList, 1, 1);
            tableLayoutPanel4.Controls.Add(Variables, 1, 0);
            tableLayoutPanel4.Name = "tableLayoutPanel4";
            // 
            // tableLayoutPanel5
            // 
            resources.ApplyResources(tableLayoutPanel5, "tableLayoutPanel5");
            tableLayoutPanel5.Controls.Add(btnAutoFillSymbol, 1, 0);
            tableLayoutPanel5.Controls.Add(btnClearSymbol, 2, 0);
            tableLayoutPanel5.Name = "tableLayoutPanel5";
            // 
            // btnAutoFillSymbol
            // 
            resources.ApplyResources(btnAutoFillSymbol, "btnAutoFillSymbol");
            btnAutoFillSymbol.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnAutoFillSymbol.Appearance.Font")));
            btnAutoFillSymbol.Appearance.FontSizeDelta = ((int)(resources.GetObject("btnAutoFillSymbol.Appearance.FontSizeDelta")));
            btnAutoFillSymbol.Appearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("btnAutoFillSymbol.Appearance.FontStyleDelta")));
            btnAutoFillSymbol.Appearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("btnAutoFillSymbol.Appearance.GradientMode")));
            btnAutoFillSymbol.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("btnAutoFillSymbol.Appearance.Image")));
            btnAutoFillSymbol.Appearance.Options.UseFont = true;
            btnAutoFillSymbol.Name = "btnAutoFillSymbol";
            btnAutoFillSymbol.Click += new System.EventHandler(btn_autoFillSymbol_Click);
            // 
            // btnClearSymbol
            // 
            resources.ApplyResources(btnClearSymbol, "btnClearSymbol");
            btnClearSymbol.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnClearSymbol.Appearance.Font")));
            btnClearSymbol.Appearance.FontSizeDelta = ((int)(resources.GetObject("btnClearSymbol.Appearance.FontSizeDelta")));
            btnClearSymbol.Appearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("btnClearSymbol.Appearance.FontStyleDelta")));
            btnClearSymbol.Appearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("btnClearSymbol.Appearance.GradientMode")));
            btnClearSymbol.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("btnClearSymbol.Appearance.Image")));
            btnClearSymbol.Appearance.Options.UseFont = true;
            btnClearSymbol.Name = "btnClearSymbol";
            btnClearSymbol.Click += new System.EventHandler(btn_ClearSymbol_Click);
            // 
            // IOMapping_TreeList
            // 
            resources.ApplyResources(IOMapping_TreeList, "IOMapping_TreeList");
            IOMapping_TreeList.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
                Variables_Name,
                Variables_Datatype,
                Variables_Offset,
                Variables_Size,
                Variables_Variables,
                Variables_Comment,
                Variables_Key});
            IOMapping_TreeList.Name = "IOMapping_TreeList";
            IOMapping_TreeList.CellValueChanged += new DevExpress.XtraTreeList.CellValueChangedEventHandler(IOMapping_TreeList_CellValueChanged);
            // 
            // Variables_Name
            // 
            resources.ApplyResources(Variables_Name, "Variables_Name");
            Variables_Name.FieldName = "Name";
            Variables_Name.Name = "Variables_Name";
            Variables_Name.OptionsColumn.AllowEdit = false;
            Variables_Name.OptionsColumn.AllowSort = false;
            // 
            // Variables_Datatype
            // 
            resources.ApplyResources(Variables_Datatype, "Variables_Datatype");
            Variables_Datatype.FieldName = "Datatype";
            Variables_Datatype.Name = "Variables_Datatype";
            Variables_Datatype.OptionsColumn.AllowEdit = false;
            Variables_Datatype.OptionsColumn.AllowSort = false;
            // 
            // Variables_Offset
            // 
            resources.ApplyResources(Variables_Offset, "Variables_Offset");
            Variables_Offset.FieldName = "Offset";
            Variables_Offset.Name = "Variables_Offset";
            Variables_Offset.OptionsColumn.AllowEdit = false;
            Variables_Offset.OptionsColumn.AllowSort = false;
            Variables_Offset.SortMode = DevExpress.XtraGrid.ColumnSortMode.DisplayText;
            // 
            // Variables_Size
            // 
            resources.ApplyResources(Variables_Size, "Variables_Size");
            Variables_Size.FieldName = "Size";
            Variables_Size.Name = "Variables_Size";
            Variables_Size.OptionsColumn.AllowEdit = false;
            Variables_Size.OptionsColumn.AllowSort = false;
            // 
            // Variables_Variables
            // 
            resources.ApplyResources(Variables_Variables, "Variables_Variables");
            Variables_Variables.FieldName = "Variables";
            Variables_Variables.Name = "Variables_Variables";
            Variables_Variables.OptionsColumn.AllowSort = false;
            Variables_Variables.Tag = "symbol";
            // 
            // Variables_Comment
            // 
            resources.ApplyResources(Variables_Comment, "Variables_Comment");
            Variables_Comment.FieldName = "Comment";
            Variables_Comment.Name = "Variables_Comment";
            Variables_Comment.OptionsColumn.AllowSort = false;
            Variables_Comment.Tag = "comment";
            // 
            // Variables_Key
            // 
            resources.ApplyResources(Variables_Key, "Variables_Key");
            Variables_Key.FieldName = "Key";
            Variables_Key.Name = "Variables_Key";
            // 
            // Variables
            // 
            resources.ApplyResources(Variables, "Variables");
            Variables.Name = "Variables";
            // 
            // tabPage_InitCmd
            // 
            resources.ApplyResources(tabPage_InitCmd, "tabPage_InitCmd");
            tabPage_InitCmd.Controls.Add(tableLayoutPanel7);
            tabPage_InitCmd.Name = "tabPage_InitCmd";
            tabPage_InitCmd.UseVisualStyleBackColor = true;
            tabPage_InitCmd.Leave += new System.EventHandler(tabPage_Leave);
            // 
            // tableLayoutPanel7
            // 
            resources.ApplyResources(tableLayoutPanel7, "tableLayoutPanel7");
            tableLayoutPanel7.Controls.Add(lb_InitCommands, 1, 0);
            tableLayoutPanel7.Controls.Add(treeList_InitCmd, 1, 1);
            tableLayoutPanel7.Controls.Add(tableLayoutPanel9, 1, 2);
            tableLayoutPanel7.Name = "tableLayoutPanel7";
            // 
            // lb_InitCommands
            // 
            resources.ApplyResources(lb_InitCommands, "lb_InitCommands");
            lb_InitCommands.Name = "lb_InitCommands";
            // 
            // treeList_InitCmd
            // 
            resources.ApplyResources(treeList_InitCmd, "treeList_InitCmd");
            treeList_InitCmd.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
                InittreeList_Transition,
                InittreeList_Protocol,
                InittreeList_Index,
                InittreeList_Value,
                InittreeList_Comment,
                InittreeList_Access,
                treeList_Section});
            treeList_InitCmd.Name = "treeList_InitCmd";
            treeList_InitCmd.AfterFocusNode += new DevExpress.XtraTreeList.NodeEventHandler(treeList_InitCmd_AfterFocusNode);
            treeList_InitCmd.FocusedNodeChanged += new DevExpress.XtraTreeList.FocusedNodeChangedEventHandler(treeList_InitCmd_FocusedNodeChanged);
            // 
            // InittreeList_Transition
            // 
            resources.ApplyResources(InittreeList_Transition, "InittreeList_Transition");
            InittreeList_Transition.FieldName = "Transition";
            InittreeList_Transition.Name = "InittreeList_Transition";
            InittreeList_Transition.OptionsColumn.AllowEdit = false;
            InittreeList_Transition.OptionsColumn.AllowSort = false;
            // 
            // InittreeList_Protocol
            // 
            resources.ApplyResources(InittreeList_Protocol, "InittreeList_Protocol");
            InittreeList_Protocol.FieldName = "Protocol";
            InittreeList_Protocol.Name = "InittreeList_Protocol";
            InittreeList_Protocol.OptionsColumn.AllowEdit = false;
            InittreeList_Protocol.OptionsColumn.AllowSort = false;
            // 
            // InittreeList_Index
            // 
            resources.ApplyResources(InittreeList_Index, "InittreeList_Index");
            InittreeList_Index.FieldName = "Index";
            InittreeList_Index.Name = "InittreeList_Index";
            InittreeList_Index.OptionsColumn.AllowEdit = false;
            InittreeList_Index.OptionsColumn.AllowSort = false;
            // 
            // InittreeList_Value
            // 
            resources.ApplyResources(InittreeList_Value, "InittreeList_Value");
            InittreeList_Value.FieldName = "Value";
            InittreeList_Value.Name = "InittreeList_Value";
            InittreeList_Value.OptionsColumn.AllowEdit = false;
            InittreeList_Value.OptionsColumn.AllowSort = false;
            // 
            // InittreeList_Comment
            // 
            resources.ApplyResources(InittreeList_Comment, "InittreeList_Comment");
            InittreeList_Comment.FieldName = "Comment";
            InittreeList_Comment.Name = "InittreeList_Comment";
            InittreeList_Comment.OptionsColumn.AllowEdit = false;
            InittreeList_Comment.OptionsColumn.AllowSort = false;
            // 
            // InittreeList_Access
            // 
            resources.ApplyResources(InittreeList_Access, "InittreeList_Access");
            InittreeList_Access.FieldName = "Access";
            InittreeList_Access.Name = "InittreeList_Access";
            InittreeList_Access.OptionsColumn.AllowEdit = false;
            InittreeList_Access.OptionsColumn.AllowSort = false;
            // 
            // treeList_Section
            // 
            resources.ApplyResources(treeList_Section, "treeList_Section");
            treeList_Section.FieldName = "Section";
            treeList_Section.Name = "treeList_Section";
            // 
            // tableLayoutPanel9
            // 
            resources.ApplyResources(tableLayoutPanel9, "tableLayoutPanel9");
            tableLayoutPanel9.Controls.Add(btnInitCmdCopy, 4, 0);
            tableLayoutPanel9.Controls.Add(btnInitCmdNew, 1, 0);
            tableLayoutPanel9.Controls.Add(btnInitCmdDelete, 2, 0);
            tableLayoutPanel9.Controls.Add(btnInitCmdEdit, 3, 0);
            tableLayoutPanel9.Name = "tableLayoutPanel9";
            // 
            // btnInitCmdCopy
            // 
            resources.ApplyResources(btnInitCmdCopy, "btnInitCmdCopy");
            btnInitCmdCopy.Appearance.FontSizeDelta = ((int)(resources.GetObject("btnInitCmdCopy.Appearance.FontSizeDelta")));
            btnInitCmdCopy.Appearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("btnInitCmdCopy.Appearance.FontStyleDelta")));
            btnInitCmdCopy.Appearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("btnInitCmdCopy.Appearance.GradientMode")));
            btnInitCmdCopy.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("btnInitCmdCopy.Appearance.Image")));
            btnInitCmdCopy.Appearance.Options.UseFont = true;
            btnInitCmdCopy.Name = "btnInitCmdCopy";
            btnInitCmdCopy.Click += new System.EventHandler(btnInitCmdCopy_Click);
            // 
            // btnInitCmdNew
            // 
            resources.ApplyResources(btnInitCmdNew, "btnInitCmdNew");
            btnInitCmdNew.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnInitCmdNew.Appearance.Font")));
            btnInitCmdNew.Appearance.FontSizeDelta = ((int)(resources.GetObject("btnInitCmdNew.Appearance.FontSizeDelta")));
            btnInitCmdNew.Appearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("btnInitCmdNew.Appearance.FontStyleDelta")));
            btnInitCmdNew.Appearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("btnInitCmdNew.Appearance.GradientMode")));
            btnInitCmdNew.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("btnInitCmdNew.Appearance.Image")));
            btnInitCmdNew.Appearance.Options.UseFont = true;
            btnInitCmdNew.Name = "btnInitCmdNew";
            btnInitCmdNew.Click += new System.EventHandler(bt_New_Click);
            // 
            // btnInitCmdDelete
            // 
            resources.ApplyResources(btnInitCmdDelete, "btnInitCmdDelete");
            btnInitCmdDelete.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnInitCmdDelete.Appearance.Font")));
            btnInitCmdDelete.Appearance.FontSizeDelta = ((int)(resources.GetObject("btnInitCmdDelete.Appearance.FontSizeDelta")));
            btnInitCmdDelete.Appearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("btnInitCmdDelete.Appearance.FontStyleDelta")));
            btnInitCmdDelete.Appearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("btnInitCmdDelete.Appearance.GradientMode")));
            btnInitCmdDelete.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("btnInitCmdDelete.Appearance.Image")));
            btnInitCmdDelete.Appearance.Options.UseFont = true;
            btnInitCmdDelete.Name = "btnInitCmdDelete";
            btnInitCmdDelete.Click += new System.EventHandler(bt_Delete_Click);
            // 
            // btnInitCmdEdit
            // 
            resources.ApplyResources(btnInitCmdEdit, "btnInitCmdEdit");
            btnInitCmdEdit.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnInitCmdEdit.Appearance.Font")));
            btnInitCmdEdit.Appearance.FontSizeDelta = ((int)(resources.GetObject("btnInitCmdEdit.Appearance.FontSizeDelta")));
            btnInitCmdEdit.Appearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("btnInitCmdEdit.Appearance.FontStyleDelta")));
            btnInitCmdEdit.Appearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("btnInitCmdEdit.Appearance.GradientMode")));
            btnInitCmdEdit.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("btnInitCmdEdit.Appearance.Image")));
            btnInitCmdEdit.Appearance.Options.UseFont = true;
            btnInitCmdEdit.Name = "btnInitCmdEdit";
            btnInitCmdEdit.Click += new System.EventHandler(bt_Edit_Click);
            // 
            // tabPage_Para
            // 
            resources.ApplyResources(tabPage_Para, "tabPage_Para");
            tabPage_Para.Controls.Add(tableLayoutPanel8);
            tabPage_Para.Name = "tabPage_Para";
            tabPage_Para.UseVisualStyleBackColor = true;
            tabPage_Para.Leave += new System.EventHandler(tabPage_Leave);
            // 
            // tableLayoutPanel8
            // 
            resources.ApplyResources(tableLayoutPanel8, "tableLayoutPanel8");
            tableLayoutPanel8.Controls.Add(tableLayoutPanel10, 0, 0);
            tableLayoutPanel8.Controls.Add(tableLayoutPanel12, 0, 1);
            tableLayoutPanel8.Name = "tableLayoutPanel8";
            // 
            // tableLayoutPanel10
            // 
            resources.ApplyResources(tableLayoutPanel10, "tableLayoutPanel10");
            tableLayoutPanel10.Controls.Add(treeList_Parameter, 1, 1);
            tableLayoutPanel10.Name = "tableLayoutPanel10";
            // 
            // treeList_Parameter
            // 
            resources.ApplyResources(treeList_Parameter, "treeList_Parameter");
            treeList_Parameter.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
                treeList_ParaIndex,
                treeList_ParaName,
                treeList_ParaFlags,
                treeList_ParaType,
                treeList_ParaValue});
            treeList_Parameter.Name = "treeList_Parameter";
            treeList_Parameter.OptionsClipboard.AllowCopy = DevExpress.Utils.DefaultBoolean.True;
            treeList_Parameter.OptionsClipboard.CopyNodeHierarchy = DevExpress.Utils.DefaultBoolean.True;
            treeList_Parameter.AfterFocusNode += new DevExpress.XtraTreeList.NodeEventHandler(treeList_Parameter_AfterFocusNode);
            treeList_Parameter.FocusedNodeChanged += new DevExpress.XtraTreeList.FocusedNodeChangedEventHandler(treeList_Parameter_FocusedNodeChanged);
            treeList_Parameter.CellValueChanged += new DevExpress.XtraTreeList.CellValueChangedEventHandler(treeList_Parameter_CellValueChanged);
            // 
            // treeList_ParaIndex
            // 
            resources.ApplyResources(treeList_ParaIndex, "treeList_ParaIndex");
            treeList_ParaIndex.FieldName = "Index";
            treeList_ParaIndex.Name = "treeList_ParaIndex";
            treeList_ParaIndex.OptionsColumn.AllowEdit = false;
            treeList_ParaIndex.OptionsColumn.AllowSort = false;
            // 
            // treeList_ParaName
            // 
            resources.ApplyResources(treeList_ParaName, "treeList_ParaName");
            treeList_ParaName.FieldName = "treeList_ParaName";
            treeList_ParaName.Name = "treeList_ParaName";
            treeList_ParaName.OptionsColumn.AllowEdit = false;
            treeList_ParaName.OptionsColumn.AllowSort = false;
            // 
            // treeList_ParaFlags
            // 
            resources.ApplyResources(treeList_ParaFlags, "treeList_ParaFlags");
            treeList_ParaFlags.FieldName = "Flags";
            treeList_ParaFlags.Name = "treeList_ParaFlags";
            treeList_ParaFlags.OptionsColumn.AllowEdit = false;
            treeList_ParaFlags.OptionsColumn.AllowSort = false;
            // 
            // treeList_ParaType
            // 
            resources.ApplyResources(treeList_ParaType, "treeList_ParaType");
            treeList_ParaType.FieldName = "Type";
            treeList_ParaType.Name = "treeList_ParaType";
            treeList_ParaType.OptionsColumn.AllowEdit = false;
            treeList_ParaType.OptionsColumn.AllowSort = false;
            // 
            // treeList_ParaValue
            // 
            resources.ApplyResources(treeList_ParaValue, "treeList_ParaValue");
            treeList_ParaValue.FieldName = "Value";
            treeList_ParaValue.Name = "treeList_ParaValue";
            treeList_ParaValue.OptionsColumn.AllowSort = false;
            // 
            // tableLayoutPanel12
            // 
            resources.ApplyResources(tableLayoutPanel12, "tableLayoutPanel12");
            tableLayoutPanel12.Controls.Add(btnParaUpload, 5, 0);
            tableLayoutPanel12.Controls.Add(btnParaAdd, 2, 0);
            tableLayoutPanel12.Controls.Add(btnParaDelete, 3, 0);
            tableLayoutPanel12.Controls.Add(btnParaDownloadAll, 4, 0);
            tableLayoutPanel12.Name = "tableLayoutPanel12";
            // 
            // btnParaUpload
            // 
            resources.ApplyResources(btnParaUpload, "btnParaUpload");
            btnParaUpload.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnParaUpload.Appearance.Font")));
            btnParaUpload.Appearance.FontSizeDelta = ((int)(resources.GetObject("btnParaUpload.Appearance.FontSizeDelta")));
            btnParaUpload.Appearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("btnParaUpload.Appearance.FontStyleDelta")));
            btnParaUpload.Appearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("btnParaUpload.Appearance.GradientMode")));
            btnParaUpload.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("btnParaUpload.Appearance.Image")));
            btnParaUpload.Appearance.Options.UseFont = true;
            btnParaUpload.Name = "btnParaUpload";
            btnParaUpload.Click += new System.EventHandler(bt_ParaUpload_Click);
            // 
            // btnParaAdd
            // 
            resources.ApplyResources(btnParaAdd, "btnParaAdd");
            btnParaAdd.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnParaAdd.Appearance.Font")));
            btnParaAdd.Appearance.FontSizeDelta = ((int)(resources.GetObject("btnParaAdd.Appearance.FontSizeDelta")));
            btnParaAdd.Appearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("btnParaAdd.Appearance.FontStyleDelta")));
            btnParaAdd.Appearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("btnParaAdd.Appearance.GradientMode")));
            btnParaAdd.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("btnParaAdd.Appearance.Image")));
            btnParaAdd.Appearance.Options.UseFont = true;
            btnParaAdd.Name = "btnParaAdd";
            btnParaAdd.Click += new System.EventHandler(bt_ParaAdd_Click);
            // 
            // btnParaDelete
            // 
            resources.ApplyResources(btnParaDelete, "btnParaDelete");
            btnParaDelete.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnParaDelete.Appearance.Font")));
            btnParaDelete.Appearance.FontSizeDelta = ((int)(resources.GetObject("btnParaDelete.Appearance.FontSizeDelta")));
            btnParaDelete.Appearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("btnParaDelete.Appearance.FontStyleDelta")));
            btnParaDelete.Appearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("btnParaDelete.Appearance.GradientMode")));
            btnParaDelete.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("btnParaDelete.Appearance.Image")));
            btnParaDelete.Appearance.Options.UseFont = true;
            btnParaDelete.Name = "btnParaDelete";
            btnParaDelete.Click += new System.EventHandler(bt_ParaDelete_Click);
            // 
            // btnParaDownloadAll
            // 
            resources.ApplyResources(btnParaDownloadAll, "btnParaDownloadAll");
            btnParaDownloadAll.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnParaDownloadAll.Appearance.Font")));
            btnParaDownloadAll.Appearance.FontSizeDelta = ((int)(resources.GetObject("btnParaDownloadAll.Appearance.FontSizeDelta")));
            btnParaDownloadAll.Appearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("btnParaDownloadAll.Appearance.FontStyleDelta")));
            btnParaDownloadAll.Appearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("btnParaDownloadAll.Appearance.GradientMode")));
            btnParaDownloadAll.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("btnParaDownloadAll.Appearance.Image")));
            btnParaDownloadAll.Appearance.Options.UseFont = true;
            btnParaDownloadAll.Name = "btnParaDownloadAll";
            btnParaDownloadAll.Click += new System.EventHandler(btnParaDownloadAll_Click);
            // 
            // tabPage_distributedClock
            // 
            resources.ApplyResources(tabPage_distributedClock, "tabPage_distributedClock");
            tabPage_distributedClock.Controls.Add(tableLayoutPanel6);
            tabPage_distributedClock.Name = "tabPage_distributedClock";
            tabPage_distributedClock.UseVisualStyleBackColor = true;
            tabPage_distributedClock.Leave += new System.EventHandler(tabPage_Leave);
            // 
            // tableLayoutPanel6
            // 
            resources.ApplyResources(tableLayoutPanel6, "tableLayoutPanel6");
            tableLayoutPanel6.Controls.Add(panel5, 0, 0);
            tableLayoutPanel6.Name = "tableLayoutPanel6";
            // 
            // panel5
            // 
            resources.ApplyResources(panel5, "panel5");
            panel5.Controls.Add(cB_OperationMode);
            panel5.Controls.Add(lb_S0C_0us);
            panel5.Controls.Add(lb_SUC_0us);
            panel5.Controls.Add(lb_1000us);
            panel5.Controls.Add(tB_ShiftTime2);
            panel5.Controls.Add(tB_UserDefined2);
            panel5.Controls.Add(tB_Sync0Cycle);
            panel5.Controls.Add(tB_SyncUnitCycle2);
            panel5.Controls.Add(tB_ShiftTime1);
            panel5.Controls.Add(tB_UserDefined1);
            panel5.Controls.Add(tB_SyncUnitCycle1);
            panel5.Controls.Add(cB_OverwriteMode);
            panel5.Controls.Add(tB_SyncUnitCycle);
            panel5.Controls.Add(lb_ShitTime2);
            panel5.Controls.Add(gB_Sync0User);
            panel5.Controls.Add(lb_CycleTime2);
            panel5.Controls.Add(cB_SyncUnit1);
            panel5.Controls.Add(lb_ShitTime1);
            panel5.Controls.Add(gB_SyucUser);
            panel5.Controls.Add(lb_CycleTime1);
            panel5.Controls.Add(cB_SyncUnit0);
            panel5.Controls.Add(cB_SyncUnit);
            panel5.Controls.Add(lb_OverwriteMode);
            panel5.Controls.Add(lb_SyncUnitCycle);
            panel5.Controls.Add(lb_OperationMode);
            panel5.Controls.Add(lb_DistributedClock);
            panel5.Name = "panel5";
            // 
            // cB_OperationMode
            // 
            resources.ApplyResources(cB_OperationMode, "cB_OperationMode");
            cB_OperationMode.Name = "cB_OperationMode";
            cB_OperationMode.Properties.AccessibleDescription = resources.GetString("cB_OperationMode.Properties.AccessibleDescription");
            cB_OperationMode.Properties.AccessibleName = resources.GetString("cB_OperationMode.Properties.AccessibleName");
            cB_OperationMode.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("cB_OperationMode.Properties.Appearance.Font")));
            cB_OperationMode.Properties.Appearance.FontSizeDelta = ((int)(resources.GetObject("cB_OperationMode.Properties.Appearance.FontSizeDelta")));
            cB_OperationMode.Properties.Appearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("cB_OperationMode.Properties.Appearance.FontStyleDelta")));
            cB_OperationMode.Properties.Appearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("cB_OperationMode.Properties.Appearance.GradientMode")));
            cB_OperationMode.Properties.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("cB_OperationMode.Properties.Appearance.Image")));
            cB_OperationMode.Properties.Appearance.Options.UseFont = true;
            cB_OperationMode.Properties.AutoHeight = ((bool)(resources.GetObject("cB_OperationMode.Properties.AutoHeight")));
            cB_OperationMode.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
            cB_OperationMode.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("cB_OperationMode.Properties.Buttons"))))});
            cB_OperationMode.Properties.Items.AddRange(new object[] {
                resources.GetString("cB_OperationMode.Properties.Items"),
                resources.GetString("cB_OperationMode.Properties.Items1")});
            cB_OperationMode.Properties.NullValuePrompt = resources.GetString("cB_OperationMode.Properties.NullValuePrompt");
            cB_OperationMode.Properties.NullValuePromptShowForEmptyValue = ((bool)(resources.GetObject("cB_OperationMode.Properties.NullValuePromptShowForEmptyValue")));
            cB_OperationMode.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            cB_OperationMode.SelectedIndexChanged += new System.EventHandler(cB_OperationMode_SelectedIndexChanged);
            // 
            // lb_S0C_0us
            // 
            resources.ApplyResources(lb_S0C_0us, "lb_S0C_0us");
            lb_S0C_0us.Name = "lb_S0C_0us";
            // 
            // lb_SUC_0us
            // 
            resources.ApplyResources(lb_SUC_0us, "lb_SUC_0us");
            lb_SUC_0us.Name = "lb_SUC_0us";
            // 
            // lb_1000us
            // 
            resources.ApplyResources(lb_1000us, "lb_1000us");
            lb_1000us.Name = "lb_1000us";
            // 
            // tB_ShiftTime2
            // 
            resources.ApplyResources(tB_ShiftTime2, "tB_ShiftTime2");
            tB_ShiftTime2.BackColor = System.Drawing.Color.Gainsboro;
            tB_ShiftTime2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            tB_ShiftTime2.Name = "tB_ShiftTime2";
            // 
            // tB_UserDefined2
            // 
            resources.ApplyResources(tB_UserDefined2, "tB_UserDefined2");
            tB_UserDefined2.BackColor = System.Drawing.Color.Gainsboro;
            tB_UserDefined2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            tB_UserDefined2.Name = "tB_UserDefined2";
            // 
            // tB_Sync0Cycle
            // 
            resources.ApplyResources(tB_Sync0Cycle, "tB_Sync0Cycle");
            tB_Sync0Cycle.BackColor = System.Drawing.Color.Gainsboro;
            tB_Sync0Cycle.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            tB_Sync0Cycle.Name = "tB_Sync0Cycle";
            // 
            // tB_SyncUnitCycle2
            // 
            resources.ApplyResources(tB_SyncUnitCycle2, "tB_SyncUnitCycle2");
            tB_SyncUnitCycle2.BackColor = System.Drawing.Color.Gainsboro;
            tB_SyncUnitCycle2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            tB_SyncUnitCycle2.Name = "tB_SyncUnitCycle2";
            // 
            // tB_ShiftTime1
            // 
            resources.ApplyResources(tB_ShiftTime1, "tB_ShiftTime1");
            tB_ShiftTime1.BackColor = System.Drawing.Color.Gainsboro;
            tB_ShiftTime1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            tB_ShiftTime1.Name = "tB_ShiftTime1";
            // 
            // tB_UserDefined1
            // 
            resources.ApplyResources(tB_UserDefined1, "tB_UserDefined1");
            tB_UserDefined1.BackColor = System.Drawing.Color.Gainsboro;
            tB_UserDefined1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            tB_UserDefined1.Name = "tB_UserDefined1";
            // 
            // tB_SyncUnitCycle1
            // 
            resources.ApplyResources(tB_SyncUnitCycle1, "tB_SyncUnitCycle1");
            tB_SyncUnitCycle1.BackColor = System.Drawing.Color.Gainsboro;
            tB_SyncUnitCycle1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            tB_SyncUnitCycle1.Name = "tB_SyncUnitCycle1";
            tB_SyncUnitCycle1.ReadOnly = true;
            // 
            // cB_OverwriteMode
            // 
            resources.ApplyResources(cB_OverwriteMode, "cB_OverwriteMode");
            cB_OverwriteMode.Name = "cB_OverwriteMode";
            cB_OverwriteMode.UseVisualStyleBackColor = true;
            cB_OverwriteMode.CheckedChanged += new System.EventHandler(cB_OverwriteMode_CheckedChanged);
            // 
            // tB_SyncUnitCycle
            // 
            resources.ApplyResources(tB_SyncUnitCycle, "tB_SyncUnitCycle");
            tB_SyncUnitCycle.BackColor = System.Drawing.Color.Gainsboro;
            tB_SyncUnitCycle.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            tB_SyncUnitCycle.Name = "tB_SyncUnitCycle";
            // 
            // lb_ShitTime2
            // 
            resources.ApplyResources(lb_ShitTime2, "lb_ShitTime2");
            lb_ShitTime2.Name = "lb_ShitTime2";
            // 
            // gB_Sync0User
            // 
            resources.ApplyResources(gB_Sync0User, "gB_Sync0User");
            gB_Sync0User.Controls.Add(rB_UserDefined2);
            gB_Sync0User.Controls.Add(rB_Sync0Cycle);
            gB_Sync0User.Controls.Add(rB_SyncUnitCycle2);
            gB_Sync0User.Name = "gB_Sync0User";
            gB_Sync0User.TabStop = false;
            // 
            // rB_UserDefined2
            // 
            resources.ApplyResources(rB_UserDefined2, "rB_UserDefined2");
            rB_UserDefined2.Name = "rB_UserDefined2";
            rB_UserDefined2.TabStop = true;
            rB_UserDefined2.UseVisualStyleBackColor = true;
            rB_UserDefined2.CheckedChanged += new System.EventHandler(rB_UserDefined2_CheckedChanged_1);
            // 
            // rB_Sync0Cycle
            // 
            resources.ApplyResources(rB_Sync0Cycle, "rB_Sync0Cycle");
            rB_Sync0Cycle.Name = "rB_Sync0Cycle";
            rB_Sync0Cycle.TabStop = true;
            rB_Sync0Cycle.UseVisualStyleBackColor = true;
            rB_Sync0Cycle.CheckedChanged += new System.EventHandler(rB_Sync0Cycle_CheckedChanged_1);
            // 
            // rB_SyncUnitCycle2
            // 
            resources.ApplyResources(rB_SyncUnitCycle2, "rB_SyncUnitCycle2");
            rB_SyncUnitCycle2.Name = "rB_SyncUnitCycle2";
            rB_SyncUnitCycle2.TabStop = true;
            rB_SyncUnitCycle2.UseVisualStyleBackColor = true;
            rB_SyncUnitCycle2.CheckedChanged += new System.EventHandler(rB_SyncUnitCycle2_CheckedChanged_1);
            // 
            // lb_CycleTime2
            // 
            resources.ApplyResources(lb_CycleTime2, "lb_CycleTime2");
            lb_CycleTime2.Name = "lb_CycleTime2";
            // 
            // cB_SyncUnit1
            // 
            resources.ApplyResources(cB_SyncUnit1, "cB_SyncUnit1");
            cB_SyncUnit1.Name = "cB_SyncUnit1";
            cB_SyncUnit1.UseVisualStyleBackColor = true;
            cB_SyncUnit1.CheckedChanged += new System.EventHandler(cB_SyncUnit1_CheckedChanged);
            // 
            // lb_ShitTime1
            // 
            resources.ApplyResources(lb_ShitTime1, "lb_ShitTime1");
            lb_ShitTime1.Name = "lb_ShitTime1";
            // 
            // gB_SyucUser
            // 
            resources.ApplyResources(gB_SyucUser, "gB_SyucUser");
            gB_SyucUser.Controls.Add(rB_UserDefined1);
            gB_SyucUser.Controls.Add(rB_SyncUnitCycle1);
            gB_SyucUser.Name = "gB_SyucUser";
            gB_SyucUser.TabStop = false;
            // 
            // rB_UserDefined1
            // 
            resources.ApplyResources(rB_UserDefined1, "rB_UserDefined1");
            rB_UserDefined1.Name = "rB_UserDefined1";
            rB_UserDefined1.TabStop = true;
            rB_UserDefined1.UseVisualStyleBackColor = true;
            rB_UserDefined1.CheckedChanged += new System.EventHandler(rB_UserDefined1_CheckedChanged_1);
            // 
            // rB_SyncUnitCycle1
            // 
            resources.ApplyResources(rB_SyncUnitCycle1, "rB_SyncUnitCycle1");
            rB_SyncUnitCycle1.Name = "rB_SyncUnitCycle1";
            rB_SyncUnitCycle1.TabStop = true;
            rB_SyncUnitCycle1.UseVisualStyleBackColor = true;
            rB_SyncUnitCycle1.CheckedChanged += new System.EventHandler(rB_SyncUnitCycle1_CheckedChanged_1);
            // 
            // lb_CycleTime1
            // 
            resources.ApplyResources(lb_CycleTime1, "lb_CycleTime1");
            lb_CycleTime1.Name = "lb_CycleTime1";
            // 
            // cB_SyncUnit0
            // 
            resources.ApplyResources(cB_SyncUnit0, "cB_SyncUnit0");
            cB_SyncUnit0.Name = "cB_SyncUnit0";
            cB_SyncUnit0.UseVisualStyleBackColor = true;
            cB_SyncUnit0.CheckedChanged += new System.EventHandler(cB_SyncUnit0_CheckedChanged);
            // 
            // cB_SyncUnit
            // 
            resources.ApplyResources(cB_SyncUnit, "cB_SyncUnit");
            cB_SyncUnit.Name = "cB_SyncUnit";
            cB_SyncUnit.UseVisualStyleBackColor = true;
            cB_SyncUnit.CheckedChanged += new System.EventHandler(cB_SyncUnit_CheckedChanged);
            // 
            // lb_OverwriteMode
            // 
            resources.ApplyResources(lb_OverwriteMode, "lb_OverwriteMode");
            lb_OverwriteMode.Name = "lb_OverwriteMode";
            // 
            // lb_SyncUnitCycle
            // 
            resources.ApplyResources(lb_SyncUnitCycle, "lb_SyncUnitCycle");
            lb_SyncUnitCycle.Name = "lb_SyncUnitCycle";
            // 
            // lb_OperationMode
            // 
            resources.ApplyResources(lb_OperationMode, "lb_OperationMode");
            lb_OperationMode.Name = "lb_OperationMode";
            // 
            // lb_DistributedClock
            // 
            resources.ApplyResources(lb_DistributedClock, "lb_DistributedClock");
            lb_DistributedClock.Name = "lb_DistributedClock";
            // 
            // tabPage_AdvOptions
            // 
            resources.ApplyResources(tabPage_AdvOptions, "tabPage_AdvOptions");
            tabPage_AdvOptions.Controls.Add(tableLayoutPanel11);
            tabPage_AdvOptions.Name = "tabPage_AdvOptions";
            tabPage_AdvOptions.UseVisualStyleBackColor = true;
            tabPage_AdvOptions.Leave += new System.EventHandler(tabPage_Leave);
            // 
            // tableLayoutPanel11
            // 
            resources.ApplyResources(tableLayoutPanel11, "tableLayoutPanel11");
            tableLayoutPanel11.Controls.Add(panel7, 0, 0);
            tableLayoutPanel11.Name = "tableLayoutPanel11";
            // 
            // panel7
            // 
            resources.ApplyResources(panel7, "panel7");
            panel7.Controls.Add(cB_CheckRevNum);
            panel7.Controls.Add(cB_PotentialReferenceClock);
            panel7.Controls.Add(lb_DistributedClocks);
            panel7.Controls.Add(lb_ms6);
            panel7.Controls.Add(numUpDown_Cyclic);
            panel7.Controls.Add(groupBox1);
            panel7.Controls.Add(lb_MailboxMode);
            panel7.Controls.Add(numeUpDown_SMWatchdog);
            panel7.Controls.Add(numeUpDown_PDIWatchdog);
            panel7.Controls.Add(numUpDown_Multiplier);
            panel7.Controls.Add(cB_SetSMWatchdog);
            panel7.Controls.Add(cB_SetPDIWatchdog);
            panel7.Controls.Add(cB_SetMultiplier);
            panel7.Controls.Add(lb_OverwriteWatchdog);
            panel7.Controls.Add(lb_bytes2);
            panel7.Controls.Add(numUpDown_InputSize);
            panel7.Controls.Add(cB_InputSize);
            panel7.Controls.Add(lb_bytes1);
            panel7.Controls.Add(numUpDown_OutputSize);
            panel7.Controls.Add(cB_OutputSize);
            panel7.Controls.Add(lb_OverwriteMailboxSize);
            panel7.Controls.Add(lb_ms5);
            panel7.Controls.Add(lb_ms4);
            panel7.Controls.Add(lb_ms3);
            panel7.Controls.Add(lb_OpSafeOp);
            panel7.Controls.Add(lb_BacktoPreOp);
            panel7.Controls.Add(numUpDown_OpSafeOp);
            panel7.Controls.Add(numUpDown_BacktoPreOp);
            panel7.Controls.Add(numUpDown_PreOpSafeOp);
            panel7.Controls.Add(lb_InitPreOp);
            panel7.Controls.Add(lb_ms2);
            panel7.Controls.Add(lb_ms1);
            panel7.Controls.Add(numUpDown_InitPreOp);
            panel7.Controls.Add(lb_PreOpSafeOp);
            panel7.Controls.Add(UpDown_SDOAccess);
            panel7.Controls.Add(lb_SDOAccess);
            panel7.Controls.Add(lb_Timeouts);
            panel7.Controls.Add(cB_DisableLRW);
            panel7.Controls.Add(lb_ProcessDataMode);
            panel7.Controls.Add(cB_CheckSerialNumber);
            panel7.Controls.Add(cB_CheckRevisionNumber);
            panel7.Controls.Add(cB_CheckProductCode);
            panel7.Controls.Add(cB_CheckVenderID);
            panel7.Controls.Add(lb_StartupChecking);
            panel7.Name = "panel7";
            // 
            // cB_CheckRevNum
            // 
            resources.ApplyResources(cB_CheckRevNum, "cB_CheckRevNum");
            cB_CheckRevNum.Name = "cB_CheckRevNum";
            cB_CheckRevNum.Properties.AccessibleDescription = resources.GetString("cB_CheckRevNum.Properties.AccessibleDescription");
            cB_CheckRevNum.Properties.AccessibleName = resources.GetString("cB_CheckRevNum.Properties.AccessibleName");
            cB_CheckRevNum.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("cB_CheckRevNum.Properties.Appearance.Font")));
            cB_CheckRevNum.Properties.Appearance.FontSizeDelta = ((int)(resources.GetObject("cB_CheckRevNum.Properties.Appearance.FontSizeDelta")));
            cB_CheckRevNum.Properties.Appearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("cB_CheckRevNum.Properties.Appearance.FontStyleDelta")));
            cB_CheckRevNum.Properties.Appearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("cB_CheckRevNum.Properties.Appearance.GradientMode")));
            cB_CheckRevNum.Properties.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("cB_CheckRevNum.Properties.Appearance.Image")));
            cB_CheckRevNum.Properties.Appearance.Options.UseFont = true;
            cB_CheckRevNum.Properties.AutoHeight = ((bool)(resources.GetObject("cB_CheckRevNum.Properties.AutoHeight")));
            cB_CheckRevNum.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
            cB_CheckRevNum.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("cB_CheckRevNum.Properties.Buttons"))))});
            cB_CheckRevNum.Properties.Items.AddRange(new object[] {
                resources.GetString("cB_CheckRevNum.Properties.Items"),
                resources.GetString("cB_CheckRevNum.Properties.Items1"),
                resources.GetString("cB_CheckRevNum.Properties.Items2")});
            cB_CheckRevNum.Properties.NullValuePrompt = resources.GetString("cB_CheckRevNum.Properties.NullValuePrompt");
            cB_CheckRevNum.Properties.NullValuePromptShowForEmptyValue = ((bool)(resources.GetObject("cB_CheckRevNum.Properties.NullValuePromptShowForEmptyValue")));
            cB_CheckRevNum.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            // 
            // cB_PotentialReferenceClock
            // 
            resources.ApplyResources(cB_PotentialReferenceClock, "cB_PotentialReferenceClock");
            cB_PotentialReferenceClock.Name = "cB_PotentialReferenceClock";
            cB_PotentialReferenceClock.UseVisualStyleBackColor = true;
            // 
            // lb_DistributedClocks
            // 
            resources.ApplyResources(lb_DistributedClocks, "lb_DistributedClocks");
            lb_DistributedClocks.Name = "lb_DistributedClocks";
            // 
            // lb_ms6
            // 
            resources.ApplyResources(lb_ms6, "lb_ms6");
            lb_ms6.Name = "lb_ms6";
            // 
            // numUpDown_Cyclic
            // 
            resources.ApplyResources(numUpDown_Cyclic, "numUpDown_Cyclic");
            numUpDown_Cyclic.BackColor = System.Drawing.Color.Gainsboro;
            numUpDown_Cyclic.Name = "numUpDown_Cyclic";
            // 
            // groupBox1
            // 
            resources.ApplyResources(groupBox1, "groupBox1");
            groupBox1.Controls.Add(rB_StateChange);
            groupBox1.Controls.Add(rB_Cyclic);
            groupBox1.Name = "groupBox1";
            groupBox1.TabStop = false;
            // 
            // rB_StateChange
            // 
            resources.ApplyResources(rB_StateChange, "rB_StateChange");
            rB_StateChange.Name = "rB_StateChange";
            rB_StateChange.TabStop = true;
            rB_StateChange.UseVisualStyleBackColor = true;
            // 
            // rB_Cyclic
            // 
            resources.ApplyResources(rB_Cyclic, "rB_Cyclic");
            rB_Cyclic.Name = "rB_Cyclic";
            rB_Cyclic.TabStop = true;
            rB_Cyclic.UseVisualStyleBackColor = true;
            rB_Cyclic.CheckedChanged += new System.EventHandler(rB_Cyclic_CheckedChanged_1);
            // 
            // lb_MailboxMode
            // 
            resources.ApplyResources(lb_MailboxMode, "lb_MailboxMode");
            lb_MailboxMode.Name = "lb_MailboxMode";
            // 
            // numeUpDown_SMWatchdog
            // 
            resources.ApplyResources(numeUpDown_SMWatchdog, "numeUpDown_SMWatchdog");
            numeUpDown_SMWatchdog.BackColor = System.Drawing.Color.Gainsboro;
            numeUpDown_SMWatchdog.Name = "numeUpDown_SMWatchdog";
            // 
            // numeUpDown_PDIWatchdog
            // 
            resources.ApplyResources(numeUpDown_PDIWatchdog, "numeUpDown_PDIWatchdog");
            numeUpDown_PDIWatchdog.BackColor = System.Drawing.Color.Gainsboro;
            numeUpDown_PDIWatchdog.Name = "numeUpDown_PDIWatchdog";
            // 
            // numUpDown_Multiplier
            // 
            resources.ApplyResources(numUpDown_Multiplier, "numUpDown_Multiplier");
            numUpDown_Multiplier.BackColor = System.Drawing.Color.Gainsboro;
            numUpDown_Multiplier.Name = "numUpDown_Multiplier";
            // 
            // cB_SetSMWatchdog
            // 
            resources.ApplyResources(cB_SetSMWatchdog, "cB_SetSMWatchdog");
            cB_SetSMWatchdog.Name = "cB_SetSMWatchdog";
            cB_SetSMWatchdog.UseVisualStyleBackColor = true;
            cB_SetSMWatchdog.CheckedChanged += new System.EventHandler(cB_SetSMWatchdog_CheckedChanged);
            // 
            // cB_SetPDIWatchdog
            // 
            resources.ApplyResources(cB_SetPDIWatchdog, "cB_SetPDIWatchdog");
            cB_SetPDIWatchdog.Name = "cB_SetPDIWatchdog";
            cB_SetPDIWatchdog.UseVisualStyleBackColor = true;
            cB_SetPDIWatchdog.CheckedChanged += new System.EventHandler(cB_SetPDIWatchdog_CheckedChanged);
            // 
            // cB_SetMultiplier
            // 
            resources.ApplyResources(cB_SetMultiplier, "cB_SetMultiplier");
            cB_SetMultiplier.Name = "cB_SetMultiplier";
            cB_SetMultiplier.UseVisualStyleBackColor = true;
            cB_SetMultiplier.CheckedChanged += new System.EventHandler(cB_SetMultiplier_CheckedChanged_1);
            // 
            // lb_OverwriteWatchdog
            // 
            resources.ApplyResources(lb_OverwriteWatchdog, "lb_OverwriteWatchdog");
            lb_OverwriteWatchdog.Name = "lb_OverwriteWatchdog";
            // 
            // lb_bytes2
            // 
            resources.ApplyResources(lb_bytes2, "lb_bytes2");
            lb_bytes2.Name = "lb_bytes2";
            // 
            // numUpDown_InputSize
            // 
            resources.ApplyResources(numUpDown_InputSize, "numUpDown_InputSize");
            numUpDown_InputSize.BackColor = System.Drawing.Color.Gainsboro;
            numUpDown_InputSize.Name = "numUpDown_InputSize";
            // 
            // cB_InputSize
            // 
            resources.ApplyResources(cB_InputSize, "cB_InputSize");
            cB_InputSize.Name = "cB_InputSize";
            cB_InputSize.UseVisualStyleBackColor = true;
            cB_InputSize.CheckedChanged += new System.EventHandler(cB_InputSize_CheckedChanged_1);
            // 
            // lb_bytes1
            // 
            resources.ApplyResources(lb_bytes1, "lb_bytes1");
            lb_bytes1.Name = "lb_bytes1";
            // 
            // numUpDown_OutputSize
            // 
            resources.ApplyResources(numUpDown_OutputSize, "numUpDown_OutputSize");
            numUpDown_OutputSize.BackColor = System.Drawing.Color.Gainsboro;
            numUpDown_OutputSize.Name = "numUpDown_OutputSize";
            // 
            // cB_OutputSize
            // 
            resources.ApplyResources(cB_OutputSize, "cB_OutputSize");
            cB_OutputSize.Name = "cB_OutputSize";
            cB_OutputSize.UseVisualStyleBackColor = true;
            cB_OutputSize.CheckedChanged += new System.EventHandler(cB_OutputSize_CheckedChanged_1);
            // 
            // lb_OverwriteMailboxSize
            // 
            resources.ApplyResources(lb_OverwriteMailboxSize, "lb_OverwriteMailboxSize");
            lb_OverwriteMailboxSize.Name = "lb_OverwriteMailboxSize";
            // 
            // lb_ms5
            // 
            resources.ApplyResources(lb_ms5, "lb_ms5");
            lb_ms5.Name = "lb_ms5";
            // 
            // lb_ms4
            // 
            resources.ApplyResources(lb_ms4, "lb_ms4");
            lb_ms4.Name = "lb_ms4";
            // 
            // lb_ms3
            // 
            resources.ApplyResources(lb_ms3, "lb_ms3");
            lb_ms3.Name = "lb_ms3";
            // 
            // lb_OpSafeOp
            // 
            resources.ApplyResources(lb_OpSafeOp, "lb_OpSafeOp");
            lb_OpSafeOp.Name = "lb_OpSafeOp";
            // 
            // lb_BacktoPreOp
            // 
            resources.ApplyResources(lb_BacktoPreOp, "lb_BacktoPreOp");
            lb_BacktoPreOp.Name = "lb_BacktoPreOp";
            // 
            // numUpDown_OpSafeOp
            // 
            resources.ApplyResources(numUpDown_OpSafeOp, "numUpDown_OpSafeOp");
            numUpDown_OpSafeOp.Name = "numUpDown_OpSafeOp";
            // 
            // numUpDown_BacktoPreOp
            // 
            resources.ApplyResources(numUpDown_BacktoPreOp, "numUpDown_BacktoPreOp");
            numUpDown_BacktoPreOp.Name = "numUpDown_BacktoPreOp";
            // 
            // numUpDown_PreOpSafeOp
            // 
            resources.ApplyResources(numUpDown_PreOpSafeOp, "numUpDown_PreOpSafeOp");
            numUpDown_PreOpSafeOp.Name = "numUpDown_PreOpSafeOp";
            // 
            // lb_InitPreOp
            // 
            resources.ApplyResources(lb_InitPreOp, "lb_InitPreOp");
            lb_InitPreOp.Name = "lb_InitPreOp";
            // 
            // lb_ms2
            // 
            resources.ApplyResources(lb_ms2, "lb_ms2");
            lb_ms2.Name = "lb_ms2";
            // 
            // lb_ms1
            // 
            resources.ApplyResources(lb_ms1, "lb_ms1");
            lb_ms1.Name = "lb_ms1";
            // 
            // numUpDown_InitPreOp
            // 
            resources.ApplyResources(numUpDown_InitPreOp, "numUpDown_InitPreOp");
            numUpDown_InitPreOp.Name = "numUpDown_InitPreOp";
            // 
            // lb_PreOpSafeOp
            // 
            resources.ApplyResources(lb_PreOpSafeOp, "lb_PreOpSafeOp");
            lb_PreOpSafeOp.Name = "lb_PreOpSafeOp";
            // 
            // UpDown_SDOAccess
            // 
            resources.ApplyResources(UpDown_SDOAccess, "UpDown_SDOAccess");
            UpDown_SDOAccess.Name = "UpDown_SDOAccess";
            // 
            // lb_SDOAccess
            // 
            resources.ApplyResources(lb_SDOAccess, "lb_SDOAccess");
            lb_SDOAccess.Name = "lb_SDOAccess";
            // 
            // lb_Timeouts
            // 
            resources.ApplyResources(lb_Timeouts, "lb_Timeouts");
            lb_Timeouts.Name = "lb_Timeouts";
            // 
            // cB_DisableLRW
            // 
            resources.ApplyResources(cB_DisableLRW, "cB_DisableLRW");
            cB_DisableLRW.Name = "cB_DisableLRW";
            cB_DisableLRW.UseVisualStyleBackColor = true;
            // 
            // lb_ProcessDataMode
            // 
            resources.ApplyResources(lb_ProcessDataMode, "lb_ProcessDataMode");
            lb_ProcessDataMode.Name = "lb_ProcessDataMode";
            // 
            // cB_CheckSerialNumber
            // 
            resources.ApplyResources(cB_CheckSerialNumber, "cB_CheckSerialNumber");
            cB_CheckSerialNumber.Name = "cB_CheckSerialNumber";
            cB_CheckSerialNumber.UseVisualStyleBackColor = true;
            // 
            // cB_CheckRevisionNumber
            // 
            resources.ApplyResources(cB_CheckRevisionNumber, "cB_CheckRevisionNumber");
            cB_CheckRevisionNumber.Name = "cB_CheckRevisionNumber";
            cB_CheckRevisionNumber.UseVisualStyleBackColor = true;
            cB_CheckRevisionNumber.CheckedChanged += new System.EventHandler(cB_CheckRevisionNumber_CheckedChanged);
            // 
            // cB_CheckProductCode
            // 
            resources.ApplyResources(cB_CheckProductCode, "cB_CheckProductCode");
            cB_CheckProductCode.Name = "cB_CheckProductCode";
            cB_CheckProductCode.UseVisualStyleBackColor = true;
            // 
            // cB_CheckVenderID
            // 
            resources.ApplyResources(cB_CheckVenderID, "cB_CheckVenderID");
            cB_CheckVenderID.Name = "cB_CheckVenderID";
            cB_CheckVenderID.UseVisualStyleBackColor = true;
            // 
            // lb_StartupChecking
            // 
            resources.ApplyResources(lb_StartupChecking, "lb_StartupChecking");
            lb_StartupChecking.Name = "lb_StartupChecking";
            // 
            // cultureManager1
            // 
            cultureManager1.ManagedControl = this;
            cultureManager1.UICultureChanged += new Infralution.Localization.CultureManager.CultureChangedHandler(cultureManager1_UICultureChanged);
            // 
            // splashScreenManager
            // 
            splashScreenManager.ClosingDelay = 500;
            // 
            // SlaveConfigForm
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(tabControl);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            Name = "SlaveConfigForm";
            Load += new System.EventHandler(tabControl_SelectedIndexChanged);
            tabControl.ResumeLayout(false);
            tabPage_General.ResumeLayout(false);
            tabPage_General.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(numUpDown_NodeId)).EndInit();
            tabPage_PdoMapping.ResumeLayout(false);
            tableLayoutPanel2.ResumeLayout(false);
            tableLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(cellMergeTreeList_Output)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(repositoryItemCheckEdit1)).EndInit();
            panel2.ResumeLayout(false);
            panel2.PerformLayout();
            panel3.ResumeLayout(false);
            panel3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(cellMergeTreeList_Input)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(repositoryItemCheckEdit)).EndInit();
            tableLayoutPanel3.ResumeLayout(false);
            tabPage_IOMapping.ResumeLayout(false);
            tableLayoutPanel4.ResumeLayout(false);
            tableLayoutPanel4.PerformLayout();
            tableLayoutPanel5.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(IOMapping_TreeList)).EndInit();
            tabPage_InitCmd.ResumeLayout(false);
            tableLayoutPanel7.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(treeList_InitCmd)).EndInit();
            tableLayoutPanel9.ResumeLayout(false);
            tabPage_Para.ResumeLayout(false);
            tableLayoutPanel8.ResumeLayout(false);
            tableLayoutPanel10.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(treeList_Parameter)).EndInit();
            tableLayoutPanel12.ResumeLayout(false);
            tabPage_distributedClock.ResumeLayout(false);
            tableLayoutPanel6.ResumeLayout(false);
            panel5.ResumeLayout(false);
            panel5.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(cB_OperationMode.Properties)).EndInit();
            gB_Sync0User.ResumeLayout(false);
            gB_Sync0User.PerformLayout();
            gB_SyucUser.ResumeLayout(false);
            gB_SyucUser.PerformLayout();
            tabPage_AdvOptions.ResumeLayout(false);
            tableLayoutPanel11.ResumeLayout(false);
            panel7.ResumeLayout(false);
            panel7.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(cB_CheckRevNum.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(numUpDown_Cyclic)).EndInit();
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(numeUpDown_SMWatchdog)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(numeUpDown_PDIWatchdog)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(numUpDown_Multiplier)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(numUpDown_InputSize)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(numUpDown_OutputSize)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(numUpDown_OpSafeOp)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(numUpDown_BacktoPreOp)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(numUpDown_PreOpSafeOp)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(numUpDown_InitPreOp)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(UpDown_SDOAccess)).EndInit();
            ResumeLayout(false);
        }
        #endregion

        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage tabPage_General;
        private System.Windows.Forms.TabPage tabPage_PdoMapping;
        private System.Windows.Forms.TabPage tabPage_IOMapping;
        private System.Windows.Forms.TabPage tabPage_InitCmd;
        private System.Windows.Forms.TabPage tabPage_Para;
        private System.Windows.Forms.Label label_VerNum_Edit;
        private System.Windows.Forms.Label label_ProdCode_Edit;
        private System.Windows.Forms.Label label_Vendor_Edit;
        private System.Windows.Forms.Label label_Descr_Edit;
        private System.Windows.Forms.NumericUpDown numUpDown_NodeId;
        private System.Windows.Forms.Label label_VerNum;
        private System.Windows.Forms.Label label_ProdCode;
        private System.Windows.Forms.Label label_Vendor;
        private System.Windows.Forms.Label label_Descr;
        private System.Windows.Forms.Label label_UnitName;
        private System.Windows.Forms.Label label_NodeId;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.Label label17;
        private MergeCellTreeList.CellMergeTreeList cellMergeTreeList_Output;
        private MergeCellTreeList.CellMergeTreeList cellMergeTreeList_Input;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEdit1;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEdit;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn_Output_Name;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn_Output_Index;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn_Output_Length;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn_Input_Name;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn_Input_Index;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn_Input_Length;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel3;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn_Input_SectionName;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn_Output_SectionName;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private DevExpress.XtraEditors.SimpleButton btnPdoMappingDelete;
        private DevExpress.XtraEditors.SimpleButton btnPdoMappingEdit;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
        private DevExpress.XtraTreeList.TreeList IOMapping_TreeList;
        private DevExpress.XtraTreeList.Columns.TreeListColumn Variables_Name;
        private DevExpress.XtraTreeList.Columns.TreeListColumn Variables_Datatype;
        private DevExpress.XtraTreeList.Columns.TreeListColumn Variables_Offset;
        private DevExpress.XtraTreeList.Columns.TreeListColumn Variables_Size;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel5;
        private System.Windows.Forms.Label Variables;
        private DevExpress.XtraTreeList.Columns.TreeListColumn Variables_Variables;
        private DevExpress.XtraTreeList.Columns.TreeListColumn Variables_Comment;
        private System.Windows.Forms.Label lb_UnitName;
        private System.Windows.Forms.TabPage tabPage_distributedClock;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel6;
        private System.Windows.Forms.Panel panel5;
        private System.Windows.Forms.Label lb_CycleTime1;
        private System.Windows.Forms.CheckBox cB_SyncUnit0;
        private System.Windows.Forms.CheckBox cB_SyncUnit;
        private System.Windows.Forms.Label lb_OverwriteMode;
        private System.Windows.Forms.Label lb_SyncUnitCycle;
        private System.Windows.Forms.Label lb_OperationMode;
        private System.Windows.Forms.Label lb_DistributedClock;
        private System.Windows.Forms.Label lb_CycleTime2;
        private System.Windows.Forms.CheckBox cB_SyncUnit1;
        private System.Windows.Forms.Label lb_ShitTime1;
        private System.Windows.Forms.GroupBox gB_SyucUser;
        private System.Windows.Forms.RadioButton rB_UserDefined1;
        private System.Windows.Forms.RadioButton rB_SyncUnitCycle1;
        private System.Windows.Forms.GroupBox gB_Sync0User;
        private System.Windows.Forms.RadioButton rB_SyncUnitCycle2;
        private System.Windows.Forms.RadioButton rB_UserDefined2;
        private System.Windows.Forms.RadioButton rB_Sync0Cycle;
        private System.Windows.Forms.CheckBox cB_OverwriteMode;
        private System.Windows.Forms.TextBox tB_SyncUnitCycle;
        private System.Windows.Forms.Label lb_ShitTime2;
        private System.Windows.Forms.TextBox tB_ShiftTime2;
        private System.Windows.Forms.TextBox tB_UserDefined2;
        private System.Windows.Forms.TextBox tB_Sync0Cycle;
        private System.Windows.Forms.TextBox tB_SyncUnitCycle2;
        private System.Windows.Forms.TextBox tB_ShiftTime1;
        private System.Windows.Forms.TextBox tB_UserDefined1;
        private System.Windows.Forms.TextBox tB_SyncUnitCycle1;
        private System.Windows.Forms.Label lb_S0C_0us;
        private System.Windows.Forms.Label lb_SUC_0us;
        private System.Windows.Forms.Label lb_1000us;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel7;
        private DevExpress.XtraTreeList.TreeList treeList_InitCmd;
        private DevExpress.XtraTreeList.Columns.TreeListColumn InittreeList_Transition;
        private DevExpress.XtraTreeList.Columns.TreeListColumn InittreeList_Protocol;
        private DevExpress.XtraTreeList.Columns.TreeListColumn InittreeList_Index;
        private DevExpress.XtraTreeList.Columns.TreeListColumn InittreeList_Value;
        private DevExpress.XtraTreeList.Columns.TreeListColumn InittreeList_Comment;
        private DevExpress.XtraTreeList.Columns.TreeListColumn InittreeList_Access;
        private System.Windows.Forms.TabPage tabPage_AdvOptions;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel11;
        private System.Windows.Forms.Panel panel7;
        private System.Windows.Forms.CheckBox cB_CheckRevisionNumber;
        private System.Windows.Forms.CheckBox cB_CheckProductCode;
        private System.Windows.Forms.CheckBox cB_CheckVenderID;
        private System.Windows.Forms.Label lb_StartupChecking;
        private System.Windows.Forms.Label lb_ProcessDataMode;
        private System.Windows.Forms.CheckBox cB_CheckSerialNumber;
        private System.Windows.Forms.CheckBox cB_DisableLRW;
        private System.Windows.Forms.Label lb_SDOAccess;
        private System.Windows.Forms.Label lb_Timeouts;
        private System.Windows.Forms.NumericUpDown UpDown_SDOAccess;
        private DevExpress.XtraTreeList.Columns.TreeListColumn Variables_Key;
        private System.Windows.Forms.Label lb_ms5;
        private System.Windows.Forms.Label lb_ms4;
        private System.Windows.Forms.Label lb_ms3;
        private System.Windows.Forms.Label lb_OpSafeOp;
        private System.Windows.Forms.Label lb_BacktoPreOp;
        private System.Windows.Forms.NumericUpDown numUpDown_OpSafeOp;
        private System.Windows.Forms.NumericUpDown numUpDown_BacktoPreOp;
        private System.Windows.Forms.NumericUpDown numUpDown_PreOpSafeOp;
        private System.Windows.Forms.Label lb_InitPreOp;
        private System.Windows.Forms.Label lb_ms2;
        private System.Windows.Forms.Label lb_ms1;
        private System.Windows.Forms.NumericUpDown numUpDown_InitPreOp;
        private System.Windows.Forms.Label lb_PreOpSafeOp;
        private System.Windows.Forms.CheckBox cB_OutputSize;
        private System.Windows.Forms.Label lb_OverwriteMailboxSize;
        private System.Windows.Forms.NumericUpDown numUpDown_OutputSize;
        private System.Windows.Forms.Label lb_bytes2;
        private System.Windows.Forms.NumericUpDown numUpDown_InputSize;
        private System.Windows.Forms.CheckBox cB_InputSize;
        private System.Windows.Forms.Label lb_bytes1;
        private System.Windows.Forms.NumericUpDown numeUpDown_SMWatchdog;
        private System.Windows.Forms.NumericUpDown numeUpDown_PDIWatchdog;
        private System.Windows.Forms.NumericUpDown numUpDown_Multiplier;
        private System.Windows.Forms.CheckBox cB_SetSMWatchdog;
        private System.Windows.Forms.CheckBox cB_SetPDIWatchdog;
        private System.Windows.Forms.CheckBox cB_SetMultiplier;
        private System.Windows.Forms.Label lb_OverwriteWatchdog;
        private System.Windows.Forms.Label lb_ms6;
        private System.Windows.Forms.NumericUpDown numUpDown_Cyclic;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.RadioButton rB_StateChange;
        private System.Windows.Forms.RadioButton rB_Cyclic;
        private System.Windows.Forms.Label lb_MailboxMode;
        private System.Windows.Forms.CheckBox cB_PotentialReferenceClock;
        private System.Windows.Forms.Label lb_DistributedClocks;
        private Infralution.Localization.CultureManager cultureManager1;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeList_Section;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel9;
        private DevExpress.XtraEditors.SimpleButton btnInitCmdNew;
        private DevExpress.XtraEditors.SimpleButton btnInitCmdEdit;
        private DevExpress.XtraEditors.SimpleButton btnInitCmdDelete;
        private DevExpress.XtraEditors.ComboBoxEdit cB_CheckRevNum;
        private DevExpress.XtraEditors.ComboBoxEdit cB_OperationMode;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel8;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel10;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel12;
        private DevExpress.XtraTreeList.TreeList treeList_Parameter;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeList_ParaIndex;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeList_ParaName;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeList_ParaFlags;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeList_ParaType;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeList_ParaValue;
        private DevExpress.XtraEditors.SimpleButton btnParaAdd;
        private DevExpress.XtraEditors.SimpleButton btnParaDelete;
        private DevExpress.XtraEditors.SimpleButton btnParaUpload;
        private DevExpress.XtraEditors.SimpleButton btnAutoFillSymbol;
        private DevExpress.XtraEditors.SimpleButton btnClearSymbol;
        private DevExpress.XtraSplashScreen.SplashScreenManager splashScreenManager;
        private System.Windows.Forms.Label lb_InitCommands;
        private DevExpress.XtraEditors.SimpleButton btnInitCmdCopy;
        private DevExpress.XtraEditors.SimpleButton btnParaDownloadAll;
    }
}
