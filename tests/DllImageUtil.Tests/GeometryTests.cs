using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using DllBasicStruct;
using DllImageUtil;
using Xunit;

public class GeometryTests
{
    /// <summary>
    /// Three vertical lines at x = 50, 150 and 250 bound two strips 100 wide; a mark lies in
    /// each, at x 80..99 and x 190..209.
    /// </summary>
    private static Bitmap page(out List<Line1> lines)
    {
        Bitmap bmp = Draw.Canvas(300, 200, Color.White);
        Draw.Fill(bmp, Color.Black, 80, 80, 20, 20);
        Draw.Fill(bmp, Color.Black, 190, 120, 20, 20);
        lines = new List<Line1>();
        foreach (int x in new[] { 50, 150, 250 })
        {
            lines.Add(new Line1(new PointF(x, 0), new PointF(x, 199)));
        }
        return bmp;
    }

    [Fact]
    public void Job05_FlattenCurvedPage()
    {
        List<Line1> lines;
        Bitmap bmp = page(out lines);
        Bitmap[] results =
        {
            new MultiTransformCurveImage(bmp, lines, 100).transformImg(),
            new MultiTransformCurveImage_multhread(bmp, lines, 100).transformImg()
        };
        foreach (Bitmap result in results)
        {
            // Strip one maps x 50..149 to 0..99, strip two x 150..249 to 100..199.
            Assert.Equal(200, result.Width);
            Assert.Equal(199, result.Height);
            Assert.True(Draw.Dark(result, 40, 90));
            Assert.True(Draw.Dark(result, 150, 130));
            Assert.False(Draw.Dark(result, 40, 130) || Draw.Dark(result, 150, 90));
        }

        // Run again on the same instance, the threaded form flattens the page as it is now.
        MultiTransformCurveImage_multhread threaded = new MultiTransformCurveImage_multhread(bmp, lines, 100);
        threaded.transformImg();
        Draw.Fill(bmp, Color.Black, 60, 20, 10, 10);
        Assert.True(Draw.Dark(threaded.transformImg(), 15, 25));
    }

    [Fact]
    public void Job06_WarpQuadrilateralToRectangle()
    {
        // The quadrilateral (120..170, 130..180) lies right of and below the 50x50 output.
        Bitmap bmp = Draw.Fill(Draw.Canvas(200, 200, Color.White), Color.Black, 140, 150, 10, 10);
        TransformNormalImgToWarpImg warp = new TransformNormalImgToWarpImg(
            new Line1(new PointF(120, 130), new PointF(170, 130)),
            new Line1(new PointF(120, 180), new PointF(170, 180)),
            new Line1(new PointF(120, 130), new PointF(120, 180)),
            new Line1(new PointF(170, 130), new PointF(170, 180)), 50, 50);
        // A copy of the source goes to the debug folder.
        string debugCopy = DllGetPara.Para.debugDir + "debugTransform.jpg";
        File.Delete(debugCopy);
        Bitmap result = (Bitmap)warp.transformImg(bmp);
        Assert.Equal(bmp.Size, Draw.Load(debugCopy).Size);
        Assert.True(Draw.Dark(result, 20, 20) && Draw.Dark(result, 29, 29));
        Assert.False(Draw.Dark(result, 19, 25) || Draw.Dark(result, 30, 25) || Draw.Dark(result, 25, 10));
        Draw.Rgb(255, 255, 255, result.GetPixel(45, 45));
    }

    [Fact]
    public void Warp_PointsFollowTheEdgesOfASkewedQuadrilateral()
    {
        // Top edge (10,10)-(90,70) and bottom (10,110)-(90,170), each 100 long, on a 50x50 output.
        TransformNormalImgToWarpImg warp = new TransformNormalImgToWarpImg(
            new Line1(new PointF(10, 10), new PointF(90, 70)),
            new Line1(new PointF(10, 110), new PointF(90, 170)),
            new Line1(new PointF(10, 10), new PointF(10, 110)),
            new Line1(new PointF(90, 70), new PointF(90, 170)), 50, 50);
        Assert.Equal(new PointF(50, 40), warp.getPointInLine1(25));
        Assert.Equal(new PointF(50, 140), warp.getPointInLine2(25));
        Assert.Equal(new Point(10, 50), warp.getPointInLine3(20));
        Assert.Equal(new Point(90, 110), warp.getPointInLine4(20));
        Assert.Equal(new PointF(10, 10), warp.getPoint(0, 0));
        // Column 25 runs x = 50; row 20 runs from (10,50) to (90,110), meeting it at y = 80.
        Assert.Equal(new PointF(50, 80), warp.getPoint(25, 20));

        Line1 level = new Line1(new PointF(0, 5), new PointF(10, 5));
        Assert.Equal(new PointF(3, 5), warp.getCrossPoint(level, new Line1(new PointF(3, 0), new PointF(3, 1))));
        // Parallel lines have no crossing: the point lies far outside, on the negative side.
        PointF none = warp.getCrossPoint(level, new Line1(new PointF(0, 8), new PointF(10, 8)));
        Assert.True(none.X < -1000 && none.Y < -1000);
    }

    [Fact]
    public void Job07_SplitImage()
    {
        // Tiles run down each column first: tile 6 is column 1, row 2.
        Bitmap bmp = Draw.Fill(Draw.Canvas(40, 40, Color.White), Color.Black, 10, 20, 10, 10);
        List<Bitmap> tiles = SplitImageFileToMulti.simplelySplitImage2Sixteen(bmp);
        Assert.Equal(16, tiles.Count);
        Assert.True(Draw.Dark(tiles[6], 0, 0) && Draw.Dark(tiles[6], 9, 9));
        Assert.False(Draw.Dark(tiles[9], 5, 5));

        // The bands are the four quarters, edge to edge.
        Bitmap columns = Draw.Fill(Draw.Fill(Draw.Canvas(40, 10, Color.White), Color.Black, 10, 0, 1, 10), Color.Black, 30, 0, 1, 10);
        List<Bitmap> bands = SplitImageFileToMulti.simplelySplitImage2Four(columns);
        Assert.Equal(4, bands.Count);
        Assert.Equal(10, bands[1].Width);
        Assert.True(Draw.Dark(bands[1], 0, 5) && Draw.Dark(bands[3], 0, 5));
        Assert.False(Draw.Dark(bands[0], 9, 5) || Draw.Dark(bands[3], 9, 5));
    }

    [Fact]
    public void SplitImage_CutImageSlicesByFileSize()
    {
        string small = Draw.File(Draw.Canvas(50, 50, Color.White));
        Assert.Equal(new List<string> { small }, SplitImageFileToMulti.cutImage(small, 10));

        // 600x600 at 32 bits is 1406 KB: one full MB, so two slices of height 600 / 2 + 1.
        string large = Draw.File(Draw.Canvas(600, 600, Color.White), ImageFormat.Bmp);
        List<string> slices = SplitImageFileToMulti.cutImage(large, 10);
        Assert.Equal(2, slices.Count);
        Assert.Equal(301, Draw.Load(slices[0]).Height);
        Assert.Equal(311, Draw.Load(slices[1]).Height);
        Assert.StartsWith(DllGetPara.GetPara.getDebugDir(), slices[1]);
    }

    [Fact]
    public void Job08_FindDarkRectangles()
    {
        // Left half black, right half white; a rectangle counts pixels below its own mean.
        string file = Draw.File(Draw.Fill(Draw.Canvas(40, 20, Color.White), Color.Black, 0, 0, 20, 20));
        List<Rectangle> rects = new List<Rectangle> { new Rectangle(0, 0, 20, 20), new Rectangle(10, 0, 20, 20), new Rectangle(25, 5, 10, 10) };
        List<float> rates = findAntiColorRectUtil.getBlackPointRate(rects, file);
        Assert.Equal(new List<float> { 0f, 0.5f, 0f }, rates);

        Assert.Empty(findAntiColorRectUtil.findRectByBlackRate(rects, rates, 0.5f));
        Assert.Equal(new List<Rectangle> { rects[1] }, findAntiColorRectUtil.findRectByBlackRate(rects, rates, 0.4f));
    }

    private static readonly Line flat = new Line(new PointF(10, 0), new PointF(30, 0));
    private static readonly Line diagonal = new Line(new PointF(0, 0), new PointF(10, 10));
    private static readonly Line steep = new Line(new PointF(5, 10), new PointF(0, 0));
    private static readonly List<Line> lines = new List<Line> { flat, diagonal, steep };

    [Fact]
    public void Job09_FilterLinesAndListPoints()
    {
        Assert.Equal(new List<Line> { flat }, LineUtil.filterLineByMiddleX(lines, 15, 25));
        Assert.Equal(new List<Line> { diagonal }, LineUtil.filterLineBySlopeRate(lines, 0.5f, 1.5f));

        List<POS> points = LineUtil.genPointList(new Line(new PointF(0, 0), new PointF(10, 4)));
        Assert.Equal(9, points.Count);
        Assert.Equal(5f, points[4].posX);
        Assert.Equal(2f, points[4].posY);
    }

    [Fact]
    public void LineFilters_BoundsAreExclusive()
    {
        // Midpoints 20, 5, 2.5; lengths 20, 14.1, 11.2; slopes 0, 1, 2; down slopes inf, 1, 0.5.
        Assert.Empty(LineUtil.filterLineByMiddleX(lines, 20, 25));
        Assert.Equal(new List<Line> { diagonal }, LineUtil.filterLineByLength(lines, 12, 20));
        Assert.Equal(new List<Line> { diagonal }, LineUtil.filterLineBySlopeRate(lines, 0, 2));
        Assert.Equal(new List<Line> { steep }, LineUtil.filterLineByDownSlopeRate(lines, 0.4f, 1));
        Assert.Equal(new List<Line> { diagonal }, LineUtil.filterLine(lines, 1f));
    }

    [Fact]
    public void PointList_WalksTheLongerAxisBetweenTheEnds()
    {
        // Backwards along x, end points left out.
        List<POS> back = LineUtil.genPointList(new Line(new PointF(10, 4), new PointF(0, 0)));
        Assert.Equal(new float[] { 9, 8, 7, 6, 5, 4, 3, 2, 1 }, back.ConvertAll(p => p.posX).ToArray());
        Assert.Equal(3f, back[0].posY);

        // A vertical segment stays on its own column, in either direction.
        foreach (Line vertical in new[] { new Line(new PointF(3, 0), new PointF(3, 5)), new Line(new PointF(3, 5), new PointF(3, 0)) })
        {
            List<POS> column = LineUtil.genPointList(vertical);
            Assert.Equal(4, column.Count);
            Assert.All(column, p => Assert.Equal(3f, p.posX));
        }

        // The list form reads the first two entries; generated points are held to 0..maxValue.
        List<POS> ends = new List<POS> { new POS(0, 0, -1, -1, 0, 100), new POS(0, 6, -1, -1, 0, 100), new POS(50, 50, -1, -1, 0, 100) };
        Assert.Equal(new float[] { 1, 2, 3, 4, 5 }, LineUtil.genPointList(ends).ConvertAll(p => p.posY).ToArray());
        Assert.All(LineUtil.genPointList(new Line(new PointF(0, 0), new PointF(10, 4)), 1), p => Assert.True(p.posY <= 1));
    }
}
