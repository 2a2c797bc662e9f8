namespace EIPBuilder.Parameter
{
    partial class EipParam
    {
        /// <summary>
        /// The page list on the left, the parameter tree with its Refresh and Set toolbar on the
        /// right; the tree's columns and rows are built per page by ShowTreeView.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EipParam));
            this.splitContainerControl = new DevExpress.XtraEditors.SplitContainerControl();
            this.paraTreeView = new System.Windows.Forms.TreeView();
            this.treeList = new MergeCellTreeList.CellMergeTreeList();
            this.repositoryItemComboBox_IP = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.repositoryItemButtonEdit = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.repositoryItemMemoEdit = new DevExpress.XtraEditors.Repository.RepositoryItemMemoEdit();
            this.repositoryItemTextEdit_ReadOnly = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.repositoryItemComboBox_On = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.repositoryItemComboBox_Key = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.repositoryItemTextEdit_IPMask = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.repositoryItemComboBox_TRAN_TYPE = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.repositoryItemComboBox_InFormat = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.repositoryItemComboBox_OutFormat = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.repositoryItemComboBox_PortEnable = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barManager = new DevExpress.XtraBars.BarManager(this.components);
            this.bar_Tools = new DevExpress.XtraBars.Bar();
            this.barButtonItem_Refresh = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem_Set = new DevExpress.XtraBars.BarButtonItem();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.cultureManager = new Infralution.Localization.CultureManager(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl)).BeginInit();
            this.splitContainerControl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.treeList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
            this.SuspendLayout();
            // 
            // splitContainerControl
            // 
            resources.ApplyResources(this.splitContainerControl, "splitContainerControl");
            this.splitContainerControl.CollapsePanel = DevExpress.XtraEditors.SplitCollapsePanel.Panel1;
            this.splitContainerControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainerControl.Name = "splitContainerControl";
            this.splitContainerControl.Panel1.Controls.Add(this.paraTreeView);
            this.splitContainerControl.Panel2.Controls.Add(this.treeList);
            this.splitContainerControl.Panel2.Controls.Add(this.barDockControlLeft);
            this.splitContainerControl.Panel2.Controls.Add(this.barDockControlRight);
            this.splitContainerControl.Panel2.Controls.Add(this.barDockControlBottom);
            this.splitContainerControl.Panel2.Controls.Add(this.barDockControlTop);
            this.splitContainerControl.SplitterPosition = 201;
            // 
            // paraTreeView
            // 
            this.paraTreeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.paraTreeView.HideSelection = false;
            this.paraTreeView.Name = "paraTreeView";
            this.paraTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.paraTreeView_AfterSelect);
            // 
            // treeList
            // 
            this.treeList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeList.Name = "treeList";
            this.treeList.OptionsCustomization.AllowColumnMoving = false;
            this.treeList.OptionsMenu.EnableColumnMenu = false;
            this.treeList.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemComboBox_IP,
            this.repositoryItemButtonEdit,
            this.repositoryItemMemoEdit,
            this.repositoryItemTextEdit_ReadOnly,
            this.repositoryItemComboBox_On,
            this.repositoryItemComboBox_Key,
            this.repositoryItemTextEdit_IPMask,
            this.repositoryItemComboBox_TRAN_TYPE,
            this.repositoryItemComboBox_InFormat,
            this.repositoryItemComboBox_OutFormat,
            this.repositoryItemComboBox_PortEnable});
            this.treeList.CustomNodeCellEdit += new DevExpress.XtraTreeList.GetCustomNodeCellEditEventHandler(this.treeList_CustomNodeCellEdit);
            this.treeList.CustomDrawNodeCell += new DevExpress.XtraTreeList.CustomDrawNodeCellEventHandler(this.treeList_CustomDrawNodeCell);
            this.treeList.CellValueChanged += new DevExpress.XtraTreeList.CellValueChangedEventHandler(this.treeList_CellValueChanged);
            this.treeList.ShowingEditor += new System.ComponentModel.CancelEventHandler(this.treeList_ShowingEditor);
            // 
            // repository items: the IP mode, on/off, key and port choices come from this form's
            // resources (treeList_ChangeLanguage fills them again for another language)
            // 
            this.repositoryItemComboBox_IP.Name = "repositoryItemComboBox_IP";
            this.repositoryItemComboBox_IP.Items.AddRange(new object[] { resources.GetString("repositoryItemComboBox_IP.Items"), resources.GetString("repositoryItemComboBox_IP.Items1"), resources.GetString("repositoryItemComboBox_IP.Items2") });
            this.repositoryItemComboBox_IP.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.repositoryItemButtonEdit.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph)});
            this.repositoryItemButtonEdit.Name = "repositoryItemButtonEdit";
            this.repositoryItemButtonEdit.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.repositoryItemMemoEdit.Name = "repositoryItemMemoEdit";
            this.repositoryItemMemoEdit.ReadOnly = true;
            this.repositoryItemTextEdit_ReadOnly.Name = "repositoryItemTextEdit_ReadOnly";
            this.repositoryItemTextEdit_ReadOnly.ReadOnly = true;
            this.repositoryItemComboBox_On.Name = "repositoryItemComboBox_On";
            this.repositoryItemComboBox_On.Items.AddRange(new object[] { resources.GetString("repositoryItemComboBox_On.Items"), resources.GetString("repositoryItemComboBox_On.Items1") });
            this.repositoryItemComboBox_On.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.repositoryItemComboBox_Key.Name = "repositoryItemComboBox_Key";
            this.repositoryItemComboBox_Key.Items.AddRange(new object[] { resources.GetString("repositoryItemComboBox_Key.Items"), resources.GetString("repositoryItemComboBox_Key.Items1"), resources.GetString("repositoryItemComboBox_Key.Items2") });
            this.repositoryItemComboBox_Key.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.repositoryItemTextEdit_IPMask.Mask.EditMask = "(25[0-5]|2[0-4][0-9]|1[0-9]{2}|[1-9]?[0-9])(\\.(25[0-5]|2[0-4][0-9]|1[0-9]{2}|[1-9]?[0-9])){3}";
            this.repositoryItemTextEdit_IPMask.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
            this.repositoryItemTextEdit_IPMask.Name = "repositoryItemTextEdit_IPMask";
            this.repositoryItemComboBox_TRAN_TYPE.Name = "repositoryItemComboBox_TRAN_TYPE";
            this.repositoryItemComboBox_TRAN_TYPE.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.repositoryItemComboBox_InFormat.Name = "repositoryItemComboBox_InFormat";
            this.repositoryItemComboBox_InFormat.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.repositoryItemComboBox_OutFormat.Name = "repositoryItemComboBox_OutFormat";
            this.repositoryItemComboBox_OutFormat.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.repositoryItemComboBox_PortEnable.Name = "repositoryItemComboBox_PortEnable";
            this.repositoryItemComboBox_PortEnable.Items.AddRange(new object[] { resources.GetString("repositoryItemComboBox_PortEnable.Items"), resources.GetString("repositoryItemComboBox_PortEnable.Items1") });
            this.repositoryItemComboBox_PortEnable.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            // 
            // barManager
            // 
            this.barManager.AllowCustomization = false;
            this.barManager.AllowShowToolbarsPopup = false;
            this.barManager.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.bar_Tools});
            this.barManager.DockControls.Add(this.barDockControlTop);
            this.barManager.DockControls.Add(this.barDockControlBottom);
            this.barManager.DockControls.Add(this.barDockControlLeft);
            this.barManager.DockControls.Add(this.barDockControlRight);
            this.barManager.Form = this.splitContainerControl.Panel2;
            this.barManager.Images = this.imageList;
            this.barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.barButtonItem_Refresh,
            this.barButtonItem_Set});
            this.barManager.MaxItemId = 2;
            // 
            // bar_Tools
            // 
            this.bar_Tools.BarName = "Tools";
            this.bar_Tools.DockCol = 0;
            this.bar_Tools.DockRow = 0;
            this.bar_Tools.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar_Tools.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem_Refresh),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem_Set)});
            this.bar_Tools.OptionsBar.AllowQuickCustomization = false;
            this.bar_Tools.OptionsBar.DrawDragBorder = false;
            this.bar_Tools.OptionsBar.UseWholeRow = true;
            this.bar_Tools.Text = "Tools";
            // 
            // barButtonItem_Refresh
            // 
            resources.ApplyResources(this.barButtonItem_Refresh, "barButtonItem_Refresh");
            this.barButtonItem_Refresh.Id = 0;
            this.barButtonItem_Refresh.Name = "barButtonItem_Refresh";
            this.barButtonItem_Refresh.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItem_Refresh_ItemClick);
            // 
            // barButtonItem_Set
            // 
            resources.ApplyResources(this.barButtonItem_Set, "barButtonItem_Set");
            this.barButtonItem_Set.Id = 1;
            this.barButtonItem_Set.Name = "barButtonItem_Set";
            this.barButtonItem_Set.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItem_Set_ItemClick);
            // 
            // imageList
            // 
            this.imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageList.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // cultureManager
            // 
            this.cultureManager.ManagedControl = this;
            this.cultureManager.UICultureChanged += new Infralution.Localization.CultureManager.CultureChangedHandler(this.cultureManager_UICultureChanged);
            // 
            // EipParam
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(784, 461);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Controls.Add(this.splitContainerControl);
            this.Name = "EipParam";
            resources.ApplyResources(this, "$this");
            this.Load += new System.EventHandler(this.EIPParam_Load);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl)).EndInit();
            this.splitContainerControl.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.treeList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
