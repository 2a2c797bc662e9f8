/*
 * Read-only contract for a backplane entry; only the communication rack identifier is settable.
 */
namespace Obledex.PLC.Common.Interface.DescriptionFile
{
    public interface ISupportBackplane
    {
        ushort Id { get; }
        string ModuleID { get; }
        string CommnuicationRackId { get; set; }
        bool IsDefaultBackplane { get; }
        bool IsMainBackplane { get; }
    }
}
