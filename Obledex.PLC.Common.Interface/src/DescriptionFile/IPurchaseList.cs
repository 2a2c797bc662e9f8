/*
 * Splits purchased items into relay mode, transistor mode and necessary items, each an IPurchase.
 */
namespace Obledex.PLC.Common.Interface.DescriptionFile
{
    public interface IPurchaseList
    {
        //繼電器模式
        IPurchase Relay { get; }

        //電晶體模式
        IPurchase Transistor { get; }

        //必要項目
        IPurchase NecessaryItems { get; }
    }
}
