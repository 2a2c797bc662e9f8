using Obledex.PLC.Define.Enum;

namespace Obledex.PLC.Common.Interface.DescriptionFile
{
    /// <summary>
    ///     參數與設備對應訊息
    /// </summary>
    public interface IParameterDeviceMappingInformation : IDeviceRangeInformation
    {
        /// <summary>
        ///     參數號碼
        /// </summary>
        uint ParamN { get; }

        /// <summary>
        ///     起始位位置
        /// </summary>
        uint? StartBit { get; }

        /// <summary>
        ///     有效位數
        /// </summary>
        uint? EffectiveBits { get; }
    }
}
