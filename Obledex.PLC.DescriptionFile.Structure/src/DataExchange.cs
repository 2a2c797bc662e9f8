/*
 * Describes one data-exchange entry: read and write functions, area code, address, protocol type,
 * connections and duplicate data, kept as given.
 */
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.ProjectFile.V0003;

namespace Obledex.PLC.DescriptionFile.Structure
{
    internal sealed class DataExchange : IDataExchange
    {
        public ushort Id { get; set; }
        public string Name { get; set; }
        public string ReadFunc { get; set; }
        public string WriteFunc { get; set; }
        public string AreaCode { get; set; }
        public string Address { get; set; }
        public ProtocolType ProtocolType { get; set; }
        public string Connections { get; set; }
        public string DupData { get; set; }
    }
}
