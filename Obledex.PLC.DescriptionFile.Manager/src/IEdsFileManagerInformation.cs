/*
 * Read-only view of a loaded EDS description file, extending IFileInfo with its file name and
 * source path, device object, image, product and vendor text.
 */
using Obledex.PLC.Common.Interface.DescriptionFile;
using System.Drawing;


namespace Obledex.PLC.DescriptionFile.Manager
{
	/// <summary>
	/// 為了方便後續其他程式碼的呼叫
	/// </summary>
	public interface IEdsFileManagerInformation : IFileInfo
	{
		string EdsFileName { get; }
		string SourceFilePath { get; }
		IEdsDevice EdsDevice { get; }
		Image Image { get; }
		string ProductName { get; }
		string VendorName { get; }
		string ProdTypeStr { get; }
	}
}
