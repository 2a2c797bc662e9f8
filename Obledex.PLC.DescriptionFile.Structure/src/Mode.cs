/*
 * Describes one operating mode of a module: its ports, protocols, data-exchange and parameter
 * menus, device range, normal exchange items and status entries. The constructor creates an empty
 * list for each of these and a DeviceRange with both items null.
 */
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.ProjectFile.V0003;
using System.Collections.Generic;

namespace Obledex.PLC.DescriptionFile.Structure
{
    internal sealed class Mode : IMode
    {
        public Mode()
        {
            // Each list is created empty but exposed read-only, so callers fill it by assigning a
            // new list. GroupAttributeList is not created here and starts null, while
            // GroupAttribute holds a single string.
            this.PhysicalPortList = new List<IPhysicalPort>();
            this.ProtocolTypeList = new List<ProtocolType>();
            this.DataExchangeMenuList = new List<IDataExchangeMenu>();
            this.ParamMenuList = new List<IParamMenu>();
            this.DeviceRange = new DeviceRange();
            this.NormalExchangeIuputList = new List<INormalExchangeItem>();
            this.NormalExchangeOutputList = new List<INormalExchangeItem>();
            this.DeviceStatusList = new List<IDeviceStatus>();
        }

        public ushort Id { get; set; }
        public ModuleMode ModuleMode { get; set; }
        public string GroupAttribute { get; set; }
        public IReadOnlyList<IPhysicalPort> PhysicalPortList { get; set; }
        public IReadOnlyList<ProtocolType> ProtocolTypeList { get; set; }
        public IReadOnlyList<IDataExchangeMenu> DataExchangeMenuList { get; set; }
        public IReadOnlyList<IParamMenu> ParamMenuList { get; set; }
        public IDeviceRange DeviceRange { get; set; }
        public IReadOnlyList<INormalExchangeItem> NormalExchangeIuputList { get; set; }
        public IReadOnlyList<INormalExchangeItem> NormalExchangeOutputList { get; set; }
        public IEnumerable<IDeviceStatus> DeviceStatusList { get; set; }
        public IReadOnlyList<string> GroupAttributeList { get; set; }
    }
}
