/*
 * Plain holder for one XML input range, with a Type string and long ItemId, Size and FillSize
 * values.
 */
namespace Obledex.PLC.DescriptionFile.Structure.DDF.UserDefine.XML
{
    internal sealed class DeviceRangeInput
    {
        public long ItemId { get; set; }
        public string Type { get; set; }
        public long Size { get; set; }
        public long FillSize { get; set; }
    }
}
