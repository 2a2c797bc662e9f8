/*
 * Read-only CPU product identity: vendor, product type, series as a DeviceType, name, description,
 * numeric device ID and the supported protocol types.
 */
using Obledex.PLC.ProjectFile.V0003;
using System.Collections.Generic;

namespace Obledex.PLC.Common.Interface.DescriptionFile
{
    public interface ICpuProductInfo
    {
        string Vendor { get; }
        string ProductType { get; }
        DeviceType ProductSeries { get; }
        string ProductName { get; }
        string Description { get; }
        long DeviceId { get; }
        List<ProtocolType> ProtocolTypeList { get; }
    }
}
