/*
 * Groups a device's change notifications. Redundancy, group count and image mode use settable
 * handler properties, while slot changes use subscription keyed by an observer object.
 */
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Common.Utility.Extension;

namespace Obledex.PLC.Network.DeviceBase
{
    public interface IEvent
    {
        MyEventHandlerTWithoutGlobalSuspend<AhRedundantPacket> ChangeRedundancyEventNotify { get; set; }
        MyEventHandlerTWithoutGlobalSuspend<int> ChangeGroupCountEventNotify { get; set; }
        MyEventHandler ImageModeChangeNotify { get; set; }

        /// <summary>
        /// Subscribing returns a bool; unsubscribing takes the same observer and delegate pair.
        /// </summary>
        bool SubscribeSlotChangedNotify(object observer , System.Action<SlotChangedEventArgs> notifyFunction);
        void UnsubscribeSlotChangedNotify(object observer , System.Action<SlotChangedEventArgs> notifyFunction);
    }
}
