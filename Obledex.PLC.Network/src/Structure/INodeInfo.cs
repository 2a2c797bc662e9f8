/*
 * Gives a node an editable remark and a CalibrateAutoId operation.
 */
namespace Obledex.PLC.Network.Structure
{
    public interface INodeInfo
    {
        string Remark { get; set; }
        void CalibrateAutoId();
    }
}
