// Stand-in for the TEConcept IO-Link IODD library: a node of the menu and process data trees.
using System.Collections.Generic;

namespace TEConcept.IOLink.IODD.Models
{
    public interface ITreeElement
    {
        bool CanExpand();

        List<AbstractModelBase_t> Childs();
    }
}
