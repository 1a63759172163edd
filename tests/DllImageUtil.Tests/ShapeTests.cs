/*
 * Exercises the ImageUtil geometry helpers: mirroring, finding and trimming content bounds,
 * padding and solid canvases, resizing in bitmap and file forms, and cropping. Pictures are built
 * from solid blocks with Draw, and results are probed directly or reloaded from the written file.
 * The black and white helpers also require full opacity, so a transparent pixel never passes for
 * either. File forms return paths, often under DllGetPara.Para folders, which are checked by
 * prefix. Several assertions pin exact numbers, such as bounds that report end minus start while
 * the trimmed images keep both ends.
 */
using System;
using System.Drawing;
using System.IO;
using DllImageUtil;
using Xunit;

public class ShapeTests
{
    /// <summary>
    /// A sum below 60 allows for resampling blur, and the alpha check rejects transparent pixels.
    /// </summary>
    private static bool black(Bitmap bmp, int x, int y)
    {
        Color c = bmp.GetPixel(x, y);
        return c.A == 255 && Draw.Sum(c) < 60;
    }

    /// <summary>
    /// A sum above 700 out of 765, again opaque only, so an empty transparent area does not count
    /// as white.
    /// </summary>
    private static bool white(Bitmap bmp, int x, int y)
    {
        Color c = bmp.GetPixel(x, y);
        return c.A == 255 && Draw.Sum(c) > 700;
    }

    [Fact]
    public void Job14_Mirror()
    {
        // A red 3x2 image with a blue column at x 2; mirroring must move the blue to x 0.
        Bitmap bmp = Draw.Canvas(3, 2, Color.Red);
        Draw.Fill(bmp, Color.Blue, 2, 0, 1, 2);
        Draw.Rgb(0, 0, 255, ImageUtil.mirror(bmp).GetPixel(0, 1));
        // The path form writes a new file and returns its path.
        Bitmap written = Draw.Load(ImageUtil.mirror(Draw.File(bmp)));
        Draw.Rgb(0, 0, 255, written.GetPixel(0, 0));
        // (2,1) came from the red (0,1), so rows stay where they are and only the columns swap.
        Draw.Rgb(255, 0, 0, written.GetPixel(2, 1));
    }

    /// <summary>
    /// Black on x 10..39 and y 20..59 of a 100x100 white image.
    /// </summary>
    private static Bitmap content()
    {
        return Draw.Fill(Draw.Canvas(100, 100, Color.White), Color.Black, 10, 20, 30, 40);
    }

    [Fact]
    public void Job15_ContentBoundsAndTrimming()
    {
        // The bounds run from the first to the last dark column and row: the width is
        // end - start, while the trimmed images keep both ends.
        Rectangle inner = new Rectangle(10, 20, 29, 39);
        // The black block spans x 10..39 and y 20..59, so the width is 39 - 10 = 29 and the height
        // 59 - 20 = 39, not pixel counts.
        Assert.Equal(inner, ImageUtil.getNotTransparentRectangle(content()));
        Assert.Equal(inner, ImageUtil.getRectangle_whiteBack(content()));
        // clearEmptyArea keeps both ends: 30x40.
        Assert.Equal(new Size(30, 40), ImageUtil.clearEmptyArea(content()).Size);
        Bitmap part = ImageUtil.getNotEmptyPart_whiteBack(content());
        // The part takes the rectangle's 29x39, so column 39 and row 59 are cut off; black at
        // (28,38) shows the crop starts at (10,20).
        Assert.Equal(new Size(29, 39), part.Size);
        Assert.True(black(part, 0, 0) && black(part, 28, 38));

        // Over the whole image with 561, this range counts both ends: 30x40 from (10,20).
        Assert.Equal(new Rectangle(10, 20, 30, 40), ImageUtil.findNotEmptRange(content(), new Rectangle(0, 0, 100, 100), 561));
        Bitmap filled = ImageUtil.fillEmpytArea(content());
        Assert.Equal(new Size(30, 40), filled.Size);
        // Black at the last pixel shows the filled image holds the content up to its edge.
        Assert.True(black(filled, 29, 39));

        // By alpha: a transparent image with an opaque block.
        Bitmap glass = Draw.Fill(Draw.Canvas(100, 100, Color.Transparent), Color.White, 10, 20, 30, 40);
        Assert.Equal(inner, ImageUtil.getRectangle(glass));
        Bitmap trimmed = Draw.Load(ImageUtil.clearHumanEmptyArea(Draw.File(glass)));
        Assert.Equal(new Size(30, 40), trimmed.Size);
        // White at both corners shows the trim is exact on every side.
        Assert.True(white(trimmed, 0, 0) && white(trimmed, 29, 39));
    }

    [Fact]
    public void ContentBounds_ThresholdsAndEmptyImages()
    {
        // Grey 90 (sum 270) counts for getNotTransparentRectangle (< 300) but not for
        // getRectangle_whiteBack (< 100); grey 84 (252) counts for clearEmptyArea (< 255).
        Bitmap bmp = Draw.Fill(Draw.Canvas(50, 50, Color.White), Color.FromArgb(90, 90, 90), 5, 5, 10, 10);
        // The grey 30 block (sum 90) at 20..29 passes all three thresholds.
        Draw.Fill(bmp, Color.FromArgb(30, 30, 30), 20, 20, 10, 10);
        // 24 = 29 - 5, measured from the grey 90 block's first pixel to the dark block's last.
        Assert.Equal(new Rectangle(5, 5, 24, 24), ImageUtil.getNotTransparentRectangle(bmp));
        // Only the grey 30 block counts: 29 - 20 = 9 each way.
        Assert.Equal(new Rectangle(20, 20, 9, 9), ImageUtil.getRectangle_whiteBack(bmp));
        Bitmap light = Draw.Fill(Draw.Canvas(50, 50, Color.White), Color.FromArgb(84, 84, 84), 5, 5, 10, 10);
        // The sum 252 is below 255, so the 10x10 block is kept and the white around it is trimmed.
        Assert.Equal(new Size(10, 10), ImageUtil.clearEmptyArea(light).Size);

        // With nothing dark the rectangle comes back inverted, for the caller to check.
        Rectangle none = ImageUtil.getNotTransparentRectangle(Draw.Canvas(50, 50, Color.White));
        // Negative width and height are the empty-case signal, so callers must test for them
        // before cropping.
        Assert.True(none.Width < 0 && none.Height < 0);

        // clearHumanEmptyArea can bring the longer side to 768.
        Bitmap wide = Draw.Fill(Draw.Canvas(200, 100, Color.Transparent), Color.White, 0, 0, 100, 50);
        // The 100x50 opaque block is trimmed, then scaled by 768 / 100 = 7.68 to 768x384.
        Assert.Equal(new Size(768, 384), Draw.Load(ImageUtil.clearHumanEmptyArea(Draw.File(wide), true)).Size);
    }

    [Fact]
    public void ContentBounds_FillEmptyAreaStretchesContentIntoTheRectangle()
    {
        Bitmap map = Draw.Fill(Draw.Canvas(40, 40, Color.White), Color.Black, 10, 10, 10, 10);
        Bitmap target = Draw.Canvas(40, 40, Color.White);
        using (Graphics g = Graphics.FromImage(target))
        {
            // The 10x10 block of the map is drawn through g stretched over the whole 40x40
            // rectangle, so it reaches the corners.
            ImageUtil.fillEmpytArea(g, map, new Rectangle(0, 0, 40, 40));
        }
        // Stretching blurs the edges a little.
        Assert.True(Draw.Sum(target.GetPixel(1, 1)) < 300 && Draw.Sum(target.GetPixel(38, 38)) < 300);
    }

    [Fact]
    public void Job16_CanvasesAndPadding()
    {
        Bitmap dot = Draw.Canvas(10, 10, Color.Black);
        // Five white pixels are added on each side: 10 + 2 * 5 = 20, with the dot at 5..14.
        Bitmap area = ImageUtil.addEmptyArea(dot, 5);
        Assert.Equal(new Size(20, 20), area.Size);
        Assert.True(white(area, 4, 4) && black(area, 5, 5) && black(area, 14, 14) && white(area, 15, 15));

        // The output goes to a folder named temp; 25 pixels are added per side, so 10 + 50 = 60
        // with the dot at 25..34.
        string edged = ImageUtil.addEmptyEdge(Draw.File(dot));
        Assert.EndsWith("/temp/", Path.GetDirectoryName(edged) + "/");
        Bitmap edge = Draw.Load(edged);
        Assert.Equal(new Size(60, 60), edge.Size);
        Assert.True(white(edge, 24, 24) && black(edge, 25, 25) && black(edge, 34, 34) && white(edge, 35, 35));

        Bitmap taller = ImageUtil.addHeight(dot, 5);
        Assert.Equal(new Size(10, 15), taller.Size);
        // The rows go on at the bottom: the dot keeps rows 0..9 and the new row 10 is white.
        Assert.True(black(taller, 5, 9) && white(taller, 5, 10));

        Bitmap pasted = ImageUtil.pasteBmpIn64(dot, 60, 2);
        Assert.Equal(new Size(64, 64), pasted.Size);
        // Placed at (60,2) in a 64x64 white canvas, only columns 60..63 of the dot fit; (59,2) and
        // (60,1) stay white.
        Assert.True(white(pasted, 59, 2) && black(pasted, 63, 2) && white(pasted, 60, 1));

        Bitmap doubled = ImageUtil.duplicateEnlargeImage(Draw.Fill(Draw.Canvas(10, 10, Color.White), Color.Black, 0, 0, 10, 1), true);
        Assert.Equal(new Size(10, 20), doubled.Size);
        // The stripe at y 0 shows again at y 10, so with true a copy is stacked below the
        // original.
        Assert.True(black(doubled, 3, 0) && black(doubled, 3, 10) && white(doubled, 3, 5));
    }

    [Fact]
    public void CanvasesAndPadding_SolidColours()
    {
        Color c = Color.FromArgb(12, 34, 56);
        foreach (Bitmap bmp in new[] { ImageUtil.initImage(7, 5, c), ImageUtil.genBackColorImg(7, 5, c), ImageUtil.initColor(new Bitmap(7, 5), c) })
        {
            Assert.Equal(new Size(7, 5), bmp.Size);
            // ToArgb also compares alpha, so each form must fill opaquely and to both corners.
            Assert.Equal(c.ToArgb(), bmp.GetPixel(0, 0).ToArgb());
            Assert.Equal(c.ToArgb(), bmp.GetPixel(6, 4).ToArgb());
        }
    }

    [Fact]
    public void Job17_Resizing()
    {
        Bitmap bmp = Draw.Fill(Draw.Canvas(400, 300, Color.White), Color.Black, 0, 0, 200, 300);
        Bitmap kept = ImageUtil.keepRateChangeImageSize(bmp, 200f);
        // The longer side 400 goes to 200 (rate 0.5), so 300 becomes 150.
        Assert.Equal(new Size(200, 150), kept.Size);
        Assert.True(black(kept, 50, 75) && white(kept, 150, 75));
        // For a portrait input the height, as the longer side, goes to 200: 300x400 becomes
        // 150x200.
        Assert.Equal(new Size(150, 200), ImageUtil.keepRateChangeImageSize(Draw.Canvas(300, 400, Color.White), 200f, 100).Size);
        Assert.Equal(new Size(50, 20), ImageUtil.changeImageSize(bmp, 50, 20).Size);
        // 1000 to 500 halves the image, so 400 becomes 200.
        Assert.Equal(new Size(500, 200), ImageUtil.reduceImage(Draw.Canvas(1000, 400, Color.White), 500).Size);
    }

    [Fact]
    public void Resizing_SmallImagesAndZeroSizesAreLeftAlone()
    {
        Bitmap small = Draw.Canvas(99, 300, Color.White);
        // Assert.Same: with these arguments the input object itself comes back, not a copy.
        Assert.Same(small, ImageUtil.keepRateChangeImageSize(small, 50f));
        Assert.Same(small, ImageUtil.keepRateChangeImageSize(small, 50f, 100));
        // The longer side of 300 is not above 300, so nothing shrinks.
        Assert.Same(small, ImageUtil.reduceImage(small, 300));
        Assert.Same(small, ImageUtil.changeImageSize(small, 0, 10));
        // Null in gives null out.
        Assert.Null(ImageUtil.changeImgSize((Bitmap)null, 10, 10));

        float rate;
        Bitmap unscaled = ImageUtil.normalizationImageSizePng(Draw.Canvas(50, 40, Color.White), 60, out rate);
        // 50x40 already fits within 60, so the rate stays 1 and the size is unchanged.
        Assert.Equal(1f, rate);
        Assert.Equal(new Size(50, 40), unscaled.Size);
        Bitmap scaled = ImageUtil.normalizationImageSizePng(Draw.Canvas(1200, 800, Color.White), 600, out rate);
        // The longer side 1200 goes to 600, rate 0.5, so 800 becomes 400.
        Assert.Equal(0.5f, rate);
        Assert.Equal(new Size(600, 400), scaled.Size);

        // An empty temp file is not an image: the result is an empty string with rate 0.
        Assert.Equal("", ImageUtil.normalizationImageSizePng(Path.GetTempFileName(), 600, out rate));
        Assert.Equal(0f, rate);
    }

    [Fact]
    public void Resizing_BitmapForms()
    {
        Bitmap bmp = Draw.Fill(Draw.Canvas(100, 60, Color.White), Color.Black, 0, 0, 100, 30);
        // At 0.5, 100x60 becomes 50x30.
        Assert.Equal(new Size(50, 30), ImageUtil.changeImgSize(bmp, 0.5f).Size);
        Assert.Equal(new Size(30, 20), ImageUtil.changeImgSize(bmp, 30, 20).Size);
        // At 1.5, 100x60 becomes 150x90.
        Assert.Equal(new Size(150, 90), ImageUtil.normalizationPng(bmp, 1.5f).Size);

        // One pixel per step-square block, taken at offset 2: 100 / 15 = 6 columns.
        Bitmap sampled = ImageUtil.changeImageSize_fast(bmp, 15);
        // 60 / 15 = 4 rows; (0,1) samples y 15 + 2 = 17 in the black half, and (0,2) samples y 32
        // in the white.
        Assert.Equal(new Size(6, 4), sampled.Size);
        Assert.True(black(sampled, 0, 1) && white(sampled, 0, 2));

        Assert.Equal(2f, ImageUtil.getNormalizationRate(18f));
        // The larger side is scaled to the standard size.
        Assert.Equal(DllGetPara.Para.charStandardSize / 30f, ImageUtil.getNormalizationRate(12f, 30f));
        // The order of the arguments does not matter: the larger one, 30, sets the rate.
        Assert.Equal(DllGetPara.Para.charStandardSize / 30f, ImageUtil.getNormalizationRate(30f, 12f));
    }

    [Fact]
    public void Resizing_FileForms()
    {
        string file = Draw.File(Draw.Fill(Draw.Canvas(1024, 256, Color.White), Color.Black, 0, 0, 512, 256));
        float rate;
        string half = ImageUtil.changeImageSizeAndGetRate(file, out rate);
        // 1024x256 halves to 512x128.
        Assert.Equal(0.5f, rate, 4);
        Assert.Equal(new Size(512, 128), Draw.Load(half).Size);
        string small = Draw.File(Draw.Canvas(100, 50, Color.White));
        // A small file is returned under the same path, with rate 1.
        Assert.Equal(small, ImageUtil.changeImageSizeAndGetRate(small, out rate));
        Assert.Equal(1f, rate);

        // Each odd side rounds up to the next even number: 101 to 102 and 49 to 50.
        Assert.Equal(new Size(102, 50), Draw.Load(ImageUtil.transToEvenNumberSizeImg(Draw.File(Draw.Canvas(101, 49, Color.White)))).Size);
        // The longer side, here the width, goes to 800 either way: 100x50 grows to 800x400 and
        // 1024x256 shrinks to 800x200.
        Assert.Equal(new Size(800, 400), Draw.Load(ImageUtil.adjustImgSize(small, 800)).Size);
        Assert.Equal(new Size(800, 200), Draw.Load(ImageUtil.adjustImgSize(file, 800)).Size);

        Bitmap twice = Draw.Load(ImageUtil.changeImageSize(small, 2f));
        Assert.Equal(new Size(200, 100), twice.Size);
        // The rate is held to 5.
        Assert.Equal(new Size(500, 250), ImageUtil.changeImageSizeAndReturnBmp(small, 10f).Size);
        Assert.Equal(new Size(40, 30), Draw.Load(ImageUtil.normalizationPng(small, 40, 30)).Size);
        string named = Path.GetTempFileName();
        // This form writes to the path it is given and returns that same path.
        Assert.Equal(named, ImageUtil.normalizationPng(small, named, 40, 30));
        Assert.Equal(new Size(40, 30), Draw.Load(named).Size);

        string selection = ImageUtil.changeImgSize(small, 30, 20);
        // Output goes under debugDir + "temp/".
        Assert.StartsWith(DllGetPara.Para.debugDir + "temp/", selection);
        Assert.Equal(new Size(30, 20), Draw.Load(selection).Size);
        Assert.Equal(new Size(30, 20), Draw.Load(ImageUtil.changeImageSize(small, 30, 20)).Size);
        // 100 / 15 = 6 and 50 / 15 = 3.
        Assert.Equal(new Size(6, 3), Draw.Load(ImageUtil.changeImageSize_fast(small, 15)).Size);

        // The longer side goes to the size; the half form keeps the middle 70%.
        Bitmap scaled = Draw.Load(ImageUtil.normalizationImageSizePng(file, 512, out rate));
        Assert.Equal(0.5f, rate);
        Assert.Equal(new Size(512, 128), scaled.Size);
        // The black half now ends at column 256; 250 and 262 sit clear of the blurred edge on
        // either side.
        Assert.True(black(scaled, 250, 64) && white(scaled, 262, 64));
        // With true the middle 70% is kept: 512 * 0.7 = 358.4 and 128 * 0.7 = 89.6, both
        // truncated.
        Assert.Equal(new Size(358, 89), Draw.Load(ImageUtil.normalizationImageSizePng(file, 512, out rate, true)).Size);
    }

    [Fact]
    public void Resizing_AdjustByFileSizeShrinksLargeFiles()
    {
        string small = Draw.File(Draw.Canvas(100, 50, Color.White));
        // A file already small enough is returned under its own path.
        Assert.Equal(small, ImageUtil.adjustImgSizeByFileSize(small));

        // 800x800 at 32 bits is 2500 KB: shrunk to a JPEG under 1024 KB in the temp folder.
        string large = Draw.File(Draw.Canvas(800, 800, Color.White), System.Drawing.Imaging.ImageFormat.Bmp);
        string adjusted = ImageUtil.adjustImgSizeByFileSize(large);
        // The shrunk copy is written under tempDir.
        Assert.StartsWith(DllGetPara.Para.tempDir, adjusted);
        Assert.True(new FileInfo(adjusted).Length < 1024 * 1024);
        Assert.Equal(new Size(327, 327), Draw.Load(adjusted).Size);
    }

    [Fact]
    public void Job28_Cropping()
    {
        Bitmap bmp = Draw.Fill(Draw.Canvas(128, 128, Color.White), Color.Black, 64, 0, 64, 64);
        Bitmap copy = ImageUtil.copyImage(bmp, new Rectangle(60, 10, 8, 4));
        Assert.Equal(new Size(8, 4), copy.Size);
        // The window covers x 60..67 across the edge at 64: column 3 (x 63) is white and column 4
        // (x 64) is black.
        Assert.True(white(copy, 3, 0) && black(copy, 4, 0));
        // A negative x or a zero width gives a 1x1 bitmap instead of an exception.
        Assert.Equal(new Size(1, 1), ImageUtil.copyImage(bmp, new Rectangle(-1, 0, 8, 4)).Size);
        Assert.Equal(new Size(1, 1), ImageUtil.copyImage(bmp, new Rectangle(0, 0, 0, 4)).Size);

        // The window is held inside the image.
        Bitmap shifted = ImageUtil.offsetBmp(bmp, 60, 3);
        // 128 - 60 = 68 wide and 128 - 3 = 125 high, starting at (60,3), so x 64 lands on column
        // 4.
        Assert.Equal(new Size(68, 125), shifted.Size);
        Assert.True(white(shifted, 3, 0) && black(shifted, 4, 0));
        // Negative offsets shrink the size by their magnitude as well: 128 - 2 = 126 and 128 - 3 =
        // 125.
        Assert.Equal(new Size(126, 125), ImageUtil.offsetBmp(bmp, -2, -3).Size);

        string file = Draw.File(bmp);
        Bitmap window = (Bitmap)ImageUtil.getImage(file, 64, 0, 32, 32);
        Assert.True(black(window, 0, 0) && black(window, 31, 31));
        Bitmap written = Draw.Load(ImageUtil.getImageAndReturnFileName(file, 60, 60, 8, 8));
        Assert.Equal(new Size(8, 8), written.Size);
        // The window covers 60..67 both ways: (1,6) is (61,66), which is white, and (6,1) is
        // (66,61), inside the black quadrant.
        Assert.True(white(written, 1, 6) && black(written, 6, 1));
    }

    [Fact]
    public void Cropping_StaticMemoryCopyReusesOneBitmap()
    {
        Bitmap bmp = Draw.Fill(Draw.Canvas(128, 128, Color.White), Color.Black, 64, 0, 64, 64);
        Bitmap first = ImageUtil.copyImageWithStaticMemory(bmp, new Rectangle(60, 0, 8, 8));
        // The window starts at x 60, so column 3 (x 63) is white and column 4 (x 64) is black.
        Assert.True(white(first, 3, 3) && black(first, 4, 3));
        Bitmap second = ImageUtil.copyImageWithStaticMemory(bmp, new Rectangle(64, 64, 8, 8));
        // The same bitmap comes back each time, so the second copy overwrites the first; clone a
        // result before the next call if it must survive.
        Assert.Same(first, second);
        // (64,64) starts the white lower right, so the pixel that would be black under the old
        // window is now white.
        Assert.True(white(second, 6, 3));
    }
}
