using System;
using System.IO;

namespace DllGetPara
{
    /// <summary>
    /// The library's settings: the folders it writes into, under the program's base directory
    /// unless a caller changes them, each ending in '/'.
    /// </summary>
    public class Para
    {
        public static string debugDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "debug") + "/";
        public static string tempDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "temp") + "/";
        public static string tfOcrBaseDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "tfOcr") + "/";
        public static string tfServiceEnglishBaseDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "tfServiceEnglish") + "/";
        /// <summary>
        /// The character size that getNormalizationRate scales to.
        /// </summary>
        public static float charStandardSize = 36;

        static Para()
        {
            Directory.CreateDirectory(debugDir);
        }
    }

    /// <summary>
    /// Hands out the folders of Para, each made with the subfolders that the library writes into.
    /// </summary>
    public class GetPara
    {
        public static string getDebugDir()
        {
            Directory.CreateDirectory(Para.debugDir + "temp/");
            return Para.debugDir;
        }

        public static string getTempDir()
        {
            Directory.CreateDirectory(Para.tempDir);
            return Para.tempDir;
        }

        public static string getTfOcrBaseDir()
        {
            Directory.CreateDirectory(Para.tfOcrBaseDir);
            return Para.tfOcrBaseDir;
        }

        public static string getTfServiceEnglishBaseDir()
        {
            Directory.CreateDirectory(Para.tfServiceEnglishBaseDir + "alotof/");
            return Para.tfServiceEnglishBaseDir;
        }
    }
}
