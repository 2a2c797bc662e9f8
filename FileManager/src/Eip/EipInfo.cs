/*
 * Loads device images for an EtherNet/IP device description and holds its parsed fields. EipInfo
 * builds two images from files on disk: a 16-pixel square icon returned by CreateIconImage, and a
 * network image stored in NWimage by CreateNwImage. Both look up files under
 * Utility.DescrFilePath["EIP"] and fall back to unknown.png in the ProdNetIcon folder.
 * EipChassisInfo and EdsParam are small records kept in EipInfo's lists.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.IO;
using Obledex.ESIPaser;
using System.Drawing;
using System.Windows.Forms;

namespace FileManager.Eip
{
    public class EipInfo
    {
        /// <summary>
        /// Target height in pixels of NWimage; CreateNwImage scales width by the same ratio.
        /// </summary>
        public const double NW_IMAGE_HEIGHT = 99;
        /// <summary>
        /// Side length in pixels of the square icon from CreateIconImage.
        /// </summary>
        private const double ICON_IMAGE_SIZE = 16;

        public string EdsFileName { get; set; }
        public string SourceFilePath { get; set; }
        public Image NWimage { get; set; }
        public string IconContent { get; set; }

        public XElement XmlElement { get; set; }

        public bool ImgChanged { get; set; }

        public int VendorCode { get; set; }
        public string VendorName { get; set; }

        public int ProductTypeCode { get; set; }
        public string ProductType { get; set; }

        public int ProductCode { get; set; }
        public string ProductName { get; set; }

        public int MajRev { get; set; }
        public int MinRev { get; set; }

        public string DefineSlotsInRack { get; set; }
        public string SlotWidth { get; set; }

        public List<EipChassisInfo> ChassisList { get; set; }
        public List<EdsParam> EdsParamList { get; set; }

        public string ErrorMessage { get; set; }

        /// <summary>
        /// Looks in the ProdNetIcon folder for EdsFileName with .ico first, then .png, then uses
        /// unknown.png; the path built from SourceFilePath is replaced in every branch.
        /// </summary>
        public Bitmap CreateIconImage()
        {
            string edsFolder = System.IO.Path.GetDirectoryName(this.SourceFilePath);
            string eds_name = System.IO.Path.GetFileNameWithoutExtension(this.SourceFilePath);
            var eds_full_name = edsFolder + "\\" + eds_name;

            if (System.IO.File.Exists(Utility.DescrFilePath["EIP"] + "\\EIP_EDS\\Image\\ProdNetIcon\\" + EdsFileName + ".ico")) //find image first
            {
                eds_full_name = Utility.DescrFilePath["EIP"] + "\\EIP_EDS\\Image\\ProdNetIcon\\" + EdsFileName + ".ico";
            }
            else if (System.IO.File.Exists(Utility.DescrFilePath["EIP"] + "\\EIP_EDS\\Image\\ProdNetIcon\\" + EdsFileName + ".png")) //see can find by file name
            {
                eds_full_name = Utility.DescrFilePath["EIP"] + "\\EIP_EDS\\Image\\ProdNetIcon\\" + EdsFileName + ".png";
            }
            else
            {
                eds_full_name = Utility.DescrFilePath["EIP"] + "\\EIP_EDS\\Image\\ProdNetIcon\\unknown.png";

            }

            Image img;
            try
            {
                // The image is copied into a new Bitmap so the stream can be closed, since an
                // image made by Image.FromStream needs its stream to stay open.
                using (FileStream fs = new FileStream(eds_full_name, FileMode.Open, FileAccess.Read))
                using (Image loadedImage = Image.FromStream(fs))
                {
                    img = new Bitmap(loadedImage);
                }
                //Pad the image to a square
                img = this.PadImage(img);
                // Padding makes width and height equal, so either side gives the same size; for a
                // 48x32 image padded to 48x48, the ratio is 3 and the result is 16x16.
                int img_size = (img.Size.Height > img.Size.Width) ? img.Size.Height : img.Size.Width; //use larger of image width or height

                double scal_ratio = img_size / ICON_IMAGE_SIZE;
                return new Bitmap(img, new Size((int)(img.Size.Width / scal_ratio), (int)(img.Size.Height / scal_ratio)));
            }
            catch
            {
                // Any failure, such as a missing unknown.png or an unreadable file, returns null,
                // so callers must check for null.
                return null;
            }
        }

        /// <summary>
        /// Centers the image on a white square whose side is the larger dimension; a 40x20 image
        /// becomes 40x40 and is drawn at (0,10). With integer division, an odd size difference
        /// shifts the image by up to one pixel.
        /// </summary>
        private Image PadImage(Image originalImage)
        {
            int imgSize = Math.Max(originalImage.Height, originalImage.Width);
            Size squareSize = new Size(imgSize, imgSize);

            Bitmap squareImage = new Bitmap(squareSize.Width, squareSize.Height);
            using (Graphics graphics = Graphics.FromImage(squareImage))
            {
                graphics.FillRectangle(Brushes.White, 0, 0, squareSize.Width, squareSize.Height);
                graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                graphics.DrawImage(originalImage, (squareSize.Width / 2) - (originalImage.Width / 2), (squareSize.Height / 2) - (originalImage.Height / 2), originalImage.Width, originalImage.Height);
            }
            return squareImage;
        }

        /// <summary>
        /// Looks first for a .png and then a .bmp with the same base name as SourceFilePath, then
        /// ProdNetIcon by EdsFileName with .png, then unknown.png.
        /// </summary>
        public void CreateNwImage()
        {
            string edsFolder = System.IO.Path.GetDirectoryName(this.SourceFilePath);
            string eds_name = System.IO.Path.GetFileNameWithoutExtension(this.SourceFilePath);
            var eds_full_name = edsFolder + "\\" + eds_name;

            //Find the image file (to find PNG or BMP)
            if (System.IO.File.Exists(eds_full_name + ".png"))
            {
                eds_full_name += ".png";
            }
            else if (System.IO.File.Exists(eds_full_name + ".bmp"))
            {
                eds_full_name += ".bmp";
            }
            else if (System.IO.File.Exists(Utility.DescrFilePath["EIP"] + "\\EIP_EDS\\Image\\ProdNetIcon\\" + EdsFileName + ".png"))
            {
                eds_full_name = Utility.DescrFilePath["EIP"] + "\\EIP_EDS\\Image\\ProdNetIcon\\" + EdsFileName + ".png";
            }
            else
            {
                eds_full_name = Utility.DescrFilePath["EIP"] + "\\EIP_EDS\\Image\\ProdNetIcon\\unknown.png";
            }

            // If loading fails, the empty catch leaves NWimage as it was and reports nothing.
            try
            {
                Image theImage;

                // process the data
                using (FileStream fs = new FileStream(eds_full_name, FileMode.Open, FileAccess.Read))
                using (Image loadedImage = Image.FromStream(fs))
                {
                    theImage = new Bitmap(loadedImage);
                }

                // For a 300x198 image, the ratio is 2 and the result is 150x99; a zero-height
                // image gives a ratio of zero and ends in the catch.
                double scal_ratio = theImage.Size.Height / EipInfo.NW_IMAGE_HEIGHT;
                this.NWimage = new Bitmap(theImage, new Size((int)(theImage.Size.Width / scal_ratio), (int)(theImage.Size.Height / scal_ratio)));
            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// Links an EDS file name to a slot number; EipInfo keeps these in ChassisList.
    /// </summary>
    public class EipChassisInfo
    {
        public string EdsFileName { get; set; }
        public string SlotNo { get; set; }
    }

    public class EdsParam
    {
        public uint No { get; set; }
        public bool IsCombox { get; set; }
    }
}
