using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using DllImageUtil;
using Xunit;

public class SheetTests
{
    private static readonly Rectangle square = new Rectangle(10, 10, 20, 20);
    private static readonly Rectangle bar = new Rectangle(50, 10, 20, 20);

    /// <summary>
    /// Two glyphs: a square filling the middle half of (10,10,20,20), and a bar over columns
    /// 8..11 of (50,10,20,20).
    /// </summary>
    private static Bitmap glyphs()
    {
        Bitmap bmp = Draw.Fill(Draw.Canvas(100, 50, Color.White), Color.Black, 15, 15, 10, 10);
        return Draw.Fill(bmp, Color.FromArgb(60, 60, 60), 58, 10, 4, 20);
    }

    [Fact]
    public void Job29_TrainingSheetsAndGlyphLayout()
    {
        // Each glyph, made black and white and scaled to 64x64, fills its cell.
        string stamp = Guid.NewGuid().ToString();
        Hashtable positions;
        ImageUtil.genArrangedImage(new List<List<Rectangle>> { new List<Rectangle> { square, bar } }, glyphs(), stamp, 2, 1, out positions);
        Assert.Equal(square, positions[0]);
        Assert.Equal(bar, positions[1]);
        Bitmap sheet = Draw.Load(DllGetPara.Para.tfServiceEnglishBaseDir + "alotof/alotof_" + stamp + ".gif");
        Assert.Equal(new Size(128, 64), sheet.Size);
        Assert.True(Draw.Dark(sheet, 32, 32) && !Draw.Dark(sheet, 5, 5));
        Assert.True(Draw.Dark(sheet, 96, 32) && !Draw.Dark(sheet, 70, 32));
    }

    [Fact]
    public void TrainingSheets_NoChineseSheetFillsTenCellsARow()
    {
        List<Rectangle> rects = new List<Rectangle>();
        for (int i = 0; i < 10; i++)
        {
            rects.Add(square);
        }
        rects.Add(bar);
        string stamp = Guid.NewGuid().ToString();
        ImageUtil.genNoChineseTrainingImage(rects, glyphs(), stamp, 10, 2);
        Bitmap sheet = Draw.Load(DllGetPara.Para.tfServiceEnglishBaseDir + "alotof/alotof_" + stamp + ".gif");
        Assert.Equal(new Size(640, 128), sheet.Size);
        Assert.True(Draw.Dark(sheet, 9 * 64 + 32, 32));
        Assert.True(Draw.Dark(sheet, 32, 96) && !Draw.Dark(sheet, 5, 96) && !Draw.Dark(sheet, 96, 96));
    }

    [Fact]
    public void GlyphLayout_CellPlacement()
    {
        Bitmap page = Draw.Canvas(640, 200, Color.White);
        using (Graphics g = Graphics.FromImage(page))
        {
            // Scaled against the average size, capped at 32, sitting on the bottom of its slot.
            ImageUtil.drawImageForRectify(2, g, page, Draw.Canvas(45, 15, Color.Black), 1, 2, 30, 30);
            // A flat glyph keeps width 28; a bottom comma sits on the line.
            ImageUtil.drawImageBaiduOcr(0, g, Draw.Canvas(40, 10, Color.Black), 0, 5, false, false);
            ImageUtil.drawImageBaiduOcr(0, g, Draw.Canvas(4, 6, Color.Black), 1, 5, true, true);
            // Centred in a 32 cell at (64, 32).
            ImageUtil.drawImage(0, 32, 1, g, page, Draw.Canvas(20, 10, Color.Black), 2, 1, false);
            ImageUtil.drawImage(g, Draw.Canvas(3, 3, Color.Black), 300, 150);
        }
        Assert.True(Draw.Dark(page, 66, 82) && Draw.Dark(page, 97, 97) && !Draw.Dark(page, 66, 81) && !Draw.Dark(page, 98, 97));
        Assert.True(Draw.Dark(page, 160 + 27, 6) && !Draw.Dark(page, 160 + 28, 3) && !Draw.Dark(page, 160, 7));
        Assert.True(Draw.Dark(page, 160, 54) && !Draw.Dark(page, 160, 53));
        Assert.True(Draw.Dark(page, 70, 43) && Draw.Dark(page, 89, 52) && !Draw.Dark(page, 69, 43) && !Draw.Dark(page, 70, 53));
        Assert.True(Draw.Dark(page, 302, 152) && !Draw.Dark(page, 303, 152));
    }

    [Fact]
    public void GlyphLayout_NineShiftedCopies()
    {
        // A dot at 30..33 of a 64x64 glyph; copies run (-1,-1), (-1,0) ... (1,1) along the row.
        Bitmap glyph = Draw.Fill(Draw.Canvas(64, 64, Color.White), Color.Black, 30, 30, 4, 4);
        Bitmap row = Draw.Canvas(9 * 64, 64, Color.White);
        Bitmap old = Draw.Canvas(9 * 64, 64, Color.White);
        Bitmap centred = Draw.Canvas(9 * 64, 64, Color.White);
        using (Graphics g = Graphics.FromImage(row))
        {
            ImageUtil.drawImage9Times(0, 64, g, row, glyph, 0, true, 4, 1);
        }
        using (Graphics g = Graphics.FromImage(old))
        {
            ImageUtil.drawImage9Times_old(0, 64, g, old, glyph, 0, true, 4, 1);
        }
        using (Graphics g = Graphics.FromImage(centred))
        {
            ImageUtil.drawImage9Times(0, 64, g, centred, Draw.Canvas(20, 10, Color.Black), 0, false, 4, 1);
        }
        // Pasted at the offset: the first copy moves up-left, the last down-right.
        Assert.True(Draw.Dark(row, 27, 27) && !Draw.Dark(row, 31, 31));
        Assert.True(Draw.Dark(row, 8 * 64 + 36, 36) && !Draw.Dark(row, 8 * 64 + 31, 31));
        // The old form crops a window from the offset instead: the last copy moves up-left.
        Assert.True(Draw.Dark(old, 8 * 64 + 27, 27) && !Draw.Dark(old, 8 * 64 + 31, 31));
        // Without filling, each copy is the glyph itself, centred.
        Assert.True(Draw.Dark(centred, 4 * 64 + 22, 27) && !Draw.Dark(centred, 4 * 64 + 21, 27) && !Draw.Dark(centred, 4 * 64 + 22, 37));
    }

    [Fact]
    public void GlyphLayout_ReturnImageIsBlankWithoutTheGlyphSheet()
    {
        File.Delete(DllGetPara.GetPara.getTfOcrBaseDir() + DllConst.Const_FileName.returnImgFileName);
        Bitmap blank = (Bitmap)ImageUtil.getReturnImage(32, 32, null);
        Assert.Equal(new Size(64, 64), blank.Size);
        Assert.Equal(0, blank.GetPixel(10, 10).A);
    }
}
