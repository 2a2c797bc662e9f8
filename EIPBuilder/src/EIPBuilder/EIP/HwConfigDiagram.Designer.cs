namespace EIPBuilder.EIP
{
    partial class HwConfigDiagram
    {
        // Callbacks that re-run a view update on the UI thread through Invoke.
        public delegate void UpdateLEDCallBack();
        public delegate void AddNodeCallBack(Syncfusion.Windows.Forms.Diagram.Node node);
        public delegate void DelNodeCallBack(Syncfusion.Windows.Forms.Diagram.Node node);
        public delegate void RefreshViewCallBack(bool refreshStation, bool refreshNetwork, bool refreshConnection);
        public delegate void ResizeDiagramCallBack();

        private enum LEDType
        {
            R_LED = 0,
            E_LED = 1,
            MS_LED = 2,
            NS_LED = 3
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HwConfigDiagram));
            this.diagram1 = new Syncfusion.Windows.Forms.Diagram.Controls.Diagram();
            this.model1 = new Syncfusion.Windows.Forms.Diagram.Model();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.deleteTheStationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dataExchangeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip2 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.fastConnectToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.flashLEDTimer = new System.Windows.Forms.Timer(this.components);
            this.cultureManager1 = new Infralution.Localization.CultureManager(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.diagram1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.model1)).BeginInit();
            this.contextMenuStrip1.SuspendLayout();
            this.contextMenuStrip2.SuspendLayout();
            this.SuspendLayout();
            // 
            // diagram1
            // 
            this.diagram1.AllowDrop = true;
            resources.ApplyResources(this.diagram1, "diagram1");
            this.diagram1.Model = this.model1;
            this.diagram1.Name = "diagram1";
            this.diagram1.DragDrop += new System.Windows.Forms.DragEventHandler(this.diagram1_DragDrop);
            this.diagram1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.diagram1_KeyDown);
            this.diagram1.KeyUp += new System.Windows.Forms.KeyEventHandler(this.diagram1_KeyUp);
            this.diagram1.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.diagram1_MouseDoubleClick);
            this.diagram1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.diagram1_MouseDown);
            this.diagram1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.diagram1_MouseMove);
            this.diagram1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.diagram1_MouseUp);
            // 
            // model1
            // 
            this.model1.DocumentSize.Height = 600F;
            this.model1.DocumentSize.Width = 1000F;
            this.model1.LineStyle.LineColor = System.Drawing.Color.Black;
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.deleteTheStationToolStripMenuItem,
            this.dataExchangeToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            // 
            // deleteTheStationToolStripMenuItem
            // 
            this.deleteTheStationToolStripMenuItem.Name = "deleteTheStationToolStripMenuItem";
            resources.ApplyResources(this.deleteTheStationToolStripMenuItem, "deleteTheStationToolStripMenuItem");
            this.deleteTheStationToolStripMenuItem.Click += new System.EventHandler(this.deleteTheStationToolStripMenuItem_Click);
            // 
            // dataExchangeToolStripMenuItem
            // 
            this.dataExchangeToolStripMenuItem.Name = "dataExchangeToolStripMenuItem";
            resources.ApplyResources(this.dataExchangeToolStripMenuItem, "dataExchangeToolStripMenuItem");
            this.dataExchangeToolStripMenuItem.Click += new System.EventHandler(this.dataExchangeToolStripMenuItem_Click);
            // 
            // contextMenuStrip2
            // 
            this.contextMenuStrip2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fastConnectToolStripMenuItem});
            this.contextMenuStrip2.Name = "contextMenuStrip2";
            // 
            // fastConnectToolStripMenuItem
            // 
            this.fastConnectToolStripMenuItem.Name = "fastConnectToolStripMenuItem";
            resources.ApplyResources(this.fastConnectToolStripMenuItem, "fastConnectToolStripMenuItem");
            this.fastConnectToolStripMenuItem.Click += new System.EventHandler(this.fastConnectToolStripMenuItem_Click);
            // 
            // flashLEDTimer
            // 
            this.flashLEDTimer.Interval = 500;
            this.flashLEDTimer.Tick += new System.EventHandler(this.flashLEDTimer_Tick);
            // 
            // cultureManager1
            // 
            this.cultureManager1.ManagedControl = this;
            this.cultureManager1.UICultureChanged += new Infralution.Localization.CultureManager.CultureChangedHandler(this.cultureManager1_UICultureChanged);
            // 
            // HwConfigDiagram
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.diagram1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "HwConfigDiagram";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.HwConfigDiagram_FormClosing);
            this.SizeChanged += new System.EventHandler(this.HwConfigDiagram_SizeChanged);
            ((System.ComponentModel.ISupportInitialize)(this.diagram1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.model1)).EndInit();
            this.contextMenuStrip1.ResumeLayout(false);
            this.contextMenuStrip2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
