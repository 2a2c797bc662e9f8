using System.Collections.Generic;

namespace Obledex.PLC.Common.Interface.DescriptionFile
{
    /// <summary>
    /// Top parameter group, holding its advanced and hidden parameter numbers.
    /// </summary>
    public interface IGroup : IGroupBase
    {
        /// <summary>
        ///     ID
        /// </summary>
        ushort Id { get; }

        /// <summary>
        ///     進階參數
        /// </summary>
        string AdvParamNo { get; }

        /// <summary>
        ///     隱藏參數
        /// </summary>
        string HidParamNo { get; }

        /// <summary>
        ///     Sub Group 1 列表
        /// </summary>
        List<ISub1Group> Sub1GroupList { get; }
    }
}
