namespace Obledex.PLC.Common.Utility.Properties {
    /// <summary>
    ///   Pictures of the shared layer.
    /// </summary>
    public class Resources {
        internal Resources() {
        }

        /// <summary>
        ///   Picture of a device that has none of its own: a blank (transparent) 32x32 placeholder,
        ///   made new on each call.
        /// </summary>
        public static global::System.Drawing.Image Unknown {
            get {
                return new global::System.Drawing.Bitmap(32, 32);
            }
        }
    }
}
