/*
 * Identifies a device described by a DDF file. It adds vendor code, class, series, type and code
 * to IFileInfo's file type, and IEquatable allows direct comparison.
 */
using Obledex.PLC.ProjectFile.V0003;
using System;

namespace Obledex.PLC.Common.Interface.DescriptionFile
{
    public interface IDdfDevice : IFileInfo, IEquatable<IDdfDevice>
    {
        #region Description File

        string VendorCode { get; }
        string ProdClass { get; }
        DeviceType ProdSeries { get; }
        string ProdType { get; }
        string ProdCode { get; }
        #endregion

    }
}
