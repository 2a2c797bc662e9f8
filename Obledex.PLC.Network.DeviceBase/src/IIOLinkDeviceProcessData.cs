/*
 * Input and output ProcessData, set from raw byte arrays, with a settable Action notification and
 * inherited ITagBehavior members.
 */
using Obledex.PLC.Define.Project;

namespace Obledex.PLC.Network.DeviceBase
{
    public interface IIOLinkDeviceProcessData : ITagBehavior
    {
        ProcessData Input { get; }
        ProcessData Output { get; }

        System.Action ProcessDataChangedNotfied { get;set; }

        void SetProcessDataInData(byte[] data);
        void SetProcessDataOutData(byte[] data);
    }
}
