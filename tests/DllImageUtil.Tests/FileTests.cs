/*
 * Round-trips one small bitmap with three regions through the ImageUtil file, format and Base64
 * routines, and checks that each result reads back with the same size and region colours. Each
 * test builds the picture with sample, then writes or converts it and reloads it through Draw. The
 * result goes to samplePixels with a tolerance of 0 for TIFF, PNG and BMP, 8 for GIF and 40 for
 * JPEG. Some outputs land in folders named by DllGetPara.Para, and the tests check those by path
 * prefix.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using DllImageUtil;
using Xunit;

public class FileTests
{
    /// <summary>
    /// Black fills x 0..19, red fills the 10x10 square at x 30..39 and y 10..19, and white stays
    /// between them, so each region has one probe point in samplePixels.
    /// </summary>
    private static Bitmap sample()
    {
        Bitmap bmp = Draw.Canvas(40, 30, Color.White);
        Draw.Fill(bmp, Color.Black, 0, 0, 20, 30);
        return Draw.Fill(bmp, Color.Red, 30, 10, 10, 10);
    }

    /// <summary>
    /// Probes one point inside each region: (5,5) black, (25,5) white and (35,15) red. A format
    /// that shifts or recolours a region fails here, and callers raise the tolerance only for lossy
    /// encodings.
    /// </summary>
    private static void samplePixels(Bitmap bmp, int tolerance)
    {
        Assert.Equal(new Size(40, 30), bmp.Size);
        Draw.Rgb(0, 0, 0, bmp.GetPixel(5, 5), tolerance);
        Draw.Rgb(255, 255, 255, bmp.GetPixel(25, 5), tolerance);
        Draw.Rgb(255, 0, 0, bmp.GetPixel(35, 15), tolerance);
    }

    [Fact]
    public void Job11_TiffCompression()
    {
        string output = Path.GetTempFileName();
        // The temp name has no .tif extension, so the RawFormat check below proves the content
        // itself is TIFF; the zero tolerance that follows shows the LZW pass loses nothing.
        ImageUtil.zipTiff(Draw.File(sample()), output, "lzw");
        Bitmap tiff = Draw.Load(output);
        Assert.Equal(ImageFormat.Tiff, tiff.RawFormat);
        samplePixels(tiff, 0);
    }

    [Fact]
    public void Job13_LoadImageFileAndExportPgm()
    {
        // A null path yields a 300x300 image instead of throwing.
        Assert.Equal(new Size(300, 300), ImageUtil.FromFile(null).Size);

        string file = Draw.File(sample());
        Bitmap loaded = (Bitmap)ImageUtil.FromFile(file);
        // The file is free to be replaced while the image is in use.
        File.Delete(file);
        samplePixels(loaded, 0);

        // Grey (R + G + B) / 3 after a "P5 width height 255" header.
        string pgm = ImageUtil.transToPgm(Draw.File(sample()));
        // The PGM is written under debugDir, not beside the source file.
        Assert.StartsWith(DllGetPara.Para.debugDir, pgm);
        byte[] bytes = File.ReadAllBytes(pgm);
        byte[] header = System.Text.Encoding.ASCII.GetBytes("P5\n40 30\n255\n");
        Assert.Equal(header, new ArraySegment<byte>(bytes, 0, header.Length));
        // The header has 13 bytes ("P5\n" is 3, "40 30\n" is 6, "255\n" is 4), followed by one
        // byte per pixel with no padding: 13 + 1200 = 1213 bytes.
        Assert.Equal(header.Length + 40 * 30, bytes.Length);
        Assert.Equal(0, bytes[header.Length + 5]);
        Assert.Equal(255, bytes[header.Length + 25]);
        // Pixels are stored row by row, so (35,15) sits at 15 * 40 + 35; it is red, and (255 + 0 +
        // 0) / 3 = 85.
        Assert.Equal(85, bytes[header.Length + 15 * 40 + 35]);
    }

    [Fact]
    public void Job26_Base64()
    {
        Bitmap bmp = sample();
        string png = ImageUtil.ImageToBase64(bmp, "png");
        // 0x89 is the first byte of the PNG signature, so the string really holds PNG data.
        Assert.Equal(0x89, Convert.FromBase64String(png)[0]);
        samplePixels((Bitmap)ImageUtil.base64StrToImg(png), 0);

        string file = Path.GetTempFileName();
        ImageUtil.base64StrToImg(file, png);
        samplePixels(Draw.Load(file), 0);
        // Equality shows the file holds exactly the decoded bytes, with no re-encoding on write or
        // read.
        Assert.Equal(png, ImageUtil.fileToBase64String(file));

        string jpeg = ImageUtil.ImageToBase64(bmp);
        string jpegFile = Path.GetTempFileName() + ".jpg";
        ImageUtil.base64StrToFile(jpegFile, jpeg);
        samplePixels(Draw.Load(jpegFile), 40);
        // For a .jpg name the file bytes are encoded as they are, so the string matches the one
        // that was written.
        Assert.Equal(jpeg, ImageUtil.ImgToBase64String(jpegFile));
    }

    [Fact]
    public void Base64_OtherFormatsAndErrors()
    {
        // A file not named jpg goes through a JPEG copy first.
        byte[] converted = Convert.FromBase64String(ImageUtil.ImgToBase64String(Draw.File(sample())));
        // 0xFF 0xD8 is the JPEG start-of-image marker, which proves the non-jpg file was
        // converted.
        Assert.Equal(new byte[] { 0xFF, 0xD8 }, new ArraySegment<byte>(converted, 0, 2));

        // BMP is not accepted as a Base64 format, and the call gives null.
        Assert.Null(ImageUtil.ImageToBase64(sample(), "bmp"));
        // A file that does not exist gives null rather than an exception.
        Assert.Null(ImageUtil.fileToBase64String(Path.GetTempPath() + Guid.NewGuid()));
    }

    [Fact]
    public void Job27_SavingAndJpegCompression()
    {
        Bitmap bmp = sample();
        // A unique prefix; each save appends its own suffix, so the runs never collide.
        string dir = Path.GetTempPath() + Guid.NewGuid();
        ImageUtil.saveGif(dir + ".gif", bmp);
        ImageUtil.savePng(dir + ".png", bmp);
        ImageUtil.saveJpg(dir + ".jpg", bmp);
        ImageUtil.saveBmp(dir + ".bmp", bmp);
        ImageUtil.saveBmp(dir + "24.bmp", bmp, 24);
        ImageUtil.zipBitmap(bmp, dir + "70.jpg");
        Assert.Equal(ImageFormat.Gif, Draw.Load(dir + ".gif").RawFormat);
        Assert.Equal(ImageFormat.Png, Draw.Load(dir + ".png").RawFormat);
        Assert.Equal(ImageFormat.Jpeg, Draw.Load(dir + ".jpg").RawFormat);
        Assert.Equal(ImageFormat.Bmp, Draw.Load(dir + ".bmp").RawFormat);
        // GDI+ quantizes GIF colours.
        samplePixels(Draw.Load(dir + ".gif"), 8);
        samplePixels(Draw.Load(dir + ".png"), 0);
        samplePixels(Draw.Load(dir + ".bmp"), 0);
        samplePixels(Draw.Load(dir + "24.bmp"), 0);
        samplePixels(Draw.Load(dir + ".jpg"), 40);
        samplePixels(Draw.Load(dir + "70.jpg"), 40);

        string zipped = ImageUtil.zipBitmapAndReturnFileName(bmp);
        Assert.StartsWith(DllGetPara.Para.debugDir, zipped);
        samplePixels(Draw.Load(zipped), 40);
        string zippedFile = ImageUtil.zipJpg(dir + ".png");
        Assert.Equal(ImageFormat.Jpeg, Draw.Load(zippedFile).RawFormat);
        samplePixels(Draw.Load(zippedFile), 40);

        // savePngRaw keeps the format the bitmap was loaded from.
        ImageUtil.savePngRaw(dir + "raw", Draw.Load(dir + ".gif"));
        // The name has no extension, so the format is read from the content.
        Assert.Equal(ImageFormat.Gif, Draw.Load(dir + "raw").RawFormat);
    }

    [Fact]
    public void Saving_JpegQualityAndSizeLimit()
    {
        // Higher quality keeps more, so a noisy picture grows with it.
        Bitmap noise = new Bitmap(100, 100);
        // A fixed seed keeps the noise, and so the size comparison, the same on every run.
        Random random = new Random(1);
        for (int x = 0; x < 100; x++)
        {
            for (int y = 0; y < 100; y++)
            {
                noise.SetPixel(x, y, Color.FromArgb(random.Next(256), random.Next(256), random.Next(256)));
            }
        }
        string file = Draw.File(noise);
        Assert.True(new FileInfo(ImageUtil.zipJpg(file, 20)).Length < new FileInfo(ImageUtil.zipJpg(file, 90)).Length);

        // savejpg2 writes six qualities under fixed names.
        ImageUtil.savejpg2(file);
        // savejpg2 writes to fixed paths under d:\temp, so the files must be found there.
        Assert.True(new FileInfo(@"d:\temp\Zero.jpg").Length < new FileInfo(@"d:\temp\Hundred.jpg").Length);
        Assert.Equal(new Size(100, 100), Draw.Load(@"d:\temp\Fifty.jpg").Size);

        // With canChangeSize the longer side is held to 2000.
        string big = Path.GetTempFileName();
        ImageUtil.saveJpg(big, new Bitmap(2500, 1000), true);
        // Scaling 2500x1000 by 2000 / 2500 = 0.8 gives 2000x800, which keeps the aspect ratio.
        Assert.Equal(new Size(2000, 800), Draw.Load(big).Size);
    }
}
