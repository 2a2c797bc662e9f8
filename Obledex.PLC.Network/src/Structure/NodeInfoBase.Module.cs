/*
 * Switches parameter state and online mode for every module of the node, rack by rack. Locking and
 * restoring parameters run with PropertyObservable notification turned off and stop at the first
 * module whose parameter behaviour reports failure. Entering or leaving online mode also cancels
 * any pending cut by clearing the cut markers and the copy-and-cut source.
 */
using Obledex.PLC.Common.Interface.DeviceBase;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.Network.DeviceBase;
using Obledex.PLC.ProjectFile.V0003;
using MoreLinq;

namespace Obledex.PLC.Network.Structure
{
    internal abstract partial class NodeInfoBase
    {
        #region Method
        public bool LockParameter()
        {
            // Notification is turned back on only after every module has locked its parameters.
            PropertyObservable.IsEnableNotify = false;
            foreach (var rackId in GetAllRackId())
            {
                foreach (var module in GetRackInfoByRackId(rackId)!.GetModuleBaseList())
                {
                    if (module.FieldBus.HardwareConfiguration.ParameterBehavior.LockParameter() == false)
                    {
                        return false;
                    }
                }
            }
            PropertyObservable.IsEnableNotify = true;
            return true;
        }

        public void SetOnlineMode(bool isOnlineMode)
        {
            // GetModuleByLocation reads this flag to decide which modules a slot number counts.
            this.IsOnlineMode = isOnlineMode;
            
            foreach (var rackId in GetAllRackId())
            {
                foreach (var module in GetRackInfoByRackId(rackId).GetModuleBaseList())
                {
                    if (module.FieldBus.HardwareConfiguration.ModuleState == ModuleState.Cutting)
                    {
                        module.FieldBus.HardwareConfiguration.ModuleState = ModuleState.None;
                        (module.FieldBus.HardwareConfiguration as IFunctionCardBehavior).FunctionCardBox
                            .FunctionCardSlotList.ForEach(x => x.IsCut = false);
                        // A cut does not carry across the mode change, so the recorded source is
                        // dropped together with the Cutting state and the function-card cut flags.
                        this.CopyCutSource.Clear();
                    }
                }
            }
        }

        public bool UnlockParameter()
        {
            // The finally block turns notification back on even when a module fails to restore or
            // an exception escapes.
            try
            {
                PropertyObservable.IsEnableNotify = false;
                foreach (var rackId in GetAllRackId())
                {
                    foreach (var module in GetRackInfoByRackId(rackId)!.GetModuleBaseList())
                    {
                        if (module.FieldBus.HardwareConfiguration.ParameterBehavior.RestoreParameter() == false)
                        {
                            return false;
                        }
                    }
                }
            }
            finally
            {
                PropertyObservable.IsEnableNotify = true;
            }
            return true;
        }
        #endregion
    }
}
