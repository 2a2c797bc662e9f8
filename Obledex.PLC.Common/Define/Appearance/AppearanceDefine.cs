namespace Obledex.PLC.Define.Appearance
{
    /// <summary>
    /// Sizes and looks shared by the drawn module pictures.
    /// </summary>
    public static class AppearanceDefine
    {
        /// <summary>Height of a drawn module, in pixels.</summary>
        public const float MODULE_HEIGHT = 150;

        /// <summary>Padding above and below a module picture, in pixels.</summary>
        public const float PADDING_SIZE = 5;

        /// <summary>Opacity of a cut module or card picture.</summary>
        public const float TRANSPARENT_IMAGE = 0.5f;
    }
}
