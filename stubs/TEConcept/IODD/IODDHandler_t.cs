// Stand-in for the TEConcept IO-Link IODD library: reads an IODD file into an IOLinkDeviceDescription_t.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using TEConcept.IOLink.IODD.Types;

namespace TEConcept.IOLink.IODD
{
    /// <summary>
    /// Parses IO-Link device descriptions (IODD 1.0.1 and 1.1). The last parsed file is kept, so
    /// SetNewLanguage can read it again with the texts of another language.
    /// </summary>
    public static class IODDHandler_t
    {
        private static XElement _lastDevice;

        public static bool IsStandardDefinitionsLoaded()
        {
            return StandardDefinitionsParser_t.IsLoaded;
        }

        public static void ParseStandardDefinition(string standardDefinitions11, string standardDefinitions101, string standardUnitDefinitions11)
        {
            StandardDefinitionsParser_t.Load(standardDefinitions11, standardDefinitions101, standardUnitDefinitions11);
        }

        /// <summary>
        /// Reads the file with the texts of its primary language. On failure errorMessage tells
        /// why and the result is null.
        /// </summary>
        public static IOLinkDeviceDescription_t Parse(string path, out string errorMessage)
        {
            errorMessage = string.Empty;
            XElement root;
            try
            {
                root = XDocument.Load(path).Root;
            }
            catch (Exception e) when (e is XmlException || e is IOException || e is UnauthorizedAccessException)
            {
                errorMessage = e.Message;
                return null;
            }
            if (root.Name.LocalName != "IODevice")
            {
                errorMessage = "The file is not an IO-Link device description (root element " + root.Name.LocalName + ").";
                return null;
            }
            _lastDevice = root;
            return Build(null, out errorMessage);
        }

        /// <summary>
        /// Reads the last parsed file again with the texts of the language; a text that the
        /// language lacks comes from the primary language.
        /// </summary>
        public static IOLinkDeviceDescription_t SetNewLanguage(Languages language, out string errorMessage)
        {
            if (_lastDevice == null)
            {
                errorMessage = "No IO-Link device description has been parsed.";
                return null;
            }
            return Build(language, out errorMessage);
        }

        private static IOLinkDeviceDescription_t Build(Languages? language, out string errorMessage)
        {
            errorMessage = string.Empty;
            try
            {
                StandardDefinitionsParser_t.SetLanguage(language);
                return new IOLinkDeviceDescription_t(_lastDevice, language);
            }
            catch (Exception e) when (e is FormatException || e is OverflowException || e is KeyNotFoundException)
            {
                errorMessage = e.Message;
                return null;
            }
        }
    }
}
