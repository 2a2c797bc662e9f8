/*
 * Presents a parsed EDS description. It exposes the device identity, a writable network image,
 * icon content and the raw XML element. It also gives vendor and product texts, the Ethernet link
 * and TCP/IP interface objects, and sequences of classes, assemblies, enums, parameter groups,
 * parameters and connections.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Xml.Linq;

namespace Obledex.PLC.Common.Interface.DescriptionFile
{
    public interface IEdsInfo
    {
        IEdsDevice EdsDevice { get; }

        Image NetworkImage { get; set; }

        string IconContent { get; }

        XElement XmlElement { get; }

        string VendorName { get; }

        int ProductTypeCode { get; }

        string ProductName { get; }

        string ProdTypeStr { get; }//0x02004, LE_ProdType

        string ProdName { get; } //in Enum

        string Catalog { get; }

        IEthernetLink EthernetLink { get; }

        ITcpIpInterface TcpIpInterface { get; }

        IEnumerable<IEdsClass> DeviceClassification { get; }

        IEnumerable<IEdsAssem> Assembly { get; }

        IEnumerable<IEdsEnum> Enum { get; }

        string Revision { get; }//in Params

        IDlr Dlr { get; }

        IEnumerable<IEdsGroup> ParameterGroups { get; }

        IEnumerable<IEdsParam> Params { get; }

        IEnumerable<IEdsConnect> ConnectionList { get; }

        IEnumerable<IEdsProxiedConnect> ProxiedConnectList { get; }

        IEnumerable<IEdsProxyConnect> ProxyConnectList { get; }

        /// <summary>
        /// The per-connection queries take a connection key string and return unsigned values.
        /// SetTriggerMode also takes a user trigger value and returns a 16-bit result.
        /// </summary>
        uint GetSupportMulticast(string connectionKey);

        uint GetSupportTriggerMode(string connectionKey);

        ushort SetTriggerMode(string connectionKey, ushort userTrigger);

        uint Hex2binary(string hexvalue, short fromBit, short toBit);
    }
}
