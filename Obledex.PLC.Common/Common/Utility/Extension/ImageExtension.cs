using System.Drawing;
using System.Drawing.Imaging;

namespace Obledex.PLC.Common.Utility.Extension
{
    /// <summary>
    /// Picture helpers.
    /// </summary>
    public static class ImageExtension
    {
        /// <summary>
        /// A copy of the picture drawn with the given opacity (0 transparent, 1 as it is).
        /// </summary>
        public static Bitmap TransparentImage(this Image image, float opacity)
        {
            var result = new Bitmap(image.Width, image.Height);
            using (var graphics = Graphics.FromImage(result))
            using (var attributes = new ImageAttributes())
            {
                attributes.SetColorMatrix(new ColorMatrix { Matrix33 = opacity });
                graphics.DrawImage(image, new Rectangle(0, 0, image.Width, image.Height), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
            }
            return result;
        }
    }
}
