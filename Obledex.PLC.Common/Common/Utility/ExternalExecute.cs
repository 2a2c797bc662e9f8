using System.ComponentModel.DataAnnotations;

namespace Obledex.PLC.Common.Utility
{
    /// <summary>
    /// External programs that the suite starts for a module.
    /// </summary>
    public static class ExternalExecute
    {
        /// <summary>
        /// External tool that a module's configuration opens; the display name is the tool's name.
        /// </summary>
        public enum Soft
        {
            [Display(Name = "EIP Builder")]
            EIPBuilder,
            EipBuilder = EIPBuilder,
            EIP_BUILDER = EIPBuilder,
            EIPScanner = EIPBuilder,
            [Display(Name = "CANopen Builder")]
            CANopenBuilder,
            CanopenBuilder = CANopenBuilder,
            CANBuilder = CANopenBuilder,
            CANopenMaster = CANopenBuilder,
            [Display(Name = "SCMSoft")]
            CANopenBuilderNonBasic,
            [Display(Name = "DeviceNet Builder")]
            DNetBuilder,
            DeviceConfigTool = DNetBuilder,
            [Display(Name = "PROFIBUS Builder")]
            ANDBuilder,
            [Display(Name = "Serial Builder")]
            SerialBuilder,
            [Display(Name = "EtherCAT Builder")]
            ECATBuilder,
            [Display(Name = "LC Wizard")]
            LCWizard,
            [Display(Name = "Firmware Update Tool")]
            FirmwareUpdateTool
        }
    }
}
