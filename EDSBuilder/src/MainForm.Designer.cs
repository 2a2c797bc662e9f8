namespace EDS_Builder
{
    partial class MainForm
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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.cultureManager = new Infralution.Localization.CultureManager(this.components);
            this.userControlMainForm = new EDS_Builder.UserControlMainForm();
            this.popupMenu_Left = new DevExpress.XtraBars.PopupMenu(this.components);
            this.barButtonItem_AddSection = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem_AddEntry = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem_RenameSection = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem_DelSection = new DevExpress.XtraBars.BarButtonItem();
            this.barManager = new DevExpress.XtraBars.BarManager(this.components);
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.imageCollection = new DevExpress.Utils.ImageCollection(this.components);
            this.barCheckItem1 = new DevExpress.XtraBars.BarCheckItem();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu_Left)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection)).BeginInit();
            this.SuspendLayout();
            // 
            // cultureManager
            // 
            this.cultureManager.ManagedControl = this;
            // 
            // userControlMainForm
            // 
            this.userControlMainForm.AllowDrop = true;
            resources.ApplyResources(this.userControlMainForm, "userControlMainForm");
            this.userControlMainForm.Name = "userControlMainForm";
            // 
            // popupMenu_Left
            // 
            this.popupMenu_Left.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem_AddSection),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem_AddEntry),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem_RenameSection, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem_DelSection)});
            this.popupMenu_Left.Manager = this.barManager;
            this.popupMenu_Left.Name = "popupMenu_Left";
            // 
            // barButtonItem_AddSection
            // 
            resources.ApplyResources(this.barButtonItem_AddSection, "barButtonItem_AddSection");
            this.barButtonItem_AddSection.Id = 2;
            this.barButtonItem_AddSection.Name = "barButtonItem_AddSection";
            this.barButtonItem_AddSection.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItem_AddSection_ItemClick);
            // 
            // barButtonItem_AddEntry
            // 
            resources.ApplyResources(this.barButtonItem_AddEntry, "barButtonItem_AddEntry");
            this.barButtonItem_AddEntry.Id = 1;
            this.barButtonItem_AddEntry.Name = "barButtonItem_AddEntry";
            this.barButtonItem_AddEntry.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItem_AddEntry_ItemClick);
            // 
            // barButtonItem_RenameSection
            // 
            resources.ApplyResources(this.barButtonItem_RenameSection, "barButtonItem_RenameSection");
            this.barButtonItem_RenameSection.Id = 3;
            this.barButtonItem_RenameSection.ImageIndex = 2;
            this.barButtonItem_RenameSection.Name = "barButtonItem_RenameSection";
            this.barButtonItem_RenameSection.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItem_RenameSection_ItemClick);
            // 
            // barButtonItem_DelSection
            // 
            resources.ApplyResources(this.barButtonItem_DelSection, "barButtonItem_DelSection");
            this.barButtonItem_DelSection.Id = 4;
            this.barButtonItem_DelSection.ImageIndex = 1;
            this.barButtonItem_DelSection.Name = "barButtonItem_DelSection";
            this.barButtonItem_DelSection.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItem_DelSection_ItemClick);
            // 
            // barManager
            // 
            this.barManager.DockControls.Add(this.barDockControlTop);
            this.barManager.DockControls.Add(this.barDockControlBottom);
            this.barManager.DockControls.Add(this.barDockControlLeft);
            this.barManager.DockControls.Add(this.barDockControlRight);
            this.barManager.Form = this;
            this.barManager.Images = this.imageCollection;
            this.barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.barCheckItem1,
            this.barButtonItem_AddEntry,
            this.barButtonItem_AddSection,
            this.barButtonItem_RenameSection,
            this.barButtonItem_DelSection});
            this.barManager.MaxItemId = 5;
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            resources.ApplyResources(this.barDockControlTop, "barDockControlTop");
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            resources.ApplyResources(this.barDockControlBottom, "barDockControlBottom");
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
            // imageCollection
            // 
            this.imageCollection.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imageCollection.ImageStream")));
            this.imageCollection.InsertGalleryImage("add_16x16.png", "images/actions/add_16x16.png", DevExpress.Images.ImageResourceCache.Default.GetImage("images/actions/add_16x16.png"), 0);
            this.imageCollection.Images.SetKeyName(0, "add_16x16.png");
            this.imageCollection.InsertGalleryImage("delete_16x16.png", "images/edit/delete_16x16.png", DevExpress.Images.ImageResourceCache.Default.GetImage("images/edit/delete_16x16.png"), 1);
            this.imageCollection.Images.SetKeyName(1, "delete_16x16.png");
            this.imageCollection.InsertGalleryImage("editname_16x16.png", "images/actions/editname_16x16.png", DevExpress.Images.ImageResourceCache.Default.GetImage("images/actions/editname_16x16.png"), 2);
            this.imageCollection.Images.SetKeyName(2, "editname_16x16.png");
            // 
            // barCheckItem1
            // 
            resources.ApplyResources(this.barCheckItem1, "barCheckItem1");
            this.barCheckItem1.Id = 0;
            this.barCheckItem1.Name = "barCheckItem1";
            // 
            // MainForm
            // 
            this.AllowDrop = true;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.userControlMainForm);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Name = "MainForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu_Left)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private UserControlMainForm userControlMainForm;
        private Infralution.Localization.CultureManager cultureManager;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.PopupMenu popupMenu_Left;
        private DevExpress.XtraBars.BarButtonItem barButtonItem_AddSection;
        private DevExpress.XtraBars.BarButtonItem barButtonItem_RenameSection;
        private DevExpress.XtraBars.BarButtonItem barButtonItem_DelSection;
        private DevExpress.XtraBars.BarButtonItem barButtonItem_AddEntry;
        private DevExpress.XtraBars.BarManager barManager;
        private DevExpress.XtraBars.BarCheckItem barCheckItem1;
        private DevExpress.Utils.ImageCollection imageCollection;
    }
}
