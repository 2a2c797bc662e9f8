using System.Collections.Generic;

namespace Obledex.PLC.Common.Interface.DescriptionFile
{
    /// <summary>
    /// Parameter group from an EDS file; unlike the other EDS types it is writable.
    /// </summary>
    public interface IEdsGroup
    {

        /// <summary>
        /// 單一筆Group
        /// </summary>
        string Key { get; set; }

        /// <summary>
        /// 序列編號，從1開始往上累加
        /// </summary>
        int Number { get; set; }

        /// <summary>
        /// 群內容
        /// </summary>
        string GroupNameString { get; set; }

        /// <summary>
        /// 參數成員數量
        /// </summary>
        uint NumberOfMembers { get; set; }

        /// <summary>
        /// Group members. NumberOfMembers is stored on its own and is not tied to the size of this
        /// list.
        /// </summary>
        List<IEdsGroupItem> GroupN { get; set; }
    }
}
