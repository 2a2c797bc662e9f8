/*
 * Holds a device's int Id and Lock, its vendor and product codes, and its file and icon names, all
 * as settable properties with no logic.
 */
namespace Obledex.PLC.DescriptionFile.Parser.DDF.Structure
{
	public class DdfDevice
	{
		public int Id { get; set; }

		public string VendorCode { get; set; }

		public string ProdClass { get; set; }

		public string ProdSeries { get; set; }

		public string ProdType { get; set; }

		public string ProdCode { get; set; }

		public string FileName { get; set; }

		public string IconName { get; set; }

		public int Lock { get; set; }
	}
}
