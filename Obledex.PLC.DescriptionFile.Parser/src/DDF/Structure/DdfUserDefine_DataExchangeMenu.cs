/*
 * Stores one menu item: int Id, UserDefineId and ItemId, plus a name in base, CHT and CHS strings.
 */
namespace Obledex.PLC.DescriptionFile.Parser.DDF.Structure
{
	public class DdfUserDefine_DataExchangeMenu
	{
		public int Id { get; set; }

		public int UserDefineId { get; set; }

		public int ItemId { get; set; }

		public string Name { get; set; }

		public string NameCHT { get; set; }

		public string NameCHS { get; set; }
	}
}
