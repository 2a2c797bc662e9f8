using System.IO;
using Delta.IO;
using EIPBuilder.Utility;

namespace ECATBuilder
{
    public static class EcatUtility
    {
        /// <summary>
        /// The EtherCAT master module when the PLC project's hardware configuration names none.
        /// </summary>
        public const string DEFAULT_MASTER_NAME = "AH10EMC";

        /// <summary>
        /// The master's name: opened from the PLC project's hardware configuration, the device label
        /// that the project's ini gives (PRJ_DATA, DEVICE_LABEL); otherwise, or when it gives none,
        /// DEFAULT_MASTER_NAME.
        /// </summary>
        public static string GetEcatMasterNameFromHwconfig()
        {
            if (ProjectInfo.IsOpenFromHw)
            {
                string iniPath = ProjectInfo.IspProjectPath + "\\" + ProjectInfo.IspProjectName + ".ini";
                if (File.Exists(iniPath))
                {
                    string label = new Ini(iniPath).ReadIni("PRJ_DATA", "DEVICE_LABEL", 500);
                    if (!string.IsNullOrWhiteSpace(label))
                    {
                        return label;
                    }
                }
            }
            return DEFAULT_MASTER_NAME;
        }
    }
}
