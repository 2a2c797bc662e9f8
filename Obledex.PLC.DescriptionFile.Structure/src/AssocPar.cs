/*
 * Holds one associated-parameter rule as plain settable values: a source parameter with an
 * optional bit, a Condition with two compare values, a destination group and parameter with an
 * optional bit, an optional combo group, a Control and a destination value.
 */
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Define.Enum;

namespace Obledex.PLC.DescriptionFile.Structure
{
    internal sealed class AssocPar : IAssocPar
    {
        public ushort Id { get; set; }
        public string SrcParamNo { get; set; }
        public ushort? SrcBitNo { get; set; }
        public Condition Condition { get; set; }
        public ushort SrcValue1 { get; set; }
        public ushort SrcValue2 { get; set; }
        public ushort DstGroupNo { get; set; }
        public string DstParamNo { get; set; }
        public ushort? DstBitNo { get; set; }
        public ushort? ComboGrpNo { get; set; }
        public Control Control { get; set; }
        public string DstValue { get; set; }
    }
}
