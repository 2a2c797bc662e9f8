/*
 * Builds and paints the parameter tree on the EtherNet/IP parameter form. ShowTreeView rebuilds
 * the DevExpress tree list for one of five views chosen by key: 0 identity, 1 TCP/IP, 2 assembly,
 * 3 port state and 4 DLR. For that view it sets the Refresh and Set toolbar buttons, the columns
 * and the rows. The TCP/IP and port-state views get their row counts from MaxInst entries in the
 * EDS file at EdsPath, and the assembly view fills its values from the current NodeEIP node. In
 * the other views most value cells start empty. treeList_CustomDrawNodeCell then paints group rows
 * and non-editable leaf cells with their own backgrounds before the default drawing.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;

using MergeCellTreeList;
using EdsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser;

using DevExpress.LookAndFeel;
using DevExpress.Skins;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraPrinting;
using DevExpress.XtraEditors.Repository;

namespace EIPBuilder.Parameter
{
    /// <summary>
    /// Parameter
    /// </summary>
    public partial class EipParam : XtraForm
    {
        #region ShowTreeView(short key)

        /// <summary>
        /// Rebuilds the tree for the view chosen by key. Only keys 0 to 4 have a case. Any other
        /// key leaves the tree with no columns or nodes and leaves both toolbar buttons as they
        /// were, though ExpandAll still runs.
        /// </summary>
        private void ShowTreeView(Int16 key)
        {
            try
            {
                // BeginUpdate stops redrawing while columns and nodes are replaced. The matching
                // EndUpdate is in the finally block, so painting resumes even when a case throws
                // partway through.
                treeList.BeginUpdate();
                // Nodes and columns are cleared first so a view never keeps rows or columns from
                // the previous view. Each case then adds its columns from an empty list, so the
                // order they are added in is the order they are shown.
                treeList.Nodes.Clear();
                treeList.Columns.Clear();

                // These variables are declared once because all switch sections share one scope,
                // and several cases assign them.
                TreeListColumn col;
                TreeListNode root, status, ip;

                switch (key)
                {
                    #region Identity (key 0)

                    // Identity view: a two-column name/value layout with Refresh on and Set off.
                    // Both columns have AllowEdit set to false, so the draw handler paints every
                    // leaf cell here grey.
                    case 0:

                        barButtonItem_Refresh.Enabled = true;
                        barButtonItem_Set.Enabled = false;

                        col = treeList.Columns.Add();
                        col.Name = "col_Name";
                        col.Caption = Resource.Resx.MultiLanguage.GetString("EIPPara", "PARAM_NAME");
                        col.Visible = true;
                        col.OptionsColumn.AllowSort = false;
                        col.OptionsColumn.AllowEdit = false;

                        col = treeList.Columns.Add();
                        col.Name = "col_Value";
                        col.Caption = Resource.Resx.MultiLanguage.GetString("EIPPara", "PARAM_VALUE");
                        col.Visible = true;
                        col.OptionsColumn.AllowSort = false;
                        col.OptionsColumn.AllowEdit = false;

                        // Each group node is tagged "root", and its child rows are created with
                        // empty value strings.
                        root = treeList.AppendNode(new object[] { Resource.Resx.MultiLanguage.GetString("EIPPara", "INDENTI"), "" }, null);
                        root.Tag = "root";
                        root.Nodes.Add(new object[] { Resource.Resx.MultiLanguage.GetString("EIPPara", "PROD_VENDOR"), "" }); // Vendor ID
                        root.Nodes.Add(new object[] { Resource.Resx.MultiLanguage.GetString("EIPPara", "PROD_TYPE"), "" }); // Product Type
                        root.Nodes.Add(new object[] { Resource.Resx.MultiLanguage.GetString("EIPPara", "PROD_NAME"), "" }); // Product Name
                        root.Nodes.Add(new object[] { Resource.Resx.MultiLanguage.GetString("EIPPara", "REVISION"), "" }); // Revision

                        status = treeList.AppendNode(new object[] { Resource.Resx.MultiLanguage.GetString("EIPPara", "STATUS"), "" }, null);
                        status.Tag = "root";
                        status.Nodes.Add(new object[] { Resource.Resx.MultiLanguage.GetString("EIPPara", "MAJFAULT"), "" });    // Major Recoverable/Unrecoverable Fault
                        status.Nodes.Add(new object[] { Resource.Resx.MultiLanguage.GetString("EIPPara", "MINFAULT"), "" });    // Minor Recoverable/Unrecoverable Fault
                        status.Nodes.Add(new object[] { Resource.Resx.MultiLanguage.GetString("EIPPara", "INTERSTATE"), "" });  // Identity Major, Minor Fault
                        status.Nodes.Add(new object[] { Resource.Resx.MultiLanguage.GetString("EIPPara", "CONFIGURED"), "" });  // Configured
                        status.Nodes.Add(new object[] { Resource.Resx.MultiLanguage.GetString("EIPPara", "OWNED"), "" });       // Owned
                        status.Nodes.Add(new object[] { Resource.Resx.MultiLanguage.GetString("EIPPara", "MOD_IDENT"), "" });   // Extended Device Status:Minor Status, Module Identity Code

                        break;

                    #endregion

                    #region TCP/IP (key 1)

                    // TCP/IP view: both Refresh and Set are enabled. Unlike the name column, the
                    // value column leaves AllowEdit untouched, so its grey shading depends on the
                    // control's default and on AllowEdit(node) in the draw handler.
                    case 1:

                        barButtonItem_Refresh.Enabled = true;
                        barButtonItem_Set.Enabled = true;

                        col = treeList.Columns.Add();
                        col.Name = "col_Name";
                        col.Caption = Resource.Resx.MultiLanguage.GetString("EIPPara", "PARAM_NAME");
                        col.Visible = true;
                        col.OptionsColumn.AllowSort = false;
                        col.OptionsColumn.AllowEdit = false;

                        col = treeList.Columns.Add();
                        col.Name = "col_Value";
                        col.Caption = Resource.Resx.MultiLanguage.GetString("EIPPara", "PARAM_VALUE");
                        col.Visible = true;
                        col.OptionsColumn.AllowSort = false;

                        // A third column is added with no name, caption or options set. The port
                        // rows below carry three values, so the third value has a column to go
                        // into.
                        treeList.Columns.Add();

                        EdsParser eds = EdsParser.GetInstance();
                        string   maxInst;

                        // The port count comes from the MaxInst key in the "TCP/IP Interface
                        // Class" section of the EDS file, and "0" is passed as the fallback
                        // argument. A result of "0" adds no port groups.
                        eds.ReadString(EdsPath, "TCP/IP Interface Class", "MaxInst", "0", out maxInst);

                        ResourceHelper ip_res = new ResourceHelper("EIPBuilder.Parameter.EipParam", GetType().Assembly);

                        // int.Parse runs on every loop test. A value that is not an integer throws
                        // FormatException, which the catch below reports. A value of "2" builds
                        // two port groups and reads PortList[0] and PortList[1]; any failure while
                        // indexing also lands in that catch.
                        for (int i = 0; i < int.Parse(maxInst); i++)
                        {
                            if (ModuleInfo.PortList[i].IPMode != 0)
                                ip_res.GetResourceValue("repositoryItemComboBox_IP.Items" + ModuleInfo.PortList[i].IPMode);
                            else
                                ip_res.GetResourceValue("repositoryItemComboBox_IP.Items");

                            // Port captions count from 1, while i and the child tags count from 0.
                            // For example, i = 0 gives the caption "PORT 1" followed by a
                            // space-separated number, and tags of "0" on its children.
                            root = treeList.AppendNode(new object[] { Resource.Resx.MultiLanguage.GetString("EIPPara", "PORT") + " " + (i + 1).ToString(), "" }, null);
                            root.Tag = "root";

                            ip = root.Nodes.Add(new object[] { Resource.Resx.MultiLanguage.GetString("EIPPara", "IPCONFIG"), "", "" });
                            // Each settings row carries its zero-based port index as a string Tag.
                            // This sets it apart from the group row tagged "root" and records
                            // which PortList entry it belongs to.
                            ip.Tag = i.ToString();

                            ip = root.Nodes.Add(new object[] { Resource.Resx.MultiLanguage.GetString("EIPPara", "IPADDR"), "", "" });
                            ip.Tag = i.ToString();

                            ip = root.Nodes.Add(new object[] { Resource.Resx.MultiLanguage.GetString("EIPPara", "SUBMASK"), "", "" });
                            ip.Tag = i.ToString();

                            ip = root.Nodes.Add(new object[] { Resource.Resx.MultiLanguage.GetString("EIPPara", "GADDR"), "", "" });
                            ip.Tag = i.ToString();

                            ip = root.Nodes.Add(new object[] { Resource.Resx.MultiLanguage.GetString("EIPPara", "HOSTNAME"), "", "" });
                            ip.Tag = i.ToString();
                        }

                        break;

                    #endregion

                    #region Assembly (key 2)

                    // Assembly view: neither Refresh nor Set is enabled, and the value cells are
                    // filled from the configured node instead of being left empty.
                    case 2:

                        barButtonItem_Refresh.Enabled = false;
                        barButtonItem_Set.Enabled = false;

                        col = treeList.Columns.Add();
                        col.Name = "col_Name";
                        col.Caption = Resource.Resx.MultiLanguage.GetString("EIPPara", "PARAM_NAME");
                        col.Visible = true;
                        col.OptionsColumn.AllowSort = false;
                        col.OptionsColumn.AllowEdit = false;

                        col = treeList.Columns.Add();
                        col.Name = "col_Value";
                        col.Caption = Resource.Resx.MultiLanguage.GetString("EIPPara", "PARAM_VALUE");
                        col.Visible = true;
                        col.OptionsColumn.AllowSort = false;

                        // If NodeBase is not a NodeEIP, the cast throws InvalidCastException. The
                        // catch shows it, and the tree is left with its two columns and no rows.
                        NodeEIP node = (NodeEIP)this.NodeInfo.NodeBase;

                        ResourceHelper res = new ResourceHelper("EIPBuilder.Parameter.EipParam", GetType().Assembly);

                        string   ekey;
                        string   inStatus;
                        string   outStatus;
                        string   tranType;
                        string   inFormat;
                        string   outFormat;
                        string   portEnable;

                        // Each enumerated field maps to a resource key by appending its numeric
                        // value, except that zero maps to the bare key. For example, electronicKey
                        // 0 reads "repositoryItemComboBox_Key.Items" and electronicKey 2 reads
                        // "repositoryItemComboBox_Key.Items2". The six lookups below follow the
                        // same pattern, and the input and output run/idle values both use the _On
                        // list.
                        if (node.electronicKey != 0)
                            ekey = res.GetResourceValue("repositoryItemComboBox_Key.Items" + node.electronicKey);
                        else
                            ekey = res.GetResourceValue("repositoryItemComboBox_Key.Items");

                        if (node.t2o_run_idle != 0)
                            inStatus = res.GetResourceValue("repositoryItemComboBox_On.Items" + node.t2o_run_idle);
                        else
                            inStatus = res.GetResourceValue("repositoryItemComboBox_On.Items");

                        if (node.o2t_run_idle != 0)
                            outStatus = res.GetResourceValue("repositoryItemComboBox_On.Items" + node.o2t_run_idle);
                        else
                            outStatus = res.GetResourceValue("repositoryItemComboBox_On.Items");

                        if (node.TransportType != 0)
                            tranType = res.GetResourceValue("repositoryItemComboBox_TRAN_TYPE.Items" + node.TransportType);
                        else
                            tranType = res.GetResourceValue("repositoryItemComboBox_TRAN_TYPE.Items");

                        if (node.T2O_Format != 0)
                            inFormat = res.GetResourceValue("repositoryItemComboBox_InFormat.Items" + node.T2O_Format);
                        else
                            inFormat = res.GetResourceValue("repositoryItemComboBox_InFormat.Items");

                        if (node.O2T_Format != 0)
                            outFormat = res.GetResourceValue("repositoryItemComboBox_OutFormat.Items" + node.O2T_Format);
                        else
                            outFormat = res.GetResourceValue("repositoryItemComboBox_OutFormat.Items");

                        if (node.port_Enable != 0)
                            portEnable = res.GetResourceValue("repositoryItemComboBox_PortEnable.Items" + node.port_Enable);
                        else
                            portEnable = res.GetResourceValue("repositoryItemComboBox_PortEnable.Items");

                        // The electronic key row is always added in this view. Every other row is
                        // added only when IsEdsExsits is false, so when an EDS file exists this
                        // view has a single row.
                        treeList.AppendNode(new object[] { Resource.Resx.MultiLanguage.GetString("EIPPara", "EKEY"), ekey }, null);

                        if (!IsEdsExsits)
                        {
                            treeList.AppendNode(new object[] { Resource.Resx.MultiLanguage.GetString("EIPPara", "INPUT_STATUS"), inStatus }, null);
                            treeList.AppendNode(new object[] { Resource.Resx.MultiLanguage.GetString("EIPPara", "OUTPUT_STATUS"), outStatus }, null);
                            treeList.AppendNode(new object[] { Resource.Resx.MultiLanguage.GetString("EIPPara", "VENDOR"), node.Vendor.ToString() }, null);
                            treeList.AppendNode(new object[] { Resource.Resx.MultiLanguage.GetString("EIPPara", "TYPE"), node.ProductType.ToString() }, null);
                            treeList.AppendNode(new object[] { Resource.Resx.MultiLanguage.GetString("EIPPara", "CODE"), node.ProductCode.ToString() }, null);
                            treeList.AppendNode(new object[] { Resource.Resx.MultiLanguage.GetString("EIPPara", "MAJOR"), node.Major.ToString() }, null);
                            treeList.AppendNode(new object[] { Resource.Resx.MultiLanguage.GetString("EIPPara", "MINOR"), node.Minor.ToString() }, null);
                            treeList.AppendNode(new object[] { Resource.Resx.MultiLanguage.GetString("EIPPara", "TRAN_TYPE"), tranType }, null);

                            // The input group shows the t2o instance, size and format; the output
                            // group below shows the matching o2t fields.
                            root = treeList.AppendNode(new object[] { Resource.Resx.MultiLanguage.GetString("EIPPara", "INPUT"), "" }, null);
                            root.Tag = "root";
                            root.Nodes.Add(new object[] { Resource.Resx.MultiLanguage.GetString("EIPPara", "ASSEMBLY_INSRANCE"), node.t2o_inst.ToString() }); // Connection OT Instance
                            root.Nodes.Add(new object[] { Resource.Resx.MultiLanguage.GetString("EIPPara", "SIZE"), node.t2o_size.ToString() });                    // Connection OT Size
                            root.Nodes.Add(new object[] { Resource.Resx.MultiLanguage.GetString("EIPPara", "INFORMAT"), inFormat });

                            root = treeList.AppendNode(new object[] { Resource.Resx.MultiLanguage.GetString("EIPPara", "OUTPUT"), "" }, null);
                            root.Tag = "root";
                            root.Nodes.Add(new object[] { Resource.Resx.MultiLanguage.GetString("EIPPara", "ASSEMBLY_INSRANCE"), node.o2t_inst.ToString() }); // Connection TO Instance
                            root.Nodes.Add(new object[] { Resource.Resx.MultiLanguage.GetString("EIPPara", "SIZE"), node.o2t_size.ToString() });                    // Connection TO Size
                            root.Nodes.Add(new object[] { Resource.Resx.MultiLanguage.GetString("EIPPara", "OUTFORMAT"), outFormat });

                            root = treeList.AppendNode(new object[] { Resource.Resx.MultiLanguage.GetString("EIPPara", "CONFIGURE"), "" }, null);
                            root.Tag = "root";
                            root.Nodes.Add(new object[] { Resource.Resx.MultiLanguage.GetString("EIPPara", "ASSEMBLY_INSRANCE"), node.cfg_inst.ToString() }); // Connection Config Instance
                            root.Nodes.Add(new object[] { Resource.Resx.MultiLanguage.GetString("EIPPara", "SIZE"), node.cfg_size.ToString() });                    // Connection Config Size

                            // The port group shows the mapped port_Enable text next to the raw
                            // port_Number and port_Addr values, each converted with ToString.
                            root = treeList.AppendNode(new object[] { Resource.Resx.MultiLanguage.GetString("EIPPara", "PORT_PORT"), "" }, null);
                            root.Tag = "root";
                            root.Nodes.Add(new object[] { Resource.Resx.MultiLanguage.GetString("EIPPara", "PORT_ENABLE"), portEnable });
                            root.Nodes.Add(new object[] { Resource.Resx.MultiLanguage.GetString("EIPPara", "PORT_NUM"), node.port_Number.ToString() });
                            root.Nodes.Add(new object[] { Resource.Resx.MultiLanguage.GetString("EIPPara", "PORT_ADDR"), node.port_Addr.ToString() });
                        }

                        break;

                    #endregion

                    #region Port State (key3)

                    // Port State view: a six-column read-only table with one flat row per Ethernet
                    // link instance and no group rows. Only Refresh is enabled.
                    case 3:

                        barButtonItem_Refresh.Enabled = true;
                        barButtonItem_Set.Enabled = false;

                        col = treeList.Columns.Add();
                        col.Name = "col_Port";
                        col.Caption = Resource.Resx.MultiLanguage.GetString("EIPPara", "PORT");
                        col.Visible = true;
                        col.OptionsColumn.AllowSort = false;
                        col.OptionsColumn.AllowEdit = false;

                        col = treeList.Columns.Add();
                        col.Name = "col_Linkstatus";
                        col.Caption = Resource.Resx.MultiLanguage.GetString("EIPPara", "LINK_STATUS");
                        col.Visible = true;
                        col.OptionsColumn.AllowSort = false;
                        col.OptionsColumn.AllowEdit = false;

                        col = treeList.Columns.Add();
                        col.Name = "col_Speed";
                        col.Caption = Resource.Resx.MultiLanguage.GetString("EIPPara", "SPEED");
                        col.Visible = true;
                        col.OptionsColumn.AllowSort = false;
                        col.OptionsColumn.AllowEdit = false;

                        col = treeList.Columns.Add();
                        col.Name = "col_Duplex";
                        col.Caption = Resource.Resx.MultiLanguage.GetString("EIPPara", "DUPLEX");
                        col.Visible = true;
                        col.OptionsColumn.AllowSort = false;
                        col.OptionsColumn.AllowEdit = false;

                        col = treeList.Columns.Add();
                        col.Name = "col_NeoStatus";
                        col.Caption = Resource.Resx.MultiLanguage.GetString("EIPPara", "NEGO_STATUS");
                        col.Visible = true;
                        col.OptionsColumn.AllowSort = false;
                        col.OptionsColumn.AllowEdit = false;

                        col = treeList.Columns.Add();
                        col.Name = "col_HwFault";
                        col.Caption = Resource.Resx.MultiLanguage.GetString("EIPPara", "HW_FAULT");
                        col.Visible = true;
                        col.OptionsColumn.AllowSort = false;
                        col.OptionsColumn.AllowEdit = false;

                        EdsParser eds2 = EdsParser.GetInstance();
                        string   pmax;
                        // The row count comes from MaxInst in the "Ethernet Link Class" section,
                        // with fallback "0". It follows the same parse and exception rules as the
                        // TCP/IP loop.
                        eds2.ReadString(EdsPath, "Ethernet Link Class", "MaxInst", "0", out pmax);
                        for (int i = 0; i < int.Parse(pmax); i++)
                        {
                            // Each row puts its 1-based port number in the first column and an
                            // empty string in each of the five remaining columns, for example "1",
                            // "", "", "", "", "".
                            treeList.AppendNode(new object[] { (i + 1).ToString(), "", "", "", "", "" }, null);
                        }

                        break;

                    #endregion

                    #region DLR (key4)

                    // DLR view: the information group is always built. The ring fault and
                    // parameter groups are added only when the EDS file declares supervisor
                    // capability.
                    case 4:

                        barButtonItem_Refresh.Enabled = true;
                        barButtonItem_Set.Enabled = false;

                        col = treeList.Columns.Add();
                        col.Name = "col_Name";
                        col.Caption = Resource.Resx.MultiLanguage.GetString("EIPPara", "PARAM_NAME");
                        col.Visible = true;
                        col.OptionsColumn.AllowSort = false;
                        col.OptionsColumn.AllowEdit = false;

                        col = treeList.Columns.Add();
                        col.Name = "col_Value";
                        col.Caption = Resource.Resx.MultiLanguage.GetString("EIPPara", "PARAM_VALUE");
                        col.Visible = true;
                        col.OptionsColumn.AllowSort = false;
                        // ShowAlways keeps editor buttons visible in every cell of the value
                        // column, not only in the focused cell.
                        col.ShowButtonMode = ShowButtonModeEnum.ShowAlways;

                        root = treeList.AppendNode(new object[] { Resource.Resx.MultiLanguage.GetString("EIPPara", "DLR_INFO"), "" }, null);
                        root.Tag = "root";
                        root.Nodes.Add(new object[] { Resource.Resx.MultiLanguage.GetString("EIPPara", "NW_TOPO"), "" });
                        root.Nodes.Add(new object[] { Resource.Resx.MultiLanguage.GetString("EIPPara", "NW_STATUS"), "" });
                        root.Nodes.Add(new object[] { Resource.Resx.MultiLanguage.GetString("EIPPara", "RING_SUPV"), "\n" });
                        root.Nodes.Add(new object[] { Resource.Resx.MultiLanguage.GetString("EIPPara", "A_SUPV_PRE"), "" });

                        EdsParser eds3 = EdsParser.GetInstance();
                        string   capable;
                        // "No" is passed as the fallback. The comparison ignores case, so "Yes",
                        // "YES" and "yes" all take the supervisor branch; any other text does not.
                        eds3.ReadString(EdsPath, "DLR Class", "Ring_Supervisor_Capable", "No", out capable);
                        if (String.Equals(capable, "YES", StringComparison.OrdinalIgnoreCase))
                        {
                            // SupervisorCapable is only ever set to true in this method. A later
                            // DLR view for a device without the capability does not reset it here.
                            SupervisorCapable = true;

                            // Set is enabled only in this branch, which overrides the false set at
                            // the start of the case.
                            barButtonItem_Set.Enabled = true;

                            root = treeList.AppendNode(new object[] { Resource.Resx.MultiLanguage.GetString("EIPPara", "RING_FAULT"), "" }, null);
                            root.Tag = "root";
                            root.Nodes.Add(new object[] { Resource.Resx.MultiLanguage.GetString("EIPPara", "FAULT_DET"), "" });
                            root.Nodes.Add(new object[] { Resource.Resx.MultiLanguage.GetString("EIPPara", "SUPV_STATUS"), "" });
                            root.Nodes.Add(new object[] { Resource.Resx.MultiLanguage.GetString("EIPPara", "NODE_P1"), "\n" });
                            root.Nodes.Add(new object[] { Resource.Resx.MultiLanguage.GetString("EIPPara", "NODE_P2"), "\n" });

                            ResourceHelper on_res = new ResourceHelper("EIPBuilder.Parameter.EipParam", GetType().Assembly);
                            // The enable-mode row starts with the text of the bare
                            // "repositoryItemComboBox_On.Items" key. The assembly view uses the
                            // same key for a run/idle value of zero.
                            string         en_On  = on_res.GetResourceValue("repositoryItemComboBox_On.Items");

                            root = treeList.AppendNode(new object[] { Resource.Resx.MultiLanguage.GetString("EIPPara", "PARAM"), "" }, null);
                            root.Tag = "root";
                            root.Nodes.Add(new object[] { Resource.Resx.MultiLanguage.GetString("EIPPara", "EN_SUP_MODE"), en_On });
                            // The remaining parameter rows start with fixed text values "0",
                            // "400", "1960" and "0". These are not read from the device or the EDS
                            // file.
                            root.Nodes.Add(new object[] { Resource.Resx.MultiLanguage.GetString("EIPPara", "SUPV_PRE"), "0" });
                            root.Nodes.Add(new object[] { Resource.Resx.MultiLanguage.GetString("EIPPara", "BC_INTV"), "400" });
                            root.Nodes.Add(new object[] { Resource.Resx.MultiLanguage.GetString("EIPPara", "BC_TIMEOUT"), "1960" });
                            root.Nodes.Add(new object[] { Resource.Resx.MultiLanguage.GetString("EIPPara", "VALN_ID"), "0" });
                        }

                        break;

                        #endregion
                }

                // ExpandAll runs after every node exists, so every group in the chosen view opens
                // at once.
                treeList.ExpandAll();
            }
            catch (Exception ex)
            {
                // Any exception from EDS reading, parsing, casting or indexing is shown as full
                // exception text. Rows added before the throw stay in the tree, and the finally
                // block still ends the update.
                XtraMessageBox.Show(ex.ToString());
            }
            finally
            {
                treeList.EndUpdate();
            }
        }

        #endregion

        #region Form Opertaion

        #region treeList_CustomDrawNodeCell

        /// <summary>
        /// Draws each cell in two steps. First it fills a background chosen by row kind and
        /// editability, then it has the default painter draw the cell on top and marks the event
        /// handled.
        /// </summary>
        private void treeList_CustomDrawNodeCell(object sender, CustomDrawNodeCellEventArgs e)
        {
            try
            {
                // Any node with children, meaning the group rows built by ShowTreeView, gets a
                // SkyBlue fill in every column, whether or not it is selected.
                if (e.Node.HasChildren)
                {
                    Brush b = Brushes.SkyBlue;
                    e.Graphics.FillRectangle(b, e.Bounds);

                    if (e.Node.Selected)
                    {
                        SizeF gfx = e.Graphics.MeasureString(e.CellText, e.Appearance.GetFont());
                        e.Graphics.FillRectangle(new SolidBrush(Color.SkyBlue), e.Bounds);
                    }
                }
                else
                {
                    // A leaf cell turns grey if any one of three conditions holds: its column is
                    // read-only, its column disallows editing, or AllowEdit(e.Node) returns false.
                    // Cells that pass all three keep the default background.
                    if (e.Column.OptionsColumn.ReadOnly || !e.Column.OptionsColumn.AllowEdit || !AllowEdit(e.Node))
                    {
                        Brush b = Brushes.Gainsboro;
                        e.Graphics.FillRectangle(b, e.Bounds);
                    }
                }

                // The default painter runs after the fill so that text and state are drawn over
                // the custom background. Setting e.Handled to true then stops the control from
                // drawing the cell again over the fill.
                treeList.Painter.DefaultPaintHelper.DrawNodeCell(e);
                e.Handled = true;
            }
            catch (Exception ex)
            {
                // If drawing throws before e.Handled is set, the message box shows the exception
                // and the event stays unhandled.
                XtraMessageBox.Show(ex.ToString());
            }
        }

        #endregion

        #endregion
    }
}
