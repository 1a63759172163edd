using System.Drawing;
using DllImageUtil;
using Xunit;

public class MorphologyTests
{
    private static bool black(Bitmap bmp, int x, int y)
    {
        return Draw.Sum(bmp.GetPixel(x, y)) == 0;
    }

    [Fact]
    public void Job02_Dilation()
    {
        Bitmap dot = Draw.Fill(Draw.Canvas(20, 20, Color.White), Color.Black, 10, 10, 1, 1);
        Bitmap grown = Expand.expend((Bitmap)dot.Clone());
        Assert.True(black(grown, 9, 9) && black(grown, 11, 11));
        Assert.False(black(grown, 8, 10) || black(grown, 12, 10));

        // Five pixels sideways, none up or down.
        Bitmap horizon = Expand.expend_horizon(dot, new Rectangle(0, 0, 20, 20));
        Assert.True(black(horizon, 5, 10) && black(horizon, 15, 10));
        Assert.False(black(horizon, 4, 10) || black(horizon, 10, 9));
    }

    [Fact]
    public void Dilation_CenterExpendGrowsTheCentreFurther()
    {
        // Two full passes grow each dot to 5x5; the central rectangle (11, 11, 21, 21) of a
        // 40x40 image at rate 0.5 gets two more, so the centre dot reaches 9x9.
        Bitmap bmp = Draw.Canvas(40, 40, Color.White);
        Draw.Fill(bmp, Color.Black, 20, 20, 1, 1);
        Draw.Fill(bmp, Color.Black, 5, 5, 1, 1);
        Bitmap result = Expand.centerExpend(bmp, 0.5f);
        Assert.True(black(result, 16, 20) && black(result, 24, 20));
        Assert.False(black(result, 15, 20));
        Assert.True(black(result, 3, 5));
        Assert.False(black(result, 2, 5));
    }

    [Fact]
    public void Job03_HaloDilation()
    {
        // A one-pixel stroke spreads darkness to its neighbours within the radius, not past it.
        Bitmap bmp = Draw.Fill(Draw.Canvas(30, 30, Color.White), Color.Black, 15, 5, 1, 20);
        Bitmap halo = HaloExpend.haloExpend(bmp, 0.5f, 0.5f, 3);
        Assert.True(Draw.Sum(halo.GetPixel(18, 15)) < 3 * 128);
        Assert.True(Draw.Sum(halo.GetPixel(19, 15)) > 3 * 250);
        Assert.True(Draw.Sum(halo.GetPixel(15, 15)) < 3 * 128);
    }

    [Fact]
    public void HaloDilation_DependsOnGreyLevelNotHue()
    {
        // Red and blue strokes have the same grey level, so they spread the same halo.
        Bitmap red = HaloExpend.haloExpend(Draw.Fill(Draw.Canvas(20, 20, Color.White), Color.Red, 10, 5, 1, 10), 0.1f, 1f, 2);
        Bitmap blue = HaloExpend.haloExpend(Draw.Fill(Draw.Canvas(20, 20, Color.White), Color.Blue, 10, 5, 1, 10), 0.1f, 1f, 2);
        for (int x = 0; x < 20; x++)
        {
            for (int y = 0; y < 20; y++)
            {
                Assert.InRange(Draw.Sum(red.GetPixel(x, y)) - Draw.Sum(blue.GetPixel(x, y)), -6, 6);
            }
        }
        Assert.True(Draw.Sum(red.GetPixel(11, 10)) < 3 * 250);
    }

    [Fact]
    public void Job04_ErosionAndThinning()
    {
        Bitmap run = Draw.Fill(Draw.Canvas(20, 10, Color.White), Color.Black, 5, 5, 10, 1);
        Bitmap eroded = Thin.ErosionPic(run, 128, 0, null);
        Assert.False(black(eroded, 5, 5) || black(eroded, 14, 5));
        Assert.True(black(eroded, 6, 5) && black(eroded, 13, 5));
        // The border columns, which the structure does not reach, are background.
        Assert.False(black(eroded, 0, 5) || black(eroded, 19, 5));

        // A bar five pixels thick thins to a line one pixel thick.
        Bitmap bar = Draw.Fill(Draw.Canvas(40, 20, Color.White), Color.Black, 5, 7, 30, 5);
        Bitmap thin = Thin.ThiningPic(bar, 128);
        for (int x = 12; x < 28; x++)
        {
            int count = 0;
            for (int y = 0; y < 20; y++)
            {
                count += black(thin, x, y) ? 1 : 0;
            }
            Assert.Equal(1, count);
        }
    }

    [Fact]
    public void Erosion_VerticalAndCustomStructures()
    {
        Bitmap column = Draw.Fill(Draw.Canvas(10, 20, Color.White), Color.Black, 5, 5, 1, 10);
        Bitmap vertical = Thin.ErosionPic(column, 128, 1, null);
        Assert.False(black(vertical, 5, 5) || black(vertical, 5, 14));
        Assert.True(black(vertical, 5, 6) && black(vertical, 5, 13));

        // structure[x + 1, y + 1]: only the left and right neighbours count, so a vertical line
        // is worn away and a horizontal one keeps its inside.
        bool[,] sideways = new bool[3, 3];
        sideways[0, 1] = sideways[1, 1] = sideways[2, 1] = true;
        Assert.False(black(Thin.ErosionPic(column, 128, 2, sideways), 5, 10));
        Bitmap row = Draw.Fill(Draw.Canvas(20, 10, Color.White), Color.Black, 5, 5, 10, 1);
        Assert.True(black(Thin.ErosionPic(row, 128, 2, sideways), 10, 5));

        Assert.Null(Thin.ErosionPic(column, 128, 2, new bool[2, 2]));
    }

    [Fact]
    public void Thinning_FixedPassesStopEarly()
    {
        // No pass leaves the bar as it was; passes up to convergence give the same as the
        // open-ended form.
        Bitmap bar = Draw.Fill(Draw.Canvas(40, 20, Color.White), Color.Black, 5, 7, 30, 5);
        Bitmap none = Thin.ThiningPic((Bitmap)bar.Clone(), 128, 0);
        Assert.True(black(none, 20, 7) && black(none, 20, 11));

        Bitmap many = Thin.ThiningPic((Bitmap)bar.Clone(), 128, 20);
        Bitmap converged = Thin.ThiningPic(bar, 128);
        for (int x = 0; x < 40; x++)
        {
            for (int y = 0; y < 20; y++)
            {
                Assert.Equal(black(converged, x, y), black(many, x, y));
            }
        }
    }
}
