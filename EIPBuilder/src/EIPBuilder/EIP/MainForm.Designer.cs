namespace EIPBuilder.EIP
{
	public partial class MainForm : DevExpress.XtraEditors.XtraForm, IMainForm_Subject
	{
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
			this.splashScreenManager = new DevExpress.XtraSplashScreen.SplashScreenManager(this, typeof(MyWaitForm), true, true);
			this.BottomToolStripPanel = new System.Windows.Forms.ToolStripPanel();
			this.TopToolStripPanel = new System.Windows.Forms.ToolStripPanel();
			this.RightToolStripPanel = new System.Windows.Forms.ToolStripPanel();
			this.LeftToolStripPanel = new System.Windows.Forms.ToolStripPanel();
			this.ContentPanel = new System.Windows.Forms.ToolStripContentPanel();
			this.cultureManager = new Infralution.Localization.CultureManager(this.components);
			this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.documentManager = new DevExpress.XtraBars.Docking2010.DocumentManager(this.components);
			this.barAndDockingController = new DevExpress.XtraBars.BarAndDockingController(this.components);
			this.barManager = new DevExpress.XtraBars.BarManager(this.components);
			this.standToolbar = new DevExpress.XtraBars.Bar();
			this.Menu_New = new DevExpress.XtraBars.BarButtonItem();
			this.Menu_Open = new DevExpress.XtraBars.BarButtonItem();
			this.Menu_Save = new DevExpress.XtraBars.BarButtonItem();
			this.Menu_Help1 = new DevExpress.XtraBars.BarButtonItem();
			this.bar_Main = new DevExpress.XtraBars.Bar();
			this.Menu_File = new DevExpress.XtraBars.BarSubItem();
			this.Menu_Close = new DevExpress.XtraBars.BarButtonItem();
			this.Menu_SaveAs = new DevExpress.XtraBars.BarButtonItem();
			this.Menu_PrintScreen = new DevExpress.XtraBars.BarButtonItem();
			this.Menu_Exit = new DevExpress.XtraBars.BarButtonItem();
			this.Menu_Edit = new DevExpress.XtraBars.BarSubItem();
			this.Menu_Cut = new DevExpress.XtraBars.BarButtonItem();
			this.Menu_Copy = new DevExpress.XtraBars.BarButtonItem();
			this.Menu_Paste = new DevExpress.XtraBars.BarButtonItem();
			this.Menu_Delete = new DevExpress.XtraBars.BarButtonItem();
			this.Menu_View = new DevExpress.XtraBars.BarSubItem();
			this.Menu_StandToolbar = new DevExpress.XtraBars.BarCheckItem();
			this.Menu_EditToolbar = new DevExpress.XtraBars.BarCheckItem();
			this.Menu_DevToolbar = new DevExpress.XtraBars.BarCheckItem();
			this.Menu_CommToolbar = new DevExpress.XtraBars.BarCheckItem();
			this.Menu_OutputWindow = new DevExpress.XtraBars.BarCheckItem();
			this.barButtonItem_ConnectionWindow = new DevExpress.XtraBars.BarCheckItem();
			this.barButtonItem_CheckingWindow = new DevExpress.XtraBars.BarCheckItem();
			this.Menu_Tool = new DevExpress.XtraBars.BarSubItem();
			this.Menu_CommSetting = new DevExpress.XtraBars.BarButtonItem();
			this.Menu_IPSetting = new DevExpress.XtraBars.BarButtonItem();
			this.Menu_PingTest = new DevExpress.XtraBars.BarButtonItem();
			this.Menu_PerformTest = new DevExpress.XtraBars.BarButtonItem();
			this.Menu_EDSBuilder = new DevExpress.XtraBars.BarButtonItem();
			this.Menu_EDSImporter = new DevExpress.XtraBars.BarButtonItem();
			this.Menu_NWList = new DevExpress.XtraBars.BarButtonItem();
			this.Menu_Language = new DevExpress.XtraBars.BarSubItem();
			this.Menu_zhCN = new DevExpress.XtraBars.BarButtonItem();
			this.Menu_zhTW = new DevExpress.XtraBars.BarButtonItem();
			this.Menu_enUS = new DevExpress.XtraBars.BarButtonItem();
			this.Menu_Operate = new DevExpress.XtraBars.BarSubItem();
			this.Menu_ExportENI = new DevExpress.XtraBars.BarButtonItem();
			this.Menu_ScanNW = new DevExpress.XtraBars.BarButtonItem();
			this.Menu_Check = new DevExpress.XtraBars.BarButtonItem();
			this.Menu_Diagnose = new DevExpress.XtraBars.BarButtonItem();
			this.Menu_Uploader = new DevExpress.XtraBars.BarButtonItem();
			this.Menu_Downloader = new DevExpress.XtraBars.BarButtonItem();
			this.Menu_OnlineMode = new DevExpress.XtraBars.BarCheckItem();
			this.Menu_Help = new DevExpress.XtraBars.BarSubItem();
			this.Menu_About = new DevExpress.XtraBars.BarButtonItem();
			this.Menu_RevHist = new DevExpress.XtraBars.BarButtonItem();
			this.barSubItem_Skin = new DevExpress.XtraBars.BarSubItem();
			this.bar_Status = new DevExpress.XtraBars.Bar();
			this.editToolbar = new DevExpress.XtraBars.Bar();
			this.devToolbar = new DevExpress.XtraBars.Bar();
			this.Menu_OnlineModeEdit = new DevExpress.XtraBars.BarCheckItem();
			this.Menu_OnlineDownload = new DevExpress.XtraBars.BarButtonItem();
			this.commToolbar = new DevExpress.XtraBars.Bar();
			this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
			this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
			this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
			this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
			this.dockManager = new DevExpress.XtraBars.Docking.DockManager(this.components);
			this.imageList_Menu = new System.Windows.Forms.ImageList(this.components);
			this.Menu_Workspace = new DevExpress.XtraBars.BarSubItem();
			this.Menu_TabSwitch = new DevExpress.XtraBars.BarButtonItem();
			this.Menu_TileVert = new DevExpress.XtraBars.BarButtonItem();
			this.Menu_TileHori = new DevExpress.XtraBars.BarButtonItem();
			this.Menu_Layout = new DevExpress.XtraBars.BarSubItem();
			this.Menu_SaveLayout = new DevExpress.XtraBars.BarButtonItem();
			this.Menu_DefaultLayout = new DevExpress.XtraBars.BarButtonItem();
			this.Menu_DeleteLayout = new DevExpress.XtraBars.BarButtonItem();
			this.iPaintStyle = new DevExpress.XtraBars.BarSubItem();
			this.tabbedView1 = new DevExpress.XtraBars.Docking2010.Views.Tabbed.TabbedView(this.components);
			this.saveENIFileDialog = new System.Windows.Forms.SaveFileDialog();
			((System.ComponentModel.ISupportInitialize)(this.documentManager)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.barAndDockingController)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dockManager)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tabbedView1)).BeginInit();
			this.SuspendLayout();
			// 
			// splashScreenManager
			// 
			this.splashScreenManager.ClosingDelay = 500;
			// 
			// BottomToolStripPanel
			// 
			resources.ApplyResources(this.BottomToolStripPanel, "BottomToolStripPanel");
			this.BottomToolStripPanel.Name = "BottomToolStripPanel";
			this.BottomToolStripPanel.Orientation = System.Windows.Forms.Orientation.Horizontal;
			this.BottomToolStripPanel.RowMargin = new System.Windows.Forms.Padding(3, 0, 0, 0);
			// 
			// TopToolStripPanel
			// 
			resources.ApplyResources(this.TopToolStripPanel, "TopToolStripPanel");
			this.TopToolStripPanel.Name = "TopToolStripPanel";
			this.TopToolStripPanel.Orientation = System.Windows.Forms.Orientation.Horizontal;
			this.TopToolStripPanel.RowMargin = new System.Windows.Forms.Padding(3, 0, 0, 0);
			// 
			// RightToolStripPanel
			// 
			resources.ApplyResources(this.RightToolStripPanel, "RightToolStripPanel");
			this.RightToolStripPanel.Name = "RightToolStripPanel";
			this.RightToolStripPanel.Orientation = System.Windows.Forms.Orientation.Horizontal;
			this.RightToolStripPanel.RowMargin = new System.Windows.Forms.Padding(3, 0, 0, 0);
			// 
			// LeftToolStripPanel
			// 
			resources.ApplyResources(this.LeftToolStripPanel, "LeftToolStripPanel");
			this.LeftToolStripPanel.Name = "LeftToolStripPanel";
			this.LeftToolStripPanel.Orientation = System.Windows.Forms.Orientation.Horizontal;
			this.LeftToolStripPanel.RowMargin = new System.Windows.Forms.Padding(3, 0, 0, 0);
			// 
			// ContentPanel
			// 
			resources.ApplyResources(this.ContentPanel, "ContentPanel");
			// 
			// cultureManager
			// 
			this.cultureManager.ManagedControl = this;
			this.cultureManager.UICultureChanged += new Infralution.Localization.CultureManager.CultureChangedHandler(this.cultureManager1_UICultureChanged);
			// 
			// saveFileDialog
			// 
			resources.ApplyResources(this.saveFileDialog, "saveFileDialog");
			// 
			// openFileDialog
			// 
			this.openFileDialog.FileName = "openFileDialog";
			resources.ApplyResources(this.openFileDialog, "openFileDialog");
			// 
			// documentManager
			// 
			this.documentManager.BarAndDockingController = this.barAndDockingController;
			this.documentManager.ContainerControl = this;
			this.documentManager.MenuManager = this.barManager;
			this.documentManager.View = this.tabbedView1;
			this.documentManager.ViewCollection.AddRange(new DevExpress.XtraBars.Docking2010.Views.BaseView[] {
            this.tabbedView1});
			// 
			// barAndDockingController
			// 
			this.barAndDockingController.PaintStyleName = "Skin";
			this.barAndDockingController.PropertiesBar.AllowLinkLighting = false;
			this.barAndDockingController.PropertiesBar.DefaultGlyphSize = new System.Drawing.Size(16, 16);
			this.barAndDockingController.PropertiesBar.DefaultLargeGlyphSize = new System.Drawing.Size(32, 32);
			// 
			// barManager
			// 
			this.barManager.AllowCustomization = false;
			this.barManager.AllowQuickCustomization = false;
			this.barManager.AllowShowToolbarsPopup = false;
			this.barManager.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.standToolbar,
            this.bar_Main,
            this.bar_Status,
            this.editToolbar,
            this.devToolbar,
            this.commToolbar});
			this.barManager.Controller = this.barAndDockingController;
			this.barManager.DockControls.Add(this.barDockControlTop);
			this.barManager.DockControls.Add(this.barDockControlBottom);
			this.barManager.DockControls.Add(this.barDockControlLeft);
			this.barManager.DockControls.Add(this.barDockControlRight);
			this.barManager.DockManager = this.dockManager;
			this.barManager.Form = this;
			this.barManager.Images = this.imageList_Menu;
			this.barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.Menu_File,
            this.Menu_Edit,
            this.Menu_View,
            this.Menu_Operate,
            this.Menu_Tool,
            this.Menu_Workspace,
            this.Menu_Help,
            this.Menu_New,
            this.Menu_Open,
            this.Menu_Close,
            this.Menu_Save,
            this.Menu_SaveAs,
            this.Menu_Exit,
            this.Menu_Cut,
            this.Menu_Copy,
            this.Menu_Paste,
            this.Menu_Delete,
            this.Menu_StandToolbar,
            this.Menu_EditToolbar,
            this.Menu_DevToolbar,
            this.Menu_CommToolbar,
            this.Menu_OutputWindow,
            this.Menu_ScanNW,
            this.Menu_Check,
            this.Menu_Uploader,
            this.Menu_Downloader,
            this.Menu_OnlineMode,
            this.Menu_CommSetting,
            this.Menu_IPSetting,
            this.Menu_PingTest,
            this.Menu_PerformTest,
            this.Menu_EDSBuilder,
            this.Menu_EDSImporter,
            this.Menu_Language,
            this.Menu_zhCN,
            this.Menu_zhTW,
            this.Menu_enUS,
            this.Menu_NWList,
            this.Menu_TileVert,
            this.Menu_TileHori,
            this.Menu_TabSwitch,
            this.Menu_About,
            this.Menu_Help1,
            this.iPaintStyle,
            this.Menu_SaveLayout,
            this.Menu_Layout,
            this.Menu_DefaultLayout,
            this.Menu_DeleteLayout,
            this.barSubItem_Skin,
            this.barButtonItem_ConnectionWindow,
            this.barButtonItem_CheckingWindow,
            this.Menu_RevHist,
            this.Menu_PrintScreen,
            this.Menu_ExportENI,
            this.Menu_OnlineModeEdit,
            this.Menu_OnlineDownload,
            this.Menu_Diagnose});
			this.barManager.MainMenu = this.bar_Main;
			this.barManager.MaxItemId = 111;
			this.barManager.StatusBar = this.bar_Status;
			// 
			// standToolbar
			// 
			this.standToolbar.BarName = "Tools";
			this.standToolbar.DockCol = 0;
			this.standToolbar.DockRow = 1;
			this.standToolbar.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
			this.standToolbar.FloatLocation = new System.Drawing.Point(314, 236);
			this.standToolbar.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.Menu_New),
            new DevExpress.XtraBars.LinkPersistInfo(this.Menu_Open),
            new DevExpress.XtraBars.LinkPersistInfo(this.Menu_Save),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.None, false, this.Menu_Help1, false)});
			this.standToolbar.OptionsBar.AllowQuickCustomization = false;
			this.standToolbar.OptionsBar.DisableClose = true;
			this.standToolbar.OptionsBar.DisableCustomization = true;
			resources.ApplyResources(this.standToolbar, "standToolbar");
			// 
			// Menu_New
			// 
			resources.ApplyResources(this.Menu_New, "Menu_New");
			this.Menu_New.Id = 7;
			this.Menu_New.ImageIndex = 0;
			this.Menu_New.Name = "Menu_New";
			this.Menu_New.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.Menu_New_ItemClick);
			// 
			// Menu_Open
			// 
			resources.ApplyResources(this.Menu_Open, "Menu_Open");
			this.Menu_Open.Id = 10;
			this.Menu_Open.ImageIndex = 1;
			this.Menu_Open.ItemShortcut = new DevExpress.XtraBars.BarShortcut(((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.O | System.Windows.Forms.Keys.Control))));
			this.Menu_Open.Name = "Menu_Open";
			this.Menu_Open.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.Menu_Open_ItemClick);
			// 
			// Menu_Save
			// 
			resources.ApplyResources(this.Menu_Save, "Menu_Save");
			this.Menu_Save.Id = 12;
			this.Menu_Save.ImageIndex = 3;
			this.Menu_Save.ItemShortcut = new DevExpress.XtraBars.BarShortcut(((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.S | System.Windows.Forms.Keys.Control))));
			this.Menu_Save.Name = "Menu_Save";
			this.Menu_Save.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.Menu_Save_ItemClick);
			// 
			// Menu_Help1
			// 
			resources.ApplyResources(this.Menu_Help1, "Menu_Help1");
			this.Menu_Help1.Id = 44;
			this.Menu_Help1.ImageIndex = 20;
			this.Menu_Help1.Name = "Menu_Help1";
			this.Menu_Help1.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.Menu_Help1_ItemClick);
			// 
			// bar_Main
			// 
			this.bar_Main.BarName = "Main menu";
			this.bar_Main.DockCol = 0;
			this.bar_Main.DockRow = 0;
			this.bar_Main.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
			this.bar_Main.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.Menu_File),
            new DevExpress.XtraBars.LinkPersistInfo(this.Menu_Edit),
            new DevExpress.XtraBars.LinkPersistInfo(this.Menu_View),
            new DevExpress.XtraBars.LinkPersistInfo(this.Menu_Tool),
            new DevExpress.XtraBars.LinkPersistInfo(this.Menu_Operate),
            new DevExpress.XtraBars.LinkPersistInfo(this.Menu_Help),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.None, false, this.barSubItem_Skin, false)});
			this.bar_Main.OptionsBar.MultiLine = true;
			this.bar_Main.OptionsBar.UseWholeRow = true;
			resources.ApplyResources(this.bar_Main, "bar_Main");
			// 
			// Menu_File
			// 
			resources.ApplyResources(this.Menu_File, "Menu_File");
			this.Menu_File.Id = 0;
			this.Menu_File.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.Menu_New),
            new DevExpress.XtraBars.LinkPersistInfo(this.Menu_Open),
            new DevExpress.XtraBars.LinkPersistInfo(this.Menu_Close),
            new DevExpress.XtraBars.LinkPersistInfo(this.Menu_Save, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.Menu_SaveAs),
            new DevExpress.XtraBars.LinkPersistInfo(this.Menu_PrintScreen, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.Menu_Exit, true)});
			this.Menu_File.MenuAppearance.HeaderItemAppearance.FontSizeDelta = ((int)(resources.GetObject("Menu_File.MenuAppearance.HeaderItemAppearance.FontSizeDelta")));
			this.Menu_File.MenuAppearance.HeaderItemAppearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("Menu_File.MenuAppearance.HeaderItemAppearance.FontStyleDelta")));
			this.Menu_File.MenuAppearance.HeaderItemAppearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("Menu_File.MenuAppearance.HeaderItemAppearance.GradientMode")));
			this.Menu_File.MenuAppearance.HeaderItemAppearance.Image = ((System.Drawing.Image)(resources.GetObject("Menu_File.MenuAppearance.HeaderItemAppearance.Image")));
			this.Menu_File.Name = "Menu_File";
			// 
			// Menu_Close
			// 
			resources.ApplyResources(this.Menu_Close, "Menu_Close");
			this.Menu_Close.Id = 11;
			this.Menu_Close.ImageIndex = 2;
			this.Menu_Close.Name = "Menu_Close";
			this.Menu_Close.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
			this.Menu_Close.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.Menu_Close_ItemClick);
			// 
			// Menu_SaveAs
			// 
			resources.ApplyResources(this.Menu_SaveAs, "Menu_SaveAs");
			this.Menu_SaveAs.Id = 13;
			this.Menu_SaveAs.ImageIndex = 4;
			this.Menu_SaveAs.ItemShortcut = new DevExpress.XtraBars.BarShortcut(((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.S | System.Windows.Forms.Keys.Control) 
            | System.Windows.Forms.Keys.Alt))));
			this.Menu_SaveAs.Name = "Menu_SaveAs";
			this.Menu_SaveAs.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.Menu_SaveAs_ItemClick);
			// 
			// Menu_PrintScreen
			// 
			resources.ApplyResources(this.Menu_PrintScreen, "Menu_PrintScreen");
			this.Menu_PrintScreen.Id = 101;
			this.Menu_PrintScreen.ImageIndex = 8;
			this.Menu_PrintScreen.ItemShortcut = new DevExpress.XtraBars.BarShortcut(((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.P | System.Windows.Forms.Keys.Control))));
			this.Menu_PrintScreen.Name = "Menu_PrintScreen";
			this.Menu_PrintScreen.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
			this.Menu_PrintScreen.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.Menu_PrintScreen_ItemClick);
			// 
			// Menu_Exit
			// 
			resources.ApplyResources(this.Menu_Exit, "Menu_Exit");
			this.Menu_Exit.Id = 14;
			this.Menu_Exit.ImageIndex = 5;
			this.Menu_Exit.ItemShortcut = new DevExpress.XtraBars.BarShortcut(((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.X | System.Windows.Forms.Keys.Alt))));
			this.Menu_Exit.Name = "Menu_Exit";
			this.Menu_Exit.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.Menu_Exit_ItemClick);
			// 
			// Menu_Edit
			// 
			resources.ApplyResources(this.Menu_Edit, "Menu_Edit");
			this.Menu_Edit.Id = 1;
			this.Menu_Edit.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.Menu_Cut),
            new DevExpress.XtraBars.LinkPersistInfo(this.Menu_Copy),
            new DevExpress.XtraBars.LinkPersistInfo(this.Menu_Paste),
            new DevExpress.XtraBars.LinkPersistInfo(this.Menu_Delete)});
			this.Menu_Edit.MenuAppearance.HeaderItemAppearance.FontSizeDelta = ((int)(resources.GetObject("Menu_Edit.MenuAppearance.HeaderItemAppearance.FontSizeDelta")));
			this.Menu_Edit.MenuAppearance.HeaderItemAppearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("Menu_Edit.MenuAppearance.HeaderItemAppearance.FontStyleDelta")));
			this.Menu_Edit.MenuAppearance.HeaderItemAppearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("Menu_Edit.MenuAppearance.HeaderItemAppearance.GradientMode")));
			this.Menu_Edit.MenuAppearance.HeaderItemAppearance.Image = ((System.Drawing.Image)(resources.GetObject("Menu_Edit.MenuAppearance.HeaderItemAppearance.Image")));
			this.Menu_Edit.Name = "Menu_Edit";
			// 
			// Menu_Cut
			// 
			resources.ApplyResources(this.Menu_Cut, "Menu_Cut");
			this.Menu_Cut.Id = 15;
			this.Menu_Cut.ImageIndex = 6;
			this.Menu_Cut.ItemShortcut = new DevExpress.XtraBars.BarShortcut(((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.X | System.Windows.Forms.Keys.Control))));
			this.Menu_Cut.Name = "Menu_Cut";
			this.Menu_Cut.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.Menu_Cut_ItemClick);
			// 
			// Menu_Copy
			// 
			resources.ApplyResources(this.Menu_Copy, "Menu_Copy");
			this.Menu_Copy.Id = 16;
			this.Menu_Copy.ImageIndex = 7;
			this.Menu_Copy.ItemShortcut = new DevExpress.XtraBars.BarShortcut(((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.C | System.Windows.Forms.Keys.Control))));
			this.Menu_Copy.Name = "Menu_Copy";
			this.Menu_Copy.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.Menu_Copy_ItemClick);
			// 
			// Menu_Paste
			// 
			resources.ApplyResources(this.Menu_Paste, "Menu_Paste");
			this.Menu_Paste.Id = 17;
			this.Menu_Paste.ImageIndex = 8;
			this.Menu_Paste.ItemShortcut = new DevExpress.XtraBars.BarShortcut(((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.V | System.Windows.Forms.Keys.Control))));
			this.Menu_Paste.Name = "Menu_Paste";
			this.Menu_Paste.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.Menu_Paste_ItemClick);
			// 
			// Menu_Delete
			// 
			resources.ApplyResources(this.Menu_Delete, "Menu_Delete");
			this.Menu_Delete.Id = 18;
			this.Menu_Delete.ImageIndex = 9;
			this.Menu_Delete.ItemShortcut = new DevExpress.XtraBars.BarShortcut(System.Windows.Forms.Keys.Delete);
			this.Menu_Delete.Name = "Menu_Delete";
			this.Menu_Delete.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.Menu_Delete_ItemClick);
			// 
			// Menu_View
			// 
			resources.ApplyResources(this.Menu_View, "Menu_View");
			this.Menu_View.Id = 2;
			this.Menu_View.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.Menu_StandToolbar),
            new DevExpress.XtraBars.LinkPersistInfo(this.Menu_EditToolbar),
            new DevExpress.XtraBars.LinkPersistInfo(this.Menu_DevToolbar),
            new DevExpress.XtraBars.LinkPersistInfo(this.Menu_CommToolbar),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.Menu_OutputWindow, "", true, true, true, 0, null, DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.barButtonItem_ConnectionWindow, DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem_CheckingWindow)});
			this.Menu_View.MenuAppearance.HeaderItemAppearance.FontSizeDelta = ((int)(resources.GetObject("Menu_View.MenuAppearance.HeaderItemAppearance.FontSizeDelta")));
			this.Menu_View.MenuAppearance.HeaderItemAppearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("Menu_View.MenuAppearance.HeaderItemAppearance.FontStyleDelta")));
			this.Menu_View.MenuAppearance.HeaderItemAppearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("Menu_View.MenuAppearance.HeaderItemAppearance.GradientMode")));
			this.Menu_View.MenuAppearance.HeaderItemAppearance.Image = ((System.Drawing.Image)(resources.GetObject("Menu_View.MenuAppearance.HeaderItemAppearance.Image")));
			this.Menu_View.Name = "Menu_View";
			// 
			// Menu_StandToolbar
			// 
			resources.ApplyResources(this.Menu_StandToolbar, "Menu_StandToolbar");
			this.Menu_StandToolbar.BindableChecked = true;
			this.Menu_StandToolbar.Checked = true;
			this.Menu_StandToolbar.Id = 19;
			this.Menu_StandToolbar.Name = "Menu_StandToolbar";
			this.Menu_StandToolbar.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.Menu_StandToolbar_ItemClick);
			// 
			// Menu_EditToolbar
			// 
			resources.ApplyResources(this.Menu_EditToolbar, "Menu_EditToolbar");
			this.Menu_EditToolbar.BindableChecked = true;
			this.Menu_EditToolbar.Checked = true;
			this.Menu_EditToolbar.Id = 20;
			this.Menu_EditToolbar.Name = "Menu_EditToolbar";
			this.Menu_EditToolbar.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.Menu_EditToolbar_ItemClick);
			// 
			// Menu_DevToolbar
			// 
			resources.ApplyResources(this.Menu_DevToolbar, "Menu_DevToolbar");
			this.Menu_DevToolbar.BindableChecked = true;
			this.Menu_DevToolbar.Checked = true;
			this.Menu_DevToolbar.Id = 21;
			this.Menu_DevToolbar.Name = "Menu_DevToolbar";
			this.Menu_DevToolbar.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.Menu_DevToolbar_ItemClick);
			// 
			// Menu_CommToolbar
			// 
			resources.ApplyResources(this.Menu_CommToolbar, "Menu_CommToolbar");
			this.Menu_CommToolbar.BindableChecked = true;
			this.Menu_CommToolbar.Checked = true;
			this.Menu_CommToolbar.Id = 22;
			this.Menu_CommToolbar.Name = "Menu_CommToolbar";
			this.Menu_CommToolbar.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.Menu_CommToolbar_ItemClick);
			// 
			// Menu_OutputWindow
			// 
			resources.ApplyResources(this.Menu_OutputWindow, "Menu_OutputWindow");
			this.Menu_OutputWindow.Id = 23;
			this.Menu_OutputWindow.Name = "Menu_OutputWindow";
			this.Menu_OutputWindow.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.Menu_OutputWindow_CheckedChanged);
			// 
			// barButtonItem_ConnectionWindow
			// 
			resources.ApplyResources(this.barButtonItem_ConnectionWindow, "barButtonItem_ConnectionWindow");
			this.barButtonItem_ConnectionWindow.Id = 98;
			this.barButtonItem_ConnectionWindow.Name = "barButtonItem_ConnectionWindow";
			this.barButtonItem_ConnectionWindow.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItem_ConnectionWindow_CheckedChanged);
			// 
			// barButtonItem_CheckingWindow
			// 
			resources.ApplyResources(this.barButtonItem_CheckingWindow, "barButtonItem_CheckingWindow");
			this.barButtonItem_CheckingWindow.Id = 99;
			this.barButtonItem_CheckingWindow.Name = "barButtonItem_CheckingWindow";
			this.barButtonItem_CheckingWindow.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItem_CheckingWindow_CheckedChanged);
			// 
			// Menu_Tool
			// 
			resources.ApplyResources(this.Menu_Tool, "Menu_Tool");
			this.Menu_Tool.Id = 4;
			this.Menu_Tool.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.Menu_CommSetting),
            new DevExpress.XtraBars.LinkPersistInfo(this.Menu_IPSetting),
            new DevExpress.XtraBars.LinkPersistInfo(this.Menu_PingTest),
            new DevExpress.XtraBars.LinkPersistInfo(this.Menu_PerformTest),
            new DevExpress.XtraBars.LinkPersistInfo(this.Menu_EDSBuilder),
            new DevExpress.XtraBars.LinkPersistInfo(this.Menu_EDSImporter),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.None, false, this.Menu_NWList, false),
            new DevExpress.XtraBars.LinkPersistInfo(this.Menu_Language, true)});
			this.Menu_Tool.MenuAppearance.HeaderItemAppearance.FontSizeDelta = ((int)(resources.GetObject("Menu_Tool.MenuAppearance.HeaderItemAppearance.FontSizeDelta")));
			this.Menu_Tool.MenuAppearance.HeaderItemAppearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("Menu_Tool.MenuAppearance.HeaderItemAppearance.FontStyleDelta")));
			this.Menu_Tool.MenuAppearance.HeaderItemAppearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("Menu_Tool.MenuAppearance.HeaderItemAppearance.GradientMode")));
			this.Menu_Tool.MenuAppearance.HeaderItemAppearance.Image = ((System.Drawing.Image)(resources.GetObject("Menu_Tool.MenuAppearance.HeaderItemAppearance.Image")));
			this.Menu_Tool.Name = "Menu_Tool";
			// 
			// Menu_CommSetting
			// 
			resources.ApplyResources(this.Menu_CommSetting, "Menu_CommSetting");
			this.Menu_CommSetting.Id = 29;
			this.Menu_CommSetting.ImageIndex = 21;
			this.Menu_CommSetting.Name = "Menu_CommSetting";
			this.Menu_CommSetting.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.Menu_CommSetting_ItemClick);
			// 
			// Menu_IPSetting
			// 
			resources.ApplyResources(this.Menu_IPSetting, "Menu_IPSetting");
			this.Menu_IPSetting.Id = 30;
			this.Menu_IPSetting.ImageIndex = 24;
			this.Menu_IPSetting.Name = "Menu_IPSetting";
			this.Menu_IPSetting.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.Menu_IPSetting_ItemClick);
			// 
			// Menu_PingTest
			// 
			resources.ApplyResources(this.Menu_PingTest, "Menu_PingTest");
			this.Menu_PingTest.Id = 31;
			this.Menu_PingTest.ImageIndex = 26;
			this.Menu_PingTest.Name = "Menu_PingTest";
			this.Menu_PingTest.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.Menu_PingTest_ItemClick);
			// 
			// Menu_PerformTest
			// 
			resources.ApplyResources(this.Menu_PerformTest, "Menu_PerformTest");
			this.Menu_PerformTest.Enabled = false;
			this.Menu_PerformTest.Id = 32;
			this.Menu_PerformTest.ImageIndex = 25;
			this.Menu_PerformTest.Name = "Menu_PerformTest";
			this.Menu_PerformTest.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.Menu_PerformTest_ItemClick);
			// 
			// Menu_EDSBuilder
			// 
			resources.ApplyResources(this.Menu_EDSBuilder, "Menu_EDSBuilder");
			this.Menu_EDSBuilder.Id = 33;
			this.Menu_EDSBuilder.ImageIndex = 15;
			this.Menu_EDSBuilder.Name = "Menu_EDSBuilder";
			this.Menu_EDSBuilder.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.Menu_EDSBuilder_ItemClick);
			// 
			// Menu_EDSImporter
			// 
			resources.ApplyResources(this.Menu_EDSImporter, "Menu_EDSImporter");
			this.Menu_EDSImporter.Id = 34;
			this.Menu_EDSImporter.ImageIndex = 23;
			this.Menu_EDSImporter.Name = "Menu_EDSImporter";
			this.Menu_EDSImporter.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.Menu_EDSImporter_ItemClick);
			// 
			// Menu_NWList
			// 
			resources.ApplyResources(this.Menu_NWList, "Menu_NWList");
			this.Menu_NWList.Id = 39;
			this.Menu_NWList.Name = "Menu_NWList";
			this.Menu_NWList.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.Menu_NWList_ItemClick);
			// 
			// Menu_Language
			// 
			resources.ApplyResources(this.Menu_Language, "Menu_Language");
			this.Menu_Language.Id = 35;
			this.Menu_Language.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.Menu_zhCN),
            new DevExpress.XtraBars.LinkPersistInfo(this.Menu_zhTW),
            new DevExpress.XtraBars.LinkPersistInfo(this.Menu_enUS)});
			this.Menu_Language.MenuAppearance.HeaderItemAppearance.FontSizeDelta = ((int)(resources.GetObject("Menu_Language.MenuAppearance.HeaderItemAppearance.FontSizeDelta")));
			this.Menu_Language.MenuAppearance.HeaderItemAppearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("Menu_Language.MenuAppearance.HeaderItemAppearance.FontStyleDelta")));
			this.Menu_Language.MenuAppearance.HeaderItemAppearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("Menu_Language.MenuAppearance.HeaderItemAppearance.GradientMode")));
			this.Menu_Language.MenuAppearance.HeaderItemAppearance.Image = ((System.Drawing.Image)(resources.GetObject("Menu_Language.MenuAppearance.HeaderItemAppearance.Image")));
			this.Menu_Language.Name = "Menu_Language";
			// 
			// Menu_zhCN
			// 
			resources.ApplyResources(this.Menu_zhCN, "Menu_zhCN");
			this.Menu_zhCN.Id = 36;
			this.Menu_zhCN.Name = "Menu_zhCN";
			this.Menu_zhCN.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.Menu_zhCN_ItemClick);
			// 
			// Menu_zhTW
			// 
			resources.ApplyResources(this.Menu_zhTW, "Menu_zhTW");
			this.Menu_zhTW.Id = 37;
			this.Menu_zhTW.Name = "Menu_zhTW";
			this.Menu_zhTW.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.Menu_zhTW_ItemClick);
			// 
			// Menu_enUS
			// 
			resources.ApplyResources(this.Menu_enUS, "Menu_enUS");
			this.Menu_enUS.Id = 38;
			this.Menu_enUS.Name = "Menu_enUS";
			this.Menu_enUS.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.Menu_enUS_ItemClick);
			// 
			// Menu_Operate
			// 
			resources.ApplyResources(this.Menu_Operate, "Menu_Operate");
			this.Menu_Operate.Id = 3;
			this.Menu_Operate.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.Menu_ExportENI),
            new DevExpress.XtraBars.LinkPersistInfo(this.Menu_ScanNW),
            new DevExpress.XtraBars.LinkPersistInfo(this.Menu_Check),
            new DevExpress.XtraBars.LinkPersistInfo(this.Menu_Diagnose),
            new DevExpress.XtraBars.LinkPersistInfo(this.Menu_Uploader),
            new DevExpress.XtraBars.LinkPersistInfo(this.Menu_Downloader),
            new DevExpress.XtraBars.LinkPersistInfo(this.Menu_OnlineMode)});
			this.Menu_Operate.MenuAppearance.HeaderItemAppearance.FontSizeDelta = ((int)(resources.GetObject("Menu_Operate.MenuAppearance.HeaderItemAppearance.FontSizeDelta")));
			this.Menu_Operate.MenuAppearance.HeaderItemAppearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("Menu_Operate.MenuAppearance.HeaderItemAppearance.FontStyleDelta")));
			this.Menu_Operate.MenuAppearance.HeaderItemAppearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("Menu_Operate.MenuAppearance.HeaderItemAppearance.GradientMode")));
			this.Menu_Operate.MenuAppearance.HeaderItemAppearance.Image = ((System.Drawing.Image)(resources.GetObject("Menu_Operate.MenuAppearance.HeaderItemAppearance.Image")));
			this.Menu_Operate.Name = "Menu_Operate";
			// 
			// Menu_ExportENI
			// 
			resources.ApplyResources(this.Menu_ExportENI, "Menu_ExportENI");
			this.Menu_ExportENI.Id = 101;
			this.Menu_ExportENI.ImageIndex = 4;
			this.Menu_ExportENI.Name = "Menu_ExportENI";
			this.Menu_ExportENI.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
			this.Menu_ExportENI.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barBtn_ExportENI_ItemClick);
			// 
			// Menu_ScanNW
			// 
			resources.ApplyResources(this.Menu_ScanNW, "Menu_ScanNW");
			this.Menu_ScanNW.Id = 24;
			this.Menu_ScanNW.ImageIndex = 10;
			this.Menu_ScanNW.Name = "Menu_ScanNW";
			this.Menu_ScanNW.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.Menu_ScanNW_ItemClick);
			// 
			// Menu_Check
			// 
			resources.ApplyResources(this.Menu_Check, "Menu_Check");
			this.Menu_Check.Id = 25;
			this.Menu_Check.ImageIndex = 11;
			this.Menu_Check.Name = "Menu_Check";
			this.Menu_Check.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.Menu_Check_ItemClick);
			// 
			// Menu_Diagnose
			// 
			resources.ApplyResources(this.Menu_Diagnose, "Menu_Diagnose");
			this.Menu_Diagnose.Id = 109;
			this.Menu_Diagnose.ImageIndex = 11;
			this.Menu_Diagnose.Name = "Menu_Diagnose";
			this.Menu_Diagnose.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
			this.Menu_Diagnose.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.Menu_Diagnose_ItemClick);
			// 
			// Menu_Uploader
			// 
			resources.ApplyResources(this.Menu_Uploader, "Menu_Uploader");
			this.Menu_Uploader.Id = 26;
			this.Menu_Uploader.ImageIndex = 12;
			this.Menu_Uploader.Name = "Menu_Uploader";
			this.Menu_Uploader.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.Menu_Uploader_ItemClick);
			// 
			// Menu_Downloader
			// 
			resources.ApplyResources(this.Menu_Downloader, "Menu_Downloader");
			this.Menu_Downloader.Id = 27;
			this.Menu_Downloader.ImageIndex = 13;
			this.Menu_Downloader.Name = "Menu_Downloader";
			this.Menu_Downloader.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.Menu_Downloader_ItemClick);
			// 
			// Menu_OnlineMode
			// 
			resources.ApplyResources(this.Menu_OnlineMode, "Menu_OnlineMode");
			this.Menu_OnlineMode.Id = 28;
			this.Menu_OnlineMode.ImageIndex = 14;
			this.Menu_OnlineMode.Name = "Menu_OnlineMode";
			this.Menu_OnlineMode.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.Menu_OnlineMode_ItemClick);
			// 
			// Menu_Help
			// 
			resources.ApplyResources(this.Menu_Help, "Menu_Help");
			this.Menu_Help.Id = 6;
			this.Menu_Help.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.Menu_About),
            new DevExpress.XtraBars.LinkPersistInfo(this.Menu_Help1),
            new DevExpress.XtraBars.LinkPersistInfo(this.Menu_RevHist)});
			this.Menu_Help.MenuAppearance.HeaderItemAppearance.FontSizeDelta = ((int)(resources.GetObject("Menu_Help.MenuAppearance.HeaderItemAppearance.FontSizeDelta")));
			this.Menu_Help.MenuAppearance.HeaderItemAppearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("Menu_Help.MenuAppearance.HeaderItemAppearance.FontStyleDelta")));
			this.Menu_Help.MenuAppearance.HeaderItemAppearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("Menu_Help.MenuAppearance.HeaderItemAppearance.GradientMode")));
			this.Menu_Help.MenuAppearance.HeaderItemAppearance.Image = ((System.Drawing.Image)(resources.GetObject("Menu_Help.MenuAppearance.HeaderItemAppearance.Image")));
			this.Menu_Help.Name = "Menu_Help";
			// 
			// Menu_About
			// 
			resources.ApplyResources(this.Menu_About, "Menu_About");
			this.Menu_About.Id = 43;
			this.Menu_About.ImageIndex = 19;
			this.Menu_About.Name = "Menu_About";
			this.Menu_About.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.Menu_About_ItemClick);
			// 
			// Menu_RevHist
			// 
			resources.ApplyResources(this.Menu_RevHist, "Menu_RevHist");
			this.Menu_RevHist.Id = 100;
			this.Menu_RevHist.ImageIndex = 27;
			this.Menu_RevHist.Name = "Menu_RevHist";
			this.Menu_RevHist.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.Menu_RevHist_ItemClick);
			// 
			// barSubItem_Skin
			// 
			resources.ApplyResources(this.barSubItem_Skin, "barSubItem_Skin");
			this.barSubItem_Skin.Id = 82;
			this.barSubItem_Skin.MenuAppearance.HeaderItemAppearance.FontSizeDelta = ((int)(resources.GetObject("barSubItem_Skin.MenuAppearance.HeaderItemAppearance.FontSizeDelta")));
			this.barSubItem_Skin.MenuAppearance.HeaderItemAppearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("barSubItem_Skin.MenuAppearance.HeaderItemAppearance.FontStyleDelta")));
			this.barSubItem_Skin.MenuAppearance.HeaderItemAppearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("barSubItem_Skin.MenuAppearance.HeaderItemAppearance.GradientMode")));
			this.barSubItem_Skin.MenuAppearance.HeaderItemAppearance.Image = ((System.Drawing.Image)(resources.GetObject("barSubItem_Skin.MenuAppearance.HeaderItemAppearance.Image")));
			this.barSubItem_Skin.Name = "barSubItem_Skin";
			// 
			// bar_Status
			// 
			this.bar_Status.BarName = "Status bar";
			this.bar_Status.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Bottom;
			this.bar_Status.DockCol = 0;
			this.bar_Status.DockRow = 0;
			this.bar_Status.DockStyle = DevExpress.XtraBars.BarDockStyle.Bottom;
			this.bar_Status.OptionsBar.AllowQuickCustomization = false;
			this.bar_Status.OptionsBar.DrawDragBorder = false;
			this.bar_Status.OptionsBar.UseWholeRow = true;
			resources.ApplyResources(this.bar_Status, "bar_Status");
			// 
			// editToolbar
			// 
			this.editToolbar.BarName = "Edit";
			this.editToolbar.DockCol = 1;
			this.editToolbar.DockRow = 1;
			this.editToolbar.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
			this.editToolbar.FloatLocation = new System.Drawing.Point(311, 238);
			this.editToolbar.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.Menu_Cut),
            new DevExpress.XtraBars.LinkPersistInfo(this.Menu_Copy),
            new DevExpress.XtraBars.LinkPersistInfo(this.Menu_Paste),
            new DevExpress.XtraBars.LinkPersistInfo(this.Menu_Delete)});
			this.editToolbar.OptionsBar.AllowQuickCustomization = false;
			this.editToolbar.OptionsBar.DisableClose = true;
			this.editToolbar.OptionsBar.DisableCustomization = true;
			resources.ApplyResources(this.editToolbar, "editToolbar");
			this.editToolbar.Visible = false;
			// 
			// devToolbar
			// 
			this.devToolbar.BarName = "Operate";
			this.devToolbar.DockCol = 2;
			this.devToolbar.DockRow = 1;
			this.devToolbar.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
			this.devToolbar.FloatLocation = new System.Drawing.Point(317, 283);
			this.devToolbar.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.Menu_ExportENI),
            new DevExpress.XtraBars.LinkPersistInfo(this.Menu_ScanNW),
            new DevExpress.XtraBars.LinkPersistInfo(this.Menu_Check),
            new DevExpress.XtraBars.LinkPersistInfo(this.Menu_Diagnose),
            new DevExpress.XtraBars.LinkPersistInfo(this.Menu_OnlineMode),
            new DevExpress.XtraBars.LinkPersistInfo(this.Menu_OnlineModeEdit),
            new DevExpress.XtraBars.LinkPersistInfo(this.Menu_OnlineDownload),
            new DevExpress.XtraBars.LinkPersistInfo(this.Menu_Uploader),
            new DevExpress.XtraBars.LinkPersistInfo(this.Menu_Downloader)});
			this.devToolbar.OptionsBar.AllowQuickCustomization = false;
			this.devToolbar.OptionsBar.DisableClose = true;
			this.devToolbar.OptionsBar.DisableCustomization = true;
			resources.ApplyResources(this.devToolbar, "devToolbar");
			// 
			// Menu_OnlineModeEdit
			// 
			resources.ApplyResources(this.Menu_OnlineModeEdit, "Menu_OnlineModeEdit");
			this.Menu_OnlineModeEdit.Id = 105;
			this.Menu_OnlineModeEdit.ImageIndex = 29;
			this.Menu_OnlineModeEdit.Name = "Menu_OnlineModeEdit";
			this.Menu_OnlineModeEdit.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
			this.Menu_OnlineModeEdit.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.Menu_OnlineModeEdit_CheckedChanged);
			// 
			// Menu_OnlineDownload
			// 
			resources.ApplyResources(this.Menu_OnlineDownload, "Menu_OnlineDownload");
			this.Menu_OnlineDownload.Enabled = false;
			this.Menu_OnlineDownload.Id = 107;
			this.Menu_OnlineDownload.ImageIndex = 28;
			this.Menu_OnlineDownload.Name = "Menu_OnlineDownload";
			this.Menu_OnlineDownload.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
			this.Menu_OnlineDownload.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.Menu_OnlineDownload_ItemClick);
			// 
			// commToolbar
			// 
			this.commToolbar.BarName = "Tool";
			this.commToolbar.DockCol = 3;
			this.commToolbar.DockRow = 1;
			this.commToolbar.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
			this.commToolbar.FloatLocation = new System.Drawing.Point(881, 221);
			this.commToolbar.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.Menu_CommSetting)});
			this.commToolbar.OptionsBar.AllowQuickCustomization = false;
			this.commToolbar.OptionsBar.DisableClose = true;
			this.commToolbar.OptionsBar.DisableCustomization = true;
			resources.ApplyResources(this.commToolbar, "commToolbar");
			// 
			// barDockControlTop
			// 
			resources.ApplyResources(this.barDockControlTop, "barDockControlTop");
			this.barDockControlTop.Appearance.FontSizeDelta = ((int)(resources.GetObject("barDockControlTop.Appearance.FontSizeDelta")));
			this.barDockControlTop.Appearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("barDockControlTop.Appearance.FontStyleDelta")));
			this.barDockControlTop.Appearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("barDockControlTop.Appearance.GradientMode")));
			this.barDockControlTop.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("barDockControlTop.Appearance.Image")));
			this.barDockControlTop.CausesValidation = false;
			// 
			// barDockControlBottom
			// 
			resources.ApplyResources(this.barDockControlBottom, "barDockControlBottom");
			this.barDockControlBottom.Appearance.FontSizeDelta = ((int)(resources.GetObject("barDockControlBottom.Appearance.FontSizeDelta")));
			this.barDockControlBottom.Appearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("barDockControlBottom.Appearance.FontStyleDelta")));
			this.barDockControlBottom.Appearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("barDockControlBottom.Appearance.GradientMode")));
			this.barDockControlBottom.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("barDockControlBottom.Appearance.Image")));
			this.barDockControlBottom.CausesValidation = false;
			// 
			// barDockControlLeft
			// 
			resources.ApplyResources(this.barDockControlLeft, "barDockControlLeft");
			this.barDockControlLeft.Appearance.FontSizeDelta = ((int)(resources.GetObject("barDockControlLeft.Appearance.FontSizeDelta")));
			this.barDockControlLeft.Appearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("barDockControlLeft.Appearance.FontStyleDelta")));
			this.barDockControlLeft.Appearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("barDockControlLeft.Appearance.GradientMode")));
			this.barDockControlLeft.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("barDockControlLeft.Appearance.Image")));
			this.barDockControlLeft.CausesValidation = false;
			// 
			// barDockControlRight
			// 
			resources.ApplyResources(this.barDockControlRight, "barDockControlRight");
			this.barDockControlRight.Appearance.FontSizeDelta = ((int)(resources.GetObject("barDockControlRight.Appearance.FontSizeDelta")));
			this.barDockControlRight.Appearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("barDockControlRight.Appearance.FontStyleDelta")));
			this.barDockControlRight.Appearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("barDockControlRight.Appearance.GradientMode")));
			this.barDockControlRight.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("barDockControlRight.Appearance.Image")));
			this.barDockControlRight.CausesValidation = false;
			// 
			// dockManager
			// 
			this.dockManager.Controller = this.barAndDockingController;
			this.dockManager.Form = this;
			this.dockManager.MenuManager = this.barManager;
			this.dockManager.TopZIndexControls.AddRange(new string[] {
            "DevExpress.XtraBars.BarDockControl",
            "DevExpress.XtraBars.StandaloneBarDockControl",
            "System.Windows.Forms.StatusBar",
            "System.Windows.Forms.MenuStrip",
            "System.Windows.Forms.StatusStrip",
            "DevExpress.XtraBars.Ribbon.RibbonStatusBar",
            "DevExpress.XtraBars.Ribbon.RibbonControl",
            "DevExpress.XtraBars.Navigation.OfficeNavigationBar",
            "DevExpress.XtraBars.Navigation.TileNavPane"});
			this.dockManager.ClosedPanel += new DevExpress.XtraBars.Docking.DockPanelEventHandler(this.dockManager_ClosedPanel);
			this.dockManager.PopupMenuShowing += new DevExpress.XtraBars.Docking.PopupMenuShowingEventHandler(this.dockManager_PopupMenuShowing);
			// 
			// imageList_Menu
			// 
			this.imageList_Menu.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList_Menu.ImageStream")));
			this.imageList_Menu.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList_Menu.Images.SetKeyName(0, "");
			this.imageList_Menu.Images.SetKeyName(1, "");
			this.imageList_Menu.Images.SetKeyName(2, "");
			this.imageList_Menu.Images.SetKeyName(3, "");
			this.imageList_Menu.Images.SetKeyName(4, "");
			this.imageList_Menu.Images.SetKeyName(5, "");
			this.imageList_Menu.Images.SetKeyName(6, "");
			this.imageList_Menu.Images.SetKeyName(7, "");
			this.imageList_Menu.Images.SetKeyName(8, "");
			this.imageList_Menu.Images.SetKeyName(9, "");
			this.imageList_Menu.Images.SetKeyName(10, "");
			this.imageList_Menu.Images.SetKeyName(11, "");
			this.imageList_Menu.Images.SetKeyName(12, "");
			this.imageList_Menu.Images.SetKeyName(13, "");
			this.imageList_Menu.Images.SetKeyName(14, "");
			this.imageList_Menu.Images.SetKeyName(15, "");
			this.imageList_Menu.Images.SetKeyName(16, "");
			this.imageList_Menu.Images.SetKeyName(17, "");
			this.imageList_Menu.Images.SetKeyName(18, "");
			this.imageList_Menu.Images.SetKeyName(19, "");
			this.imageList_Menu.Images.SetKeyName(20, "");
			this.imageList_Menu.Images.SetKeyName(21, "");
			this.imageList_Menu.Images.SetKeyName(22, "");
			this.imageList_Menu.Images.SetKeyName(23, "");
			this.imageList_Menu.Images.SetKeyName(24, "");
			this.imageList_Menu.Images.SetKeyName(25, "");
			this.imageList_Menu.Images.SetKeyName(26, "");
			this.imageList_Menu.Images.SetKeyName(27, "");
			this.imageList_Menu.Images.SetKeyName(28, "");
			this.imageList_Menu.Images.SetKeyName(29, "");
			// 
			// Menu_Workspace
			// 
			resources.ApplyResources(this.Menu_Workspace, "Menu_Workspace");
			this.Menu_Workspace.Id = 5;
			this.Menu_Workspace.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.Menu_TabSwitch),
            new DevExpress.XtraBars.LinkPersistInfo(this.Menu_TileVert),
            new DevExpress.XtraBars.LinkPersistInfo(this.Menu_TileHori),
            new DevExpress.XtraBars.LinkPersistInfo(this.Menu_Layout, true)});
			this.Menu_Workspace.MenuAppearance.HeaderItemAppearance.FontSizeDelta = ((int)(resources.GetObject("Menu_Workspace.MenuAppearance.HeaderItemAppearance.FontSizeDelta")));
			this.Menu_Workspace.MenuAppearance.HeaderItemAppearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("Menu_Workspace.MenuAppearance.HeaderItemAppearance.FontStyleDelta")));
			this.Menu_Workspace.MenuAppearance.HeaderItemAppearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("Menu_Workspace.MenuAppearance.HeaderItemAppearance.GradientMode")));
			this.Menu_Workspace.MenuAppearance.HeaderItemAppearance.Image = ((System.Drawing.Image)(resources.GetObject("Menu_Workspace.MenuAppearance.HeaderItemAppearance.Image")));
			this.Menu_Workspace.Name = "Menu_Workspace";
			// 
			// Menu_TabSwitch
			// 
			resources.ApplyResources(this.Menu_TabSwitch, "Menu_TabSwitch");
			this.Menu_TabSwitch.Id = 42;
			this.Menu_TabSwitch.ImageIndex = 16;
			this.Menu_TabSwitch.Name = "Menu_TabSwitch";
			this.Menu_TabSwitch.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.Menu_TabSwitch_ItemClick);
			// 
			// Menu_TileVert
			// 
			resources.ApplyResources(this.Menu_TileVert, "Menu_TileVert");
			this.Menu_TileVert.Id = 40;
			this.Menu_TileVert.ImageIndex = 17;
			this.Menu_TileVert.Name = "Menu_TileVert";
			this.Menu_TileVert.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.Menu_TileVert_ItemClick);
			// 
			// Menu_TileHori
			// 
			resources.ApplyResources(this.Menu_TileHori, "Menu_TileHori");
			this.Menu_TileHori.Id = 41;
			this.Menu_TileHori.ImageIndex = 18;
			this.Menu_TileHori.Name = "Menu_TileHori";
			this.Menu_TileHori.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.Menu_TileHori_ItemClick);
			// 
			// Menu_Layout
			// 
			resources.ApplyResources(this.Menu_Layout, "Menu_Layout");
			this.Menu_Layout.Id = 48;
			this.Menu_Layout.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.Menu_SaveLayout),
            new DevExpress.XtraBars.LinkPersistInfo(this.Menu_DefaultLayout),
            new DevExpress.XtraBars.LinkPersistInfo(this.Menu_DeleteLayout, true)});
			this.Menu_Layout.MenuAppearance.HeaderItemAppearance.FontSizeDelta = ((int)(resources.GetObject("Menu_Layout.MenuAppearance.HeaderItemAppearance.FontSizeDelta")));
			this.Menu_Layout.MenuAppearance.HeaderItemAppearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("Menu_Layout.MenuAppearance.HeaderItemAppearance.FontStyleDelta")));
			this.Menu_Layout.MenuAppearance.HeaderItemAppearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("Menu_Layout.MenuAppearance.HeaderItemAppearance.GradientMode")));
			this.Menu_Layout.MenuAppearance.HeaderItemAppearance.Image = ((System.Drawing.Image)(resources.GetObject("Menu_Layout.MenuAppearance.HeaderItemAppearance.Image")));
			this.Menu_Layout.Name = "Menu_Layout";
			this.Menu_Layout.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
			this.Menu_Layout.Popup += new System.EventHandler(this.Menu_Layout_Popup);
			// 
			// Menu_SaveLayout
			// 
			resources.ApplyResources(this.Menu_SaveLayout, "Menu_SaveLayout");
			this.Menu_SaveLayout.Id = 47;
			this.Menu_SaveLayout.Name = "Menu_SaveLayout";
			this.Menu_SaveLayout.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.Menu_SaveLayout_ItemClick);
			// 
			// Menu_DefaultLayout
			// 
			resources.ApplyResources(this.Menu_DefaultLayout, "Menu_DefaultLayout");
			this.Menu_DefaultLayout.Id = 49;
			this.Menu_DefaultLayout.Name = "Menu_DefaultLayout";
			this.Menu_DefaultLayout.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.Menu_DefaultLayout_ItemClick);
			// 
			// Menu_DeleteLayout
			// 
			resources.ApplyResources(this.Menu_DeleteLayout, "Menu_DeleteLayout");
			this.Menu_DeleteLayout.Id = 51;
			this.Menu_DeleteLayout.Name = "Menu_DeleteLayout";
			this.Menu_DeleteLayout.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.Menu_DeleteLayout_ItemClick);
			// 
			// iPaintStyle
			// 
			resources.ApplyResources(this.iPaintStyle, "iPaintStyle");
			this.iPaintStyle.Id = 46;
			this.iPaintStyle.MenuAppearance.HeaderItemAppearance.FontSizeDelta = ((int)(resources.GetObject("iPaintStyle.MenuAppearance.HeaderItemAppearance.FontSizeDelta")));
			this.iPaintStyle.MenuAppearance.HeaderItemAppearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("iPaintStyle.MenuAppearance.HeaderItemAppearance.FontStyleDelta")));
			this.iPaintStyle.MenuAppearance.HeaderItemAppearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("iPaintStyle.MenuAppearance.HeaderItemAppearance.GradientMode")));
			this.iPaintStyle.MenuAppearance.HeaderItemAppearance.Image = ((System.Drawing.Image)(resources.GetObject("iPaintStyle.MenuAppearance.HeaderItemAppearance.Image")));
			this.iPaintStyle.Name = "iPaintStyle";
			this.iPaintStyle.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu;
			// 
			// tabbedView1
			// 
			this.tabbedView1.DocumentProperties.AllowPin = true;
			this.tabbedView1.DocumentActivated += new DevExpress.XtraBars.Docking2010.Views.DocumentEventHandler(this.tabbedView1_DocumentActivated);
			this.tabbedView1.DocumentClosing += new DevExpress.XtraBars.Docking2010.Views.DocumentCancelEventHandler(this.tabbedView1_DocumentClosing);
			this.tabbedView1.PopupMenuShowing += new DevExpress.XtraBars.Docking2010.Views.PopupMenuShowingEventHandler(this.tabbedView1_PopupMenuShowing);
			// 
			// saveENIFileDialog
			// 
			resources.ApplyResources(this.saveENIFileDialog, "saveENIFileDialog");
			// 
			// MainForm
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.barDockControlLeft);
			this.Controls.Add(this.barDockControlRight);
			this.Controls.Add(this.barDockControlBottom);
			this.Controls.Add(this.barDockControlTop);
			this.Name = "MainForm";
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.MainForm_FormClosed);
			this.Load += new System.EventHandler(this.MainForm_Load);
			((System.ComponentModel.ISupportInitialize)(this.documentManager)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.barAndDockingController)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dockManager)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tabbedView1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
