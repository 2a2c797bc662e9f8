/*
 * Localizes the docking and tab context menus and saves the dock layout to a per-user XML file. It
 * also builds and tears down the tool windows and document tabs when a project is opened or
 * closed, merges a temporary product catalog index into the installed one, and opens or extends a
 * data-exchange document for each line. InitForms creates the message windows first, then binds
 * the static Callback delegates to them, then restores tabs from m_tabParamList and
 * m_nwdeParamList. CloseForms reverses this and clears those lists. Document captions equal line
 * names and serve as lookup keys for FindDocumentContent and RenameDocumentContent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System.Data;
using System.Windows.Forms;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraEditors;
using Infralution.Localization;
using DevExpress.Utils;
using DevExpress.XtraBars.Docking2010.Views;
using DevExpress.XtraBars.Docking2010.Views.Tabbed;
using EIPBuilder.NetworkNode;
using EIPBuilder.MessageWindow;
using EIPBuilder.Parameter;
using EIPBuilder.Utility;

namespace EIPBuilder.EIP
{
    public partial class MainForm : DevExpress.XtraEditors.XtraForm, EIPBuilder.EIP.IMainForm_Subject
    {
        #region Form's Event

        /// <summary>
        /// Translates the built-in English captions of the tabbed-document context menu through the
        /// "Layout" resource table, matching each item by its exact English caption. If any item's
        /// caption is not one of the eleven listed here, e.Cancel is set for the whole event, even
        /// when other items were already translated.
        /// </summary>
        private void tabbedView1_PopupMenuShowing(object sender, DevExpress.XtraBars.Docking2010.Views.PopupMenuShowingEventArgs e)
        {
            for (int i = 0; i < e.Menu.Items.Count; i++)
            {
                if (e.Menu.Items[i].Caption == "Close")
                {
                    e.Menu.Items[i].Caption = Resource.Resx.MultiLanguage.GetString("Layout", "CLOSE");
                    continue;
                }
                else if (e.Menu.Items[i].Caption == "Pin Tab")
                {
                    e.Menu.Items[i].Caption = Resource.Resx.MultiLanguage.GetString("Layout", "PIN_TAB");
                    continue;
                }
                else if (e.Menu.Items[i].Caption == "Float")
                {
                    e.Menu.Items[i].Caption = Resource.Resx.MultiLanguage.GetString("Layout", "FLOAT");
                    continue;
                }
                else if (e.Menu.Items[i].Caption == "Close All But This")
                {
                    e.Menu.Items[i].Caption = Resource.Resx.MultiLanguage.GetString("Layout", "CLOSE_ALL_BUT_THIS");
                    continue;
                }
                else if (e.Menu.Items[i].Caption == "New Vertical Tab Group")
                {
                    e.Menu.Items[i].Caption = Resource.Resx.MultiLanguage.GetString("Layout", "NEWV");
                    continue;
                }
                else if (e.Menu.Items[i].Caption == "New Horizontal Tab Group")
                {
                    e.Menu.Items[i].Caption = Resource.Resx.MultiLanguage.GetString("Layout", "NEWH");
                    continue;
                }
                else if (e.Menu.Items[i].Caption == "Move to Next Tab Group")
                {
                    e.Menu.Items[i].Caption = Resource.Resx.MultiLanguage.GetString("Layout", "MOVEN");
                    continue;
                }
                else if (e.Menu.Items[i].Caption == "Move to Previous Tab Group")
                {
                    e.Menu.Items[i].Caption = Resource.Resx.MultiLanguage.GetString("Layout", "MOVEP");
                    continue;
                }
                else if (e.Menu.Items[i].Caption == "Dock as Tabbed Document")
                {
                    e.Menu.Items[i].Caption = Resource.Resx.MultiLanguage.GetString("Layout", "DOCK_AS_DOC");
                    continue;
                }
                else if (e.Menu.Items[i].Caption == "Unpin Tab")
                {
                    e.Menu.Items[i].Caption = Resource.Resx.MultiLanguage.GetString("Layout", "UNPIN");
                    continue;
                }
                else if (e.Menu.Items[i].Caption == "Close All But Pinned")
                {
                    e.Menu.Items[i].Caption = Resource.Resx.MultiLanguage.GetString("Layout", "CLOSE_ALL_BUT_PINNED");
                    continue;
                }
                else
                    e.Cancel = true;
            }
        }

        /// <summary>
        /// Does the same translation for the dock panel context menu, which has four known
        /// captions. Unlike the tab menu, unmatched items are left as they are and the event is
        /// never cancelled.
        /// </summary>
        private void dockManager_PopupMenuShowing(object sender, DevExpress.XtraBars.Docking.PopupMenuShowingEventArgs e)
        {
            for (int i = 0; i < e.Menu.Items.Count; i++)
            {
                if (e.Menu.Items[i].Caption == "Close")
                {
                    e.Menu.Items[i].Caption = Resource.Resx.MultiLanguage.GetString("Layout", "CLOSE");
                    continue;
                }
                else if (e.Menu.Items[i].Caption == "Dock")
                {
                    e.Menu.Items[i].Caption = Resource.Resx.MultiLanguage.GetString("Layout", "DOCK");
                    continue;
                }
                else if (e.Menu.Items[i].Caption == "Float")
                {
                    e.Menu.Items[i].Caption = Resource.Resx.MultiLanguage.GetString("Layout", "FLOAT");
                    continue;
                }
                else if (e.Menu.Items[i].Caption == "Auto Hide")
                {
                    e.Menu.Items[i].Caption = Resource.Resx.MultiLanguage.GetString("Layout", "AUTOHIDE");
                    continue;
                }
            }
        }

        #endregion

        #region Public - Definition: Operations

        /// <summary>
        /// Writes the bar and dock layout to Current.lau under the user's roaming application data
        /// folder. The three nested folders are created one level at a time. Any exception is shown
        /// with its full text in a message box and is not rethrown.
        /// </summary>
        private void SaveCurrentLayout()
        {
            try
            {
                string layoutPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                layoutPath += "\\Contoso Controls\\EIPBuilder";

                if (!Directory.Exists(layoutPath))
                    Directory.CreateDirectory(layoutPath);

                layoutPath += "\\Layout";
                if (!Directory.Exists(layoutPath))
                    Directory.CreateDirectory(layoutPath);

                layoutPath += "\\Current";
                if (!Directory.Exists(layoutPath))
                    Directory.CreateDirectory(layoutPath);

                // BeginUpdate/EndUpdate keep the panels from repainting while their titles are
                // temporarily changed.
                dockManager.BeginUpdate();

                // ChangeDockPanelName toggles titles, so the first call appends each panel's Tag
                // and the second removes it again. The saved XML therefore holds tag-suffixed
                // titles while the visible titles end up unchanged.
                ChangeDockPanelName();
                barManager.SaveLayoutToXml(layoutPath + "\\Current.lau");
                ChangeDockPanelName();

                dockManager.EndUpdate();
            }
            catch (System.Exception ex)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Toggles each tagged panel's title. If the Tag text is absent it is appended; otherwise
        /// every occurrence is removed. For example, Text "Output" with Tag "OUTPUT" becomes
        /// "OutputOUTPUT", and the next call gives "Output" again. An odd number of calls leaves
        /// the suffix in place, and a title that already contains its tag text loses it on the
        /// first call. Tag must be a string, or the cast throws.
        /// </summary>
        private void ChangeDockPanelName()
        {
            foreach (DockPanel dock in dockManager.Panels)
            {
                if (dock.Tag != null)
                {
                    if (dock.Text.Contains((string)dock.Tag) == false)
                    {
                        dock.Text += (string)dock.Tag;
                    }
                    else
                    {
                        string text = dock.Text.Replace((string)dock.Tag, "");
                        dock.Text = text;
                    }
                }
            }
        }

        /// <summary>
        /// Puts the menus into their no-project state: the four toolbar toggles are checked, and
        /// the save/close, clipboard, upload/download, online and project menus are disabled.
        /// CloseForms calls this first.
        /// </summary>
        private void InitToolbar()
        {
            this.Menu_StandToolbar.Checked = true;
            this.Menu_EditToolbar.Checked = true;
            this.Menu_DevToolbar.Checked = true;
            this.Menu_CommToolbar.Checked = true;
            
            this.Menu_Save.Enabled = false;
            this.Menu_SaveAs.Enabled = false;
            this.Menu_Close.Enabled = false;

            this.Menu_Cut.Enabled = false;
            this.Menu_Copy.Enabled = false;
            this.Menu_Paste.Enabled = false;
            this.Menu_Delete.Enabled = false;

            this.Menu_Uploader.Enabled = false;
            this.Menu_Downloader.Enabled = false;
            this.Menu_OnlineMode.Enabled = false;

            this.Menu_Workspace.Enabled = false;
            this.Menu_Edit.Enabled = false;
            this.Menu_View.Enabled = false;
            this.Menu_Operate.Enabled = false;
            this.Menu_ScanNW.Enabled = false;
            this.Menu_Check.Enabled = false;
        }

        /// <summary>
        /// Prepares the window for an opened project. Project menus are enabled. Upload/download is
        /// enabled only when Operator reports at least one node, and online functions only when it
        /// reports at least one connection. All panels and tabs are then built inside one update
        /// pair for each manager.
        /// </summary>
        private void InitForms()
        {
            this.Menu_Save.Enabled = true;
            this.Menu_Close.Enabled = true;
            this.Menu_Workspace.Enabled = true;
            this.Menu_Edit.Enabled = true;
            this.Menu_View.Enabled = true;
            this.Menu_Operate.Enabled = true;
            this.Menu_ScanNW.Enabled = true;
            this.Menu_Check.Enabled = true;
            
            if (Operator.GetNodeCount() > 0)
                this.EnabledProjectUpDownloader(true);

            if (Operator.GetConnectionCount() > 0)
                this.EnabledOnlineFunction(true);
            
            dockManager.BeginUpdate();
            tabbedView1.BeginUpdate();

            // The three message windows are docked at the bottom and closed at once. They still
            // exist for the callbacks and are shown later through SwitchShowHideBottomDock. Their
            // Tag strings are what dockManager_ClosedPanel switches on and what
            // ChangeDockPanelName appends.
            m_outputForm = new OutputMsgForm();
            DockPanel outputPanel = DockAsSplit(m_outputForm, m_outputForm.Text, DevExpress.XtraBars.Docking.DockingStyle.Bottom, true);
            outputPanel.Options.ShowCloseButton = true;
            outputPanel.Tag = "OUTPUT";
            outputPanel.Close();

            m_connMsgForm = new ConnMsgForm();
            DockPanel connMsgPanel = DockAsSplit(m_connMsgForm, m_connMsgForm.Text, DevExpress.XtraBars.Docking.DockingStyle.Bottom, true);
            connMsgPanel.Options.ShowCloseButton = true;
            connMsgPanel.Tag = "CONNMSG";
            connMsgPanel.Close();

            m_checkingMsgForm = new CheckingMsgForm();
            DockPanel checkingMsgPanel = DockAsSplit(m_checkingMsgForm, m_checkingMsgForm.Text, DevExpress.XtraBars.Docking.DockingStyle.Bottom, true);
            checkingMsgPanel.Options.ShowCloseButton = true;
            checkingMsgPanel.Tag = "CHECKMSG";
            checkingMsgPanel.Close();

            // The project tree (left) and product list (right) stay open; only the product list
            // panel is kept in a field.
            m_projTreeForm = new ProjTreeForm(this);
            m_projTreeForm.InitForm();
            DockPanel projTreePanel = DockAsSplit(m_projTreeForm, m_projTreeForm.Text, DevExpress.XtraBars.Docking.DockingStyle.Left, false);
            projTreePanel.Tag = "PJTREE";

            m_prodListForm = new ProdListForm(this);
            prodListPanel = DockAsSplit(m_prodListForm, m_prodListForm.Text, DevExpress.XtraBars.Docking.DockingStyle.Right, false);
            prodListPanel.Tag = "PDLIST";

            // UpdateDataEx shares the m_nwdeFormList instance and must exist before
            // InitCallBackFunc binds delegates to its methods.
            UpdateDataEx = new UpdateDataExch(this.m_nwdeFormList, this);

            // Runs only after the message windows and UpdateDataEx are created, because the
            // delegates capture those instances.
            InitCallBackFunc();

            // A non-empty m_tabParamList means saved tab state is restored; otherwise a single
            // network form tab is opened.
            if (this.m_tabParamList.Count > 0)
            {
                foreach (TabParam tabParam in this.m_tabParamList)
                {
                    // An entry flagged IsNwForm recreates the network form. Any other entry is
                    // restored only if Operator still has a line with that name.
                    if (tabParam.IsNwForm)
                    {
                        m_nwForm = new NWForm(this);
                        this.DockAsDocumentTab(m_nwForm, m_nwForm.Text);
                    }
                    else if (Operator.IsExistsLineName(tabParam.Name))
                    {
                        // Every saved connection recorded under this line name is reopened, and
                        // each one adds a page to the same line document through CreateNWDEForm.
                        List<NWDEParam> nwdeParamList = this.m_nwdeParamList.FindAll(f => f.Name == tabParam.Name);
                        foreach (NWDEParam nwdeParam in nwdeParamList)
                        {
                            ConnectionInfo temp_conn = nwdeParam.Connection;
                            int nodeId = temp_conn.NodeId;
                            ModuleType module = temp_conn.ModuleType;
                            bool isRight = temp_conn.IsRightModule;
                            int slotIdx = temp_conn.SlotIdx;
                            int portIdx = temp_conn.PortIdx;

                            // Node, module and connection are fetched again from Operator using
                            // the stored keys. The form is created only when the fetched
                            // connection still has a line (LineId not -1) and both node and module
                            // are found. The stored connection, not the fetched one, is passed on.
                            NodeInfo temp_node = Operator.GetNode(nodeId);
                            ModuleInfo temp_module = Operator.GetModule(nodeId, isRight, slotIdx, module);
                            ConnectionInfo connInfo = Operator.GetConnection(nodeId, module, portIdx, isRight, slotIdx);


                            if (connInfo.LineId != -1 && temp_node != null && temp_module != null && temp_conn != null)
                                CreateNWDEForm(temp_node, temp_module, temp_conn);
                        }
                    }
                }

                // After all tabs exist, activates the first document whose saved entry has
                // IsActive. The network form's entry is matched by its IsNwForm flag rather than
                // by caption. Every document control is cast to UserControl_Form.
                foreach (BaseDocument doc in tabbedView1.Documents)
                {
                    UserControl_Form uc_form = doc.Control as UserControl_Form;
                    TabParam tp;
                    if (!(uc_form.ChildForm is NWForm))
                        tp = this.m_tabParamList.Find(f => f.Name == doc.Caption);
                    else
                        tp = this.m_tabParamList.Find(f => f.IsNwForm == true);
                    if (tp.IsActive)
                    {
                        tabbedView1.Controller.Activate(doc);
                        break;
                    }
                }
            }
            else
            {
                this.m_nwForm = new NWForm(this);
                this.DockAsDocumentTab(m_nwForm, m_nwForm.Text);
            }

            dockManager.EndUpdate();
            tabbedView1.EndUpdate();
            this.Focus();
        }

        /// <summary>
        /// Exposes the message windows and the data-exchange updater through static Callback
        /// delegates, so other code can add, clear and show messages without a reference to this
        /// form. Each Show delegate calls SwitchShowHideBottomDock with the window's title and
        /// false. The data-exchange notifications are bound only when ProjectInfo.IsOpenFromHw is
        /// set; otherwise they are left as they were.
        /// </summary>
        private void InitCallBackFunc()
        {
            Callback.CheckingMsgWindow.AddMessages = new Func<List<CheckingMessage>, Boolean>(m_checkingMsgForm.AddMessages);
            Callback.CheckingMsgWindow.ClearAllMessages = new Action(m_checkingMsgForm.ClearAllMessages);
            Callback.CheckingMsgWindow.Show = new Action(() => SwitchShowHideBottomDock(m_checkingMsgForm.Text, false));

            Callback.ConnectionMsgWindow.AddMessages = new Func<List<ConnectionMessage>, Boolean>(m_connMsgForm.AddMessages);
            Callback.ConnectionMsgWindow.ClearAllMessages = new Action(m_connMsgForm.ClearAllMessages);
            Callback.ConnectionMsgWindow.Show = new Action(() => SwitchShowHideBottomDock(m_connMsgForm.Text, false));

            Callback.OutputMsgWindow.AddMessages = new Func<List<OutputMessage>, Boolean>(m_outputForm.AddMessages);
            Callback.OutputMsgWindow.ClearAllMessages = new Action(m_outputForm.ClearAllMessages);
            Callback.OutputMsgWindow.Show = new Action(() => SwitchShowHideBottomDock(m_outputForm.Text, false));
            if (ProjectInfo.IsOpenFromHw)
            {
                Callback.NotifyDataExchange.RepaintDataExchTable = new Action(UpdateDataEx.RepaintDataExchTable);
                Callback.NotifyDataExchange.UpdateConfigSetting = new Action<NodeInfo, ModuleInfo, ConfigurationData>(UpdateDataEx.UpdateDataExchTable);
                Callback.NotifyDataExchange.RepaintDeltaRtuDataExchTable = new Action<NodeInfo, ModuleInfo, ConnectionInfo>(UpdateDataEx.RepaintDeltaRTUDataExchTable);
            }
        }

        /// <summary>
        /// Closes the project's windows. It resets the menus and closes each form that exists,
        /// setting CloseNWFormFlag for the network form. It then removes all dock panels and
        /// document tabs and marks the project as not operated.
        /// </summary>
        private void CloseForms()
        {
            InitToolbar();
            
            if (m_projTreeForm != null)
                m_projTreeForm.Close();

            if (m_prodListForm != null)
                m_prodListForm.Close();

            if (m_nwForm != null)
            {
                m_nwForm.Close();
                CloseNWFormFlag = true;
            }

            if (m_outputForm != null)
                m_outputForm.Close();

            if (m_connMsgForm != null)
                m_connMsgForm.Close();

            if (m_checkingMsgForm != null)
                m_checkingMsgForm.Close();

            dockManager.Clear();
            tabbedView1.Controller.CloseAll();

            // Clearing m_tabParamList means a later InitForms takes the single-network-form
            // branch, since it finds no saved tabs.
            m_tabParamList.Clear();
            m_nwdeParamList.Clear();
            m_nwdeFormList.Clear();
            ProjectInfo.IsOperated = false;
        }

        /// <summary>
        /// Keeps the View menu check marks in step when the user closes one of the three message
        /// panels. Panels with no tag or any other tag are ignored.
        /// </summary>
        private void dockManager_ClosedPanel(object sender, DockPanelEventArgs e)
        {
            if (e.Panel.Tag == null)
                return;

            switch ((string)e.Panel.Tag)
            {
                case "OUTPUT":
                    Menu_OutputWindow.Checked = false;
                    break;

                case "CONNMSG":
                    this.barButtonItem_ConnectionWindow.Checked = false;
                    break;

                case "CHECKMSG":
                    this.barButtonItem_CheckingWindow.Checked = false;
                    break;
            }
        }

        /// <summary>
        /// If a ProdCatalog.edsit exists in the system temp folder, merges it into the installed
        /// catalog under the description file path, saves over that file, and deletes the temp
        /// file. If loading or saving fails, the temp file stays and the exception text is shown.
        /// </summary>
        private void MergeXML()
        {
            try
            {
                string temp_SIT_Path = System.IO.Path.GetTempPath() + "ProdCatalog.edsit";
                if (File.Exists(temp_SIT_Path))
                {
                    string SIT_Path = ProjectInfo.GetDescrFilePath();

                    SIT_Path += "EIP_EDS\\Index_Table\\ProdCatalog.edsit";
                    XDocument doc1 = XDocument.Load(SIT_Path);
                    XDocument doc2 = XDocument.Load(temp_SIT_Path);

                    XElement root1 = doc1.Root;

                    ReclusiveMerge(ref root1, doc2.Root);

                    root1.Save(SIT_Path);

                    File.Delete(temp_SIT_Path);
                }
            }
            catch (System.Exception ex)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Merges nodeB's child elements into nodeA by element name. A child with a matching name
        /// in nodeA is merged recursively into the first match, and children with no match are
        /// appended. A matched child whose name contains "EdsName" is removed and the B element
        /// appended instead. For example, A &lt;X&gt;&lt;EdsName&gt;a&lt;/EdsName&gt;&lt;/X&gt;
        /// merged with B &lt;X&gt;&lt;EdsName&gt;b&lt;/EdsName&gt;&lt;Y/&gt;&lt;/X&gt; gives
        /// &lt;X&gt;&lt;EdsName&gt;b&lt;/EdsName&gt;&lt;Y/&gt;&lt;/X&gt;. Attributes and text of
        /// matched elements in nodeA are not changed.
        /// </summary>
        private void ReclusiveMerge(ref XElement nodeA, XElement nodeB)
        {
            if (nodeB == null)
                return;

            foreach (XElement elementB in nodeB.Elements())
            {
                string name = elementB.Name.ToString();
                XElement elementA = nodeA.Elements().FirstOrDefault(x => x.Name.ToString() == name);
                if (elementA != null)
                {
                    if (name.Contains("EdsName"))
                    {
                        elementA.Remove();
                        nodeA.Add(elementB);
                    }
                    else
                        ReclusiveMerge(ref elementA, elementB);
                }
                else
                {
                    nodeA.Add(elementB);
                }
            }
        }

        /// <summary>
        /// Opens, or adds a page to, the document for the line that the connection belongs to. The
        /// document caption is the line name. Each page is a DataExchForm keyed by tab text: a CPU
        /// module "PLC1" on port 2 gives "PLC1 (P2)", and a module in rack 0, slot 3, port 1 gives
        /// "PLC1 (R0:S3:P1)". The (line name, connection) pair is recorded in m_nwdeParamList
        /// unless an equal entry already exists.
        /// </summary>
        public void CreateNWDEForm(NodeInfo nodeInfo, ModuleInfo moduleInfo, ConnectionInfo connectionInfo)
        {
            int LineId = connectionInfo.LineId;
            LineInfo lineInfo = Operator.GetLine(LineId);
            string formName = lineInfo.Name;

            if (!this.m_nwdeParamList.Exists(n => n.Connection == connectionInfo && n.Name == formName))
                this.m_nwdeParamList.Add(new NWDEParam(formName, connectionInfo));


            // For an existing document, the NWDEForm is found in m_nwdeFormList by TLineId. A page
            // is added only if its tab text is not yet a key, and the document is then activated.
            BaseDocument doc = FindDocumentContent(formName);
            if (doc != null)
            {
                #region NWDEForm 已創建Tab 

                // When the list is empty, only a message is shown and no page is added, but the
                // document is still activated.
                if (this.m_nwdeFormList.Count == 0)
                {
                     DevExpress.XtraEditors.XtraMessageBox.Show("BUG 目前沒有任何NWDEForm存在！");
                }
                else
                {
                    bool Exist = false;
                    bool TabExist = false;

                    NWDEForm nwdeForm = null;
                    foreach (NWDEForm temp in this.m_nwdeFormList)
                    {
                        if (temp.TLineId == lineInfo.Id)
                        {
                            nwdeForm = temp;

                            string tabText;
                            if (moduleInfo.Type == ModuleType.CPU)
                            {
                                tabText = nodeInfo.CpuModule.Name + " (P" + connectionInfo.PortIdx + ")";
                            }
                            else
                            {
                                tabText = nodeInfo.CpuModule.Name + " (R" + moduleInfo.Rack + ":S" + moduleInfo.Slot + ":P" + connectionInfo.PortIdx + ")";
                            }

                            // This scan has the same effect as checking ConnectionToTable for the
                            // tab text as a key.
                            Dictionary<string, DataExchForm>.KeyCollection keys = temp.ConnectionToTable.Keys;
                            foreach (string key in keys)
                            {
                                if (tabText == key)
                                {
                                    TabExist = true;
                                    break;
                                }
                            }
                            Exist = true;
                            break;
                        }
                    }

                    if (Exist == false)
                        DevExpress.XtraEditors.XtraMessageBox.Show("BUG 找不到對應的NWDEForm");

                    if (TabExist == false)
                    {
                        DataExchForm dataExchForm = new DataExchForm(nodeInfo, moduleInfo, connectionInfo, this);

                        string tabText;
                        if (moduleInfo.Type == ModuleType.CPU)
                        {
                            tabText = nodeInfo.CpuModule.Name + " (P" + connectionInfo.PortIdx + ")";
                        }
                        else
                        {
                            tabText = nodeInfo.CpuModule.Name + " (R" + moduleInfo.Rack + ":S" + moduleInfo.Slot + ":P" + connectionInfo.PortIdx + ")";
                        }
                        // ConnectionToTable and the form's tabs are updated together so the
                        // dictionary keys mirror the tabs. Dictionary.Add throws on a duplicate
                        // key, which the TabExist check above avoids.
                        nwdeForm.ConnectionToTable.Add(tabText, dataExchForm);
                        if (moduleInfo.Type == ModuleType.CPU)
                        {
                            nwdeForm.AddNewTab(tabText, dataExchForm);
                        }
                        else
                        {
                            nwdeForm.AddNewTab(tabText, dataExchForm);
                        }
                    }
                }

                tabbedView1.Controller.Activate(doc);
                return;

                #endregion
            }
            else
            {
                #region NWDEForm 未創建Tab 

                // A new document is created for the line id and captioned with the line name so
                // FindDocumentContent can find it later. Its FormClosed handler removes it from
                // m_nwdeFormList.
                NWDEForm nwdeform = new NWDEForm(connectionInfo.LineId, this);
                nwdeform.Text = formName;
                this.DockAsDocumentTab(nwdeform, formName);
                nwdeform.FormClosed += new FormClosedEventHandler(NWDEFormClosed);

                DataExchForm dataExchForm = new DataExchForm(nodeInfo, moduleInfo, connectionInfo, this);
                {
                    string tabText;
                    if (moduleInfo.Type == ModuleType.CPU)
                    {
                        tabText = nodeInfo.CpuModule.Name + " (P" + connectionInfo.PortIdx + ")";
                    }
                    else
                    {
                        tabText = nodeInfo.CpuModule.Name + " (R" + moduleInfo.Rack + ":S" + moduleInfo.Slot + ":P" + connectionInfo.PortIdx + ")";
                    }

                    nwdeform.ConnectionToTable.Add(tabText, dataExchForm);
                    if (moduleInfo.Type == ModuleType.CPU)
                    {
                        nwdeform.AddNewTab(tabText, dataExchForm);
                    }
                    else
                    {
                        nwdeform.AddNewTab(tabText, dataExchForm);
                    }

                    // The form is registered after its first page is added, so later calls for the
                    // same line find it by TLineId.
                    this.m_nwdeFormList.Add(nwdeform);
                }

                #endregion
            }
        }

        /// <summary>
        /// Two connections are equal only when all seven fields match. The IsRightModule test uses
        /// XOR, which is true when exactly one of the two flags is set.
        /// </summary>
        private Boolean ConnectionInfoIsEqual(ConnectionInfo ca, ConnectionInfo cb)
        {
            if (ca.LineId != cb.LineId)
                return false;

            if (ca.NodeId != cb.NodeId)
                return false;

            if (ca.ModuleType != cb.ModuleType)
                return false;

            if (ca.IsRightModule ^ cb.IsRightModule)
                return false;

            if (ca.SlotIdx != cb.SlotIdx)
                return false;

            if (ca.PortIPAddr != cb.PortIPAddr)
                return false;

            if (ca.PortIdx != cb.PortIdx)
                return false;

            return true;
        }

        /// <summary>
        /// Drops the closed form from m_nwdeFormList so a later CreateNWDEForm for that line builds
        /// a new document instead of finding this one.
        /// </summary>
        private void NWDEFormClosed(object sender, FormClosedEventArgs e)
        {
            NWDEForm nwdeForm = (NWDEForm)sender;
            if (this.m_nwdeFormList != null)
            {
                this.m_nwdeFormList.Remove(nwdeForm);
            }
        }

        /// <summary>
        /// Returns the first document that hosts an NWDEForm with exactly this caption, or null if
        /// there is none. Other document kinds are skipped even if their caption matches.
        /// </summary>
        private BaseDocument FindDocumentContent(string text)
        {
            foreach (BaseDocument doc in tabbedView1.Documents)
            {
                UserControl_Form ucform = doc.Control as UserControl_Form;
                if (ucform.ChildForm is NWDEForm)
                {
                    if (doc.Caption == text)
                    {
                        return doc;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Renames a line's document. The old caption is read from Operator, so this must run
        /// before the line's name changes there. If no document is open for the line, nothing
        /// happens. Entries in m_nwdeParamList keep the old name.
        /// </summary>
        public void RenameDocumentContent(int lineId, string text)
        {
            LineInfo lineInfo = Operator.GetLine(lineId);
            string old_text = lineInfo.Name;
            string new_text = text;

            BaseDocument doc = FindDocumentContent(old_text);
            if (doc != null)
                doc.Caption = new_text;
        }

        #endregion
    }
}
