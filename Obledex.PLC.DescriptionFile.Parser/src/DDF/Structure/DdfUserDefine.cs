/*
 * Holds just an int Id and an int VersionId, with nothing else.
 */
namespace Obledex.PLC.DescriptionFile.Parser.DDF.Structure
{
	public class DdfUserDefine
	{
		public int Id { get; set; }

		public int VersionId { get; set; }
	}
}
