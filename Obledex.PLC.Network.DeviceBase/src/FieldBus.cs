/*
 * Groups the protocol-specific views of one network device behind a single object. The views are a
 * hardware configuration from HardwareConfigurationFactory and an EtherNetIp model, which exists
 * only when an EDS is available. The Get methods choose which view answers by protocol. A master
 * node always answers from its hardware configuration. Other nodes use the hardware configuration
 * for Modbus_RS232 and the EDS model for EtherNet/IP, and throw for any other protocol. Cloning
 * deep-copies both views and stamps a new id on the copied hardware configuration.
 */
using System;
using System.Collections.Generic;
using Obledex.PLC.DescriptionFile.Manager;
using Obledex.PLC.ProjectFile.V0003;
using System.Linq;
using System.Drawing;

namespace Obledex.PLC.Network.DeviceBase
{
  public class FieldBus
  {
    private readonly bool _isMainModule;
    private readonly bool _isGroupMaster;
    private readonly bool _isMasterNode;
    private readonly RoughProductSeries _hostDevice;

    public FieldBus(Guid id, long deviceId, bool isMainModule, 
                    bool isGroupMaster, bool isMasterNode, RoughProductSeries hostDevice)
    {
      _isMainModule = isMainModule;
      _isGroupMaster = isGroupMaster;
      _isMasterNode = isMasterNode;
      _hostDevice = hostDevice;

      HardwareConfiguration = HardwareConfigurationFactory.CreateHardwareConfiguration(deviceId, isMainModule, isGroupMaster, hostDevice);
      // The factory may return null, so the id is set only when a configuration was created.
      if(HardwareConfiguration != null)
      {
        HardwareConfiguration.Id = id;
      }
      
      if (DiaReader.HasEds(deviceId))
      {
        EtherNetIp = new EtherNetIp(deviceId);
      }
    }

    protected FieldBus()
    {
    }

    /// <summary>
    /// Copy constructor.
    /// </summary>
    /// <param name="fieldBus"></param>
    private FieldBus(FieldBus fieldBus)
    {
      // Each part is cloned only if present, so a missing view stays missing in the copy.
      HardwareConfiguration = fieldBus.HardwareConfiguration?.Clone();
      EtherNetIp = fieldBus.EtherNetIp?.Clone();
      _isMainModule = fieldBus._isMainModule;
      _isGroupMaster = fieldBus._isGroupMaster;
      _isMasterNode = fieldBus._isMasterNode;
      _hostDevice = fieldBus._hostDevice;
    }

    public virtual HardwareConfiguration HardwareConfiguration { get; }

    public EtherNetIp EtherNetIp { get; }

    public EtherCat EtherCat { get; }

    public FieldBus Clone(Guid id)
    {
      // The nested initializer writes Id onto the cloned configuration object; it does not replace
      // that object.
      return new FieldBus(this) { HardwareConfiguration = { Id = id } };
    }

    /// <summary>
    /// 依據通訊協定取得裝置的圖型
    /// </summary>
    /// <param name="protocolType"></param>
    /// <returns></returns>
    public Image GetImage(ProtocolType protocolType)
    {
      // A master node ignores the protocol and always answers from its hardware configuration.
      if (_isMasterNode)
      {
        return HardwareConfiguration.AppearanceImage.Image;
      }

      switch (protocolType)
      {
        case ProtocolType.Modbus_RS232:
          return HardwareConfiguration.AppearanceImage.Image;
        case ProtocolType.EtherNetIp:
          return EtherNetIp.Image;
        default:
          throw new NotImplementedException();
      }
    }

    /// <summary>
    /// 依據通訊協定取得裝置的名稱
    /// </summary>
    /// <param name="protocolType"></param>
    /// <returns></returns>
    public string GetDeviceName(ProtocolType protocolType)
    {

      if (_isMasterNode)
      {
        return HardwareConfiguration.ProductInfo.Name;
      }

      switch (protocolType)
      {
        case ProtocolType.Modbus_RS232:
          return HardwareConfiguration.ProductInfo.Name;
        case ProtocolType.EtherNetIp:
          return EtherNetIp.Name;
        default:
          throw new NotImplementedException();
      }
    }

    /// <summary>
    /// 依據通訊協定取得裝置的埠
    /// </summary>
    /// <param name="protocolType"></param>
    /// <returns></returns>
    public IEnumerable<PhysicalPortBase> GetPhysicalPorts(ProtocolType protocolType)
    {
      // A port is returned only if the hardware configuration lists the requested protocol for
      // that port id.
      if (_isMasterNode)
      {
        var physicalPorts = new List<PhysicalPortBase>();
        foreach (var physicalPort in HardwareConfiguration.PhysicalPortList)
        {
          if(HardwareConfiguration.GetSupportProtocolListByPortId(physicalPort.Id).Any(x => x == protocolType))
          {
            physicalPorts.Add(physicalPort);
          }
        }
        return physicalPorts;
      }

      switch (protocolType)
      {
        case ProtocolType.Modbus_RS232:
          {
            var physicalPorts = new List<PhysicalPortBase>();
            foreach (var physicalPort in HardwareConfiguration.PhysicalPortList)
            {
              if (HardwareConfiguration.GetSupportProtocolListByPortId(physicalPort.Id).Any(x => x == protocolType))
              {
                physicalPorts.Add(physicalPort);
              }
            }
            return physicalPorts;
          }
        case ProtocolType.EtherNetIp:
          // Ports come from the EDS link count, not from the hardware configuration.
          return EtherNetIp.PhysicalPortList;
        default:
          throw new NotImplementedException();
      }
    }

    /// <summary>
    /// Reload.
    /// </summary>
    public void Reload()
    {
      // Each part is reloaded only if it exists.
      HardwareConfiguration?.Reload();
      EtherNetIp?.Reload();
      EtherCat?.Reload();
    }

    public bool IsVisibleInNetworkView(ProtocolType protocolType)
    {
      return false;
    }

    public IEnumerable<ProtocolType> GetProtocolTypeList()
    {
      // Modbus_RS232 is listed whenever a hardware configuration exists, with ExecutionMonitoring
      // added for As04Sil. EtherNet/IP and EtherCAT follow, each only when its model is present,
      // and the order is fixed.
      var protocolTypeList = new List<ProtocolType>();
      if (HardwareConfiguration != null)
      {
        protocolTypeList.Add(ProtocolType.Modbus_RS232);
        if (HardwareConfiguration is As04Sil)
        {
          protocolTypeList.Add(ProtocolType.ExecutionMonitoring);
        }
      }

      if (EtherNetIp != null)
      {
        protocolTypeList.Add(ProtocolType.EtherNetIp);
      }

      if (EtherCat != null)
      {
        protocolTypeList.Add(ProtocolType.EtherCAT);
      }

      return protocolTypeList;
    }
  }
}
