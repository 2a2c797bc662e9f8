/*
 * Has the same members as DdfUserDefine_MachineCode: an int Id and UserDefineId and a string Code.
 */
namespace Obledex.PLC.DescriptionFile.Parser.DDF.Structure
{
	public class DdfUserDefine_MachineCode_Cpu
	{
		public int Id { get; set; }

		public int UserDefineId { get; set; }

		public string Code { get; set; }
	}
}
