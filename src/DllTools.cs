using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace DllTools
{
    public class DllPeonyString
    {
        /// <summary>
        /// The file's extension, with its dot.
        /// </summary>
        public static string getExtName(string fileName)
        {
            return Path.GetExtension(fileName);
        }
    }

    public class ListUtil
    {
        public static bool checkRectInRectList(List<Rectangle> rectList, Rectangle rect)
        {
            return rectList.Contains(rect);
        }
    }
}

namespace Rect
{
    public class RectAssembly
    {
        /// <summary>
        /// Whether the rectangle is already in the list.
        /// </summary>
        public static bool checkExistRect(List<Rectangle> rectList, Rectangle rect)
        {
            return DllTools.ListUtil.checkRectInRectList(rectList, rect);
        }
    }
}
