/*
 * Models a device's EtherNet/IP side, built from the EDS information that DiaReader returns for a
 * device id. Construction fills an editable parameter table from the EDS defaults, skipping
 * entries that are hidden or use unsupported types. It also creates one Ethernet port per link
 * instance the EDS declares. Per-port binding lists of data exchange connections are kept in a
 * dictionary. SetDefaultDataExchangeTable must create a port's list before connections can be
 * added, deleted or removed on that port.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.DescriptionFile.DdfParameter;
using Obledex.PLC.DescriptionFile.Manager;
using Obledex.PLC.ProjectFile.V0003;

namespace Obledex.PLC.Network.DeviceBase
{
  public sealed class EtherNetIp : ProtocolBase
  {
    #region Private Member

    private List<PhysicalPortBase> _physicalPortList;

    #endregion

    #region Constructor

    /// <summary>
    /// EdsInfo must be assigned first, because both the parameter defaults and the port list read
    /// it.
    /// </summary>
    public EtherNetIp(long deviceId)
    {
      EdsInfo = DiaReader.GetEdsInfo(deviceId);

      //1..Initial New Connection List
      DataExchangeTableDictionary = new Dictionary<int, BindingList<DataExchangeConnection>>();

      //2..反查設定格式清單
      EdsParameterList = new Dictionary<long, EdsParameter>();

      //3..設定網路參數初始值
      EipParameter = new EipParameter();

      //4..Set Default Parameter List
      SetDefaultEdsParameterList();

      InitialPhyciscPortList();
    }

    /// <summary>
    /// Shares the same EdsInfo reference but rebuilds everything else from defaults. Connections,
    /// parameter values and network settings of the source are not carried into the copy.
    /// </summary>
    public EtherNetIp(EtherNetIp etherNetIp)
    {
      EdsInfo = etherNetIp.EdsInfo;

      //1..Initial New Connection List
      DataExchangeTableDictionary = new Dictionary<int, BindingList<DataExchangeConnection>>();

      //2..反查設定格式清單
      EdsParameterList = new Dictionary<long, EdsParameter>();

      //3..設定網路參數初始值
      EipParameter = new EipParameter();

      //4..Set Default Parameter List
      SetDefaultEdsParameterList();

      //5..初始網路埠資訊
      InitialPhyciscPortList();
    }
    #endregion

    #region Property

    public IEdsInfo EdsInfo { get; }

    public Dictionary<int, BindingList<DataExchangeConnection>> DataExchangeTableDictionary { get; set; }

    public Dictionary<long, EdsParameter> EdsParameterList { get; set; }

    public EipParameter EipParameter { get; set; }

    public System.Drawing.Image Image
    {
      get
      {
        return EdsInfo.NetworkImage;
      }
    }

    public string Name
    {
      get
      {
        return EdsInfo.ProdName;
      }
    }

    public IEnumerable<PhysicalPortBase> PhysicalPortList
    {
      get
      {
        return _physicalPortList;
      }
    }

    #endregion

    #region Public Function
    /// <summary>
    /// 刪除指定的交換資料列
    /// </summary>
    /// <param name="portId"></param>
    /// <param name="index"></param>
    public void DeleteConnectionByIndex(int portId, int index)
    {
      //刪除資料列
      var delItem = DataExchangeTableDictionary[portId].FirstOrDefault(x => x.ConnectionIndex == index);
      // A missing index is a no-op. A port with no table throws from the dictionary indexer.
      if (delItem == null) return;
      DataExchangeTableDictionary[portId].Remove(delItem);
    }

    /// <summary>
    /// Dictionary.Add throws on a repeated parameter number, so running this again on a filled list
    /// throws.
    /// </summary>
    public void SetDefaultEdsParameterList()
    {
      foreach (var param in EdsInfo.Params)
      {
        EdsParameter edsParameter = new EdsParameter();

        //略過不顯示的參數
        if (param.LinkPathSize == 0) continue;
        if (String.IsNullOrWhiteSpace(param.LinkPath)) continue;
        if ((param.Descriptor.ConvertHexStringToInt32() & 0x1000) == 0x1000) continue;   //logical path
        // Only the data type codes listed in IsSupportableDataType are kept.
        if (!IsSupportableDataType(param.DataType))
          continue;

        //讀取Enum設定
        if (EdsInfo.Enum.Any(x => x.Number == param.Number))
        {
          var edsEnum = EdsInfo.Enum.FirstOrDefault(x => x.Number == param.Number);
          // When the EDS has enum entries for the parameter, each one becomes a selectable item
          // keyed by its value and labeled with its text.
          if (edsEnum.EnumN.Count != 0)
          {
            edsParameter.ComboxItem.Clear();
            foreach (var enumItem in edsEnum.EnumN)
            {
              edsParameter.ComboxItem.Add(enumItem.Enum, enumItem.EnumString);
            }
          }
        }
        edsParameter.Value = param.DefaultValue;
        EdsParameterList.Add(param.Number, edsParameter);
      }
    }
    public void SetDefaultDataExchangeTable(int portId)
    {
      if (DataExchangeTableDictionary == null)
      {
        DataExchangeTableDictionary = new Dictionary<int, BindingList<DataExchangeConnection>>();
      }

      var newBindingList = new BindingList<DataExchangeConnection>();
      // Adding the same port id twice throws, so this runs once per port.
      DataExchangeTableDictionary.Add(portId, newBindingList);
    }
    public bool RemoveDataExchangeConnection(int portId, BuildingBlock dstElement)
    {
      if (dstElement == null) return false;
      if (!DataExchangeTableDictionary.ContainsKey(portId)) return false;

      // Matches are collected first and removed afterwards, because removing from the BindingList
      // while enumerating it would throw.
      var removeItems = new BindingList<DataExchangeConnection>();

      if (!DataExchangeTableDictionary.ContainsKey(portId))
        return true;

      foreach (var x in DataExchangeTableDictionary[portId])
      {
        // Every connection pointing at the element is removed, not just the first.
        if (x.DstElement.Equals(dstElement))
        {
          removeItems.Add(x);
        }
      }
      foreach (var x in removeItems)
      {
        DataExchangeTableDictionary[portId].Remove(x);
      }
      return true;
    }
    public bool AddDataExchangeConnection(int portId, string ipAddress, IEdsInfo dstEdsInfo, BuildingBlock dstElement)
    {
      //Check index
      int index;
      // A new index is one past the current maximum, so gaps left by deletions are not reused. For
      // example, indices 0 and 2 give 3.
      if (!DataExchangeTableDictionary[portId].Any())
      {
        index = 0;
      }
      else
      {
        index = DataExchangeTableDictionary[portId].Max(x => x.ConnectionIndex) + 1;
      }

      //找出可以使用的連線型態
      string connectionKey = string.Empty;
      // Picks the first connection name in the target's EDS not yet used on this port.
      foreach (var connect in dstEdsInfo.ConnectionList)
      {
        if (DataExchangeTableDictionary[portId].FirstOrDefault(x => x.ConnectionKey == connect.ConnectionNameString) == null)
        {
          connectionKey = connect.ConnectionNameString;
          break;
        }
      }

      //Set default connection key
      if (string.IsNullOrWhiteSpace(connectionKey))
      {
        // When every name is taken, the first name is reused, so two rows can share a key. An EDS
        // with no connections makes ElementAt throw.
        connectionKey = dstEdsInfo.ConnectionList.ElementAt(0).ConnectionNameString;
      }

      //add new connection
      DataExchangeConnection dataExchangeConnection = new DataExchangeConnection(index, ipAddress, dstEdsInfo, connectionKey, dstElement);
      DataExchangeTableDictionary[portId].Add(dataExchangeConnection);
      return true;
    }
    /// <summary>
    /// Copies through the copy constructor, so the clone starts with default tables and parameters.
    /// </summary>
    public EtherNetIp Clone() => new EtherNetIp(this);

    internal void Reload() { }
    #endregion

    #region Private Function

    private bool IsSupportableDataType(int dataType)
    {
      switch (dataType)
      {
        case 193:
        case 194:
        case 195:
        case 196:
        case 197:
        case 198:
        case 199:
        case 200:
        case 201:
        case 208:
        case 209:
        case 210:
        case 211:
        case 212:
        case 218:
          return true;
        default:
          return false;

      }
    }

    private void InitialPhyciscPortList()
    {
      _physicalPortList = new List<PhysicalPortBase>();
      // Ports get ids 0 through MaxInst minus 1; a MaxInst of zero gives no ports.
      for(var i=0;i<EdsInfo.EthernetLink.MaxInst;i++)
      {
        PortEthernet portEthernet = new PortEthernet(PortConnectionType.Ethernet)
        {
          Id = i
        };
        _physicalPortList.Add(portEthernet);
      }
    }
    #endregion
  }
}
