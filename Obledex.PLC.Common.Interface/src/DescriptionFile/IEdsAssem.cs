using System.Collections.Generic;

namespace Obledex.PLC.Common.Interface.DescriptionFile
{
    /// <summary>
    /// One Assembly entry from an EDS file.
    /// </summary>
    public interface IEdsAssem
    {
        /// <summary>
        /// 單一筆Assem
        /// </summary>
        string Key { get; }

        /// <summary>
        /// 序列編號，從1開始往上累加
        /// </summary>
        int Number { get; }

        /// <summary>
        /// Assem名稱
        /// </summary>
        string Name { get; }

        /// <summary>
        /// 路徑
        /// </summary>
        string Path { get; }

        /// <summary>
        /// 大小
        /// </summary>
        uint Size { get; }

        /// <summary>
        /// 描述符
        /// </summary>
        ushort Descriptor { get; }

        /// <summary>
        /// 保留字
        /// </summary>
        string Reserved1 { get; }

        /// <summary>
        /// 保留字
        /// </summary>
        string Reserved2 { get; }

        /// <summary>
        /// Member items of the assembly, in file order.
        /// </summary>
        List<IEdsAssemItem> AssemN { get; }
    }
}
