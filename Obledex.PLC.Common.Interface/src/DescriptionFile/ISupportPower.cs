/*
 * Read-only pairing of a numeric Id with a power identifier.
 */
namespace Obledex.PLC.Common.Interface.DescriptionFile
{
    public interface ISupportPower
    {
        ushort Id { get; }
        string PowerId { get; }

    }
}
