namespace Obledex.PLC.Common.Interface.DescriptionFile
{
    /// <summary>
    /// One bought-in item with its connection details.
    /// </summary>
    public interface IPurchaseItem
    {
        /// <summary>
        ///     外購品ID
        /// </summary>
        uint Id { get; }

        /// <summary>
        ///     名稱
        /// </summary>
        string Name { get; }

        /// <summary>
        ///     駁接名稱
        /// </summary>
        string DescrName { get; }

        /// <summary>
        ///     詳細連線資訊
        /// </summary>
        string DetailName { get; }
    }
}
