/*
 * Stores one combo entry: int Id, ParamId and ItemId, a string Index and item group number, and a
 * name in base, CHT and CHS strings.
 */
namespace Obledex.PLC.DescriptionFile.Parser.DDF.Structure
{
	public class DdfParameter_ComboPar
	{
		public int Id { get; set; }

		public int ParamId { get; set; }

		public int ItemId { get; set; }

		public string Name { get; set; }

		public string Index { get; set; }

		public string ItemGrpNo { get; set; }

		public string NameCHT { get; set; }

		public string NameCHS { get; set; }
	}
}
