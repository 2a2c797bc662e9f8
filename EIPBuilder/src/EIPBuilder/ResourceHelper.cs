/*
 * Wraps a ResourceManager for lookups in both directions: from a resource name to its string, and
 * from a string back to the name that holds it. Both lookups return null when nothing matches.
 */
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Threading;

namespace EIPBuilder
{
    internal class ResourceHelper
    {
        public ResourceHelper(string resourceName, Assembly assembly)
        {
            ResourceManager = new ResourceManager(resourceName, assembly);
        }

        private ResourceManager ResourceManager { get; set; }

        public string GetResourceName(string value)
        {
            // Scans the current culture's resource set, falling back to parent cultures, and takes
            // the first entry whose value text equals the given string.
            DictionaryEntry dictionaryEntry = ResourceManager.GetResourceSet(Thread.CurrentThread.CurrentCulture,
                createIfNotExists: true, tryParents: true)
                .OfType<DictionaryEntry>()
                .FirstOrDefault(dictionaryEntry1 => dictionaryEntry1.Value.ToString() == value);

            // FirstOrDefault on DictionaryEntry yields a default struct with a null Key when
            // nothing matches.
            if (dictionaryEntry.Key == null)
            {
                return null;
            }
            return dictionaryEntry.Key.ToString();
        }

        public string GetResourceValue(string name)
        {
            var value = ResourceManager.GetString(name);

            // Empty strings are also returned as null, so callers check a single "not found"
            // value.
            if (string.IsNullOrEmpty(value))
            {
                return null;
            }
            return value;
        }
    }
}
