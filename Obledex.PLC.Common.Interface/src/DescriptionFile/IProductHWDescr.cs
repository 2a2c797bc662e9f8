namespace Obledex.PLC.Common.Interface.DescriptionFile
{
    /// <summary>
    /// Hardware description entry, with name texts in several languages.
    /// </summary>
    public interface IProductHWDescr
    {
        /// <summary>
        ///     參數資料模式組合項目ID
        /// </summary>
        int ItemId { get; }

        /// <summary>
        ///     名稱
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Traditional Chinese name.
        /// </summary>
        string Name_CHT { get; }

        /// <summary>
        /// Simplified Chinese name.
        /// </summary>
        string Name_CHS { get; }

        /// <summary>
        ///     Ip、Udp
        /// </summary>
        string Location { get; }

        /// <summary>
        ///     32
        /// </summary>
        string Length { get; }

        /// <summary>
        ///     說明檔名稱內容  IP_(y)           IP:(y)(一進制)
        /// </summary>
        string ContentName { get; }

        /// <summary>
        /// Traditional Chinese content name.
        /// </summary>
        string ContentName_CHT { get; }

        /// <summary>
        /// Simplified Chinese content name.
        /// </summary>
        string ContentName_CHS { get; }
    }
}
