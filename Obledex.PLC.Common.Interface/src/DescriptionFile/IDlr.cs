/*
 * Exposes one read-only string, RingSupervisorCapabl, and nothing else.
 */
namespace Obledex.PLC.Common.Interface.DescriptionFile
{
    public interface IDlr
    {
        string RingSupervisorCapabl { get; }
    }
}
