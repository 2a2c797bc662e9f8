/*
 * Shows the exchange status of each data block in a read-only grid. When the form is shown with
 * ProjectInfo.IsMonitor set, a worker thread builds a CommIOConn_Monitor_Module from the module,
 * the connection's port index, the node and the main form given to the constructor. FinishMonitor
 * takes a status array plus per-block IP and device-name arrays and starts a short-lived thread
 * for them. That thread calls UpdateMonitorResult, which re-enters itself on the UI thread through
 * Invoke and rebuilds every row. Each status pair becomes success, disabled or error text, and
 * known error codes add a localized description.
 */
using Infralution.Localization;
using Resource.Resx;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Threading;
using EIPBuilder.NetworkNode;
using EIPBuilder.Utility;
using EIPBuilder.UpDown;
using DevExpress.XtraEditors;

namespace EIPBuilder.EIP
{
    /// <summary>
    /// Borderless form with one grid row per data block, showing number, peer IP, device name and
    /// status text. Monitoring starts on a worker thread when the form is shown, and results come
    /// back through FinishMonitor from any thread.
    /// </summary>
    public class DataExMonitorForm : DevExpress.XtraEditors.XtraForm
    {        
        /// <summary>
        /// Only the four-argument constructor sets these. TModuleInfo goes to the monitor module
        /// and also selects the DataExFileProcess instance that decodes status words.
        /// </summary>
        private NodeInfo TNodeInfo;
        private ModuleInfo TModuleInfo; 
        /// <summary>
        /// Only PortIdx is read from it, when the monitor module is built.
        /// </summary>
        private ConnectionInfo TConnInfo;

        /// <summary>
        /// Assigned only in the Shown handler and read by MonitorStop.
        /// </summary>
        private Thread MonitorThread;
        /// <summary>
        /// Replaced on every FinishMonitor call, so it refers only to the most recent repaint
        /// thread.
        /// </summary>
        private Thread RepaintThread;

        /// <summary>
        /// Passed unchanged to the monitor module along with the node and module info.
        /// </summary>
        private MainForm Main_Form;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.DataGridView Dgv_monitor;
        private Infralution.Localization.CultureManager cultureManager1;
        private System.Windows.Forms.DataGridViewTextBoxColumn Col_no;
        private System.Windows.Forms.DataGridViewTextBoxColumn Col_IP;
        private System.Windows.Forms.DataGridViewTextBoxColumn Col_devName;
        private System.Windows.Forms.DataGridViewTextBoxColumn Col_status;
        
        /// <summary>
        /// Builds the controls only. MonitorProcess reads TConnInfo.PortIdx, so monitoring needs
        /// the four-argument constructor.
        /// </summary>
        public DataExMonitorForm()
        {
            InitializeComponent();         
        }

        /// <summary>
        /// The three info objects are kept as references for MonitorProcess and
        /// UpdateMonitorResult.
        /// </summary>
        public DataExMonitorForm(NodeInfo nodeInfo, ModuleInfo moduleInfo, ConnectionInfo connInfo, Form mainForm)
        {            
            InitializeComponent();

            this.TNodeInfo = nodeInfo;
            this.TModuleInfo = moduleInfo;
            this.TConnInfo = connInfo;

            // The cast uses "as", so a form that is not a MainForm leaves Main_Form null, and that
            // null is passed on to the monitor module.
            this.Main_Form = mainForm as MainForm;
        }

        
        /// <summary>
        /// Each call starts its own thread, whose only job is to marshal onto the UI thread. The
        /// lambda holds the caller's array references, so the caller must not change those arrays
        /// until the rows are written.
        /// </summary>
        public void FinishMonitor(UInt16[] monitorStatus, int blockCount, string[] fileIPs, string[] fileDevNames)
        {
            // The new thread is not the UI thread, so UpdateMonitorResult takes its Invoke branch
            // first.
            this.RepaintThread = new Thread(() =>
                this.UpdateMonitorResult(monitorStatus, blockCount, fileIPs, fileDevNames)
                );
            // FinishMonitor returns at once. The grid changes later, when the UI thread runs the
            // Invoke.
            this.RepaintThread.Start();          
        }

        /// <summary>
        /// monitorStatus holds two words per block: status at (i-1)*2 and error code at (i-1)*2+1.
        /// For example, block 3 reads words 4 and 5. It needs at least 2*blockCount entries, and
        /// fileIPs and fileDevNames need at least blockCount entries, or indexing throws.
        /// </summary>
        private void UpdateMonitorResult(UInt16[] monitorStatus, int blockCount, string[] fileIPs, string[] fileDevNames)
        {
            // This runs before the thread check, so both the repaint pass and the UI pass call
            // GetInstance with TModuleInfo. Only the UI pass uses the result.
            DataExFileProcess m = DataExFileProcess.GetInstance(TModuleInfo);
            if (this.Dgv_monitor.InvokeRequired)
            {
                // The delegate wraps this same method, so the second entry runs with
                // InvokeRequired false and reaches the branch that writes the grid.
                UpdateMonitorResultCallBack infoDel = new UpdateMonitorResultCallBack(UpdateMonitorResult);
                // The argument order must match the delegate's parameters. blockCount is boxed as
                // an int.
                object[] args = { monitorStatus, blockCount, fileIPs, fileDevNames };
                // Invoke is synchronous, so the repaint thread waits here until the UI thread has
                // filled the grid.
                this.Invoke(infoDel, args);
                // Returning here keeps the calling thread away from the grid after the UI thread
                // has filled it.
                return;
            }
            else
            {
                // Clearing first and then setting RowCount gives exactly blockCount empty rows for
                // the loop to fill. A blockCount of 0 leaves the grid empty.
                Dgv_monitor.Rows.Clear();
                Dgv_monitor.RowCount = blockCount;
                // i runs from 1 to blockCount, and each pass fills row i-1.
                for (int i = 1; i <= blockCount; ++i)
                {
                    // All four columns are written below. Without them the method returns and
                    // leaves the remaining rows blank.
                    if (Dgv_monitor.ColumnCount < 4)
                        return;

                    // Column 0 shows the 1-based block number, while the arrays are 0-based, hence
                    // i - 1.
                    Dgv_monitor[0, i - 1].Value = i.ToString();
                    // The IP and device name go in unchanged, taken from the same block position
                    // as the row.
                    Dgv_monitor[1, i - 1].Value = fileIPs[i-1];
                    Dgv_monitor[2, i - 1].Value = fileDevNames[i-1];
                    // The status word is compared as decimal text after ReverseBytes. "1" shows
                    // success, "3" shows disabled, and any other value reads the error code from
                    // the following word.
                    string success_bit = m.ReverseBytes(monitorStatus[(i - 1) * 2]).ToString();
                    // For example, a decoded status of 1 shows SUCCESS and 3 shows DISABLE, while
                    // 0 or 2 go to the error branch.
                    if (success_bit == "1")
                        Dgv_monitor[3, i - 1].Value = Resource.Resx.MultiLanguage.GetString("IOConnMonitor", "SUCCESS");
                    else if (success_bit == "3")
                        Dgv_monitor[3, i - 1].Value = Resource.Resx.MultiLanguage.GetString("IOConnMonitor", "DISABLE");
                    else
                    {
                        string message = "";
                        // The second word of the pair goes through ReverseBytes in the same way
                        // and is kept as an int for the hex text and the switch.
                        int error_code = m.ReverseBytes(monitorStatus[(i - 1) * 2 + 1]);
                        // The code is written as lowercase hex without leading zeros, so 0x11E
                        // appears as "0x11e". Known codes then get localized text keyed by the
                        // four-digit uppercase hex. Codes not listed show only the prefix and the
                        // number, since the switch has no default.
                        message = Resource.Resx.MultiLanguage.GetString("IOConnMonitor", "ERROR_CODE") + "0x" + string.Format("{0:x}", error_code);
                        // Case order does not matter. The matched text is appended right after the
                        // hex number with no separator, so 0x100 shows the ERROR_CODE text, then
                        // 0x100, then the text stored under key 0100.
                        switch (error_code)
                        {
                            case 0x100:
                                message += Resource.Resx.MultiLanguage.GetString("IOConnMonitor", "0100");
                                break;
                            case 0x103:
                                message += Resource.Resx.MultiLanguage.GetString("IOConnMonitor", "0103");
                                break;
                            case 0x106:
                                message += Resource.Resx.MultiLanguage.GetString("IOConnMonitor", "0106");
                                break;
                            case 0x111:
                                message += Resource.Resx.MultiLanguage.GetString("IOConnMonitor", "0111");
                                break;
                            case 0x113:
                                message += Resource.Resx.MultiLanguage.GetString("IOConnMonitor", "0113");
                                break;
                            case 0x110:
                                message += Resource.Resx.MultiLanguage.GetString("IOConnMonitor", "0110");
                                break;
                            case 0x119:
                                message += Resource.Resx.MultiLanguage.GetString("IOConnMonitor", "0119");
                                break;
                            case 0x114:
                                message += Resource.Resx.MultiLanguage.GetString("IOConnMonitor", "0114");
                                break;
                            case 0x115:
                                message += Resource.Resx.MultiLanguage.GetString("IOConnMonitor", "0115");
                                break;
                            case 0x116:
                                message += Resource.Resx.MultiLanguage.GetString("IOConnMonitor", "0116");
                                break;
                            case 0x11E:
                                message += Resource.Resx.MultiLanguage.GetString("IOConnMonitor", "011E");
                                break;
                            case 0x11F:
                                message += Resource.Resx.MultiLanguage.GetString("IOConnMonitor", "011F");
                                break;
                            case 0x120:
                                message += Resource.Resx.MultiLanguage.GetString("IOConnMonitor", "0120");
                                break;
                            case 0x121:
                                message += Resource.Resx.MultiLanguage.GetString("IOConnMonitor", "0121");
                                break;
                            case 0x122:
                                message += Resource.Resx.MultiLanguage.GetString("IOConnMonitor", "0122");
                                break;
                            case 0x123:
                                message += Resource.Resx.MultiLanguage.GetString("IOConnMonitor", "0123");
                                break;
                            case 0x124:
                                message += Resource.Resx.MultiLanguage.GetString("IOConnMonitor", "0124");
                                break;
                            case 0x125:
                                message += Resource.Resx.MultiLanguage.GetString("IOConnMonitor", "0125");
                                break;
                            case 0x126:
                                message += Resource.Resx.MultiLanguage.GetString("IOConnMonitor", "0126");
                                break;
                            case 0x127:
                                message += Resource.Resx.MultiLanguage.GetString("IOConnMonitor", "0127");
                                break;
                            case 0x128:
                                message += Resource.Resx.MultiLanguage.GetString("IOConnMonitor", "0128");
                                break;
                            case 0x129:
                                message += Resource.Resx.MultiLanguage.GetString("IOConnMonitor", "0129");
                                break;
                            case 0x132:
                                message += Resource.Resx.MultiLanguage.GetString("IOConnMonitor", "0132");
                                break;
                            case 0x203:
                                message += Resource.Resx.MultiLanguage.GetString("IOConnMonitor", "0203");
                                break;
                            case 0x204:
                                message += Resource.Resx.MultiLanguage.GetString("IOConnMonitor", "0204");
                                break;
                            case 0x302:
                                message += Resource.Resx.MultiLanguage.GetString("IOConnMonitor", "0302");
                                break;
                            case 0x315:
                                message += Resource.Resx.MultiLanguage.GetString("IOConnMonitor", "0315");
                                break;
                            case 0x319:
                                message += Resource.Resx.MultiLanguage.GetString("IOConnMonitor", "0319");
                                break;
                            case 0x12D:
                                message += Resource.Resx.MultiLanguage.GetString("IOConnMonitor", "012D");
                                break;
                            case 0x12E:
                                message += Resource.Resx.MultiLanguage.GetString("IOConnMonitor", "012E");
                                break;
                        }
                        // The cell is written for every error, whether or not the code had a
                        // description.
                        Dgv_monitor[3, i - 1].Value = message;
                    }    
                }
            }            
           
        }

        /// <summary>
        /// Only the monitor thread is stopped. A repaint thread that has already started still goes
        /// on to its Invoke.
        /// </summary>
        public void MonitorStop()
        {
            // MonitorThread stays null when monitor mode was off at Shown. Abort raises
            // ThreadAbortException inside the monitor thread.
            if (MonitorThread != null)
            {                
                MonitorThread.Abort();              
            }
        }

        private void DataExMonitorForm_Shown(object sender, EventArgs e)
        {
            // The monitor mode flag is checked only once, when the form is first shown.
            if (ProjectInfo.IsMonitor)
            {
                // The thread is not marked as background. It runs until MonitorProcess returns or
                // MonitorStop aborts it.
                MonitorThread = new Thread(this.MonitorProcess);
                MonitorThread.Start();
            }
        }

        /// <summary>
        /// Building the module here keeps whatever its constructor does off the UI thread.
        /// </summary>
        private void MonitorProcess()
        {
                // The instance is not stored. The thread ends when this constructor returns, so
                // MonitorStop can reach it only while the constructor runs.
                CommIOConn_Monitor_Module m = new CommIOConn_Monitor_Module(TModuleInfo, TConnInfo.PortIdx, TNodeInfo, this.Main_Form);
        }

        public bool StartMonitor()
        {
            return true;
        }

        public void StopMonitor()
        {

        }

        #region TableLayout resource handling
        private void cultureManager1_UICultureChanged(System.Globalization.CultureInfo newCulture)
        {
            System.Globalization.CultureInfo ci = CultureManager.ApplicationUICulture;
        }

        /// <summary>
        /// The signature must match UpdateMonitorResult, because Invoke re-enters it with the args
        /// array in this exact order.
        /// </summary>
        private delegate void UpdateMonitorResultCallBack(UInt16[] monitorStatus, int blockCount, string[] fileIPs, string[] fileDevNames);
        #endregion TableLayout resource handling

        /// <summary>
        /// cultureManager1 was created with components as its container, so disposing components
        /// also releases the culture manager.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a four-column read-only grid with fill weights 10, 20, 20 and 50, which add up to
        /// 100, so the status column gets half the width. Users cannot add, delete or resize rows,
        /// which keeps the row count equal to blockCount. The form has no border, and the Shown
        /// hookup made here is what starts monitoring.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataExMonitorForm));
            System.Windows.Forms.DataGridViewCellStyle headerStyle = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle cellStyle = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle noStyle = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle ipStyle = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle devNameStyle = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle statusStyle = new System.Windows.Forms.DataGridViewCellStyle();
            this.Dgv_monitor = new System.Windows.Forms.DataGridView();
            this.Col_no = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Col_IP = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Col_devName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Col_status = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.cultureManager1 = new Infralution.Localization.CultureManager(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.Dgv_monitor)).BeginInit();
            this.SuspendLayout();
            // 
            // Dgv_monitor
            // 
            resources.ApplyResources(this.Dgv_monitor, "Dgv_monitor");
            this.Dgv_monitor.AllowUserToAddRows = false;
            this.Dgv_monitor.AllowUserToDeleteRows = false;
            this.Dgv_monitor.AllowUserToResizeRows = false;
            headerStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            headerStyle.BackColor = System.Drawing.SystemColors.Control;
            headerStyle.Font = new System.Drawing.Font("新細明體", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(136)));
            headerStyle.ForeColor = System.Drawing.SystemColors.WindowText;
            headerStyle.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            headerStyle.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            headerStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.Dgv_monitor.ColumnHeadersDefaultCellStyle = headerStyle;
            this.Dgv_monitor.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.Dgv_monitor.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Col_no,
            this.Col_IP,
            this.Col_devName,
            this.Col_status});
            cellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            cellStyle.BackColor = System.Drawing.SystemColors.Window;
            cellStyle.Font = new System.Drawing.Font("新細明體", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(136)));
            cellStyle.ForeColor = System.Drawing.SystemColors.ControlText;
            cellStyle.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            cellStyle.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            cellStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.Dgv_monitor.DefaultCellStyle = cellStyle;
            this.Dgv_monitor.MultiSelect = false;
            this.Dgv_monitor.Name = "Dgv_monitor";
            this.Dgv_monitor.ReadOnly = true;
            this.Dgv_monitor.RowTemplate.Height = 24;
            // 
            // Col_no
            // 
            this.Col_no.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            noStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.Col_no.DefaultCellStyle = noStyle;
            this.Col_no.FillWeight = 10F;
            resources.ApplyResources(this.Col_no, "Col_no");
            this.Col_no.Name = "Col_no";
            this.Col_no.ReadOnly = true;
            this.Col_no.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.Col_no.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // Col_IP
            // 
            this.Col_IP.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            ipStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.Col_IP.DefaultCellStyle = ipStyle;
            this.Col_IP.FillWeight = 20F;
            resources.ApplyResources(this.Col_IP, "Col_IP");
            this.Col_IP.Name = "Col_IP";
            this.Col_IP.ReadOnly = true;
            this.Col_IP.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.Col_IP.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // Col_devName
            // 
            this.Col_devName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            devNameStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.Col_devName.DefaultCellStyle = devNameStyle;
            this.Col_devName.FillWeight = 20F;
            resources.ApplyResources(this.Col_devName, "Col_devName");
            this.Col_devName.Name = "Col_devName";
            this.Col_devName.ReadOnly = true;
            this.Col_devName.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.Col_devName.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // Col_status
            // 
            this.Col_status.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            statusStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.Col_status.DefaultCellStyle = statusStyle;
            this.Col_status.FillWeight = 50F;
            resources.ApplyResources(this.Col_status, "Col_status");
            this.Col_status.Name = "Col_status";
            this.Col_status.ReadOnly = true;
            this.Col_status.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.Col_status.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // cultureManager1
            // 
            this.cultureManager1.ManagedControl = this;
            this.cultureManager1.UICultureChanged += new Infralution.Localization.CultureManager.CultureChangedHandler(this.cultureManager1_UICultureChanged);
            // 
            // DataExMonitorForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.Dgv_monitor);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DataExMonitorForm";
            this.Shown += new System.EventHandler(this.DataExMonitorForm_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.Dgv_monitor)).EndInit();
            this.ResumeLayout(false);
        }
    }    
}
