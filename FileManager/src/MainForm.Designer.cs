namespace FileManager
{
    partial class MainForm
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
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject1 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject2 = new DevExpress.Utils.SerializableAppearanceObject();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.backgroundWorker = new System.ComponentModel.BackgroundWorker();
            this.cultureManager1 = new Infralution.Localization.CultureManager(this.components);
            this.wizardPage_Changeimg = new DevExpress.XtraWizard.WizardPage();
            this.searchControl3 = new DevExpress.XtraEditors.SearchControl();
            this.treeList_ChangeImg = new DevExpress.XtraTreeList.TreeList();
            this.repositoryItemCheckEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.wizardPage_Uninstalling = new DevExpress.XtraWizard.WizardPage();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.label_Uninstall = new System.Windows.Forms.Label();
            this.progressBarControl_Uninstall = new DevExpress.XtraEditors.ProgressBarControl();
            this.wizardPage_UninstallList = new DevExpress.XtraWizard.WizardPage();
            this.searchControl2 = new DevExpress.XtraEditors.SearchControl();
            this.treeList_Uninstall = new DevExpress.XtraTreeList.TreeList();
            this.repositoryItemCheckEdit_Uninstall = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.cB_SeletAll = new DevExpress.XtraEditors.CheckEdit();
            this.wizardPage_Reading = new DevExpress.XtraWizard.WizardPage();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.label_PreImport = new System.Windows.Forms.Label();
            this.progressBarControl_PreImport = new DevExpress.XtraEditors.ProgressBarControl();
            this.wizardPage_Installing = new DevExpress.XtraWizard.WizardPage();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.label_Import = new System.Windows.Forms.Label();
            this.progressBarControl_Import = new DevExpress.XtraEditors.ProgressBarControl();
            this.wizardPage_ImportView = new DevExpress.XtraWizard.WizardPage();
            this.searchControl1 = new DevExpress.XtraEditors.SearchControl();
            this.treeList_ImportView = new DevExpress.XtraTreeList.TreeList();
            this.repositoryItemPictureEdit = new DevExpress.XtraEditors.Repository.RepositoryItemPictureEdit();
            this.repositoryItemButtonEdit_LoadImage = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.repositoryItemButtonEdit_LoadImageDisable = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.completionWizardPage = new DevExpress.XtraWizard.CompletionWizardPage();
            this.wizardPage_Broswe = new DevExpress.XtraWizard.WizardPage();
            this.textBox_directory = new System.Windows.Forms.TextBox();
            this.button_BrowseFiles = new System.Windows.Forms.Button();
            this.radioGroup_PreImport = new DevExpress.XtraEditors.RadioGroup();
            this.label_PreimportNotice = new System.Windows.Forms.Label();
            this.button_BrowseFromDir = new System.Windows.Forms.Button();
            this.welcomeWizardPage = new DevExpress.XtraWizard.WelcomeWizardPage();
            this.radioGroup_Action = new DevExpress.XtraEditors.RadioGroup();
            this.simpleButton_Menu = new DevExpress.XtraEditors.SimpleButton();
            this.wizardControl = new DevExpress.XtraWizard.WizardControl();
            this.wizardPage_Changeimg.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.searchControl3.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.treeList_ChangeImg)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).BeginInit();
            this.wizardPage_Uninstalling.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.progressBarControl_Uninstall.Properties)).BeginInit();
            this.wizardPage_UninstallList.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.searchControl2.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.treeList_Uninstall)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit_Uninstall)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cB_SeletAll.Properties)).BeginInit();
            this.wizardPage_Reading.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.progressBarControl_PreImport.Properties)).BeginInit();
            this.wizardPage_Installing.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.progressBarControl_Import.Properties)).BeginInit();
            this.wizardPage_ImportView.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.searchControl1.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.treeList_ImportView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemPictureEdit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemButtonEdit_LoadImage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemButtonEdit_LoadImageDisable)).BeginInit();
            this.wizardPage_Broswe.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.radioGroup_PreImport.Properties)).BeginInit();
            this.welcomeWizardPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.radioGroup_Action.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.wizardControl)).BeginInit();
            this.wizardControl.SuspendLayout();
            this.SuspendLayout();
            // 
            // backgroundWorker
            // 
            this.backgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker_DoWork);
            // 
            // cultureManager1
            // 
            this.cultureManager1.ManagedControl = this;
            // 
            // wizardPage_Changeimg
            // 
            resources.ApplyResources(this.wizardPage_Changeimg, "wizardPage_Changeimg");
            this.wizardPage_Changeimg.Controls.Add(this.searchControl3);
            this.wizardPage_Changeimg.Controls.Add(this.treeList_ChangeImg);
            this.wizardPage_Changeimg.Name = "wizardPage_Changeimg";
            // 
            // searchControl3
            // 
            resources.ApplyResources(this.searchControl3, "searchControl3");
            this.searchControl3.Client = this.treeList_ChangeImg;
            this.searchControl3.Name = "searchControl3";
            this.searchControl3.Properties.AccessibleDescription = resources.GetString("searchControl3.Properties.AccessibleDescription");
            this.searchControl3.Properties.AccessibleName = resources.GetString("searchControl3.Properties.AccessibleName");
            this.searchControl3.Properties.AutoHeight = ((bool)(resources.GetObject("searchControl3.Properties.AutoHeight")));
            this.searchControl3.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Repository.ClearButton(),
            new DevExpress.XtraEditors.Repository.SearchButton()});
            this.searchControl3.Properties.Client = this.treeList_ChangeImg;
            this.searchControl3.Properties.NullValuePrompt = resources.GetString("searchControl3.Properties.NullValuePrompt");
            this.searchControl3.Properties.NullValuePromptShowForEmptyValue = ((bool)(resources.GetObject("searchControl3.Properties.NullValuePromptShowForEmptyValue")));
            // 
            // treeList_ChangeImg
            // 
            resources.ApplyResources(this.treeList_ChangeImg, "treeList_ChangeImg");
            this.treeList_ChangeImg.Name = "treeList_ChangeImg";
            this.treeList_ChangeImg.OptionsBehavior.EnableFiltering = true;
            this.treeList_ChangeImg.OptionsMenu.EnableColumnMenu = false;
            this.treeList_ChangeImg.OptionsMenu.EnableFooterMenu = false;
            this.treeList_ChangeImg.OptionsView.ShowRoot = false;
            this.treeList_ChangeImg.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemCheckEdit1});
            // 
            // repositoryItemCheckEdit1
            // 
            resources.ApplyResources(this.repositoryItemCheckEdit1, "repositoryItemCheckEdit1");
            this.repositoryItemCheckEdit1.Name = "repositoryItemCheckEdit1";
            // 
            // wizardPage_Uninstalling
            // 
            resources.ApplyResources(this.wizardPage_Uninstalling, "wizardPage_Uninstalling");
            this.wizardPage_Uninstalling.AllowBack = false;
            this.wizardPage_Uninstalling.AllowCancel = false;
            this.wizardPage_Uninstalling.AllowFinish = false;
            this.wizardPage_Uninstalling.AllowNext = false;
            this.wizardPage_Uninstalling.Controls.Add(this.tableLayoutPanel3);
            this.wizardPage_Uninstalling.Name = "wizardPage_Uninstalling";
            // 
            // tableLayoutPanel3
            // 
            resources.ApplyResources(this.tableLayoutPanel3, "tableLayoutPanel3");
            this.tableLayoutPanel3.Controls.Add(this.label_Uninstall, 0, 1);
            this.tableLayoutPanel3.Controls.Add(this.progressBarControl_Uninstall, 0, 2);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            // 
            // label_Uninstall
            // 
            resources.ApplyResources(this.label_Uninstall, "label_Uninstall");
            this.label_Uninstall.Name = "label_Uninstall";
            // 
            // progressBarControl_Uninstall
            // 
            resources.ApplyResources(this.progressBarControl_Uninstall, "progressBarControl_Uninstall");
            this.progressBarControl_Uninstall.Name = "progressBarControl_Uninstall";
            this.progressBarControl_Uninstall.Properties.AccessibleDescription = resources.GetString("progressBarControl_Uninstall.Properties.AccessibleDescription");
            this.progressBarControl_Uninstall.Properties.AccessibleName = resources.GetString("progressBarControl_Uninstall.Properties.AccessibleName");
            this.progressBarControl_Uninstall.Properties.Appearance.FontSizeDelta = ((int)(resources.GetObject("progressBarControl_Uninstall.Properties.Appearance.FontSizeDelta")));
            this.progressBarControl_Uninstall.Properties.Appearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("progressBarControl_Uninstall.Properties.Appearance.FontStyleDelta")));
            this.progressBarControl_Uninstall.Properties.Appearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("progressBarControl_Uninstall.Properties.Appearance.GradientMode")));
            this.progressBarControl_Uninstall.Properties.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("progressBarControl_Uninstall.Properties.Appearance.Image")));
            this.progressBarControl_Uninstall.Properties.AppearanceDisabled.FontSizeDelta = ((int)(resources.GetObject("progressBarControl_Uninstall.Properties.AppearanceDisabled.FontSizeDelta")));
            this.progressBarControl_Uninstall.Properties.AppearanceDisabled.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("progressBarControl_Uninstall.Properties.AppearanceDisabled.FontStyleDelta")));
            this.progressBarControl_Uninstall.Properties.AppearanceDisabled.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("progressBarControl_Uninstall.Properties.AppearanceDisabled.GradientMode")));
            this.progressBarControl_Uninstall.Properties.AppearanceDisabled.Image = ((System.Drawing.Image)(resources.GetObject("progressBarControl_Uninstall.Properties.AppearanceDisabled.Image")));
            this.progressBarControl_Uninstall.Properties.AppearanceFocused.FontSizeDelta = ((int)(resources.GetObject("progressBarControl_Uninstall.Properties.AppearanceFocused.FontSizeDelta")));
            this.progressBarControl_Uninstall.Properties.AppearanceFocused.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("progressBarControl_Uninstall.Properties.AppearanceFocused.FontStyleDelta")));
            this.progressBarControl_Uninstall.Properties.AppearanceFocused.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("progressBarControl_Uninstall.Properties.AppearanceFocused.GradientMode")));
            this.progressBarControl_Uninstall.Properties.AppearanceFocused.Image = ((System.Drawing.Image)(resources.GetObject("progressBarControl_Uninstall.Properties.AppearanceFocused.Image")));
            this.progressBarControl_Uninstall.Properties.AppearanceReadOnly.FontSizeDelta = ((int)(resources.GetObject("progressBarControl_Uninstall.Properties.AppearanceReadOnly.FontSizeDelta")));
            this.progressBarControl_Uninstall.Properties.AppearanceReadOnly.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("progressBarControl_Uninstall.Properties.AppearanceReadOnly.FontStyleDelta")));
            this.progressBarControl_Uninstall.Properties.AppearanceReadOnly.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("progressBarControl_Uninstall.Properties.AppearanceReadOnly.GradientMode")));
            this.progressBarControl_Uninstall.Properties.AppearanceReadOnly.Image = ((System.Drawing.Image)(resources.GetObject("progressBarControl_Uninstall.Properties.AppearanceReadOnly.Image")));
            this.progressBarControl_Uninstall.Properties.AutoHeight = ((bool)(resources.GetObject("progressBarControl_Uninstall.Properties.AutoHeight")));
            this.progressBarControl_Uninstall.Properties.ShowTitle = true;
            this.progressBarControl_Uninstall.Properties.Step = 1;
            // 
            // wizardPage_UninstallList
            // 
            resources.ApplyResources(this.wizardPage_UninstallList, "wizardPage_UninstallList");
            this.wizardPage_UninstallList.Controls.Add(this.searchControl2);
            this.wizardPage_UninstallList.Controls.Add(this.treeList_Uninstall);
            this.wizardPage_UninstallList.Controls.Add(this.cB_SeletAll);
            this.wizardPage_UninstallList.Name = "wizardPage_UninstallList";
            // 
            // searchControl2
            // 
            resources.ApplyResources(this.searchControl2, "searchControl2");
            this.searchControl2.Client = this.treeList_Uninstall;
            this.searchControl2.Name = "searchControl2";
            this.searchControl2.Properties.AccessibleDescription = resources.GetString("searchControl2.Properties.AccessibleDescription");
            this.searchControl2.Properties.AccessibleName = resources.GetString("searchControl2.Properties.AccessibleName");
            this.searchControl2.Properties.AutoHeight = ((bool)(resources.GetObject("searchControl2.Properties.AutoHeight")));
            this.searchControl2.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Repository.ClearButton(),
            new DevExpress.XtraEditors.Repository.SearchButton()});
            this.searchControl2.Properties.Client = this.treeList_Uninstall;
            this.searchControl2.Properties.NullValuePrompt = resources.GetString("searchControl2.Properties.NullValuePrompt");
            this.searchControl2.Properties.NullValuePromptShowForEmptyValue = ((bool)(resources.GetObject("searchControl2.Properties.NullValuePromptShowForEmptyValue")));
            // 
            // treeList_Uninstall
            // 
            resources.ApplyResources(this.treeList_Uninstall, "treeList_Uninstall");
            this.treeList_Uninstall.Name = "treeList_Uninstall";
            this.treeList_Uninstall.OptionsBehavior.EnableFiltering = true;
            this.treeList_Uninstall.OptionsMenu.EnableColumnMenu = false;
            this.treeList_Uninstall.OptionsMenu.EnableFooterMenu = false;
            this.treeList_Uninstall.OptionsView.ShowRoot = false;
            this.treeList_Uninstall.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemCheckEdit_Uninstall});
            // 
            // repositoryItemCheckEdit_Uninstall
            // 
            resources.ApplyResources(this.repositoryItemCheckEdit_Uninstall, "repositoryItemCheckEdit_Uninstall");
            this.repositoryItemCheckEdit_Uninstall.Name = "repositoryItemCheckEdit_Uninstall";
            // 
            // cB_SeletAll
            // 
            resources.ApplyResources(this.cB_SeletAll, "cB_SeletAll");
            this.cB_SeletAll.Name = "cB_SeletAll";
            this.cB_SeletAll.Properties.AccessibleDescription = resources.GetString("cB_SeletAll.Properties.AccessibleDescription");
            this.cB_SeletAll.Properties.AccessibleName = resources.GetString("cB_SeletAll.Properties.AccessibleName");
            this.cB_SeletAll.Properties.AutoHeight = ((bool)(resources.GetObject("cB_SeletAll.Properties.AutoHeight")));
            this.cB_SeletAll.Properties.Caption = resources.GetString("cB_SeletAll.Properties.Caption");
            this.cB_SeletAll.Properties.DisplayValueChecked = resources.GetString("cB_SeletAll.Properties.DisplayValueChecked");
            this.cB_SeletAll.Properties.DisplayValueGrayed = resources.GetString("cB_SeletAll.Properties.DisplayValueGrayed");
            this.cB_SeletAll.Properties.DisplayValueUnchecked = resources.GetString("cB_SeletAll.Properties.DisplayValueUnchecked");
            this.cB_SeletAll.CheckedChanged += new System.EventHandler(this.cB_SeletAll_CheckedChanged);
            // 
            // wizardPage_Reading
            // 
            resources.ApplyResources(this.wizardPage_Reading, "wizardPage_Reading");
            this.wizardPage_Reading.AllowBack = false;
            this.wizardPage_Reading.AllowCancel = false;
            this.wizardPage_Reading.AllowNext = false;
            this.wizardPage_Reading.Controls.Add(this.tableLayoutPanel1);
            this.wizardPage_Reading.Name = "wizardPage_Reading";
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.label_PreImport, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.progressBarControl_PreImport, 0, 2);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // label_PreImport
            // 
            resources.ApplyResources(this.label_PreImport, "label_PreImport");
            this.label_PreImport.Name = "label_PreImport";
            // 
            // progressBarControl_PreImport
            // 
            resources.ApplyResources(this.progressBarControl_PreImport, "progressBarControl_PreImport");
            this.progressBarControl_PreImport.Name = "progressBarControl_PreImport";
            this.progressBarControl_PreImport.Properties.AccessibleDescription = resources.GetString("progressBarControl_PreImport.Properties.AccessibleDescription");
            this.progressBarControl_PreImport.Properties.AccessibleName = resources.GetString("progressBarControl_PreImport.Properties.AccessibleName");
            this.progressBarControl_PreImport.Properties.Appearance.FontSizeDelta = ((int)(resources.GetObject("progressBarControl_PreImport.Properties.Appearance.FontSizeDelta")));
            this.progressBarControl_PreImport.Properties.Appearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("progressBarControl_PreImport.Properties.Appearance.FontStyleDelta")));
            this.progressBarControl_PreImport.Properties.Appearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("progressBarControl_PreImport.Properties.Appearance.GradientMode")));
            this.progressBarControl_PreImport.Properties.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("progressBarControl_PreImport.Properties.Appearance.Image")));
            this.progressBarControl_PreImport.Properties.AppearanceDisabled.FontSizeDelta = ((int)(resources.GetObject("progressBarControl_PreImport.Properties.AppearanceDisabled.FontSizeDelta")));
            this.progressBarControl_PreImport.Properties.AppearanceDisabled.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("progressBarControl_PreImport.Properties.AppearanceDisabled.FontStyleDelta")));
            this.progressBarControl_PreImport.Properties.AppearanceDisabled.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("progressBarControl_PreImport.Properties.AppearanceDisabled.GradientMode")));
            this.progressBarControl_PreImport.Properties.AppearanceDisabled.Image = ((System.Drawing.Image)(resources.GetObject("progressBarControl_PreImport.Properties.AppearanceDisabled.Image")));
            this.progressBarControl_PreImport.Properties.AppearanceFocused.FontSizeDelta = ((int)(resources.GetObject("progressBarControl_PreImport.Properties.AppearanceFocused.FontSizeDelta")));
            this.progressBarControl_PreImport.Properties.AppearanceFocused.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("progressBarControl_PreImport.Properties.AppearanceFocused.FontStyleDelta")));
            this.progressBarControl_PreImport.Properties.AppearanceFocused.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("progressBarControl_PreImport.Properties.AppearanceFocused.GradientMode")));
            this.progressBarControl_PreImport.Properties.AppearanceFocused.Image = ((System.Drawing.Image)(resources.GetObject("progressBarControl_PreImport.Properties.AppearanceFocused.Image")));
            this.progressBarControl_PreImport.Properties.AppearanceReadOnly.FontSizeDelta = ((int)(resources.GetObject("progressBarControl_PreImport.Properties.AppearanceReadOnly.FontSizeDelta")));
            this.progressBarControl_PreImport.Properties.AppearanceReadOnly.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("progressBarControl_PreImport.Properties.AppearanceReadOnly.FontStyleDelta")));
            this.progressBarControl_PreImport.Properties.AppearanceReadOnly.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("progressBarControl_PreImport.Properties.AppearanceReadOnly.GradientMode")));
            this.progressBarControl_PreImport.Properties.AppearanceReadOnly.Image = ((System.Drawing.Image)(resources.GetObject("progressBarControl_PreImport.Properties.AppearanceReadOnly.Image")));
            this.progressBarControl_PreImport.Properties.AutoHeight = ((bool)(resources.GetObject("progressBarControl_PreImport.Properties.AutoHeight")));
            this.progressBarControl_PreImport.Properties.ShowTitle = true;
            this.progressBarControl_PreImport.Properties.Step = 1;
            // 
            // wizardPage_Installing
            // 
            resources.ApplyResources(this.wizardPage_Installing, "wizardPage_Installing");
            this.wizardPage_Installing.AllowBack = false;
            this.wizardPage_Installing.AllowCancel = false;
            this.wizardPage_Installing.AllowNext = false;
            this.wizardPage_Installing.Controls.Add(this.tableLayoutPanel2);
            this.wizardPage_Installing.Name = "wizardPage_Installing";
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.label_Import, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this.progressBarControl_Import, 0, 2);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // label_Import
            // 
            resources.ApplyResources(this.label_Import, "label_Import");
            this.label_Import.Name = "label_Import";
            // 
            // progressBarControl_Import
            // 
            resources.ApplyResources(this.progressBarControl_Import, "progressBarControl_Import");
            this.progressBarControl_Import.Name = "progressBarControl_Import";
            this.progressBarControl_Import.Properties.AccessibleDescription = resources.GetString("progressBarControl_Import.Properties.AccessibleDescription");
            this.progressBarControl_Import.Properties.AccessibleName = resources.GetString("progressBarControl_Import.Properties.AccessibleName");
            this.progressBarControl_Import.Properties.Appearance.FontSizeDelta = ((int)(resources.GetObject("progressBarControl_Import.Properties.Appearance.FontSizeDelta")));
            this.progressBarControl_Import.Properties.Appearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("progressBarControl_Import.Properties.Appearance.FontStyleDelta")));
            this.progressBarControl_Import.Properties.Appearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("progressBarControl_Import.Properties.Appearance.GradientMode")));
            this.progressBarControl_Import.Properties.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("progressBarControl_Import.Properties.Appearance.Image")));
            this.progressBarControl_Import.Properties.AppearanceDisabled.FontSizeDelta = ((int)(resources.GetObject("progressBarControl_Import.Properties.AppearanceDisabled.FontSizeDelta")));
            this.progressBarControl_Import.Properties.AppearanceDisabled.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("progressBarControl_Import.Properties.AppearanceDisabled.FontStyleDelta")));
            this.progressBarControl_Import.Properties.AppearanceDisabled.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("progressBarControl_Import.Properties.AppearanceDisabled.GradientMode")));
            this.progressBarControl_Import.Properties.AppearanceDisabled.Image = ((System.Drawing.Image)(resources.GetObject("progressBarControl_Import.Properties.AppearanceDisabled.Image")));
            this.progressBarControl_Import.Properties.AppearanceFocused.FontSizeDelta = ((int)(resources.GetObject("progressBarControl_Import.Properties.AppearanceFocused.FontSizeDelta")));
            this.progressBarControl_Import.Properties.AppearanceFocused.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("progressBarControl_Import.Properties.AppearanceFocused.FontStyleDelta")));
            this.progressBarControl_Import.Properties.AppearanceFocused.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("progressBarControl_Import.Properties.AppearanceFocused.GradientMode")));
            this.progressBarControl_Import.Properties.AppearanceFocused.Image = ((System.Drawing.Image)(resources.GetObject("progressBarControl_Import.Properties.AppearanceFocused.Image")));
            this.progressBarControl_Import.Properties.AppearanceReadOnly.FontSizeDelta = ((int)(resources.GetObject("progressBarControl_Import.Properties.AppearanceReadOnly.FontSizeDelta")));
            this.progressBarControl_Import.Properties.AppearanceReadOnly.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("progressBarControl_Import.Properties.AppearanceReadOnly.FontStyleDelta")));
            this.progressBarControl_Import.Properties.AppearanceReadOnly.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("progressBarControl_Import.Properties.AppearanceReadOnly.GradientMode")));
            this.progressBarControl_Import.Properties.AppearanceReadOnly.Image = ((System.Drawing.Image)(resources.GetObject("progressBarControl_Import.Properties.AppearanceReadOnly.Image")));
            this.progressBarControl_Import.Properties.AutoHeight = ((bool)(resources.GetObject("progressBarControl_Import.Properties.AutoHeight")));
            this.progressBarControl_Import.Properties.ShowTitle = true;
            this.progressBarControl_Import.Properties.Step = 1;
            // 
            // wizardPage_ImportView
            // 
            resources.ApplyResources(this.wizardPage_ImportView, "wizardPage_ImportView");
            this.wizardPage_ImportView.Controls.Add(this.searchControl1);
            this.wizardPage_ImportView.Controls.Add(this.treeList_ImportView);
            this.wizardPage_ImportView.Name = "wizardPage_ImportView";
            // 
            // searchControl1
            // 
            resources.ApplyResources(this.searchControl1, "searchControl1");
            this.searchControl1.Client = this.treeList_ImportView;
            this.searchControl1.Name = "searchControl1";
            this.searchControl1.Properties.AccessibleDescription = resources.GetString("searchControl1.Properties.AccessibleDescription");
            this.searchControl1.Properties.AccessibleName = resources.GetString("searchControl1.Properties.AccessibleName");
            this.searchControl1.Properties.AutoHeight = ((bool)(resources.GetObject("searchControl1.Properties.AutoHeight")));
            this.searchControl1.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Repository.ClearButton(),
            new DevExpress.XtraEditors.Repository.SearchButton()});
            this.searchControl1.Properties.Client = this.treeList_ImportView;
            this.searchControl1.Properties.NullValuePrompt = resources.GetString("searchControl1.Properties.NullValuePrompt");
            this.searchControl1.Properties.NullValuePromptShowForEmptyValue = ((bool)(resources.GetObject("searchControl1.Properties.NullValuePromptShowForEmptyValue")));
            // 
            // treeList_ImportView
            // 
            resources.ApplyResources(this.treeList_ImportView, "treeList_ImportView");
            this.treeList_ImportView.Name = "treeList_ImportView";
            this.treeList_ImportView.OptionsBehavior.EnableFiltering = true;
            this.treeList_ImportView.OptionsBehavior.ReadOnly = true;
            this.treeList_ImportView.OptionsMenu.EnableColumnMenu = false;
            this.treeList_ImportView.OptionsMenu.EnableFooterMenu = false;
            this.treeList_ImportView.OptionsView.ShowRoot = false;
            this.treeList_ImportView.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemPictureEdit,
            this.repositoryItemButtonEdit_LoadImage,
            this.repositoryItemButtonEdit_LoadImageDisable});
            this.treeList_ImportView.CustomNodeCellEdit += new DevExpress.XtraTreeList.GetCustomNodeCellEditEventHandler(this.treeList_ImportView_CustomNodeCellEdit);
            this.treeList_ImportView.CustomDrawNodeCell += new DevExpress.XtraTreeList.CustomDrawNodeCellEventHandler(this.treeList_ImportView_CustomDrawNodeCell);
            // 
            // repositoryItemPictureEdit
            // 
            resources.ApplyResources(this.repositoryItemPictureEdit, "repositoryItemPictureEdit");
            this.repositoryItemPictureEdit.Name = "repositoryItemPictureEdit";
            // 
            // repositoryItemButtonEdit_LoadImage
            // 
            resources.ApplyResources(this.repositoryItemButtonEdit_LoadImage, "repositoryItemButtonEdit_LoadImage");
            resources.ApplyResources(serializableAppearanceObject1, "serializableAppearanceObject1");
            this.repositoryItemButtonEdit_LoadImage.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("repositoryItemButtonEdit_LoadImage.Buttons"))), resources.GetString("repositoryItemButtonEdit_LoadImage.Buttons1"), ((int)(resources.GetObject("repositoryItemButtonEdit_LoadImage.Buttons2"))), ((bool)(resources.GetObject("repositoryItemButtonEdit_LoadImage.Buttons3"))), ((bool)(resources.GetObject("repositoryItemButtonEdit_LoadImage.Buttons4"))), ((bool)(resources.GetObject("repositoryItemButtonEdit_LoadImage.Buttons5"))), ((DevExpress.XtraEditors.ImageLocation)(resources.GetObject("repositoryItemButtonEdit_LoadImage.Buttons6"))), ((System.Drawing.Image)(resources.GetObject("repositoryItemButtonEdit_LoadImage.Buttons7"))), new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject1, resources.GetString("repositoryItemButtonEdit_LoadImage.Buttons8"), resources.GetObject("repositoryItemButtonEdit_LoadImage.Buttons9"), ((DevExpress.Utils.SuperToolTip)(resources.GetObject("repositoryItemButtonEdit_LoadImage.Buttons10"))), ((bool)(resources.GetObject("repositoryItemButtonEdit_LoadImage.Buttons11"))))});
            this.repositoryItemButtonEdit_LoadImage.Mask.AutoComplete = ((DevExpress.XtraEditors.Mask.AutoCompleteType)(resources.GetObject("repositoryItemButtonEdit_LoadImage.Mask.AutoComplete")));
            this.repositoryItemButtonEdit_LoadImage.Mask.BeepOnError = ((bool)(resources.GetObject("repositoryItemButtonEdit_LoadImage.Mask.BeepOnError")));
            this.repositoryItemButtonEdit_LoadImage.Mask.EditMask = resources.GetString("repositoryItemButtonEdit_LoadImage.Mask.EditMask");
            this.repositoryItemButtonEdit_LoadImage.Mask.IgnoreMaskBlank = ((bool)(resources.GetObject("repositoryItemButtonEdit_LoadImage.Mask.IgnoreMaskBlank")));
            this.repositoryItemButtonEdit_LoadImage.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("repositoryItemButtonEdit_LoadImage.Mask.MaskType")));
            this.repositoryItemButtonEdit_LoadImage.Mask.PlaceHolder = ((char)(resources.GetObject("repositoryItemButtonEdit_LoadImage.Mask.PlaceHolder")));
            this.repositoryItemButtonEdit_LoadImage.Mask.SaveLiteral = ((bool)(resources.GetObject("repositoryItemButtonEdit_LoadImage.Mask.SaveLiteral")));
            this.repositoryItemButtonEdit_LoadImage.Mask.ShowPlaceHolders = ((bool)(resources.GetObject("repositoryItemButtonEdit_LoadImage.Mask.ShowPlaceHolders")));
            this.repositoryItemButtonEdit_LoadImage.Mask.UseMaskAsDisplayFormat = ((bool)(resources.GetObject("repositoryItemButtonEdit_LoadImage.Mask.UseMaskAsDisplayFormat")));
            this.repositoryItemButtonEdit_LoadImage.Name = "repositoryItemButtonEdit_LoadImage";
            this.repositoryItemButtonEdit_LoadImage.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.repositoryItemButtonEdit_LoadImage.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.repositoryItemButtonEdit_LoadImage_ButtonClick);
            // 
            // repositoryItemButtonEdit_LoadImageDisable
            // 
            resources.ApplyResources(this.repositoryItemButtonEdit_LoadImageDisable, "repositoryItemButtonEdit_LoadImageDisable");
            resources.ApplyResources(serializableAppearanceObject2, "serializableAppearanceObject2");
            this.repositoryItemButtonEdit_LoadImageDisable.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("repositoryItemButtonEdit_LoadImageDisable.Buttons"))), resources.GetString("repositoryItemButtonEdit_LoadImageDisable.Buttons1"), ((int)(resources.GetObject("repositoryItemButtonEdit_LoadImageDisable.Buttons2"))), ((bool)(resources.GetObject("repositoryItemButtonEdit_LoadImageDisable.Buttons3"))), ((bool)(resources.GetObject("repositoryItemButtonEdit_LoadImageDisable.Buttons4"))), ((bool)(resources.GetObject("repositoryItemButtonEdit_LoadImageDisable.Buttons5"))), ((DevExpress.XtraEditors.ImageLocation)(resources.GetObject("repositoryItemButtonEdit_LoadImageDisable.Buttons6"))), ((System.Drawing.Image)(resources.GetObject("repositoryItemButtonEdit_LoadImageDisable.Buttons7"))), new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject2, resources.GetString("repositoryItemButtonEdit_LoadImageDisable.Buttons8"), resources.GetObject("repositoryItemButtonEdit_LoadImageDisable.Buttons9"), ((DevExpress.Utils.SuperToolTip)(resources.GetObject("repositoryItemButtonEdit_LoadImageDisable.Buttons10"))), ((bool)(resources.GetObject("repositoryItemButtonEdit_LoadImageDisable.Buttons11"))))});
            this.repositoryItemButtonEdit_LoadImageDisable.Mask.AutoComplete = ((DevExpress.XtraEditors.Mask.AutoCompleteType)(resources.GetObject("repositoryItemButtonEdit_LoadImageDisable.Mask.AutoComplete")));
            this.repositoryItemButtonEdit_LoadImageDisable.Mask.BeepOnError = ((bool)(resources.GetObject("repositoryItemButtonEdit_LoadImageDisable.Mask.BeepOnError")));
            this.repositoryItemButtonEdit_LoadImageDisable.Mask.EditMask = resources.GetString("repositoryItemButtonEdit_LoadImageDisable.Mask.EditMask");
            this.repositoryItemButtonEdit_LoadImageDisable.Mask.IgnoreMaskBlank = ((bool)(resources.GetObject("repositoryItemButtonEdit_LoadImageDisable.Mask.IgnoreMaskBlank")));
            this.repositoryItemButtonEdit_LoadImageDisable.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("repositoryItemButtonEdit_LoadImageDisable.Mask.MaskType")));
            this.repositoryItemButtonEdit_LoadImageDisable.Mask.PlaceHolder = ((char)(resources.GetObject("repositoryItemButtonEdit_LoadImageDisable.Mask.PlaceHolder")));
            this.repositoryItemButtonEdit_LoadImageDisable.Mask.SaveLiteral = ((bool)(resources.GetObject("repositoryItemButtonEdit_LoadImageDisable.Mask.SaveLiteral")));
            this.repositoryItemButtonEdit_LoadImageDisable.Mask.ShowPlaceHolders = ((bool)(resources.GetObject("repositoryItemButtonEdit_LoadImageDisable.Mask.ShowPlaceHolders")));
            this.repositoryItemButtonEdit_LoadImageDisable.Mask.UseMaskAsDisplayFormat = ((bool)(resources.GetObject("repositoryItemButtonEdit_LoadImageDisable.Mask.UseMaskAsDisplayFormat")));
            this.repositoryItemButtonEdit_LoadImageDisable.Name = "repositoryItemButtonEdit_LoadImageDisable";
            this.repositoryItemButtonEdit_LoadImageDisable.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            // 
            // completionWizardPage
            // 
            resources.ApplyResources(this.completionWizardPage, "completionWizardPage");
            this.completionWizardPage.AllowBack = false;
            this.completionWizardPage.AllowCancel = false;
            this.completionWizardPage.Name = "completionWizardPage";
            // 
            // wizardPage_Broswe
            // 
            resources.ApplyResources(this.wizardPage_Broswe, "wizardPage_Broswe");
            this.wizardPage_Broswe.Controls.Add(this.textBox_directory);
            this.wizardPage_Broswe.Controls.Add(this.button_BrowseFiles);
            this.wizardPage_Broswe.Controls.Add(this.radioGroup_PreImport);
            this.wizardPage_Broswe.Controls.Add(this.label_PreimportNotice);
            this.wizardPage_Broswe.Controls.Add(this.button_BrowseFromDir);
            this.wizardPage_Broswe.Name = "wizardPage_Broswe";
            // 
            // textBox_directory
            // 
            resources.ApplyResources(this.textBox_directory, "textBox_directory");
            this.textBox_directory.Name = "textBox_directory";
            // 
            // button_BrowseFiles
            // 
            resources.ApplyResources(this.button_BrowseFiles, "button_BrowseFiles");
            this.button_BrowseFiles.Name = "button_BrowseFiles";
            this.button_BrowseFiles.UseVisualStyleBackColor = true;
            this.button_BrowseFiles.Click += new System.EventHandler(this.button_Broswe_Click);
            // 
            // radioGroup_PreImport
            // 
            resources.ApplyResources(this.radioGroup_PreImport, "radioGroup_PreImport");
            this.radioGroup_PreImport.Name = "radioGroup_PreImport";
            this.radioGroup_PreImport.Properties.AccessibleDescription = resources.GetString("radioGroup_PreImport.Properties.AccessibleDescription");
            this.radioGroup_PreImport.Properties.AccessibleName = resources.GetString("radioGroup_PreImport.Properties.AccessibleName");
            this.radioGroup_PreImport.Properties.Appearance.BackColor = ((System.Drawing.Color)(resources.GetObject("radioGroup_PreImport.Properties.Appearance.BackColor")));
            this.radioGroup_PreImport.Properties.Appearance.FontSizeDelta = ((int)(resources.GetObject("radioGroup_PreImport.Properties.Appearance.FontSizeDelta")));
            this.radioGroup_PreImport.Properties.Appearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("radioGroup_PreImport.Properties.Appearance.FontStyleDelta")));
            this.radioGroup_PreImport.Properties.Appearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("radioGroup_PreImport.Properties.Appearance.GradientMode")));
            this.radioGroup_PreImport.Properties.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("radioGroup_PreImport.Properties.Appearance.Image")));
            this.radioGroup_PreImport.Properties.Appearance.Options.UseBackColor = true;
            this.radioGroup_PreImport.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.radioGroup_PreImport.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.RadioGroupItem[] {
            new DevExpress.XtraEditors.Controls.RadioGroupItem(resources.GetObject("radioGroup_PreImport.Properties.Items"), resources.GetString("radioGroup_PreImport.Properties.Items1")),
            new DevExpress.XtraEditors.Controls.RadioGroupItem(resources.GetObject("radioGroup_PreImport.Properties.Items2"), resources.GetString("radioGroup_PreImport.Properties.Items3"))});
            this.radioGroup_PreImport.SelectedIndexChanged += new System.EventHandler(this.radioGroup_Import_SelectedIndexChanged);
            // 
            // label_PreimportNotice
            // 
            resources.ApplyResources(this.label_PreimportNotice, "label_PreimportNotice");
            this.label_PreimportNotice.Name = "label_PreimportNotice";
            // 
            // button_BrowseFromDir
            // 
            resources.ApplyResources(this.button_BrowseFromDir, "button_BrowseFromDir");
            this.button_BrowseFromDir.Name = "button_BrowseFromDir";
            this.button_BrowseFromDir.UseVisualStyleBackColor = true;
            this.button_BrowseFromDir.Click += new System.EventHandler(this.button_Broswe_Click);
            // 
            // welcomeWizardPage
            // 
            resources.ApplyResources(this.welcomeWizardPage, "welcomeWizardPage");
            this.welcomeWizardPage.Controls.Add(this.radioGroup_Action);
            this.welcomeWizardPage.Name = "welcomeWizardPage";
            // 
            // radioGroup_Action
            // 
            resources.ApplyResources(this.radioGroup_Action, "radioGroup_Action");
            this.radioGroup_Action.Name = "radioGroup_Action";
            this.radioGroup_Action.Properties.AccessibleDescription = resources.GetString("radioGroup_Action.Properties.AccessibleDescription");
            this.radioGroup_Action.Properties.AccessibleName = resources.GetString("radioGroup_Action.Properties.AccessibleName");
            this.radioGroup_Action.Properties.Appearance.BackColor = ((System.Drawing.Color)(resources.GetObject("radioGroup_Action.Properties.Appearance.BackColor")));
            this.radioGroup_Action.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("radioGroup_Action.Properties.Appearance.Font")));
            this.radioGroup_Action.Properties.Appearance.FontSizeDelta = ((int)(resources.GetObject("radioGroup_Action.Properties.Appearance.FontSizeDelta")));
            this.radioGroup_Action.Properties.Appearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("radioGroup_Action.Properties.Appearance.FontStyleDelta")));
            this.radioGroup_Action.Properties.Appearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("radioGroup_Action.Properties.Appearance.GradientMode")));
            this.radioGroup_Action.Properties.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("radioGroup_Action.Properties.Appearance.Image")));
            this.radioGroup_Action.Properties.Appearance.Options.UseBackColor = true;
            this.radioGroup_Action.Properties.Appearance.Options.UseFont = true;
            this.radioGroup_Action.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.radioGroup_Action.SelectedIndexChanged += new System.EventHandler(this.radioGroup_Action_SelectedIndexChanged);
            // 
            // simpleButton_Menu
            // 
            resources.ApplyResources(this.simpleButton_Menu, "simpleButton_Menu");
            this.simpleButton_Menu.Name = "simpleButton_Menu";
            this.simpleButton_Menu.Click += new System.EventHandler(this.simpleButton_Menu_Click);
            // 
            // wizardControl
            // 
            resources.ApplyResources(this.wizardControl, "wizardControl");
            this.wizardControl.Appearance.ExteriorPage.Font = ((System.Drawing.Font)(resources.GetObject("wizardControl.Appearance.ExteriorPage.Font")));
            this.wizardControl.Appearance.ExteriorPage.FontSizeDelta = ((int)(resources.GetObject("wizardControl.Appearance.ExteriorPage.FontSizeDelta")));
            this.wizardControl.Appearance.ExteriorPage.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("wizardControl.Appearance.ExteriorPage.FontStyleDelta")));
            this.wizardControl.Appearance.ExteriorPage.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("wizardControl.Appearance.ExteriorPage.GradientMode")));
            this.wizardControl.Appearance.ExteriorPage.Image = ((System.Drawing.Image)(resources.GetObject("wizardControl.Appearance.ExteriorPage.Image")));
            this.wizardControl.Appearance.ExteriorPage.Options.UseFont = true;
            this.wizardControl.Appearance.Page.Font = ((System.Drawing.Font)(resources.GetObject("wizardControl.Appearance.Page.Font")));
            this.wizardControl.Appearance.Page.FontSizeDelta = ((int)(resources.GetObject("wizardControl.Appearance.Page.FontSizeDelta")));
            this.wizardControl.Appearance.Page.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("wizardControl.Appearance.Page.FontStyleDelta")));
            this.wizardControl.Appearance.Page.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("wizardControl.Appearance.Page.GradientMode")));
            this.wizardControl.Appearance.Page.Image = ((System.Drawing.Image)(resources.GetObject("wizardControl.Appearance.Page.Image")));
            this.wizardControl.Appearance.Page.Options.UseFont = true;
            this.wizardControl.Appearance.PageTitle.Font = ((System.Drawing.Font)(resources.GetObject("wizardControl.Appearance.PageTitle.Font")));
            this.wizardControl.Appearance.PageTitle.FontSizeDelta = ((int)(resources.GetObject("wizardControl.Appearance.PageTitle.FontSizeDelta")));
            this.wizardControl.Appearance.PageTitle.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("wizardControl.Appearance.PageTitle.FontStyleDelta")));
            this.wizardControl.Appearance.PageTitle.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("wizardControl.Appearance.PageTitle.GradientMode")));
            this.wizardControl.Appearance.PageTitle.Image = ((System.Drawing.Image)(resources.GetObject("wizardControl.Appearance.PageTitle.Image")));
            this.wizardControl.Appearance.PageTitle.Options.UseFont = true;
            this.wizardControl.Controls.Add(this.simpleButton_Menu);
            this.wizardControl.Controls.Add(this.welcomeWizardPage);
            this.wizardControl.Controls.Add(this.wizardPage_Broswe);
            this.wizardControl.Controls.Add(this.completionWizardPage);
            this.wizardControl.Controls.Add(this.wizardPage_ImportView);
            this.wizardControl.Controls.Add(this.wizardPage_Installing);
            this.wizardControl.Controls.Add(this.wizardPage_Reading);
            this.wizardControl.Controls.Add(this.wizardPage_UninstallList);
            this.wizardControl.Controls.Add(this.wizardPage_Uninstalling);
            this.wizardControl.Controls.Add(this.wizardPage_Changeimg);
            this.wizardControl.Name = "wizardControl";
            this.wizardControl.Pages.AddRange(new DevExpress.XtraWizard.BaseWizardPage[] {
            this.welcomeWizardPage,
            this.wizardPage_Broswe,
            this.wizardPage_Reading,
            this.wizardPage_ImportView,
            this.wizardPage_Installing,
            this.wizardPage_UninstallList,
            this.wizardPage_Uninstalling,
            this.wizardPage_Changeimg,
            this.completionWizardPage});
            this.wizardControl.SelectedPageChanged += new DevExpress.XtraWizard.WizardPageChangedEventHandler(this.wizardControl_SelectedPageChanged);
            this.wizardControl.CancelClick += new System.ComponentModel.CancelEventHandler(this.wizardControl_CancelClick);
            this.wizardControl.FinishClick += new System.ComponentModel.CancelEventHandler(this.wizardControl_FinishClick);
            this.wizardControl.NextClick += new DevExpress.XtraWizard.WizardCommandButtonClickEventHandler(this.wizardControl_NextClick);
            this.wizardControl.PrevClick += new DevExpress.XtraWizard.WizardCommandButtonClickEventHandler(this.wizardControl_PrevClick);
            // 
            // MainForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.wizardControl);
            this.Name = "MainForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.wizardPage_Changeimg.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.searchControl3.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.treeList_ChangeImg)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).EndInit();
            this.wizardPage_Uninstalling.ResumeLayout(false);
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.progressBarControl_Uninstall.Properties)).EndInit();
            this.wizardPage_UninstallList.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.searchControl2.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.treeList_Uninstall)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit_Uninstall)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cB_SeletAll.Properties)).EndInit();
            this.wizardPage_Reading.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.progressBarControl_PreImport.Properties)).EndInit();
            this.wizardPage_Installing.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.progressBarControl_Import.Properties)).EndInit();
            this.wizardPage_ImportView.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.searchControl1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.treeList_ImportView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemPictureEdit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemButtonEdit_LoadImage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemButtonEdit_LoadImageDisable)).EndInit();
            this.wizardPage_Broswe.ResumeLayout(false);
            this.wizardPage_Broswe.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.radioGroup_PreImport.Properties)).EndInit();
            this.welcomeWizardPage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.radioGroup_Action.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.wizardControl)).EndInit();
            this.wizardControl.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.ComponentModel.BackgroundWorker backgroundWorker;
        private DevExpress.XtraSplashScreen.SplashScreenManager splashScreenManager1;
        private Infralution.Localization.CultureManager cultureManager1;
        private DevExpress.XtraWizard.WizardControl wizardControl;
        private DevExpress.XtraEditors.SimpleButton simpleButton_Menu;
        private DevExpress.XtraWizard.WelcomeWizardPage welcomeWizardPage;
        private DevExpress.XtraEditors.RadioGroup radioGroup_Action;
        private DevExpress.XtraWizard.WizardPage wizardPage_Broswe;
        private System.Windows.Forms.TextBox textBox_directory;
        private System.Windows.Forms.Button button_BrowseFiles;
        private DevExpress.XtraEditors.RadioGroup radioGroup_PreImport;
        private System.Windows.Forms.Label label_PreimportNotice;
        private System.Windows.Forms.Button button_BrowseFromDir;
        private DevExpress.XtraWizard.CompletionWizardPage completionWizardPage;
        private DevExpress.XtraWizard.WizardPage wizardPage_ImportView;
        private DevExpress.XtraTreeList.TreeList treeList_ImportView;
        private DevExpress.XtraEditors.Repository.RepositoryItemPictureEdit repositoryItemPictureEdit;
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit repositoryItemButtonEdit_LoadImage;
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit repositoryItemButtonEdit_LoadImageDisable;
        private DevExpress.XtraWizard.WizardPage wizardPage_Installing;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.Label label_Import;
        private DevExpress.XtraEditors.ProgressBarControl progressBarControl_Import;
        private DevExpress.XtraWizard.WizardPage wizardPage_Reading;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label label_PreImport;
        private DevExpress.XtraEditors.ProgressBarControl progressBarControl_PreImport;
        private DevExpress.XtraWizard.WizardPage wizardPage_UninstallList;
        private DevExpress.XtraTreeList.TreeList treeList_Uninstall;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEdit_Uninstall;
        private DevExpress.XtraWizard.WizardPage wizardPage_Uninstalling;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private System.Windows.Forms.Label label_Uninstall;
        private DevExpress.XtraEditors.ProgressBarControl progressBarControl_Uninstall;
        private DevExpress.XtraWizard.WizardPage wizardPage_Changeimg;
        private DevExpress.XtraTreeList.TreeList treeList_ChangeImg;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEdit1;
        private DevExpress.XtraEditors.SearchControl searchControl1;
        private DevExpress.XtraEditors.SearchControl searchControl2;
        private DevExpress.XtraEditors.SearchControl searchControl3;
        private DevExpress.XtraEditors.CheckEdit cB_SeletAll;
    }
}
