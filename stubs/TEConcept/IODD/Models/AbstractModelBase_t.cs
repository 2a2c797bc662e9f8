// Stand-in for the TEConcept IO-Link IODD library: base of the menu and process data models.
using System.Collections.Generic;
using System.Linq;

namespace TEConcept.IOLink.IODD.Models
{
    /// <summary>
    /// A named node whose children are built once, on first use.
    /// </summary>
    public abstract class AbstractModelBase_t : ITreeElement
    {
        private List<AbstractModelBase_t> _childs;

        public abstract string GetName();

        public bool CanExpand()
        {
            return Childs().Any();
        }

        public List<AbstractModelBase_t> Childs()
        {
            return _childs ?? (_childs = BuildChilds());
        }

        protected virtual List<AbstractModelBase_t> BuildChilds()
        {
            return new List<AbstractModelBase_t>();
        }
    }
}
