/*
 * Keeps RSlotCount and LSlotCount as strings, not ints, beside an int Id and UserDefineId.
 */
namespace Obledex.PLC.DescriptionFile.Parser.DDF.Structure
{
	public class DdfUserDefine_InstallRestrictions_Cpu
	{
		public int Id { get; set; }

		public int UserDefineId { get; set; }

		public string RSlotCount { get; set; }

		public string LSlotCount { get; set; }
	}
}
