/*
 * Gives static access to the localized message strings of an embedded resource through one
 * ResourceManager. That manager is created on first use. Each string property looks up its key by
 * name, using the culture held in resourceCulture; while that is null, ResourceManager uses the
 * current UI culture. The packet factories store these texts as their last error, and
 * ExceptionResponse also serves them as a format string.
 */
namespace Obledex.PLC.Common.Communication {
    /// <summary>
    ///   Strongly typed access to the strings of Language.resx (neutral culture: English).
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Language {
        /// <summary>
        /// Created on the first read of ResourceManager and reused after that; the getter has no
        /// lock, so two threads may each build one, and both are equivalent.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        /// <summary>
        /// Every member is static; the internal constructor keeps code outside this assembly from
        /// creating instances.
        /// </summary>
        internal Language() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    // The base name must match the embedded resource's full name, or each string
                    // lookup throws MissingManifestResourceException.
                    resourceMan = new global::System.Resources.ResourceManager("Obledex.PLC.Common.Communication.Language", typeof(Language).Assembly);
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            // The field is static, so setting Culture changes the language of every string read
            // afterwards, for all callers.
            set {
                resourceCulture = value;
            }
        }

        public static string ChecksumError {
            get {
                return ResourceManager.GetString("ChecksumError", resourceCulture);
            }
        }

        public static string CommgrError {
            get {
                return ResourceManager.GetString("CommgrError", resourceCulture);
            }
        }

        public static string ConnectionClosed {
            get {
                return ResourceManager.GetString("ConnectionClosed", resourceCulture);
            }
        }

        public static string DataLengthError {
            get {
                return ResourceManager.GetString("DataLengthError", resourceCulture);
            }
        }

        /// <summary>
        /// Used with string.Format, with the function code as argument 0 and the exception code as
        /// argument 1, so its text may only use placeholders {0} and {1}.
        /// </summary>
        public static string ExceptionResponse {
            get {
                return ResourceManager.GetString("ExceptionResponse", resourceCulture);
            }
        }

        public static string IOLinkScanConfirm {
            get {
                return ResourceManager.GetString("IOLinkScanConfirm", resourceCulture);
            }
        }

        public static string NoResponse {
            get {
                return ResourceManager.GetString("NoResponse", resourceCulture);
            }
        }

        /// <summary>
        /// Reported when an answer frame is null, shorter than its header, or ends before the
        /// fields its byte count announces.
        /// </summary>
        public static string ResponseIncomplete {
            get {
                return ResourceManager.GetString("ResponseIncomplete", resourceCulture);
            }
        }

        public static string ScanStatusError {
            get {
                return ResourceManager.GetString("ScanStatusError", resourceCulture);
            }
        }

        public static string UnknownDevice {
            get {
                return ResourceManager.GetString("UnknownDevice", resourceCulture);
            }
        }
    }
}
