// Stand-in for the TEConcept IO-Link IODD library: the texts of an IODD in all its languages.
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace TEConcept.IOLink.IODD.Types
{
    /// <summary>
    /// PrimaryLanguage and Language elements of an ExternalTextCollection. Languages lists those
    /// of them that can be chosen; a text missing in the chosen one comes from the primary
    /// language.
    /// </summary>
    public sealed class ExternalTextCollection_t
    {
        private readonly Dictionary<string, string> _primary;

        internal ExternalTextCollection_t()
        {
            _primary = new Dictionary<string, string>();
            Languages = new List<Language_t>();
        }

        internal ExternalTextCollection_t(XElement externalTextCollection) : this()
        {
            XElement primary = externalTextCollection.Child("PrimaryLanguage");
            _primary = ReadTexts(primary);
            Add(primary, _primary);
            foreach (XElement language in externalTextCollection.Children("Language"))
            {
                Add(language, ReadTexts(language));
            }
        }

        public List<Language_t> Languages { get; }

        internal string GetText(string textId, Languages? language)
        {
            if (textId == null)
            {
                return null;
            }
            Language_t chosen = Languages.FirstOrDefault(x => x.Language == language);
            if (chosen != null && chosen.Texts.TryGetValue(textId, out string text))
            {
                return text;
            }
            return _primary.TryGetValue(textId, out text) ? text : null;
        }

        private void Add(XElement element, Dictionary<string, string> texts)
        {
            string code = ((string)element?.Attribute(XNamespace.Xml + "lang") ?? string.Empty).ToLowerInvariant();
            Languages? language = code.StartsWith("en") ? Types.Languages.ENGLISH : code.StartsWith("zh") ? Types.Languages.CHINESE : (Languages?)null;
            if (language != null && Languages.All(x => x.Language != language))
            {
                Languages.Add(new Language_t(language.Value, texts));
            }
        }

        private static Dictionary<string, string> ReadTexts(XElement language)
        {
            var texts = new Dictionary<string, string>();
            foreach (XElement text in language.Children("Text"))
            {
                texts[text.Attr("id")] = text.Attr("value");
            }
            return texts;
        }
    }
}
