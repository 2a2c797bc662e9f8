// Stand-in for the TEConcept IO-Link IODD library: an Event of an IODD or of the standard definitions.
using System;
using System.Xml.Linq;

namespace TEConcept.IOLink.IODD.Types
{
    public sealed class Event_t
    {
        internal Event_t(XElement element, IoddContext context)
        {
            Code = (ushort)element.AttrLong("code", 0);
            EventType = (EventType)Enum.Parse(typeof(EventType), element.Attr("type") ?? "Notification", true);
            Name = context.TextOf(element, "Name");
            Description = context.TextOf(element, "Description");
        }

        public ushort Code { get; }

        public EventType EventType { get; }

        public Text_t Name { get; }

        /// <summary>
        /// Null when the event has no Description element.
        /// </summary>
        public Text_t Description { get; }
    }
}
