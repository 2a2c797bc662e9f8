/*
 * Has the same string members as DdfParameter_Group_Sub1Group, with int Sub1GroupId and
 * Sub2GroupId in place of GroupId and Sub1GroupId.
 */
namespace Obledex.PLC.DescriptionFile.Parser.DDF.Structure
{
	public class DdfParameter_Group_Sub1Group_Sub2Group
	{
		public int Id { get; set; }

		public int Sub1GroupId { get; set; }

		public int Sub2GroupId { get; set; }

		public string Name { get; set; }

		public string GroupAttr { get; set; }

		public string ParamNo { get; set; }

		public string NameCHT { get; set; }

		public string NameCHS { get; set; }
	}
}
