/*
 * Aggregates what is read from one EDS description: device description, parameter list, connection
 * manager, product identity strings, Ethernet and TCP/IP data, classifications, assemblies,
 * enumerations, groups, parameters and three kinds of connection lists. It also offers Hex2binary,
 * which extracts a bit field from a hexadecimal string.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Xml.Linq;
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.DescriptionFile.Structure.EDS;

namespace Obledex.PLC.DescriptionFile.Structure
{
    /// <inheritdoc />
    internal sealed class EdsInfo : IEdsInfo
    {
        #region Fields

        public static readonly double NW_IMAGE_HEIGHT = 99;

        #endregion

        #region Constructors

        /// <inheritdoc />
        public EdsInfo()
        {
            // Only these three members are created here. DeviceDescription, AllParameterList (as
            // an empty list) and ConnectionManager are non-null on a new instance, while
            // EdsDevice, Params, ConnectionList and the rest stay null.
            this.DeviceDescription = new Device();
            this.AllParameterList =
                new List<ParamNBase>();
            this.ConnectionManager = new ConnectionManager();
        }

        #endregion

        #region Properties

        /// <inheritdoc />
        public Device DeviceDescription { get; set; }

        /// <inheritdoc />
        public IReadOnlyCollection<ParamNBase> AllParameterList { get; set; }

        /// <inheritdoc />
        public ConnectionManager ConnectionManager { get; set; }

        /// <inheritdoc />
        public IEdsDevice EdsDevice { get; set; }

        /// <inheritdoc />
        public Image NetworkImage { get; set; }

        /// <inheritdoc />
        public string IconContent { get; set; }

        /// <inheritdoc />
        public XElement XmlElement { get; set; }

        /// <inheritdoc />
        public string VendorName { get; set; }

        /// <inheritdoc />
        public int ProductTypeCode { get; set; }

        /// <inheritdoc />
        public string ProductName { get; set; }

        /// <inheritdoc />
        public string ProdTypeStr { get; set; }

        /// <inheritdoc />
        public string Catalog { get; set; }

        /// <inheritdoc />
        public string ProdName { get; set; }

        /// <inheritdoc />
        public IEthernetLink EthernetLink { get; set; }

        /// <inheritdoc />
        public ITcpIpInterface TcpIpInterface { get; set; }

        /// <inheritdoc />
        public IEnumerable<IEdsClass> DeviceClassification { get; set; }

        /// <inheritdoc />
        public IEnumerable<IEdsAssem> Assembly { get; set; }

        /// <inheritdoc />
        public IEnumerable<IEdsEnum> Enum { get; set; }

        /// <inheritdoc />
        public string Revision { get; set; }

        /// <inheritdoc />
        public IDlr Dlr { get; set; }

        /// <inheritdoc />
        public IEnumerable<IEdsGroup> ParameterGroups { get; set; }

        /// <inheritdoc />
        public IEnumerable<IEdsParam> Params { get; set; }

        /// <inheritdoc />
        public IEnumerable<IEdsConnect> ConnectionList { get; set; }

        /// <inheritdoc />
        public IEnumerable<IEdsProxiedConnect> ProxiedConnectList
        {
            get;
            set;
        }

        /// <inheritdoc />
        public IEnumerable<IEdsProxyConnect> ProxyConnectList { get; set; }

        #endregion

        #region Methods

        /// <inheritdoc />
        public uint GetSupportMulticast(string connectionKey)
        {
            // Returns 3 for any connectionKey, including null or an unknown key.
            return 3;
        }

        /// <inheritdoc />
        public uint GetSupportTriggerMode(string connectionKey)
        {
            // Returns 0 for any connectionKey.
            return 0;
        }

        /// <inheritdoc />
        public ushort SetTriggerMode(string connectionKey, ushort userTrigger)
        {
            // Returns 0 whatever key and userTrigger are passed; no state on this object changes.
            return 0;
        }

        /// <inheritdoc />
        public uint Hex2binary(string hexvalue, short fromBit, short toBit)
        {
            var scResult = string.Empty;
            // Parses the text as base 16, with an optional 0x prefix allowed; more than eight
            // significant hex digits overflow a uint and throw.
            var uiHex = System.Convert.ToUInt32(hexvalue, 16);
            // Convert.ToString has no uint overload that takes a base, so the value is widened to
            // long. Being non-negative, it prints with no sign bits, and PadLeft makes exactly 32
            // digits with bit 0 at index 31.
            var scBin = System.Convert.ToString(System.Convert.ToInt64(uiHex),
                2).PadLeft(32, '0');
            // Bit n sits at index 31 - n, so the slice starts at index 31 - toBit and spans toBit
            // - fromBit + 1 digits. Example: hexvalue "00F0" with fromBit 4 and toBit 7 parses to
            // 240 and pads to 24 zeros followed by "11110000"; Substring(24, 4) gives "1111",
            // returned as 15. A toBit above 31 makes the start index negative and Substring
            // throws.
            scResult = scBin.Substring(31 - toBit, toBit - fromBit + 1);
            return System.Convert.ToUInt32(scResult, 2);
        }

        #endregion
    }
}
