/*
 * Exercises the island height field: per-pixel set and add with clamping and repainting, clear's
 * low random sea, random_add's reach, and is_full's land threshold. Sea starts from all-zero
 * heights and a blank bitmap.
 */
using System.Drawing;
using Xunit;

public class IslandsTest
{
    static Islands.field Sea(int width, int height)
    {
        return new Islands.field(width, height, new float[width * height], new Bitmap(width, height));
    }

    static bool IsLand(Color c)
    {
        // Land is painted greener than blue, sea bluer.
        return c.G > c.B;
    }

    [Fact]
    public void SetAndAddClampAndRepaintLandFromPointSeven()
    {
        Islands.field fld = Sea(4, 4);
        Islands.set(fld, 1, 1, 0.69f);
        Assert.False(IsLand(fld.field_bitmap.GetPixel(1, 1)));
        Islands.set(fld, 1, 1, 0.7f);
        Assert.True(IsLand(fld.field_bitmap.GetPixel(1, 1)));
        Islands.add(fld, 1, 1, 5f);
        Assert.Equal(1f, Islands.get(fld, 1, 1));
        Assert.True(IsLand(fld.field_bitmap.GetPixel(1, 1)));
        Islands.add(fld, 1, 1, -5f);
        Assert.Equal(0f, Islands.get(fld, 1, 1));
        Assert.False(IsLand(fld.field_bitmap.GetPixel(1, 1)));
        // Column 4 and column -1 lie outside the 4-wide grid; after these writes, get at (4, 0)
        // still reads 0.
        Islands.set(fld, 4, 0, 1f);
        Islands.add(fld, -1, 0, 1f);
        Assert.Equal(0f, Islands.get(fld, 4, 0));
    }

    [Fact]
    public void ClearFillsLowSeaAndRandomAddStaysNearItsCentre()
    {
        Islands.field fld = Sea(20, 20);
        Islands.clear(fld);
        float[] cleared = (float[])fld.field_data.Clone();
        Assert.All(cleared, v => Assert.InRange(v, 0f, 0.2f));
        Assert.NotEqual(cleared[0], cleared[1]);
        Assert.False(IsLand(fld.field_bitmap.GetPixel(5, 5)));
        // In a corner, most points fall off the grid and are dropped.
        Islands.random_add(fld, 0, 0, 400, 5f, 0.01f);
        float added = 0f;
        for (int y = 0; y < 20; y++)
        {
            for (int x = 0; x < 20; x++)
            {
                float change = Islands.get(fld, x, y) - cleared[x + y * 20];
                if (x >= 5 || y >= 5)
                {
                    Assert.Equal(0f, change);
                }
                added += change;
            }
        }
        // 400 additions of 0.01 would total 4 if none were dropped; the bound below 4 needs some
        // dropped, and the loop above keeps every change within 5 pixels of the corner.
        Assert.InRange(added, 0.5f, 3.5f);
    }

    [Fact]
    public void IsFullNeedsMoreThanSixtyPercentAndRepeatsEdgeCells()
    {
        Islands.field fld = Sea(4, 4);
        for (int i = 0; i < 5; i++)
        {
            Islands.set(fld, i % 3, i / 3, 0.8f);
        }
        // The loop set five of the nine cells to 0.8, about 56% of the block, which is not more
        // than 60%; setting (2, 1) to 0.7 makes six of nine, about 67%.
        Assert.False(Islands.is_full(fld, 0, 0, 3, 3));
        Islands.set(fld, 2, 1, 0.7f);
        Assert.True(Islands.is_full(fld, 0, 0, 3, 3));
        Islands.set(fld, 3, 3, 1f);
        // Past the edge the window repeats (3, 3), so all four samples read 1; from (2, 2), only
        // one of four cells is land.
        Assert.True(Islands.is_full(fld, 3, 3, 2, 2));
        Assert.False(Islands.is_full(fld, 2, 2, 2, 2));
    }
}
