/*
 * Plain holder for one XML parameter menu item, with a long ItemId and the Name, NameCHT and
 * NameCHS strings.
 */
namespace Obledex.PLC.DescriptionFile.Structure.DDF.UserDefine.XML
{
    internal sealed class ParamMenu
    {
        public long ItemId { get; set; }
        public string Name { get; set; }
        public string NameCHT { get; set; }
        public string NameCHS { get; set; }
    }
}
