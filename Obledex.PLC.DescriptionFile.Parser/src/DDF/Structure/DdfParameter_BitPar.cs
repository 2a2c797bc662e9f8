/*
 * Describes one bit-level parameter entry with int Id, ParamId and SetId, plus string name, label,
 * size, field, limits, default and attribute texts. Name and LabelName each have separate CHT and
 * CHS strings, and nothing here chooses among them.
 */
namespace Obledex.PLC.DescriptionFile.Parser.DDF.Structure
{
	public class DdfParameter_BitPar
	{
		public int Id { get; set; }

		public int ParamId { get; set; }

		public int SetId { get; set; }

		public string Name { get; set; }

		public string LabelName { get; set; }

		public string Size { get; set; }

		public string Field { get; set; }

		public string Max { get; set; }

		public string Min { get; set; }

		public string Default { get; set; }

		public string BitAttr { get; set; }

		public string FieldAttr { get; set; }

		public string NameCHT { get; set; }

		public string NameCHS { get; set; }

		public string LabelNameCHT { get; set; }

		public string LabelNameCHS { get; set; }
	}
}
