using System.Drawing;
using DllImageUtil;
using Xunit;

public class MeasureTests
{
    [Fact]
    public void Job10_BrightnessMeasures()
    {
        // Left half white, right half black: only the bright samples are averaged.
        Bitmap bmp = Draw.Fill(Draw.Canvas(150, 150, Color.White), Color.Black, 75, 0, 75, 150);
        Assert.Equal(255, ImageUtil.getSunlight_RGB(bmp));
        Assert.Equal(765, ImageUtil.getSunLine(bmp));
        Assert.True(ImageUtil.checkSunLine(bmp));
        Assert.False(ImageUtil.checkSunLine(bmp, 765));
    }

    [Fact]
    public void Brightness_ChannelRulesAndDarkImages()
    {
        // getSunlight_RGB takes the strongest channel; the others sum the three.
        Bitmap red = Draw.Canvas(150, 150, Color.Red);
        Assert.Equal(255, ImageUtil.getSunlight_RGB(red));
        Assert.Equal(0, ImageUtil.getSunLine(red));

        Bitmap grey = Draw.Canvas(150, 150, Color.FromArgb(150, 150, 150));
        Assert.Equal(450, ImageUtil.getSunLine(grey));
        Assert.True(ImageUtil.checkSunLine(grey, 449));
        Assert.False(ImageUtil.checkSunLine(grey, 450));
        Assert.Equal(0, ImageUtil.getSunlight_RGB(grey, 150));

        Bitmap black = Draw.Canvas(150, 150, Color.Black);
        Assert.Equal(0, ImageUtil.getSunlight_RGB(black));
        Assert.False(ImageUtil.checkSunLine(black));
    }

    [Fact]
    public void Job12_Similarity()
    {
        Bitmap white = Draw.Canvas(100, 100, Color.White);
        Bitmap marked = Draw.Fill(Draw.Canvas(100, 100, Color.White), Color.Black, 40, 40, 10, 10);
        Assert.Equal(1f, ImageUtil.xsdsf(white, (Bitmap)white.Clone(), false));
        // 100 of 10000 pixels differ.
        Assert.Equal(0.99f, ImageUtil.xsdsf(marked, white, false), 4);
        Assert.Equal(0.99f, ImageUtil.xsdsf9(marked, white, false), 4);
    }

    [Fact]
    public void Similarity_Xsdsf9ToleratesOnePixelShifts()
    {
        Bitmap a = Draw.Fill(Draw.Canvas(100, 100, Color.White), Color.Black, 40, 40, 10, 10);
        Bitmap b = Draw.Fill(Draw.Canvas(100, 100, Color.White), Color.Black, 41, 40, 10, 10);
        Assert.Equal(1f, ImageUtil.xsdsf9(a, b, false));
        Assert.True(ImageUtil.xsdsf(a, b, false) < 1f);

        // xsdsf compares brightness sums only, within 2.
        Bitmap c = Draw.Canvas(10, 10, Color.FromArgb(100, 50, 0));
        Bitmap d = Draw.Canvas(10, 10, Color.FromArgb(0, 50, 101));
        Assert.Equal(1f, ImageUtil.xsdsf(c, d, false));
    }

    [Fact]
    public void Job23_BackgroundColour()
    {
        // A quarter black: the pixels brighter than the mean are the white background.
        Bitmap bmp = Draw.Fill(Draw.Canvas(20, 20, Color.White), Color.Black, 0, 0, 10, 10);
        Draw.Rgb(255, 255, 255, ImageUtil.getBackColor(bmp));
        Draw.Rgb(255, 255, 255, ImageUtil.getBackColorOld(bmp));

        // 9 million bright pixels in two greys: the R+G+B total and the channel sums pass what an
        // int holds, and the answer is their mean, not the brightest.
        Bitmap large = Draw.Canvas(3200, 3200, Color.FromArgb(240, 240, 240));
        Draw.Fill(Draw.Fill(large, Color.Black, 0, 0, 400, 3200), Color.White, 1800, 0, 1400, 3200);
        Draw.Rgb(247, 247, 247, ImageUtil.getBackColor(large));

        // A flat image has nothing above its mean, so the sampling fallback answers.
        Draw.Rgb(90, 120, 30, ImageUtil.getBackColor(Draw.Canvas(20, 20, Color.FromArgb(90, 120, 30))));
    }

    [Fact]
    public void Job25_InkExtentsAndDarkShare()
    {
        Bitmap bmp = Draw.Canvas(30, 30, Color.White);
        Draw.Fill(bmp, Color.Black, 5, 3, 1, 1);
        Draw.Fill(bmp, Color.Black, 20, 3, 1, 1);
        Draw.Fill(bmp, Color.Black, 7, 4, 1, 22);
        Assert.Equal(15, ImageUtil.getHorizonNotEmptyDistance(bmp, 3));
        Assert.Equal(21, ImageUtil.getVerticalNotEmptyDistance(bmp, 7));
        // 24 dark pixels of 900.
        Assert.Equal(24f / 900, ImageUtil.getBlackPointRate(bmp, 380), 5);
    }

    [Fact]
    public void InkExtents_SingleOrNoDarkPixelGivesZero()
    {
        Bitmap bmp = Draw.Fill(Draw.Canvas(30, 30, Color.White), Color.Black, 5, 3, 1, 1);
        Assert.Equal(0, ImageUtil.getHorizonNotEmptyDistance(bmp, 3));
        Assert.Equal(0, ImageUtil.getHorizonNotEmptyDistance(bmp, 10));
        Assert.Equal(0, ImageUtil.getVerticalNotEmptyDistance(bmp, 5));
        // Grey 127 (sum 381) is not dark; 126 (sum 378) is.
        Draw.Fill(bmp, Color.FromArgb(127, 127, 127), 0, 20, 30, 1);
        Draw.Fill(bmp, Color.FromArgb(126, 126, 126), 10, 20, 11, 1);
        Assert.Equal(10, ImageUtil.getHorizonNotEmptyDistance(bmp, 20));
    }
}
