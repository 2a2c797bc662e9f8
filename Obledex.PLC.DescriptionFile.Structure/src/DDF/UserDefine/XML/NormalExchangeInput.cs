/*
 * Plain holder for one XML input exchange entry. Only ItemId is numeric, and DataUnit, WordBegin,
 * BitBegin and Length stay strings, so any arithmetic on them needs parsing first.
 */
namespace Obledex.PLC.DescriptionFile.Structure.DDF.UserDefine.XML
{
    internal sealed class NormalExchangeInput
    {
        public long ItemId { get; set; }
        public string Name { get; set; }
        public string DataUnit { get; set; }
        public string WordBegin { get; set; }
        public string BitBegin { get; set; }
        public string Length { get; set; }
        public string NameCHT { get; set; }
        public string NameCHS { get; set; }
    }
}
