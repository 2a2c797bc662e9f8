/*
 * Carries the identity of one CPU product (vendor, type, series, name, device id and supported
 * protocol types) as settable properties, and picks a description text for the current UI language
 * from three stored variants. Nothing is validated or defaulted here, so ProtocolTypeList stays
 * null until a caller assigns a list.
 */
using System.Collections.Generic;
using System.Globalization;
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.ProjectFile.V0003;

namespace Obledex.PLC.DescriptionFile.Structure
{
    /// <inheritdoc />
    internal sealed class CpuProductInfo : ICpuProductInfo
    {
        #region Properties

        /// <inheritdoc />
        public string Vendor { get; set; }

        /// <inheritdoc />
        public string ProductType { get; set; }

        /// <inheritdoc />
        public DeviceType ProductSeries { get; set; }

        /// <inheritdoc />
        public string ProductName { get; set; }

        /// <inheritdoc />
        public string Description
        {
            // Reads CultureInfo.CurrentUICulture on every call, so switching the UI culture at run
            // time changes the result without touching this object.
            get
            {
                // The culture name must match exactly and case-sensitively. "zh-TW" returns
                // DescriptionCHT, while names such as "zh-HK" or "zh-Hant-TW" fall through to
                // DescriptionENG.
                if (CultureInfo.CurrentUICulture.ToString()
                    .Equals("zh-TW"))
                {
                    return this.DescriptionCHT;
                }
                else if (CultureInfo.CurrentUICulture.ToString()
                         .Equals("zh-CN"))
                {
                    return this.DescriptionCHS;
                }
                else
                {
                    return this.DescriptionENG;
                }
            }
        }

        /// <inheritdoc />
        public string DescriptionENG { get; set; }

        /// <inheritdoc />
        public string DescriptionCHS { get; set; }

        /// <inheritdoc />
        public string DescriptionCHT { get; set; }

        /// <inheritdoc />
        public long DeviceId { get; set; }

        /// <inheritdoc />
        public List<ProtocolType> ProtocolTypeList { get; set; }

        #endregion
    }
}
