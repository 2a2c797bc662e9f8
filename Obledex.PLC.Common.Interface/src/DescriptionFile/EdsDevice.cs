namespace Obledex.PLC.Common.Interface.DescriptionFile
{
    using Define.Enum;

    /// <summary>
    ///     (程式轉換器)硬體設定基本資訊定義檔/EDS 設備型號資料
    /// </summary>
    public sealed class EdsDevice : IEdsDevice
    {
        /// <inheritdoc />
        public FileTypeCode Type => FileTypeCode.Eds;

        /// <inheritdoc />
        public long VendCode { get; set; }

        /// <inheritdoc />
        public long ProdType { get; set; }

        /// <inheritdoc />
        public long ProdCode { get; set; }

        /// <inheritdoc />
        public long MajRev { get; set; }

        /// <inheritdoc />
        public long MinRev { get; set; }
    }
}
