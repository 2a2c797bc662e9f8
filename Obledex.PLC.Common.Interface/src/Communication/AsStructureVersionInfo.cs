/*
 * Holds the firmware, hardware, serial number and MAC address texts of a device. The constructor
 * calls ResetVersion, so a new instance starts with the offline placeholder texts.
 */
using Obledex.PLC.Language;

namespace Obledex.PLC.Common.Interface.Communication
{
    public sealed class AsStructureVersionInfo
    {
        public AsStructureVersionInfo()
        {
            ResetVersion();
        }
        #region 屬性

        public string FirmwareVersion { get; set; }

        public string HardwareVersion { get; set; }

        public string SerialNumber { get; set; }

        public string MacAddress { get; set; }

        #endregion

        #region 方法
        /// <summary>
        /// Only the firmware and hardware texts are reset. SerialNumber and MacAddress keep their
        /// values, which are null on a new instance.
        /// </summary>
        public void ResetVersion()
        {
            FirmwareVersion = UserInterface.FirmwareVersionTextWhenOffline;
            HardwareVersion = UserInterface.HardwareVersionTextWhenOffline;
        }
        #endregion
    }
}
