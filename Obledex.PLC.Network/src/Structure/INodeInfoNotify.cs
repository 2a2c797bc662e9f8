/*
 * Collects settable hooks for a node: event handlers for redundant-mode changes and for rack
 * insertion, addition, swap, removal, replacement and redraw, plus delegates used for tag work.
 * Those delegates check a tag name for a Guid or a comment, get or apply raw tag bytes for all
 * nodes, report whether all node tags are empty, and auto-correct a tag name.
 */
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.Network.DeviceBase;

namespace Obledex.PLC.Network.Structure
{
    public interface INodeInfoNotify
    {
        MyEventHandler<RedundantModeEventArgs> RedundantModeNotify { get; set; }
        MyEventHandler<InsertedRackEventArgs> InsertedRackNotify { get; set; }
        MyEventHandler<AddedRackEventArgs> AddedRackNotify { get; set; }
        MyEventHandler<SwappedRackEventArgs> SwappedRackNotify { get; set; }
        MyEventHandler<RemovedRackEventArgs> RemovedRackNotify { get; set; }
        MyEventHandler<ReplacedRackEventArgs> ReplacedRackNotify { get; set; }
        MyEventHandler<RedrawRackEventArgs> RedrawRackNotify { get; set; }

        System.Func<System.Guid, string, MyResult> CheckTagNamelegal { get; set; }
        System.Func<string, MyResult> CheckTagCommentLegal { get; set; }
        System.Func<byte[]> GetAllNodeRecentTagRawData { get; set; }
        System.Func<bool> IsAllNodeTagEmpty { get; set; }
        System.Func<byte[], MyResult> ImplementAllNodeUploadTagInfo { get; set; }
        System.Func<System.Guid, string, string> AutoCorrectTagName { get; set; }
    }
}
