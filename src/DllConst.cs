namespace DllConst
{
    public class Const_FileName
    {
        /// <summary>
        /// The 'return' glyph sheet in the OCR base folder.
        /// </summary>
        public const string returnImgFileName = "returnImg.png";
    }
}
