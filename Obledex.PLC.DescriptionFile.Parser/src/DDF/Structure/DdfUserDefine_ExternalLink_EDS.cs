/*
 * Stores a link in which every member is an int, including vendor, product type, product code and
 * major and minor revision.
 */
namespace Obledex.PLC.DescriptionFile.Parser.DDF.Structure
{
	public class DdfUserDefine_ExternalLink_EDS
	{
		public int Id { get; set; }

		public int UserDefineId { get; set; }

		public int EdsId { get; set; }

		public int VendCode { get; set; }

		public int ProdType { get; set; }

		public int ProdCode { get; set; }

		public int MajRev { get; set; }

		public int MinRev { get; set; }
	}
}
