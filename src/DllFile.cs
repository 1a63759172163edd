/*
 * Thin static wrappers over System.IO for the library's file chores.
 */
using System.IO;

namespace DllFile
{
    public class DllFile
    {
        /// <summary>
        /// The file's length in KB.
        /// </summary>
        public static int getFileLength(string path)
        {
            // Integer division truncates, so a 1,500-byte file gives 1 and anything under 1024
            // bytes gives 0.
            return (int)(new FileInfo(path).Length / 1024);
        }

        public static void mkDir(string dir)
        {
            Directory.CreateDirectory(dir);
        }

        public static void CopyFile(string src, string dst)
        {
            // The true argument lets an existing dst be overwritten.
            File.Copy(src, dst, true);
        }

        public static void deleteFile(string path)
        {
            File.Delete(path);
        }

        public static bool checkFileExists(string path)
        {
            return File.Exists(path);
        }
    }
}
