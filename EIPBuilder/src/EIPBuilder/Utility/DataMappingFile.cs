namespace EIPBuilder.Utility
{
    /// <summary>
    /// 資料交換表暫存檔的種類
    /// </summary>
    public enum DataMappingFile
    {
        /// <summary>
        /// Temp is 0, the enum's default value.
        /// </summary>
        Temp,
        NoTag,
        Backup
    }
}
