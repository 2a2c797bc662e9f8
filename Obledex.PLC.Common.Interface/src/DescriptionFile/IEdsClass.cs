/*
 * Numbers a classification entry, counting up from one, and keeps its class values as a mutable
 * list of strings.
 */
using System.Collections.Generic;

namespace Obledex.PLC.Common.Interface.DescriptionFile
{
    public interface IEdsClass
    {
        /// <summary>
        /// 序列編號，從1開始往上累加
        /// </summary>
         int Number { get; }
        /// <summary>
        /// Class的值
        /// </summary>
        List<string> ClassN { get; }
    }
}
