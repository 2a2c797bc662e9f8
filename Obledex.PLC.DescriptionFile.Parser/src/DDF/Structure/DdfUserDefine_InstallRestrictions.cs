/*
 * Tied to an int UserDefineId, it keeps rack, position, group and RTU-mode support values as
 * strings.
 */
namespace Obledex.PLC.DescriptionFile.Parser.DDF.Structure
{
	public class DdfUserDefine_InstallRestrictions
	{
		public int Id { get; set; }

		public int UserDefineId { get; set; }

		public string SupportRack { get; set; }

		public string Position { get; set; }

		public string SupportGroup { get; set; }

		public string SupportRTUMode { get; set; }
	}
}
