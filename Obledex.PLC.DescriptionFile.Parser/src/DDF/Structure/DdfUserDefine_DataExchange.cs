/*
 * Stores one data-exchange item: int Id, UserDefineId and ItemId, then strings for the name, read
 * and write functions, area code, address, protocol type, connections and DupData.
 */
namespace Obledex.PLC.DescriptionFile.Parser.DDF.Structure
{
	public class DdfUserDefine_DataExchange
	{
		public int Id { get; set; }

		public int UserDefineId { get; set; }

		public int ItemId { get; set; }

		public string Name { get; set; }

		public string ReadFunc { get; set; }

		public string WriteFunc { get; set; }

		public string AreaCode { get; set; }

		public string Address { get; set; }

		public string ProtocolType { get; set; }

		public string Connections { get; set; }

		public string DupData { get; set; }
	}
}
