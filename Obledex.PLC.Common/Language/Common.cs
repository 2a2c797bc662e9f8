/*
 * Gives typed, culture-aware access to three shared texts: Confirm, Warning and Error. Each static
 * property passes its own name as the key to one lazily created ResourceManager, using the culture
 * in Culture or, while that is null, the thread's current UI culture.
 */
namespace Obledex.PLC.Language {
    /// <summary>
    ///   Strongly typed access to the strings of Common.resx (neutral culture: English).
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Common {
        /// <summary>
        /// Cached manager; it stays null until the first read of ResourceManager creates it.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        /// <summary>
        /// Null by default, which makes every lookup follow CurrentUICulture.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Common() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                // Created once, on first use. The base name must equal the embedded .resx name, or
                // the first lookup throws MissingManifestResourceException.
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Obledex.PLC.Language.Common", typeof(Common).Assembly);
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

        public static string Confirm {
            get {
                // Returns null when no culture, including the neutral one, has a "Confirm" entry.
                return ResourceManager.GetString("Confirm", resourceCulture);
            }
        }

        public static string Warning {
            get {
                return ResourceManager.GetString("Warning", resourceCulture);
            }
        }

        public static string Error {
            get {
                return ResourceManager.GetString("Error", resourceCulture);
            }
        }
    }
}
