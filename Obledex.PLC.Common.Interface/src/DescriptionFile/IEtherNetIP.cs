/*
 * Exposes a numeric device ID and the EDS vendor, type, code and revision fields as strings.
 */
using Obledex.PLC.ProjectFile.V0003;

namespace Obledex.PLC.Common.Interface.DescriptionFile
{
    public interface IEtherNetIP
    {
        long DeviceId{ get; }
        string EdsVendorCode { get; }
        string EdsProductType { get; }
        string EdsProductCode { get; }
        string EdsMajRev { get; }
        string EdsMinRev { get; }
    }
}
