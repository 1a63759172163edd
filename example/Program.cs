/*
 * Needs the image path as its first argument (without one, args[0] throws) and runs each job on
 * that same file in turn, saving each bitmap result under the debug folder and printing its path.
 */
using System;
using System.Drawing;
using DllImageUtil;

// Runs a few of the library's jobs on one image and prints where each result went.
class Program
{
    static void Main(string[] args)
    {
        // The folder ends in '/', so file names are appended straight to it. The names are fixed,
        // so each run overwrites the files of the run before.
        string dir = DllGetPara.GetPara.getDebugDir();

        Bitmap filtered = Filter.filter(args[0], 600);
        string filteredFile = dir + "filtered.png";
        filtered.Save(filteredFile);
        Console.WriteLine("filter: " + filteredFile);

        Bitmap thin = Thin.ThiningPic((Bitmap)ImageUtil.FromFile(args[0]), 128);
        string thinFile = dir + "thin.png";
        thin.Save(thinFile);
        Console.WriteLine("thin: " + thinFile);

        Console.WriteLine("canny: " + ImageUtil.getCannyImgFile(args[0]));

        var bands = SplitImageFileToMulti.simplelySplitImage2Four((Bitmap)ImageUtil.FromFile(args[0]));
        for (int i = 0; i < bands.Count; i++)
        {
            string bandFile = dir + "band" + i + ".png";
            bands[i].Save(bandFile);
            Console.WriteLine("band " + i + ": " + bandFile);
        }
    }
}
