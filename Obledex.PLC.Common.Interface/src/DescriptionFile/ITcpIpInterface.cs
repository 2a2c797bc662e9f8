/*
 * Exposes a single nullable MaxInst value, which is null when absent.
 */
namespace Obledex.PLC.Common.Interface.DescriptionFile
{
    public interface ITcpIpInterface
    {
        uint? MaxInst { get; }
    }
}
