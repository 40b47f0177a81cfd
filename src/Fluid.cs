/*
 * Runs a two-dimensional lattice Boltzmann flow on a grid whose cells each hold nine floats, one
 * per entry of lbm_data. update streams values from neighbouring cells of dataCur into dataTmp,
 * reflecting them off blocked or off-grid cells, then relaxes each open cell toward equilibrium.
 * It returns a new @field with the two buffers swapped. get_density, get_velocity, get_blocked and
 * set_blocked read or change single cells and treat coordinates off the grid as empty or blocked.
 * lbm_data_t and @field carry structural equality, hashing and ordering over all their fields, and
 * @field's ordering is split across CompareFieldAfterData and CompareFieldAfterDataWith.
 */
using System;
using System.Collections;
using System.Diagnostics;
using Microsoft.FSharp.Core;

[CompilationMapping(SourceConstructFlags.Module)]
public static partial class Fluid
{
    /// <summary>
    /// Returns the one shared array, not a copy; index dir here matches slot dir inside every
    /// cell's nine values.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    public static lbm_data_t[] lbm_data
    {
        get { return Caching.LatticeConstants.Directions; }
    }

    /// <summary>
    /// Share of each value that a collision keeps; the rest, 0.59, relaxes toward equilibrium.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    public static float smoothness_one_minus
    {
        get { return 1f - 0.59f; }
    }

    /// <summary>
    /// Sums the nine values of cell (x, y), e.g. a cell holding 4/9, four 1/9 and four 1/36 gives
    /// 1. Any off-grid coordinate gives 0 without touching the array.
    /// </summary>
    [CompilationArgumentCounts(new int[]
      {
        1,
        1,
        1
      })]
    public static float get_density(@field fld, int x, int y)
    {
        if (x >= 0 && y >= 0 && x < fld.width && y < fld.height)
        {
            float[] data = fld.dataCur;
            // Cells are stored row by row, nine floats each, so cell (x, y) starts at (x +
            // y*width)*9; with width 10, cell (2, 1) starts at 108.
            int cellIndex = (x + y * fld.width) * 9;
            float density = 0f;
            for (int dir = 0; dir < 9; dir++)
            {
                density = density + data[cellIndex + dir];
            }
            return density;
        }
        return 0f;
    }

    /// <summary>
    /// Returns the sums of each value times its direction's dx and dy, with no division by density;
    /// off-grid coordinates give (0, 0). For example, a cell whose only nonzero value is 0.2 in
    /// entry 5 (1, 1) yields (0.2, 0.2).
    /// </summary>
    [CompilationArgumentCounts(new int[]
      {
        1,
        1,
        1
      })]
    public static Tuple<float, float> get_velocity(@field fld, int x, int y)
    {
        if (x >= 0 && y >= 0 && x < fld.width && y < fld.height)
        {
            float[] data = fld.dataCur;
            int cellIndex = (x + y * fld.width) * 9;
            float velocityX = 0f;
            float velocityY = 0f;
            for (int dir = 0; dir < 9; dir++)
            {
                float value = data[cellIndex + dir];
                velocityX = velocityX + lbm_data[dir].dxFloat * value;
                velocityY = velocityY + lbm_data[dir].dyFloat * value;
            }
            return new Tuple<float, float>(velocityX, velocityY);
        }
        return new Tuple<float, float>(0f, 0f);
    }

    /// <summary>
    /// Coordinates off the grid count as blocked, matching IsBlockedOrOutside, so a lookup past the
    /// edge reads as a wall.
    /// </summary>
    [CompilationArgumentCounts(new int[]
      {
        1,
        1,
        1
      })]
    public static bool get_blocked(@field fld, int x, int y)
    {
        if (x >= 0 && y >= 0 && x < fld.width && y < fld.height)
        {
            return fld.blocked[x + y * fld.width];
        }
        return true;
    }

    /// <summary>
    /// Writes off the grid are dropped. update hands the same blocked array to the field it
    /// returns, so a change here is seen by every field derived from this one.
    /// </summary>
    [CompilationArgumentCounts(new int[]
      {
        1,
        1,
        1,
        1
      })]
    public static void set_blocked(@field fld, int x, int y, bool is_blocked)
    {
        if (x >= 0 && y >= 0 && x < fld.width && y < fld.height)
        {
            fld.blocked[x + y * fld.width] = is_blocked;
        }
    }

    /// <summary>
    /// Raw-array form of get_blocked used in update's loops; the bounds test comes first, so
    /// blocked is never indexed off the grid.
    /// </summary>
    internal static bool IsBlockedOrOutside(bool[] blocked, int w, int h, int x, int y)
    {
        if (x < 0 || y < 0 || x >= w || y >= h)
        {
            return true;
        }
        return blocked[x + y * w];
    }

    /// <summary>
    /// Relaxes in place the nine values starting at idx9 in dest. It first gathers density and the
    /// two direction-weighted sums, then overwrites each value from its equilibrium for that
    /// density and velocity.
    /// </summary>
    internal static void CollideCell(float[] dest, int x, int idx9, Unit unitVar)
    {
        float density = 0f;
        float velocityX = 0f;
        float velocityY = 0f;
        for (int dir = 0; dir < 9; dir++)
        {
            float value = dest[idx9 + dir];
            density = density + value;
            velocityX = velocityX + lbm_data[dir].dxFloat * value;
            velocityY = velocityY + lbm_data[dir].dyFloat * value;
        }
        // In column 0 the x velocity is forced to 0.1 before equilibrium is built, driving flow in
        // from the left edge; density and the y sum are kept.
        if (x == 0)
        {
            velocityX = 0.1f;
        }
        float speedSquared = velocityX * velocityX + velocityY * velocityY;
        float speedTerm = 3f / 2f * speedSquared;
        for (int dir = 0; dir < 9; dir++)
        {
            float projected = lbm_data[dir].dxFloat * velocityX + lbm_data[dir].dyFloat * velocityY;
            // Equilibrium is weight*(density + 3p - 1.5|u|² + 4.5p²), where p is the direction
            // dotted with u. For density 1 and u = (0.1, 0), entry 1 gets (1 + 0.3 - 0.015 +
            // 0.045)/9 ≈ 0.148 and entry 3 gets 0.73/9 ≈ 0.081.
            float equilibrium = lbm_data[dir].weightValue * (density + 3f * projected - speedTerm + 9f / 2f * projected * projected);
            // The final factor 0.99 applies after the blend, so even a cell already at equilibrium
            // loses 1% of every value per step; a rest value of 4/9 ends as about 0.44.
            dest[idx9 + dir] = (smoothness_one_minus * dest[idx9 + dir] + 0.59f * equilibrium) * 0.99f;
        }
    }

    /// <summary>
    /// Goes on with @field.CompareTo after dataCur, using the generic comparer for the arrays.
    /// </summary>
    internal static int CompareFieldAfterData(@field a, @field b, int result, Unit unitVar)
    {
        return Fluid.CompareFieldAfterDataWith(LanguagePrimitives.GenericComparer, a, b, result, null);
    }

    /// <summary>
    /// A positive result from dataCur is kept; on 0 the comparison goes on over dataTmp, blocked,
    /// width and height, the first difference deciding.
    /// </summary>
    internal static int CompareFieldAfterDataWith(IComparer comp, @field a, @field b, int result, Unit unitVar)
    {
        // A negative dataCur result has already been returned by the caller, so only zero or
        // positive reaches here.
        if (result > 0)
        {
            return result;
        }
        result = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<float[]>(comp, a.dataTmp, b.dataTmp);
        if (result != 0)
        {
            return result;
        }
        result = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<bool[]>(comp, a.blocked, b.blocked);
        if (result != 0)
        {
            return result;
        }
        result = a.width.CompareTo(b.width);
        if (result != 0)
        {
            return result;
        }
        return a.height.CompareTo(b.height);
    }

    public static @field update(@field fld)
    {
        float[] current = fld.dataCur;
        float[] next = fld.dataTmp;
        bool[] blockedCells = fld.blocked;
        int width = fld.width;
        int height = fld.height;
        // Cells in the last column are neither streamed nor collided but zeroed each step, so
        // neighbours pulling from that column receive 0.
        int lastColumn = width - 1;
        for (int y = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++)
            {
                int cellIndex = (x + y * width) * 9;
                // Streaming pass: blocked cells and the last column get all nine slots zeroed, so
                // nothing they held carries into the next step.
                if (IsBlockedOrOutside(blockedCells, width, height, x, y) || x >= lastColumn)
                {
                    for (int dir = 0; dir < 9; dir++)
                    {
                        next[cellIndex + dir] = 0f;
                    }
                }
                else
                {
                    for (int dir = 0; dir < 9; dir++)
                    {
                        // The value for direction dir arrives from one step back along it, at (x -
                        // dx, y - dy); e.g. entry 1 (1, 0) at (5, 3) pulls from (4, 3).
                        int offsetX = -lbm_data[dir].dxInt;
                        int offsetY = -lbm_data[dir].dyInt;
                        if (IsBlockedOrOutside(blockedCells, width, height, x + offsetX, y + offsetY))
                        {
                            // When that source is a wall or off the grid, the cell's own previous
                            // value of the opposite direction is taken instead. At x = 0, for
                            // instance, entry 1 takes the cell's entry 3, so mass is reflected
                            // rather than lost.
                            next[cellIndex + dir] = current[cellIndex + lbm_data[dir].oppositeIndex];
                        }
                        else
                        {
                            // The neighbour's offset in the flat array is (offsetX +
                            // offsetY*width)*9 from this cell, at the same slot dir;
                            // IsBlockedOrOutside has already excluded an index off the grid.
                            next[cellIndex + dir] = current[cellIndex + (offsetX + offsetY * width) * 9 + dir];
                        }
                    }
                }
            }
        }
        // Collision pass: it picks cells with the same open-and-not-last-column test as streaming
        // and touches only each cell's own nine slots in next.
        for (int y = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++)
            {
                int cellIndex = (x + y * width) * 9;
                if (!IsBlockedOrOutside(blockedCells, width, height, x, y) && x < lastColumn)
                {
                    CollideCell(next, x, cellIndex, null);
                }
            }
        }
        return new @field(next, current, fld.blocked, fld.width, fld.height);
    }

    /// <summary>
    /// One lattice direction: its weight, its step as both ints and floats, and indices of related
    /// entries in lbm_data.
    /// </summary>
    [Serializable]
    [Struct]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public struct lbm_data_t : IEquatable<lbm_data_t>, IStructuralEquatable, IComparable<lbm_data_t>, IComparable, IStructuralComparable
    {
        internal float weightValue;
        internal int dxInt;
        internal int dyInt;
        /// <summary>
        /// These hold the same values as dxInt and dyInt, so the per-cell sums multiply floats
        /// without converting.
        /// </summary>
        internal float dxFloat;
        internal float dyFloat;
        internal int oppositeIndex;
        /// <summary>
        /// Both are -1 for the rest and axis entries; the table fills them only for diagonals.
        /// </summary>
        internal int freeSlipIndex1;
        internal int freeSlipIndex2;

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public float weight
        {
            get
            {
                return weightValue;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public int dxi
        {
            get
            {
                return dxInt;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public int dyi
        {
            get
            {
                return dyInt;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 3)]
        public float dxf
        {
            get
            {
                return dxFloat;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 4)]
        public float dyf
        {
            get
            {
                return dyFloat;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 5)]
        public int opposite_idx
        {
            get
            {
                return oppositeIndex;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 6)]
        public int free_slip_idx1
        {
            get
            {
                return freeSlipIndex1;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 7)]
        public int free_slip_idx2
        {
            get
            {
                return freeSlipIndex2;
            }
        }

        /// <summary>
        /// Uses ordinary numeric order, and consults the comparer only when neither &lt;, &gt; nor
        /// == holds, which happens when a NaN is involved.
        /// </summary>
        private static int CompareSingle(IComparer comparer, float left, float right)
        {
            if (left < right)
            {
                return -1;
            }
            if (left > right)
            {
                return 1;
            }
            if (left == right)
            {
                return 0;
            }
            return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<float>(comparer, left, right);
        }

        private static int CompareInt(int left, int right)
        {
            if (left < right)
            {
                return -1;
            }
            return left > right ? 1 : 0;
        }

        /// <summary>
        /// Two NaNs count as equal here, which Equals(lbm_data_t) relies on; Equals(object,
        /// IEqualityComparer) compares with == instead and finds a NaN field unequal to itself.
        /// </summary>
        private static bool EqualsSingle(float left, float right)
        {
            return (float.IsNaN(left) && float.IsNaN(right)) || left == right;
        }

        /// <summary>
        /// Orders by fields in declaration order, weight first. Entries of equal weight then sort
        /// by dx and dy, e.g. entry 1 (1, 0) sorts after entry 3 (-1, 0).
        /// </summary>
        private int CompareFields(IComparer comparer, lbm_data_t other)
        {
            int result = CompareSingle(comparer, weightValue, other.weightValue);
            if (result != 0)
            {
                return result;
            }
            result = CompareInt(dxInt, other.dxInt);
            if (result != 0)
            {
                return result;
            }
            result = CompareInt(dyInt, other.dyInt);
            if (result != 0)
            {
                return result;
            }
            result = CompareSingle(comparer, dxFloat, other.dxFloat);
            if (result != 0)
            {
                return result;
            }
            result = CompareSingle(comparer, dyFloat, other.dyFloat);
            if (result != 0)
            {
                return result;
            }
            result = CompareInt(oppositeIndex, other.oppositeIndex);
            if (result != 0)
            {
                return result;
            }
            result = CompareInt(freeSlipIndex1, other.freeSlipIndex1);
            if (result != 0)
            {
                return result;
            }
            return CompareInt(freeSlipIndex2, other.freeSlipIndex2);
        }

        public int CompareTo(lbm_data_t obj)
        {
            return CompareFields(LanguagePrimitives.GenericComparer, obj);
        }

        /// <summary>
        /// The unboxing cast throws if obj is null or not an lbm_data_t.
        /// </summary>
        public int CompareTo(object obj)
        {
            return CompareTo((lbm_data_t)obj);
        }

        public int CompareTo(object obj, IComparer comp)
        {
            return CompareFields(comp, (lbm_data_t)obj);
        }

        /// <summary>
        /// Folds the fields in reverse declaration order, the second free-slip index first and the
        /// weight last. Each step mixes the running hash with shifts before adding the next field's
        /// hash; float fields are hashed through the comparer and int fields are added as they are.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            int hash = 0;
            hash = -1640531527 + (freeSlipIndex2 + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (freeSlipIndex1 + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (oppositeIndex + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<float>(comp, dyFloat) + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<float>(comp, dxFloat) + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (dyInt + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (dxInt + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<float>(comp, weightValue) + ((hash << 6) + (hash >> 2)));
            return hash;
        }

        public override int GetHashCode()
        {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (!LanguagePrimitives.IntrinsicFunctions.TypeTestGeneric<lbm_data_t>(obj))
            {
                return false;
            }
            lbm_data_t other = (lbm_data_t)obj;
            return weightValue == other.weightValue
                && dxInt == other.dxInt
                && dyInt == other.dyInt
                && dxFloat == other.dxFloat
                && dyFloat == other.dyFloat
                && oppositeIndex == other.oppositeIndex
                && freeSlipIndex1 == other.freeSlipIndex1
                && freeSlipIndex2 == other.freeSlipIndex2;
        }

        /// <summary>
        /// dx and dy are stored twice: as ints for index arithmetic in update and as floats for the
        /// sums.
        /// </summary>
        public lbm_data_t(float w, int dx, int dy, int opp_idx, int fs1, int fs2)
        {
            weightValue = w;
            dxInt = dx;
            dyInt = dy;
            dxFloat = dx;
            dyFloat = dy;
            oppositeIndex = opp_idx;
            freeSlipIndex1 = fs1;
            freeSlipIndex2 = fs2;
        }

        public bool Equals(lbm_data_t obj)
        {
            return EqualsSingle(weightValue, obj.weightValue)
                && dxInt == obj.dxInt
                && dyInt == obj.dyInt
                && EqualsSingle(dxFloat, obj.dxFloat)
                && EqualsSingle(dyFloat, obj.dyFloat)
                && oppositeIndex == obj.oppositeIndex
                && freeSlipIndex1 == obj.freeSlipIndex1
                && freeSlipIndex2 == obj.freeSlipIndex2;
        }

        public override bool Equals(object obj)
        {
            if (!LanguagePrimitives.IntrinsicFunctions.TypeTestGeneric<lbm_data_t>(obj))
            {
                return false;
            }
            return Equals((lbm_data_t)obj);
        }
    }

    /// <summary>
    /// Holds two value buffers indexed (x + y*width)*9 + dir, a blocked mask indexed x + y*width,
    /// and the grid size. The constructor stores the arrays as given, so the buffers must hold at
    /// least width*height*9 floats and the mask width*height flags.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class @field : IEquatable<@field>, IStructuralEquatable, IComparable<@field>, IComparable, IStructuralComparable
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal float[] dataCur;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal float[] dataTmp;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal bool[] blocked;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal int width;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal int height;
        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public float[] field_data_cur
        {
            get
            {
                return dataCur;
            }
        }
        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public float[] field_data_tmp
        {
            get
            {
                return dataTmp;
            }
        }
        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public bool[] field_blocked
        {
            get
            {
                return blocked;
            }
        }
        [CompilationMapping(SourceConstructFlags.Field, 3)]
        public int field_w
        {
            get
            {
                return width;
            }
        }
        [CompilationMapping(SourceConstructFlags.Field, 4)]
        public int field_h
        {
            get
            {
                return height;
            }
        }

        public @field(float[] field_data_cur, float[] field_data_tmp, bool[] field_blocked, int field_w, int field_h)
        {
            dataCur = field_data_cur;
            dataTmp = field_data_tmp;
            blocked = field_blocked;
            width = field_w;
            height = field_h;
        }

        /// <summary>
        /// A null argument compares as 1. A negative dataCur result returns at once; zero or
        /// positive goes to CompareFieldAfterData, which keeps a positive and otherwise compares
        /// the remaining fields.
        /// </summary>
        public int CompareTo(@field obj)
        {
            if (obj != null)
            {
                int result = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<float[]>(LanguagePrimitives.GenericComparer, dataCur, obj.dataCur);
                if (result < 0)
                {
                    return result;
                }
                return Fluid.CompareFieldAfterData(this, obj, result, null);
            }
            return 1;
        }

        public int CompareTo(object obj)
        {
            // The cast lets null through to CompareTo(@field), but an object of another type
            // throws InvalidCastException.
            return CompareTo((@field)obj);
        }

        public int CompareTo(object obj, IComparer comp)
        {
            @field other = (@field)obj;
            if (other != null)
            {
                int result = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<float[]>(comp, dataCur, other.dataCur);
                if (result < 0)
                {
                    return result;
                }
                return Fluid.CompareFieldAfterDataWith(comp, this, other, result, null);
            }
            return 1;
        }

        /// <summary>
        /// Mixes in height and width first, then blocked, dataTmp and dataCur, the arrays through
        /// the given comparer.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            int hash = 0;
            hash = -1640531527 + (height + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (width + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<bool[]>(comp, blocked) + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<float[]>(comp, dataTmp) + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<float[]>(comp, dataCur) + ((hash << 6) + (hash >> 2)));
            return hash;
        }

        public sealed override int GetHashCode()
        {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        public bool Equals(object obj, IEqualityComparer comp)
        {
            @field other = obj as @field;
            if (other != null)
            {
                return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<float[]>(comp, dataCur, other.dataCur)
                    && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<float[]>(comp, dataTmp, other.dataTmp)
                    && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<bool[]>(comp, blocked, other.blocked)
                    && width == other.width
                    && height == other.height;
            }
            return false;
        }

        /// <summary>
        /// Compares arrays with ER semantics, under which NaN equals NaN, so a field still equals
        /// itself after a NaN appears in its data.
        /// </summary>
        public bool Equals(@field obj)
        {
            if (obj != null)
            {
                return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<float[]>(dataCur, obj.dataCur)
                    && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<float[]>(dataTmp, obj.dataTmp)
                    && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<bool[]>(blocked, obj.blocked)
                    && width == obj.width
                    && height == obj.height;
            }
            return false;
        }

        public sealed override bool Equals(object obj)
        {
            @field other = obj as @field;
            if (other != null)
            {
                return Equals(other);
            }
            return false;
        }
    }
}
