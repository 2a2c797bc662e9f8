/*
 * Gives typed access to the FileManager.resx texts through one static property, DeviceExist. It
 * looks up its key in a shared, lazily created ResourceManager, using the culture set on Culture
 * or, when none is set, the current UI culture.
 */
namespace Obledex.PLC.Language {
    /// <summary>
    ///   Strongly typed access to the strings of FileManager.resx (neutral culture: English).
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class FileManager {
        private static global::System.Resources.ResourceManager resourceMan;

        /// <summary>
        /// Affects only this class's lookups; Common and Message keep their own culture fields, so
        /// each class must be set separately.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal FileManager() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Obledex.PLC.Language.FileManager", typeof(FileManager).Assembly);
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        public static string DeviceExist {
            get {
                // The lookup runs on each read, so changing Culture between two reads gives the
                // text of the new culture.
                return ResourceManager.GetString("DeviceExist", resourceCulture);
            }
        }
    }
}
