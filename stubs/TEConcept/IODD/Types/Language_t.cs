// Stand-in for the TEConcept IO-Link IODD library: one language of an ExternalTextCollection.
using System.Collections.Generic;

namespace TEConcept.IOLink.IODD.Types
{
    public sealed class Language_t
    {
        internal Language_t(Languages language, Dictionary<string, string> texts)
        {
            Language = language;
            Texts = texts;
        }

        public Languages Language { get; }

        internal Dictionary<string, string> Texts { get; }
    }
}
