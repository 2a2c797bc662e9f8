namespace EIPBuilder
{
    partial class DataExchForm
    {
        private System.Windows.Forms.ToolStripMenuItem MenuItem_Insert;
        private System.Windows.Forms.ToolStripMenuItem MenuItem_Clean;

        /// <summary>
        /// The connection name and block count above the data exchange grid; the grid's columns
        /// and rows are built from the table (TableRepaint), its context menu inserts, clears,
        /// moves and deletes blocks.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataExchForm));
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.Label_Connection = new System.Windows.Forms.Label();
            this.Label_Count = new System.Windows.Forms.Label();
            this.button2 = new DevExpress.XtraEditors.SimpleButton();
            this.button4 = new DevExpress.XtraEditors.SimpleButton();
            this.button5 = new DevExpress.XtraEditors.SimpleButton();
            this.button6 = new DevExpress.XtraEditors.SimpleButton();
            this.btnSort = new DevExpress.XtraEditors.SimpleButton();
            this.DEGridView = new EIPBuilder.DataExGridView();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.MenuItem_Insert = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItem_Clean = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItem_MoveUp = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItem_MoveDown = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItem_Delete = new System.Windows.Forms.ToolStripMenuItem();
            this.btn_DeleteAll = new System.Windows.Forms.ToolStripMenuItem();
            this.cultureManager1 = new Infralution.Localization.CultureManager(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.DEGridView)).BeginInit();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer1.IsSplitterFixed = true;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitContainer1.Panel1.Controls.Add(this.Label_Connection);
            this.splitContainer1.Panel1.Controls.Add(this.Label_Count);
            this.splitContainer1.Panel1.Controls.Add(this.button2);
            this.splitContainer1.Panel1.Controls.Add(this.button4);
            this.splitContainer1.Panel1.Controls.Add(this.button5);
            this.splitContainer1.Panel1.Controls.Add(this.button6);
            this.splitContainer1.Panel1.Controls.Add(this.btnSort);
            this.splitContainer1.Panel2.Controls.Add(this.DEGridView);
            this.splitContainer1.Size = new System.Drawing.Size(900, 500);
            this.splitContainer1.SplitterDistance = 28;
            this.splitContainer1.TabIndex = 0;
            // 
            // Label_Connection
            // 
            this.Label_Connection.AutoSize = true;
            this.Label_Connection.Location = new System.Drawing.Point(8, 8);
            this.Label_Connection.Name = "Label_Connection";
            resources.ApplyResources(this.Label_Connection, "Label_Connection");
            // 
            // Label_Count
            // 
            this.Label_Count.AutoSize = true;
            this.Label_Count.Location = new System.Drawing.Point(300, 8);
            this.Label_Count.Name = "Label_Count";
            this.Label_Count.Text = "";
            // 
            // button2, button4, button5, button6, btnSort: no commands of their own; hidden
            // 
            this.button2.Name = "button2";
            this.button2.Visible = false;
            this.button4.Name = "button4";
            this.button4.Visible = false;
            this.button5.Name = "button5";
            this.button5.Visible = false;
            this.button6.Name = "button6";
            this.button6.Visible = false;
            this.btnSort.Name = "btnSort";
            this.btnSort.Visible = false;
            // 
            // DEGridView
            // 
            this.DEGridView.AllowUserToAddRows = false;
            this.DEGridView.AllowUserToDeleteRows = false;
            this.DEGridView.AllowUserToResizeRows = false;
            this.DEGridView.BackgroundColor = System.Drawing.SystemColors.Window;
            this.DEGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.DEGridView.ContextMenuStrip = this.contextMenuStrip1;
            this.DEGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DEGridView.Name = "DEGridView";
            this.DEGridView.RowHeadersVisible = false;
            this.DEGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.DEGridView.TabIndex = 0;
            this.DEGridView.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.DEGridView_CellEndEdit);
            this.DEGridView.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.DEGridView_CellContentClick);
            this.DEGridView.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.DEGridView_CellFormatting);
            this.DEGridView.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.DEGridView_CellPainting);
            this.DEGridView.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.DEGridView_EditingControlShowing);
            this.DEGridView.SelectionChanged += new System.EventHandler(this.DEGridView_SelectionChanged);
            this.DEGridView.SizeChanged += new System.EventHandler(this.DEGridView_SizeChanged);
            this.DEGridView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.DEGridView_KeyDown);
            this.DEGridView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.DEGridView_MouseDown);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuItem_Insert,
            this.MenuItem_Clean,
            this.MenuItem_MoveUp,
            this.MenuItem_MoveDown,
            this.MenuItem_Delete,
            this.btn_DeleteAll});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.MenuItem_Insert.Name = "MenuItem_Insert";
            resources.ApplyResources(this.MenuItem_Insert, "MenuItem_Insert");
            this.MenuItem_Insert.Click += new System.EventHandler(this.MenuItem_Insert_Click);
            this.MenuItem_Clean.Name = "MenuItem_Clean";
            resources.ApplyResources(this.MenuItem_Clean, "MenuItem_Clean");
            this.MenuItem_Clean.Click += new System.EventHandler(this.MenuItem_Clean_Click);
            this.MenuItem_MoveUp.Name = "MenuItem_MoveUp";
            resources.ApplyResources(this.MenuItem_MoveUp, "MenuItem_MoveUp");
            this.MenuItem_MoveUp.Click += new System.EventHandler(this.MenuItem_MoveUp_Click);
            this.MenuItem_MoveDown.Name = "MenuItem_MoveDown";
            resources.ApplyResources(this.MenuItem_MoveDown, "MenuItem_MoveDown");
            this.MenuItem_MoveDown.Click += new System.EventHandler(this.MenuItem_MoveDown_Click);
            this.MenuItem_Delete.Name = "MenuItem_Delete";
            resources.ApplyResources(this.MenuItem_Delete, "MenuItem_Delete");
            this.MenuItem_Delete.Click += new System.EventHandler(this.MenuItem_Delete_Click);
            this.btn_DeleteAll.Name = "btn_DeleteAll";
            resources.ApplyResources(this.btn_DeleteAll, "btn_DeleteAll");
            this.btn_DeleteAll.Click += new System.EventHandler(this.btn_DeleteAll_Click);
            // 
            // cultureManager1
            // 
            this.cultureManager1.ManagedControl = this;
            // 
            // DataExchForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(900, 500);
            this.Controls.Add(this.splitContainer1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "DataExchForm";
            resources.ApplyResources(this, "$this");
            this.Load += new System.EventHandler(this.DataExchForm_Load);
            this.Shown += new System.EventHandler(this.DataExchForm_Shown);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.DEGridView)).EndInit();
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
