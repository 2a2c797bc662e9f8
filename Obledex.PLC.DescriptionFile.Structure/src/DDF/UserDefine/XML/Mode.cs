/*
 * Plain holder for one XML mode, with a long ItemId, a Name and a GroupAttr string.
 */
namespace Obledex.PLC.DescriptionFile.Structure.DDF.UserDefine.XML
{
    internal sealed class Mode
    {
        public long ItemId { get; set; }
        public string Name { get; set; }
        public string GroupAttr { get; set; }
    }
}
