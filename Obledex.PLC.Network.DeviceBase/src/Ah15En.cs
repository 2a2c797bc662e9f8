/*
 * Describes a network module's hardware configuration on top of AhXxEn. It advertises only the
 * firmware update tool and, unlike Ah10En, no EIP builder.
 */
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.ProjectFile.V0003;
using static Obledex.PLC.Common.Utility.ExternalExecute;

namespace Obledex.PLC.Network.DeviceBase
{
  public class Ah15En : AhXxEn
  {
    public Ah15En(Ah15En hardwareConfiguration)
      : base(hardwareConfiguration)
    {
    }

    public Ah15En(long deviceId, bool isMainModule, bool isGroupMaster, RoughProductSeries hostDevice)
      : base(deviceId, isMainModule, isGroupMaster, hostDevice)
    {
    }

    /// <summary>
    /// Each get returns a fresh one-element array; adding a tool means adding an entry here.
    /// </summary>
    public override Builder[] SupportBuilder =>
      new[]
      {
        new Builder((Soft)Soft.FirmwareUpdateTool,((Soft) Soft.FirmwareUpdateTool).GetDisplayName()),
      };
  }
}
