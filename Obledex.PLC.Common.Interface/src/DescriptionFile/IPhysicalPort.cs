/*
 * Describes one physical port by its internal ID and InterfaceType. It lists what the port offers:
 * data exchange entries, supported protocols and function cards, each as an IReadOnlyList. IMode
 * reaches ports through its PhysicalPortList.
 */
using Obledex.PLC.Define.Enum;
using System.Collections.Generic;
using Obledex.PLC.Common.Interface.DescriptionFile;

namespace Obledex.PLC.Common.Interface.DescriptionFile
{
    public interface IPhysicalPort
    {
        /// <summary>
        ///     物理連接埠內部指定ID
        /// </summary>
        ushort Id { get; }

        /// <summary>
        ///     物理連接埠類型
        /// </summary>
        InterfaceType Type { get; }

        /// <summary>
        ///     取得資料交換列表
        /// </summary>
        IReadOnlyList<IDataExchange> DataExchangeList { get; }

        /// <summary>
        ///     取得連接協定列表
        /// </summary>
        IReadOnlyList<ISupportProtocol> SupportProtocolList { get; }

        /// <summary>
        ///     取得功能卡列表
        /// </summary>
        IReadOnlyList<IFunctionCard> FunctionCardList { get; }
    }
}
