namespace Obledex.PLC.Common.Interface.DescriptionFile
{
    /// <summary>
    /// One selectable item of a combo set.
    /// </summary>
    public interface IItem
    {
        /// <summary>
        ///     項目選項
        /// </summary>
        ushort ItemId { get; }

        /// <summary>
        ///     名稱
        /// </summary>
        string Name { get; }

        /// <summary>
        ///     索引堆疊
        /// </summary>
        string Index { get; }

        /// <summary>
        ///     選項群組編號
        /// </summary>
        string ItemGrpNo { get; }
    }
}
