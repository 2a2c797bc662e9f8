namespace Obledex.PLC.Common.Interface.DescriptionFile
{
    /// <summary>
    /// Serial port settings from the description file, all kept as raw strings.
    /// </summary>
    public interface ICom
    {
        /// <summary>
        ///     介面
        /// </summary>
        string Interface { get; }

        /// <summary>
        ///     Baud Rate
        /// </summary>
        string BaudRate { get; }

        /// <summary>
        ///     Data Format
        /// </summary>
        string DataFormat { get; }

        /// <summary>
        ///     站號
        /// </summary>
        string StationNum { get; }

        /// <summary>
        ///     模式
        /// </summary>
        string Mode { get; }
    }
}
