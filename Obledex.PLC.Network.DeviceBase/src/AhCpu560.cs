/*
 * Models a CPU device with fixed device-range limits, two supported builders, a fixed
 * remote-module limit and a tracked redundancy state. When DDF parameter 25 changes its "Value",
 * the property-changed handler parses the new text and, if the redundancy mode flips, raises a
 * RedundantModeChanged packet through ChangeRedundancyEventNotify. The fiber-optic and
 * master-connection setters raise their own status packets the same way. The handler acts only on
 * parameter 25, and subscription is requested only for that parameter.
 */
using Obledex.PLC.Common.Interface.DeviceBase;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.DescriptionFile.DdfParameter;
using Obledex.PLC.ProjectFile.V0003;
using System.ComponentModel;

namespace Obledex.PLC.Network.DeviceBase
{
    public class AhCpu560 : AhCpuBase, IRedundant, IDeviceRangeRule, IExternalBuilderSupport
    {
        private const int DdfParamN_Is_Redundancy = 25;
        /// <summary>
        /// Both connection flags start true, and reading them raises no notification.
        /// </summary>
        private bool _isConnectedMaster = true;
        private bool _isConnectedFiberOpticCable = true;

        public AhCpu560(AhCpu560 hardwareConfiguration) : base(hardwareConfiguration)
        {
        }

        public AhCpu560(long deviceId, bool isMainModule, bool isGroupMaster, RoughProductSeries hostDevice) : base(deviceId, isMainModule,
            isGroupMaster, hostDevice)
        {
        }

        public bool IsRedundant { get; set; }

        public bool IsConnectedFiberOpticCable
        {
            get { return _isConnectedFiberOpticCable; }
            set
            {
                // A packet is raised on every assignment, even when the new value equals the old
                // one.
                _isConnectedFiberOpticCable = value;
                AhRedundantPacket e = new AhRedundantPacket() { PacketType = AhRedundantPacket.RedundantPacketType.FiberOpticCableStatusChanged, Status = _isConnectedFiberOpticCable};
                ChangeRedundancyEventNotify.Invoke(e);
            }
        }

        public bool IsConnectedMaster
        {
            get { return _isConnectedMaster; }
            set
            {
                // Like the fiber-optic setter, this notifies on every assignment, carrying the
                // stored value as Status.
                _isConnectedMaster = value;
                AhRedundantPacket e = new AhRedundantPacket() { PacketType = AhRedundantPacket.RedundantPacketType.ConnectedMasterStatusChanged, Status = _isConnectedMaster };
                ChangeRedundancyEventNotify.Invoke(e);
            }
        }

        public uint START_DEVICERANGE_CPU_TYPE_D => 0;

        /// <summary>
        /// These D, X and Y range ends are larger than the EMC device's (0x20000 and 1024).
        /// </summary>
        public uint END_DEVICERANGE_CPU_TYPE_D => 0x40000;

        public uint START_DEVICERANGE_CPU_TYPE_D_WRITE => 0;

        public uint END_DEVICERANGE_CPU_TYPE_D_WRITE => 0;

        public uint START_DEVICERANGE_TYPE_X => 0;

        public uint END_DEVICERANGE_TYPE_X => 4096;

        public uint START_DEVICERANGE_TYPE_Y => 0;

        public uint END_DEVICERANGE_TYPE_Y => 4096;

        public uint START_DEVICERANGE_RTU_TYPE_D => 0;

        public uint END_DEVICERANGE_RTU_TYPE_D => 0;

        public uint TYPE_XADDY_DEVICERANGE_COUNT => 272;

        public uint DEVICERANGE_D_SIZE => 0;

        public Builder[] SupportBuilder
        {
            get
            {
                // A new array is built on each read, and CurrentSupportBuilder returns that same
                // kind of fresh array.
                return new Builder[] { EIP_BUILDER, FIRMWARE_UPDATE_TOOL };
            }
        }

        public Builder[] CurrentSupportBuilder => SupportBuilder;

        public override uint GetMaxRemoteModuleCount()
        {
            return 15;
        }

        protected override void DdfParameterValue_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Events from senders that are not DdfParameterValue, or for properties other than
            // "Value", are ignored.
            if (!(sender is DdfParameterValue val))
            {
                return;
            }

            if (e.PropertyName != "Value")
            {
                return;
            }

            var paramN = val.Param_N;
            switch (paramN)
            {
                case DdfParamN_Is_Redundancy:
                    ChangeRedundantMode(val.Value);
                    break;
            }
        }

        /// <summary>
        /// This matches the single case handled in DdfParameterValue_PropertyChanged.
        /// </summary>
        protected override bool IsRequiredToSubscribePropertyChangedEvent(IDdfParameterValue ddfParameterValue)
        {
            return ddfParameterValue.Param_N == DdfParamN_Is_Redundancy;
        }

        private void ChangeRedundantMode(string value)
        {
            // int.Parse throws on empty or non-numeric text; any number other than 1, such as "0"
            // or "2", means not redundant.
            var isRedundancy = int.Parse(value) == 1;

            // With IsRedundant false, a value of "1" raises Status true, and a second "1" then
            // raises nothing because the state is unchanged.
            var isRedundancyChanged = isRedundancy != IsRedundant;
            if (isRedundancyChanged)
            {
                IsRedundant = isRedundancy;
                var e = new AhRedundantPacket() { PacketType = AhRedundantPacket.RedundantPacketType.RedundantModeChanged };

                // Status always equals the new IsRedundant value.
                if (IsRedundant)
                {
                    e.Status = true;
                    ChangeRedundancyEventNotify.Invoke(e);
                }
                else
                {
                    e.Status = false;
                    ChangeRedundancyEventNotify.Invoke(e);
                }
            }
        }
    }
}
