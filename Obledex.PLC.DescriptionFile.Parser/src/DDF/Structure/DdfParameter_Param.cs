/*
 * Describes one parameter. Endian and ParamType are ints, but Size, Field, Max, Min, Default and
 * Address are strings, so any range check or byte-order handling falls to whoever reads them. Name
 * and UnitName each come with separate CHT and CHS strings, and no member here picks one.
 */
namespace Obledex.PLC.DescriptionFile.Parser.DDF.Structure
{
	public class DdfParameter_Param
	{
		public int Id { get; set; }

		public int VersionId { get; set; }

		public int Endian { get; set; }

		public int ParamType { get; set; }

		public int ParamId { get; set; }

		public string Name { get; set; }

		public string Type { get; set; }

		public string Size { get; set; }

		public string Field { get; set; }

		public string Max { get; set; }

		public string Min { get; set; }

		public string Default { get; set; }

		public string HlpLink { get; set; }

		public string Address { get; set; }

		public string UnitName { get; set; }

		public string ParamAttr { get; set; }

		public string CmdAttr { get; set; }

		public string FieldAttr { get; set; }

		public string NameCHT { get; set; }

		public string NameCHS { get; set; }

		public string UnitNameCHT { get; set; }

		public string UnitNameCHS { get; set; }
	}
}
