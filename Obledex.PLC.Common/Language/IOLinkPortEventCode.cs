/*
 * Gives typed access to the texts of twenty IO-Link port event codes: fifteen from 8CA0 to 8CAE
 * and five from FF21 to FF25. Each property passes its own name as the key to one lazily created
 * ResourceManager, looked up in Culture or, when that is null, the current UI culture.
 */
namespace Obledex.PLC.Language {
    /// <summary>
    ///   Strongly typed access to the strings of IOLinkPortEventCode.resx (IO-Link port event texts) (neutral culture: English).
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class IOLinkPortEventCode {
        /// <summary>
        /// Created on the first read of ResourceManager and reused by every event property.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        /// <summary>
        /// Shared by all twenty properties; setting it switches the language of every event text at
        /// once.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;

        /// <summary>
        /// Internal, so no instance is created outside this assembly; all members are static.
        /// </summary>
        internal IOLinkPortEventCode() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    // The base name ties this class to the embedded IOLinkPortEventCode resources;
                    // if it does not match, the first GetString call throws
                    // MissingManifestResourceException.
                    resourceMan = new global::System.Resources.ResourceManager("Obledex.PLC.Language.IOLinkPortEventCode", typeof(IOLinkPortEventCode).Assembly);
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

        public static string EventCode_8CA0 {
            get {
                // The key equals the property name, including its upper-case hexadecimal suffix;
                // lookups are case-sensitive, so a key written "EventCode_8ca0" would not match.
                return ResourceManager.GetString("EventCode_8CA0", resourceCulture);
            }
        }

        public static string EventCode_8CA1 {
            get {
                return ResourceManager.GetString("EventCode_8CA1", resourceCulture);
            }
        }

        public static string EventCode_8CA2 {
            get {
                return ResourceManager.GetString("EventCode_8CA2", resourceCulture);
            }
        }

        public static string EventCode_8CA3 {
            get {
                return ResourceManager.GetString("EventCode_8CA3", resourceCulture);
            }
        }

        public static string EventCode_8CA4 {
            get {
                return ResourceManager.GetString("EventCode_8CA4", resourceCulture);
            }
        }

        public static string EventCode_8CA5 {
            get {
                return ResourceManager.GetString("EventCode_8CA5", resourceCulture);
            }
        }

        public static string EventCode_8CA6 {
            get {
                return ResourceManager.GetString("EventCode_8CA6", resourceCulture);
            }
        }

        public static string EventCode_8CA7 {
            get {
                return ResourceManager.GetString("EventCode_8CA7", resourceCulture);
            }
        }

        public static string EventCode_8CA8 {
            get {
                return ResourceManager.GetString("EventCode_8CA8", resourceCulture);
            }
        }

        public static string EventCode_8CA9 {
            get {
                return ResourceManager.GetString("EventCode_8CA9", resourceCulture);
            }
        }

        public static string EventCode_8CAA {
            get {
                // Keys run without gaps from 8CA0 to 8CAE. A code outside the two runs has no
                // property here, and GetString with such a key returns null.
                return ResourceManager.GetString("EventCode_8CAA", resourceCulture);
            }
        }

        public static string EventCode_8CAB {
            get {
                return ResourceManager.GetString("EventCode_8CAB", resourceCulture);
            }
        }

        public static string EventCode_8CAC {
            get {
                return ResourceManager.GetString("EventCode_8CAC", resourceCulture);
            }
        }

        public static string EventCode_8CAD {
            get {
                return ResourceManager.GetString("EventCode_8CAD", resourceCulture);
            }
        }

        public static string EventCode_8CAE {
            get {
                // GetString throws InvalidOperationException if the entry under this key is not a
                // string.
                return ResourceManager.GetString("EventCode_8CAE", resourceCulture);
            }
        }

        public static string EventCode_FF21 {
            get {
                // The FF2x run starts at FF21; none of these properties reads an FF20 entry.
                return ResourceManager.GetString("EventCode_FF21", resourceCulture);
            }
        }

        public static string EventCode_FF22 {
            get {
                return ResourceManager.GetString("EventCode_FF22", resourceCulture);
            }
        }

        public static string EventCode_FF23 {
            get {
                return ResourceManager.GetString("EventCode_FF23", resourceCulture);
            }
        }

        public static string EventCode_FF24 {
            get {
                return ResourceManager.GetString("EventCode_FF24", resourceCulture);
            }
        }

        public static string EventCode_FF25 {
            get {
                // Like every getter here, returns null, not an empty string, when the key is
                // missing in all cultures, so callers that format or measure the text must check
                // for null.
                return ResourceManager.GetString("EventCode_FF25", resourceCulture);
            }
        }
    }
}
