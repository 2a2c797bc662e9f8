/*
 * Describes a DeviceNet module's hardware configuration. It offers one external builder and keeps
 * a DataExchange device range, which is created empty at construction and again on every Reload.
 */
using Obledex.PLC.Common.Interface.DeviceBase;
using Obledex.PLC.Common.Utility;
using static Obledex.PLC.Common.Utility.ExternalExecute;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.ProjectFile.V0003;

namespace Obledex.PLC.Network.DeviceBase
{
    /// <summary>
    ///  AS01DN
    /// </summary>
    public sealed class As01DeviceNet : HardwareConfigurationImp, IExternalBuilderSupport
    {
        public As01DeviceNet(long deviceId, bool isMainModule, bool isGroupMaster, RoughProductSeries hostDevice)
            : base(deviceId, isMainModule, isGroupMaster, hostDevice)
        {
            InitializeClassMembers();
        }

        /// <summary>
        /// The copy does not take over the source's DataExchange; InitializeClassMembers gives it a
        /// new empty range instead.
        /// </summary>
        public As01DeviceNet(As01DeviceNet as01DeviceNet)
            : base(as01DeviceNet)
        {
            InitializeClassMembers();
        }

        public FunctionCardDeviceRange DataExchange { get; private set; }

        private static readonly Builder BUILDER_DEVICENET_BUILDER = new Builder(Soft.DeviceConfigTool, "DeviceNet Builder");

        public Builder[] SupportBuilder
        {
            // Each read returns a new one-element array, so a caller that changes it cannot affect
            // the shared static builder list.
            get { return new[] { BUILDER_DEVICENET_BUILDER }; }
        }
        public Builder[] CurrentSupportBuilder => SupportBuilder;

        public override HardwareConfiguration Clone()
        {
            return new As01DeviceNet(this);
        }

        public override void Reload()
        {
            // The base state is reloaded first, then DataExchange is replaced, which drops any
            // range set before the reload.
            base.Reload();
            DataExchange = new FunctionCardDeviceRange();
        }

        private void InitializeClassMembers()
        {
            DataExchange = new FunctionCardDeviceRange();
        }
    }
}
