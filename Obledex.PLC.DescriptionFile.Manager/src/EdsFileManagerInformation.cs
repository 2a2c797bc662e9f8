/*
 * Holds the details of one EDS description file. The file type is always EDS, and a new EdsDevice
 * is created at construction. The source path, image, product name, vendor name and type text are
 * set by the caller. EdsFileName is worked out from the path each time it is read.
 */
using System.Drawing;

using Obledex.PLC.Define.Enum;
using Obledex.PLC.Common.Interface.DescriptionFile;


namespace Obledex.PLC.DescriptionFile.Manager
{
    public sealed class EdsFileManagerInformation : IEdsFileManagerInformation, IFileInfo
    {
        #region - Constructor Declaration-
        public EdsFileManagerInformation()
        {
            EdsDevice = new EdsDevice();
        }
        #endregion - Constructor Declaration-

        #region - IFileInfo Implement Part -
        public FileTypeCode Type { get => FileTypeCode.EDS; }
        public string EdsFileName 
        {
            // Recomputed from SourceFilePath on every read, so "C:\eds\abc.eds" gives "abc" and
            // changing the path changes the name.
            get => System.IO.Path.GetFileNameWithoutExtension(SourceFilePath);
        }
        public string SourceFilePath { get; set; }
        public IEdsDevice EdsDevice { get; set; }
        public Image Image { get; set; }
        public string ProductName { get; set; }
        public string VendorName { get; set; }
        public string ProdTypeStr { get; set; }
        #endregion - IFileInfo Implement Part -
    }
}
