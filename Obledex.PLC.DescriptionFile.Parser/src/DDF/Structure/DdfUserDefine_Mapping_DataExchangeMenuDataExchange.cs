/*
 * Declares a class with no members, so its instances carry no data.
 */
namespace Obledex.PLC.DescriptionFile.Parser.DDF.Structure
{
	public class DdfUserDefine_Mapping_DataExchangeMenuDataExchange
	{
	}
}
