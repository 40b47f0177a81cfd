/*
 * Exposes the zero 2D vector as a float pair: one cached Tuple<float, float> of (0, 0), returned
 * on every read, whose items are read-only.
 */
using System;
using System.Runtime.CompilerServices;
using System.Diagnostics;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using System.Windows.Forms;


/// <summary>vec2: Vector 2d module.</summary>
[CompilationMapping(SourceConstructFlags.Module)]
public static class Vec2
{
    [CompilationMapping(SourceConstructFlags.Value)]
    public static Tuple<float, float> zero
    {
        get
        {
            return Caching.Vec2Defaults.ZeroTuple;
        }
    }
}

namespace Caching
{
    internal static class Vec2Defaults
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly Tuple<float, float> ZeroTuple;

        static Vec2Defaults()
        {
            ZeroTuple = new Tuple<float, float>(0f, 0f);
        }
    }
}
