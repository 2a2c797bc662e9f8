namespace Obledex.PLC.Common.Interface.DescriptionFile
{
    /// <summary>
    /// One combo option of a parameter; Index and ItemGrpNo are raw strings from the file.
    /// </summary>
    public interface IComboPar
    {
        /// <summary>
        ///     組合參數ID
        /// </summary>
        ushort Id { get; }

        /// <summary>
        ///     組合名稱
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
