/*
 * Shows a read-only table of the modules on one line. On load, and again when the UI culture
 * changes, it asks the project operator for every connection on the line. Each connection is
 * resolved to its port and module, and one row is appended per resolved connection: names, port
 * number, IP, data-exchange status and owner. Read-only cells get a grey background before default
 * painting.
 */
using EIPBuilder.NetworkNode;
using EIPBuilder.Utility;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using Resource.Resx;
using DevExpress.XtraTreeList;
using System.IO;
using DevExpress.XtraEditors.Repository;
using EdsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser;

namespace EIPBuilder.EIP
{
    public partial class LineInfoPage : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// The line whose connections are listed. It is set once in the constructor and used for
        /// the query, the caption and the error message.
        /// </summary>
        private readonly LineInfo LineInfo;

        public LineInfoPage(LineInfo lineInfo)
        {
            InitializeComponent();

            LineInfo = lineInfo;
        }

        private void ListInformation()
        {
            try
            {
                // Clearing first keeps a re-run after a culture change from duplicating rows.
                treeList.Nodes.Clear();

                BaseOperator bo = ProjectInfo.GetOperator();
                List<ConnectionInfo> conns = bo.GetAllConnectionFromLine(LineInfo.Id);

                // The caption is set before the null check, so it still appears when the line
                // yields no connection list.
                this.label_Line.Text = MultiLanguage.GetString("NwInfoPage", "LINE_NAME") + LineInfo.Name;

                if (conns == null)
                {
                    return;
                }

                foreach (ConnectionInfo conn in conns)
                {

                    PortInfo port = bo.GetConnectedPort(conn);
                    // Connections without a connected port, or whose module is missing or has no
                    // description path, are skipped. So the table can have fewer rows than
                    // connections.
                    if (port != null)
                    {
                        string strPortNo = conn.PortIdx.ToString();
                        ModuleInfo module = bo.GetModule(conn.NodeId, conn.IsRightModule, conn.SlotIdx, conn.ModuleType);

                        if (module != null && module.DescFilePath != null)
                        {

                            string strModuleName = "";
                            // The product name comes from the Device section of the description
                            // file. A missing file or missing key both give the localized unknown
                            // text.
                            if (File.Exists(module.DescFilePath))
                            {
                                EdsParser eds = EdsParser.GetInstance();
                                eds.ReadString(module.DescFilePath, "Device", "ProdName", MultiLanguage.GetString("NwInfoPage", "UNKNOW"), out strModuleName);

                            }
                            else
                            {
                                strModuleName = MultiLanguage.GetString("NwInfoPage", "UNKNOW");
                            }

                            string strDataExTable = MultiLanguage.GetString("NwInfoPage", "DATAEX_EMPTY");
                            // The status reads configured only when a data exchange table exists
                            // for this CPU creation time, module creation time and port index.
                            if (MainForm.HasDataExTable(bo.GetCpuModule(conn.NodeId).CreateTime, module.CreateTime, conn.PortIdx))
                            {
                                strDataExTable = MultiLanguage.GetString("NwInfoPage", "DATAEX_CONFIGURED");
                            }

                            string OwnerName = " - ";
                            // The owner is filled in only for modules that IsAHRTU accepts; all
                            // others keep " - ".
                            if (EIPCommon.IsAHRTU(module.DeltaModuleId))
                            {
                                if (bo.GetNode(conn.NodeId).Owner != null)
                                {
                                    OwnerName = bo.GetNode(conn.NodeId).Owner.GetOwnerName();
                                }
                                else
                                {
                                    OwnerName = "None";
                                }
                            }

                            // Values must follow the designer's column order: user name, module
                            // name, port, IP, data exchange, owner.
                            treeList.AppendNode(
                                new object[]
                        {
                            module.Name,
                            strModuleName,
                            strPortNo,
                            port.GetIPAddrStr(),
                            strDataExTable,
                            OwnerName,
                        }, null);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception stops the listing. Rows already appended stay, and the message
                // adds the line id and name to the exception text.
                String msg = "LineInfo.Id = " + LineInfo.Id + ", LineInfo.Name = " + LineInfo.Name + "\n\r";
                XtraMessageBox.Show(msg + ex.ToString());
            }


        }

        private void cultureManager_UICultureChanged(System.Globalization.CultureInfo newCulture)
        {
            this.ListInformation();
            // Rows are rebuilt with the new culture's strings first, then the parent's caption is
            // copied from this form's text.
            this.Parent.Text = this.Text;
        }

        private void LineInfoPage_Load(object sender, EventArgs e)
        {
            // The owner column is hidden unless ProjectInfo.IsOpenFromHw is set.
            if (!ProjectInfo.IsOpenFromHw)
            {
                treeListColumn_Owner.Visible = false;
            }
            this.ListInformation();
        }

        private void treeList_CustomDrawNodeCell(object sender, CustomDrawNodeCellEventArgs e)
        {
            // Every column is marked read-only in the designer, so every cell gets the grey fill.
            if (e.Column.OptionsColumn.ReadOnly)
            {
                Brush brush = Brushes.Gainsboro;
                e.Graphics.FillRectangle(brush, e.Bounds);
            }
            ((TreeList)sender).Painter.DefaultPaintHelper.DrawNodeCell(e);
            // Marking the event handled prevents a second default paint over the cell just drawn.
            e.Handled = true;
        }
    }
}
