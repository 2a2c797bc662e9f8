/*
 * Innermost group level, adding only an ID to IGroupBase's name, attribute and parameter number.
 */
namespace Obledex.PLC.Common.Interface.DescriptionFile
{
    public interface ISub2Group : IGroupBase
    {
        /// <summary>
        ///     ID
        /// </summary>
        ushort Id { get; }
    }
}
