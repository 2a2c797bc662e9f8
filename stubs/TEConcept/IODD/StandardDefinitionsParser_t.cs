// Stand-in for the TEConcept IO-Link IODD library: the IODD standard definitions (standard variables, errors, events).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using TEConcept.IOLink.IODD.Types;

namespace TEConcept.IOLink.IODD
{
    /// <summary>
    /// Holds the IODD-StandardDefinitions files once loaded. StdVariableRef, StdEventRef and the
    /// ISDU error texts are resolved through them; a file that is not there leaves its part empty.
    /// </summary>
    public static class StandardDefinitionsParser_t
    {
        private static StandardDefinition _version11;
        private static StandardDefinition _version101;

        public static List<ErrorType_t> StandardErrors { get; private set; } = new List<ErrorType_t>();

        public static Dictionary<ushort, Event_t> StandardEvents { get; private set; } = new Dictionary<ushort, Event_t>();

        internal static bool IsLoaded { get; private set; }

        /// <summary>
        /// Reads the standard definitions of IODD 1.1 and 1.0.1. The unit definitions file is
        /// accepted but not read, since no caller shows units.
        /// </summary>
        internal static void Load(string standardDefinitions11, string standardDefinitions101, string standardUnitDefinitions11)
        {
            _version11 = File.Exists(standardDefinitions11) ? new StandardDefinition(XDocument.Load(standardDefinitions11).Root) : null;
            _version101 = File.Exists(standardDefinitions101) ? new StandardDefinition(XDocument.Load(standardDefinitions101).Root) : null;
            IsLoaded = _version11 != null || _version101 != null;
            SetLanguage(null);
        }

        internal static StandardDefinition For(IODDVersion version)
        {
            return version == IODDVersion.VER_1_1 ? _version11 ?? _version101 : _version101 ?? _version11;
        }

        /// <summary>
        /// Builds StandardErrors and StandardEvents with their texts in the language (null: the
        /// primary language).
        /// </summary>
        internal static void SetLanguage(Languages? language)
        {
            StandardDefinition standard = For(IODDVersion.VER_1_1);
            if (standard == null)
            {
                return;
            }
            var context = new IoddContext(standard.Texts, language, null, standard);
            StandardErrors = standard.Root.Descendants().Where(x => x.Name.LocalName == "ErrorType")
                .Select(x => new ErrorType_t(x, context)).ToList();
            StandardEvents = new Dictionary<ushort, Event_t>();
            foreach (XElement element in standard.Root.Descendants().Where(x => x.Name.LocalName == "Event"))
            {
                var standardEvent = new Event_t(element, context);
                StandardEvents[standardEvent.Code] = standardEvent;
            }
        }
    }
}
