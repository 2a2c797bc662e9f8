namespace Obledex.PLC.Common.Interface.DescriptionFile
{
    /// <summary>
    /// A function card that can be fitted to a port, and how many slots it takes.
    /// </summary>
    public interface IFunctionCard
    {
        /// <summary>
        ///     卡片ID
        /// </summary>
        ushort CardNo { get; }

        /// <summary>
        ///     模組碼
        /// </summary>
        string ModuleID { get; }

        /// <summary>
        ///     佔用槽數
        /// </summary>
        ushort OccupySlotCount { get; }
    }
}
