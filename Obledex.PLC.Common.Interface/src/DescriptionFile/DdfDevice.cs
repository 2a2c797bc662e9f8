namespace Obledex.PLC.Common.Interface.DescriptionFile
{
    using System;
    using Obledex.PLC.ProjectFile.V0003;
    using Define.Enum;

    /// <summary>
    ///     (程式轉換器)硬體設定基本資訊定義檔/DDF 設備型號資料
    /// </summary>
    public sealed class DdfDevice : IDdfDevice
    {
        /// <inheritdoc />
        public FileTypeCode Type => FileTypeCode.Ddf;

        /// <inheritdoc />
        public string VendorCode { get; set; }

        /// <inheritdoc />
        public string ProdClass { get; set; }

        /// <inheritdoc />
        public DeviceType ProdSeries { get; set; }

        /// <inheritdoc />
        public string ProdType { get; set; }

        /// <inheritdoc />
        public string ProdCode { get; set; }

        #region IEquatable<IDdfDevice>

        /// <summary>
        ///     Check if object is special kind of IDdfDevice instance and if its values are equal to this's values.
        /// </summary>
        /// <returns>
        ///     true if equals, false otherwise
        /// </returns>
        public bool Equals(IDdfDevice other)
        {
            // Type is not compared, so only the five code fields decide equality.
            if (other == null)
            {
                return false;
            }

            // The string fields use ordinal, case-sensitive equality, and two nulls count as
            // equal.
            if (VendorCode == other.VendorCode &&
                ProdClass  == other.ProdClass &&
                ProdSeries == other.ProdSeries &&
                ProdType   == other.ProdType &&
                ProdCode   == other.ProdCode)
            {
                return true;
            }

            return false;
        }
        #endregion
    }
}
