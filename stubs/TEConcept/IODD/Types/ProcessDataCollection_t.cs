// Stand-in for the TEConcept IO-Link IODD library: the ProcessDataCollection of an IODD.
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace TEConcept.IOLink.IODD.Types
{
    public sealed class ProcessDataCollection_t
    {
        internal ProcessDataCollection_t(XElement collection, IoddContext context)
        {
            Items = collection.Children("ProcessData").Select(x => new ProcessData_t(x, context)).ToList();
        }

        public List<ProcessData_t> Items { get; }
    }
}
