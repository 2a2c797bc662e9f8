/*
 * Shows and edits one EIP node's parameters in a form with a category tree on the left and an
 * editable cell grid on the right. The constructor stores the node, its module and the online
 * flag. When online, it looks up the module's connection on the given line to get the IP address
 * and port index, and closes the form on load if no port matches. The load handler fills the
 * category tree from the description file's class entries and hides grid rows that do not apply
 * when that file is absent. Picking a category switches the view, and a pick made by the user also
 * triggers a refresh.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using Infralution.Localization;
using MergeCellTreeList;
using DevExpress.XtraSplashScreen;
using EIPBuilder.EIP;
using EIPBuilder.NetworkNode;
using EdsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser;

#endregion

namespace EIPBuilder.Parameter
{
  public partial class EipParam : XtraForm
  {
    #region

    private readonly NodeInfo NodeInfo;
    private readonly ModuleInfo ModuleInfo;
    private TcpClientConnctor TcpConnctor ;
    private readonly COMMGRLib CommgrConnector = new COMMGRLib();
    private bool SupervisorCapable;
    public string IpAddress { get; set; }
    public string EdsPath { get; set; }
    private string ErrorMessage = "";
    private bool IsEdsExsits = true;
    private bool IsOnlineMode;
    /// <summary>
    /// Stays -1 unless the constructor finds a connection on the requested line; the constructor
    /// checks this value to decide whether to close the form.
    /// </summary>
    private int PortIdx = -1;
    private Dictionary<string, string> NodeCellEditBuffer = new Dictionary<string, string>();
    // treenode
    private const short TV_MODULE_STATUS = 0;
    /// <summary>
    /// These keys, like TV_MODULE_STATUS above, become node Names through ToString and are parsed
    /// back with short.Parse in paraTreeView_AfterSelect, so each must stay a distinct short.
    /// </summary>
    private const short TV_IP_SETTING = 1;
    private const short TV_CONNECTION = 2;
    private const short TV_PORT_STATUS = 3;
    private const short TV_DLR = 4;

    private IContainer components;
    private System.Windows.Forms.TreeView paraTreeView;
    private CellMergeTreeList treeList;
    private RepositoryItemComboBox repositoryItemComboBox_IP;
    private RepositoryItemButtonEdit repositoryItemButtonEdit;
    private RepositoryItemMemoEdit repositoryItemMemoEdit;
    private RepositoryItemTextEdit repositoryItemTextEdit_ReadOnly;
    private CultureManager cultureManager;
    private RepositoryItemComboBox repositoryItemComboBox_On;
    private RepositoryItemComboBox repositoryItemComboBox_Key;
    private RepositoryItemTextEdit repositoryItemTextEdit_IPMask;
    private SplitContainerControl splitContainerControl;
    private BarDockControl barDockControlLeft;
    private BarDockControl barDockControlRight;
    private BarDockControl barDockControlBottom;
    private BarDockControl barDockControlTop;
    private BarManager barManager;
    private Bar bar_Tools;
    private BarButtonItem barButtonItem_Refresh;
    private BarButtonItem barButtonItem_Set;
    private ImageList imageList;
    private SplashScreenManager splashScreenManager;
    private RepositoryItemComboBox repositoryItemComboBox_TRAN_TYPE;
    private RepositoryItemComboBox repositoryItemComboBox_InFormat;
    private RepositoryItemComboBox repositoryItemComboBox_OutFormat;
    private RepositoryItemComboBox repositoryItemComboBox_PortEnable;

    #endregion

    public EipParam(NodeInfo nodeInfo, ModuleInfo moduleInfo, LineInfo lineInfo, bool onlineMode)
    {
      InitializeComponent();
      splashScreenManager = new SplashScreenManager(null, typeof(MyWaitForm), true, true);
      NodeInfo = nodeInfo;
      ModuleInfo = moduleInfo;
      IsOnlineMode = onlineMode;

      if (IsOnlineMode)
      {
        var manager = Utility.ProjectInfo.GetOperator();
        // There is no break, so if several ports match the line, the last one sets IpAddress and
        // PortIdx.
        foreach (var port in moduleInfo.PortList)
        {
          var conInfo = manager.GetConnection(port);
          if (conInfo != null && conInfo.LineId == lineInfo.Id)
          {
            IpAddress = Utility.DataHandling.IpUintToStr(conInfo.PortIPAddr);
            PortIdx = conInfo.PortIdx;
          }
        }

        // With no port on this line, the form closes itself as soon as it is shown.
        if (PortIdx == -1)
          this.Load += (s, e) => this.Close();
      }
    }

    #region From

    private void EIPParam_Load(object sender, EventArgs e)
    {
      try
      {
        EdsPath = ModuleInfo.DescFilePath;
        paraTreeView.BeginUpdate();
        paraTreeView.Nodes.Clear();

        // Offline, only the Connection category is offered, and the checks below only record
        // whether a usable description file exists.
        if (IsOnlineMode == false)
        {
          if (File.Exists(EdsPath) == false)
          {
            IsEdsExsits = false;
          }

          // This specific file name is treated the same as a missing description file.
          if (Path.GetFileName(EdsPath) == "031F0000000100010001.eds")
          {
            IsEdsExsits = false;
          }

          paraTreeView.Nodes.Add(TV_CONNECTION.ToString(), Resource.Resx.MultiLanguage.GetString("EIPPara", "CONNECTION"));
        }
        else
        {
          if (File.Exists(EdsPath) == false)
          {
            IsEdsExsits = false;
            paraTreeView.Nodes.Add(TV_MODULE_STATUS.ToString(), Resource.Resx.MultiLanguage.GetString("EIPPara", "MODULE_STATUS"));
            paraTreeView.Nodes.Add(TV_CONNECTION.ToString(), Resource.Resx.MultiLanguage.GetString("EIPPara", "CONNECTION"));
          }
          else
          {
            paraTreeView.Nodes.Add(TV_MODULE_STATUS.ToString(), Resource.Resx.MultiLanguage.GetString("EIPPara", "MODULE_STATUS"));
            
            EdsParser eds = EdsParser.GetInstance();
            string str_MaxInst = "0";

            // The default "0" is used when the entry is absent. A value of "2" adds IP Setting
            // only if the module also has at least one port. A non-numeric value makes int.Parse
            // throw, which ends in the catch below.
            eds.ReadString(EdsPath, "TCP/IP Interface Class", "MaxInst", "0", out str_MaxInst);

            if (int.Parse(str_MaxInst) > 0 && ModuleInfo.PortList.Count > 0)
              paraTreeView.Nodes.Add(TV_IP_SETTING.ToString(), Resource.Resx.MultiLanguage.GetString("EIPPara", "IP_SETTING"));

            paraTreeView.Nodes.Add(TV_CONNECTION.ToString(), Resource.Resx.MultiLanguage.GetString("EIPPara", "CONNECTION"));
            // str_MaxInst is reused, so each class is tested on its own freshly read value.
            eds.ReadString(EdsPath, "Ethernet Link Class", "MaxInst", "0", out str_MaxInst);

            if (int.Parse(str_MaxInst) > 0)
              paraTreeView.Nodes.Add(TV_PORT_STATUS.ToString(), Resource.Resx.MultiLanguage.GetString("EIPPara", "PORT_STATUS"));

            eds.ReadString(EdsPath, "DLR Class", "MaxInst", "0", out str_MaxInst);

            if (int.Parse(str_MaxInst) > 0)
              paraTreeView.Nodes.Add(TV_DLR.ToString(), Resource.Resx.MultiLanguage.GetString("EIPPara", "DLR"));
          }
        }

        paraTreeView.EndUpdate();
        paraTreeView.ExpandAll();

        // Setting SelectedNode in code raises AfterSelect with TreeViewAction.Unknown, so the
        // first view is shown without a refresh.
        if (paraTreeView.Nodes.Count > 0)
          paraTreeView.SelectedNode = paraTreeView.Nodes[0];

        // These are fixed row positions in treeList. Rows 3–7 follow electronicKey, children 1 and
        // 2 of row 12 follow port_Enable, and rows 1 and 2 are always hidden. Reordering the rows
        // changes which ones are hidden.
        if (IsEdsExsits == false)
        {
          // hide some items
          NodeEIP nodeBase = (NodeEIP)(object)NodeInfo.NodeBase;

          if (nodeBase.electronicKey == 0)
          {
            treeList.Nodes[3].Visible = false;
            treeList.Nodes[4].Visible = false;
            treeList.Nodes[5].Visible = false;
            treeList.Nodes[6].Visible = false;
            treeList.Nodes[7].Visible = false;
          }
          else
          {
            treeList.Nodes[3].Visible = true;
            treeList.Nodes[4].Visible = true;
            treeList.Nodes[5].Visible = true;
            treeList.Nodes[6].Visible = true;
            treeList.Nodes[7].Visible = true;
          }

          if (nodeBase.port_Enable == 0)
          {
            treeList.Nodes[12].Nodes[1].Visible = false;
            treeList.Nodes[12].Nodes[2].Visible = false;
          }
          else
          {
            treeList.Nodes[12].Nodes[1].Visible = true;
            treeList.Nodes[12].Nodes[2].Visible = true;
          }
          treeList.Nodes[1].Visible = false;
          treeList.Nodes[2].Visible = false;
        }
      }
      catch (Exception ex)
      {
        // Any failure during loading is shown as the full exception text, and the form stays open.
        XtraMessageBox.Show(ex.ToString());
      }
    }

    private void paraTreeView_AfterSelect(object sender, TreeViewEventArgs e)
    {
      // The node's Name holds one of the TV_ constants as text.
      ShowTreeView(short.Parse(paraTreeView.SelectedNode.Name));

      // Only selections made by mouse or keyboard trigger a refresh, passing null event arguments.
      // Selections made in code, such as the initial one, do not.
      if (e.Action != TreeViewAction.Unknown)
      {
        barButtonItem_Refresh_ItemClick(sender, null);
      }
    }
    #endregion
  }
}
