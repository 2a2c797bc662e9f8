/*
 * Presents a configuration form for an EtherCAT master with three tabs: General for the cycle
 * time, I/O mapping for a read-only table of process data offsets, and Parameters for reading and
 * writing slave objects on the device. On the Parameters tab, FindObjList first loads object names
 * and flags from each slave's ESI database into ListFindObj, and CreateParameterTreeList then
 * builds one row per monitored slave object from the values stored on the slave nodes. A cell
 * edit, Download All or Upload builds fixed-layout request records with CreateParaPacket and sends
 * them through a fresh ECATCommunication. ReceiveData then polls for replies and writes every
 * decoded value back onto the slave nodes. The stopwatch sw and the counter total are shared by
 * all three operations, so each caller restarts sw and zeroes total before its first ReceiveData
 * call.
 */
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraSplashScreen;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using EIPBuilder;
using EIPBuilder.EIP;
using EIPBuilder.NetworkNode;
using EIPBuilder.Utility;
using ECATBuilder.Communication;
using Resource.Resx;
using NWForm = EIPBuilder.NWForm;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace ECATBuilder
{
  /// <summary>
  /// Keeps a reference to the master's NodeECAT only for the cycle time; slave nodes are looked up
  /// again through ProjectInfo's operator each time a parameter is read or written.
  /// </summary>
  public class MasterConfigForm : XtraForm
  {
    /// <summary>
    /// Restarted before every ReceiveData round; its elapsed milliseconds are added into total
    /// after each batch of replies is parsed.
    /// </summary>
    private Stopwatch sw = new Stopwatch();
    /// <summary>
    /// Milliseconds spent waiting across all polling rounds of one operation, compared in
    /// ReceiveData with parameterNum × 3000.
    /// </summary>
    private long total;
    /// <summary>
    /// Object descriptions tagged with slave node id and object index; null until FindObjList runs,
    /// and replaced each time the Parameters tab is selected.
    /// </summary>
    private List<MyObj> ListFindObj;
    /// <summary>
    /// Each write or upload assigns a new instance here before sending, and ReceiveData polls
    /// through whatever instance was assigned last, so it must be set before ReceiveData runs.
    /// </summary>
    private ECATCommunication ECATComm;
    /// <summary>
    /// Cell positions in treeList_Parameter rows: node id, index text in the form "0x6040:000",
    /// object name, flags text, data type name and value text.
    /// </summary>
    private static readonly int PARA_NODE_ID = 0;
    private static readonly int PARA_INDEX = 1;
    private static readonly int PARA_NAME = 2;
    private static readonly int PARA_FLAG = 3;
    private static readonly int PARA_TYPE = 4;
    private static readonly int PARA_VALUE = 5;
    private IContainer components;
    private TabPage tabPage_IOMapping;
    private TableLayoutPanel tableLayoutPanel2;
    private TreeList treeList_MasterIOMapping;
    private TreeListColumn treeList_Name;
    private TreeListColumn treeList_Datatype;
    private TreeListColumn treeList_Offset;
    private TreeListColumn treeList_Size;
    private TreeListColumn treeList_Symbol;
    private TreeListColumn treeList_Comment;
    private Label lb_Variable;
    private TabPage tabPage_General;
    private TableLayoutPanel tableLayoutPanel1;
    /// <summary>
    /// Values packed into each tree node follow this column order; CreateParameterTreeList, the
    /// edit handler and the packet builders all read cells by these positions, so the order must
    /// match the column list built in InitializeComponent.
    /// </summary>
    private Panel panel1;
    /// <summary>
    /// The text editor is hidden, so the user picks one of the four resource-defined items rather
    /// than typing; every text change is written to CycleTimeUs straight away by the TextChanged
    /// handler.
    /// </summary>
    private ComboBoxEdit comboBoxCycleTime;
    private Label lb_General;
    private Label lb_ShowLocation;
    private Label lb_Location;
    private Label lb_UnitName;
    private Label lb_ShowModelName;
    private Label lb_CycTime;
    private Label lb_ModelName;
    private TextBox tB_UnitName;
    private TabControl tabControl;
    private NWForm NwForm;
    /// <summary>
    /// The master node shown on the General tab; its CycleTimeUs is read when the tab is shown and
    /// written by Save and by the combo box handler.
    /// </summary>
    private NodeECAT NodeECAT;
    private Infralution.Localization.CultureManager cultureManager1;
    private TabPage tabPage_Para;
    private TableLayoutPanel tableLayoutPanel4;
    private TableLayoutPanel tableLayoutPanel3;
    private TreeList treeList_Parameter;
    private TreeListColumn treeList_ParaNodeID;
    private TreeListColumn treeList_ParaIndex;
    private TreeListColumn treeList_ParaName;
    private TreeListColumn treeList_ParaFlags;
    private TreeListColumn treeList_ParaType;
    private TreeListColumn treeList_ParaValue;
    private TableLayoutPanel tableLayoutPanel5;
    private SimpleButton btnParaDownloadAll;
    private SimpleButton btnParaUpload;
    /// <summary>
    /// Each caller closes the wait form only after ReceiveData returns, so the "Success" or
    /// "Timeout" box that ReceiveData shows appears while the wait form is still up.
    /// </summary>
    private SplashScreenManager splashScreenManager;

    /// <summary>
    /// Rows appear in the order GetAllSlavesParaData returns the objects; the two buttons are
    /// enabled only when there is at least one row, because both act on table rows.
    /// </summary>
    private void CreateParameterTreeList()
    {
      MyLogger.Trace(NodeProtocol.ECAT, "");
      List<SlaveParaInfo> slavesParaDataList = new List<SlaveParaInfo>();
      this.GetAllSlavesParaData(slavesParaDataList);
      if (slavesParaDataList.Count == 0)
      {
        this.btnParaUpload.Enabled = false;
        this.btnParaDownloadAll.Enabled = false;
      }
      else
      {
        this.btnParaUpload.Enabled = true;
        this.btnParaDownloadAll.Enabled = true;
      }
      // The table is rebuilt from the stored node values every time, so a value written to a node
      // only shows up after this runs.
      this.treeList_Parameter.ClearNodes();
      foreach (SlaveParaInfo slaveParaInfo in slavesParaDataList)
      {
        uint index = slaveParaInfo.Index;
        uint subIndex = slaveParaInfo.SunIndex;
        string dataType = slaveParaInfo.DataType;
        string value = slaveParaInfo.Value;
        // A missing value shows as "-", the marker that the edit handler and Download All treat as
        // "no input", so rows with it are never written to the device.
        if (string.IsNullOrWhiteSpace(value))
          value = "-";
        // Find returns null when no object matches the node and index, and reading strName then
        // throws. ListFindObj has to be filled by FindObjList first, as the tab-change handler
        // does.
        MyObj myObj = this.ListFindObj.Find(x =>
        {
          if (x.index == index)
            return x.nodeID == slaveParaInfo.NodeId;
          return false;
        });
        string strName = myObj.strName;
        string strFlags = myObj.strFlags;
        // Index and subIndex are shown in uppercase hex, and the subIndex is padded to three
        // digits: index 0x6040 with subIndex 2 becomes "0x6040:002". Convert.ToUInt32 with base 16
        // accepts the "0x" prefix when the handlers split this text at ':'.
        this.treeList_Parameter.AppendNode(new object[6]
        {
          slaveParaInfo.NodeId,
          "0x" + Convert.ToString(index, 16).ToUpper() + ":" + Convert.ToString(subIndex, 16).ToUpper().PadLeft(3, '0'),
          strName,
          strFlags,
          dataType,
          value
        }, null);
      }
    }

    /// <summary>
    /// ListFindObj is rebuilt from scratch, so descriptions always match the slaves that exist at
    /// the moment the tab is opened.
    /// </summary>
    private void FindObjList()
    {
      List<SlaveParaInfo> slavesParaDataList = new List<SlaveParaInfo>();
      this.GetAllSlavesParaData(slavesParaDataList);
      // Assigning a new list drops the descriptions of slaves removed since the last call.
      this.ListFindObj = new List<MyObj>();
      foreach (SlaveParaInfo slave in slavesParaDataList)
      {
        // Object descriptions are loaded once per slave node, because every parameter of a node
        // shares the same description database.
        if (!this.ListFindObj.Exists(new Predicate<MyObj>((x) =>
        {
          return x.nodeID == slave.NodeId;
        })))
          this.GetListFindObj(slave);
      }
    }

    /// <summary>
    /// Opens the slave's ESI database at info.dbPath, reads every object, and appends one MyObj per
    /// object that has an Index, tagged with info.NodeId so that lookups can tell apart slaves that
    /// share index numbers.
    /// </summary>
    private void GetListFindObj(SlaveParaInfo info)
    {
      List<Obledex.ESIPaser.EntityDataModel.ObjectType> objectList = new Obledex.ESIPaser.EntityController.ModelEsiOperator(info.dbPath, Obledex.ESIPaser.EntityController.RepositoryFactory.DbName.Base, null, true).GetObjectList();
      foreach (Obledex.ESIPaser.EntityDataModel.ObjectType objectType in objectList)
      {
        MyObj myObj = new MyObj();
        // Objects with an empty Index are skipped, and reading goes on with the next one. A
        // non-decimal Index makes int.Parse throw.
        int index = string.IsNullOrWhiteSpace(objectType.Index) ? -1 : int.Parse(objectType.Index);
        if (index == -1)
          continue;
        myObj.index = index;
        // Only the first name entry is used; an object with no name entries makes FirstOrDefault
        // return null and this line throw.
        myObj.strName = Enumerable.FirstOrDefault<Obledex.ESIPaser.EntityDataModel.ObjectType_Name>(objectType.ObjectType_Name).Name;
        myObj.strFlag_Access = objectType.Flags_Access;
        myObj.strFlag_PdoMapping = objectType.Flags_PdoMapping;
        // When the mapping flag contains none of N, TR, T or R, the direction part stays empty and
        // the flags text starts directly with "(", for example "(rw,rw,rw)".
        string pdoFlags = string.Empty;
        // The order of the checks matters: "TR" has to be tested before the single "T" and "R", or
        // a two-way mapping would show only one direction.
        if (myObj.strFlag_PdoMapping.Contains("N"))
          pdoFlags = "-- --";
        else if (myObj.strFlag_PdoMapping.Contains("TR"))
          pdoFlags = "RX TX";
        else if (myObj.strFlag_PdoMapping.Contains("T"))
          pdoFlags = "-- TX";
        else if (myObj.strFlag_PdoMapping.Contains("R"))
          pdoFlags = "RX --";
        // Flags are built as the PDO direction followed by the same access flag three times, for
        // example "RX TX(rw,rw,rw)". IsReadOnly parses this exact layout.
        string flags = pdoFlags + "(" + myObj.strFlag_Access + "," + myObj.strFlag_Access + "," + myObj.strFlag_Access + ")";
        myObj.strFlags = flags;
        myObj.nodeID = info.NodeId;
        this.ListFindObj.Add(myObj);
      }
    }

    /// <summary>
    /// Adds to the caller's list rather than replacing it, one entry per monitored object of every
    /// non-master node, walking nodes in the order GetAllNodeId yields them.
    /// </summary>
    private void GetAllSlavesParaData(List<SlaveParaInfo> slavesParaDataList)
    {
      BaseOperator @operator = ProjectInfo.GetOperator();
      foreach (int nodeID in @operator.GetAllNodeId())
      {
        NodeInfo node = @operator.GetNode(nodeID);
        if (!node.IsMaster)
        {
          // Every non-master node is cast to NodeECAT; a slave whose NodeBase is another type
          // makes this throw.
          NodeECAT nodeBase = (NodeECAT) node.NodeBase;
          foreach (NodeECAT.ObjParameter objectMonitor in nodeBase.GetObjectMonitorList())
          {
            SlaveParaInfo slaveParaInfo = new SlaveParaInfo();
            slaveParaInfo.Index = objectMonitor.Index;
            slaveParaInfo.SunIndex = objectMonitor.SunIndex;
            slaveParaInfo.DataType = objectMonitor.DataType;
            slaveParaInfo.Value = objectMonitor.Value;
            slaveParaInfo.NodeId = nodeBase.NodeId.Value;
            // The ESI database is found through an ini in the project folder named "~" plus the
            // slave's CPU module CreateTime, so slaves under the same CPU module resolve to the
            // same database path.
            string path = ProjectInfo.ProjectPath + "\\~" + node.CpuModule.CreateTime + ".ini";
            slaveParaInfo.dbPath = ProjectInfo.GetEcatDbPath(path);
            slavesParaDataList.Add(slaveParaInfo);
          }
        }
      }
    }

    private void treeList_Parameter_CellValueChanged(object sender, CellValueChangedEventArgs e)
    {
      MyLogger.Trace(NodeProtocol.ECAT, "");
      // Setting a cell through SetValueIntoParameter raises this event again with "-", and that
      // value falls into the no-op branch, so resetting a cell does not recurse.
      string inputValue = e.Value.ToString();
      if (inputValue == "-")
      {
        MyLogger.Debug(NodeProtocol.ECAT, "Input data = - ");
      }
      else
      {
        MyLogger.Debug(NodeProtocol.ECAT, "Input data = " + inputValue);
        // The index cell is split at ':'; for "0x6040:002" the two halves parse as hex to 24640
        // and 2.
        string indexText = e.Node.GetValue(MasterConfigForm.PARA_INDEX).ToString();
        uint index = Convert.ToUInt32(indexText.Split(':')[0], 16);
        uint subIndex = Convert.ToUInt32(indexText.Split(':')[1], 16);
        MyLogger.Debug(NodeProtocol.ECAT, "index = " + index.ToString() + ", subIndex = " + subIndex.ToString());
        // Rows whose flags mark them read-only are reset to "-" on the node and in the cell, and
        // nothing is sent.
        if (this.IsReadOnly(e.Node.GetValue(MasterConfigForm.PARA_FLAG).ToString()))
        {
          MyLogger.Debug(NodeProtocol.ECAT, "Input data is read-only");
          // The cell holds the node id as a boxed uint, so this unboxing cast relies on
          // SlaveParaInfo.NodeId being uint.
          this.SetValueIntoParameter(e.Node, (uint) e.Node.GetValue(MasterConfigForm.PARA_NODE_ID), index, subIndex, "-");
          XtraMessageBox.Show(MultiLanguage.GetString("ECATSlave", "ParaReadOnly"), "ECAT Builder", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }
        else
        {
          string dataType = e.Node.GetValue(MasterConfigForm.PARA_TYPE).ToString();
          MyLogger.Debug(NodeProtocol.ECAT, "dataType = " + dataType);
          byte[] valueArray = null;
          // Invalid input resets the cell to "-" without a message box, so the user sees only the
          // cleared value.
          if (!this.ValidParaDataAndToByteArray(inputValue, index, subIndex, dataType, ref valueArray))
          {
            this.SetValueIntoParameter(e.Node, (uint) e.Node.GetValue(MasterConfigForm.PARA_NODE_ID), index, subIndex, "-");
          }
          else
          {
            // From here the UI thread blocks on device traffic, so the wait form is shown first
            // and closed on every branch below.
            this.splashScreenManager.ShowWaitForm();
            this.splashScreenManager.SetWaitFormDescription(MultiLanguage.GetString("ECATSlave", "Tran") + "...");
            this.ECATComm = new ECATCommunication();
            // Command 2 is used for writes in both write paths, and 1 for reads in
            // CreateUploadParaData.
            ushort command = 2;
            // A write sends a single record for this one cell; ReceiveData still checks the status
            // of every returned row.
            byte[] paraPacket = this.CreateParaPacket((uint) e.Node.GetValue(MasterConfigForm.PARA_NODE_ID), index, subIndex, dataType, command, valueArray);
            string errorMsg = string.Empty;
            if (!this.ECATComm.DownloadParameter(paraPacket, ref errorMsg))
            {
              MyLogger.Debug(NodeProtocol.ECAT, "write para download fail");
              this.splashScreenManager.CloseWaitForm();
              this.SetValueIntoParameter(e.Node, (uint) e.Node.GetValue(MasterConfigForm.PARA_NODE_ID), index, subIndex, "-");
              XtraMessageBox.Show(MultiLanguage.GetString("ECATSlave", "TransPara") + ": " + errorMsg, "ECAT Builder", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            else
            {
              // Timing starts only after the request has been accepted, so the time spent sending
              // does not count against the reply budget.
              this.sw.Restart();
              this.total = 0L;
              errorMsg = string.Empty;
              if (!this.ReceiveData(ref errorMsg))
              {
                MyLogger.Debug(NodeProtocol.ECAT, "read the write status fail");
                this.splashScreenManager.CloseWaitForm();
                this.SetValueIntoParameter(e.Node, (uint) e.Node.GetValue(MasterConfigForm.PARA_NODE_ID), index, subIndex, "-");
                XtraMessageBox.Show(errorMsg, "ECAT Builder", MessageBoxButtons.OK, MessageBoxIcon.Hand);
              }
              else
              {
                this.splashScreenManager.CloseWaitForm();
                // The node's stored value is only overwritten after the status poll reports
                // success.
                NodeECAT nodeEcatFromNodeId = this.GetNodeECATFromNodeId((uint) e.Node.GetValue(MasterConfigForm.PARA_NODE_ID));
                // On success the typed text, not the value read back from the device, is stored on
                // the node.
                nodeEcatFromNodeId.InsertValue(index, subIndex, inputValue);
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Validates every editable row, joins one write record per valid row into a single packet,
    /// sends it once and waits for the replies. On success the table is rebuilt to show the values
    /// that the replies stored on the nodes.
    /// </summary>
    private void btnParaDownloadAll_Click(object sender, EventArgs e)
    {
      MyLogger.Trace(NodeProtocol.ECAT, "");
      List<byte> byteList = new List<byte>();
      // Rows are appended without a parent, so the top-level Nodes collection holds every row.
      foreach (TreeListNode node in this.treeList_Parameter.Nodes)
      {
        string value = node.GetValue(MasterConfigForm.PARA_VALUE).ToString();
        // Cells showing "-" or flagged read-only are skipped, and failing values are reset to "-".
        // If nothing remains, the method returns before any communication.
        if (value == "-")
        {
          MyLogger.Debug(NodeProtocol.ECAT, "Input data = - ");
        }
        else
        {
          string flags = node.GetValue(MasterConfigForm.PARA_FLAG).ToString();
          if (this.IsReadOnly(flags))
          {
            MyLogger.Debug(NodeProtocol.ECAT, "Input data is readonly ");
          }
          else
          {
            MyLogger.Debug(NodeProtocol.ECAT, "Input data = " + value);
            string indexText = node.GetValue(MasterConfigForm.PARA_INDEX).ToString();
            uint index = Convert.ToUInt32(indexText.Split(':')[0], 16);
            uint subIndex = Convert.ToUInt32(indexText.Split(':')[1], 16);
            MyLogger.Debug(NodeProtocol.ECAT, "index = " + index.ToString() + ", subIndex = " + subIndex.ToString());
            string dataType = node.GetValue(MasterConfigForm.PARA_TYPE).ToString();
            MyLogger.Debug(NodeProtocol.ECAT, "dataType = " + dataType);
            byte[] valueArray = null;
            if (!this.ValidParaDataAndToByteArray(value, index, subIndex, dataType, ref valueArray))
            {
              this.SetValueIntoParameter(node, (uint) node.GetValue(MasterConfigForm.PARA_NODE_ID), index, subIndex, "-");
            }
            else
            {
              ushort command = 2;
              // Records are appended in row order; ReceiveData relies on the reply holding whole
              // records, not on their order.
              byteList = byteList.Concat<byte>(this.CreateParaPacket((uint) node.GetValue(MasterConfigForm.PARA_NODE_ID), index, subIndex, dataType, command, valueArray)).ToList<byte>();
            }
          }
        }
      }
      if (byteList.Count == 0)
        return;
      byte[] packet = byteList.ToArray();
      this.splashScreenManager.ShowWaitForm();
      this.splashScreenManager.SetWaitFormDescription(MultiLanguage.GetString("ECATSlave", "Tran") + "...");
      this.ECATComm = new ECATCommunication();
      string errorMsg = string.Empty;
      if (!this.ECATComm.DownloadParameter(packet, ref errorMsg))
      {
        this.splashScreenManager.CloseWaitForm();
        MyLogger.Debug(NodeProtocol.ECAT, MultiLanguage.GetString("ECATSlave", "DownloadPara") + ": " + errorMsg);
        XtraMessageBox.Show(MultiLanguage.GetString("ECATSlave", "DownloadPara") + ": " + errorMsg, "ECAT Builder", MessageBoxButtons.OK, MessageBoxIcon.Hand);
      }
      else
      {
        this.sw.Restart();
        this.total = 0L;
        errorMsg = string.Empty;
        if (!this.ReceiveData(ref errorMsg))
        {
          MyLogger.Debug(NodeProtocol.ECAT, "ReceiveData() fail");
          this.splashScreenManager.CloseWaitForm();
          XtraMessageBox.Show(errorMsg, "ECAT Builder", MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }
        else
        {
          this.splashScreenManager.CloseWaitForm();
          // The rebuild replaces what the user typed with the values UploadDataConvertToParaList
          // stored, or "?" for any row that failed.
          this.CreateParameterTreeList();
        }
      }
    }

    /// <summary>
    /// Reads the current value of every row from the device: the read batch is sent, replies are
    /// polled, and the table is rebuilt from the values the replies stored on the slave nodes.
    /// </summary>
    private void btnParaUpload_Click(object sender, EventArgs e)
    {
      MyLogger.Trace(NodeProtocol.ECAT, "");
      // A fresh communication object is created before ParameterDownload, which sends through this
      // field.
      this.ECATComm = new ECATCommunication();
      this.splashScreenManager.ShowWaitForm();
      string errorMsg = string.Empty;
      if (!this.ParameterDownload(ref errorMsg))
      {
        this.splashScreenManager.CloseWaitForm();
        XtraMessageBox.Show(errorMsg, "ECAT Builder", MessageBoxButtons.OK, MessageBoxIcon.Hand);
      }
      else
      {
        this.sw.Restart();
        this.total = 0L;
        errorMsg = string.Empty;
        if (!this.ReceiveData(ref errorMsg))
        {
          MyLogger.Debug(NodeProtocol.ECAT, "ReceiveData() fail");
          this.splashScreenManager.CloseWaitForm();
          XtraMessageBox.Show(errorMsg, "ECAT Builder", MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }
        else
        {
          this.splashScreenManager.CloseWaitForm();
          this.CreateParameterTreeList();
        }
      }
    }

    /// <summary>
    /// Despite its name, this sends the read-request batch; the values come back through
    /// ReceiveData.
    /// </summary>
    private bool ParameterDownload(ref string errorMsg)
    {
      errorMsg = string.Empty;
      // An empty table gives an empty packet, which is still passed to DownloadParameter.
      byte[] packet = this.CreateUploadParaData().ToArray();
      if (this.ECATComm.DownloadParameter(packet, ref errorMsg))
        return true;
      MyLogger.Debug(NodeProtocol.ECAT, MultiLanguage.GetString("ECATSlave", "DownloadPara") + ": " + errorMsg);
      // The returned message gets the localized "download parameter" prefix for the caller's
      // message box, while the log keeps the same text.
      errorMsg = MultiLanguage.GetString("ECATSlave", "DownloadPara") + ": " + errorMsg;
      return false;
    }

    /// <summary>
    /// No row is filtered, so read-only rows and rows showing "-" are requested too; each record
    /// uses command 1 and the row's own node id, index and data type.
    /// </summary>
    private List<byte> CreateUploadParaData()
    {
      List<byte> byteList = new List<byte>();
      foreach (TreeListNode node in this.treeList_Parameter.Nodes)
      {
        string indexText = node.GetValue(MasterConfigForm.PARA_INDEX).ToString();
        uint index = Convert.ToUInt32(indexText.Split(':')[0], 16);
        uint subIndex = Convert.ToUInt32(indexText.Split(':')[1], 16);
        MyLogger.Debug(NodeProtocol.ECAT, "index = " + index.ToString() + ", subIndex = " + subIndex.ToString());
        string dataTypeStr = node.GetValue(MasterConfigForm.PARA_TYPE).ToString();
        MyLogger.Debug(NodeProtocol.ECAT, "dataType = " + dataTypeStr);
        ushort command = 1;
        // A read request carries a zero-filled 16-byte value field.
        byte[] valueArray = new byte[16];
        byteList = byteList.Concat<byte>(this.CreateParaPacket((uint) node.GetValue(MasterConfigForm.PARA_NODE_ID), index, subIndex, dataTypeStr, command, valueArray)).ToList<byte>();
      }
      return byteList;
    }

    private bool ValidParaDataAndToByteArray(string value, uint index, uint subIndex, string dataType, ref byte[] valueArray)
    {
      // The library check of the text format runs first; only text that passes it reaches the hex
      // or decimal conversion below.
      if (!Obledex.ESIPaser.Utility.CheckParameterInputData(value))
      {
        MyLogger.Debug(NodeProtocol.ECAT, "Input data format not match, data = " + value);
        return false;
      }
      // A value containing '#' is taken as hexadecimal written with a three-character prefix; the
      // prefix is replaced with "0x". Any other value must parse as an unsigned decimal and is
      // turned into uppercase hex, for example "255" becomes "FF".
      if (Enumerable.Contains<char>(value, '#'))
      {
        MyLogger.Debug(NodeProtocol.ECAT, "value.Contains('#')");
        // Everything before the fourth character is dropped, so an input such as "16#1F" becomes
        // "1F" and then "0x1F".
        value = value.Substring(3);
        value = "0x" + value;
      }
      else
      {
        ulong result;
        // A decimal outside the ulong range, or one with a sign, fails TryParse and leaves the
        // cell to be reset by the caller.
        if (!ulong.TryParse(value, out result))
        {
          MyLogger.Debug(NodeProtocol.ECAT, "Parse data fail, data = " + value);
          return false;
        }
        value = result.ToString("X");
      }
      // A null or empty result means the value could not be converted for this data type, and the
      // cell is reset to "-".
      valueArray = Obledex.ESIPaser.Utility.ReverseByteArray(value, dataType);
      if (valueArray == null || valueArray.Length == 0)
      {
        MyLogger.Debug(NodeProtocol.ECAT, "Utility.ReverseByteArray(value, dataType) exception, value = " + value + ", dataType = " + dataType);
        return false;
      }
      MyLogger.Debug(NodeProtocol.ECAT, "valueArray = " + BitConverter.ToString(valueArray));
      return true;
    }

    /// <summary>
    /// Updates the cell, the slave node's stored value and the project's modified flag together, so
    /// the display and the model stay in sync.
    /// </summary>
    private void SetValueIntoParameter(TreeListNode node, uint nodeId, uint index, uint subIndex, string str)
    {
      NodeECAT nodeEcatFromNodeId = this.GetNodeECATFromNodeId(nodeId);
      node.SetValue(MasterConfigForm.PARA_VALUE, str);
      nodeEcatFromNodeId.InsertValue(index, subIndex, str);
      // Marking the project as modified also covers resets to "-", because the stored node value
      // really changes.
      ProjectInfo.IsOperated = true;
    }

    /// <summary>
    /// Scans every node in turn and returns the first slave whose NodeId equals nodeId.
    /// </summary>
    private NodeECAT GetNodeECATFromNodeId(uint nodeId)
    {
      NodeECAT nodeEcat = null;
      foreach (int nodeId1 in ProjectInfo.GetOperator().GetAllNodeId())
      {
        NodeInfo node = ProjectInfo.GetOperator().GetNode(nodeId1);
        // The IsMaster test runs first, so the master's NodeBase is never cast to NodeECAT.
        if (!node.IsMaster && ((NodeECAT) node.NodeBase).NodeId.Value == nodeId)
        {
          nodeEcat = (NodeECAT) node.NodeBase;
          break;
        }
      }
      // Returns null when no slave has this id; callers dereference the result directly.
      if (nodeEcat == null)
        MyLogger.Error(NodeProtocol.ECAT, "");
      return nodeEcat;
    }

    /// <summary>
    /// Builds one fixed-size request record: node id, index and subIndex as byte-reversed 32-bit
    /// values, a 16-byte value field, the byte-reversed data type code, then command, flag and a
    /// zero status, each as 16 bits. Records are concatenated back to back for batch requests.
    /// </summary>
    private byte[] CreateParaPacket(uint nodeId, uint index, uint subIndex, string dataType, ushort command, byte[] valueArray)
    {
      MemoryStream memoryStream = new MemoryStream();
      BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
      // Fixed width of the value field in every record, for reads and writes alike.
      int dataLength = 16;
      // Written as the flag field in every record; no caller passes any other value.
      ushort flag = 1;
      binaryWriter.Write(DataHandling.ReverseBytes(nodeId));
      binaryWriter.Write(DataHandling.ReverseBytes(index));
      binaryWriter.Write(DataHandling.ReverseBytes(subIndex));
      // The value field is always 16 bytes; shorter arrays are zero-padded and longer ones are
      // truncated by Array.Resize.
      Array.Resize<byte>(ref valueArray, dataLength);
      binaryWriter.Write(valueArray);
      // The data type name from the table is turned into a numeric code by the ESI library before
      // its bytes are reversed.
      binaryWriter.Write(DataHandling.ReverseBytes(Obledex.ESIPaser.Utility.IsBasedDataType(dataType)));
      // command, flag and the trailing status are written in the writer's native order with no
      // ReverseBytes, unlike the fields above them.
      binaryWriter.Write(command);
      binaryWriter.Write(flag);
      ushort num = 0;
      binaryWriter.Write(num);
      binaryWriter.Close();
      memoryStream.Close();
      // MemoryStream.ToArray still returns the written bytes after Close, so the buffer can be
      // taken after the streams are closed.
      return memoryStream.ToArray();
    }

    /// <summary>
    /// Fetches one batch of reply records, stores each decoded value on its slave node, then
    /// decides from the status column whether the operation succeeded, failed, timed out or must be
    /// polled again.
    /// </summary>
    private bool ReceiveData(ref string errorMsg)
    {
      MyLogger.Trace(NodeProtocol.ECAT, "");
      errorMsg = string.Empty;
      byte[] data = null;
      ulong parameterNum = 0;
      // parameterNum comes from this round's reply and sets the time budget for the checks below.
      if (!this.ECATComm.UploadParaData(ref data, ref parameterNum, ref errorMsg))
      {
        MyLogger.Debug(NodeProtocol.ECAT, MultiLanguage.GetString("ECATSlave", "UploadPara") + ": " + errorMsg);
        errorMsg = MultiLanguage.GetString("ECATSlave", "UploadPara") + ": " + errorMsg;
        return false;
      }
      // The reply must be a whole number of fixed-size parameter records; SeperateData copies
      // exactly ONE_PARAMETER_DATA_LENGTH bytes per record and would throw on a short tail.
      if (data.Length % ECATCommunication.ONE_PARAMETER_DATA_LENGTH != 0L)
      {
        errorMsg = "Data length is not correct";
        MyLogger.Debug(NodeProtocol.ECAT, MultiLanguage.GetString("ECATSlave", "ResolvePara") + ": " + errorMsg);
        errorMsg = MultiLanguage.GetString("ECATSlave", "ResolvePara") + ": " + errorMsg;
        return false;
      }
      MyLogger.Debug(NodeProtocol.ECAT, "parameterNum = " + parameterNum);
      // Parsing has side effects: each record's value is written onto its slave node before any
      // status is judged, and this happens on every retry round too.
      List<Tuple<ushort, uint, uint>> paraList = this.UploadDataConvertToParaList(data);
      // total only grows between rounds; callers must reset both sw and total before the first
      // call, or the earlier operation's time counts against this one.
      this.total += this.sw.ElapsedMilliseconds;
      // A status of 0 on every returned row means the whole batch succeeded. An empty reply also
      // lands here, because Exists is false on an empty list.
      if (!paraList.Exists(s => s.Item1 != 0))
      {
        MyLogger.Debug(NodeProtocol.ECAT, "all status = 0");
        MessageBox.Show("Success");
        return true;
      }
      MyLogger.Debug(NodeProtocol.ECAT, "total = " + this.total);
      // No row reports status 1 and the time budget of 3000 ms per parameter is not yet used up: a
      // non-zero status that is not 1 is an error: the call returns false with "Error" as its
      // message, which the caller shows.
      if (!paraList.Exists(s => s.Item1 == 1) && this.total < (long) parameterNum * 3000L)
      {
        MyLogger.Debug(NodeProtocol.ECAT, "timeout");
        errorMsg = "Error";
        return false;
      }
      // Once the accumulated time exceeds parameterNum × 3000 ms the wait stops, for example 4
      // parameters give a 12000 ms limit. The timeout is reported by a message box, yet the method
      // still returns true.
      if (this.total > (long) parameterNum * 3000L)
      {
        MyLogger.Debug(NodeProtocol.ECAT, "timeout");
        MessageBox.Show("Timeout");
        return true;
      }
      // Some row is still pending (status 1) inside the time budget, so the method polls again by
      // recursion. The stopwatch restarts each round while total keeps growing, so total is the
      // sum of the rounds; the retry's own error text is dropped.
      MyLogger.Debug(NodeProtocol.ECAT, "no timeout, receive again!");
      // When total equals the limit exactly, neither test above matches, so one more round runs
      // even though no time is left.
      string retryErrorMsg = string.Empty;
      this.sw.Restart();
      return this.ReceiveData(ref retryErrorMsg);
    }

    /// <summary>
    /// Returns one (status, raw index, raw subIndex) tuple per record; index and subIndex stay in
    /// wire order in the tuple, and ReceiveData reads only the status.
    /// </summary>
    private List<Tuple<ushort, uint, uint>> UploadDataConvertToParaList(byte[] realData)
    {
      List<Tuple<ushort, uint, uint>> tupleList = new List<Tuple<ushort, uint, uint>>();
      foreach (byte[] buffer in this.SeperateData(realData))
      {
        MemoryStream input = new MemoryStream(buffer);
        BinaryReader binaryReader = new BinaryReader(input);
        // Fields are read raw and then byte-reversed below to match the order CreateParaPacket
        // wrote. The status is kept unreversed, and the checks against 0 and 1 in ReceiveData rely
        // on that.
        uint rawNodeId = binaryReader.ReadUInt32();
        uint rawIndex = binaryReader.ReadUInt32();
        uint rawSubIndex = binaryReader.ReadUInt32();
        byte[] data = binaryReader.ReadBytes(16);
        ushort rawDataType = binaryReader.ReadUInt16();
        ushort command = binaryReader.ReadUInt16();
        ushort status = binaryReader.ReadUInt16();
        tupleList.Add(new Tuple<ushort, uint, uint>(status, rawIndex, rawSubIndex));
        MyLogger.Debug(NodeProtocol.ECAT, "***   Parse rceive data   ***");
        MyLogger.Debug(NodeProtocol.ECAT, "nodeID = " + DataHandling.ReverseBytes(rawNodeId));
        MyLogger.Debug(NodeProtocol.ECAT, "index = " + DataHandling.ReverseBytes(rawIndex));
        MyLogger.Debug(NodeProtocol.ECAT, "subIndex = " + DataHandling.ReverseBytes(rawSubIndex));
        MyLogger.Debug(NodeProtocol.ECAT, "data = " + BitConverter.ToString(data));
        MyLogger.Debug(NodeProtocol.ECAT, "dataType = " + rawDataType);
        MyLogger.Debug(NodeProtocol.ECAT, "command = " + command);
        MyLogger.Debug(NodeProtocol.ECAT, "status = " + status);
        MyLogger.Debug(NodeProtocol.ECAT, "***   Parse rceive data   ***");
        // Only a status of exactly 0 counts as success; a pending row with status 1 is stored as
        // "?" until a later round brings its value.
        bool isSuccess = status == 0;
        int dataLengthfromData = 0;
        string str = "?";
        uint nodeId = DataHandling.ReverseBytes(rawNodeId);
        uint index = DataHandling.ReverseBytes(rawIndex);
        uint subIndex = DataHandling.ReverseBytes(rawSubIndex);
        // Only successful rows are decoded; a failed row, or a data type with length 0, stores "?"
        // as the node's value.
        if (isSuccess)
        {
          ushort dataType = DataHandling.ReverseBytes(rawDataType);
          // A data type code that the library does not know gives length 0, so the value stays
          // "?".
          dataLengthfromData = Obledex.ESIPaser.Utility.DataLengthByDataType(dataType);
          MyLogger.Debug(NodeProtocol.ECAT, " Utility.DataLengthByDataType(dataType): " + dataLengthfromData);
          if (dataLengthfromData != 0)
          {
            // Only the first dataLengthfromData bytes of the 16-byte field carry the value; the
            // library reverses them into display order.
            byte[] hex = Obledex.ESIPaser.Utility.ReverseByteArray(dataLengthfromData, data);
            MyLogger.Debug(NodeProtocol.ECAT, "Utility.ReverseByteArray: " + BitConverter.ToString(hex));
            // The bytes become a plain hex string, for example 03-E8 becomes "03E8", which
            // HexDatatoDec turns into decimal text for the given type, here "1000" for an unsigned
            // type.
            str = BitConverter.ToString(hex).Replace("-", "");
            string datatype = Obledex.ESIPaser.Utility.ConvertDatatypeFromUshortToString(dataType);
            MyLogger.Debug(NodeProtocol.ECAT, "value: " + str);
            MyLogger.Debug(NodeProtocol.ECAT, " Utility.ConvertDatatypeFromUshortToString(dataType): " + datatype);
            str = Obledex.ESIPaser.Utility.HexDatatoDec(str, datatype);
            if (string.IsNullOrEmpty(str))
            {
              MyLogger.Error(NodeProtocol.ECAT, "HexDatatoDec() exception");
              str = "?";
            }
            MyLogger.Debug(NodeProtocol.ECAT, "Utility.HexDatatoDec: " + str);
          }
        }
        // Every parsed record overwrites the stored value on its slave node, including failures,
        // which get "?". The table only shows this once CreateParameterTreeList rebuilds it.
        this.GetNodeECATFromNodeId(nodeId).InsertValue(index, subIndex, str);
      }
      return tupleList;
    }

    /// <summary>
    /// Splits the reply into consecutive ONE_PARAMETER_DATA_LENGTH-byte records; an empty reply
    /// gives an empty list, and ReceiveData checks the length beforehand so no tail remains.
    /// </summary>
    private List<byte[]> SeperateData(byte[] realData)
    {
      List<byte[]> numArrayList = new List<byte[]>();
      for (int sourceIndex = 0; sourceIndex < realData.Length; sourceIndex += (int) ECATCommunication.ONE_PARAMETER_DATA_LENGTH)
      {
        byte[] destinationArray = new byte[(int) ECATCommunication.ONE_PARAMETER_DATA_LENGTH];
        Array.Copy(realData, sourceIndex, destinationArray, 0L, ECATCommunication.ONE_PARAMETER_DATA_LENGTH);
        numArrayList.Add(destinationArray);
      }
      return numArrayList;
    }

    /// <summary>
    /// The flags text has the form "PDO(access,access,access)". The second comma-separated item is
    /// the first access entry with "(" attached, so "(ro" never equals "ro"; without "(" the row
    /// counts as read-only.
    /// </summary>
    private bool IsReadOnly(string flags)
    {
      int startIndex = flags.IndexOf('(');
      if (startIndex == -1)
        return true;
      // For "-- TX(ro,ro,ro)" the text from "(" is "(ro,ro,ro)", which splits into "(ro", "ro" and
      // "ro)", so item 1 is "ro" and the row is read-only; the comparison ignores case.
      string str = flags.Substring(startIndex).Split(',')[1];
      if (str.ToLower() == "ro")
        return true;
      return false;
    }

    public MasterConfigForm(NWForm nwForm, NodeECAT nodeECAT)
    {
      this.InitializeComponent();
      // The manager is replaced here with one that has no parent form; it overrides the one set up
      // in InitializeComponent.
      this.splashScreenManager = new SplashScreenManager(null, typeof (MyWaitForm), true, true);
      this.NwForm = nwForm;
      this.NodeECAT = nodeECAT;
      // Setting Text fires the TextChanged handler, which writes the same value back to
      // CycleTimeUs and marks the project as modified.
      this.comboBoxCycleTime.Text = this.NodeECAT.CycleTimeUs.ToString();
      // The model label shows the master name from the project's hardware configuration ini, or
      // the default module name.
      this.lb_ShowModelName.Text = EcatUtility.GetEcatMasterNameFromHwconfig();
    }

    /// <summary>
    /// Also wired to the form's Load event; the tab control starts at index 0, the General page, so
    /// on load only the cycle time text is refreshed.
    /// </summary>
    private void tabControl_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (this.tabControl.SelectedTab == this.tabPage_General)
      {
        this.comboBoxCycleTime.Text = this.NodeECAT.CycleTimeUs.ToString();
      }
      else
      {
        if (this.tabControl.SelectedTab == this.tabPage_IOMapping)
        {
          // The I/O mapping table is rebuilt on every visit, so it reflects the current
          // TagForIsp.IoMappingDic contents.
          this.MasterIOMappingTreeList();
          return;
        }
        if (this.tabControl.SelectedTab != this.tabPage_Para)
          return;
        // Descriptions must be loaded before the table is built, because CreateParameterTreeList
        // looks up names and flags in ListFindObj.
        this.FindObjList();
        this.CreateParameterTreeList();
      }
    }

    public void Save()
    {
      if (this.tabControl.InvokeRequired)
      {
        // Invoke blocks the calling thread until the UI thread has run Save.
        this.Invoke(new Action(() => this.Save()));
      }
      else
      {
        if (this.tabControl.SelectedTab != this.tabPage_General)
          return;
        // An empty cycle time falls back to 2000 µs. Only the General tab commits the value, and a
        // non-numeric entry makes uint.Parse throw.
        if (string.IsNullOrWhiteSpace(this.comboBoxCycleTime.Text))
          this.NodeECAT.CycleTimeUs = 2000U;
        else
          this.NodeECAT.CycleTimeUs = uint.Parse(this.comboBoxCycleTime.Text);
      }
    }

    /// <summary>
    /// Wired only to the General page's Leave event; Save itself checks which tab is selected at
    /// that moment and does nothing unless it is General.
    /// </summary>
    private void tabPage_Leave(object sender, EventArgs e)
    {
      this.Save();
    }

    public void MasterIOMappingTreeList()
    {
      if (this.treeList_MasterIOMapping.InvokeRequired)
      {
        this.Invoke(new Action(() => this.MasterIOMappingTreeList()));
      }
      else
      {
        this.treeList_MasterIOMapping.Nodes.Clear();
        // Reads every mapping entry of the project, across all slaves, from the shared dictionary.
        List<IOMappingInfo> list = TagForIsp.IoMappingDic.Values.ToList<IOMappingInfo>();
        // Entries are ordered by node id so that each slave's data occupies a contiguous range of
        // offsets.
        List<IOMappingInfo> txList = Enumerable.ToList<IOMappingInfo>(Enumerable.OrderBy<IOMappingInfo, uint>(Enumerable.Where<IOMappingInfo>(list, x => x.Type == Obledex.ESIPaser.PdoType.TxPdo), y => y.NodeID));
        // Inputs are listed before outputs, and each list gets its own offsets starting at 0.
        this.CreateMasterIOMappingTreeList(txList);
        List<IOMappingInfo> rxList = Enumerable.ToList<IOMappingInfo>(Enumerable.OrderBy<IOMappingInfo, uint>(Enumerable.Where<IOMappingInfo>(list, x => x.Type == Obledex.ESIPaser.PdoType.RxPdo), y => y.NodeID));
        this.CreateMasterIOMappingTreeList(rxList);
      }
    }

    private void CreateMasterIOMappingTreeList(List<IOMappingInfo> list)
    {
      if (this.treeList_MasterIOMapping.InvokeRequired)
      {
        this.Invoke(new Action(() => this.CreateMasterIOMappingTreeList(list)));
      }
      else
      {
        // Offsets run per list, so inputs (TxPdo) and outputs (RxPdo) each start at 0. Size is in
        // bytes as a float, so a 1-bit entry gives 0.125, as the slave's I/O mapping shows it.
        float offset = 0;
        foreach (IOMappingInfo iomappingInfo in list)
        {
          // Names combine device, node id and entry, for example "Drive[2].Statusword" for an
          // entry of node 2.
          string name = iomappingInfo.DeviceName + "[" + iomappingInfo.NodeID.ToString() + "]." + iomappingInfo.Name;
          string dataType = iomappingInfo.DataType;
          string direction = iomappingInfo.Type == Obledex.ESIPaser.PdoType.TxPdo ? "IN" : "OUT";
          float size = iomappingInfo.BitLen / 8f;
          string symbol = iomappingInfo.Symbol;
          string comment = iomappingInfo.Comment;
          this.treeList_MasterIOMapping.AppendNode(new object[6]
          {
            name,
            dataType,
            direction + ": " + offset.ToString(),
            size.ToString() + " bytes",
            symbol,
            comment
          }, null);
          // Offsets accumulate entry sizes in bytes: entries of 1, 1 and 16 bits get offsets 0,
          // 0.125 and 0.25.
          offset += size;
        }
      }
    }

    private void treeList_MasterIOMapping_CustomDrawNodeCell(object sender, CustomDrawNodeCellEventArgs e)
    {
      // Alternate rows get a gray background before the default painting; setting Handled stops
      // DevExpress from painting the cell a second time.
      if (e.Node.Id % 2 != 0)
      {
        Brush gainsboro = Brushes.Gainsboro;
        e.Graphics.FillRectangle(gainsboro, e.Bounds);
      }
      ((TreeList) sender).Painter.DefaultPaintHelper.DrawNodeCell(e);
      e.Handled = true;
    }

    private void textBox_CycTime_KeyPress(object sender, KeyPressEventArgs e)
    {
      char keyChar = e.KeyChar;
      if (char.IsDigit(keyChar) || char.IsControl(keyChar))
        return;
      e.Handled = true;
    }

    /// <summary>
    /// This fires on every text change, including the assignments in the constructor and on tab
    /// switch, so the project is marked modified even without user input. Empty text throws.
    /// </summary>
    private void comboBoxCycleTime_TextChanged(object sender, EventArgs e)
    {
      this.NodeECAT.CycleTimeUs = uint.Parse(this.comboBoxCycleTime.Text);
      ProjectInfo.IsOperated = true;
    }

    private void cultureManager1_UICultureChanged(CultureInfo newCulture)
    {
      CultureInfo uiCulture = Infralution.Localization.CultureManager.ApplicationUICulture;
    }

    /// <summary>
    /// Disposing components also disposes cultureManager1, which was created with this container.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && this.components != null)
        this.components.Dispose();
      base.Dispose(disposing);
    }

    /// <summary>
    /// Designer-style setup of the three tabs and their controls. In treeList_Parameter every
    /// column except Value has AllowEdit set to false, so only the Value cell can raise
    /// CellValueChanged from a user edit. Load is wired to the tab handler so that the General tab
    /// is filled when the form first appears.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof (MasterConfigForm));
      this.tabPage_IOMapping = new TabPage();
      this.tableLayoutPanel2 = new TableLayoutPanel();
      this.treeList_MasterIOMapping = new TreeList();
      this.treeList_Name = new TreeListColumn();
      this.treeList_Datatype = new TreeListColumn();
      this.treeList_Offset = new TreeListColumn();
      this.treeList_Size = new TreeListColumn();
      this.treeList_Symbol = new TreeListColumn();
      this.treeList_Comment = new TreeListColumn();
      this.lb_Variable = new Label();
      this.tabPage_General = new TabPage();
      this.tableLayoutPanel1 = new TableLayoutPanel();
      this.panel1 = new Panel();
      this.comboBoxCycleTime = new ComboBoxEdit();
      this.lb_General = new Label();
      this.lb_ShowLocation = new Label();
      this.lb_Location = new Label();
      this.lb_UnitName = new Label();
      this.lb_ShowModelName = new Label();
      this.lb_CycTime = new Label();
      this.lb_ModelName = new Label();
      this.tB_UnitName = new TextBox();
      this.tabControl = new TabControl();
      this.tabPage_Para = new TabPage();
      this.tableLayoutPanel4 = new TableLayoutPanel();
      this.tableLayoutPanel3 = new TableLayoutPanel();
      this.treeList_Parameter = new TreeList();
      this.treeList_ParaNodeID = new TreeListColumn();
      this.treeList_ParaIndex = new TreeListColumn();
      this.treeList_ParaName = new TreeListColumn();
      this.treeList_ParaFlags = new TreeListColumn();
      this.treeList_ParaType = new TreeListColumn();
      this.treeList_ParaValue = new TreeListColumn();
      this.tableLayoutPanel5 = new TableLayoutPanel();
      this.btnParaDownloadAll = new SimpleButton();
      this.btnParaUpload = new SimpleButton();
      this.cultureManager1 = new Infralution.Localization.CultureManager(this.components);
      this.splashScreenManager = new SplashScreenManager(this, typeof (MyWaitForm), true, true);
      this.tabPage_IOMapping.SuspendLayout();
      this.tableLayoutPanel2.SuspendLayout();
      this.treeList_MasterIOMapping.BeginInit();
      this.tabPage_General.SuspendLayout();
      this.tableLayoutPanel1.SuspendLayout();
      this.panel1.SuspendLayout();
      this.comboBoxCycleTime.Properties.BeginInit();
      this.tabControl.SuspendLayout();
      this.tabPage_Para.SuspendLayout();
      this.tableLayoutPanel4.SuspendLayout();
      this.tableLayoutPanel3.SuspendLayout();
      this.treeList_Parameter.BeginInit();
      this.tableLayoutPanel5.SuspendLayout();
      this.SuspendLayout();
      this.tabPage_IOMapping.Controls.Add(this.tableLayoutPanel2);
      componentResourceManager.ApplyResources(this.tabPage_IOMapping, "tabPage_IOMapping");
      this.tabPage_IOMapping.Name = "tabPage_IOMapping";
      this.tabPage_IOMapping.UseVisualStyleBackColor = true;
      componentResourceManager.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
      this.tableLayoutPanel2.Controls.Add(this.treeList_MasterIOMapping, 1, 1);
      this.tableLayoutPanel2.Controls.Add(this.lb_Variable, 1, 0);
      this.tableLayoutPanel2.Name = "tableLayoutPanel2";
      this.treeList_MasterIOMapping.Columns.AddRange(new TreeListColumn[6]
      {
        this.treeList_Name,
        this.treeList_Datatype,
        this.treeList_Offset,
        this.treeList_Size,
        this.treeList_Symbol,
        this.treeList_Comment
      });
      componentResourceManager.ApplyResources(this.treeList_MasterIOMapping, "treeList_MasterIOMapping");
      this.treeList_MasterIOMapping.Name = "treeList_MasterIOMapping";
      this.treeList_MasterIOMapping.CustomDrawNodeCell += new CustomDrawNodeCellEventHandler(this.treeList_MasterIOMapping_CustomDrawNodeCell);
      componentResourceManager.ApplyResources(this.treeList_Name, "treeList_Name");
      this.treeList_Name.FieldName = "Name";
      this.treeList_Name.Name = "treeList_Name";
      this.treeList_Name.OptionsColumn.AllowEdit = false;
      this.treeList_Name.OptionsColumn.AllowSort = false;
      componentResourceManager.ApplyResources(this.treeList_Datatype, "treeList_Datatype");
      this.treeList_Datatype.FieldName = "Data Type";
      this.treeList_Datatype.Name = "treeList_Datatype";
      this.treeList_Datatype.OptionsColumn.AllowEdit = false;
      this.treeList_Datatype.OptionsColumn.AllowSort = false;
      componentResourceManager.ApplyResources(this.treeList_Offset, "treeList_Offset");
      this.treeList_Offset.FieldName = "Offset";
      this.treeList_Offset.Name = "treeList_Offset";
      this.treeList_Offset.OptionsColumn.AllowEdit = false;
      this.treeList_Offset.OptionsColumn.AllowSort = false;
      componentResourceManager.ApplyResources(this.treeList_Size, "treeList_Size");
      this.treeList_Size.FieldName = "Size";
      this.treeList_Size.Name = "treeList_Size";
      this.treeList_Size.OptionsColumn.AllowEdit = false;
      this.treeList_Size.OptionsColumn.AllowSort = false;
      componentResourceManager.ApplyResources(this.treeList_Symbol, "treeList_Symbol");
      this.treeList_Symbol.FieldName = "Symbol";
      this.treeList_Symbol.Name = "treeList_Symbol";
      this.treeList_Symbol.OptionsColumn.AllowEdit = false;
      this.treeList_Symbol.OptionsColumn.AllowSort = false;
      componentResourceManager.ApplyResources(this.treeList_Comment, "treeList_Comment");
      this.treeList_Comment.FieldName = "Comment";
      this.treeList_Comment.Name = "treeList_Comment";
      this.treeList_Comment.OptionsColumn.AllowEdit = false;
      this.treeList_Comment.OptionsColumn.AllowSort = false;
      componentResourceManager.ApplyResources(this.lb_Variable, "lb_Variable");
      this.lb_Variable.Name = "lb_Variable";
      componentResourceManager.ApplyResources(this.tabPage_General, "tabPage_General");
      this.tabPage_General.Controls.Add(this.tableLayoutPanel1);
      this.tabPage_General.Name = "tabPage_General";
      this.tabPage_General.UseVisualStyleBackColor = true;
      this.tabPage_General.Leave += new EventHandler(this.tabPage_Leave);
      componentResourceManager.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
      this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 0);
      this.tableLayoutPanel1.Name = "tableLayoutPanel1";
      this.panel1.Controls.Add(this.comboBoxCycleTime);
      this.panel1.Controls.Add(this.lb_General);
      this.panel1.Controls.Add(this.lb_ShowLocation);
      this.panel1.Controls.Add(this.lb_Location);
      this.panel1.Controls.Add(this.lb_UnitName);
      this.panel1.Controls.Add(this.lb_ShowModelName);
      this.panel1.Controls.Add(this.lb_CycTime);
      this.panel1.Controls.Add(this.lb_ModelName);
      this.panel1.Controls.Add(this.tB_UnitName);
      componentResourceManager.ApplyResources(this.panel1, "panel1");
      this.panel1.Name = "panel1";
      componentResourceManager.ApplyResources(this.comboBoxCycleTime, "comboBoxCycleTime");
      this.comboBoxCycleTime.Name = "comboBoxCycleTime";
      this.comboBoxCycleTime.Properties.Appearance.Font = (Font) componentResourceManager.GetObject("comboBoxCycleTime.Properties.Appearance.Font");
      this.comboBoxCycleTime.Properties.Appearance.Options.UseFont = true;
      this.comboBoxCycleTime.Properties.Buttons.AddRange(new EditorButton[1]
      {
        new EditorButton((ButtonPredefines) componentResourceManager.GetObject("comboBoxCycleTime.Properties.Buttons"))
      });
      this.comboBoxCycleTime.Properties.DropDownRows = 4;
      this.comboBoxCycleTime.Properties.Items.AddRange(new object[4]
      {
        componentResourceManager.GetString("comboBoxCycleTime.Properties.Items"),
        componentResourceManager.GetString("comboBoxCycleTime.Properties.Items1"),
        componentResourceManager.GetString("comboBoxCycleTime.Properties.Items2"),
        componentResourceManager.GetString("comboBoxCycleTime.Properties.Items3")
      });
      this.comboBoxCycleTime.Properties.TextEditStyle = TextEditStyles.HideTextEditor;
      this.comboBoxCycleTime.TextChanged += new EventHandler(this.comboBoxCycleTime_TextChanged);
      componentResourceManager.ApplyResources(this.lb_General, "lb_General");
      this.lb_General.Name = "lb_General";
      componentResourceManager.ApplyResources(this.lb_ShowLocation, "lb_ShowLocation");
      this.lb_ShowLocation.Name = "lb_ShowLocation";
      componentResourceManager.ApplyResources(this.lb_Location, "lb_Location");
      this.lb_Location.Name = "lb_Location";
      componentResourceManager.ApplyResources(this.lb_UnitName, "lb_UnitName");
      this.lb_UnitName.Name = "lb_UnitName";
      componentResourceManager.ApplyResources(this.lb_ShowModelName, "lb_ShowModelName");
      this.lb_ShowModelName.Name = "lb_ShowModelName";
      componentResourceManager.ApplyResources(this.lb_CycTime, "lb_CycTime");
      this.lb_CycTime.Name = "lb_CycTime";
      componentResourceManager.ApplyResources(this.lb_ModelName, "lb_ModelName");
      this.lb_ModelName.Name = "lb_ModelName";
      this.tB_UnitName.BorderStyle = BorderStyle.FixedSingle;
      componentResourceManager.ApplyResources(this.tB_UnitName, "tB_UnitName");
      this.tB_UnitName.Name = "tB_UnitName";
      this.tabControl.Controls.Add(this.tabPage_General);
      this.tabControl.Controls.Add(this.tabPage_IOMapping);
      this.tabControl.Controls.Add(this.tabPage_Para);
      componentResourceManager.ApplyResources(this.tabControl, "tabControl");
      this.tabControl.Name = "tabControl";
      this.tabControl.SelectedIndex = 0;
      this.tabControl.SelectedIndexChanged += new EventHandler(this.tabControl_SelectedIndexChanged);
      this.tabPage_Para.Controls.Add(this.tableLayoutPanel4);
      componentResourceManager.ApplyResources(this.tabPage_Para, "tabPage_Para");
      this.tabPage_Para.Name = "tabPage_Para";
      this.tabPage_Para.UseVisualStyleBackColor = true;
      componentResourceManager.ApplyResources(this.tableLayoutPanel4, "tableLayoutPanel4");
      this.tableLayoutPanel4.Controls.Add(this.tableLayoutPanel3, 0, 0);
      this.tableLayoutPanel4.Controls.Add(this.tableLayoutPanel5, 0, 1);
      this.tableLayoutPanel4.Name = "tableLayoutPanel4";
      componentResourceManager.ApplyResources(this.tableLayoutPanel3, "tableLayoutPanel3");
      this.tableLayoutPanel3.Controls.Add(this.treeList_Parameter, 1, 1);
      this.tableLayoutPanel3.Name = "tableLayoutPanel3";
      this.treeList_Parameter.Columns.AddRange(new TreeListColumn[6]
      {
        this.treeList_ParaNodeID,
        this.treeList_ParaIndex,
        this.treeList_ParaName,
        this.treeList_ParaFlags,
        this.treeList_ParaType,
        this.treeList_ParaValue
      });
      componentResourceManager.ApplyResources(this.treeList_Parameter, "treeList_Parameter");
      this.treeList_Parameter.Name = "treeList_Parameter";
      this.treeList_Parameter.OptionsClipboard.AllowCopy = DefaultBoolean.True;
      this.treeList_Parameter.OptionsClipboard.CopyNodeHierarchy = DefaultBoolean.True;
      this.treeList_Parameter.CellValueChanged += new CellValueChangedEventHandler(this.treeList_Parameter_CellValueChanged);
      componentResourceManager.ApplyResources(this.treeList_ParaNodeID, "treeList_ParaNodeID");
      this.treeList_ParaNodeID.FieldName = "NodeID";
      this.treeList_ParaNodeID.Name = "treeList_ParaNodeID";
      this.treeList_ParaNodeID.OptionsColumn.AllowEdit = false;
      this.treeList_ParaNodeID.OptionsColumn.AllowSort = false;
      componentResourceManager.ApplyResources(this.treeList_ParaIndex, "treeList_ParaIndex");
      this.treeList_ParaIndex.FieldName = "Index";
      this.treeList_ParaIndex.Name = "treeList_ParaIndex";
      this.treeList_ParaIndex.OptionsColumn.AllowEdit = false;
      this.treeList_ParaIndex.OptionsColumn.AllowSort = false;
      componentResourceManager.ApplyResources(this.treeList_ParaName, "treeList_ParaName");
      this.treeList_ParaName.FieldName = "Name";
      this.treeList_ParaName.Name = "treeList_ParaName";
      this.treeList_ParaName.OptionsColumn.AllowEdit = false;
      this.treeList_ParaName.OptionsColumn.AllowSort = false;
      componentResourceManager.ApplyResources(this.treeList_ParaFlags, "treeList_ParaFlags");
      this.treeList_ParaFlags.FieldName = "Flags";
      this.treeList_ParaFlags.Name = "treeList_ParaFlags";
      this.treeList_ParaFlags.OptionsColumn.AllowEdit = false;
      this.treeList_ParaFlags.OptionsColumn.AllowSort = false;
      componentResourceManager.ApplyResources(this.treeList_ParaType, "treeList_ParaType");
      this.treeList_ParaType.FieldName = "Type";
      this.treeList_ParaType.Name = "treeList_ParaType";
      this.treeList_ParaType.OptionsColumn.AllowEdit = false;
      this.treeList_ParaType.OptionsColumn.AllowSort = false;
      componentResourceManager.ApplyResources(this.treeList_ParaValue, "treeList_ParaValue");
      this.treeList_ParaValue.FieldName = "Value";
      this.treeList_ParaValue.Name = "treeList_ParaValue";
      this.treeList_ParaValue.OptionsColumn.AllowSort = false;
      componentResourceManager.ApplyResources(this.tableLayoutPanel5, "tableLayoutPanel5");
      this.tableLayoutPanel5.Controls.Add(this.btnParaDownloadAll, 2, 0);
      this.tableLayoutPanel5.Controls.Add(this.btnParaUpload, 3, 0);
      this.tableLayoutPanel5.Name = "tableLayoutPanel5";
      componentResourceManager.ApplyResources(this.btnParaDownloadAll, "btnParaDownloadAll");
      this.btnParaDownloadAll.Appearance.Font = (Font) componentResourceManager.GetObject("btnParaDownloadAll.Appearance.Font");
      this.btnParaDownloadAll.Appearance.Options.UseFont = true;
      this.btnParaDownloadAll.Name = "btnParaDownloadAll";
      this.btnParaDownloadAll.Click += new EventHandler(this.btnParaDownloadAll_Click);
      componentResourceManager.ApplyResources(this.btnParaUpload, "btnParaUpload");
      this.btnParaUpload.Appearance.Font = (Font) componentResourceManager.GetObject("btnParaUpload.Appearance.Font");
      this.btnParaUpload.Appearance.Options.UseFont = true;
      this.btnParaUpload.Name = "btnParaUpload";
      this.btnParaUpload.Click += new EventHandler(this.btnParaUpload_Click);
      this.cultureManager1.ManagedControl = this;
      this.cultureManager1.UICultureChanged += new Infralution.Localization.CultureManager.CultureChangedHandler(this.cultureManager1_UICultureChanged);
      this.splashScreenManager.ClosingDelay = 500;
      componentResourceManager.ApplyResources(this, "$this");
      this.AutoScaleMode = AutoScaleMode.Font;
      this.Controls.Add(this.tabControl);
      this.FormBorderStyle = FormBorderStyle.None;
      this.Name = "MasterConfigForm";
      this.Load += new EventHandler(this.tabControl_SelectedIndexChanged);
      this.tabPage_IOMapping.ResumeLayout(false);
      this.tableLayoutPanel2.ResumeLayout(false);
      this.tableLayoutPanel2.PerformLayout();
      this.treeList_MasterIOMapping.EndInit();
      this.tabPage_General.ResumeLayout(false);
      this.tableLayoutPanel1.ResumeLayout(false);
      this.panel1.ResumeLayout(false);
      this.panel1.PerformLayout();
      this.comboBoxCycleTime.Properties.EndInit();
      this.tabControl.ResumeLayout(false);
      this.tabPage_Para.ResumeLayout(false);
      this.tableLayoutPanel4.ResumeLayout(false);
      this.tableLayoutPanel3.ResumeLayout(false);
      this.treeList_Parameter.EndInit();
      this.tableLayoutPanel5.ResumeLayout(false);
      this.ResumeLayout(false);
    }
  }
}
