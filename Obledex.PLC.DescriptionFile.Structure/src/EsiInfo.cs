using System.Drawing;
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Define.Enum;

namespace Obledex.PLC.DescriptionFile.Structure
{
    /// <inheritdoc />
    internal sealed class EsiInfo : IEsiInfo
    {
        #region Properties

        /// <inheritdoc />
        public string SourceFilePath { get; set; }

        /// <inheritdoc />
        public string VendorId { get; set; }

        /// <inheritdoc />
        public string Name { get; set; }

        /// <inheritdoc />
        public string ImageData16x14 { get; set; }

        /// <inheritdoc />
        public string VendorName { get; set; }

        /// <inheritdoc />
        public string ESIFileName { get; set; }

        /// <inheritdoc />
        public string Description { get; set; }

        /// <inheritdoc />
        public string RevisionNo { get; set; }

        /// <inheritdoc />
        public string ProductCode { get; set; }

        /// <inheritdoc />
        public string IniPath { get; set; }

        /// <inheritdoc />
        public Image DeviceImage { get; set; }

        /// <inheritdoc />
        public FileTypeCode Type { get; } = FileTypeCode.Xml;

        /// <inheritdoc />
        public bool ImgChanged { get; set; } = false;

        #endregion
    }
}
