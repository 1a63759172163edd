/*
 * Checks ImageUtil's compositing, masking, pixel-format and area functions on small bitmaps drawn
 * by Draw, reading back chosen pixels rather than whole images. Methods that work in place are
 * expected to return the very bitmap they were given (Assert.Same). Methods that write files are
 * checked for where the file lands, under Para.debugDir or Para.tempDir. Tolerances in Draw.Rgb
 * allow for rounding and for lossy JPEG or palette saves.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using DllImageUtil;
using Xunit;

public class CompositeTests
{
    [Fact]
    public void Job18_MasksAndCompositing()
    {
        // Mask white on the left, grey 102 on the right: alpha 255 and 102.
        string main = Draw.File(Draw.Canvas(10, 10, Color.Red));
        string mask = Draw.File(Draw.Fill(Draw.Canvas(10, 10, Color.White), Color.FromArgb(102, 102, 102), 5, 0, 5, 10));
        string png = ImageUtil.getTransparentPngByMask(main, mask);
        Assert.StartsWith(DllGetPara.Para.debugDir, png);
        Bitmap cut = Draw.Load(png);
        Assert.Equal(Color.FromArgb(255, 255, 0, 0), cut.GetPixel(2, 5));
        Assert.Equal(Color.FromArgb(102, 255, 0, 0), cut.GetPixel(7, 5));

        // A mask grey 51 (rate 0.2) puts a fifth of the black foreground over white.
        Bitmap back = Draw.Canvas(20, 20, Color.White);
        // Expected 204 is 255 × 0.8 for the white background plus 0 × 0.2 for the black
        // foreground, with 1 allowed for rounding. The rectangle places the foreground at (5, 5),
        // so (4, 4) lies just outside it and stays white.
        Bitmap result = ImageUtil.combineImage(back, Draw.Canvas(10, 10, Color.Black), Draw.Canvas(10, 10, Color.FromArgb(51, 51, 51)), new Rectangle(5, 5, 10, 10));
        Assert.Same(back, result);
        Draw.Rgb(204, 204, 204, result.GetPixel(10, 10), 1);
        Draw.Rgb(255, 255, 255, result.GetPixel(4, 4));
    }

    [Fact]
    public void Compositing_TransparentOverlayBlendsByAlphaAndStopsAtTheEdge()
    {
        Bitmap back = Draw.Canvas(20, 20, Color.White);
        Bitmap overlay = Draw.Canvas(10, 10, Color.FromArgb(128, 0, 0, 255));
        // The rectangle runs 5 pixels past the 20×20 background, so the call must clip rather than
        // throw, and (14, 14) just before it stays white.
        Bitmap result = ImageUtil.combineTransparentImage(back, overlay, new Rectangle(15, 15, 10, 10));
        Assert.Same(back, result);
        // Alpha 128 of 255 over white gives 255 × 127/255 = 127 for red and green while blue stays
        // 255. The result keeps the background's full alpha.
        Draw.Rgb(127, 127, 255, result.GetPixel(17, 17), 1);
        Assert.Equal(255, result.GetPixel(17, 17).A);
        Draw.Rgb(255, 255, 255, result.GetPixel(14, 14));
    }

    [Fact]
    public void Compositing_MattingCopiesByMask()
    {
        Bitmap img = Draw.Canvas(10, 10, Color.Green);
        // 239 * 3 = 717 passes the 715 cut; 238 * 3 = 714 does not.
        Bitmap mask = Draw.Fill(Draw.Canvas(10, 10, Color.FromArgb(239, 239, 239)), Color.FromArgb(238, 238, 238), 5, 0, 5, 10);
        Bitmap hard = ImageUtil.getMattingImage(img, mask);
        Assert.Equal(Color.Green.ToArgb(), hard.GetPixel(2, 2).ToArgb());
        // Below the cut, the hard version leaves the pixel fully transparent.
        Assert.Equal(0, hard.GetPixel(7, 2).A);
        Bitmap soft = ImageUtil.getMattingImageNew(img, mask);
        // The soft version takes alpha from the mask's grey, so grey 238 gives alpha 238 over the
        // same green.
        Assert.Equal(Color.FromArgb(238, Color.Green).ToArgb(), soft.GetPixel(7, 2).ToArgb());
    }

    [Fact]
    public void Compositing_JoiningImages()
    {
        Bitmap big = Draw.Canvas(20, 20, Color.White);
        Assert.Same(big, ImageUtil.writeImg2ToImg1(big, Draw.Canvas(5, 5, Color.Black)));
        // The small image lands at the top-left of the big one, so (4, 4) is its last covered
        // pixel and (5, 5) is left white.
        Draw.Rgb(0, 0, 0, big.GetPixel(4, 4));
        Draw.Rgb(255, 255, 255, big.GetPixel(5, 5));

        // The right image's corner colour fills what the right image does not cover.
        Bitmap joined = ImageUtil.combinBmp_horizon(Draw.Canvas(10, 10, Color.Black), Draw.Canvas(5, 8, Color.Red));
        // The widths add (10 + 5) and the height is the taller one (10).
        Assert.Equal(new Size(15, 10), joined.Size);
        Draw.Rgb(0, 0, 0, joined.GetPixel(9, 9));
        // (12, 9) lies below the 8-row red image, so it gets the red corner colour.
        Draw.Rgb(255, 0, 0, joined.GetPixel(12, 9));

        Bitmap black = Draw.Canvas(64, 64, Color.Black);
        Bitmap red = Draw.Canvas(64, 64, Color.Red);
        Bitmap sideBySide = ImageUtil.combinBmp(black, red, "-", 4, 8);
        // With "-" the images sit left and right. (32, 28) between them and (50, 4) above the red
        // one must stay fully transparent.
        Draw.Rgb(0, 0, 0, sideBySide.GetPixel(14, 28));
        Draw.Rgb(255, 0, 0, sideBySide.GetPixel(50, 36));
        Assert.Equal(0, sideBySide.GetPixel(32, 28).A);
        Assert.Equal(0, sideBySide.GetPixel(50, 4).A);
        Bitmap stacked = ImageUtil.combinBmp(black, red, "|", 0, 0);
        // With "|" and no offsets the images stack, and the boundary between black and red falls
        // between rows 31 and 32.
        Draw.Rgb(0, 0, 0, stacked.GetPixel(30, 31));
        Draw.Rgb(255, 0, 0, stacked.GetPixel(30, 32));

        List<string> four = new List<string>();
        foreach (Color c in new[] { Color.Red, Color.Green, Color.Blue, Color.Black })
        {
            four.Add(Draw.File(Draw.Canvas(10, 10, c)));
        }
        Bitmap grid = Draw.Load(ImageUtil.combineFourImage(four, 10, 10));
        // Four 10×10 tiles make a 20×20 grid filled column by column: red top-left, green
        // bottom-left, blue top-right, black bottom-right. The tolerance of 40 allows for lossy
        // saving.
        Assert.Equal(new Size(20, 20), grid.Size);
        Draw.Rgb(255, 0, 0, grid.GetPixel(5, 5), 40);
        Draw.Rgb(0, 128, 0, grid.GetPixel(5, 15), 40);
        Draw.Rgb(0, 0, 255, grid.GetPixel(15, 5), 40);
        Draw.Rgb(0, 0, 0, grid.GetPixel(15, 15), 40);

        Bitmap page = Draw.Canvas(10, 10, Color.White);
        Bitmap edges = Draw.Fill(Draw.Canvas(10, 10, Color.Black), Color.FromArgb(101, 100, 100), 3, 3, 1, 1);
        Draw.Fill(edges, Color.FromArgb(100, 100, 100), 6, 6, 1, 1);
        // The page is changed in place. The edge pixel (101, 100, 100) must blacken it, while
        // (100, 100, 100) must not, so the cut lies right between them.
        ImageUtil.combineCannyImg(page, edges);
        Draw.Rgb(0, 0, 0, page.GetPixel(3, 3));
        Draw.Rgb(255, 255, 255, page.GetPixel(6, 6));
    }

    [Fact]
    public void Job24_KeepOrRemoveAreas()
    {
        // A kept area grows by a pixel on each side; the rest is left transparent.
        Bitmap edges = Draw.Canvas(20, 20, Color.Black);
        // Rectangle (5, 5, 4, 4) covers 5..8; grown by one on each side it covers 4..9, hence the
        // opaque (4, 4) and (9, 9) and the transparent (3, 3) and (10, 10).
        Bitmap kept = ImageUtil.keepArea(edges, new List<Rectangle> { new Rectangle(5, 5, 4, 4) });
        Assert.Equal(255, kept.GetPixel(4, 4).A);
        Assert.Equal(255, kept.GetPixel(9, 9).A);
        Assert.Equal(0, kept.GetPixel(3, 3).A);
        Assert.Equal(0, kept.GetPixel(10, 10).A);

        // The painted area (0, 0, 5, 5) covers 0..4, so (4, 4) turns white and (5, 5) stays black.
        Bitmap removed = ImageUtil.removeArea(edges, new List<Rectangle> { new Rectangle(0, 0, 5, 5) }, Color.White);
        Assert.Same(edges, removed);
        Draw.Rgb(255, 255, 255, removed.GetPixel(4, 4));
        Draw.Rgb(0, 0, 0, removed.GetPixel(5, 5));
    }

    [Fact]
    public void KeepOrRemove_EdgeAndEmptyCases()
    {
        // Touching the left edge, the grown rectangle starts at -1 and nothing is kept.
        Bitmap kept = ImageUtil.keepArea(Draw.Canvas(20, 20, Color.Black), new List<Rectangle> { new Rectangle(0, 5, 4, 4) });
        // (1, 6) lies inside the given rectangle yet must stay transparent.
        Assert.Equal(0, kept.GetPixel(1, 6).A);

        Bitmap edges = Draw.Canvas(5, 5, Color.Black);
        // An empty or null list leaves the bitmap untouched and returns it.
        Assert.Same(edges, ImageUtil.removeArea(edges, new List<Rectangle>(), Color.White));
        Assert.Same(edges, ImageUtil.removeArea(edges, null, Color.White));
        Draw.Rgb(0, 0, 0, edges.GetPixel(2, 2));
    }

    [Fact]
    public void Job19_PixelFormatsAndBinarising()
    {
        Bitmap bmp = Draw.Fill(Draw.Canvas(10, 10, Color.Red), Color.Blue, 5, 0, 5, 10);
        Draw.Rgb(0, 0, 255, ImageUtil.transTo24Bit(bmp).GetPixel(7, 2));
        string file = Draw.File(bmp);
        // The file overload returns the path of a new file rather than a bitmap.
        Bitmap png24 = Draw.Load(ImageUtil.transTo24Bit(file));
        Draw.Rgb(255, 0, 0, png24.GetPixel(2, 2));
        Draw.Rgb(0, 0, 255, png24.GetPixel(7, 2));
        Bitmap jpg32 = Draw.Load(ImageUtil.transTo32BitJpg(file));
        // The result must really be JPEG-encoded; the tolerance of 40 allows for compression.
        Assert.Equal(ImageFormat.Jpeg, jpg32.RawFormat);
        Draw.Rgb(255, 0, 0, jpg32.GetPixel(1, 1), 40);
        string target = Path.GetTempFileName();
        // The overload taking a target path writes there and returns that same path.
        Assert.Equal(target, ImageUtil.transTo24BitJpg(bmp, target));
        Draw.Rgb(0, 0, 255, Draw.Load(target).GetPixel(8, 8), 40);

        // Opaque pixels become white, transparent ones black.
        Bitmap glass = Draw.Fill(Draw.Canvas(10, 10, Color.Transparent), Color.FromArgb(1, 0, 0, 0), 0, 0, 5, 10);
        // Even alpha 1 counts as opaque: the left half, filled with (1, 0, 0, 0), must come out
        // white.
        Bitmap mask = Draw.Load(ImageUtil.transToBlackBackWhiteColorImg(Draw.File(glass)));
        Draw.Rgb(255, 255, 255, mask.GetPixel(2, 2));
        Draw.Rgb(0, 0, 0, mask.GetPixel(7, 2));

        // 700 and above turn white, the rest black.
        Bitmap grey = Draw.Fill(Draw.Canvas(10, 10, Color.FromArgb(233, 233, 234)), Color.FromArgb(233, 233, 233), 5, 0, 5, 10);
        // 233 + 233 + 234 = 700 on the left stays white, while 699 on the right turns black. The
        // bitmap is passed by ref and checked afterwards through the same variable.
        ImageUtil.transNotWhitePointToBlack(ref grey);
        Draw.Rgb(255, 255, 255, grey.GetPixel(2, 2));
        Draw.Rgb(0, 0, 0, grey.GetPixel(7, 2));
    }

    [Fact]
    public void PixelFormats_IndexedFilesAreSavedAgain()
    {
        string gif = Draw.File(Draw.Canvas(10, 10, Color.Black), ImageFormat.Gif);
        // An indexed GIF is saved again as a new file under Para.tempDir. The tolerance of 8
        // allows for palette colours.
        string converted = ImageUtil.transIndexPicFile(gif);
        Assert.StartsWith(DllGetPara.Para.tempDir, converted);
        Draw.Rgb(0, 0, 0, Draw.Load(converted).GetPixel(5, 5), 8);

        Bitmap plain = Draw.Canvas(10, 10, Color.Black);
        // A non-indexed bitmap comes back as the same object, and a non-indexed file's path comes
        // back unchanged.
        Assert.Same(plain, ImageUtil.transIndexPicFile(plain));
        string png = Draw.File(plain);
        Assert.Equal(png, ImageUtil.transIndexPicFile(png));
    }
}
