/*
 * Mirrors DdfUserDefine_DeviceRange_Input member for member: a string Type and int Size and
 * FillSize.
 */
namespace Obledex.PLC.DescriptionFile.Parser.DDF.Structure
{
	public class DdfUserDefine_DeviceRange_Output
	{
		public int Id { get; set; }

		public int UserDefineId { get; set; }

		public int ItemId { get; set; }

		public string Type { get; set; }

		public int Size { get; set; }

		public int FillSize { get; set; }
	}
}
