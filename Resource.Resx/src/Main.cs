/*
 * Exposes the strings of the embedded resource set "Resource.Resx.Main" as static read-only
 * properties, and each property returns the entry whose key matches its name. Every property goes
 * through the ResourceManager property. That property builds one manager on first use and keeps it
 * in a static field, so all callers share the same lookup cache. The Culture property fills a
 * second static field that every property passes to GetString. While that field is null, lookups
 * follow the calling thread's CurrentUICulture, and a new Culture value takes effect on the next
 * property read.
 */
namespace Resource.Resx {
    /// <summary>
    ///   지역화된 문자열 등을 찾기 위한 강력한 형식의 리소스 클래스입니다.
    /// </summary>
    // 이 클래스는 ResGen 또는 Visual Studio와 같은 도구를 통해 StronglyTypedResourceBuilder
    // 클래스에서 자동으로 생성되었습니다.
    // 멤버를 추가하거나 제거하려면 .ResX 파일을 편집한 다음 /str 옵션을 使用하여 ResGen을
    // 다시 실행하거나 VS 프로젝트를 다시 빌드하십시오.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Main {
        /// <summary>
        /// Cached manager for this resource set, null until ResourceManager is first read and then
        /// reused by every string property.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        /// <summary>
        /// Culture override passed to each lookup; it stays null unless Culture is set, and a null
        /// value makes GetString use the thread's CurrentUICulture.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        /// <summary>
        /// The internal constructor keeps other assemblies from creating instances; every member is
        /// static, so no instance is needed.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Main() {
        }
        
        /// <summary>
        ///   이 클래스에서 사용하는 캐시된 ResourceManager 인스턴스를 반환합니다.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                // Creates the manager lazily, so the resource set is located only when a string is
                // first needed.
                if (object.ReferenceEquals(resourceMan, null)) {
                    // The base name must match the manifest name of the embedded resources in this
                    // class's assembly. If it does not, the error appears as
                    // MissingManifestResourceException on the first GetString call, not here.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Resource.Resx.Main", typeof(Main).Assembly);
                    resourceMan = temp;
                }
                // Later reads return this same instance, so resource sets already loaded for a
                // culture are not loaded again.
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   이 강력한 형식의 리소스 클래스를 使用하여 모든 리소스 조회에 대한 현재 스레드의 CurrentUICulture
        ///   속성을 재정의합니다.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                // Assigning null brings lookups back to the current UI culture. A culture such as
                // ko-KR makes every property below read that culture's entries, and keys missing
                // there fall back to the neutral set.
                resourceCulture = value;
            }
        }
        
        /// <summary>
        /// Returns null when no entry named "ASRTUMinDRange" exists in the resolved culture or any
        /// of its parent cultures.
        /// </summary>
        public static string ASRTUMinDRange {
            get {
                return ResourceManager.GetString("ASRTUMinDRange", resourceCulture);
            }
        }
        
        /// <summary>
        /// Keys are compared case-sensitively by default, so "CannotSetReservedDeviceRange" must
        /// appear in the .resx with exactly this casing.
        /// </summary>
        public static string CannotSetReservedDeviceRange {
            get {
                return ResourceManager.GetString("CannotSetReservedDeviceRange", resourceCulture);
            }
        }
        
        public static string ChangeCommunicationIpAddress {
            get {
                return ResourceManager.GetString("ChangeCommunicationIpAddress", resourceCulture);
            }
        }
        
        public static string ChangeIpAddress {
            get {
                return ResourceManager.GetString("ChangeIpAddress", resourceCulture);
            }
        }
        
        public static string CHECK_FIRST {
            get {
                return ResourceManager.GetString("CHECK_FIRST", resourceCulture);
            }
        }
        
        public static string CHECK_OK {
            get {
                return ResourceManager.GetString("CHECK_OK", resourceCulture);
            }
        }
        
        public static string CHOOSE_DRIVER {
            get {
                return ResourceManager.GetString("CHOOSE_DRIVER", resourceCulture);
            }
        }
        
        public static string CLOSE_RTU {
            get {
                return ResourceManager.GetString("CLOSE_RTU", resourceCulture);
            }
        }
        
        public static string CONFIRM_ECAT_DOWNLOAD {
            get {
                return ResourceManager.GetString("CONFIRM_ECAT_DOWNLOAD", resourceCulture);
            }
        }
        
        public static string CONFIRM_ECAT_UPLOAD {
            get {
                return ResourceManager.GetString("CONFIRM_ECAT_UPLOAD", resourceCulture);
            }
        }
        
        public static string CONN_COMMGR_ERR {
            get {
                return ResourceManager.GetString("CONN_COMMGR_ERR", resourceCulture);
            }
        }
        
        public static string CONN_TO_GRAPH {
            get {
                return ResourceManager.GetString("CONN_TO_GRAPH", resourceCulture);
            }
        }
        
        public static string DATAEX_CONTINUE {
            get {
                return ResourceManager.GetString("DATAEX_CONTINUE", resourceCulture);
            }
        }
        
        public static string DATAEX_ERROR {
            get {
                return ResourceManager.GetString("DATAEX_ERROR", resourceCulture);
            }
        }
        
        public static string DATAEX_REVERT {
            get {
                return ResourceManager.GetString("DATAEX_REVERT", resourceCulture);
            }
        }
        
        public static string DATAEX_SYNC {
            get {
                return ResourceManager.GetString("DATAEX_SYNC", resourceCulture);
            }
        }
        
        public static string DRIVER_ERR {
            get {
                return ResourceManager.GetString("DRIVER_ERR", resourceCulture);
            }
        }
        
        public static string ERROR_TO_CONNMSG {
            get {
                return ResourceManager.GetString("ERROR_TO_CONNMSG", resourceCulture);
            }
        }
        
        public static string ERROR_TO_OUTPUTMSG {
            get {
                return ResourceManager.GetString("ERROR_TO_OUTPUTMSG", resourceCulture);
            }
        }
        
        public static string INTERFACE_CANNOT_USE {
            get {
                return ResourceManager.GetString("INTERFACE_CANNOT_USE", resourceCulture);
            }
        }
        
        public static string LAUNCH_COMMGR {
            get {
                return ResourceManager.GetString("LAUNCH_COMMGR", resourceCulture);
            }
        }
        
        public static string MANUAL_NOT_FOUND {
            get {
                return ResourceManager.GetString("MANUAL_NOT_FOUND", resourceCulture);
            }
        }
        
        public static string NOT_INSTALL {
            get {
                return ResourceManager.GetString("NOT_INSTALL", resourceCulture);
            }
        }
        
        public static string NOT_INSTALL_COMMGR {
            get {
                return ResourceManager.GetString("NOT_INSTALL_COMMGR", resourceCulture);
            }
        }
        
        public static string ONLINE_COMMSET_ERROR {
            get {
                return ResourceManager.GetString("ONLINE_COMMSET_ERROR", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key is read exactly as spelled here, so the .resx entry must use the same spelling,
        /// "REVERT_ADPATER_FAIL".
        /// </summary>
        public static string REVERT_ADPATER_FAIL {
            get {
                return ResourceManager.GetString("REVERT_ADPATER_FAIL", resourceCulture);
            }
        }
        
        public static string SAVE_PROJECT_CONFIRM {
            get {
                return ResourceManager.GetString("SAVE_PROJECT_CONFIRM", resourceCulture);
            }
        }
        
        public static string SAVE_PROJECT_FAIL {
            get {
                return ResourceManager.GetString("SAVE_PROJECT_FAIL", resourceCulture);
            }
        }
        
        public static string TIMEOUT {
            get {
                return ResourceManager.GetString("TIMEOUT", resourceCulture);
            }
        }
        
        /// <summary>
        /// Like the others, this property reads resourceCulture on each call, so a Culture change
        /// applies here without recreating the manager.
        /// </summary>
        public static string WARN_TO_OUTPUTMSG {
            get {
                return ResourceManager.GetString("WARN_TO_OUTPUTMSG", resourceCulture);
            }
        }
    }
}
