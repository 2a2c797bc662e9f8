namespace Obledex.PLC.DescriptionFile.Structure.EDS
{
    /// <summary>
    /// 檔案
    /// </summary>
    public class File
    {
        /// <summary>
        /// Every value is kept as the text read from the file, dates and times included, with no
        /// parsing.
        /// </summary>
        public string DescText { get; set; }

        /// <summary>
        /// 建立日期
        /// </summary>
        public string CreateDate { get; set; }

        /// <summary>
        /// 建立時間
        /// </summary>
        public string CreateTime { get; set; }

        /// <summary>
        /// 最後修改日期
        /// </summary>
        public string ModDate { get; set; }

        /// <summary>
        /// 最後修改時間
        /// </summary>
        public string ModTime { get; set; }

        /// <summary>
        /// 檔案修訂
        /// </summary>
        public string Revision { get; set; }

        /// <summary>
        /// 首頁Url
        /// </summary>
        public string HomeURL { get; set; }

        /// <summary>
        /// 忽略更改
        /// </summary>
        public File_Exclude Exclude { get; set; }

        /// <summary>
        /// EDS檔案CRC
        /// </summary>
        public string EDSFileCRC { get; set; }
    }
}
