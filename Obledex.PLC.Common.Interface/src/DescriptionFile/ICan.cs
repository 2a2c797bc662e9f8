namespace Obledex.PLC.Common.Interface.DescriptionFile
{
    /// <summary>
    /// CAN input and output mapping, kept as the raw strings from the description file.
    /// </summary>
    public interface ICan
    {
        /// <summary>
        ///     輸入地址
        /// </summary>
        string InputAddr { get; }

        /// <summary>
        ///     輸入個數
        /// </summary>
        string InputCount { get; }

        /// <summary>
        ///     輸出地址
        /// </summary>
        string OutputAddr { get; }

        /// <summary>
        ///     輸出個數
        /// </summary>
        string OutputCount { get; }
    }
}
