/*
 * Describes a link between parameters. It pairs a source parameter, an optional source bit, a
 * Condition and two source values with a destination group, parameter, optional bit, combo group,
 * Control and destination value.
 */
using Obledex.PLC.Define.Enum;

namespace Obledex.PLC.Common.Interface.DescriptionFile
{
    public interface IAssocPar
    {
        ushort Id { get; }

        string SrcParamNo { get; }

        ushort? SrcBitNo { get; }

        Condition Condition { get; }

        ushort SrcValue1 { get; }

        ushort SrcValue2 { get; }

        ushort DstGroupNo { get; }

        string DstParamNo { get; }

        ushort? DstBitNo { get; }

        ushort? ComboGrpNo { get; }

        Control Control { get; }

        string DstValue { get; }
    }
}
