namespace EDS_Builder
{
    partial class UserControlMainForm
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
            this.barManager = new DevExpress.XtraBars.BarManager(this.components);
            this.bar_Tools = new DevExpress.XtraBars.Bar();
            this.barButtonItem_New = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem_Open = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem_Save = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem_SaveAs = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem_Add = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem_Delete = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem_Skin = new DevExpress.XtraBars.BarSubItem();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.splitContainerControl = new DevExpress.XtraEditors.SplitContainerControl();
            this.treeList_Left = new DevExpress.XtraTreeList.TreeList();
            this.treeListColumn = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeList_Right = new DevExpress.XtraTreeList.TreeList();
            this.treeListColumn_Name = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn_Value = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn_Comment = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.treeList_Left)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.treeList_Right)).BeginInit();
            this.splitContainerControl.SuspendLayout();
            this.SuspendLayout();
            // 
            // barManager
            // 
            this.barManager.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.bar_Tools});
            this.barManager.DockControls.Add(this.barDockControlTop);
            this.barManager.DockControls.Add(this.barDockControlBottom);
            this.barManager.DockControls.Add(this.barDockControlLeft);
            this.barManager.DockControls.Add(this.barDockControlRight);
            this.barManager.Form = this;
            this.barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.barButtonItem_New,
            this.barButtonItem_Open,
            this.barButtonItem_Save,
            this.barButtonItem_SaveAs,
            this.barButtonItem_Add,
            this.barButtonItem_Delete,
            this.barButtonItem_Skin});
            this.barManager.MaxItemId = 7;
            // 
            // bar_Tools
            // 
            this.bar_Tools.BarName = "Tools";
            this.bar_Tools.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar_Tools.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem_New),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem_Open),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem_Save),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem_SaveAs),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem_Add, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem_Delete),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem_Skin, true)});
            this.bar_Tools.Text = "Tools";
            // 
            // barButtonItem_New
            // 
            this.barButtonItem_New.Caption = "New";
            this.barButtonItem_New.Id = 0;
            this.barButtonItem_New.Name = "barButtonItem_New";
            // 
            // barButtonItem_Open
            // 
            this.barButtonItem_Open.Caption = "Open";
            this.barButtonItem_Open.Id = 1;
            this.barButtonItem_Open.Name = "barButtonItem_Open";
            // 
            // barButtonItem_Save
            // 
            this.barButtonItem_Save.Caption = "Save";
            this.barButtonItem_Save.Id = 2;
            this.barButtonItem_Save.Name = "barButtonItem_Save";
            // 
            // barButtonItem_SaveAs
            // 
            this.barButtonItem_SaveAs.Caption = "Save As";
            this.barButtonItem_SaveAs.Id = 3;
            this.barButtonItem_SaveAs.Name = "barButtonItem_SaveAs";
            // 
            // barButtonItem_Add
            // 
            this.barButtonItem_Add.Caption = "Add Entry";
            this.barButtonItem_Add.Id = 4;
            this.barButtonItem_Add.Name = "barButtonItem_Add";
            // 
            // barButtonItem_Delete
            // 
            this.barButtonItem_Delete.Caption = "Delete";
            this.barButtonItem_Delete.Id = 5;
            this.barButtonItem_Delete.Name = "barButtonItem_Delete";
            // 
            // barButtonItem_Skin
            // 
            this.barButtonItem_Skin.Caption = "Skin";
            this.barButtonItem_Skin.Id = 6;
            this.barButtonItem_Skin.Name = "barButtonItem_Skin";
            // 
            // splitContainerControl
            // 
            this.splitContainerControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainerControl.Location = new System.Drawing.Point(0, 0);
            this.splitContainerControl.Name = "splitContainerControl";
            this.splitContainerControl.Panel1.Controls.Add(this.treeList_Left);
            this.splitContainerControl.Panel2.Controls.Add(this.treeList_Right);
            this.splitContainerControl.Size = new System.Drawing.Size(784, 500);
            this.splitContainerControl.SplitterPosition = 250;
            this.splitContainerControl.TabIndex = 0;
            // 
            // treeList_Left
            // 
            this.treeList_Left.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.treeListColumn});
            this.treeList_Left.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeList_Left.Name = "treeList_Left";
            this.treeList_Left.OptionsBehavior.Editable = false;
            this.treeList_Left.TabIndex = 0;
            // 
            // treeListColumn
            // 
            this.treeListColumn.Caption = "Section";
            this.treeListColumn.FieldName = "Section";
            this.treeListColumn.Name = "treeListColumn";
            this.treeListColumn.Visible = true;
            this.treeListColumn.VisibleIndex = 0;
            this.treeListColumn.Width = 220;
            // 
            // treeList_Right
            // 
            this.treeList_Right.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.treeListColumn_Name,
            this.treeListColumn_Value,
            this.treeListColumn_Comment});
            this.treeList_Right.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeList_Right.Name = "treeList_Right";
            this.treeList_Right.TabIndex = 0;
            // 
            // treeListColumn_Name
            // 
            this.treeListColumn_Name.Caption = "Name";
            this.treeListColumn_Name.FieldName = "Name";
            this.treeListColumn_Name.Name = "treeListColumn_Name";
            this.treeListColumn_Name.Visible = true;
            this.treeListColumn_Name.VisibleIndex = 0;
            this.treeListColumn_Name.Width = 150;
            // 
            // treeListColumn_Value
            // 
            this.treeListColumn_Value.Caption = "Value";
            this.treeListColumn_Value.FieldName = "Value";
            this.treeListColumn_Value.Name = "treeListColumn_Value";
            this.treeListColumn_Value.Visible = true;
            this.treeListColumn_Value.VisibleIndex = 1;
            this.treeListColumn_Value.Width = 180;
            // 
            // treeListColumn_Comment
            // 
            this.treeListColumn_Comment.Caption = "Comment";
            this.treeListColumn_Comment.FieldName = "Comment";
            this.treeListColumn_Comment.Name = "treeListColumn_Comment";
            this.treeListColumn_Comment.Visible = true;
            this.treeListColumn_Comment.VisibleIndex = 2;
            this.treeListColumn_Comment.Width = 180;
            // 
            // UserControlMainForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainerControl);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Name = "UserControlMainForm";
            this.Size = new System.Drawing.Size(784, 540);
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.treeList_Left)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.treeList_Right)).EndInit();
            this.splitContainerControl.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private DevExpress.XtraBars.BarManager barManager;
        private DevExpress.XtraBars.Bar bar_Tools;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraEditors.SplitContainerControl splitContainerControl;
        public DevExpress.XtraBars.BarButtonItem barButtonItem_New;
        public DevExpress.XtraBars.BarButtonItem barButtonItem_Open;
        public DevExpress.XtraBars.BarButtonItem barButtonItem_Save;
        public DevExpress.XtraBars.BarButtonItem barButtonItem_SaveAs;
        public DevExpress.XtraBars.BarButtonItem barButtonItem_Add;
        public DevExpress.XtraBars.BarButtonItem barButtonItem_Delete;
        public DevExpress.XtraBars.BarSubItem barButtonItem_Skin;
        public DevExpress.XtraTreeList.TreeList treeList_Left;
        public DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn;
        public DevExpress.XtraTreeList.TreeList treeList_Right;
        public DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn_Name;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn_Value;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn_Comment;
    }
}
