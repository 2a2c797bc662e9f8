/*
 * Pairs a source side (parameter number, bit number, one or two values) and a Condition with a
 * destination side (group, parameter, bit, combo group, Control, value). Apart from the int Id,
 * VersionId and ItemId, every member is a string, so nothing is parsed here.
 */
namespace Obledex.PLC.DescriptionFile.Parser.DDF.Structure
{
	public class DdfParameter_AssocPar
	{
		public int Id { get; set; }

		public int VersionId { get; set; }

		public int ItemId { get; set; }

		public string SrcParamNo { get; set; }

		public string SrcBitNo { get; set; }

		public string Condition { get; set; }

		public string SrcValue1 { get; set; }

		public string SrcValue2 { get; set; }

		public string DstGroupNo { get; set; }

		public string DstParamNo { get; set; }

		public string DstBitNo { get; set; }

		public string ComboGrpNo { get; set; }

		public string Control { get; set; }

		public string DstValue { get; set; }
	}
}
