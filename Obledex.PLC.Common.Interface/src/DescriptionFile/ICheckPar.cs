/*
 * Exposes only a read-only name for a check parameter entry.
 */
namespace Obledex.PLC.Common.Interface.DescriptionFile
{
    public interface ICheckPar
    {
        /// <summary>
        ///     名稱
        /// </summary>
        string Name { get; }
    }
}
