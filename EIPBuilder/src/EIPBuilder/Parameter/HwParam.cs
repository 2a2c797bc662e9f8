/*
 * Shows the parameter groups of the DDF data held by a DdfOperator and lists each group's
 * parameters in an editable grid. On load, each group becomes a node in the left tree view.
 * Selecting a node rebuilds the grid's nine columns and appends one row for each parameter index
 * listed in that group, with Max, Min and Default converted by DdfDisplayLogic. Editors, shading
 * and edit permission are decided per cell by the grid's CustomNodeCellEdit, CustomDrawNodeCell
 * and ShowingEditor handlers, and the last two share AllowEdit. A button editor pings IpAddress
 * and then opens a session through EIPCommLib to call ClearDLRCount, so IpAddress must be set
 * before that button is used.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Delta.General;
using EIPBuilder.HardwareConfig;
using Delta.ESIParser;
using Delta.Communication.Protocol.EIPNET.EIP;
using System.IO;
using EIPBuilder.EIP;
using System.Reflection;
using Delta.IO;
using EIPBuilder.Utility;

using Delta.Communication;
using Delta.Communication.Protocol.EIPNET;

namespace EIPBuilder.Parameter
{
    /// <summary>
    /// Has no border (FormBorderStyle.None), and cultureManager manages it for UI culture changes.
    /// The left split panel holds the group tree, and the right panel holds the grid and the
    /// toolbar.
    /// </summary>
    public class HwParam : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// Used only in the constructor, to fetch ddfDs.
        /// </summary>
        private DdfOperator ddfOperator;
        /// <summary>
        /// Fetched once in the constructor. HwParam_Load reads its group list, and
        /// ShowParamTreeList reads both the group list and ParamList from this same reference.
        /// </summary>
        private DdfDataStructures ddfDs;

        /// <summary>
        /// Holds cultureManager, barManager and imageList, which Dispose releases through this
        /// container.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Left panel. There is one node per DDF group, and each node's Name and Text are both the
        /// group's English name, which ShowParamTreeList uses as its key.
        /// </summary>
        private System.Windows.Forms.TreeView paraTreeView;
        /// <summary>
        /// Right panel grid. Its columns are not defined in InitializeComponent. ShowParamTreeList
        /// clears and re-adds them on each group selection.
        /// </summary>
        private DevExpress.XtraTreeList.TreeList treeList;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox repositoryItemComboBox_IP;
        /// <summary>
        /// Its Click handler runs the ping, session and ClearDLRCount sequence. The text editor is
        /// disabled, so the user can only press the button.
        /// </summary>
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit repositoryItemButtonEdit;
        private DevExpress.XtraEditors.Repository.RepositoryItemMemoEdit repositoryItemMemoEdit;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryItemTextEdit_ReadOnly;
        /// <summary>
        /// ManagedControl is this form. ReferToParaFile reads the static ApplicationUICulture to
        /// pick its reference file.
        /// </summary>
        private Infralution.Localization.CultureManager cultureManager;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox repositoryItemComboBox_On;
        /// <summary>
        /// Its EditValueChanged handler posts the value to the grid immediately.
        /// </summary>
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox repositoryItemComboBox_Key;
        /// <summary>
        /// Given by CustomNodeCellEdit to Default cells whose Field is ipaddr. Its mask type and
        /// edit mask come from the form's resources.
        /// </summary>
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryItemTextEdit_IPMask;
        /// <summary>
        /// Panel1 holds the group tree and can collapse. Panel2 holds the grid and the four bar
        /// dock controls.
        /// </summary>
        private DevExpress.XtraEditors.SplitContainerControl splitContainerControl;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        /// <summary>
        /// Its Form is Panel2, so the Tools bar docks above the grid and not above the whole form.
        /// HwParam_VisibleChanged activates it each time the form is shown.
        /// </summary>
        private DevExpress.XtraBars.BarManager barManager;
        private DevExpress.XtraBars.Bar bar_Tools;
        /// <summary>
        /// ShowParamTreeList enables it each time a group is displayed.
        /// </summary>
        private DevExpress.XtraBars.BarButtonItem barButtonItem_Refresh;
        private DevExpress.XtraBars.BarButtonItem barButtonItem_Set;
        private System.Windows.Forms.ImageList imageList;
        /// <summary>
        /// Created with MyWaitForm as its wait form and a 500 ms closing delay.
        /// </summary>
        private DevExpress.XtraSplashScreen.SplashScreenManager splashScreenManager;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox repositoryItemComboBox1;

        private bool IsEdsExsits = true;

        /// <summary>
        /// Fetches the DDF data before creating the controls. Nothing is displayed until the Load
        /// event fills the tree.
        /// </summary>
        public HwParam(DdfOperator ddfOp)
        {
            ddfOperator = ddfOp;
            ddfDs = ddfOperator.GetDdf(); 
            InitializeComponent();
        }
        /// <summary>
        /// Address used by PingTest and RegisterSession when the button editor is clicked. The
        /// caller has to assign it first.
        /// </summary>
        public string IpAddress { get; set; }
        public string DdfPath { get; set; }

        /// <summary>
        /// Fills the group tree on load and shows the first group. BeginUpdate and EndUpdate
        /// suppress repainting while nodes are added. If an exception is thrown between them,
        /// EndUpdate is skipped.
        /// </summary>
        private void HwParam_Load(object sender, EventArgs e)
        {
            try
            {
                this.paraTreeView.BeginUpdate();
                this.paraTreeView.Nodes.Clear();
                // The Count check is redundant with foreach, but it keeps an empty group list from
                // doing anything. In that case no node is selected and the grid stays empty.
                if (ddfDs.m_Parameter.m_Group.Count > 0)
                {
                    foreach (Group g in ddfDs.m_Parameter.m_Group)
                    {
                        // The English group name is used both as the node key and as the text.
                        // ShowParamTreeList later looks up the group by this key.
                        paraTreeView.Nodes.Add(g.Name.Value_ENG, g.Name.Value_ENG);
                    }
                }
                paraTreeView.EndUpdate();
                paraTreeView.ExpandAll();
                if (paraTreeView.Nodes.Count > 0)
                {
                    paraTreeView.SelectedNode = paraTreeView.Nodes[0];
                    // Assigning SelectedNode raises AfterSelect, so the first group is loaded by
                    // that handler and then loaded again here.
                    ShowParamTreeList(paraTreeView.Nodes[0].Name);
                }
            }
            catch (Exception ex)
            {
                // Any error is shown as the full exception text and is not rethrown, so the form
                // still opens with whatever was filled before the failure.
                DevExpress.XtraEditors.XtraMessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Rebuilds the grid for one group key. It clears the rows and columns, adds nine columns
        /// in a fixed order, then appends one top-level row per parameter index of each group whose
        /// English name equals the key. HwParam_Load and paraTreeView_AfterSelect both call it.
        /// </summary>
        private void ShowParamTreeList(string key)
        {
            try
            {
                // Begin/EndUnboundLoad must stay paired. If an exception is thrown in between,
                // EndUnboundLoad is skipped and the list stays in load mode.
                treeList.BeginUnboundLoad();
                // Rows are cleared before the columns, because each row's values belong to the old
                // column set.
                treeList.Nodes.Clear();
                this.treeList.Columns.Clear();
                // The columns are rebuilt each time a group is selected, so indices 0 to 8 are
                // always exactly the columns added here.
                treeList.Columns.Add();
                treeList.Columns[0].Name = "col_Parameter";
                treeList.Columns[0].Caption = "Parameter";
                treeList.Columns[0].Visible = true;
                treeList.Columns[0].OptionsColumn.AllowSort = false;
                treeList.Columns[0].OptionsColumn.AllowEdit = false;


                treeList.Columns.Add();
                treeList.Columns[1].Name = "col_Unit";
                treeList.Columns[1].Caption = "Unit";
                treeList.Columns[1].Visible = true;
                treeList.Columns[1].OptionsColumn.AllowSort = false;
                treeList.Columns[1].OptionsColumn.AllowEdit = false;

              
                treeList.Columns.Add();
                treeList.Columns[2].Name = "col_Address";
                treeList.Columns[2].Caption = "Address";
                treeList.Columns[2].Visible = true;
                treeList.Columns[2].OptionsColumn.AllowSort = false;
                treeList.Columns[2].OptionsColumn.AllowEdit = false;
              
             

                treeList.Columns.Add();
                treeList.Columns[3].Name = "col_SettingValue";
                treeList.Columns[3].Caption = "Setting Value";
                treeList.Columns[3].Visible = true;
                treeList.Columns[3].OptionsColumn.AllowSort = false;
                // Setting Value is the only column created editable. Its cells start as empty
                // strings, and ShowingEditor can still refuse the edit per row through AllowEdit.
                treeList.Columns[3].OptionsColumn.AllowEdit = true;

                treeList.Columns.Add();
                treeList.Columns[4].Name = "col_Default";
                treeList.Columns[4].Caption = "Default";
                treeList.Columns[4].Visible = true;
                treeList.Columns[4].OptionsColumn.AllowSort = false;
                treeList.Columns[4].OptionsColumn.AllowEdit = false;

                treeList.Columns.Add();
                treeList.Columns[5].Name = "col_Minimum";
                treeList.Columns[5].Caption = "Minimum";
                treeList.Columns[5].Visible = true;
                treeList.Columns[5].OptionsColumn.AllowSort = false;
                treeList.Columns[5].OptionsColumn.AllowEdit = false;

                treeList.Columns.Add();
                treeList.Columns[6].Name = "col_Maximum";
                treeList.Columns[6].Caption = "Maximum";
                treeList.Columns[6].Visible = true;
                treeList.Columns[6].OptionsColumn.AllowSort = false;
                treeList.Columns[6].OptionsColumn.AllowEdit = false;

                treeList.Columns.Add();
                treeList.Columns[7].Name = "col_Field";
                treeList.Columns[7].Caption = "Field";
                // Field and Index stay hidden but carry data. CustomNodeCellEdit reads Field to
                // pick the Default editor, and Index keeps the row's ParamList position.
                treeList.Columns[7].Visible = false;
                treeList.Columns[7].OptionsColumn.AllowSort = false;
                treeList.Columns[7].OptionsColumn.AllowEdit = false;

                treeList.Columns.Add();
                treeList.Columns[8].Name = "col_Index";
                treeList.Columns[8].Caption = "Index";
                treeList.Columns[8].Visible = false;
                treeList.Columns[8].OptionsColumn.AllowSort = false;
                treeList.Columns[8].OptionsColumn.AllowEdit = false;

                // Refresh is re-enabled here on every group switch.
                barButtonItem_Refresh.Enabled = true;
                // Set is disabled each time a group is shown. No code in this class enables it
                // again.
                barButtonItem_Set.Enabled = false;

                foreach (Group gp in ddfDs.m_Parameter.m_Group)
                {
                    // Groups are matched by their English name, the same string used as the tree
                    // node key in HwParam_Load. If two groups share a name, both groups'
                    // parameters are listed.
                    if (gp.Name.Value_ENG == key)
                    {
                        // ParamNo is a '|'-separated list of indices into ParamList, for example
                        // "3|4|7" adds rows for entries 3, 4 and 7 in that order. An empty or
                        // non-numeric item makes Convert.ToInt32 throw. An index out of range
                        // throws from the list lookup. Either one ends the load for the whole
                        // group, because the catch sits outside the loop.
                        string[] paramIndex = gp.ParamNo.Value_ENG.Split(new char[] { '|' });

                        foreach (string param in paramIndex)
                        {
                            // A duplicated index such as "3|3" appends the same parameter twice,
                            // because each split item is processed independently.
                            int index = Convert.ToInt32(param);

                            // All eight strings come from the same ParamList entry, and only their
                            // English values (Value_ENG) are read.
                            string name = ddfDs.m_Parameter.m_Param.ParamList[index].Name.Value_ENG;
                            string type = ddfDs.m_Parameter.m_Param.ParamList[index].Type.Value_ENG;
                            string size = ddfDs.m_Parameter.m_Param.ParamList[index].Size.Value_ENG;
                            string field = ddfDs.m_Parameter.m_Param.ParamList[index].Field.Value_ENG;
                            string max = ddfDs.m_Parameter.m_Param.ParamList[index].Max.Value_ENG;
                            string min = ddfDs.m_Parameter.m_Param.ParamList[index].Min.Value_ENG;
                            string def = ddfDs.m_Parameter.m_Param.ParamList[index].Default.Value_ENG;
                            string unitName = ddfDs.m_Parameter.m_Param.ParamList[index].UnitName.Value_ENG;

                            // The raw Max, Min and Default strings are converted for display using
                            // the field and type codes, the group key and the name of the bound.
                            // Name and unit name are shown unchanged.
                            max = DdfDisplayLogic.GetDdfDataByFieldType(field, type, max, key, "Max");
                            min = DdfDisplayLogic.GetDdfDataByFieldType(field, type, min, key, "Min");
                            def = DdfDisplayLogic.GetDdfDataByFieldType(field, type, def, key, "Default");

                            // The order of the values must match the column order built above,
                            // with field at index 7 and index at index 8. CustomNodeCellEdit and
                            // AllowEdit read cells by column name, so moving a column here without
                            // moving its value breaks them.
                            treeList.AppendNode(new object[] { name,
                                                    unitName,
                                                    string.Empty,
                                                    string.Empty,
                                                    def,
                                                    min,  
                                                    max,  
                                                    field, 
                                                    index }, null);
                        }
                    }
                }
                // Rows are appended with a null parent, so all of them are top-level and ExpandAll
                // has no children to open.
                treeList.ExpandAll();
                treeList.EndUnboundLoad();
            }
            catch (Exception e)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(e.ToString());
            }
        }

        /// <summary>
        /// Each selection rebuilds the grid from ddfDs, so any Setting Value typed for the previous
        /// group is discarded.
        /// </summary>
        private void paraTreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            ShowParamTreeList(paraTreeView.SelectedNode.Name);
        }

        /// <summary>
        /// Paints every cell itself. Rows with children get a SkyBlue background. Leaf cells get
        /// Gainsboro unless they count as editable. Rows from ShowParamTreeList have no children,
        /// so only the leaf branch runs for them.
        /// </summary>
        private void treeList_CustomDrawNodeCell(object sender, DevExpress.XtraTreeList.CustomDrawNodeCellEventArgs e)
        {
            DevExpress.XtraTreeList.Columns.TreeListColumn col = e.Column;

            try
            {
                // HasChildren picks the parent styling. Selection and focus do not change the
                // result, because both paths fill with SkyBlue.
                if (e.Node.HasChildren)
                {
                    Brush b = Brushes.SkyBlue;
                    e.Graphics.FillRectangle(b, e.Bounds);
                    if (e.Node.Selected)
                    {
                        SizeF size = e.Graphics.MeasureString(e.CellText, e.Appearance.GetFont());
                        Color color;
                        if (e.Focused)
                            color = System.Drawing.Color.SkyBlue;
                        else
                            color = System.Drawing.Color.SkyBlue;
                        e.Graphics.FillRectangle(new SolidBrush(color), e.Bounds);
                    }
                }
                else
                {
                    // A leaf cell keeps the default background only when its column is editable
                    // and AllowEdit passes. Otherwise it is shaded Gainsboro, so it looks
                    // read-only.
                    if (!(col.OptionsColumn.ReadOnly ||
                          !col.OptionsColumn.AllowEdit ||
                          !AllowEdit(e.Node)))
                    {

                    }
                    else
                    {
                        Brush b = Brushes.Gainsboro;
                        e.Graphics.FillRectangle(b, e.Bounds);
                    }
                }

                // Draws the text over the custom background. Setting Handled stops the grid from
                // painting over the fill.
                treeList.Painter.DefaultPaintHelper.DrawNodeCell(e);
                e.Handled = true;
            }
            catch (Exception ex)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(ex.ToString());
            }
        }

        private void treeList_CustomNodeCellEdit(object sender, DevExpress.XtraTreeList.GetCustomNodeCellEditEventArgs e)
        {
            try
            {
                // Only Default cells get a custom editor, chosen by the hidden Field value: bit
                // gets an Alarm checkbox, ipaddr gets the masked text editor, and UINT gets a
                // checkbox whose caption depends on the parameter name.
                if ("col_Default".Equals(e.Column.Name))
                {
                    // GetValue returns the object stored by AppendNode, which is the field string
                    // from the DDF. The comparisons below use its string form.
                    object fieldData = e.Node.GetValue(treeList.Columns["col_Field"]);
                    if (fieldData != null)
                    {
                        // The Field cell holds the stored object, so the comparison is made on its
                        // string form against the enum's numeric value, for example "3" and not
                        // the enum name.
                        if (fieldData.ToString() == ((int)FieldType.bit).ToString())
                        {
                            // A new checkbox editor is built each time the grid asks for this
                            // cell's editor. Checked maps to boolean true and unchecked to false.
                            DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repo = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
                            repo.ValueChecked = true;
                            repo.ValueUnchecked = false;
                            repo.Caption = "Alarm";
                            repo.GlyphAlignment = DevExpress.Utils.HorzAlignment.Default;
                            e.RepositoryItem = repo;
                            return;
                        }
                        else if (fieldData.ToString() == ((int)FieldType.ipaddr).ToString())
                        {
                            e.RepositoryItem = repositoryItemTextEdit_IPMask;
                            return;
                        }
                        else if (fieldData.ToString() == ((int)FieldType.UINT).ToString())
                        {
                            // Only ValueChecked is set here, to false, so the checked and
                            // unchecked values differ from the bit case.
                            DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repo = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
                            repo.ValueChecked = false;
                            object gpName = e.Node.GetValue(treeList.Columns["col_Parameter"]);
                            // The checkbox caption comes from a substring of the parameter name.
                            // "Alarm" is checked before "Warming LED", so a name containing both
                            // gets "Alarm".
                            if (gpName.ToString().IndexOf("Alarm") >= 0)
                            {
                                repo.Caption = "Alarm";
                                repo.GlyphAlignment = DevExpress.Utils.HorzAlignment.Default;
                            }
                            else
                                if (gpName.ToString().IndexOf("Warming LED") >= 0)
                                {
                                    repo.Caption = "flashing";
                                    repo.GlyphAlignment = DevExpress.Utils.HorzAlignment.Default;
                                }
                                else
                                {
                                    repo.Caption = "Enable";
                                    repo.GlyphAlignment = DevExpress.Utils.HorzAlignment.Default;
                                }
                            e.RepositoryItem = repo;
                            return;
                        }
                    }
                }

                // Clearing the item makes every other cell use the column's default editor.
                e.RepositoryItem = null;
            }
            catch (Exception ex)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Runs before any cell editor opens and cancels it when AllowEdit rejects the focused row.
        /// The check is per row, so a rejected row blocks every column of that row. Column
        /// AllowEdit still applies on its own.
        /// </summary>
        private void treeList_ShowingEditor(object sender, CancelEventArgs e)
        {
            try
            {
                if (!AllowEdit(treeList.FocusedNode))
                {
                    e.Cancel = true;
                }
            }
            catch (Exception ex)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Each step reports a failure with the same TIMEOUT message and stops. The order is ping,
        /// RegisterSession, ForwardOpen (argument 0), ClearDLRCount (argument 0), then close.
        /// RegisterSession fills ssInfo, which every later call uses.
        /// </summary>
        private void repositoryItemButtonEdit_Click(object sender, EventArgs e)
        {
            try
            {
                // A ping to IpAddress is done first, so an unreachable device fails fast before
                // the session is registered.
                if (!this.PingTest())
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show(Resource.Resx.MultiLanguage.GetString("Main", "TIMEOUT"),
                                            Resource.Resx.MultiLanguage.GetString("Common", "ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    return;
                }
                // A new session and library instance are created per click, and nothing is kept
                // between clicks.
                SessionInfo ssInfo = new SessionInfo();
                EIPCommLib libEIP = new EIPCommLib();
                if (!libEIP.RegisterSession(ref ssInfo, this.IpAddress))
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show(Resource.Resx.MultiLanguage.GetString("Main", "TIMEOUT"), Resource.Resx.MultiLanguage.GetString("Common", "ERROR"),
                                                MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    return;
                }

                if (!libEIP.ForwardOpen(ref ssInfo, 0))
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show(Resource.Resx.MultiLanguage.GetString("Main", "TIMEOUT"), Resource.Resx.MultiLanguage.GetString("Common", "ERROR"),
                                                MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    return;
                }

                // The ring counter is cleared over the connection opened just before. A null reply
                // counts as a timeout.
                EncapsReply er = libEIP.ClearDLRCount(ssInfo, 0);
                if (er == null)
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show(Resource.Resx.MultiLanguage.GetString("Main", "TIMEOUT"), Resource.Resx.MultiLanguage.GetString("Common", "ERROR"),
                                                MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    // On this early return, and on the ForwardOpen failure above, the session is
                    // not closed or unregistered.
                    return;
                }

                // The connection is closed before the session is unregistered, in reverse of the
                // opening order. Both return values are ignored.
                libEIP.ForwardClose(ref ssInfo);
                libEIP.UnregisterSession(ref ssInfo);
            }
            catch (Exception ex)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Runs on every visibility change but acts only when the form becomes visible. Hiding does
        /// nothing here.
        /// </summary>
        private void HwParam_VisibleChanged(object sender, EventArgs e)
        {
            if (this.Visible)
            {
                // Calls BarManager's non-public Activate by reflection each time the form becomes
                // visible. If that method is missing, mi is null and Invoke throws a
                // NullReferenceException, which is not caught here.
                MethodInfo mi = this.barManager.GetType().GetMethod("Activate",
                                               BindingFlags.Instance | BindingFlags.NonPublic);
                mi.Invoke(this.barManager, null);
            }
        }

        /// <summary>
        /// PostEditor writes the editor's current value into the focused cell, so other handlers
        /// reading the cell see the new choice right away.
        /// </summary>
        private void repositoryItemComboBox_Key_EditValueChanged(object sender, EventArgs e)
        {
            // Posts the combo value to the cell as soon as it changes, instead of waiting for the
            // editor to close.
            treeList.PostEditor();
        }

        /// <summary>
        /// Use Reference File's Value to Display in Control Which Need Customize
        /// </summary>
        /// <param name="section">Reference File's Section</param>
        /// <param name="value">Reference File's Key Name</param>
        /// <returns>A Reference Value</returns>
        private string ReferToParaFile(string section, string value)
        {
            // The file path is built from GetEipExePath plus a reference subfolder. A new Ini
            // object is created on each call, so each call reads the file again.
            try
            {
                // The reference file is chosen by the UI culture's three-letter Windows language
                // name. A culture with no matching file gives "" for every key.
                string curLang = Infralution.Localization.CultureManager.ApplicationUICulture.ThreeLetterWindowsLanguageName; //use shortName
                Ini configFile = new Ini(ProjectInfo.GetEipExePath() + "\\reference\\EIPRef_" + curLang + ".ini");
                // The default is "" and the buffer holds 500 characters, so longer values are cut
                // off.
                return configFile.ReadString(section, value, "", 500);
            }
            catch (Exception ex)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(ex.ToString());
                return "";
            }
        }

        /// <summary>
        /// Decides whether a row may be edited by its Parameter text. It is used both to cancel the
        /// editor and to shade the cell, so both behaviors change together. A null Parameter value
        /// throws at ToString.
        /// </summary>
        private bool AllowEdit(DevExpress.XtraTreeList.Nodes.TreeListNode node)
        {
            // The Parameter column holds the parameter name from ShowParamTreeList, so this check
            // is by name, not by row position.
            object parameter = node.GetValue(treeList.Columns["col_Parameter"]);
            // These comparisons are against localized resource strings, but the Parameter column
            // holds the English DDF names (Value_ENG). They match only while the resource text
            // equals those English names.
            if (parameter.ToString() == Resource.Resx.MultiLanguage.GetString("EIPPara", "NW_TOPO") ||
                parameter.ToString() == Resource.Resx.MultiLanguage.GetString("EIPPara", "NW_STATUS") ||
                parameter.ToString() == Resource.Resx.MultiLanguage.GetString("EIPPara", "SUPV_STATUS") ||
                parameter.ToString() == Resource.Resx.MultiLanguage.GetString("EIPPara", "A_SUPV_PRE") ||
                parameter.ToString() == Resource.Resx.MultiLanguage.GetString("EIPPara", "NODE_P1") ||
                parameter.ToString() == Resource.Resx.MultiLanguage.GetString("EIPPara", "NODE_P2") ||
                parameter.ToString() == Resource.Resx.MultiLanguage.GetString("EIPPara", "RING_SUPV"))
                return false;
            // These four parameters are editable unless the supervisor setting read from the
            // reference file is 0.
            if (parameter.ToString() == Resource.Resx.MultiLanguage.GetString("EIPPara", "SUPV_PRE") ||
                parameter.ToString() == Resource.Resx.MultiLanguage.GetString("EIPPara", "BC_INTV") ||
                parameter.ToString() == Resource.Resx.MultiLanguage.GetString("EIPPara", "BC_TIMEOUT") ||
                parameter.ToString() == Resource.Resx.MultiLanguage.GetString("EIPPara", "VALN_ID"))
            {
                // Reads the Unit cell of the first child of the third top-level node, so this
                // depends on row order. In the unbound load all rows are appended at the top level
                // with no children, so when that row is absent the supervisor check is skipped and
                // the parameter stays editable.
                if (treeList.Nodes.Count <= 2 || !treeList.Nodes[2].HasChildren)
                    return true;
                // The Unit display text of that child is used as the key in the reference file's
                // "Enable Supervisor Mode" section.
                string NW_TOPO_SR_SUPV = treeList.Nodes[2].Nodes[0].GetDisplayText(treeList.Columns["col_Unit"]);
                // int.Parse needs the reference-file value to be an integer. A missing key comes
                // back as "", and ReferToParaFile returns "" after its own catch, so either case
                // throws a FormatException. A value of 0 makes the parameter read-only.
                int param = int.Parse(ReferToParaFile("Enable Supervisor Mode", NW_TOPO_SR_SUPV));
                // Any non-zero integer, including a negative one, leaves the parameter editable.
                if (param == 0)
                    return false;
            }
            return true;
        }

        //check if the module is registered in setting IP address by ping
        private bool PingTest()
        {
            try
            {
                Delta.Communication.Pinger pinger = new Pinger();

                //开始
                pinger.Open();

                //等待回应时间
                TimeSpan timeout = new TimeSpan(0, 0, 0, 0, 1000);


                //发送
                TimeSpan pingTime = pinger.Send(this.IpAddress, timeout);

                //结束
                pinger.Close();

                // TimeSpan.MaxValue from Send is taken to mean no reply within the 1000 ms
                // timeout. Any exception also counts as unreachable.
                if (pingTime == TimeSpan.MaxValue)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch
            {
                return false;
            }

        }

        /// <summary>
        /// Releases the components container (culture manager, bar manager and image list). The
        /// controls added to the form are released by base.Dispose.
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
        /// Creates the controls, applies their layout and texts from the form's resources, and
        /// wires the handlers: AfterSelect, CustomNodeCellEdit, CustomDrawNodeCell, ShowingEditor,
        /// the button editor's Click, the key combo's EditValueChanged, Load and VisibleChanged.
        /// Grid columns are not defined here, because ShowParamTreeList builds them.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HwParam));
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject1 = new DevExpress.Utils.SerializableAppearanceObject();
            this.splitContainerControl = new DevExpress.XtraEditors.SplitContainerControl();
            this.paraTreeView = new System.Windows.Forms.TreeView();
            this.treeList = new DevExpress.XtraTreeList.TreeList();
            this.repositoryItemComboBox_IP = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.repositoryItemButtonEdit = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.repositoryItemMemoEdit = new DevExpress.XtraEditors.Repository.RepositoryItemMemoEdit();
            this.repositoryItemTextEdit_ReadOnly = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.repositoryItemComboBox_On = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.repositoryItemComboBox_Key = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.repositoryItemTextEdit_IPMask = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.repositoryItemComboBox1 = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.cultureManager = new Infralution.Localization.CultureManager(this.components);
            this.barManager = new DevExpress.XtraBars.BarManager(this.components);
            this.bar_Tools = new DevExpress.XtraBars.Bar();
            this.barButtonItem_Refresh = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem_Set = new DevExpress.XtraBars.BarButtonItem();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.splashScreenManager = new DevExpress.XtraSplashScreen.SplashScreenManager(this, typeof(EIPBuilder.EIP.MyWaitForm), true, true);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl)).BeginInit();
            this.splitContainerControl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.treeList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox_IP)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemButtonEdit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemMemoEdit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit_ReadOnly)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox_On)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox_Key)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit_IPMask)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
            this.SuspendLayout();
            // 
            // splitContainerControl
            // 
            this.splitContainerControl.CollapsePanel = DevExpress.XtraEditors.SplitCollapsePanel.Panel1;
            resources.ApplyResources(this.splitContainerControl, "splitContainerControl");
            this.splitContainerControl.Name = "splitContainerControl";
            this.splitContainerControl.Panel1.Controls.Add(this.paraTreeView);
            this.splitContainerControl.Panel2.Controls.Add(this.treeList);
            this.splitContainerControl.Panel2.Controls.Add(this.barDockControlLeft);
            this.splitContainerControl.Panel2.Controls.Add(this.barDockControlRight);
            this.splitContainerControl.Panel2.Controls.Add(this.barDockControlBottom);
            this.splitContainerControl.Panel2.Controls.Add(this.barDockControlTop);
            this.splitContainerControl.SplitterPosition = 201;
            // 
            // paraTreeView
            // 
            resources.ApplyResources(this.paraTreeView, "paraTreeView");
            this.paraTreeView.Name = "paraTreeView";
            this.paraTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.paraTreeView_AfterSelect);
            // 
            // treeList
            // 
            this.treeList.Appearance.HeaderPanel.Options.UseTextOptions = true;
            this.treeList.Appearance.HeaderPanel.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.treeList, "treeList");
            this.treeList.Name = "treeList";
            this.treeList.OptionsCustomization.AllowBandMoving = false;
            this.treeList.OptionsCustomization.AllowColumnMoving = false;
            this.treeList.OptionsFilter.AllowColumnMRUFilterList = false;
            this.treeList.OptionsMenu.EnableColumnMenu = false;
            this.treeList.OptionsMenu.EnableFooterMenu = false;
            this.treeList.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemComboBox_IP,
            this.repositoryItemButtonEdit,
            this.repositoryItemMemoEdit,
            this.repositoryItemTextEdit_ReadOnly,
            this.repositoryItemComboBox_On,
            this.repositoryItemComboBox_Key,
            this.repositoryItemTextEdit_IPMask,
            this.repositoryItemComboBox1});
            this.treeList.CustomNodeCellEdit += new DevExpress.XtraTreeList.GetCustomNodeCellEditEventHandler(this.treeList_CustomNodeCellEdit);
            this.treeList.CustomDrawNodeCell += new DevExpress.XtraTreeList.CustomDrawNodeCellEventHandler(this.treeList_CustomDrawNodeCell);
            this.treeList.ShowingEditor += new System.ComponentModel.CancelEventHandler(this.treeList_ShowingEditor);
            // 
            // repositoryItemComboBox_IP
            // 
            resources.ApplyResources(this.repositoryItemComboBox_IP, "repositoryItemComboBox_IP");
            this.repositoryItemComboBox_IP.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("repositoryItemComboBox_IP.Buttons"))))});
            this.repositoryItemComboBox_IP.Items.AddRange(new object[] {
            resources.GetString("repositoryItemComboBox_IP.Items"),
            resources.GetString("repositoryItemComboBox_IP.Items1"),
            resources.GetString("repositoryItemComboBox_IP.Items2")});
            this.repositoryItemComboBox_IP.Name = "repositoryItemComboBox_IP";
            this.repositoryItemComboBox_IP.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            // 
            // repositoryItemButtonEdit
            // 
            resources.ApplyResources(this.repositoryItemButtonEdit, "repositoryItemButtonEdit");
            this.repositoryItemButtonEdit.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("repositoryItemButtonEdit.Buttons"))), resources.GetString("repositoryItemButtonEdit.Buttons1"), ((int)(resources.GetObject("repositoryItemButtonEdit.Buttons2"))), ((bool)(resources.GetObject("repositoryItemButtonEdit.Buttons3"))), ((bool)(resources.GetObject("repositoryItemButtonEdit.Buttons4"))), ((bool)(resources.GetObject("repositoryItemButtonEdit.Buttons5"))), ((DevExpress.XtraEditors.ImageLocation)(resources.GetObject("repositoryItemButtonEdit.Buttons6"))), ((System.Drawing.Image)(resources.GetObject("repositoryItemButtonEdit.Buttons7"))), new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject1, resources.GetString("repositoryItemButtonEdit.Buttons8"), resources.GetObject("repositoryItemButtonEdit.Buttons9"), ((DevExpress.Utils.SuperToolTip)(resources.GetObject("repositoryItemButtonEdit.Buttons10"))), ((bool)(resources.GetObject("repositoryItemButtonEdit.Buttons11"))))});
            this.repositoryItemButtonEdit.ButtonsStyle = DevExpress.XtraEditors.Controls.BorderStyles.Style3D;
            this.repositoryItemButtonEdit.Name = "repositoryItemButtonEdit";
            this.repositoryItemButtonEdit.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.repositoryItemButtonEdit.Click += new System.EventHandler(this.repositoryItemButtonEdit_Click);
            // 
            // repositoryItemMemoEdit
            // 
            this.repositoryItemMemoEdit.Name = "repositoryItemMemoEdit";
            // 
            // repositoryItemTextEdit_ReadOnly
            // 
            resources.ApplyResources(this.repositoryItemTextEdit_ReadOnly, "repositoryItemTextEdit_ReadOnly");
            this.repositoryItemTextEdit_ReadOnly.Mask.EditMask = resources.GetString("repositoryItemTextEdit_ReadOnly.Mask.EditMask");
            this.repositoryItemTextEdit_ReadOnly.Name = "repositoryItemTextEdit_ReadOnly";
            this.repositoryItemTextEdit_ReadOnly.ReadOnly = true;
            // 
            // repositoryItemComboBox_On
            // 
            resources.ApplyResources(this.repositoryItemComboBox_On, "repositoryItemComboBox_On");
            this.repositoryItemComboBox_On.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("repositoryItemComboBox_On.Buttons"))))});
            this.repositoryItemComboBox_On.Items.AddRange(new object[] {
            resources.GetString("repositoryItemComboBox_On.Items"),
            resources.GetString("repositoryItemComboBox_On.Items1")});
            this.repositoryItemComboBox_On.Name = "repositoryItemComboBox_On";
            this.repositoryItemComboBox_On.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            // 
            // repositoryItemComboBox_Key
            // 
            resources.ApplyResources(this.repositoryItemComboBox_Key, "repositoryItemComboBox_Key");
            this.repositoryItemComboBox_Key.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("repositoryItemComboBox_Key.Buttons"))))});
            this.repositoryItemComboBox_Key.Items.AddRange(new object[] {
            resources.GetString("repositoryItemComboBox_Key.Items"),
            resources.GetString("repositoryItemComboBox_Key.Items1"),
            resources.GetString("repositoryItemComboBox_Key.Items2")});
            this.repositoryItemComboBox_Key.Name = "repositoryItemComboBox_Key";
            this.repositoryItemComboBox_Key.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.repositoryItemComboBox_Key.EditValueChanged += new System.EventHandler(this.repositoryItemComboBox_Key_EditValueChanged);
            // 
            // repositoryItemTextEdit_IPMask
            // 
            resources.ApplyResources(this.repositoryItemTextEdit_IPMask, "repositoryItemTextEdit_IPMask");
            this.repositoryItemTextEdit_IPMask.Mask.EditMask = resources.GetString("repositoryItemTextEdit_IPMask.Mask.EditMask");
            this.repositoryItemTextEdit_IPMask.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("repositoryItemTextEdit_IPMask.Mask.MaskType")));
            this.repositoryItemTextEdit_IPMask.Name = "repositoryItemTextEdit_IPMask";
            // 
            // repositoryItemComboBox1
            // 
            resources.ApplyResources(this.repositoryItemComboBox1, "repositoryItemComboBox1");
            this.repositoryItemComboBox1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("repositoryItemComboBox1.Buttons"))))});
            this.repositoryItemComboBox1.Name = "repositoryItemComboBox1";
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
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            resources.ApplyResources(this.barDockControlBottom, "barDockControlBottom");
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            resources.ApplyResources(this.barDockControlTop, "barDockControlTop");
            // 
            // cultureManager
            // 
            this.cultureManager.ManagedControl = this;
            // 
            // barManager
            // 
            this.barManager.AllowCustomization = false;
            this.barManager.AllowShowToolbarsPopup = false;
            this.barManager.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.bar_Tools});
            this.barManager.DockControls.Add(this.barDockControlTop);
            this.barManager.DockControls.Add(this.barDockControlBottom);
            this.barManager.DockControls.Add(this.barDockControlLeft);
            this.barManager.DockControls.Add(this.barDockControlRight);
            this.barManager.Form = this.splitContainerControl.Panel2;
            this.barManager.Images = this.imageList;
            this.barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.barButtonItem_Refresh,
            this.barButtonItem_Set});
            this.barManager.MaxItemId = 6;
            // 
            // bar_Tools
            // 
            this.bar_Tools.BarName = "Tools";
            this.bar_Tools.DockCol = 0;
            this.bar_Tools.DockRow = 0;
            this.bar_Tools.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar_Tools.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem_Refresh),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem_Set)});
            this.bar_Tools.OptionsBar.AllowQuickCustomization = false;
            this.bar_Tools.OptionsBar.AutoPopupMode = DevExpress.XtraBars.BarAutoPopupMode.OnlyMenus;
            this.bar_Tools.OptionsBar.DisableCustomization = true;
            this.bar_Tools.OptionsBar.DrawDragBorder = false;
            this.bar_Tools.OptionsBar.UseWholeRow = true;
            resources.ApplyResources(this.bar_Tools, "bar_Tools");
            // 
            // barButtonItem_Refresh
            // 
            resources.ApplyResources(this.barButtonItem_Refresh, "barButtonItem_Refresh");
            this.barButtonItem_Refresh.Id = 0;
            this.barButtonItem_Refresh.ImageIndex = 0;
            this.barButtonItem_Refresh.Name = "barButtonItem_Refresh";
            this.barButtonItem_Refresh.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu;
            // 
            // barButtonItem_Set
            // 
            resources.ApplyResources(this.barButtonItem_Set, "barButtonItem_Set");
            this.barButtonItem_Set.Id = 1;
            this.barButtonItem_Set.ImageIndex = 1;
            this.barButtonItem_Set.Name = "barButtonItem_Set";
            this.barButtonItem_Set.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu;
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "");
            this.imageList.Images.SetKeyName(1, "");
            // 
            // splashScreenManager
            // 
            this.splashScreenManager.ClosingDelay = 500;
            // 
            // HwParam
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.splitContainerControl);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "HwParam";
            this.Load += new System.EventHandler(this.HwParam_Load);
            this.VisibleChanged += new System.EventHandler(this.HwParam_VisibleChanged);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl)).EndInit();
            this.splitContainerControl.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.treeList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox_IP)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemButtonEdit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemMemoEdit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit_ReadOnly)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox_On)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox_Key)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit_IPMask)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
