using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using DllImageUtil;
using Xunit;

public class ToneEdgeRotateTests
{
    [Fact]
    public void Job20_Tone()
    {
        Bitmap bmp = Draw.Fill(Draw.Canvas(10, 10, Color.FromArgb(101, 250, 0)), Color.FromArgb(201, 101, 51), 5, 0, 5, 10);
        string file = Draw.File(bmp);
        Bitmap brighter = Draw.Load(ImageUtil.enhanceBrightness(file, 20));
        Draw.Rgb(121, 255, 20, brighter.GetPixel(2, 2));
        Draw.Rgb(181, 81, 31, Draw.Load(ImageUtil.enhanceBrightness(file, -20)).GetPixel(7, 7));

        // Contrast 20%: c * 1.2 - 25.5, rounded and held to 0..255.
        Draw.Rgb(216, 96, 36, Draw.Load(ImageUtil.enhanceContrastRate(file)).GetPixel(7, 7));
        Bitmap contrasted = ImageUtil.enhanceContrastRate(bmp, 20);
        Assert.Same(bmp, contrasted);
        Draw.Rgb(96, 255, 0, contrasted.GetPixel(2, 2));

        Bitmap source = Draw.Canvas(4, 4, Color.FromArgb(10, 20, 30));
        Draw.Rgb(245, 235, 225, ImageUtil.antiColor(source).GetPixel(1, 1), 2);
        Bitmap inverted = ImageUtil.antiColorWin(source);
        Assert.NotSame(source, inverted);
        Draw.Rgb(245, 235, 225, inverted.GetPixel(1, 1));
        Draw.Rgb(10, 20, 30, source.GetPixel(1, 1));
    }

    [Fact]
    public void Tone_SharpenKeepsFlatAreasInPlace()
    {
        // 9 * centre - 8 neighbours, written in place; the one-pixel border stays unset.
        Bitmap bmp = Draw.Fill(Draw.Canvas(10, 10, Color.FromArgb(100, 100, 100)), Color.Black, 5, 5, 1, 1);
        Bitmap sharp = ImageUtil.SharpenImage(bmp);
        Draw.Rgb(100, 100, 100, sharp.GetPixel(1, 1));
        Draw.Rgb(0, 0, 0, sharp.GetPixel(5, 5));
        Draw.Rgb(200, 200, 200, sharp.GetPixel(5, 4));
        Draw.Rgb(100, 100, 100, sharp.GetPixel(8, 8));
        Assert.Equal(0, sharp.GetPixel(9, 9).A);
    }

    /// <summary>
    /// A black square on x, y 20..39 of a 60x60 white image.
    /// </summary>
    private static Bitmap square()
    {
        return Draw.Fill(Draw.Canvas(60, 60, Color.White), Color.Black, 20, 20, 20, 20);
    }

    private static bool lit(Bitmap bmp, int x, int y)
    {
        return Draw.Sum(bmp.GetPixel(x, y)) > 600;
    }

    [Fact]
    public void Job21_EdgeDetection()
    {
        Bitmap edges = ImageUtil.getCannyImg(Draw.File(square()));
        Assert.Equal(new Size(60, 60), edges.Size);
        // Every row and column through the square has an edge pixel on each side of it ...
        for (int i = 22; i < 38; i++)
        {
            Assert.True(lit(edges, 19, i) || lit(edges, 20, i));
            Assert.True(lit(edges, 39, i) || lit(edges, 40, i));
            Assert.True(lit(edges, i, 19) || lit(edges, i, 20));
            Assert.True(lit(edges, i, 39) || lit(edges, i, 40));
        }
        // ... and nothing lights up away from the outline.
        for (int x = 0; x < 60; x++)
        {
            for (int y = 0; y < 60; y++)
            {
                bool nearOutline = x >= 17 && x <= 42 && y >= 17 && y <= 42 && !(x >= 23 && x <= 36 && y >= 23 && y <= 36);
                Assert.True(nearOutline || Draw.Sum(edges.GetPixel(x, y)) == 0, x + "," + y);
            }
        }

        Bitmap file = Draw.Load(ImageUtil.getCannyImgFile(Draw.File(square()), true));
        Assert.Equal(ImageFormat.Jpeg, file.RawFormat);
        Assert.True(Draw.Sum(file.GetPixel(30, 30)) > 700 && Draw.Sum(file.GetPixel(5, 5)) > 700);
        Assert.True(Draw.Sum(file.GetPixel(20, 30)) < 300 || Draw.Sum(file.GetPixel(19, 30)) < 300);
    }

    [Fact]
    public void EdgeDetection_BitmapFormsAndZoom()
    {
        Bitmap edges = ImageUtil.getEdgeImage(square());
        Assert.True(lit(edges, 20, 30) && !lit(edges, 30, 30));
        Assert.Equal(0, Draw.Sum(edges.GetPixel(1, 1)));

        // At half size the outline runs near 10 and 20.
        Bitmap half = ImageUtil.getCannyImg(square(), 0.5f);
        Assert.Equal(new Size(30, 30), half.Size);
        Assert.True(lit(half, 9, 15) || lit(half, 10, 15));
        Assert.False(lit(half, 15, 15));

        // Removing points only ever blackens.
        Bitmap before = (Bitmap)edges.Clone();
        Assert.Same(edges, ImageUtil.randomRemoveSomePoint(edges));
        for (int x = 0; x < 60; x++)
        {
            for (int y = 0; y < 60; y++)
            {
                Assert.True(Draw.Sum(edges.GetPixel(x, y)) == Draw.Sum(before.GetPixel(x, y)) || Draw.Sum(edges.GetPixel(x, y)) == 0);
            }
        }
        // In a white image the border pixels are edge points too; their squares stay inside.
        ImageUtil.randomRemoveSomePoint(Draw.Canvas(200, 200, Color.White));
    }

    /// <summary>
    /// A 3x5 image, red at (0,0), blue at (2,4).
    /// </summary>
    private static Bitmap corners()
    {
        Bitmap bmp = Draw.Fill(Draw.Canvas(3, 5, Color.White), Color.Red, 0, 0, 1, 1);
        return Draw.Fill(bmp, Color.Blue, 2, 4, 1, 1);
    }

    [Fact]
    public void Job22_Rotation()
    {
        // Clockwise, (x, y) goes to (height - 1 - y, x).
        Bitmap turned = Draw.Load(ImageUtil.rotateNinetyDegree(Draw.File(corners()), true));
        Assert.Equal(new Size(5, 3), turned.Size);
        Draw.Rgb(255, 0, 0, turned.GetPixel(4, 0));
        Draw.Rgb(0, 0, 255, turned.GetPixel(0, 2));
        Assert.Equal(new Point(4, 0), ImageUtil.rotateNinetyDegree(0, 0, 1, 2, true));

        // Counter-clockwise, (x, y) goes to (y, width - 1 - x).
        Bitmap back = ImageUtil.rotateNinetyDegree(corners(), false);
        Draw.Rgb(255, 0, 0, back.GetPixel(0, 2));
        Draw.Rgb(0, 0, 255, back.GetPixel(4, 0));

        // libgdiplus loses a flip on a bitmap that a Graphics has drawn on, so this one is loaded.
        Bitmap flip = Draw.Load(Draw.File(corners()));
        Assert.Same(flip, ImageUtil.KiRotate(flip, RotateFlipType.RotateNoneFlipX));
        Draw.Rgb(255, 0, 0, flip.GetPixel(2, 0));

        // An orientation tag of 6 asks for a quarter turn clockwise.
        string tagged = withOrientation(Draw.Fill(Draw.Canvas(20, 10, Color.White), Color.Black, 0, 0, 5, 5), 6);
        Bitmap upright = ImageUtil.autoRectifyPictureDegree((Bitmap)ImageUtil.FromFile(tagged));
        Assert.Equal(new Size(10, 20), upright.Size);
        Assert.True(Draw.Sum(upright.GetPixel(7, 2)) < 200 && Draw.Sum(upright.GetPixel(2, 2)) > 600);
    }

    /// <summary>
    /// The bitmap as a JPEG file carrying an Exif orientation tag.
    /// </summary>
    private static string withOrientation(Bitmap bmp, byte orientation)
    {
        MemoryStream ms = new MemoryStream();
        bmp.Save(ms, ImageFormat.Jpeg);
        byte[] jpeg = ms.ToArray();
        byte[] tiff = { 0x49, 0x49, 0x2A, 0, 8, 0, 0, 0, 1, 0, 0x12, 0x01, 3, 0, 1, 0, 0, 0, orientation, 0, 0, 0, 0, 0, 0, 0 };
        byte[] exif = System.Text.Encoding.ASCII.GetBytes("Exif\0\0").Concat(tiff).ToArray();
        byte[] app1 = new byte[] { 0xFF, 0xE1, 0, (byte)(exif.Length + 2) }.Concat(exif).ToArray();
        string path = Path.GetTempFileName();
        File.WriteAllBytes(path, jpeg.Take(2).Concat(app1).Concat(jpeg.Skip(2)).ToArray());
        return path;
    }

    [Fact]
    public void Rotation_AnyAngleOnALargerCanvas()
    {
        // Drawn at (1,1) on a canvas twice the size, then turned: (x, y) lands at (40 - 1 - y, 1 + x).
        Bitmap bmp = Draw.Fill(Draw.Canvas(10, 20, Color.White), Color.Black, 0, 0, 5, 5);
        Bitmap turned = ImageUtil.KiRotate(bmp, 90f, Color.White);
        Assert.InRange(turned.Width, 39, 40);
        Assert.InRange(turned.Height, 19, 20);
        Assert.True(Draw.Sum(turned.GetPixel(36, 3)) < 200);
        Assert.True(Draw.Sum(turned.GetPixel(10, 10)) > 700);
        Assert.Equal(PixelFormat.Format32bppArgb, ImageUtil.KiRotate(bmp, 30f, Color.Transparent).PixelFormat);
        Assert.Equal(0, ImageUtil.KiRotate(bmp, 30f, Color.Transparent).GetPixel(0, 0).A);
    }

    [Fact]
    public void Rotation_PerCharacterTurnsPiecesNotListedAsDigits()
    {
        // A bar down the left of the piece (20,20,20,20) turns to a bar along its top.
        Rectangle piece = new Rectangle(20, 20, 20, 20);
        Bitmap page = Draw.Fill(Draw.Canvas(60, 50, Color.White), Color.Black, 20, 20, 5, 20);
        Bitmap turned = ImageUtil.rotateNinetyDegree(page, new List<Rectangle> { piece, piece }, new List<Rectangle>(), 20, false);
        Assert.True(Draw.Sum(turned.GetPixel(30, 22)) < 200);
        Assert.True(Draw.Sum(turned.GetPixel(22, 35)) > 600);

        Bitmap kept = ImageUtil.rotateNinetyDegree(Draw.Fill(Draw.Canvas(60, 50, Color.White), Color.Black, 20, 20, 5, 20),
            new List<Rectangle> { piece }, new List<Rectangle> { piece }, 20, false);
        Assert.True(Draw.Sum(kept.GetPixel(22, 35)) < 200);
        Assert.True(Draw.Sum(kept.GetPixel(30, 22)) > 600);

        // The whole page turns back counter-clockwise afterwards.
        Assert.Equal(new Size(50, 60), ImageUtil.rotateNinetyDegree(page, new List<Rectangle>(), new List<Rectangle>(), 20).Size);
        Assert.NotEmpty(Directory.GetFiles(DllGetPara.Para.debugDir, "rotateNinetyDegree_*.jpg"));
    }
}
