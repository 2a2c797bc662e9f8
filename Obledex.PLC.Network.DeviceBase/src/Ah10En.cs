/*
 * Describes one network module's hardware configuration by extending AhXxEn. It adds only the
 * external tools the module supports: an EIP builder and a firmware update tool. Each tool is
 * labeled with its Soft value's display name.
 */
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.ProjectFile.V0003;
using static Obledex.PLC.Common.Utility.ExternalExecute;

namespace Obledex.PLC.Network.DeviceBase
{
  public class Ah10En : AhXxEn
  {
    public Ah10En(Ah10En hardwareConfiguration)
      : base(hardwareConfiguration)
    {
    }

    public Ah10En(long deviceId, bool isMainModule, bool isGroupMaster, RoughProductSeries hostDevice)
      : base(deviceId, isMainModule, isGroupMaster, hostDevice)
    {
    }

    /// <summary>
    /// Each read builds a new array of new Builder objects, so callers never share or mutate one
    /// cached list.
    /// </summary>
    public override Builder[] SupportBuilder =>
      new[]
      {
        new Builder((Soft)Soft.EIPBuilder, ((Soft) Soft.EIPBuilder).GetDisplayName()),
        new Builder((Soft)Soft.FirmwareUpdateTool, ((Soft) Soft.FirmwareUpdateTool).GetDisplayName()),
      };
  }
}
