/*
 * Describes an LC module whose hardware configuration adds nothing to the base except naming the
 * LC Wizard as its single external builder, for both the supported and the current builder list.
 */
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Common.Interface.DeviceBase;
using Obledex.PLC.Common.Utility;
using static Obledex.PLC.Common.Utility.ExternalExecute;
using Obledex.PLC.DescriptionFile.Manager;
using Obledex.PLC.Define.Appearance;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.Define.Protocol.HWCONFIG;
using Obledex.PLC.Language;
using Obledex.PLC.ProjectFile.V0003;

namespace Obledex.PLC.Network.DeviceBase
{
    /// <summary>
    ///  AS02LC
    /// </summary>
    internal class As02LC : HardwareConfigurationImp, IExternalBuilderSupport
    {
        private static readonly Builder BUILDER_LC_WIZARD = new Builder(Soft.LCWizard, "LC Wizard");

        public As02LC(As02LC hardwareConfiguration)
            : base(hardwareConfiguration)
        {}

        public As02LC(long deviceId, bool isMainModule, bool isGroupMaster, RoughProductSeries hostDevice)
            : base(deviceId, isMainModule, isGroupMaster, hostDevice)
        {}

        public Builder[] SupportBuilder
        {
            // Each read builds a fresh array around the shared static builder, so changing a
            // returned array leaves later reads unaffected.
            get { return new[] { BUILDER_LC_WIZARD }; }
        }

        public Builder[] CurrentSupportBuilder => SupportBuilder;
    }
}
