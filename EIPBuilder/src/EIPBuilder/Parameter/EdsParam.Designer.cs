namespace EIPBuilder.Parameter
{
    partial class EdsParam
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EdsParam));
            this.splitContainerControl1 = new DevExpress.XtraEditors.SplitContainerControl();
            this.treeView = new System.Windows.Forms.TreeView();
            this.treeList = new DevExpress.XtraTreeList.TreeList();
            this.treeListColumn_No = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn_Attr = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn_Name = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn_Value = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn_Unit = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.repositoryItemComboBox = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barManager = new DevExpress.XtraBars.BarManager(this.components);
            this.bar1 = new DevExpress.XtraBars.Bar();
            this.barButtonItem_Upload = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem_Download = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem_Default = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem_Import = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem_Export = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem1 = new DevExpress.XtraBars.BarButtonItem();
            this.bar2 = new DevExpress.XtraBars.Bar();
            this.barStaticItem_default = new DevExpress.XtraBars.BarStaticItem();
            this.barStaticItem_max = new DevExpress.XtraBars.BarStaticItem();
            this.barStaticItem_min = new DevExpress.XtraBars.BarStaticItem();
            this.barStaticItem_helpStr = new DevExpress.XtraBars.BarStaticItem();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.cultureManager = new Infralution.Localization.CultureManager(this.components);
            this.splashScreenManager = new DevExpress.XtraSplashScreen.SplashScreenManager(this, typeof(global::EIPBuilder.EIP.MyWaitForm), true, true);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1)).BeginInit();
            this.splitContainerControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.treeList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
            this.SuspendLayout();
            // 
            // splitContainerControl1
            // 
            this.splitContainerControl1.CollapsePanel = DevExpress.XtraEditors.SplitCollapsePanel.Panel1;
            resources.ApplyResources(this.splitContainerControl1, "splitContainerControl1");
            this.splitContainerControl1.Name = "splitContainerControl1";
            this.splitContainerControl1.Panel1.Controls.Add(this.treeView);
            resources.ApplyResources(this.splitContainerControl1.Panel1, "splitContainerControl1.Panel1");
            this.splitContainerControl1.Panel2.Controls.Add(this.treeList);
            this.splitContainerControl1.Panel2.Controls.Add(this.barDockControlLeft);
            this.splitContainerControl1.Panel2.Controls.Add(this.barDockControlRight);
            this.splitContainerControl1.Panel2.Controls.Add(this.barDockControlBottom);
            this.splitContainerControl1.Panel2.Controls.Add(this.barDockControlTop);
            resources.ApplyResources(this.splitContainerControl1.Panel2, "splitContainerControl1.Panel2");
            this.splitContainerControl1.SplitterPosition = 201;
            // 
            // treeView
            // 
            resources.ApplyResources(this.treeView, "treeView");
            this.treeView.Name = "treeView";
            this.treeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView_AfterSelect);
            // 
            // treeList
            // 
            this.treeList.Appearance.HeaderPanel.Options.UseTextOptions = true;
            this.treeList.Appearance.HeaderPanel.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.treeList.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.treeListColumn_No,
            this.treeListColumn_Attr,
            this.treeListColumn_Name,
            this.treeListColumn_Value,
            this.treeListColumn_Unit});
            resources.ApplyResources(this.treeList, "treeList");
            this.treeList.Name = "treeList";
            this.treeList.OptionsCustomization.AllowBandMoving = false;
            this.treeList.OptionsCustomization.AllowColumnMoving = false;
            this.treeList.OptionsCustomization.AllowQuickHideColumns = false;
            this.treeList.OptionsFilter.AllowColumnMRUFilterList = false;
            this.treeList.OptionsMenu.EnableColumnMenu = false;
            this.treeList.OptionsMenu.EnableFooterMenu = false;
            this.treeList.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemComboBox});
            this.treeList.CustomNodeCellEdit += new DevExpress.XtraTreeList.GetCustomNodeCellEditEventHandler(this.treeList_CustomNodeCellEdit);
            this.treeList.FocusedNodeChanged += new DevExpress.XtraTreeList.FocusedNodeChangedEventHandler(this.treeList_FocusedNodeChanged);
            this.treeList.ShownEditor += new System.EventHandler(this.treeList_ShownEditor);
            this.treeList.CustomDrawNodeCell += new DevExpress.XtraTreeList.CustomDrawNodeCellEventHandler(this.treeList_CustomDrawNodeCell);
            this.treeList.CellValueChanged += new DevExpress.XtraTreeList.CellValueChangedEventHandler(this.treeList_CellValueChanged);
            this.treeList.ShowingEditor += new System.ComponentModel.CancelEventHandler(this.treeList_ShowingEditor);
            // 
            // treeListColumn_No
            // 
            resources.ApplyResources(this.treeListColumn_No, "treeListColumn_No");
            this.treeListColumn_No.FieldName = "No.";
            this.treeListColumn_No.Name = "treeListColumn_No";
            this.treeListColumn_No.OptionsColumn.AllowEdit = false;
            this.treeListColumn_No.OptionsColumn.ReadOnly = true;
            // 
            // treeListColumn_Attr
            // 
            resources.ApplyResources(this.treeListColumn_Attr, "treeListColumn_Attr");
            this.treeListColumn_Attr.FieldName = "Attribute";
            this.treeListColumn_Attr.Name = "treeListColumn_Attr";
            this.treeListColumn_Attr.OptionsColumn.AllowEdit = false;
            this.treeListColumn_Attr.OptionsColumn.ReadOnly = true;
            // 
            // treeListColumn_Name
            // 
            resources.ApplyResources(this.treeListColumn_Name, "treeListColumn_Name");
            this.treeListColumn_Name.FieldName = "Name";
            this.treeListColumn_Name.Name = "treeListColumn_Name";
            this.treeListColumn_Name.OptionsColumn.AllowEdit = false;
            this.treeListColumn_Name.OptionsColumn.ReadOnly = true;
            // 
            // treeListColumn_Value
            // 
            resources.ApplyResources(this.treeListColumn_Value, "treeListColumn_Value");
            this.treeListColumn_Value.FieldName = "Value";
            this.treeListColumn_Value.Name = "treeListColumn_Value";
            this.treeListColumn_Value.ShowButtonMode = DevExpress.XtraTreeList.ShowButtonModeEnum.ShowAlways;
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
            // barManager
            // 
            this.barManager.AllowCustomization = false;
            this.barManager.AllowShowToolbarsPopup = false;
            this.barManager.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.bar1,
            this.bar2});
            this.barManager.DockControls.Add(this.barDockControlTop);
            this.barManager.DockControls.Add(this.barDockControlBottom);
            this.barManager.DockControls.Add(this.barDockControlLeft);
            this.barManager.DockControls.Add(this.barDockControlRight);
            this.barManager.Form = this.splitContainerControl1.Panel2;
            this.barManager.Images = this.imageList;
            this.barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.barButtonItem_Upload,
            this.barButtonItem_Download,
            this.barButtonItem_Default,
            this.barStaticItem_default,
            this.barStaticItem_max,
            this.barStaticItem_min,
            this.barStaticItem_helpStr,
            this.barButtonItem_Export,
            this.barButtonItem_Import,
            this.barButtonItem1});
            this.barManager.MaxItemId = 14;
            this.barManager.StatusBar = this.bar2;
            // 
            // bar1
            // 
            this.bar1.BarName = "Tools";
            this.bar1.DockCol = 0;
            this.bar1.DockRow = 0;
            this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem_Upload),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem_Download),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem_Default, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem_Import, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem_Export)});
            this.bar1.OptionsBar.AllowQuickCustomization = false;
            this.bar1.OptionsBar.AutoPopupMode = DevExpress.XtraBars.BarAutoPopupMode.None;
            this.bar1.OptionsBar.DisableCustomization = true;
            this.bar1.OptionsBar.DrawDragBorder = false;
            this.bar1.OptionsBar.UseWholeRow = true;
            resources.ApplyResources(this.bar1, "bar1");
            // 
            // barButtonItem_Upload
            // 
            resources.ApplyResources(this.barButtonItem_Upload, "barButtonItem_Upload");
            this.barButtonItem_Upload.Id = 0;
            this.barButtonItem_Upload.ImageIndex = 0;
            this.barButtonItem_Upload.Name = "barButtonItem_Upload";
            this.barButtonItem_Upload.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu;
            this.barButtonItem_Upload.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItem_Upload_ItemClick);
            // 
            // barButtonItem_Download
            // 
            resources.ApplyResources(this.barButtonItem_Download, "barButtonItem_Download");
            this.barButtonItem_Download.Id = 1;
            this.barButtonItem_Download.ImageIndex = 1;
            this.barButtonItem_Download.Name = "barButtonItem_Download";
            this.barButtonItem_Download.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu;
            this.barButtonItem_Download.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItem_Download_ItemClick);
            // 
            // barButtonItem_Default
            // 
            resources.ApplyResources(this.barButtonItem_Default, "barButtonItem_Default");
            this.barButtonItem_Default.Id = 2;
            this.barButtonItem_Default.Name = "barButtonItem_Default";
            this.barButtonItem_Default.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItem_Default_ItemClick);
            // 
            // barButtonItem_Import
            // 
            resources.ApplyResources(this.barButtonItem_Import, "barButtonItem_Import");
            this.barButtonItem_Import.Id = 12;
            this.barButtonItem_Import.ImageIndex = 3;
            this.barButtonItem_Import.Name = "barButtonItem_Import";
            this.barButtonItem_Import.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItem_Import_ItemClick);
            // 
            // barButtonItem_Export
            // 
            resources.ApplyResources(this.barButtonItem_Export, "barButtonItem_Export");
            this.barButtonItem_Export.Id = 11;
            this.barButtonItem_Export.ImageIndex = 2;
            this.barButtonItem_Export.Name = "barButtonItem_Export";
            this.barButtonItem_Export.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItem_Export_ItemClick);
            // 
            // barButtonItem1
            // 
            resources.ApplyResources(this.barButtonItem1, "barButtonItem1");
            this.barButtonItem1.Id = 13;
            this.barButtonItem1.Name = "barButtonItem1";
            // 
            // bar2
            // 
            this.bar2.BarName = "Custom 3";
            this.bar2.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Bottom;
            this.bar2.DockCol = 0;
            this.bar2.DockRow = 0;
            this.bar2.DockStyle = DevExpress.XtraBars.BarDockStyle.Bottom;
            this.bar2.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barStaticItem_default),
            new DevExpress.XtraBars.LinkPersistInfo(this.barStaticItem_max),
            new DevExpress.XtraBars.LinkPersistInfo(this.barStaticItem_min),
            new DevExpress.XtraBars.LinkPersistInfo(this.barStaticItem_helpStr)});
            this.bar2.OptionsBar.AllowQuickCustomization = false;
            this.bar2.OptionsBar.DrawDragBorder = false;
            this.bar2.OptionsBar.MultiLine = true;
            this.bar2.OptionsBar.UseWholeRow = true;
            resources.ApplyResources(this.bar2, "bar2");
            // 
            // barStaticItem_default
            // 
            this.barStaticItem_default.AutoSize = DevExpress.XtraBars.BarStaticItemSize.Spring;
            this.barStaticItem_default.Id = 4;
            this.barStaticItem_default.Name = "barStaticItem_default";
            this.barStaticItem_default.TextAlignment = System.Drawing.StringAlignment.Near;
            // 
            // barStaticItem_max
            // 
            this.barStaticItem_max.AutoSize = DevExpress.XtraBars.BarStaticItemSize.Spring;
            this.barStaticItem_max.Id = 5;
            this.barStaticItem_max.Name = "barStaticItem_max";
            this.barStaticItem_max.TextAlignment = System.Drawing.StringAlignment.Near;
            // 
            // barStaticItem_min
            // 
            this.barStaticItem_min.AutoSize = DevExpress.XtraBars.BarStaticItemSize.Spring;
            this.barStaticItem_min.Id = 7;
            this.barStaticItem_min.Name = "barStaticItem_min";
            this.barStaticItem_min.TextAlignment = System.Drawing.StringAlignment.Near;
            // 
            // barStaticItem_helpStr
            // 
            this.barStaticItem_helpStr.AutoSize = DevExpress.XtraBars.BarStaticItemSize.Spring;
            this.barStaticItem_helpStr.Id = 10;
            this.barStaticItem_helpStr.Name = "barStaticItem_helpStr";
            this.barStaticItem_helpStr.TextAlignment = System.Drawing.StringAlignment.Near;
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "");
            this.imageList.Images.SetKeyName(1, "");
            this.imageList.Images.SetKeyName(2, "");
            this.imageList.Images.SetKeyName(3, "");
            // 
            // cultureManager
            // 
            this.cultureManager.ManagedControl = this;
            this.cultureManager.UICultureChanged += new Infralution.Localization.CultureManager.CultureChangedHandler(this.cultureManager_UICultureChanged);
            // 
            // splashScreenManager
            // 
            this.splashScreenManager.ClosingDelay = 500;
            // 
            // EdsParam
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainerControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EdsParam";
            this.VisibleChanged += new System.EventHandler(this.ParaEdit_VisibleChanged);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1)).EndInit();
            this.splitContainerControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.treeList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraTreeList.TreeList treeList;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn_No;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn_Attr;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn_Name;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn_Value;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox repositoryItemComboBox;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn_Unit;
        private System.Windows.Forms.TreeView treeView;
        private DevExpress.XtraEditors.SplitContainerControl splitContainerControl1;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarManager barManager;
        private DevExpress.XtraBars.Bar bar1;
        private DevExpress.XtraBars.BarButtonItem barButtonItem_Upload;
        private DevExpress.XtraBars.BarButtonItem barButtonItem_Download;
        private DevExpress.XtraBars.BarButtonItem barButtonItem_Default;
        private Infralution.Localization.CultureManager cultureManager;
        private System.Windows.Forms.ImageList imageList;
        private DevExpress.XtraSplashScreen.SplashScreenManager splashScreenManager;
        private DevExpress.XtraBars.Bar bar2;
        private DevExpress.XtraBars.BarStaticItem barStaticItem_default;
        private DevExpress.XtraBars.BarStaticItem barStaticItem_max;
        private DevExpress.XtraBars.BarStaticItem barStaticItem_min;
        private DevExpress.XtraBars.BarStaticItem barStaticItem_helpStr;
        private DevExpress.XtraBars.BarButtonItem barButtonItem_Import;
        private DevExpress.XtraBars.BarButtonItem barButtonItem_Export;
        private DevExpress.XtraBars.BarButtonItem barButtonItem1;
    }
}
