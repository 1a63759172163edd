/*
 * Checks the Filter and ImageUtil threshold filters on images made of solid blocks whose
 * brightness sums sit just either side of each valve. Each test writes its picture to a file, runs
 * the filter in its returning or file-writing form, and probes one pixel per block. That shows
 * which blocks changed and confirms the comparisons are strict.
 */
using System.Drawing;
using DllImageUtil;
using Xunit;

public class FilterTests
{
    /// <summary>
    /// Three columns: black (sum 0), grey 200 (sum 600) and grey 210 (sum 630).
    /// </summary>
    private static string greys()
    {
        Bitmap bmp = Draw.Canvas(30, 10, Color.Black);
        Draw.Fill(bmp, Color.FromArgb(200, 200, 200), 10, 0, 10, 10);
        Draw.Fill(bmp, Color.FromArgb(210, 210, 210), 20, 0, 10, 10);
        return Draw.File(bmp);
    }

    [Fact]
    public void Job01_ThresholdFilters()
    {
        string file = greys();
        // Both entry points must give the same result for the same file and valve.
        foreach (Bitmap result in new[] { Filter.filter(file, 600), ImageUtil.filter(file, 600) })
        {
            // The valve is on the 0..765 sum scale and strict: 630 whitens, 600 stays.
            Draw.Rgb(0, 0, 0, result.GetPixel(5, 5));
            Draw.Rgb(200, 200, 200, result.GetPixel(15, 5));
            Draw.Rgb(255, 255, 255, result.GetPixel(25, 5));
        }

        // A 1x1 placeholder file supplies a path that the filter overwrites with the full-size
        // result.
        string output = Draw.File(new Bitmap(1, 1));
        // With valve 0, every nonzero sum (600 and 630 alike) turns white, while black's 0 is not
        // above 0 and stays.
        ImageUtil.filterVoice(file, 0, output);
        Bitmap written = Draw.Load(output);
        Draw.Rgb(0, 0, 0, written.GetPixel(5, 5));
        Draw.Rgb(255, 255, 255, written.GetPixel(15, 5));
    }

    [Fact]
    public void ThresholdFilters_FilterVoiceImageFormEditsTheImageItReturns()
    {
        Image img = Draw.Load(greys());
        Image result = ImageUtil.filterVoice(img, 600);
        // Same instance: the filter edits the image it is given and returns it, so callers must
        // not expect an untouched original.
        Assert.Same(img, result);
        Draw.Rgb(255, 255, 255, ((Bitmap)result).GetPixel(25, 5));
        Draw.Rgb(200, 200, 200, ((Bitmap)result).GetPixel(15, 5));
    }

    [Fact]
    public void ThresholdFilters_ColorDiffWhitensColouredPixelsOnly()
    {
        // Red scores |255-0| + |0-255| + |0-0| = 510; a grey scores 0.
        Bitmap bmp = Draw.Canvas(20, 10, Color.FromArgb(90, 90, 90));
        Draw.Fill(bmp, Color.Red, 10, 0, 10, 10);
        string file = Draw.File(bmp);

        // 509 is below red's score of 510, so red whitens, while the grey score of 0 stays.
        Bitmap result = ImageUtil.filterColorDiff(file, 509);
        Draw.Rgb(90, 90, 90, result.GetPixel(5, 5));
        Draw.Rgb(255, 255, 255, result.GetPixel(15, 5));

        string output = Draw.File(new Bitmap(1, 1));
        // At 510 red's score only equals the valve, and red is kept.
        ImageUtil.filterColorDiff(file, 510, output);
        Draw.Rgb(255, 0, 0, Draw.Load(output).GetPixel(15, 5));
    }

    [Fact]
    public void ThresholdFilters_EnchanceBlackensBelowTheValve()
    {
        Bitmap bmp = Draw.Canvas(20, 10, Color.FromArgb(100, 100, 100));
        Draw.Fill(bmp, Color.FromArgb(101, 100, 100), 10, 0, 10, 10);
        // The sums are 300 and 301; only 300 is below 301 and turns black, so a sum equal to the
        // valve is kept.
        Bitmap result = ImageUtil.Enchance(Draw.File(bmp), 301);
        Draw.Rgb(0, 0, 0, result.GetPixel(5, 5));
        Draw.Rgb(101, 100, 100, result.GetPixel(15, 5));
    }

    [Fact]
    public void ThresholdFilters_SubStractColorAddsTheValveAndClamps()
    {
        string file = Draw.File(Draw.Canvas(4, 4, Color.FromArgb(220, 100, 0)));
        // Each channel gains 60 and is capped at 255: 220 goes to 255, 100 to 160 and 0 to 60.
        Draw.Rgb(255, 160, 60, ImageUtil.subStractColor(file, 60).GetPixel(1, 1));

        string output = Draw.File(new Bitmap(1, 1));
        ImageUtil.subStractColor(file, 60, output);
        Draw.Rgb(255, 160, 60, Draw.Load(output).GetPixel(1, 1));
    }
}
