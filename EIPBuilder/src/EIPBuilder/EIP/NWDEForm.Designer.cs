namespace EIPBuilder.EIP
{
    partial class NWDEForm
    {
        private System.ComponentModel.IContainer components = null;
        private Infralution.Localization.CultureManager cultureManager1;
        private Syncfusion.Windows.Forms.Diagram.Model model1;
        private DevExpress.XtraEditors.SplitContainerControl splitContainerControl;
        private System.Windows.Forms.TabControl NWtabCtrl;
        private System.Windows.Forms.ImageList imageList1;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NWDEForm));
            this.splitContainerControl = new DevExpress.XtraEditors.SplitContainerControl();
            this.NWtabCtrl = new System.Windows.Forms.TabControl();
            this.imageList1 = new System.Windows.Forms.ImageList();
            this.model1 = new Syncfusion.Windows.Forms.Diagram.Model();
            this.cultureManager1 = new Infralution.Localization.CultureManager();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl)).BeginInit();
            this.splitContainerControl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.model1)).BeginInit();
            this.SuspendLayout();
            // 
            // splitContainerControl
            // 
            this.splitContainerControl.CollapsePanel = DevExpress.XtraEditors.SplitCollapsePanel.Panel2;
            resources.ApplyResources(this.splitContainerControl, "splitContainerControl");
            this.splitContainerControl.Horizontal = false;
            this.splitContainerControl.Name = "splitContainerControl";
            resources.ApplyResources(this.splitContainerControl.Panel1, "splitContainerControl.Panel1");
            this.splitContainerControl.Panel2.Controls.Add(this.NWtabCtrl);
            resources.ApplyResources(this.splitContainerControl.Panel2, "splitContainerControl.Panel2");
            this.splitContainerControl.SplitterPosition = 279;
            // 
            // NWtabCtrl
            // 
            resources.ApplyResources(this.NWtabCtrl, "NWtabCtrl");
            this.NWtabCtrl.ImageList = this.imageList1;
            this.NWtabCtrl.Name = "NWtabCtrl";
            this.NWtabCtrl.SelectedIndex = 0;
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "OfflineLight.ico");
            this.imageList1.Images.SetKeyName(1, "OnlineLight.ico");
            this.imageList1.Images.SetKeyName(2, "ErrorLight.ico");
            // 
            // model1
            // 
            this.model1.BackgroundStyle.PathBrushStyle = Syncfusion.Windows.Forms.Diagram.PathGradientBrushStyle.RectangleCenter;
            this.model1.DocumentScale.DisplayName = "No Scale";
            this.model1.DocumentScale.Height = 1F;
            this.model1.DocumentScale.Width = 1F;
            this.model1.DocumentSize.Height = 1169F;
            this.model1.DocumentSize.Width = 827F;
            this.model1.LineStyle.DashPattern = null;
            this.model1.LineStyle.LineColor = System.Drawing.Color.Black;
            this.model1.LogicalSize = new System.Drawing.SizeF(827F, 1169F);
            this.model1.ShadowStyle.Color = System.Drawing.Color.FromArgb(128, 105, 105, 105);
            this.model1.ShadowStyle.ForeColor = System.Drawing.Color.FromArgb(128, 105, 105, 105);
            // 
            // cultureManager1
            // 
            this.cultureManager1.ManagedControl = this;
            this.cultureManager1.UICultureChanged += new Infralution.Localization.CultureManager.CultureChangedHandler(this.cultureManager1_UICultureChanged);
            // 
            // NWDEForm
            // 
            this.Appearance.Options.UseFont = true;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainerControl);
            this.Name = "NWDEForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.NWDEForm_FormClosing);
            this.Shown += new System.EventHandler(this.NWDEForm_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl)).EndInit();
            this.splitContainerControl.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.model1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
