/*
 * Shows a checkable tree of project items for upload or download, then runs the transfer functions
 * of the checked items on a worker thread and marks each node with a status icon. InitForm
 * registers observers that fill the item list of the single root node. It then mirrors those items
 * into tree nodes and links each item to its node. btn_Start_Click starts, pauses or resumes the
 * worker, which walks the tree through UpDownProcess and RecursiveUpDown. The UI thread and the
 * worker share IsStart, PauseFlag, IsPause and MREvent, and the worker reaches controls only
 * through the Invoke helpers near the end. The warning-handling choice and the auto-close flag are
 * read from EIPConfig.ini and written back to it.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Collections.Generic;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using System.Diagnostics;
using System.Threading;
using System.IO;
using System.Reflection;
using EIPBuilder.UpDown.Items;
using Infralution.Localization;
using System.ComponentModel;

namespace EIPBuilder.UpDown
{
    /// <summary>
    /// Serves as the subject side of an observer pattern: each registered IUpDownItem_Observer
    /// contributes UpDownItem trees, which this form displays and later runs.
    /// </summary>
    public class UpDownForm : DevExpress.XtraEditors.XtraForm, IUpDownItem_Subject
    {
        /// <summary>
        /// Obtained by casting the calling form; it is dereferenced at the end of the constructor,
        /// so the caller must be an EIP MainForm.
        /// </summary>
        private EIPBuilder.EIP.MainForm mainForm;
        private EIPBuilder.NetworkNode.BaseOperator Operator;

        private int Option = 0;

        private bool IsUpload = true; //Uploader(true) or Downloader(false)
        /// <summary>
        /// Reset to true when each run starts and cleared by any failed item; at the end of a run
        /// it decides between auto-closing or showing the all-done message, and doing nothing.
        /// </summary>
        private bool IsAllSuccess = true;
        /// <summary>
        /// True only for the duration of checkBox2_Click, so SetAllNodeChecked toggles leaves
        /// instead of copying checkBox1.
        /// </summary>
        private bool IsInvert = false;
        /// <summary>
        /// True from a successful Start click until the worker finishes. While true, checkbox
        /// changes are refused and closing is blocked unless the worker has paused.
        /// </summary>
        private bool IsStart = false;
        /// <summary>
        /// Set by the worker when it reaches the pause point; the FormClosing handler treats a
        /// paused run as closable.
        /// </summary>
        private bool IsPause = false;
        /// <summary>
        /// Set by the UI thread to request a pause. The worker honours it only before its next
        /// checked item, so the current transfer always finishes first.
        /// </summary>
        private bool PauseFlag = false;

        private List<IUpDownItem_Observer> Observers = new List<IUpDownItem_Observer>();
        /// <summary>
        /// Maps each root tree node to its top-level items. InitForm adds exactly one entry, and
        /// the observers append into Last().Value, so that entry must exist before they are
        /// notified.
        /// </summary>
        private Dictionary<TreeListNode, List<UpDownItem>> UpDownItemList = new Dictionary<TreeListNode, List<UpDownItem>>();
        /// <summary>
        /// Holds the last match found by ReverseItem; it is not cleared between searches.
        /// </summary>
        private UpDownItem checkUpDownItem = null;
        public EIPBuilder.NetworkNode.BaseOperator BaseOp;
        /// <summary>
        /// The node whose check state the user changed most recently; SetNodeChecked copies its
        /// state to that node's descendants.
        /// </summary>
        TreeListNode CheckNode = null;

        private Thread UpDownThread = null;
        /// <summary>
        /// Starts signalled, so WaitOne in the worker passes straight through. A pause request
        /// resets it and a resume sets it again.
        /// </summary>
        private System.Threading.ManualResetEvent MREvent = new System.Threading.ManualResetEvent(true);
        private System.Diagnostics.Stopwatch StopWatch = new Stopwatch();
        /// <summary>
        /// Combo index captured at start; RecursiveUpDown passes true to each UpDownFunc only when
        /// it is 0, and false for every other index.
        /// </summary>
        private int HandleType = 0;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.CheckBox checkBox1;
        private System.Windows.Forms.CheckBox checkBox2;
        private Infralution.Localization.CultureManager cultureManager1;
        private DevExpress.XtraTreeList.TreeList treeList1;
        private DevExpress.XtraEditors.SimpleButton btn_Cancel;
        private DevExpress.XtraEditors.SimpleButton btn_Start;
        private DevExpress.XtraEditors.SimpleButton btn_CommSet;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private DevExpress.XtraEditors.ComboBoxEdit combo_Handle;
        private System.Windows.Forms.Label label1;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn1;
        private DevExpress.XtraEditors.Repository.RepositoryItemPictureEdit repositoryItemPictureEdit1;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn2;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn3;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.CheckBox autoCB;
        private DevExpress.XtraEditors.Repository.RepositoryItemMemoEdit repositoryItemMemoEdit1;

        /// <summary>
        /// InitializeComponent must run before InitForm, because InitForm fills controls that the
        /// designer code creates.
        /// </summary>
        public UpDownForm(System.Windows.Forms.Form callingForm, bool IsUpload)
        {
            BaseOp = EIPBuilder.Utility.ProjectInfo.GetOperator();

            mainForm = callingForm as EIPBuilder.EIP.MainForm;
            Operator = EIPBuilder.Utility.ProjectInfo.GetOperator();
            this.IsUpload = IsUpload;
            this.InitializeComponent();
            // Transfers that cover several items (RTU settings) find the items and mark their
            // nodes through these hooks.
            Callback.UpDownFunc.GetUpDownItem = () => UpDownItemList.SelectMany(x => x.Value).ToList();
            // Each hook opens a fresh resource stream per call and hands it to SetNodeImage, which
            // marshals to the UI thread. This lets the hooks be called from the worker.
            Callback.UpDownFunc.SetDownloadIcon = node => SetNodeImage(node, Assembly.GetExecutingAssembly().GetManifestResourceStream("EIPBuilder.Resources.Icons.Downloading.ico"));
            Callback.UpDownFunc.SetUploadIcon = node => SetNodeImage(node, Assembly.GetExecutingAssembly().GetManifestResourceStream("EIPBuilder.Resources.Icons.Uploading.ico"));
            Callback.UpDownFunc.SetSuccessIcon = node => SetNodeImage(node, Assembly.GetExecutingAssembly().GetManifestResourceStream("EIPBuilder.Resources.Icons.UpDownSuccess.ico"));
            Callback.UpDownFunc.SetFailedIcon = node => SetNodeImage(node, Assembly.GetExecutingAssembly().GetManifestResourceStream("EIPBuilder.Resources.Icons.UpDownFailed.ico"));
            InitForm();

            // Runs only after the tree and the item lists are built.
            mainForm.SaveNwListToIniForEip();
        }

        #region IUpDownItem_Subject Members

        /// <summary>
        /// Null and duplicate observers are ignored, so the same observer can never add its items
        /// twice.
        /// </summary>
        void IUpDownItem_Subject.RegisterObserver(IUpDownItem_Observer o)
        {
            if (o != null && !Observers.Contains(o))
            {
                Observers.Add(o);
            }
        }

        void IUpDownItem_Subject.RemoveObserver(IUpDownItem_Observer o)
        {
            if (o != null && Observers.Contains(o))
            {
                Observers.Remove(o);
            }
        }

        /// <summary>
        /// Each observer returns its items through an out list. Non-empty lists are appended to the
        /// root's list in registration order, which becomes the order of nodes in the tree and of
        /// the transfers.
        /// </summary>
        void IUpDownItem_Subject.NotifyObservers_CreatUploadItem()
        {
            foreach (IUpDownItem_Observer observer in Observers)
            {
                List<UpDownItem> items;
                observer.CreatUploadItem(out items);
                if (items != null && items.Count != 0)
                {
                    List<UpDownItem> allItemList = UpDownItemList.Last().Value;
                    allItemList.AddRange(items);
                }
            }
        }

        /// <summary>
        /// Same as the upload case, but asks each observer for download items.
        /// </summary>
        void IUpDownItem_Subject.NotifyObservers_CreatDownloadItem()
        {
            foreach (IUpDownItem_Observer observer in Observers)
            {
                List<UpDownItem> items;
                observer.CreatDownloadItem(out items);
                if (items != null && items.Count != 0)
                {
                    List<UpDownItem> allItemList = UpDownItemList.Last().Value;
                    allItemList.AddRange(items);
                }
            }
        }

        #endregion

       
        private void cultureManager1_UICultureChanged(System.Globalization.CultureInfo newCulture)
        {
            System.Globalization.CultureInfo info = Infralution.Localization.CultureManager.ApplicationUICulture;
        }

        private void UpDownForm_Load(object sender, EventArgs e)
        {
        }

        private void btn_Cancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// The communication dialog is refused while the project is in monitor (online) mode.
        /// </summary>
        private void btn_CommSet_Click(object sender, EventArgs e)
        {
            if (Utility.ProjectInfo.IsMonitor)
            {
                string title = Resource.Resx.MultiLanguage.GetString("Common", "ERROR");
                DevExpress.XtraEditors.XtraMessageBox.Show(Resource.Resx.MultiLanguage.GetString("Main", "ONLINE_COMMSET_ERROR"), title, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return;
            }

            EIP.CommSetForm commSetForm = new EIP.CommSetForm();
            commSetForm.ShowDialog();
        }

        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            // Copies checkBox1's state to every node reached by the iterator except ReadOnly ones.
            treeList1.NodesIterator.DoLocalOperation(SetAllNodeChecked, treeList1.Nodes);
        }

        /// <summary>
        /// Behaves as a momentary button: it inverts the leaves while IsInvert is set, then
        /// unchecks itself so the next click works the same way.
        /// </summary>
        private void checkBox2_Click(object sender, EventArgs e)
        {
            IsInvert = true;
            treeList1.NodesIterator.DoLocalOperation(SetAllNodeChecked, treeList1.Nodes);
            IsInvert = false;
            checkBox2.Checked = false;
        }

        private void treeList1_BeforeCheckNode(object sender, CheckNodeEventArgs e)
        {
            try
            {
                // ReadOnly nodes come from disabled items in RecursiveAddNodes; IsStart freezes
                // every selection during a run, since the tree itself stays enabled.
                if (e.Node.Tag as string == "ReadOnly" || IsStart)
                {
                    e.CanCheck = false;
                }
            }
            catch (Exception ex)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(ex.ToString());
            }
        }

        private void treeList1_CustomDrawNodeCheckBox(object sender, CustomDrawNodeCheckBoxEventArgs e)
        {
            try
            {
                // Gives ReadOnly nodes a greyed checkbox, matching the refusal in
                // treeList1_BeforeCheckNode.
                if (e.Node.Tag as string == "ReadOnly")
                {
                    e.ObjectArgs.State = DevExpress.Utils.Drawing.ObjectState.Disabled;
                }
            }
            catch (Exception ex)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(ex.ToString());
            }
        }

        private void btn_Start_Click(object sender, EventArgs e)
        {
            // The button has three states: not running, so start; running with no pause requested,
            // so request a pause; pause reached, so resume. The third branch is reachable only
            // after the worker re-enables the button with the CONTINUE text.
            if (!IsStart)
            {
                List<TreeListNode> checkAllItems = treeList1.GetAllCheckedNodes();
                if (checkAllItems.Count == 0)
                {
                    string title = Resource.Resx.MultiLanguage.GetString("UpDownForm", "NO_CHECK_ITEM");
                    string warning = Resource.Resx.MultiLanguage.GetString("Common", "WARNING");


                    DevExpress.XtraEditors.XtraMessageBox.Show(title, warning
                                , MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                IsStart = true;
                // Everything is disabled first and Start is then re-enabled, because during a run
                // the same button acts as Pause.
                SetAllElementsEnabled(false);
                SetStartBtnEnabled(true);
                btn_Start.Text = Resource.Resx.MultiLanguage.GetString("UpDownForm", "PAUSE");
                HandleType = combo_Handle.SelectedIndex;

                // Replaces the status column of every node with a blank, wiping icons left from a
                // previous run.
                treeList1.NodesIterator.DoLocalOperation(ClearAllNodeStatus, treeList1.Nodes);
                timer1.Enabled = true;
                // Restart zeroes the elapsed time for a new run; the resume branch uses Start so
                // the paused time is kept out of the total.
                StopWatch.Restart();
                UpDownThread = new Thread(new ThreadStart(UpDownProcess));
                UpDownThread.Start();
            }
            else if (!PauseFlag)
            {
                PauseFlag = true;
                btn_Start.Text = Resource.Resx.MultiLanguage.GetString("UpDownForm", "PAUSING");
                // The button stays disabled, showing PAUSING, until the worker reaches its pause
                // point and re-enables it.
                btn_Start.Enabled = false;
                // Reset makes the worker block at its next WaitOne.
                MREvent.Reset();
            }
            else
            {
                IsPause = false;
                PauseFlag = false;
                btn_Start.Text = Resource.Resx.MultiLanguage.GetString("UpDownForm", "PAUSE");
                btn_Start.Enabled = true;
                // Set releases the worker blocked in RecursiveUpDown; the cleared PauseFlag keeps
                // it from pausing again at the next item.
                MREvent.Set();
                timer1.Enabled = true;
                StopWatch.Start();
            }
        }

        private void treeList1_AfterCheckNode(object sender, NodeEventArgs e)
        {
            // First recomputes the ancestors from this node's new state, then pushes the state
            // down to all non-ReadOnly descendants through CheckNode.
            SetParentNodeCheck(e.Node, e.Node.Checked);
            CheckNode = e.Node;
            treeList1.NodesIterator.DoLocalOperation(SetNodeChecked, e.Node.Nodes);
        }

        private void FindContainsRTUList(ref List<UpDownItem> ContainsRTUList)
        {
        }

        /// <summary>
        /// Searches every item list for an item whose Name equals the node's first column.
        /// ReverseItem leaves the result in checkUpDownItem.
        /// </summary>
        private UpDownItem FindCheckNode(TreeListNode node)
        {
            UpDownItem CheckItem = null;

            foreach (KeyValuePair<TreeListNode, List<UpDownItem>> kvp in UpDownItemList)
            {
                if (kvp.Value.Count != 0)
                {
                    ReverseItem(kvp.Value, node);
                }
            }

            return CheckItem;
        }

        /// <summary>
        /// Depth-first by name. A later match overwrites an earlier one, and the children of a
        /// matching item are not searched.
        /// </summary>
        private void ReverseItem(List<UpDownItem> list, TreeListNode node)
        {
            foreach (UpDownItem item in list)
            {
                if (item.Name == node.GetValue(0).ToString())
                {
                    checkUpDownItem = item;
                }
                else if (item.ChildList.Count != 0)
                {
                    ReverseItem(item.ChildList, node);
                }
            }
        }

        /// <summary>
        /// Closing is refused while a run is active and not paused. Otherwise a live worker,
        /// including one blocked on MREvent, is aborted before the settings are saved.
        /// </summary>
        private void UpDownForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (IsStart && !IsPause)
            {
                string title=Resource.Resx.MultiLanguage.GetString("UpDownForm", "PAUSE_FIRST");
                string warning=Resource.Resx.MultiLanguage.GetString("Common", "WARNING");

                DevExpress.XtraEditors.XtraMessageBox.Show(title, warning
                                        , MessageBoxButtons.OK, MessageBoxIcon.Warning);
                e.Cancel = true;
            }
            else
            {
                if (UpDownThread != null)
                {
                    if (UpDownThread.IsAlive)
                    {
                        UpDownThread.Abort();
                    }
                }

                var iniPath = Utility.ProjectInfo.GetEipExePath() + @"\EIPConfig.ini";
                Delta.IO.Ini ini = new Delta.IO.Ini(iniPath);
                // Index 0 maps to ALWAYS, 1 to FORCE and 2 to IGNORE; any other index, such as -1
                // with no selection, is saved as ALWAYS. InitForm reads these back in the same
                // mapping.
                if (combo_Handle.SelectedIndex == 0)
                {
                    ini.Write("UPDOWNLOADER", "WARNING_HANDLE", "ALWAYS");
                }
                else if (combo_Handle.SelectedIndex == 1)
                {
                    ini.Write("UPDOWNLOADER", "WARNING_HANDLE", "FORCE");
                }
                else if (combo_Handle.SelectedIndex == 2)
                {
                    ini.Write("UPDOWNLOADER", "WARNING_HANDLE", "IGNORE");
                }
                else
                {
                    ini.Write("UPDOWNLOADER", "WARNING_HANDLE", "ALWAYS");
                }

                if (autoCB.Checked)
                {
                    ini.Write("UPDOWNLOADER", "AUTO_CLOSE", "TRUE");
                }
                else
                {
                    ini.Write("UPDOWNLOADER", "AUTO_CLOSE", "FALSE");
                }
            }
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            // Shows whole seconds, so an elapsed time of 12.7 s appears as 12. The timer ticks
            // every 500 ms, and the worker or a pause turns it off.
            string Spendtime = Convert.ToInt16(Math.Floor(StopWatch.Elapsed.TotalSeconds)).ToString();
            label3.Text = Spendtime + Resource.Resx.MultiLanguage.GetString("UpDownForm", "SECOND");
        }

        public void SetType(int option = 0)
        {
            this.Option = option;
        }

        /// <summary>
        /// Builds the one root node and its item list, lets the observers fill that list, mirrors
        /// it into the tree, and restores the saved settings. The root entry must be in
        /// UpDownItemList before the notification, because the observers append to its Last()
        /// value.
        /// </summary>
        private void InitForm()
        {
            UpDownItemList.Clear();

            if (IsUpload)
            {
                this.Text = Resource.Resx.MultiLanguage.GetString("UpDownForm", "PROJECT_UPLOADER");

                var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("EIPBuilder.Resources.Icons.Uploader.ico");
                this.Icon = new System.Drawing.Icon(stream);
            }
            else
            {
                this.Text = Resource.Resx.MultiLanguage.GetString("UpDownForm", "PROJECT_DOWNLOADER");

                var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("EIPBuilder.Resources.Icons.Downloader.ico");
                this.Icon = new System.Drawing.Icon(stream);
            }

            // Setting ReadOnly would switch the box to the read-only grey; reassigning the current
            // BackColor keeps its normal look.
            System.Drawing.Color textboxBackColor = textBox1.BackColor;
            textBox1.ReadOnly = true;
            textBox1.BackColor = textboxBackColor;

            // Begin and EndUnboundLoad bracket all node additions so the tree updates once.
            treeList1.BeginUnboundLoad();

            #region Initial TreeList
            treeList1.Nodes.Clear();
            treeList1.OptionsView.ShowCheckBoxes = true;

            treeListColumn1.Caption = Resource.Resx.MultiLanguage.GetString("UpDownForm", "NAME");
            treeListColumn2.Caption = Resource.Resx.MultiLanguage.GetString("UpDownForm", "STATUS");
            treeListColumn3.Caption = Resource.Resx.MultiLanguage.GetString("UpDownForm", "COMMENT");

            // The root is the project name, or the master's name for an AH500 or AS300 series
            // master. It stays null here when there is no master and no node IDs, or when the
            // master is of another series, and then takes the project name below.
            TreeListNode deviceNode = null;

            var master = Operator.GetMasterNode();
            if (master == null)
            {
                if (Operator.GetAllNodeId().Count > 0)
                {
                    deviceNode = treeList1.AppendNode(new object[] { EIPBuilder.Utility.ProjectInfo.ProjectName }, null);
                }
            }
            else if (EIPBuilder.EIP.EIPCommon.IsAH500Series(master.CpuModule.DeltaModuleId)
                        || EIPBuilder.EIP.EIPCommon.IsAS300Series(master.CpuModule.DeltaModuleId))
            {
                deviceNode = treeList1.AppendNode(new object[] { master.CpuModule.Name }, null);
            }
            if (deviceNode == null)
            {
                deviceNode = treeList1.AppendNode(new object[] { EIPBuilder.Utility.ProjectInfo.ProjectName }, null);
            }
            #endregion Initial TreeList

            List<UpDownItem> itemList = new List<UpDownItem>();
            // The same list instance is filled by the observers through
            // UpDownItemList.Last().Value, so RecursiveAddNodes below sees their items.
            UpDownItemList.Add(deviceNode, itemList);

            #region Caculator
            IUpDownItem_Subject subject = this;

            GeneralUpDownObserver generalObserver = new GeneralUpDownObserver();
            subject.RegisterObserver(generalObserver);

            // The IO connection observer needs a master node, so it is registered only when one
            // exists.
            if (master != null)
            {
                IOConn_Observer ioConnObserver = new IOConn_Observer(master, mainForm);
                subject.RegisterObserver(ioConnObserver);
            }

            BackupUpDownItemObserver backupObserver = new BackupUpDownItemObserver();
            subject.RegisterObserver(backupObserver);

            if (IsUpload)
            {
                subject.NotifyObservers_CreatUploadItem();
            }
            else
            {
                subject.NotifyObservers_CreatDownloadItem();
            }
            #endregion Caculator

            RecursiveAddNodes(itemList, deviceNode);

            treeList1.EndUnboundLoad();
            treeList1.ExpandAll();

            var iniPath = Utility.ProjectInfo.GetEipExePath() + @"\EIPConfig.ini";
            // If the file is missing, the combo keeps its designer default and autoCB stays
            // unchecked.
            if (File.Exists(iniPath))
            {
                Delta.IO.Ini ini = new Delta.IO.Ini(iniPath);

                // The value is upper-cased, so the match is case-insensitive; unknown or empty
                // values fall back to index 0.
                string warningHandle = ini.ReadIni("UPDOWNLOADER", "WARNING_HANDLE", 500).ToUpper();
                bool autoClose = ini.ReadBoolean("UPDOWNLOADER", "AUTO_CLOSE", false, 500);

                if (warningHandle.Equals("ALWAYS"))
                {
                    combo_Handle.SelectedIndex = 0;
                }
                else if (warningHandle.Equals("FORCE"))
                {
                    combo_Handle.SelectedIndex = 1;
                }
                else if (warningHandle.Equals("IGNORE"))
                {
                    combo_Handle.SelectedIndex = 2;
                }
                else
                {
                    combo_Handle.SelectedIndex = 0;
                }

                if (autoClose)
                {
                    autoCB.Checked = true;
                }
            }
        }

        /// <summary>
        /// Skips null items. Each item's node shows its name, an empty status and its comment, and
        /// takes its initial check state from the item. The item keeps the node in i.Node so that
        /// RecursiveUpDown can find it again.
        /// </summary>
        private void RecursiveAddNodes(List<UpDownItem> items, TreeListNode parentNode)
        {
            foreach (UpDownItem i in items)
            {
                if (i != null)
                {
                    TreeListNode newNode = parentNode.Nodes.Add(new object[] { i.Name, null, i.CommentMessage });
                    newNode.Checked = i.Checked;
                    i.Node = newNode;

                    if (!i.Enable)
                    {
                        // The tag is what treeList1_BeforeCheckNode, the custom draw and the check
                        // helpers test to leave a node alone.
                        newNode.Tag = "ReadOnly";
                    }

                    // A null ChildList simply ends the branch here.
                    if (i.ChildList != null)
                    {
                        RecursiveAddNodes(i.ChildList, newNode);
                    }
                }
            }
        }

        /// <summary>
        /// Walks the tree depth-first, parent before children, running each checked item that has
        /// an UpDownFunc. Nodes with no matching item are skipped together with their subtrees.
        /// Unchecked or function-less nodes still have their children visited.
        /// </summary>
        private void RecursiveUpDown(TreeListNodes nodeList, List<UpDownItem> items)
        {
            foreach (TreeListNode node in nodeList)
            {
                // Tree nodes are matched to the items that RecursiveAddNodes showed in them, so
                // same-named groups of different observers keep their own items.
                if (items.Exists(u => u!=null && u.Node == node))
                {
                    UpDownItem item = items.Find(u => u != null && u.Node == node);

                    if (item.UpDownFunc != null
                                && node.Checked) //When user uncheck function, don't upDown this item!
                    {
                        // When a pause has been requested, the worker records that it has paused,
                        // stops the clock, and offers CONTINUE before blocking on MREvent. Without
                        // a request, the event is still signalled and WaitOne returns at once.
                        if (PauseFlag)
                        {
                            IsPause = true;
                            StopWatch.Stop();
                            Invoke(new MethodInvoker(() => timer1.Enabled = false));
                            SetStartBtnText(Resource.Resx.MultiLanguage.GetString("UpDownForm", "CONTINUE"));
                            SetStartBtnEnabled(true);
                        }
                        MREvent.WaitOne();
                        #region Up(or) Down Loading Icon
                        Stream stream = null;
                        if (IsUpload)
                        {
                            stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("EIPBuilder.Resources.Icons.Uploading.ico");
                        }
                        else
                        {
                            stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("EIPBuilder.Resources.Icons.Downloading.ico");
                        }
                        SetNodeImage(node, stream);
                        #endregion Up(or) Down Loading Icon

                        bool Done = false;
                        ReturnMessage RnMsg;
                        // HandleType is the combo index captured at start: 0 passes true, while 1
                        // and 2 pass false.
                        if (HandleType == 0)
                        {
                            Done = item.UpDownFunc(true, out RnMsg);
                        }
                        else
                        {
                            Done = item.UpDownFunc(false, out RnMsg);
                        }

                        if (Done)
                        {
                            stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("EIPBuilder.Resources.Icons.UpDownSuccess.ico");
                            SetNodeImage(node, stream);
                        }
                        else
                        {
                            // One failure is enough to suppress both auto-close and the all-done
                            // message at the end of the run.
                            IsAllSuccess = false;
                            stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("EIPBuilder.Resources.Icons.UpDownFailed.ico");
                            SetNodeImage(node, stream);
                            AddTextBoxLine(item.Name, RnMsg.ErrorMessage);

                            // The return ends only this level of recursion: the remaining nodes
                            // here and their subtrees are skipped, while the caller continues with
                            // its own next nodes.
                            if (RnMsg.StopCommunication)
                            {
                                return;
                            }
                        }
                    }

                    // The children are matched against item.ChildList, the list RecursiveAddNodes
                    // used to create them.
                    if (node.Nodes.Count != 0)
                    {
                        RecursiveUpDown(node.Nodes, item.ChildList);
                    }
                }
            }
        }

        /// <summary>
        /// In invert mode only leaves are toggled, and each toggle recomputes the ancestors, so
        /// parents follow from their children. Otherwise every non-ReadOnly node copies checkBox1.
        /// </summary>
        private void SetAllNodeChecked(TreeListNode node)
        {
            if ((string)node.Tag != "ReadOnly")
            {
                if (IsInvert)
                {
                    if (!node.HasChildren)
                    {
                        node.Checked = !node.Checked;
                        SetParentNodeCheck(node, node.Checked);
                    }
                }
                else
                {
                    node.Checked = checkBox1.Checked;
                }
            }
        }

        /// <summary>
        /// ReadOnly descendants keep their own state; every other node copies CheckNode.
        /// </summary>
        private void SetNodeChecked(TreeListNode node)
        {
            if ((string)node.Tag != "ReadOnly")
            {
                node.Checked = CheckNode.Checked;
            }
        }

        /// <summary>
        /// A checked node checks its parent. An unchecked node leaves its parent checked only if
        /// some sibling is still checked. For example, if A is unchecked while sibling B stays
        /// checked, the parent stays checked, and the grandparent is then re-checked because that
        /// parent is checked.
        /// </summary>
        private void SetParentNodeCheck(TreeListNode node, bool check)
        {
            if (node.ParentNode != null)
            {
                if (check)
                {
                    node.ParentNode.Checked = true;
                }
                else
                {
                    node.ParentNode.Checked = false;

                    foreach (TreeListNode brotherNode in node.ParentNode.Nodes)
                    {
                        if (brotherNode.Checked)
                        {
                            node.ParentNode.Checked = true;
                            break;
                        }
                    }
                }

                // The recursion passes the original value of check, not the parent's recomputed
                // state; the sibling scan at each level corrects the result.
                SetParentNodeCheck(node.ParentNode, check);
            }
        }

        private void ClearAllNodeStatus(TreeListNode node)
        {
            // Column 1 is the status column, where SetNodeImage places the icons.
            node.SetValue(1, " ");
        }

        /// <summary>
        /// Runs on UpDownThread. It processes the items under each root, then restores the controls
        /// and stops the clock through the Invoke helpers.
        /// </summary>
        private void UpDownProcess()
        {
            DevExpress.LookAndFeel.UserLookAndFeel.Default.SkinName = Utility.ProjectInfo.SkinName;
            // A new thread does not take CurrentUICulture from the thread that started it, so the
            // project language is applied here.
            System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(Utility.ProjectInfo.LangCode);

            IsAllSuccess = true;

            foreach (TreeListNode node in treeList1.Nodes)
            {
                // Every root node was given a key in UpDownItemList by InitForm, so First finds
                // its item list.
                RecursiveUpDown(node.Nodes, UpDownItemList.First(x => x.Key == node).Value);
            }

            // Cleared before CloseForm, so the FormClosing check lets the automatic close through.
            IsStart = false;

            SetStartBtnText(Resource.Resx.MultiLanguage.GetString("UpDownForm", "START"));
            SetAllElementsEnabled(true);
            StopWatch.Stop();
            Invoke(new MethodInvoker(() => timer1.Enabled = false));

            if (IsAllSuccess)
            {
                if (autoCB.Checked)
                {
                    // Auto-close happens only when every run item succeeded; with any failure the
                    // form stays open showing the logged errors.
                    CloseForm();
                }
                else
                {
                    string title = Resource.Resx.MultiLanguage.GetString("UpDownForm", "ALL_DONE");
                    string info = Resource.Resx.MultiLanguage.GetString("Common", "INFO");

                    DevExpress.XtraEditors.XtraMessageBox.Show(title, info,
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
        }

        private delegate void AddTextBoxLineCallBack(string name, string text);
        /// <summary>
        /// When called from the worker, it re-invokes itself synchronously on the UI thread and
        /// returns, so the worker waits until the line is appended. Each failure is logged as
        /// "name: message" on its own line.
        /// </summary>
        private void AddTextBoxLine(string name, string text)
        {
            if (this.textBox1.InvokeRequired)
            {
                AddTextBoxLineCallBack callBack = new AddTextBoxLineCallBack(AddTextBoxLine);
                this.Invoke(callBack, new object[] { name, text });
                return;
            }
            textBox1.AppendText(name + ": " + text);
            textBox1.AppendText(Environment.NewLine);
        }

        private delegate void SetStartBtnTextCallBack(string text);
        private void SetStartBtnText(string text)
        {
            if (this.btn_Start.InvokeRequired)
            {
                SetStartBtnTextCallBack callBack = new SetStartBtnTextCallBack(SetStartBtnText);
                this.Invoke(callBack, new object[] { text });
                return;
            }
            btn_Start.Text = text;
        }

        private delegate void SetStartBtnEnabledCallBack(bool flag);
        private void SetStartBtnEnabled(bool flag)
        {
            if (this.btn_Start.InvokeRequired)
            {
                SetStartBtnEnabledCallBack callBack = new SetStartBtnEnabledCallBack(SetStartBtnEnabled);
                this.Invoke(callBack, new object[] { flag });
                return;
            }
            btn_Start.Enabled = flag;
        }

        private delegate void SetAllElementsEnabledCallBack(bool flag);
        /// <summary>
        /// btn_Start's InvokeRequired stands in for the whole form. treeList1 is not disabled;
        /// check changes during a run are refused in treeList1_BeforeCheckNode through IsStart
        /// instead.
        /// </summary>
        private void SetAllElementsEnabled(bool flag)
        {
            if (this.btn_Start.InvokeRequired)
            {
                SetAllElementsEnabledCallBack callBack = new SetAllElementsEnabledCallBack(SetAllElementsEnabled);
                this.Invoke(callBack, new object[] { flag });
                return;
            }
            btn_Start.Enabled = flag;
            checkBox1.Enabled = flag;
            checkBox2.Enabled = flag;
            combo_Handle.Enabled = flag;
        }

        private delegate void SetNodeImageCallBack(TreeListNode node, Stream stream);
        /// <summary>
        /// Decodes the icon stream on the UI thread and puts the image into the status column,
        /// column 1.
        /// </summary>
        private void SetNodeImage(TreeListNode node, Stream stream)
        {
            if (this.treeList1.InvokeRequired)
            {
                SetNodeImageCallBack callBack = new SetNodeImageCallBack(SetNodeImage);
                this.Invoke(callBack, new object[] { node, stream });
                return;
            }
            System.Drawing.Image img = System.Drawing.Image.FromStream(stream);
            node.SetValue(1, img);
        }

        private delegate void CloseFormCallBack();
        /// <summary>
        /// Lets the worker close the form; because Invoke is synchronous, FormClosing runs on the
        /// UI thread while the worker waits.
        /// </summary>
        private void CloseForm()
        {
            if (this.InvokeRequired)
            {
                CloseFormCallBack callBack = new CloseFormCallBack(CloseForm);
                this.Invoke(callBack);
                return;
            }
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer setup. It wires the check, button, closing and timer events and gives
        /// combo_Handle three entries, whose indexes 0 to 2 are the ones saved as ALWAYS, FORCE and
        /// IGNORE.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UpDownForm));
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.checkBox2 = new System.Windows.Forms.CheckBox();
            this.cultureManager1 = new Infralution.Localization.CultureManager();
            this.treeList1 = new DevExpress.XtraTreeList.TreeList();
            this.treeListColumn1 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn2 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.repositoryItemPictureEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemPictureEdit();
            this.treeListColumn3 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.label1 = new System.Windows.Forms.Label();
            this.combo_Handle = new DevExpress.XtraEditors.ComboBoxEdit();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.btn_CommSet = new DevExpress.XtraEditors.SimpleButton();
            this.btn_Start = new DevExpress.XtraEditors.SimpleButton();
            this.btn_Cancel = new DevExpress.XtraEditors.SimpleButton();
            this.timer1 = new System.Windows.Forms.Timer();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.autoCB = new System.Windows.Forms.CheckBox();
            this.repositoryItemMemoEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemMemoEdit();
            ((System.ComponentModel.ISupportInitialize)(this.treeList1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemPictureEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.combo_Handle.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemMemoEdit1)).BeginInit();
            this.SuspendLayout();
            // 
            // checkBox1
            // 
            resources.ApplyResources(this.checkBox1, "checkBox1");
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.UseVisualStyleBackColor = true;
            this.checkBox1.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
            // 
            // checkBox2
            // 
            resources.ApplyResources(this.checkBox2, "checkBox2");
            this.checkBox2.Name = "checkBox2";
            this.checkBox2.UseVisualStyleBackColor = true;
            this.checkBox2.Click += new System.EventHandler(this.checkBox2_Click);
            // 
            // cultureManager1
            // 
            this.cultureManager1.ManagedControl = this;
            this.cultureManager1.UICultureChanged += new Infralution.Localization.CultureManager.CultureChangedHandler(this.cultureManager1_UICultureChanged);
            // 
            // treeList1
            // 
            resources.ApplyResources(this.treeList1, "treeList1");
            this.treeList1.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.treeListColumn1,
            this.treeListColumn2,
            this.treeListColumn3});
            this.treeList1.Cursor = System.Windows.Forms.Cursors.Default;
            this.treeList1.Name = "treeList1";
            this.treeList1.OptionsMenu.EnableColumnMenu = false;
            this.treeList1.OptionsMenu.EnableFooterMenu = false;
            this.treeList1.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemPictureEdit1,
            this.repositoryItemMemoEdit1});
            this.treeList1.BeforeCheckNode += new DevExpress.XtraTreeList.CheckNodeEventHandler(this.treeList1_BeforeCheckNode);
            this.treeList1.AfterCheckNode += new DevExpress.XtraTreeList.NodeEventHandler(this.treeList1_AfterCheckNode);
            this.treeList1.CustomDrawNodeCheckBox += new DevExpress.XtraTreeList.CustomDrawNodeCheckBoxEventHandler(this.treeList1_CustomDrawNodeCheckBox);
            // 
            // treeListColumn1
            // 
            resources.ApplyResources(this.treeListColumn1, "treeListColumn1");
            this.treeListColumn1.FieldName = "Name";
            this.treeListColumn1.Name = "treeListColumn1";
            this.treeListColumn1.OptionsColumn.AllowEdit = false;
            this.treeListColumn1.OptionsColumn.AllowSort = false;
            // 
            // treeListColumn2
            // 
            resources.ApplyResources(this.treeListColumn2, "treeListColumn2");
            this.treeListColumn2.ColumnEdit = this.repositoryItemPictureEdit1;
            this.treeListColumn2.FieldName = "Status";
            this.treeListColumn2.Name = "treeListColumn2";
            this.treeListColumn2.OptionsColumn.AllowEdit = false;
            this.treeListColumn2.OptionsColumn.AllowSort = false;
            // 
            // repositoryItemPictureEdit1
            // 
            resources.ApplyResources(this.repositoryItemPictureEdit1, "repositoryItemPictureEdit1");
            this.repositoryItemPictureEdit1.Name = "repositoryItemPictureEdit1";
            // 
            // treeListColumn3
            // 
            resources.ApplyResources(this.treeListColumn3, "treeListColumn3");
            this.treeListColumn3.ColumnEdit = this.repositoryItemMemoEdit1;
            this.treeListColumn3.FieldName = "Comment";
            this.treeListColumn3.Name = "treeListColumn3";
            this.treeListColumn3.OptionsColumn.AllowEdit = false;
            this.treeListColumn3.OptionsColumn.AllowSort = false;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // combo_Handle
            // 
            resources.ApplyResources(this.combo_Handle, "combo_Handle");
            this.combo_Handle.Name = "combo_Handle";
            this.combo_Handle.Properties.AccessibleDescription = resources.GetString("combo_Handle.Properties.AccessibleDescription");
            this.combo_Handle.Properties.AccessibleName = resources.GetString("combo_Handle.Properties.AccessibleName");
            this.combo_Handle.Properties.AutoHeight = ((bool)(resources.GetObject("combo_Handle.Properties.AutoHeight")));
            this.combo_Handle.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("combo_Handle.Properties.Buttons"))))});
            this.combo_Handle.Properties.Items.AddRange(new object[] {
            resources.GetString("combo_Handle.Properties.Items"),
            resources.GetString("combo_Handle.Properties.Items1"),
            resources.GetString("combo_Handle.Properties.Items2")});
            this.combo_Handle.Properties.NullValuePrompt = resources.GetString("combo_Handle.Properties.NullValuePrompt");
            this.combo_Handle.Properties.NullValuePromptShowForEmptyValue = ((bool)(resources.GetObject("combo_Handle.Properties.NullValuePromptShowForEmptyValue")));
            this.combo_Handle.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // btn_CommSet
            // 
            resources.ApplyResources(this.btn_CommSet, "btn_CommSet");
            this.btn_CommSet.Name = "btn_CommSet";
            this.btn_CommSet.Click += new System.EventHandler(this.btn_CommSet_Click);
            // 
            // btn_Start
            // 
            resources.ApplyResources(this.btn_Start, "btn_Start");
            this.btn_Start.Name = "btn_Start";
            this.btn_Start.Click += new System.EventHandler(this.btn_Start_Click);
            // 
            // btn_Cancel
            // 
            resources.ApplyResources(this.btn_Cancel, "btn_Cancel");
            this.btn_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btn_Cancel.Name = "btn_Cancel";
            this.btn_Cancel.Click += new System.EventHandler(this.btn_Cancel_Click);
            // 
            // timer1
            // 
            this.timer1.Interval = 500;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // textBox1
            // 
            resources.ApplyResources(this.textBox1, "textBox1");
            this.textBox1.Name = "textBox1";
            // 
            // autoCB
            // 
            resources.ApplyResources(this.autoCB, "autoCB");
            this.autoCB.Name = "autoCB";
            this.autoCB.UseVisualStyleBackColor = true;
            // 
            // repositoryItemMemoEdit1
            // 
            resources.ApplyResources(this.repositoryItemMemoEdit1, "repositoryItemMemoEdit1");
            this.repositoryItemMemoEdit1.Name = "repositoryItemMemoEdit1";
            // 
            // UpDownForm
            // 
            this.AcceptButton = this.btn_Start;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btn_Cancel;
            this.Controls.Add(this.autoCB);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.btn_Cancel);
            this.Controls.Add(this.btn_Start);
            this.Controls.Add(this.btn_CommSet);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.combo_Handle);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.treeList1);
            this.Controls.Add(this.checkBox2);
            this.Controls.Add(this.checkBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "UpDownForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.UpDownForm_FormClosing);
            this.Load += new System.EventHandler(this.UpDownForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.treeList1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemPictureEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.combo_Handle.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemMemoEdit1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
