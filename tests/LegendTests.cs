/*
 * Checks Legend by drawing bitmaps and finding pixels by color rather than by comparing whole
 * images. Each layer gets a distinct color, and the helpers return the bounding box of matching
 * pixels or the left end of each horizontal run of them. Assertions then compare positions, counts
 * and sizes. Box and RunStarts skip the outer one-pixel ring, which the tests expect in the frame
 * color (red by default), so the frame never counts as a symbol.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using QUADATIA.GIS.Component;
using QUADATIAVectorIO;
using Xunit;

public class LegendTests
{
    /// <summary>
    /// Builds a vector-data style, whose Sign the test can recolor before drawing.
    /// </summary>
    static ShowStyle Layer(string name, ShapeType type)
    {
        return new ShowStyle(MyDateStyle.VectorDate) { LayerName = name, ShapeType = type };
    }

    /// <summary>
    /// Every layer is a Lime line, so RunStarts finds exactly one run start per drawn line and its
    /// X and Y give the column and row.
    /// </summary>
    static List<ShowStyle> Lines(int count)
    {
        List<ShowStyle> styles = new List<ShowStyle>();
        for (int i = 0; i < count; i++)
        {
            ShowStyle line = Layer("河流", ShapeType.PolyLine);
            line.Sign.LineColor = Color.Lime;
            styles.Add(line);
        }
        return styles;
    }

    /// <summary>
    /// Loose thresholds catch antialiased text and the default black marks, not just pure black.
    /// </summary>
    static bool IsDark(Color c) { return c.A > 200 && c.R < 100 && c.G < 100 && c.B < 100; }

    /// <summary>
    /// Point symbols are font glyphs with soft edges, so a blue range is matched instead of one
    /// exact value.
    /// </summary>
    static bool IsBlue(Color c) { return c.A > 200 && c.B > 150 && c.R < 100 && c.G < 100; }

    /// <summary>
    /// Exact ARGB match, for strokes and fills that are drawn in one pure color.
    /// </summary>
    static Func<Color, bool> Is(Color color) { return c => c.ToArgb() == color.ToArgb(); }

    // Bounding box of the matching pixels inside area, empty when there are none.
    static Rectangle Box(Bitmap bmp, Func<Color, bool> match, Rectangle area)
    {
        // Clipping lets callers pass areas that run past the bitmap, such as a height of
        // bmp.Height, without GetPixel going out of range.
        area.Intersect(new Rectangle(Point.Empty, bmp.Size));
        // right stays -1 only when no pixel matched, which selects the empty result below.
        int left = int.MaxValue, top = int.MaxValue, right = -1, bottom = -1;
        for (int y = area.Top; y < area.Bottom; y++)
            for (int x = area.Left; x < area.Right; x++)
                if (match(bmp.GetPixel(x, y)))
                {
                    left = Math.Min(left, x); top = Math.Min(top, y);
                    right = Math.Max(right, x); bottom = Math.Max(bottom, y);
                }
        // FromLTRB treats right and bottom as exclusive, hence the +1; a single match at (5,7)
        // gives a 1x1 box at (5,7).
        return right < 0 ? Rectangle.Empty : Rectangle.FromLTRB(left, top, right + 1, bottom + 1);
    }

    static Rectangle Box(Bitmap bmp, Func<Color, bool> match)
    {
        // Inset by one pixel on every side to leave out the frame.
        return Box(bmp, match, new Rectangle(1, 1, bmp.Width - 2, bmp.Height - 2));
    }

    // Left ends of the horizontal runs of matching pixels inside the frame.
    static List<Point> RunStarts(Bitmap bmp, Func<Color, bool> match)
    {
        List<Point> starts = new List<Point>();
        // Starting x at 1 keeps x-1 inside the bitmap. A pixel starts a run only if its left
        // neighbour does not match, so a horizontal line yields one start.
        for (int y = 1; y < bmp.Height - 1; y++)
            for (int x = 1; x < bmp.Width - 1; x++)
                if (match(bmp.GetPixel(x, y)) && !match(bmp.GetPixel(x - 1, y)))
                    starts.Add(new Point(x, y));
        return starts;
    }

    /// <summary>
    /// Layers are passed as area, line, point, but the expected order from the top is point, line,
    /// area. The bitmap is expected to be one pixel larger than Width and Height.
    /// </summary>
    [Fact]
    public void DrawsOneColumnLegendWithSymbolsNamesAndScale()
    {
        ShowStyle point = Layer("学校", ShapeType.Point);
        point.Sign.SymbolColor = Color.Blue;
        ShowStyle line = Layer("道路", ShapeType.PolyLine);
        line.Sign.LineColor = Color.Lime;
        ShowStyle area = Layer("湖泊", ShapeType.Polygon);
        area.Sign.AraeOutLineColor = Color.Magenta;
        area.Sign.AreaFillColor = Color.Yellow;
        Legend legend = new Legend(new List<ShowStyle> { area, line, point }, 1000);

        Bitmap bmp = (Bitmap)legend.Draw_Legend();

        Assert.Equal(120, legend.Height);
        Assert.Equal(new Size(legend.Width + 1, legend.Height + 1), bmp.Size);
        Rectangle symbol = Box(bmp, IsBlue), stroke = Box(bmp, Is(Color.Lime));
        Rectangle outline = Box(bmp, Is(Color.Magenta)), fill = Box(bmp, Is(Color.Yellow));
        Assert.True(symbol.Bottom <= stroke.Top && stroke.Bottom <= outline.Top, "point, line, area from the top");
        Assert.True(fill.Width > 0 && fill != outline && outline.Contains(fill), "fill inside the outline");
        foreach (Rectangle row in new[] { symbol, stroke, outline })
        {
            // A 7-pixel strip centered on the row's middle, to the right of the area outline,
            // which is the widest symbol.
            Rectangle name = new Rectangle(outline.Right, row.Top + row.Height / 2 - 3, bmp.Width, 7);
            Assert.False(Box(bmp, IsDark, name).IsEmpty, "name beside the symbol at y " + row.Top);
        }
        // The scale text is searched only below the lowest symbol and must span more than half the
        // width.
        Rectangle scale = Box(bmp, IsDark, new Rectangle(0, outline.Bottom + 1, bmp.Width, bmp.Height));
        Assert.True(scale.Width > bmp.Width / 2, "scale text below the layers");
    }

    /// <summary>
    /// Layers with empty names and default black signs must still leave a dark mark in each slice.
    /// </summary>
    [Fact]
    public void DefaultSymbolsDrawVisibleMarks()
    {
        List<ShowStyle> styles = new List<ShowStyle>
        {
            Layer("", ShapeType.Point), Layer("", ShapeType.PolyLine), Layer("", ShapeType.Polygon)
        };

        Bitmap bmp = (Bitmap)new Legend(styles, 1000).Draw_Legend();

        // Slices of 20 px from the 10 px margin, 6 px apart.
        foreach (int top in new[] { 10, 36, 62 })
            Assert.False(Box(bmp, IsDark, new Rectangle(0, top, bmp.Width, 20)).IsEmpty, "mark at y " + top);
    }

    /// <summary>
    /// Rows are the count divided by the columns, rounded up: 13 layers in 3 columns give 5 rows.
    /// </summary>
    [Theory]
    [InlineData(3, 1, 3)]
    [InlineData(4, 2, 2)]
    [InlineData(13, 3, 5)]
    public void LaysOutLayersInColumnsWithRowsRoundedUp(int count, int columns, int rows)
    {
        Legend legend = new Legend(Lines(count), 1000);

        Bitmap bmp = (Bitmap)legend.Draw_Legend();

        List<Point> starts = RunStarts(bmp, Is(Color.Lime));
        Assert.Equal(count, starts.Count);
        Assert.Equal(columns, new HashSet<int>(starts.ConvertAll(p => p.X)).Count);
        Assert.Equal(rows, new HashSet<int>(starts.ConvertAll(p => p.Y)).Count);
        Assert.Equal(new Size(legend.Width + 1, legend.Height + 1), bmp.Size);
        // The pixel at (Width, Height) is the last one in the bitmap and must be the red frame.
        Assert.Equal(Color.Red.ToArgb(), bmp.GetPixel(legend.Width, legend.Height).ToArgb());
    }

    /// <summary>
    /// Settings are set in the initializer, before Draw_Legend reads them.
    /// </summary>
    [Fact]
    public void AppliesLookSettingsBeforeDrawing()
    {
        Legend plain = new Legend(Lines(4), 1000);
        Legend styled = new Legend(Lines(4), 1000)
        {
            Frame_Color = Color.Blue, Alpha = 255, Margin = 20, L_R = 0,
            Horizontal_Gap = 20, Vertical_Gap = 10, Ratio = 50000
        };

        Bitmap before = (Bitmap)plain.Draw_Legend();
        Bitmap after = (Bitmap)styled.Draw_Legend();

        Assert.Equal(Color.Red.ToArgb(), before.GetPixel(0, 0).ToArgb());
        Assert.Equal(Color.Blue.ToArgb(), after.GetPixel(0, 0).ToArgb());
        // The default background has alpha 100, and Alpha = 255 makes it opaque.
        Assert.Equal(100, before.GetPixel(2, 2).A);
        Assert.Equal(255, after.GetPixel(2, 2).A);
        List<Point> b = RunStarts(before, Is(Color.Lime)), a = RunStarts(after, Is(Color.Lime));
        // Raising Margin from 10 to 20 moves the first line start by 10 in both x and y.
        Assert.Equal(new Point(10, 20), b[0]);
        Assert.Equal(new Point(20, 30), a[0]);
        // Run starts come row by row: [1] is the second column, [2] the second row.
        Assert.Equal(b[2].Y - b[0].Y + 4, a[2].Y - a[0].Y);
        // With these settings the row pitch grows by 4 px and the column pitch by 14 px.
        Assert.Equal(b[1].X - b[0].X + 14, a[1].X - a[0].X);
        Assert.Equal(94, plain.Height);
        Assert.Equal(110, styled.Height);
        // The band starts 2 px below the last row's line so that it holds only the scale text. A
        // Ratio of 50000 yields wider text than 1000.
        Rectangle band = new Rectangle(0, a[a.Count - 1].Y + 2, after.Width, after.Height);
        Rectangle bandBefore = new Rectangle(0, b[b.Count - 1].Y + 2, before.Width, before.Height);
        Assert.True(Box(after, IsDark, band).Width > Box(before, IsDark, bandBefore).Width, "longer scale text");
    }

    /// <summary>
    /// Groups go point, line, area, and inside a group the shorter name comes first. Four layers
    /// fill two columns of two, top to bottom.
    /// </summary>
    [Fact]
    public void DrawsPointLineAreaGroupsEachSortedByNameLength()
    {
        ShowStyle area = Layer("湖", ShapeType.Polygon);
        area.Sign.AreaFillColor = Color.Yellow;
        ShowStyle longLine = Layer("高速公路", ShapeType.PolyLine);
        longLine.Sign.LineColor = Color.Cyan;
        ShowStyle shortLine = Layer("路", ShapeType.PolyLine);
        shortLine.Sign.LineColor = Color.Lime;
        ShowStyle point = Layer("井", ShapeType.Point);
        point.Sign.SymbolColor = Color.Blue;

        Bitmap bmp = (Bitmap)new Legend(new List<ShowStyle> { area, longLine, shortLine, point }, 1000).Draw_Legend();

        // Two columns of two rows, filled down the first: point, short line | long line, area.
        Rectangle p = Box(bmp, IsBlue), s = Box(bmp, Is(Color.Lime));
        Rectangle l = Box(bmp, Is(Color.Cyan)), a = Box(bmp, Is(Color.Yellow));
        Assert.True(p.Bottom <= s.Top && s.Right < l.Left && l.Bottom <= a.Top && s.Right < a.Left);
    }

    /// <summary>
    /// Even with no layers, the scale text is drawn.
    /// </summary>
    [Fact]
    public void EmptyListDrawsOnlyTheScale()
    {
        Bitmap bmp = (Bitmap)new Legend(new List<ShowStyle>(), 1000).Draw_Legend();

        Assert.False(Box(bmp, IsDark).IsEmpty);
    }

    /// <summary>
    /// A raster layer takes a row slot, so the height matches two points, but nothing is drawn in
    /// its slot.
    /// </summary>
    [Fact]
    public void RasterLayerCountsInRowsButIsNotDrawn()
    {
        ShowStyle point = Layer("井", ShapeType.Point);
        point.Sign.SymbolColor = Color.Blue;
        Legend withRaster = new Legend(new List<ShowStyle> { point, new ShowStyle(MyDateStyle.GridImageDate) { LayerName = "影像" } }, 1000);
        Legend twoPoints = new Legend(new List<ShowStyle> { point, Layer("泉", ShapeType.Point) }, 1000);

        Bitmap bmp = (Bitmap)withRaster.Draw_Legend();
        twoPoints.Draw_Legend();

        Assert.Equal(twoPoints.Height, withRaster.Height);
        Rectangle symbol = Box(bmp, IsBlue);
        // Begins 4 px below the symbol and leaves out the bottom 30 px, where the scale text sits.
        Rectangle below = new Rectangle(0, symbol.Bottom + 4, bmp.Width, bmp.Height - symbol.Bottom - 30);
        Assert.True(Box(bmp, IsDark, below).IsEmpty, "nothing drawn for the raster layer");
    }

    /// <summary>
    /// A 60-point symbol must come out under 20 px tall, while the SymbolSize field keeps its
    /// value.
    /// </summary>
    [Fact]
    public void OversizedPointSymbolIsDrawnAtHalfTheSliceHeight()
    {
        ShowStyle point = Layer("井", ShapeType.Point);
        point.Sign.SymbolColor = Color.Blue;
        point.Sign.SymbolSize = 60;

        Bitmap bmp = (Bitmap)new Legend(new List<ShowStyle> { point }, 1000).Draw_Legend();

        Rectangle symbol = Box(bmp, IsBlue);
        Assert.InRange(symbol.Height, 4, 19);
        Assert.Equal(60, point.Sign.SymbolSize);
    }
}
