/*
 * Gives a CPU's R and L slot counts as 64-bit values.
 */
namespace Obledex.PLC.Common.Interface.DescriptionFile
{
    public interface IInstallRestrictionsForCPU
    {
        /// <summary>
        ///     最大可安裝數量
        /// </summary>
        long RSlotCount { get; }

        long LSlotCount { get; }
    }
}
