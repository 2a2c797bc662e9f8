/*
 * Holds an edit flag and the cable and board purchase groups for one product mode.
 */
namespace Obledex.PLC.Common.Interface.DescriptionFile
{
    public interface IPurchase
    {
        //產品編輯標籤
        bool IsEdit { get; }

        //外購品(線)
        IPurchaseType Cable { get; }

        //外購品(板)
        IPurchaseType Board { get; }
    }
}
