using System.Drawing;

namespace DllImageLoad
{
    public class ImageUtil
    {
        /// <summary>
        /// Loads an image file into a copy that keeps the file's format and property items (the
        /// Exif orientation among them), so the file is not kept open and the caller may save
        /// over, copy or delete it.
        /// </summary>
        public static Image FromFile(string path)
        {
            using (Image image = Image.FromFile(path))
            {
                return (Image)image.Clone();
            }
        }
    }
}
