using Obledex.PLC.Define.Enum;

namespace Obledex.PLC.Common.Interface.DescriptionFile
{
    /// <summary>
    /// TriggerAndTransport split into its bits; the number in each name is the bit position.
    /// </summary>
    public interface IEdsConnectTriggerAndTransport
    {
        /// <summary>
        /// 0 不支援
        /// </summary>
        int Bit00_SupportedTransportClasses { get; }

        /// <summary>
        /// 0 不支援
        /// </summary>
        int Bit16_TriggerCyclic { get; }

        /// <summary>
        /// 0 不支援
        /// </summary>
        int Bit17_TriggerChangeOfState { get; }

        /// <summary>
        /// 0 不支援
        /// </summary>
        int Bit18_TriggerApplication { get; }

        /// <summary>
        /// 0 不支援
        /// </summary>
        int Bit19_TriggerReserved { get; }

        /// <summary>
        /// 0 不支援
        /// </summary>
        /// 兩個設備間交換I/O資料，單一方向
        int Bit24_ApplicationTypeListenOnly { get; }

        /// <summary>
        /// 0 不支援
        /// </summary>
        /// 兩個設備間交換I/O資料，單一方向
        int Bit25_ApplicationTypeInputOnly { get; }

        /// <summary>
        /// 0 不支援
        /// </summary>
        /// 兩個設備間交換I/O資料，雙方向，類似一般性訊務，特殊情形使用
        int Bit26_ApplicationTypeExclusiveOwner { get; }

        /// <summary>
        /// 0 不支援
        /// </summary>
        /// 兩個設備間交換I/O資料，雙方向，類似一般性訊務，特殊情形使用
        int Bit27_ApplicationTypeRedundantOwner { get; }

        /// <summary>
        /// 0
        /// </summary>
        int Bit28_Reserved { get; }

        /// <summary>
        /// 0
        /// </summary>
        Direction Bit31_Direction { get; }
    }
}
