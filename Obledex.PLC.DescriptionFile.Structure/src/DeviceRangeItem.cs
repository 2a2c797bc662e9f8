/*
 * Gives the data type, size and fill size of one device range.
 */
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Define.Enum;

namespace Obledex.PLC.DescriptionFile.Structure
{
    public class DeviceRangeItem : IDeviceRangeItem
    {
        public DataType Type { get; set; }
        public long Size { get; set; }
        public long FillSize { get; set; }
    }
}
