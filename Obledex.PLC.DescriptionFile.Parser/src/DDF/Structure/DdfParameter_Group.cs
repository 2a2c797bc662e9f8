/*
 * Stores a parameter group with int Id, VersionId and GroupId. It also keeps a string name, an
 * attribute, three parameter-number strings (plain, Adv, Hid) and CHT and CHS names.
 */
namespace Obledex.PLC.DescriptionFile.Parser.DDF.Structure
{
	public class DdfParameter_Group
	{
		public int Id { get; set; }

		public int VersionId { get; set; }

		public int GroupId { get; set; }

		public string Name { get; set; }

		public string GroupAttr { get; set; }

		public string ParamNo { get; set; }

		public string AdvParamNo { get; set; }

		public string HidParamNo { get; set; }

		public string NameCHT { get; set; }

		public string NameCHS { get; set; }
	}
}
