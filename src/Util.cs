/*
 * Small helpers: one blends two colors channel by channel with clamping, the other draws random
 * floats from a single Random shared by every caller.
 */
using System;
using System.Runtime.CompilerServices;
using System.Diagnostics;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using System.Drawing;
using System.Windows.Forms;


/// <summary>Generic utility module.</summary>
[CompilationMapping(SourceConstructFlags.Module)]
public static class Util
{
    [CompilationArgumentCounts(new int[] { 1, 1, 1 })]
    public static Color lerp_color(Color c1, Color c2, float t)
    {
        int num;
        // A, R, G and B are each c1 + t*(c2 - c1), truncated by the int cast and clamped to
        // 0..255; e.g. R from 100 to 200 gives 125 at t = 0.25, and at t = 2 it gives 300, clamped
        // to 255.
        return Color.FromArgb(((num = (int)(c1.A + t * (c2.A - c1.A))) < 0) ? 0 : ((num <= 255) ? num : 255), ((num = (int)(c1.R + t * (c2.R - c1.R))) < 0) ? 0 : ((num <= 255) ? num : 255), ((num = (int)(c1.G + t * (c2.G - c1.G))) < 0) ? 0 : ((num <= 255) ? num : 255), ((num = (int)(c1.B + t * (c2.B - c1.B))) < 0) ? 0 : ((num <= 255) ? num : 255));
    }

    /// <summary>
    /// A float drawn uniformly between min and max from the shared random_gen.
    /// </summary>
    [CompilationArgumentCounts(new int[] { 1, 1 })]
    public static float rand_float(float min, float max)
    {
        // NextDouble lies in [0, 1), so a draw of 0.5 with min 2 and max 6 gives 4.
        return min + (float)Util.random_gen.NextDouble() * (max - min);
    }

    /// <summary>
    /// The static constructor of RandomDefaults creates one Random, and every read returns it.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    public static Random random_gen
    {
        get
        {
            return Caching.RandomDefaults.SharedRandom;
        }
    }
}

namespace Caching
{
    internal static class RandomDefaults
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly Random SharedRandom;

        static RandomDefaults()
        {
            SharedRandom = new Random();
        }
    }
}
