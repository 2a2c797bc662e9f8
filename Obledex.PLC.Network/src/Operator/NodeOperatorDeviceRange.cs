/*
 * Exposes the device-range operations of one node by passing each call straight to the
 * NodeInfoBase given at construction. It keeps no state of its own besides that reference, so
 * every result and side effect comes from that object.
 */
using System;

using Obledex.PLC.Define.Enum;
using Obledex.PLC.Network.DeviceBase;
using Obledex.PLC.Network.Structure;
using Obledex.PLC.Common.Utility;

namespace Obledex.PLC.Network.Operator
{
    public class NodeOperatorDeviceRange
    {
        private readonly NodeInfoBase _nodeInfo;



        /// <summary>
        /// Internal, so only this assembly can create the operator; the reference is stored as
        /// given, without a null check.
        /// </summary>
        internal NodeOperatorDeviceRange(NodeInfoBase nodeInfo)
        {
            _nodeInfo = nodeInfo;
        }

        public void RearrangeDeviceRegister()
        {
            _nodeInfo.RearrangeDeviceRange();

        }

        public MyResult ResetDeviceRangeStartValue(Guid targetId, DataType type, uint value, DeviceRangeInOut deviceRangeInOut)
        {
            return _nodeInfo.ResetDeviceRangeStartValue(targetId, type, value, deviceRangeInOut);
        }

        public void ResetDeviceRangeAndDataExchange()
        {
            _nodeInfo.ResetFunctionCardDeviceRangeDataExchange();
        }

        /// <summary>
        /// Callers can check this before calling ResetDeviceRangeStartValue for a module's input or
        /// output range.
        /// </summary>
        public bool CanSetModuleDeviceRangeStartValue(Guid rackId, ModuleBase moduleBase, DeviceRangeInOut deviceRangeInOut)
        {
            return _nodeInfo.CanSetModuleDeviceRangeStartValue(rackId, moduleBase, deviceRangeInOut);
        }

        public bool CanSetFunctionCardDeviceRangeStartValue(DeviceRangeInOut deviceRangeInOut)
        {
            return _nodeInfo.CanSetFunctionCardDeviceRangeStartValue(deviceRangeInOut);
        }

        public string GetDeviceRange(DataType dataType)
        {
            return _nodeInfo.GetDeviceRange(dataType);
        }

        public MyResult ResetDeviceRange(ModuleBase moduleBase)
        {
            return _nodeInfo.ResetDeviceRange(moduleBase);
        }
    }
}
