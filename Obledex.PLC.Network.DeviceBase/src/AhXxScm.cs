/*
 * Describes a hardware module that offers one external tool, the serial builder, through
 * IExternalBuilderSupport. Both constructors only pass their arguments on to
 * HardwareConfigurationImp, so every other part of the configuration's state lives there.
 */
namespace Obledex.PLC.Network.DeviceBase
{
    using Common.Utility;
    using Common.Utility.Extension;
    using ProjectFile.V0003;
    using ExternalExecute = Obledex.PLC.Common.Utility.ExternalExecute.Soft;

    public class AhXxScm :
        HardwareConfigurationImp,
        IExternalBuilderSupport
    {
        public AhXxScm(AhXxScm hardwareConfiguration)
            : base(hardwareConfiguration)
        {
        }

        public AhXxScm(long deviceId, bool isMainModule,
           bool isGroupMaster, RoughProductSeries hostDevice)
            : base(deviceId, isMainModule, isGroupMaster, hostDevice)
        {
        }

        public Builder[] SupportBuilder
        {
            get
            {
                // A new array is built on every read, so a caller that changes the returned array
                // does not affect later reads.
                return new Builder[]
                {
                    new Builder(ExternalExecute.SerialBuilder, ExternalExecute.SerialBuilder.GetDisplayName()),
                };
            }
        }

        public Builder[] CurrentSupportBuilder
        {
            get
            {
                // The current set is the same single entry as SupportBuilder, because nothing here
                // narrows it by state.
                return this.SupportBuilder;
            }
        }
    }
}
