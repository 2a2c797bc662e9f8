/*
 * Exposes a single read-only label string, which IParamComm uses as its display.
 */
namespace Obledex.PLC.Common.Interface.DescriptionFile
{
    public interface IDisplay
    {
        /// <summary>
        ///     標籤名稱
        /// </summary>
        string Label { get; }
    }
}
