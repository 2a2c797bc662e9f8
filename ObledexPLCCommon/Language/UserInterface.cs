namespace Obledex.PLC.Language {
    /// <summary>
    ///   Strongly typed access to the strings of UserInterface.resx (neutral culture: English).
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class UserInterface {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal UserInterface() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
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
                resourceCulture = value;
            }
        }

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
    }
}
