namespace Obledex.PLC.Common.Interface.DescriptionFile
{
    /// <summary>
    /// Menu entry that names one data exchange. The Id here is long while IDataExchange.Id is
    /// ushort.
    /// </summary>
    public interface IDataExchangeMenu
    {
        /// <summary>
        ///     參數資料模式組合項目ID
        /// </summary>
        long Id { get; }

        /// <summary>
        ///     名稱
        /// </summary>
        string Name { get; }

        /// <summary>
        ///     資料交換內容
        /// </summary>
        IDataExchange DataExchange { get; }
    }
}
