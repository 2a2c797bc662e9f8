/*
 * Describes one ESI device entry on top of IFileInfo. It gives the source and INI paths, vendor
 * and product identifiers, revision, descriptive text and small image data, plus a writable
 * DeviceImage with an ImgChanged flag.
 */
using System.Drawing;

namespace Obledex.PLC.Common.Interface.DescriptionFile
{
    public interface IEsiInfo : IFileInfo
    {
        string SourceFilePath { get; }

        string VendorId { get; }

        string Name { get; }

        string ImageData16x14 { get; }

        string VendorName { get; }

        string ESIFileName { get; }

        string Description { get; }

        string RevisionNo { get; }

        string ProductCode { get; }

        string IniPath { get; }

        Image DeviceImage { get; set; }

        bool ImgChanged { get; set; }
    }
}
