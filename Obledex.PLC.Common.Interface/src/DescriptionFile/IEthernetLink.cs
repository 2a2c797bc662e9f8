/*
 * Exposes one unsigned value, MaxInst, for the Ethernet link object.
 */
namespace Obledex.PLC.Common.Interface.DescriptionFile
{
    public interface IEthernetLink
    {
        uint MaxInst { get; }
    }
}
