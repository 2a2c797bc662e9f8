/*
 * Declares an AH module configuration that hands both constructor forms straight to the hardware
 * configuration base and offers its external tools through the external builder interface.
 */
namespace Obledex.PLC.Network.DeviceBase
{
    using Common.Utility;
    using ProjectFile.V0003;

    public partial class AhXxEn :
        HardwareConfigurationImp,
        IExternalBuilderSupport
    {
        /// <summary>
        /// Adds no state of its own, so all setup from the given instance happens in the base
        /// constructor.
        /// </summary>
        public AhXxEn(AhXxEn hardwareConfiguration)
            : base(hardwareConfiguration)
        {
        }

        public AhXxEn(long deviceId, bool isMainModule,
           bool isGroupMaster, RoughProductSeries hostDevice)
            : base(deviceId, isMainModule, isGroupMaster, hostDevice)
        {
        }

        /// <summary>
        /// Returns SupportBuilder, the external tools that this module offers.
        /// </summary>
        public Builder[] CurrentSupportBuilder
        {
            get
            {
                // Passed through as is, with no filtering.
                return this.SupportBuilder;
            }
        }
    }
}
