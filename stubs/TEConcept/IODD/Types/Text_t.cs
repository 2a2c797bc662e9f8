// Stand-in for the TEConcept IO-Link IODD library: a text reference resolved from the ExternalTextCollection.
namespace TEConcept.IOLink.IODD.Types
{
    /// <summary>
    /// A textId of the IODD and its text in the language the description was read in.
    /// </summary>
    public sealed class Text_t
    {
        internal Text_t(string textId, string value)
        {
            TextId = textId;
            Value = value;
        }

        public string TextId { get; }

        public string Value { get; }
    }
}
