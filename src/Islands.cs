/*
 * Keeps a grid of heights in the range 0 to 1 together with a bitmap that shows the same grid as
 * sea and land colours. The grid is a flat row-major float array. set and add clamp each new
 * value, store it and repaint that one pixel, so the array and the bitmap stay in step as long as
 * writes go through them. get reads 0 outside the grid, while get_clamp repeats the nearest edge
 * cell. random_add scatters raises around a point, is_full tests how much of a rectangle is land
 * (0.7 or higher), and clear resets every cell to shallow random sea.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using Microsoft.FSharp.Core;

public static partial class Islands {
    [Serializable]
    [CompilationMappingAttribute (SourceConstructFlags.RecordType)]
    public sealed class field : IEquatable<field>, System.Collections.IStructuralEquatable {
        [DebuggerBrowsable (DebuggerBrowsableState.Never)]
        internal int width;
        [DebuggerBrowsable (DebuggerBrowsableState.Never)]
        internal int height;
        [DebuggerBrowsable (DebuggerBrowsableState.Never)]
        internal float[] data;
        [DebuggerBrowsable (DebuggerBrowsableState.Never)]
        internal Bitmap bitmap;
        [CompilationMapping (SourceConstructFlags.Field, 0)]
        public int field_w {
            get {
                return this.width;
            }
        }
        [CompilationMapping (SourceConstructFlags.Field, 1)]
        public int field_h {
            get {
                return this.height;
            }
        }
        [CompilationMapping (SourceConstructFlags.Field, 2)]
        public float[] field_data {
            get {
                return this.data;
            }
        }
        [CompilationMapping (SourceConstructFlags.Field, 3)]
        public Bitmap field_bitmap {
            get {
                return this.bitmap;
            }
        }
        /// <summary>
        /// Stores the array and bitmap references as given, so later writes through set and add
        /// change the caller's objects too.
        /// </summary>
        public field(int field_w, int field_h, float[] field_data, Bitmap field_bitmap) {
            width = field_w;
            height = field_h;
            data = field_data;
            bitmap = field_bitmap;
        }
        /// <summary>
        /// Folds bitmap, data, height and width into one value in that fixed order. Each step
        /// shifts the running hash and adds a constant, so reordering these lines changes every
        /// hash.
        /// </summary>
        public int GetHashCode(System.Collections.IEqualityComparer comp) {
            if (this != null) {
                int hash = 0;
                hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, bitmap) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, data) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (height + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (width + ((hash << 6) + (hash >> 2)));
                return hash;
            }
            return 0;
        }
        public override int GetHashCode() {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }
        /// <summary>
        /// Checks the cheap integer sizes first, then compares data and bitmap with the supplied
        /// comparer. It returns false for null or for an object that is not a field.
        /// </summary>
        public bool Equals(object obj, System.Collections.IEqualityComparer comp) {
            if (this != null) {
                field other = obj as field;
                if (other != null) {
                    if (width == other.width) {
                        if (height == other.height) {
                            if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, data, other.data)) {
                                return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, bitmap, other.bitmap);
                            }
                            return false;
                        }
                        return false;
                    }
                    return false;
                }
                return false;
            }
            return obj == null;
        }
        /// <summary>
        /// Same checks as the comparer overload, but data and bitmap use F# generic equality, which
        /// compares the array element by element.
        /// </summary>
        public bool Equals(field obj) {
            if (this != null) {
                if (obj != null) {
                    if (width == obj.width) {
                        if (height == obj.height) {
                            if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(data, obj.data)) {
                                return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(bitmap, obj.bitmap);
                            }
                            return false;
                        }
                        return false;
                    }
                    return false;
                }
                return false;
            }
            return obj == null;
        }
        /// <summary>
        /// Any object that is not a field, including null, is unequal. Otherwise the typed overload
        /// decides.
        /// </summary>
        public override bool Equals(object obj) {
            field other = obj as field;
            if (other != null) {
                return Equals(other);
            }
            return false;
        }
    }
    /// <summary>
    /// Pixel colour for a height in 0..1: below 0.7 sea, darker the deeper; from 0.7 up land,
    /// from sand to green.
    /// </summary>
    public static Color color_from_value(float v) {
        // Below 0.7 the fraction given to lerp_color is v / 0.7, so v 0.35 gives 0.5. Above it the
        // fraction is (v - 0.7) / 0.3, so v 0.85 gives 0.5 and v 1 gives 1.
        if (v < 0.7f) {
            return Util.lerp_color(Color.FromArgb(0, 30, 90), Color.FromArgb(40, 110, 190), v / 0.7f);
        }
        return Util.lerp_color(Color.FromArgb(194, 178, 128), Color.FromArgb(60, 140, 50), (v - 0.7f) / 0.3f);
    }
    /// <summary>
    /// Out-of-range coordinates read as 0, the deepest sea value, instead of throwing.
    /// </summary>
    public static float get(field fld, int x, int y) {
        if (x >= 0) {
            if (y >= 0) {
                if (x < fld.field_w) {
                    if (y < fld.field_h) {
                        return fld.field_data[x + y * fld.field_w];
                    }
                    return 0f;
                }
                return 0f;
            }
            return 0f;
        }
        return 0f;
    }
    /// <summary>
    /// Moves each coordinate to the nearest edge cell. With width 10, x -3 becomes 0 and x 12
    /// becomes 9. Width and height must be at least 1.
    /// </summary>
    public static float get_clamp(field fld, int x, int y) {
        int maxX = fld.field_w - 1;
        int cx;
        if (x < 0) {
            cx = 0;
        }
        else if (x > maxX) {
            cx = maxX;
        }
        else {
            cx = x;
        }
        int maxY = fld.field_h - 1;
        int cy;
        if (y < 0) {
            cy = 0;
        }
        else if (y > maxY) {
            cy = maxY;
        }
        else {
            cy = y;
        }
        return fld.field_data[cx + cy * fld.field_w];
    }
    /// <summary>
    /// Writes outside the grid are silently ignored. Inside, the value is clamped to 0..1, stored,
    /// and the pixel repainted with its colour.
    /// </summary>
    public static void set(field fld, int x, int y, float v) {
        if (x >= 0) {
            if (y >= 0) {
                if (x < fld.field_w) {
                    if (y < fld.field_h) {
                        float cl;
                        if (v < 0f) {
                            cl = 0f;
                        }
                        else if (v > 1f) {
                            cl = 1f;
                        }
                        else {
                            cl = v;
                        }
                        fld.field_data[x + y * fld.field_w] = cl;
                        fld.field_bitmap.SetPixel(x, y, color_from_value(cl));
                        return;
                    }
                    return;
                }
                return;
            }
            return;
        }
        return;
    }
    /// <summary>
    /// Adds v to the current height and clamps the sum. A cell at 0.9 plus 0.3 stores 1.0, and a
    /// negative v lowers the height but not below 0. Off-grid points are ignored.
    /// </summary>
    public static void add(field fld, int x, int y, float v) {
        if (x >= 0) {
            if (y >= 0) {
                if (x < fld.field_w) {
                    if (y < fld.field_h) {
                        int index = x + y * fld.field_w;
                        float sum = fld.field_data[index] + v;
                        float cl;
                        if (sum < 0f) {
                            cl = 0f;
                        }
                        else if (sum > 1f) {
                            cl = 1f;
                        }
                        else {
                            cl = sum;
                        }
                        fld.field_data[index] = cl;
                        fld.field_bitmap.SetPixel(x, y, color_from_value(cl));
                        return;
                    }
                    return;
                }
                return;
            }
            return;
        }
        return;
    }
    /// <summary>
    /// Makes amt separate add calls at random points around (x, y). The radius is the product of
    /// two uniform draws, so points gather towards the centre. The (int) cast truncates towards
    /// zero: direction 0 with radius 3.7 lands on x + 3. Points that fall off the grid are dropped
    /// by add.
    /// </summary>
    public static void random_add(field fld, int x, int y, int amt, float size, float v) {
        for (int i = 1; i <= amt; i++) {
            float dir = Util.rand_float(0, (float)Math.PI * 2);
            float rad = Util.rand_float(0, size) * Util.rand_float(0, 1);
            float dx = (float)Math.Cos(dir) * rad;
            float dy = (float)Math.Sin(dir) * rad;
            add(fld, x + (int)dx, y + (int)dy, v);
        }
    }
    /// <summary>
    /// Counts cells of at least 0.7, the same land threshold color_from_value uses, in the xs by ys
    /// rectangle from (x, y). Off-grid cells repeat the edge values. The limit uses integer
    /// division: for 5 by 5, 25 * 60 / 100 is 15, so 16 land cells are needed. A zero-sized
    /// rectangle gives false.
    /// </summary>
    public static bool is_full(field fld, int x, int y, int xs, int ys) {
        int k = 0;
        for (int j = 0; j < ys; j++) {
            for (int i = 0; i < xs; i++) {
                float f = get_clamp(fld, x + i, y + j);
                if (f >= 0.7f) {
                    k++;
                }
            }
        }
        return k > xs * ys * 60 / 100;
    }
    /// <summary>
    /// Every new value is at most 0.2, well below 0.7, so the whole grid becomes sea. Going through
    /// set also repaints every pixel.
    /// </summary>
    public static void clear(field fld) {
        for (int y = 0; y < fld.field_h; y++) {
            for (int x = 0; x < fld.field_w; x++) {
                set(fld, x, y, Util.rand_float(0, 0.2f));
            }
        }
    }
}
