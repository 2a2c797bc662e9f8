/*
 * Picks the concrete HardwareConfiguration subclass for a device id. It looks up the device name
 * through DiaReader, converts it to upper case and tests it against a fixed sequence of
 * substrings, returning on the first match. The deviceId, isMainModule, isGroupMaster and
 * hostDevice arguments are passed unchanged to whichever constructor is chosen. Names that match
 * nothing get the generic HardwareConfigurationImp.
 */
using Obledex.PLC.DescriptionFile.Manager;
using Obledex.PLC.ProjectFile.V0003;

namespace Obledex.PLC.Network.DeviceBase
{
   /// <summary>
   /// 依裝置名稱建立對應的硬體組態
   /// </summary>
   public static class HardwareConfigurationFactory
   {
      /// <summary>
      /// 建立硬體組態
      /// </summary>
      /// <param name="deviceId"></param>
      /// <param name="isMainModule"></param>
      /// <param name="isGroupMaster"></param>
      /// <param name="hostDevice"></param>
      /// <returns></returns>
      public static HardwareConfiguration CreateHardwareConfiguration(long deviceId, bool isMainModule, bool isGroupMaster, RoughProductSeries hostDevice)
      {
         // Upper-casing makes every literal test below case-insensitive. The literals are already
         // upper case, so a mixed-case name still matches.
         string deviceName = DiaReader.GetDeviceName(deviceId).ToUpper();
         // The four CPU-family prefixes are honoured only for the main module. A non-main device
         // whose name contains "AS3" skips these four tests and falls through to the module tests
         // below.
         if (isMainModule && deviceName.Contains("AS3"))
         {
            return new As300Series(deviceId, isMainModule, isGroupMaster, hostDevice);
         }
         if (isMainModule && deviceName.Contains("AS2"))
         {
            return new As200Series(deviceId, isMainModule, isGroupMaster, hostDevice);
         }
         if (isMainModule && deviceName.Contains("AS1"))
         {
            return new As100Series(deviceId, isMainModule, isGroupMaster, hostDevice);
         }
         // Order decides ties because the tests use substring matching. A main-module name
         // containing both "AS3" and "AS5" gets As300Series.
         if (isMainModule && deviceName.Contains("AS5"))
         {
            return new As524cVariantCpuBase(deviceId, isMainModule, isGroupMaster, hostDevice);
         }
         // This more specific SCM test must stay ahead of the plain "AAS00SCM" test. Otherwise a
         // name that satisfies both would be caught by the general As00Scm branch.
         if (deviceName.Contains(DiaReader.As00ScmFEN02))
         {
            return new As00ScmFEN02(deviceId, isMainModule, isGroupMaster, hostDevice);
         }
         if (deviceName.Contains("AS00SCM"))
         {
            return new As00Scm(deviceId, isMainModule, isGroupMaster, hostDevice);
         }
         if (deviceName.Contains("AS01DNET"))
         {
            return new As01DeviceNet(deviceId, isMainModule, isGroupMaster, hostDevice);
         }
         if (deviceName.Contains("AS04SIL"))
         {
            return new As04Sil(deviceId, isMainModule, isGroupMaster, hostDevice);
         }
         if (deviceName.Contains("IFD8540"))
         {
            return new Ifd8540(deviceId, isMainModule, isGroupMaster, hostDevice);
         }
         if (deviceName.Contains("AS02LC"))
         {
            return new As02LC(deviceId, isMainModule, isGroupMaster, hostDevice);
         }
         // The AH CPU tests match on model number plus suffix, so "AHCPU521-DNP3" fails both the
         // "-EN" and "-RS2" tests for 521 and reaches its own branch.
         if (deviceName.Contains("AHCPU500-EN"))
         {
            return new AhCpu500En(deviceId, isMainModule, isGroupMaster, hostDevice);
         }
         if (deviceName.Contains("AHCPU500-RS2"))
         {
            return new AhCpu500Rs2(deviceId, isMainModule, isGroupMaster, hostDevice);
         }
         if (deviceName.Contains("AHCPU501-EN"))
         {
            return new AhCpu501En(deviceId, isMainModule, isGroupMaster, hostDevice);
         }
         if (deviceName.Contains("AHCPU501-RS2"))
         {
            return new AhCpu501Rs2(deviceId, isMainModule, isGroupMaster, hostDevice);
         }
         if (deviceName.Contains("AHCPU510-EN"))
         {
            return new AhCpu510En(deviceId, isMainModule, isGroupMaster, hostDevice);
         }
         if (deviceName.Contains("AHCPU510-RS2"))
         {
            return new AhCpu510Rs2(deviceId, isMainModule, isGroupMaster, hostDevice);
         }
         if (deviceName.Contains("AHCPU511-EN"))
         {
            return new AhCpu511En(deviceId, isMainModule, isGroupMaster, hostDevice);
         }
         if (deviceName.Contains("AHCPU511-RS2"))
         {
            return new AhCpu511Rs2(deviceId, isMainModule, isGroupMaster, hostDevice);
         }
         if (deviceName.Contains("AHCPU520-EN"))
         {
            return new AhCpu520En(deviceId, isMainModule, isGroupMaster, hostDevice);
         }
         if (deviceName.Contains("AHCPU520-RS2"))
         {
            return new AhCpu520Rs2(deviceId, isMainModule, isGroupMaster, hostDevice);
         }
         if (deviceName.Contains("AHCPU521-EN"))
         {
            return new AhCpu521En(deviceId, isMainModule, isGroupMaster, hostDevice);
         }
         if (deviceName.Contains("AHCPU521-RS2"))
         {
            return new AhCpu521Rs2(deviceId, isMainModule, isGroupMaster, hostDevice);
         }
         if (deviceName.Contains("AHCPU521-DNP3"))
         {
            return new AhCpu521Dnp3(deviceId, isMainModule, isGroupMaster, hostDevice);
         }
         if (deviceName.Contains("AHCPU530-EN"))
         {
            return new AhCpu530En(deviceId, isMainModule, isGroupMaster, hostDevice);
         }
         if (deviceName.Contains("AHCPU530-RS2"))
         {
            return new AhCpu530Rs2(deviceId, isMainModule, isGroupMaster, hostDevice);
         }
         if (deviceName.Contains("AHCPU531-EN"))
         {
            return new AhCpu531En(deviceId, isMainModule, isGroupMaster, hostDevice);
         }
         if (deviceName.Contains("AHCPU531-RS2"))
         {
            return new AhCpu531Rs2(deviceId, isMainModule, isGroupMaster, hostDevice);
         }
         // Any name containing "AHCPU560" is accepted here, whatever its suffix.
         if (deviceName.Contains("AHCPU560"))
         {
            return new AhCpu560(deviceId, isMainModule, isGroupMaster, hostDevice);
         }
         // The AH communication-module tests need two substrings, "AH" and a "-5A" suffix. For
         // example, "AH10EN-5A" fails the EMC test and matches the AH10 EN test that follows.
         if (deviceName.Contains("AH") && deviceName.Contains("EMC-5A"))
         {
            return new AhXxEmc(deviceId, isMainModule, isGroupMaster, hostDevice);
         }
         if (deviceName.Contains("AH10") && deviceName.Contains("EN-5A"))
         {
            return new Ah10En(deviceId, isMainModule, isGroupMaster, hostDevice);
         }
         if (deviceName.Contains("AH15") && deviceName.Contains("EN-5A"))
         {
            return new Ah15En(deviceId, isMainModule, isGroupMaster, hostDevice);
         }
         if (deviceName.Contains("AH") && deviceName.Contains("SCM-5A"))
         {
            return new AhXxScm(deviceId, isMainModule, isGroupMaster, hostDevice);
         }
         if (deviceName.Contains("AH") && deviceName.Contains("DNET-5A"))
         {
            return new AhDnet(deviceId, isMainModule, isGroupMaster, hostDevice);
         }
         if (deviceName.Contains("AH") && deviceName.Contains("PFBM-5A"))
         {
            return new AhPfbm(deviceId, isMainModule, isGroupMaster, hostDevice);
         }
         if (deviceName.Contains("AH") && deviceName.Contains("COPM-5A"))
         {
            return new AhCopm(deviceId, isMainModule, isGroupMaster, hostDevice);
         }
         // This is the fallback for unrecognised names and for non-main devices that only matched
         // a CPU prefix. The result is never null.
         return new HardwareConfigurationImp(deviceId, isMainModule, isGroupMaster, hostDevice);
      }
   }
}
