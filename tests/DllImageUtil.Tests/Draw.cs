using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Xunit;

// ImageUtil shares one static Graphics between methods, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Draws the test images and reads written files back.
/// </summary>
static class Draw
{
    public static Bitmap Canvas(int width, int height, Color color)
    {
        Bitmap bmp = new Bitmap(width, height);
        using (Graphics g = Graphics.FromImage(bmp))
        {
            g.Clear(color);
        }
        return bmp;
    }

    public static Bitmap Fill(Bitmap bmp, Color color, int x, int y, int width, int height)
    {
        using (Graphics g = Graphics.FromImage(bmp))
        using (Brush b = new SolidBrush(color))
        {
            g.FillRectangle(b, x, y, width, height);
        }
        return bmp;
    }

    /// <summary>
    /// Saves the bitmap to a new temporary file in the given format, PNG by default.
    /// </summary>
    public static string File(Bitmap bmp, ImageFormat format = null)
    {
        string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + "." + (format ?? ImageFormat.Png).ToString().ToLower());
        bmp.Save(path, format ?? ImageFormat.Png);
        return path;
    }

    /// <summary>
    /// Loads a written file without keeping it open.
    /// </summary>
    public static Bitmap Load(string path)
    {
        Assert.True(System.IO.File.Exists(path), path + " was not written");
        return new Bitmap(new MemoryStream(System.IO.File.ReadAllBytes(path)));
    }

    /// <summary>
    /// Opaque enough to see and darker than grey 100.
    /// </summary>
    public static bool Dark(Bitmap bmp, int x, int y)
    {
        Color c = bmp.GetPixel(x, y);
        return c.A > 0 && Sum(c) < 300;
    }

    public static int Sum(Color c)
    {
        return c.R + c.G + c.B;
    }

    public static void Rgb(int r, int g, int b, Color actual, int tolerance = 0)
    {
        Assert.InRange(actual.R, r - tolerance, r + tolerance);
        Assert.InRange(actual.G, g - tolerance, g + tolerance);
        Assert.InRange(actual.B, b - tolerance, b + tolerance);
    }
}
