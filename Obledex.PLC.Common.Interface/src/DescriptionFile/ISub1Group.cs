using System.Collections.Generic;

namespace Obledex.PLC.Common.Interface.DescriptionFile
{
    /// <summary>
    /// Second level group; Sub2GroupList holds the next level.
    /// </summary>
    public interface ISub1Group : IGroupBase
    {
        /// <summary>
        ///     ID
        /// </summary>
        ushort Id { get; }

        /// <summary>
        ///     Sub Group 2 列表
        /// </summary>
        List<ISub2Group> Sub2GroupList { get; }
    }
}
