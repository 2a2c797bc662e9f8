/*
 * Plain holder pairing a long CardNo with a string ModuleId.
 */
namespace Obledex.PLC.DescriptionFile.Structure.DDF.UserDefine.XML
{
    internal sealed class FunctionCard
    {
        public long CardNo { get; set; }
        public string ModuleId { get; set; }
    }
}
