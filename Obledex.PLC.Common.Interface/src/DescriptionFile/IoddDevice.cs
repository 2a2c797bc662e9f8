namespace Obledex.PLC.Common.Interface.DescriptionFile
{
    using Define.Enum;

    /// <summary>
    ///     (程式轉換器)硬體設定基本資訊定義檔/IODD 設備型號資料
    /// </summary>
    public sealed class IoddDevice : IIoddDevice
    {
        /// <summary>
        ///     初始化 <see cref="IoddDevice"/>
        /// </summary>
        /// <param name="iODDVersion">
        ///     IODD 版本
        /// </param>
        /// <param name="vendorId">
        ///     VendorId ID
        /// </param>
        /// <param name="deviceId">
        ///     DeviceId ID
        /// </param>
        /// <param name="productId">
        ///     ProductId ID
        /// </param>
        public IoddDevice(IoddVersion   iODDVersion,
                         uint           vendorId,
                         uint           deviceId, 
                         string productId)
        {
            Version     = iODDVersion;
            VendorId    = vendorId;
            DeviceId    = deviceId;
            ProductId   = productId;
        }

        /// <summary>
        ///     初始化 <see cref="IoddDevice"/>
        /// </summary>
        /// <param name="iODDVersion">
        ///     IODD 版本
        /// </param>
        /// <param name="vendorId">
        ///     VendorId ID
        /// </param>
        /// <param name="deviceId">
        ///     DeviceId ID
        /// </param>
        public IoddDevice(IoddVersion   iODDVersion, 
                          uint          vendorId, 
                          uint          deviceId)
        {
            Version     = iODDVersion;
            VendorId    = vendorId;
            DeviceId    = deviceId;
            // ProductId becomes an empty string rather than null when the overload without it is
            // used.
            ProductId   = string.Empty;
        }


        /// <inheritdoc />
        public FileTypeCode Type => FileTypeCode.Iodd;

        /// <inheritdoc />
        public IoddVersion Version { get; }

        /// <inheritdoc />
        public uint DeviceId { get; }   

        /// <inheritdoc />
        public uint VendorId { get;  }  

        /// <inheritdoc />
        public string ProductId { get; } 
    }
}
