using System.Collections.Generic;

namespace Obledex.PLC.Common.Interface.DescriptionFile
{
    /// <summary>
    /// Communication parameters: label plus the COM, ETH and CAN lists.
    /// </summary>
    public interface IParamComm
    {
        /// <summary>
        ///     標籤
        /// </summary>
        IDisplay Display { get; }

        /// <summary>
        ///     COM
        /// </summary>
        IEnumerable<ICom> ComList { get; }

        /// <summary>
        ///     ETH
        /// </summary>
        IEnumerable<IEth> EthList { get; }

        /// <summary>
        ///     CAN
        /// </summary>
        IEnumerable<ICan> CanList { get; }
    }
}
