/*
 * Gives static, typed access to the localized user-interface strings embedded in this assembly.
 * Every string property passes its own name as the key to one shared ResourceManager, which is
 * created on first use, together with the culture held in Culture. While Culture is null, lookups
 * use the current thread's UI culture and fall back to the neutral resources. A key absent from
 * every resource set yields null. Setting Culture changes the result of every later read, since
 * nothing is cached per string.
 */
namespace Obledex.PLC.Language {
    /// <summary>
    ///   Strongly typed access to the strings of UserInterface.resx (neutral culture: English).
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class UserInterface {
        /// <summary>
        /// Created lazily by the ResourceManager property and kept for the life of the process;
        /// every string getter reaches it only through that property, never through this field
        /// directly.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        /// <summary>
        /// Shared by all string getters; null by default, so lookups follow the current UI culture
        /// until Culture is set.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;

        /// <summary>
        /// Internal, so only code in this assembly can create instances; every member is static, so
        /// no instance is needed.
        /// </summary>
        internal UserInterface() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                // Checked on each read; the first read builds the manager and every later read
                // returns the same object.
                if (object.ReferenceEquals(resourceMan, null)) {
                    // The base name must match the embedded resource's full name; if it does not,
                    // the first GetString call throws MissingManifestResourceException rather than
                    // returning null.
                    resourceMan = new global::System.Resources.ResourceManager("Obledex.PLC.Language.UserInterface", typeof(UserInterface).Assembly);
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
                // Assigning a culture such as fr-FR makes every later getter look in that culture
                // first; assigning null returns to the thread's UI culture.
                resourceCulture = value;
            }
        }

        /// <summary>
        /// Each string property below follows this pattern: the key is the property name, so
        /// renaming a property without renaming the resx entry makes the getter return null.
        /// </summary>
        public static string ChangeDdfVersionFail {
            get {
                return ResourceManager.GetString("ChangeDdfVersionFail", resourceCulture);
            }
        }

        public static string ErrorMessage {
            get {
                return ResourceManager.GetString("ErrorMessage", resourceCulture);
            }
        }

        public static string FirmwareVersionTextWhenOffline {
            get {
                return ResourceManager.GetString("FirmwareVersionTextWhenOffline", resourceCulture);
            }
        }

        public static string HardwareVersionTextWhenOffline {
            get {
                return ResourceManager.GetString("HardwareVersionTextWhenOffline", resourceCulture);
            }
        }

        public static string Comment {
            get {
                return ResourceManager.GetString("Comment", resourceCulture);
            }
        }

        public static string DataType {
            get {
                return ResourceManager.GetString("DataType", resourceCulture);
            }
        }

        public static string Description {
            get {
                return ResourceManager.GetString("Description", resourceCulture);
            }
        }

        public static string Device {
            get {
                return ResourceManager.GetString("Device", resourceCulture);
            }
        }

        public static string ExtensionCommunicationCableDescription {
            get {
                return ResourceManager.GetString("ExtensionCommunicationCableDescription", resourceCulture);
            }
        }

        public static string ExtensionCommunicationCableName {
            get {
                return ResourceManager.GetString("ExtensionCommunicationCableName", resourceCulture);
            }
        }

        public static string FiberLine {
            get {
                return ResourceManager.GetString("FiberLine", resourceCulture);
            }
        }

        public static string LocalModules {
            get {
                return ResourceManager.GetString("LocalModules", resourceCulture);
            }
        }

        public static string PLCTag {
            get {
                return ResourceManager.GetString("PLCTag", resourceCulture);
            }
        }

        public static string RedundantRack {
            get {
                return ResourceManager.GetString("RedundantRack", resourceCulture);
            }
        }

        public static string SFPModule {
            get {
                return ResourceManager.GetString("SFPModule", resourceCulture);
            }
        }

        public static string SlaveDevice {
            get {
                return ResourceManager.GetString("SlaveDevice", resourceCulture);
            }
        }

        public static string TagName {
            get {
                return ResourceManager.GetString("TagName", resourceCulture);
            }
        }

        /// <summary>
        /// The key is used exactly as spelled; lookups are case-sensitive by default, so a resx
        /// entry spelled differently is not found.
        /// </summary>
        public static string UCCMC00001A {
            get {
                return ResourceManager.GetString("UCCMC00001A", resourceCulture);
            }
        }

        public static string AnalogInputChanneln {
            get {
                return ResourceManager.GetString("AnalogInputChanneln", resourceCulture);
            }
        }

        public static string AnalogOutputChanneln {
            get {
                return ResourceManager.GetString("AnalogOutputChanneln", resourceCulture);
            }
        }

        public static string CardnF2ADChannelmInput {
            get {
                return ResourceManager.GetString("CardnF2ADChannelmInput", resourceCulture);
            }
        }

        public static string CardnF2DAChannelmOutput {
            get {
                return ResourceManager.GetString("CardnF2DAChannelmOutput", resourceCulture);
            }
        }

        public static string DigitalInput {
            get {
                return ResourceManager.GetString("DigitalInput", resourceCulture);
            }
        }

        public static string DigitalOutput {
            get {
                return ResourceManager.GetString("DigitalOutput", resourceCulture);
            }
        }

        public static string BluetoothGateway {
            get {
                return ResourceManager.GetString("BluetoothGateway", resourceCulture);
            }
        }

        public static string MacAddressTextWhenOffline {
            get {
                return ResourceManager.GetString("MacAddressTextWhenOffline", resourceCulture);
            }
        }

        /// <summary>
        /// Like the other getters, it reads the resource each time, so a change to Culture between
        /// two reads can give two different strings.
        /// </summary>
        public static string SerialNumberTextWhenOffline {
            get {
                return ResourceManager.GetString("SerialNumberTextWhenOffline", resourceCulture);
            }
        }
    }
}
