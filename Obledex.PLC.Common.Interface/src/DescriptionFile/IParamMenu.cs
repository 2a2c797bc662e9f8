using System.Collections.Generic;

namespace Obledex.PLC.Common.Interface.DescriptionFile
{
    /// <summary>
    /// Parameter menu with its read and write entries.
    /// </summary>
    public interface IParamMenu
    {
        /// <summary>
        ///     ID
        /// </summary>
        long Id { get; }

        /// <summary>
        ///     名稱
        /// </summary>
        string Name { get; }

        /// <summary>
        ///     參數讀寫列表
        /// </summary>
        IReadOnlyList<IParamRW> ParamRwList { get; }
    }
}
