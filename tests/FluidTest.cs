/*
 * Drives Fluid on hand-built fields of nine floats per cell: one update from rest, flow meeting a
 * blocked cell, and the ordering of the field record. Each test reads results back through
 * get_velocity, get_density and get_blocked.
 */
using System.Collections;
using Microsoft.FSharp.Core;
using Xunit;

public class FluidTest
{
    /// <summary>
    /// Same start as GameStateGame.set_at_rest applied to every cell: i % 9 is the direction inside
    /// a cell, so each cell gets the nine rest weights, with nothing blocked and a zeroed second
    /// buffer.
    /// </summary>
    static Fluid.@field AtRest(int width, int height)
    {
        float[] current = new float[width * height * 9];
        for (int i = 0; i < current.Length; i++)
        {
            current[i] = Fluid.lbm_data[i % 9].weight;
        }
        return new Fluid.@field(current, new float[current.Length], new bool[width * height], width, height);
    }

    [Fact]
    public void UpdateFeedsTheLeftColumnKeepsRestAndDrainsTheLastColumn()
    {
        Fluid.@field fld = Fluid.update(AtRest(5, 3));
        Assert.True(Fluid.get_velocity(fld, 0, 1).Item1 > 0.05f);
        // A cell at rest keeps its shape and loses the 1% that each collision takes.
        Assert.Equal(0.99f, Fluid.get_density(fld, 2, 1), 4);
        Assert.Equal(0f, Fluid.get_velocity(fld, 2, 1).Item1, 4);
        Assert.Equal(0f, Fluid.get_density(fld, 4, 1));
    }

    [Fact]
    public void BlockedCellBouncesFlowBack()
    {
        Fluid.@field fld = AtRest(4, 1);
        System.Array.Clear(fld.field_data_cur, 0, fld.field_data_cur.Length);
        // Index 9 is cell 1's first float, so only cell 1 holds mass, 0.5 in its second direction;
        // once that flow meets blocked cell 2, cell 1's x velocity must turn negative.
        fld.field_data_cur[9 + 1] = 0.5f;
        Fluid.set_blocked(fld, 2, 0, true);
        fld = Fluid.update(fld);
        Assert.True(Fluid.get_velocity(fld, 1, 0).Item1 < 0f);
        Assert.Equal(0f, Fluid.get_density(fld, 2, 0));
        // A column left of the grid reads as blocked.
        Assert.True(Fluid.get_blocked(fld, -1, 0));
    }

    [Fact]
    public void FieldOrderingSettlesTiesOnLaterFields()
    {
        Fluid.@field a = new Fluid.@field(new float[] { 1f }, new float[] { 1f }, new bool[] { false }, 1, 1);
        Fluid.@field tmp = new Fluid.@field(new float[] { 1f }, new float[] { 2f }, new bool[] { false }, 1, 1);
        Fluid.@field blocked = new Fluid.@field(new float[] { 1f }, new float[] { 1f }, new bool[] { true }, 1, 1);
        Fluid.@field height = new Fluid.@field(new float[] { 1f }, new float[] { 1f }, new bool[] { false }, 1, 2);
        Fluid.@field cur = new Fluid.@field(new float[] { 2f }, new float[] { 0f }, new bool[] { false }, 1, 1);
        Assert.True(a.CompareTo(tmp) < 0);
        Assert.True(tmp.CompareTo(a) > 0);
        Assert.True(a.CompareTo((object)blocked, LanguagePrimitives.GenericComparer) < 0);
        Assert.True(a.CompareTo(height) < 0);
        // cur's first array is larger, so it sorts after tmp even though tmp's second array is the
        // larger one.
        Assert.True(cur.CompareTo(tmp) > 0);
        Assert.Equal(0, a.CompareTo(new Fluid.@field(new float[] { 1f }, new float[] { 1f }, new bool[] { false }, 1, 1)));
    }
}
