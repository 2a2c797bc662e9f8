namespace EIPBuilder.EIP
{
    partial class DebugForm
    {
        /// <summary>
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージド リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナーで生成されたコード

        /// <summary>
        /// デザイナー サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディターで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.tabControl_Debug = new System.Windows.Forms.TabControl();
            this.tab_IPPacket = new System.Windows.Forms.TabPage();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.treeList_PacketList = new DevExpress.XtraTreeList.TreeList();
            this.SendTime = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.SourceIP = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.DestinationIP = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeList_PacketBytes = new DevExpress.XtraTreeList.TreeList();
            this.PacketByte = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.btn_start = new DevExpress.XtraEditors.SimpleButton();
            this.btn_Clear = new DevExpress.XtraEditors.SimpleButton();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.lb = new System.Windows.Forms.Label();
            this.lb_DriverName = new System.Windows.Forms.Label();
            this.btn_Save = new DevExpress.XtraEditors.SimpleButton();
            this.panel1.SuspendLayout();
            this.tabControl_Debug.SuspendLayout();
            this.tab_IPPacket.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.treeList_PacketList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.treeList_PacketBytes)).BeginInit();
            this.tableLayoutPanel2.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.tabControl_Debug);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(1038, 584);
            this.panel1.TabIndex = 0;
            // 
            // tabControl_Debug
            // 
            this.tabControl_Debug.Controls.Add(this.tab_IPPacket);
            this.tabControl_Debug.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl_Debug.ItemSize = new System.Drawing.Size(60, 19);
            this.tabControl_Debug.Location = new System.Drawing.Point(0, 0);
            this.tabControl_Debug.Name = "tabControl_Debug";
            this.tabControl_Debug.SelectedIndex = 0;
            this.tabControl_Debug.Size = new System.Drawing.Size(1038, 584);
            this.tabControl_Debug.TabIndex = 0;
            // 
            // tab_IPPacket
            // 
            this.tab_IPPacket.Controls.Add(this.tableLayoutPanel1);
            this.tab_IPPacket.Location = new System.Drawing.Point(4, 23);
            this.tab_IPPacket.Name = "tab_IPPacket";
            this.tab_IPPacket.Padding = new System.Windows.Forms.Padding(3);
            this.tab_IPPacket.Size = new System.Drawing.Size(1030, 557);
            this.tab_IPPacket.TabIndex = 1;
            this.tab_IPPacket.Text = "Communication";
            this.tab_IPPacket.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.treeList_PacketList, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.treeList_PacketBytes, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(3, 3);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 3;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 49.99999F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(1024, 551);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // treeList_PacketList
            // 
            this.treeList_PacketList.Appearance.Caption.BackColor = System.Drawing.Color.MediumTurquoise;
            this.treeList_PacketList.Appearance.Caption.Font = new System.Drawing.Font("Consolas", 9F);
            this.treeList_PacketList.Appearance.Caption.Options.UseBackColor = true;
            this.treeList_PacketList.Appearance.Caption.Options.UseFont = true;
            this.treeList_PacketList.Appearance.EvenRow.BackColor = System.Drawing.Color.LightGray;
            this.treeList_PacketList.Appearance.EvenRow.Font = new System.Drawing.Font("Consolas", 9F);
            this.treeList_PacketList.Appearance.EvenRow.Options.UseBackColor = true;
            this.treeList_PacketList.Appearance.EvenRow.Options.UseFont = true;
            this.treeList_PacketList.Appearance.FocusedCell.BackColor = System.Drawing.Color.Aqua;
            this.treeList_PacketList.Appearance.FocusedCell.Options.UseBackColor = true;
            this.treeList_PacketList.Appearance.FocusedRow.BackColor = System.Drawing.Color.Aqua;
            this.treeList_PacketList.Appearance.FocusedRow.Options.UseBackColor = true;
            this.treeList_PacketList.Appearance.OddRow.BackColor = System.Drawing.Color.White;
            this.treeList_PacketList.Appearance.OddRow.Font = new System.Drawing.Font("Consolas", 9F);
            this.treeList_PacketList.Appearance.OddRow.Options.UseBackColor = true;
            this.treeList_PacketList.Appearance.OddRow.Options.UseFont = true;
            this.treeList_PacketList.AppearancePrint.Caption.Font = new System.Drawing.Font("Consolas", 9F);
            this.treeList_PacketList.AppearancePrint.Caption.Options.UseFont = true;
            this.treeList_PacketList.AppearancePrint.EvenRow.BackColor = System.Drawing.Color.LightGray;
            this.treeList_PacketList.AppearancePrint.EvenRow.Font = new System.Drawing.Font("Consolas", 9F);
            this.treeList_PacketList.AppearancePrint.EvenRow.Options.UseBackColor = true;
            this.treeList_PacketList.AppearancePrint.EvenRow.Options.UseFont = true;
            this.treeList_PacketList.AppearancePrint.OddRow.Font = new System.Drawing.Font("Consolas", 9F);
            this.treeList_PacketList.AppearancePrint.OddRow.Options.UseFont = true;
            this.treeList_PacketList.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.SendTime,
            this.SourceIP,
            this.DestinationIP});
            this.treeList_PacketList.Cursor = System.Windows.Forms.Cursors.Default;
            this.treeList_PacketList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeList_PacketList.Location = new System.Drawing.Point(3, 43);
            this.treeList_PacketList.Name = "treeList_PacketList";
            this.treeList_PacketList.OptionsPrint.PrintAllNodes = true;
            this.treeList_PacketList.Size = new System.Drawing.Size(1018, 249);
            this.treeList_PacketList.TabIndex = 0;
            this.treeList_PacketList.NodeCellStyle += new DevExpress.XtraTreeList.GetCustomNodeCellStyleEventHandler(this.treeList_PacketList_NodeCellStyle);
            this.treeList_PacketList.FocusedNodeChanged += new DevExpress.XtraTreeList.FocusedNodeChangedEventHandler(this.treeList_PacketList_FocusedNodeChanged);
            this.treeList_PacketList.CustomDrawNodeIndicator += new DevExpress.XtraTreeList.CustomDrawNodeIndicatorEventHandler(this.treeList_PacketList_CustomDrawNodeIndicator);
            // 
            // SendTime
            // 
            this.SendTime.Caption = "Time";
            this.SendTime.FieldName = "Time";
            this.SendTime.Name = "SendTime";
            this.SendTime.OptionsColumn.AllowEdit = false;
            this.SendTime.OptionsColumn.AllowMove = false;
            this.SendTime.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.SendTime.OptionsColumn.AllowSort = false;
            this.SendTime.Visible = true;
            this.SendTime.VisibleIndex = 0;
            this.SendTime.Width = 200;
            // 
            // SourceIP
            // 
            this.SourceIP.Caption = "Source";
            this.SourceIP.FieldName = "Source";
            this.SourceIP.Name = "SourceIP";
            this.SourceIP.OptionsColumn.AllowEdit = false;
            this.SourceIP.OptionsColumn.AllowMove = false;
            this.SourceIP.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.SourceIP.OptionsColumn.AllowSort = false;
            this.SourceIP.Visible = true;
            this.SourceIP.VisibleIndex = 1;
            this.SourceIP.Width = 412;
            // 
            // DestinationIP
            // 
            this.DestinationIP.Caption = "Destination";
            this.DestinationIP.FieldName = "Destination";
            this.DestinationIP.Name = "DestinationIP";
            this.DestinationIP.OptionsColumn.AllowEdit = false;
            this.DestinationIP.OptionsColumn.AllowMove = false;
            this.DestinationIP.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.DestinationIP.OptionsColumn.AllowSort = false;
            this.DestinationIP.Visible = true;
            this.DestinationIP.VisibleIndex = 2;
            this.DestinationIP.Width = 412;
            // 
            // treeList_PacketBytes
            // 
            this.treeList_PacketBytes.Appearance.FocusedCell.BackColor = System.Drawing.Color.Aqua;
            this.treeList_PacketBytes.Appearance.FocusedCell.Options.UseBackColor = true;
            this.treeList_PacketBytes.Appearance.FocusedRow.BackColor = System.Drawing.Color.Aqua;
            this.treeList_PacketBytes.Appearance.FocusedRow.Options.UseBackColor = true;
            this.treeList_PacketBytes.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.PacketByte});
            this.treeList_PacketBytes.Cursor = System.Windows.Forms.Cursors.Default;
            this.treeList_PacketBytes.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeList_PacketBytes.Location = new System.Drawing.Point(3, 298);
            this.treeList_PacketBytes.Name = "treeList_PacketBytes";
            this.treeList_PacketBytes.Size = new System.Drawing.Size(1018, 250);
            this.treeList_PacketBytes.TabIndex = 1;
            this.treeList_PacketBytes.NodeCellStyle += new DevExpress.XtraTreeList.GetCustomNodeCellStyleEventHandler(this.treeList_PacketBytes_NodeCellStyle);
            this.treeList_PacketBytes.FocusedNodeChanged += new DevExpress.XtraTreeList.FocusedNodeChangedEventHandler(this.treeList_PacketBytes_FocusedNodeChanged);
            this.treeList_PacketBytes.CustomDrawNodeIndicator += new DevExpress.XtraTreeList.CustomDrawNodeIndicatorEventHandler(this.treeList_PacketBytes_CustomDrawNodeIndicator);
            // 
            // PacketByte
            // 
            this.PacketByte.Caption = "Packet";
            this.PacketByte.FieldName = "Packet";
            this.PacketByte.Name = "PacketByte";
            this.PacketByte.OptionsColumn.AllowEdit = false;
            this.PacketByte.OptionsColumn.AllowMove = false;
            this.PacketByte.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.PacketByte.OptionsColumn.AllowSort = false;
            this.PacketByte.Visible = true;
            this.PacketByte.VisibleIndex = 0;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 5;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 75F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 75F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 75F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 382F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 370F));
            this.tableLayoutPanel2.Controls.Add(this.btn_start, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.btn_Clear, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.tableLayoutPanel3, 3, 0);
            this.tableLayoutPanel2.Controls.Add(this.btn_Save, 2, 0);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(3, 3);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(1018, 34);
            this.tableLayoutPanel2.TabIndex = 2;
            // 
            // btn_start
            // 
            this.btn_start.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.btn_start.Location = new System.Drawing.Point(3, 5);
            this.btn_start.Name = "btn_start";
            this.btn_start.Size = new System.Drawing.Size(69, 23);
            this.btn_start.TabIndex = 0;
            this.btn_start.Text = "Start";
            this.btn_start.Click += new System.EventHandler(this.btn_start_Click);
            // 
            // btn_Clear
            // 
            this.btn_Clear.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.btn_Clear.Location = new System.Drawing.Point(78, 5);
            this.btn_Clear.Name = "btn_Clear";
            this.btn_Clear.Size = new System.Drawing.Size(69, 23);
            this.btn_Clear.TabIndex = 1;
            this.btn_Clear.Text = "Clear";
            this.btn_Clear.Click += new System.EventHandler(this.btn_Clear_Click);
            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.ColumnCount = 2;
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel3.Controls.Add(this.lb, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this.lb_DriverName, 1, 0);
            this.tableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel3.Location = new System.Drawing.Point(228, 3);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.RowCount = 1;
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel3.Size = new System.Drawing.Size(376, 28);
            this.tableLayoutPanel3.TabIndex = 2;
            // 
            // lb
            // 
            this.lb.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lb.AutoSize = true;
            this.lb.Location = new System.Drawing.Point(3, 7);
            this.lb.Name = "lb";
            this.lb.Size = new System.Drawing.Size(91, 14);
            this.lb.TabIndex = 0;
            this.lb.Text = "Driver Name:";
            // 
            // lb_DriverName
            // 
            this.lb_DriverName.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lb_DriverName.AutoSize = true;
            this.lb_DriverName.Location = new System.Drawing.Point(103, 7);
            this.lb_DriverName.Name = "lb_DriverName";
            this.lb_DriverName.Size = new System.Drawing.Size(49, 14);
            this.lb_DriverName.TabIndex = 1;
            this.lb_DriverName.Text = "label1";
            // 
            // btn_Save
            // 
            this.btn_Save.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.btn_Save.Location = new System.Drawing.Point(153, 5);
            this.btn_Save.Name = "btn_Save";
            this.btn_Save.Size = new System.Drawing.Size(69, 23);
            this.btn_Save.TabIndex = 3;
            this.btn_Save.Text = "Save";
            this.btn_Save.Click += new System.EventHandler(this.btn_Save_Click);
            // 
            // DebugForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.ClientSize = new System.Drawing.Size(1038, 584);
            this.Controls.Add(this.panel1);
            this.Font = new System.Drawing.Font("Consolas", 9F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "DebugForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Packtet Form";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.DebugForm_FormClosed);
            this.Load += new System.EventHandler(this.DebugForm_Load);
            this.panel1.ResumeLayout(false);
            this.tabControl_Debug.ResumeLayout(false);
            this.tab_IPPacket.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.treeList_PacketList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.treeList_PacketBytes)).EndInit();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.TabControl tabControl_Debug;
        private System.Windows.Forms.TabPage tab_IPPacket;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private DevExpress.XtraTreeList.TreeList treeList_PacketList;
        private DevExpress.XtraTreeList.TreeList treeList_PacketBytes;
        private DevExpress.XtraTreeList.Columns.TreeListColumn SourceIP;
        private DevExpress.XtraTreeList.Columns.TreeListColumn DestinationIP;
        private DevExpress.XtraTreeList.Columns.TreeListColumn SendTime;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private DevExpress.XtraEditors.SimpleButton btn_start;
        private DevExpress.XtraEditors.SimpleButton btn_Clear;
        private DevExpress.XtraTreeList.Columns.TreeListColumn PacketByte;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private System.Windows.Forms.Label lb;
        private System.Windows.Forms.Label lb_DriverName;
        private DevExpress.XtraEditors.SimpleButton btn_Save;
    }
}
