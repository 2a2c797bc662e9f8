/*
 * RTU mode queries, working mode parameter access, and remote module count handling. Count getters
 * and setters come in pairs, with and without a working mode argument.
 */
namespace Obledex.PLC.Network.DeviceBase
{
    public interface IRtuBehavior
    {
        bool IsRtuMode { get; }
        bool IsRtuCountParameter(int paramN);

        int GetWorkingModeParameterNo();
        /// <summary>
        /// Values come back through out parameters alongside the bool result.
        /// </summary>
        bool GetRemoteModuleCountRangeLimit(int workingMode, out int min, out int max);
        bool GetRemoteModuleCount(int workingMode, out int count);
        bool GetRemoteModuleCount(out int count);
        uint GetMaxRemoteModuleCount();
        bool SetRemoteModuleCount(int workingMode, int count);
        bool SetRemoteModuleCount(int count);
        bool SetWorkingModeParameterNo(int workingMode);
        bool RemoveRemoteRack();
        bool RemoveAllRemoteRack();
    }
}
