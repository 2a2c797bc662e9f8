/*
 * Gives one static entry point for reading and writing the older hardware-configuration project
 * files. Each method hands its arguments unchanged to the matching file class and returns that
 * class's MyResult without inspecting it. Loads take a device type and a path, while saves take
 * the file's info object and a path and return MyResult<bool>. The .ex file has separate loaders
 * for the two CPU families but a single saver, and the project .ini file can only be saved.
 */
using Obledex.PLC.Common.Interface.ProjectConverter;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.ProjectFile.V0003;

namespace Obledex.PLC.Network.ProjectConverter.HWCONFIG
{
    /// <summary>
    /// HWCONFIG 舊專案檔(.hw, .para, .dlhw, .ex, 專案 .ini)的讀寫入口
    /// </summary>
    public static class HwConfigConverter
    {
        #region Load

        /// <summary>
        /// 讀取Hw.hw檔
        /// </summary>
        public static MyResult<HwHwInfo> LoadHwHw(DeviceType deviceType, string path)
        {
            // The device type passes straight through to HwHwFile.Load.
            return HwHwFile.Load(deviceType, path);
        }

        /// <summary>
        /// 讀取Hw.para檔
        /// </summary>
        public static MyResult<HwParaInfo> LoadHwPara(DeviceType deviceType, string path)
        {
            return HwPara.Load(deviceType, path);
        }

        /// <summary>
        /// 讀取.dlhw檔
        /// </summary>
        public static MyResult<HwDlhwInfo> LoadHwDlhw(DeviceType deviceType, string path)
        {
            return HwDlhw.Load(deviceType, path);
        }

        /// <summary>
        /// 讀取AH主機的.ex檔
        /// </summary>
        public static MyResult<HwExInfo> LoadHwExForAh(DeviceType deviceType, string path)
        {
            // The caller chooses the AH or AS loader, since nothing here looks at the device type
            // to pick one.
            return HwEx.LoadForAh(deviceType, path);
        }

        /// <summary>
        /// 讀取AS主機(或模組)的.ex檔
        /// </summary>
        public static MyResult<HwExInfo> LoadHwExForAs(DeviceType deviceType, string path)
        {
            // The AS loader goes to HwEx.LoadForAs with the same arguments as the AH loader.
            return HwEx.LoadForAs(deviceType, path);
        }

        #endregion Load

        #region Save

        /// <summary>
        /// Hw.hw檔存檔
        /// </summary>
        public static MyResult<bool> SaveHwHw(HwHwInfo info, string path)
        {
            return HwHwFile.Save(info, path);
        }

        /// <summary>
        /// Hw.para檔存檔
        /// </summary>
        public static MyResult<bool> SaveHwPara(HwParaInfo info, string path)
        {
            return HwPara.Save(info, path);
        }

        /// <summary>
        /// .dlhw檔存檔
        /// </summary>
        public static MyResult<bool> SaveHwDlhw(HwDlhwInfo info, string path)
        {
            return HwDlhw.Save(info, path);
        }

        /// <summary>
        /// .ex檔存檔
        /// </summary>
        public static MyResult<bool> SaveHwEx(HwExInfo info, string path)
        {
            // One saver serves both families, because it takes only the info object and the path.
            return HwEx.Save(info, path);
        }

        /// <summary>
        /// 專案 .ini 檔存檔
        /// </summary>
        public static MyResult<bool> SaveIspSoftIni(IspSoftIniInfo info, string path)
        {
            // No loader for the project .ini file exists alongside this saver.
            return IspSoftIni.Save(info, path);
        }

        #endregion Save
    }
}
