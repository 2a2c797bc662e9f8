using System;

namespace Obledex.PLC.Common.Interface.DescriptionFile
{
    /// <summary>
    /// One enumeration value and its text.
    /// </summary>
    public interface IEdsEnumItem
    {
        /// <summary>
        /// 參數值
        /// </summary>
        uint Enum { get; }

        /// <summary>
        /// 說明
        /// </summary>
        string EnumString { get; }
    }
}
