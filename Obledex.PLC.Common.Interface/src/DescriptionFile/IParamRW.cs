namespace Obledex.PLC.Common.Interface.DescriptionFile
{
    /// <summary>
    /// How one parameter is read and written; ParamNo links it to a parameter entry.
    /// </summary>
    public interface IParamRW
    {
        /// <summary>
        ///     參數資料模式組合項目ID
        /// </summary>
        ushort Id { get; }

        /// <summary>
        ///     名稱
        /// </summary>
        string Name { get; }

        /// <summary>
        ///     讀取功能碼
        /// </summary>
        string ReadFunc { get; }

        /// <summary>
        ///     寫入功能碼
        /// </summary>
        string WriteFunc { get; }

        /// <summary>
        ///     寫入區域碼
        /// </summary>
        string AreaCode { get; }

        /// <summary>
        ///     位址
        /// </summary>
        string Address { get; }

        /// <summary>
        ///     參數號碼
        /// </summary>
        string ParamNo { get; }

        /// <summary>
        ///     讀取檢查碼
        /// </summary>
        string Checksum { get; }

        /// <summary>
        ///     可寫入狀態(D/L)
        /// </summary>
        string WriteLimit { get; }
    }
}
