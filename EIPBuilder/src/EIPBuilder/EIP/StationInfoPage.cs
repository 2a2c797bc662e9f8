/*
 * Shows one network node's modules as a grid with one row per port, built by ListInformation when
 * the form loads and again when the UI culture changes. Each row's module is kept in NodeDatas so
 * that the edit handlers can find it later. An edit to the IP cell sends the new address to the
 * project operator. An edit to the Version cell maps the chosen version back to a description file
 * name and switches the module to that file. Four grid events work together on the Version cell:
 * port-0 rows get a combo box, its items are loaded when it opens, and rows showing "-" cannot be
 * edited.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Data;
using EIPBuilder.Utility;
using EIPBuilder.NetworkNode;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using Resource.Resx;
using Infralution.Localization;
using EdsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser;
using System.IO;
using System.Globalization;
using System.Drawing;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;


namespace EIPBuilder.EIP
{
    public partial class StationInfoPage : XtraForm
    {        
        /// <summary>
        /// Node whose modules fill the grid; every IP and description-file change is sent to the
        /// operator under this node's Id.
        /// </summary>
        private NodeInfo NodeInfo;  

        public StationInfoPage(NodeInfo nodeinfo)
        {
            // Assigned before InitializeComponent so that the Load handler, which reads it,
            // already has a value.
            NodeInfo =nodeinfo;
            InitializeComponent();
        }

        private void StationInfo_Load(object sender, EventArgs e)
        {
            ListInformation();
        }

        

        private void ListInformation()
        {            
            //先清空所有Node
            treeList.Nodes.Clear();

            // Dragged nodes hide four columns and keep IP editable; all other nodes keep every
            // column but lock the IP column.
            if (NodeInfo.IsDrag)
            {
                treeListColumn_DataEx.Visible = false;
                treeListColumn_Mask.Visible = false;
                treeListColumn_Rack.Visible = false;
                treeListColumn_Slot.Visible = false;
            }
            else
            {
                treeListColumn_IP.OptionsColumn.ReadOnly = true; //全部都不可編輯
                treeListColumn_IP.OptionsColumn.AllowEdit = false; //全部都不可編輯
            }

            //監控軟體中 禁止設定IP
            if (ProjectInfo.IsMonitor)
            {
                // Monitor mode locks IP and Version regardless of the branch above, so only the
                // project flag decides editability there.
                treeListColumn_IP.OptionsColumn.ReadOnly = true; //全部都不可編輯
                treeListColumn_IP.OptionsColumn.AllowEdit = false; //全部都不可編輯
                treeListColumn_Version.OptionsColumn.ReadOnly = true; //全部都不可編輯
                treeListColumn_Version.OptionsColumn.AllowEdit = false; //全部都不可編輯
            }

            
            ModuleInfo[] ary = NodeInfo.GetAllModuleAry(true);
            for (int id = 0; id < ary.Length; id++) //Module
            {
                // The description-file check sits inside the port loop, so a module with no path
                // adds no rows at all.
                for (int p = 0; p < ary[id].PortList.Count; p++)  //Port
                {
                    if (ary[id].DescFilePath != null)  //有抓到設備的EDS檔
                    {
                        PortInfo port = ary[id].PortList[p];
                        string rackNo = ary[id].Rack.ToString();
                        string slotNo = ary[id].Slot.ToString();
                        string portNo = p.ToString();
                        // Rack 0 shows both rack and slot as "-", and the draw handler greys those
                        // cells.
                        if (ary[id].Rack == 0)
                        {
                            rackNo = "-";
                            slotNo = "-";
                        }
                        string moduleName;

                        // A missing file, or a file with no product name, falls back to the same
                        // localized unknown label.
                        if (File.Exists(ary[id].DescFilePath))
                        {
                            EdsParser parser = EdsParser.GetInstance();
                            parser.ReadString(ary[id].DescFilePath, "Device", "ProdName", MultiLanguage.GetString("NwInfoPage", "UNKNOW"), out moduleName);
                        }
                        else
                        {
                            moduleName = MultiLanguage.GetString("NwInfoPage", "UNKNOW");
                        }

                        //獲取版本號
                        string version = "-";
                        // Only port 0 shows a version; other ports keep "-", which ShowingEditor
                        // uses to block editing.
                        if (p == 0) //只有入口有哦~
                        {
                            // Takes the file name from character 12 onward. The first four
                            // characters are read as hex for the major part, and the characters
                            // after index 4 as hex, padded to two digits, for the minor part. For
                            // example, a remainder of "000A_1F" gives 10.31. A shorter name makes
                            // Substring or int.Parse throw.
                            version = Path.GetFileNameWithoutExtension(ary[id].DescFilePath).Substring(12);
                            version = int.Parse(version.Substring(0, 4), NumberStyles.HexNumber) + "." + int.Parse(version.Substring(5), NumberStyles.HexNumber).ToString("D2"); //硬體需求 需要轉換為10進制版本號
                        }
                        
                        //獲取Link名稱
                        string link = "-";
                        // Link stays "-" unless the port has a connection whose line can be found.
                        var op = ProjectInfo.GetOperator();
                        var connection = op.GetConnection(port);
                        if (connection != null)
                        {
                            LineInfo line = op.GetLine(connection.LineId);
                            if (line != null) link = line.Name;
                        }

                        //獲取是否設定DataEx
                        string dataEx = MultiLanguage.GetString("NwInfoPage", "DATAEX_EMPTY");
                        // The data-exchange lookup is keyed by the CPU module's create time, this
                        // module's create time and the port index.
                        if(MainForm.HasDataExTable(NodeInfo.CpuModule.CreateTime, ary[id].CreateTime, p))
                        {
                            dataEx = MultiLanguage.GetString("NwInfoPage", "DATAEX_CONFIGURED");
                        }

                        //塞值
                        TreeListNode node = treeList.AppendNode(new object[] { 
                            moduleName, 
                            version,
                            rackNo, 
                            slotNo,                             
                            portNo,
                            port.GetIPAddrStr(), 
                            port.GetSubnetMaskStr(),
                            link,
                            dataEx},null);

                        // Several rows, one per port, map to the same ModuleInfo; edit handlers
                        // use the row to find it again.
                        NodeDatas.Add(node, ary[id]);
                    }

                }
            }

        }
        
        /// <summary>
        /// Row-to-module map filled by ListInformation; First() on a row that is not in it throws,
        /// and the callers catch that.
        /// </summary>
        private Dictionary<DevExpress.XtraTreeList.Nodes.TreeListNode, ModuleInfo> NodeDatas = new Dictionary<DevExpress.XtraTreeList.Nodes.TreeListNode, ModuleInfo>();

        /// <summary>
        /// tree繪製前，改變欄位背景色與字色
        /// </summary>
        private void treeList_CustomDrawNodeCell(object sender, DevExpress.XtraTreeList.CustomDrawNodeCellEventArgs e)
        {
            //當欄位為唯讀&值為「-」，設定背景為灰色
            if (e.Column.OptionsColumn.ReadOnly || e.CellValue.ToString() == "-")
            {
                // Grey is painted first, so the default cell drawing below puts the text over it.
                Brush b = System.Drawing.Brushes.Gainsboro;
                e.Graphics.FillRectangle(b, e.Bounds);
            }
            ((TreeList)sender).Painter.DefaultPaintHelper.DrawNodeCell(e);
            // Marks the cell as drawn, so the grid does not paint it again over the grey
            // background.
            e.Handled = true;
        }


        private void treeList_CellValueChanged(object sender, DevExpress.XtraTreeList.CellValueChangedEventArgs e)
        {
            try
            {
                // Any exception in this handler, from lookup, port parse or IP conversion, cancels
                // the edit and shows the IP error message.
                ModuleInfo moduleInfo = NodeDatas.First(n => n.Key == e.Node).Value;

                if (moduleInfo == null) return;

                BaseOperator op = ProjectInfo.GetOperator();
                
                if (e.Column == treeListColumn_IP)
                {
                    // EIP projects call the setter through EIPOperator; other protocols call it on
                    // the base operator with the same arguments.
                    if (ProjectInfo.BuilderCode == NodeProtocol.EIP)
                    {
                        ((EIPOperator)op).SetConnectionPortIp(
                            NodeInfo.Id,
                            moduleInfo,
                            int.Parse(e.Node.GetValue(treeListColumn_PortNo).ToString()),
                            DataHandling.IpStrToUint(e.Value.ToString()));
                    }
                    else
                    {
                        // The port index is parsed back from the text of the Port No. cell, which
                        // was written as the loop index p.
                        op.SetConnectionPortIp(                            
                            NodeInfo.Id,
                            moduleInfo,
                            int.Parse(e.Node.GetValue(treeListColumn_PortNo).ToString()),                            
                            DataHandling.IpStrToUint(e.Value.ToString()));
                    }
                   
                }
                else if (e.Column == treeListColumn_Version)
                {
                    if (ProjectInfo.BuilderCode == NodeProtocol.EIP)
                    {
                        //存入指定EDS
                        var parser = EdsParser.GetInstance();
                        // Maps description-file names to version strings; the chosen version
                        // string is looked up in reverse to find the file name.
                        var ary = parser.GetAllEdsVersionFromXmlList(moduleInfo.DescFilePath, ProjectInfo.GetEdsXmlListPath());
                        // Reads the version from the node, which already holds the newly chosen
                        // value.
                        string eds = ary.FirstOrDefault(x => x.Value == e.Node.GetValue(treeListColumn_Version).ToString()).Key;

                        //只改變IP那組EIP Device的EDS檔在此
                        op.ChangeDescFilePath(
                            NodeInfo.Id,
                            moduleInfo,
                            ProjectInfo.GetEdsPath() + eds + ".eds");
                    }
                }
                

            }
            catch
            {
                this.treeList.CancelCurrentEdit();
                XtraMessageBox.Show(MultiLanguage.GetString("EIPPara", "IPERROR"), MultiLanguage.GetString("Common", "ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        //監控軟體 語言切換後 重讀資料
        private void cultureManager_UICultureChanged(CultureInfo newCulture)
        {
            // Rebuilds every row so that localized texts such as the unknown name and
            // data-exchange labels use the new culture.
            ListInformation();
            // Copies the newly localized caption of this form to the hosting parent.
            this.Parent.Text = this.Text;
        }

        #region EDS版本號相關

        /// <summary>
        /// 產生編輯器時 如果有開啟就先把他清空裡面的內容
        /// </summary>
        private void treeList_ShownEditor(object sender, EventArgs e)
        {            
            // Failures show a generic message box and leave the editor as it is.
            try
            {
                DevExpress.XtraTreeList.Nodes.TreeListNode node = this.treeList.FocusedNode;
                // Only the combo box that CustomNodeCellEdit assigns for port-0 Version cells
                // reaches the loading code; other editors return here.
                ComboBoxEdit combo = this.treeList.ActiveEditor as ComboBoxEdit;
                if (combo == null) return;
                
                var input = NodeDatas.First(n => n.Key == node).Value;
                if (input == null) return;
                if (!File.Exists(input.DescFilePath)) return;

                //清空comboxEidt
                var parser = EdsParser.GetInstance();
                var ary = parser.GetAllEdsVersionFromXmlList(input.DescFilePath, ProjectInfo.GetEdsXmlListPath());
                // Items are cleared and refilled each time the editor opens, so the list always
                // matches the row's current description file.
                combo.Properties.Items.Clear();
                foreach (var item in ary)
                {
                    combo.Properties.Items.Add(item.Value);
                }

            }
            catch
            {
                XtraMessageBox.Show("Bug treeList_ShownEditor Error");
            }
        }        

        /// <summary>
        /// Port 0 rows get the version combo box; other rows get null, so the column's default
        /// editor is used.
        /// </summary>
        private void treeList_CustomNodeCellEdit(object sender, GetCustomNodeCellEditEventArgs e)
        {
            try
            {
                if (e.Column == treeListColumn_Version)
                {
                    object portNo = e.Node.GetValue(treeListColumn_PortNo);
                    uint result;
                    // If the port text does not parse, the repository item is left unchanged.
                    if (DataHandling.UIntTryParse(portNo.ToString(), out result))
                    {
                        if (result == 0) //只有入口會有 ， 0代表入口
                        {
                            e.RepositoryItem = repositoryItemComboBox_Version;
                        }
                        else
                        {
                            e.RepositoryItem = null;
                        }
                    }
                }
            }
            catch
            {
                XtraMessageBox.Show("Bug treeList_CustomNodeCellEdit Error");
            }
        }

        /// <summary>
        /// Blocks the editor on Version cells showing "-", which are the non-zero ports and the
        /// port-0 rows whose file name could not be parsed.
        /// </summary>
        private void treeList_ShowingEditor(object sender, System.ComponentModel.CancelEventArgs e)
        {
            TreeListNode node = this.treeList.FocusedNode;
            if ((this.treeList.FocusedColumn == treeListColumn_Version) && (node.GetValue(treeListColumn_Version)).ToString() == "-")
            {
                e.Cancel = true;
            }
        }
        #endregion
        

    }
}
