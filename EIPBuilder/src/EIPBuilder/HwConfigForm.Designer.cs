namespace EIPBuilder
{
    partial class NWForm
    {
        /// <summary>
        /// 設計工具所需的變數。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清除任何使用中的資源。
        /// </summary>
        /// <param name="disposing">如果應該處置受控資源則為 true，否則為 false。</param>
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
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NWForm));
            this.splitContainerControl = new DevExpress.XtraEditors.SplitContainerControl();
            this.NWtabCtrl = new DevExpress.XtraTab.XtraTabControl();
            this.cultureManager1 = new Infralution.Localization.CultureManager(this.components);
            this.splashScreenManager = new DevExpress.XtraSplashScreen.SplashScreenManager(this, typeof(EIPBuilder.EIP.MyWaitForm), true, true);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl)).BeginInit();
            this.splitContainerControl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.NWtabCtrl)).BeginInit();
            this.SuspendLayout();
            // 
            // splitContainerControl
            // 
            this.splitContainerControl.CollapsePanel = DevExpress.XtraEditors.SplitCollapsePanel.Panel2;
            resources.ApplyResources(this.splitContainerControl, "splitContainerControl");
            this.splitContainerControl.Horizontal = false;
            this.splitContainerControl.Name = "splitContainerControl";
            // 
            // splitContainerControl.Panel1
            // 
            this.splitContainerControl.Panel1MinSize = 25;
            resources.ApplyResources(this.splitContainerControl.Panel1, "splitContainerControl.Panel1");
            // 
            // splitContainerControl.Panel2
            // 
            this.splitContainerControl.Panel2.Controls.Add(this.NWtabCtrl);
            this.splitContainerControl.Panel2MinSize = 25;
            resources.ApplyResources(this.splitContainerControl.Panel2, "splitContainerControl.Panel2");
            this.splitContainerControl.SplitterPosition = 229;
            // 
            // NWtabCtrl
            // 
            resources.ApplyResources(this.NWtabCtrl, "NWtabCtrl");
            this.NWtabCtrl.Name = "NWtabCtrl";

            // 
            // cultureManager1
            // 
            this.cultureManager1.ManagedControl = this;
            this.cultureManager1.UICultureChanged += new Infralution.Localization.CultureManager.CultureChangedHandler(this.cultureManager1_UICultureChanged);
            // 
            // splashScreenManager
            // 
            this.splashScreenManager.ClosingDelay = 500;
            // 
            // HwConfigForm
            // 
            this.Appearance.Options.UseFont = true;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainerControl);
            this.Name = "HwConfigForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.HwConfigForm_FormClosing);
            this.Shown += new System.EventHandler(this.HwConfigForm_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl)).EndInit();
            this.splitContainerControl.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.NWtabCtrl)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion


        private Infralution.Localization.CultureManager cultureManager1;
        private DevExpress.XtraEditors.SplitContainerControl splitContainerControl;
        private DevExpress.XtraTab.XtraTabControl NWtabCtrl;
        private DevExpress.XtraSplashScreen.SplashScreenManager splashScreenManager;

    }

}
