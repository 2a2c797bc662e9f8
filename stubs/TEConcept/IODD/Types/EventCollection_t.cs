// Stand-in for the TEConcept IO-Link IODD library: the EventCollection of an IODD.
using System.Collections.Generic;
using System.Xml.Linq;

namespace TEConcept.IOLink.IODD.Types
{
    /// <summary>
    /// The device's own events, and its StdEventRef entries as far as the standard definitions
    /// know them.
    /// </summary>
    public sealed class EventCollection_t
    {
        internal EventCollection_t(XElement collection, IoddContext context)
        {
            Events = new List<Event_t>();
            foreach (XElement element in collection.Children("Event"))
            {
                Events.Add(new Event_t(element, context));
            }
            foreach (XElement reference in collection.Children("StdEventRef"))
            {
                if (StandardDefinitionsParser_t.StandardEvents.TryGetValue((ushort)reference.AttrLong("code", 0), out Event_t standardEvent))
                {
                    Events.Add(standardEvent);
                }
            }
        }

        public List<Event_t> Events { get; }
    }
}
