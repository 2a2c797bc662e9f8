/*
 * Keys and numbers one enumeration entry, counting up from one.
 */
using System.Collections.Generic;

namespace Obledex.PLC.Common.Interface.DescriptionFile
{
    public interface IEdsEnum
    {
        /// <summary>
        /// 單一筆Enum
        /// </summary>
        string Key { get; }

        /// <summary>
        /// 序列編號，從1開始往上累加
        /// </summary>
        int Number { get; }

        /// <summary>
        /// Value and text pairs of this enumeration, held in a mutable list.
        /// </summary>
        List<IEdsEnumItem> EnumN { get; }
    }
}
