/*
 * Shows hardware modules in a tree list and controls how the Name column is edited. Loading the
 * form and changing the UI culture both clear the tree and, in monitor mode, lock the Name and
 * input address columns. When the Name column is about to be edited, ShowingEditor cancels if the
 * cell holds "-". CustomNodeCellEdit swaps in the version combo box when the row's Version is 0.
 * ShownEditor then fills that combo with versions read from the node's description file, found
 * through NodeDatas.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using EIPBuilder.Utility;
using EIPBuilder.NetworkNode;
using System.IO;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.LookAndFeel;
using EdsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser;

namespace EIPBuilder.EIP
{
    public partial class HwConfiguration : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// Maps each node to its module info. A node missing from this map leaves the combo items
        /// unchanged when its editor opens.
        /// </summary>
        private Dictionary<TreeListNode, ModuleInfo> NodeDatas = new Dictionary<TreeListNode, ModuleInfo>();

        public HwConfiguration()
        {
            InitializeComponent();
        }

        private void StationInfo_Load(object sender, EventArgs e)
        {
            ListInformation();
        }

        private void ListInformation()
        {
            treeList.Nodes.Clear();
            // Locked columns become ReadOnly, so CustomDrawNodeCell also paints them grey.
            if (ProjectInfo.IsMonitor)
            {
                treeListColumn_InputDeviceAddress.OptionsColumn.ReadOnly = true;
                treeListColumn_InputDeviceAddress.OptionsColumn.AllowEdit = false;

                treeListColumn_Name.OptionsColumn.ReadOnly = true;
                treeListColumn_Name.OptionsColumn.AllowEdit = false;
            }

        }

        private void treeList_CustomDrawNodeCell(object sender, CustomDrawNodeCellEventArgs e)
        {
            // The grey fill goes down first, and the default painter then draws the text over it.
            // Setting Handled stops the tree list from painting the cell again and covering the
            // fill.
            if (e.Column.OptionsColumn.ReadOnly || Convert.ToString(e.CellValue) == "-")
            {
                Brush backgroundBrush = Brushes.Gainsboro;
                e.Graphics.FillRectangle(backgroundBrush, e.Bounds);
                //进行默认绑定，如果不绑定，默认方式不显示
            }
            ((TreeList)sender).Painter.DefaultPaintHelper.DrawNodeCell(e);
            e.Handled = true;
        }

        private void treeList_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
        }

        private void cultureManager_UICultureChanged(System.Globalization.CultureInfo newCulture)
        {
            ListInformation();
            // Copies the localized Text to the hosting container so its caption follows the
            // language.
            this.Parent.Text = this.Text;
        }

        private void treeList_ShownEditor(object sender, EventArgs e)
        {
            try
            {
                var node = this.treeList.FocusedNode;
                // Only a combo box editor gets items; any other active editor returns here.
                var combox = this.treeList.ActiveEditor as ComboBoxEdit;
                if (combox == null)
                    return;
                // For a node not in the map, FirstOrDefault returns a default pair whose Value is
                // null.
                var nodeData = NodeDatas.FirstOrDefault(n => n.Key == node).Value;
                if (nodeData == null)
                    return;
                if (!File.Exists(nodeData.DescFilePath))
                    return;
                EdsParser parse = EdsParser.GetInstance();
                
                // Only the values become combo items, and the keys are ignored. Clearing the items
                // first keeps them from repeating when the editor is opened again.
                Dictionary<string, string> result = parse.GetAllEdsVersionFromXmlList(nodeData.DescFilePath,ProjectInfo.GetEdsXmlListPath());
                combox.Properties.Items.Clear();
                foreach (var item in result)
                {
                    combox.Properties.Items.Add(item.Value);
                }
            }
            catch
            {
                XtraMessageBox.Show("Bug treeList_ShownEditor Error");
            }
        }

        private void treeList_CustomNodeCellEdit(object sender, GetCustomNodeCellEditEventArgs e)
        {
            try
            {
                if (e.Column == treeListColumn_Name)
                {
                    var val = e.Node.GetValue(treeListColumn_Version);

                    uint ver;
                    // Version "0" selects the combo box, and "3" gives null, which means the
                    // column's normal editor. A value that does not parse leaves the editor as it
                    // was. A null value throws and ends up in the catch below.
                    if (DataHandling.UIntTryParse(val.ToString(), out ver))
                    {
                        if (ver == 0)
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

        private void treeList_ShowingEditor(object sender, CancelEventArgs e)
        {
            var node = this.treeList.FocusedNode;

            if (this.treeList.FocusedColumn == this.treeListColumn_Name)
            {
                // Editing is cancelled for "-" cells, which are also the ones drawn grey.
                if (node.GetValue(this.treeListColumn_Name).ToString() == "-")
                {
                    e.Cancel = true;
                }
            }
        }
    }
}
