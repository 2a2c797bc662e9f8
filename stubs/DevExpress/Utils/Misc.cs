// Stand-in for small DevExpress.Utils types (DevExpress WinForms), written from how the parts call them.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils
{
    public class KeyShortcut
    {
        public KeyShortcut(Keys key)
        {
        }
    }

    /// <summary>Thrown by an event handler to stop the control from handling the event further.</summary>
    public class HideException : Exception
    {
    }

    [Serializable]
    public class ImageCollectionStreamer
    {
    }

    /// <summary>A list of images, kept in a standard ImageList.</summary>
    public class ImageCollection : Component, ISupportInitialize
    {
        private readonly ImageList list = new ImageList { ColorDepth = ColorDepth.Depth32Bit };

        public ImageCollection()
        {
        }

        public ImageCollection(IContainer container) : this()
        {
            container.Add(this);
        }

        public ImageList.ImageCollection Images => list.Images;

        public ImageList ImageList => list;

        public ImageCollectionStreamer ImageStream { get; set; }

        public void BeginInit() { }
        public void EndInit() { }

        public void InsertGalleryImage(string name, string galleryPath, Image image, int index)
        {
            var bitmap = image ?? new Bitmap(16, 16);
            if (index >= 0 && index < list.Images.Count)
            {
                var keep = new Image[list.Images.Count];
                var keys = new string[list.Images.Count];
                for (int i = 0; i < keep.Length; i++)
                {
                    keep[i] = list.Images[i];
                    keys[i] = list.Images.Keys[i];
                }
                list.Images.Clear();
                for (int i = 0; i < keep.Length; i++)
                {
                    if (i == index)
                        list.Images.Add(name, bitmap);
                    list.Images.Add(keys[i], keep[i]);
                }
            }
            else
                list.Images.Add(name, bitmap);
        }
    }
}

namespace DevExpress.Images
{
    /// <summary>The gallery of built-in images; the images themselves can't be had, so each is a blank placeholder.</summary>
    public class ImageResourceCache
    {
        public static ImageResourceCache Default { get; } = new ImageResourceCache();

        public Image GetImage(string path)
        {
            return new Bitmap(16, 16);
        }
    }
}
