namespace Obledex.PLC.Network.DeviceBase.Properties
{
    /// <summary>
    ///   用於查詢當地語系化字串等的強型別資源類別。
    /// </summary>
    // 這個類別是自動利用 StronglyTypedResourceBuilder
    // 類別透過 ResGen 或 Visual Studio 這類工具自動產生。
    // 若要加入或移除成員，請編輯您的 .ResX 檔，然後
    // 重新執行 ResGen，並利用 /str 選項，或重建 VS 專案。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources
    {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources()
        {
        }

        /// <summary>
        ///   傳回這個類別使用的快取 ResourceManager 執行個體。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Obledex.PLC.Network.DeviceBase.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   使用這個強型別資源類別，針對所有資源查詢覆寫
        ///   目前執行緒的 CurrentUICulture 屬性。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static global::System.Drawing.Bitmap as_fen01_44x150
        {
            get
            {
                object obj = ResourceManager.GetObject("as_fen01_44x150", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap as_fen02_44x150
        {
            get
            {
                object obj = ResourceManager.GetObject("as_fen02_44x150", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap as_fftp01_44x150
        {
            get
            {
                object obj = ResourceManager.GetObject("as_fftp01_44x150", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap as_fopc02_44x150
        {
            get
            {
                object obj = ResourceManager.GetObject("as_fopc02_44x150", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap as_fpfn02_44x150
        {
            get
            {
                object obj = ResourceManager.GetObject("as_fpfn02_44x150", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查詢類似 (位元圖) 的 System.Drawing.Bitmap 型別本機資源。
        /// </summary>
        internal static global::System.Drawing.Bitmap none_22x50
        {
            get
            {
                object obj = ResourceManager.GetObject("none_22x50", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap rj45_22x50
        {
            get
            {
                object obj = ResourceManager.GetObject("rj45_22x50", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap rs232_22x50
        {
            get
            {
                object obj = ResourceManager.GetObject("rs232_22x50", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap rs422_29x50
        {
            get
            {
                object obj = ResourceManager.GetObject("rs422_29x50", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查詢類似 (位元圖) 的 System.Drawing.Bitmap 型別本機資源。
        /// </summary>
        internal static global::System.Drawing.Bitmap unknown_30x65
        {
            get
            {
                object obj = ResourceManager.GetObject("unknown_30x65", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
    }
}
