/*
 * Defines the data a game loop works with: mouse_state holds a pointer position and six button
 * flags, game_state pairs a draw function with an update function, and game_state_update_res is
 * the result an update returns (GSU_Normal, GSU_Change carrying a game_state, or GSU_Quit). The
 * module-level helpers give mouse_state its hashing, equality and ordering, and the record's
 * interface methods delegate to them. CompareTo decides on mouse_x itself and passes ties on to
 * the helpers. An update function is applied to a float and then to a mouse_state.
 * empty_mouse_state hands out one cached instance with every field zero or false.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using System.Drawing;
using System.Windows.Forms;


/// <summary>Game state module.</summary>
[CompilationMapping(SourceConstructFlags.Module)]
public static partial class GameState
{
    /// <summary>
    /// Mixes value into the running hash: the old hash is shifted left 6 and arithmetically right
    /// 2, both parts and value are added, and the constant is added last; from hash 0 and value 1
    /// this gives -1640531527 + 1 = -1640531526.
    /// </summary>
    private static int CombineHash(int hash, int value)
    {
        return -1640531527 + (value + ((hash << 6) + (hash >> 2)));
    }

    /// <summary>
    /// Folds the fields in reverse declaration order, rightReleased first and mouseX last, with
    /// each flag counted as 1 or 0 and each coordinate hashed through comp; reordering the steps
    /// changes every hash value, but equal states still hash alike.
    /// </summary>
    internal static int HashMouseState(IEqualityComparer comp, mouse_state @this, Unit unitVar)
    {
        int hash = 0;
        hash = CombineHash(hash, @this.rightReleased ? 1 : 0);
        hash = CombineHash(hash, @this.rightPressed ? 1 : 0);
        hash = CombineHash(hash, @this.rightDown ? 1 : 0);
        hash = CombineHash(hash, @this.leftReleased ? 1 : 0);
        hash = CombineHash(hash, @this.leftPressed ? 1 : 0);
        hash = CombineHash(hash, @this.leftDown ? 1 : 0);
        // Coordinates go through the F# generic hash with the caller's comparer, so the comparer
        // handed to GetHashCode(IEqualityComparer) takes effect only on these two fields.
        hash = CombineHash(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<float>(comp, @this.mouseY));
        hash = CombineHash(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<float>(comp, @this.mouseX));
        return hash;
    }

    /// <summary>
    /// Untyped equality behind Equals(object, IEqualityComparer): a null obj, or an obj of any
    /// other type, gives false.
    /// </summary>
    internal static bool EqualsMouseState(mouse_state @this, object obj, Unit unitVar)
    {
        var other = obj as mouse_state;
        if (other == null)
        {
            return false;
        }
        // Plain float == is false whenever either side is NaN, so here a state with a NaN
        // coordinate is unequal even to itself.
        return @this.mouseX == other.mouseX
            && @this.mouseY == other.mouseY
            && @this.leftDown == other.leftDown
            && @this.leftPressed == other.leftPressed
            && @this.leftReleased == other.leftReleased
            && @this.rightDown == other.rightDown
            && @this.rightPressed == other.rightPressed
            && @this.rightReleased == other.rightReleased;
    }

    /// <summary>
    /// Goes on with CompareTo's ordering after an equal mouse_x, using the generic comparer for a
    /// NaN mouse_y.
    /// </summary>
    internal static int CompareMouseStateAfterX(mouse_state x, mouse_state y, Unit unitVar)
    {
        return GameState.CompareMouseStateAfterXWith(LanguagePrimitives.GenericComparer, x, y, null);
    }

    /// <summary>
    /// mouse_y by the same rule CompareTo uses for mouse_x, then the six button flags in
    /// declaration order, false before true. The first difference decides.
    /// </summary>
    internal static int CompareMouseStateAfterXWith(IComparer comp, mouse_state x, mouse_state y, Unit unitVar)
    {
        float thisY = x.mouseY;
        float otherY = y.mouseY;
        // The three ordered tests settle every pair of ordinary floats, e.g. 1.5 against 2.0 gives
        // -1; only when one side is NaN do all three fail and comp decides.
        int num = (thisY < otherY) ? (-1) : ((thisY > otherY) ? 1 : ((thisY == otherY) ? 0 : LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<float>(comp, thisY, otherY)));
        if (num != 0)
        {
            return num;
        }
        // Each flag is reached only when every earlier field tied, e.g. states equal in mouse_y
        // but with leftDown false against true stop here with a negative result.
        num = x.leftDown.CompareTo(y.leftDown);
        if (num != 0)
        {
            return num;
        }
        num = x.leftPressed.CompareTo(y.leftPressed);
        if (num != 0)
        {
            return num;
        }
        num = x.leftReleased.CompareTo(y.leftReleased);
        if (num != 0)
        {
            return num;
        }
        num = x.rightDown.CompareTo(y.rightDown);
        if (num != 0)
        {
            return num;
        }
        num = x.rightPressed.CompareTo(y.rightPressed);
        if (num != 0)
        {
            return num;
        }
        // The last flag's result is returned as it is, so 0 here means every field compared as
        // tied.
        return x.rightReleased.CompareTo(y.rightReleased);
    }

    /// <summary>
    /// Typed equality over all eight fields. Unlike EqualsMouseState, two NaN coordinates count as
    /// equal, so a state always equals itself.
    /// </summary>
    internal static bool EqualsMouseStateTyped(mouse_state a, mouse_state b, Unit unitVar)
    {
        return (a.mouseX == b.mouseX || (float.IsNaN(a.mouseX) && float.IsNaN(b.mouseX)))
            && (a.mouseY == b.mouseY || (float.IsNaN(a.mouseY) && float.IsNaN(b.mouseY)))
            && a.leftDown == b.leftDown
            && a.leftPressed == b.leftPressed
            && a.leftReleased == b.leftReleased
            && a.rightDown == b.rightDown
            && a.rightPressed == b.rightPressed
            && a.rightReleased == b.rightReleased;
    }

    // Mouse state after polling.
    // We need pressed and released individually for both left and right of the mouse because these events are independent.
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class mouse_state : IEquatable<mouse_state>, IStructuralEquatable, IComparable<mouse_state>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// The eight backing fields are set by the constructor and read back through the matching
        /// properties and by the GameState helpers.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal float mouseX;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal float mouseY;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal bool leftDown;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal bool leftPressed;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal bool leftReleased;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal bool rightDown;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal bool rightPressed;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal bool rightReleased;
        /// <summary>
        /// Arguments map one to one onto the fields in declaration order, which is also the order
        /// of the CompilationMapping indices 0 to 7 on the properties.
        /// </summary>
        public mouse_state(float mouse_x, float mouse_y, bool mouse_left_down, bool mouse_left_pressed, bool mouse_left_released, bool mouse_right_down, bool mouse_right_pressed, bool mouse_right_released)
        {
            this.mouseX = mouse_x;
            this.mouseY = mouse_y;
            this.leftDown = mouse_left_down;
            this.leftPressed = mouse_left_pressed;
            this.leftReleased = mouse_left_released;
            this.rightDown = mouse_right_down;
            this.rightPressed = mouse_right_pressed;
            this.rightReleased = mouse_right_released;
        }
        /// <summary>
        /// The index marks this property as field 0 of the F# record; F# reflection reads the
        /// record's fields in this index order.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public float mouse_x
        {
            get
            {
                return this.mouseX;
            }
        }
        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public float mouse_y
        {
            get
            {
                return this.mouseY;
            }
        }
        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public bool mouse_left_down
        {
            get
            {
                return this.leftDown;
            }
        }
        [CompilationMapping(SourceConstructFlags.Field, 3)]
        public bool mouse_left_pressed
        {
            get
            {
                return this.leftPressed;
            }
        }
        [CompilationMapping(SourceConstructFlags.Field, 4)]
        public bool mouse_left_released
        {
            get
            {
                return this.leftReleased;
            }
        }
        [CompilationMapping(SourceConstructFlags.Field, 5)]
        public bool mouse_right_down
        {
            get
            {
                return this.rightDown;
            }
        }
        [CompilationMapping(SourceConstructFlags.Field, 6)]
        public bool mouse_right_pressed
        {
            get
            {
                return this.rightPressed;
            }
        }
        [CompilationMapping(SourceConstructFlags.Field, 7)]
        public bool mouse_right_released
        {
            get
            {
                return this.rightReleased;
            }
        }
        /// <summary>
        /// Orders by mouse_x first, and only ties go on to GameState.CompareMouseStateAfterX. A
        /// non-null state sorts after null, and null equals null.
        /// </summary>
        public int CompareTo(mouse_state obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    float thisX = this.mouseX;
                    float otherX = obj.mouseX;
                    // mouse_x follows the same three-test rule, with F#'s GenericComparer as the
                    // fallback for NaN; e.g. mouse_x 3 against 5 returns -1 without looking at any
                    // other field.
                    int num = (thisX < otherX) ? (-1) : ((thisX > otherX) ? 1 : ((thisX == otherX) ? 0 : LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<float>(LanguagePrimitives.GenericComparer, thisX, otherX)));
                    if (num < 0)
                    {
                        return num;
                    }
                    if (num > 0)
                    {
                        return num;
                    }
                    // An equal mouse_x defers the rest of the ordering to
                    // GameState.CompareMouseStateAfterX.
                    return GameState.CompareMouseStateAfterX(this, obj, null);
                }
                else
                {
                    return 1;
                }
            }
            else
            {
                if (obj != null)
                {
                    return -1;
                }
                return 0;
            }
        }
        /// <summary>
        /// A null obj casts to a null mouse_state and yields 1, while an object of any other type
        /// makes the cast throw InvalidCastException.
        /// </summary>
        public int CompareTo(object obj)
        {
            return this.CompareTo((mouse_state)obj);
        }
        /// <summary>
        /// Gives the same ordering as CompareTo(mouse_state), except that comp, not
        /// GenericComparer, settles a NaN mouse_x and is handed on for mouse_y; the cast throws for
        /// a non-mouse_state obj.
        /// </summary>
        public int CompareTo(object obj, IComparer comp)
        {
            mouse_state other = (mouse_state)obj;
            if (this != null)
            {
                if (other != null)
                {
                    float thisX = this.mouseX;
                    float otherX = other.mouseX;
                    int num = (thisX < otherX) ? (-1) : ((thisX > otherX) ? 1 : ((thisX == otherX) ? 0 : LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<float>(comp, thisX, otherX)));
                    if (num < 0)
                    {
                        return num;
                    }
                    if (num > 0)
                    {
                        return num;
                    }
                    // An equal mouse_x defers to GameState.CompareMouseStateAfterXWith, passing the
                    // caller's comparer along.
                    return GameState.CompareMouseStateAfterXWith(comp, this, other, null);
                }
                else
                {
                    return 1;
                }
            }
            else
            {
                if (other != null)
                {
                    return -1;
                }
                return 0;
            }
        }
        /// <summary>
        /// Hashes through HashMouseState with the caller's comparer.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            if (this != null)
            {
                return GameState.HashMouseState(comp, this, null);
            }
            return 0;
        }
        /// <summary>
        /// The default hash is HashMouseState with F#'s GenericEqualityComparer for the
        /// coordinates.
        /// </summary>
        public override int GetHashCode()
        {
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }
        /// <summary>
        /// Routes to EqualsMouseState, which takes no comparer, so comp does not change the result.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (this != null)
            {
                return GameState.EqualsMouseState(this, obj, null);
            }
            return (obj == null);
        }
        /// <summary>
        /// Typed equality goes through GameState.EqualsMouseStateTyped, not EqualsMouseState.
        /// </summary>
        public bool Equals(mouse_state obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    return GameState.EqualsMouseStateTyped(this, obj, null);
                }
                return false;
            }
            return (obj == null);
        }
        /// <summary>
        /// A null or non-mouse_state obj gives false. Anything else takes the typed path, so this
        /// overload treats NaN coordinates as equal while Equals(object, IEqualityComparer) does
        /// not.
        /// </summary>
        public override bool Equals(object obj)
        {
            var mouse_state = obj as mouse_state;
            if (mouse_state != null)
            {
                return this.Equals(mouse_state);
            }
            return false;
        }
    }

    /// <summary>
    /// Returns the single DefaultMouseState built in Caching.MouseStateDefaults, so every read
    /// yields the same object: position (0, 0) with all six flags false.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    public static mouse_state empty_mouse_state
    {
        get
        {
            return Caching.MouseStateDefaults.DefaultMouseState;
        }
    }

    /// <summary>
    /// Holds the two functions of one game state. To draw, a caller invokes gs_draw with a
    /// Graphics; to update, it applies gs_update to a float and then to a mouse_state, as
    /// gs_update.Invoke(f).Invoke(ms).
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class game_state
    {
        [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
        internal FSharpFunc<Graphics, Unit> drawHandler;
        /// <summary>
        /// Curried: applying the float returns a function that still waits for the mouse_state, and
        /// only that second call produces the game_state_update_res.
        /// </summary>
        [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
        internal FSharpFunc<float, FSharpFunc<mouse_state, game_state_update_res>> updateHandler;
        /// <summary>
        /// Stores both functions as given, with no checks.
        /// </summary>
        public game_state(FSharpFunc<Graphics, Unit> gs_draw, FSharpFunc<float, FSharpFunc<mouse_state, game_state_update_res>> gs_update)
        {
            this.drawHandler = gs_draw;
            this.updateHandler = gs_update;
        }
        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public FSharpFunc<Graphics, Unit> gs_draw
        {
            get
            {
                return this.drawHandler;
            }
        }
        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public FSharpFunc<float, FSharpFunc<mouse_state, game_state_update_res>> gs_update
        {
            get
            {
                return this.updateHandler;
            }
        }
    }

    /// <summary>
    /// The three-case result of gs_update, with Tag 0 for GSU_Normal, 1 for GSU_Change and 2 for
    /// GSU_Quit. The base constructor is internal, so code outside this assembly can't derive
    /// further cases.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.SumType)]
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    public abstract class game_state_update_res
    {
        /// <summary>
        /// _GSU_Normal and _GSU_Quit carry no data; the static fields further down build one
        /// instance of each.
        /// </summary>
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [DebuggerTypeProxy(typeof(GsuNormalProxy))]
        internal class _GSU_Normal : game_state_update_res
        {
            [DebuggerNonUserCode]
            internal _GSU_Normal()
            {
            }
        }

        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [DebuggerTypeProxy(typeof(GsuChangeProxy))]
        public class GSU_Change : game_state_update_res
        {
            /// <summary>
            /// The game_state this case carries, fixed at construction because the field is
            /// readonly.
            /// </summary>
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            internal readonly game_state item;
            [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
            [DebuggerNonUserCode]
            public game_state Item
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.item;
                }
            }
            [DebuggerNonUserCode]
            internal GSU_Change(game_state item)
            {
                this.item = item;
            }
        }

        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [DebuggerTypeProxy(typeof(GsuQuitProxy))]
        internal class _GSU_Quit : game_state_update_res
        {
            [DebuggerNonUserCode]
            internal _GSU_Quit()
            {
            }
        }

        /// <summary>
        /// These three proxies are named in DebuggerTypeProxy, so the debugger shows them in place
        /// of the case objects; only GsuChangeProxy exposes a member, the carried Item.
        /// </summary>
        internal class GsuNormalProxy
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal _GSU_Normal _obj;

            [DebuggerNonUserCode]
            public GsuNormalProxy(_GSU_Normal obj)
            {
                this._obj = obj;
            }
        }

        internal class GsuChangeProxy
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal GSU_Change _obj;
            [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
            [DebuggerNonUserCode]
            public game_state Item
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._obj.item;
                }
            }
            [DebuggerNonUserCode]
            public GsuChangeProxy(GSU_Change obj)
            {
                this._obj = obj;
            }
        }

        internal class GsuQuitProxy
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal _GSU_Quit _obj;

            [DebuggerNonUserCode]
            public GsuQuitProxy(_GSU_Quit obj)
            {
                this._obj = obj;
            }
        }
        /// <summary>
        /// Built once when the class initializes; the GSU_Normal and GSU_Quit properties return
        /// these same objects on every read.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly game_state_update_res _unique_GSU_Normal = new _GSU_Normal();
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly game_state_update_res _unique_GSU_Quit = new _GSU_Quit();
        [DebuggerNonUserCode]
        [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static game_state_update_res GSU_Quit
        {
            [DebuggerNonUserCode]
            get
            {
                return game_state_update_res._unique_GSU_Quit;
            }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsGSU_Quit
        {
            [DebuggerNonUserCode]
            get
            {
                // IsGSU_Quit, IsGSU_Change and IsGSU_Normal test the runtime type directly rather
                // than reading Tag.
                return this is _GSU_Quit;
            }
        }

        /// <summary>
        /// Allocates a new case on each call, so two calls with the same game_state give two
        /// distinct objects.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        public static game_state_update_res NewGSU_Change(game_state item)
        {
            return new GSU_Change(item);
        }
        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsGSU_Change
        {
            [DebuggerNonUserCode]
            get
            {
                return this is GSU_Change;
            }
        }
        [DebuggerNonUserCode]
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static game_state_update_res GSU_Normal
        {
            [DebuggerNonUserCode]
            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            get
            {
                return game_state_update_res._unique_GSU_Normal;
            }
        }
        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsGSU_Normal
        {
            [DebuggerNonUserCode]
            get
            {
                return this is _GSU_Normal;
            }
        }
        [DebuggerNonUserCode]
        [CompilationMapping(SourceConstructFlags.SumType)]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int Tag
        {
            [DebuggerNonUserCode]
            get
            {
                // Type tests run Quit first, then Change, with 0 as the fallback; e.g. the object
                // from NewGSU_Change gives 1, and GSU_Normal fails both tests and gives 0.
                return (!(this is _GSU_Quit)) ? ((!(this is GSU_Change)) ? 0 : 1) : 2;
            }
        }

        [DebuggerNonUserCode]
        internal game_state_update_res()
        {
        }

        [SpecialName]
        [DebuggerNonUserCode]
        internal object __DebugDisplay()
        {
            // Formats this value as F# structured %A text through sprintf; the DebuggerDisplay
            // attributes show that text in the debugger.
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<game_state_update_res, string>>(new PrintfFormat<FSharpFunc<game_state_update_res, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
        }
    }
}

namespace Caching
{
    /// <summary>
    /// Holds the shared default mouse_state; the static constructor runs once, before the field is
    /// first read through empty_mouse_state.
    /// </summary>
    internal static class MouseStateDefaults
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly GameState.mouse_state DefaultMouseState;

        static MouseStateDefaults()
        {
            DefaultMouseState = new GameState.mouse_state(0f, 0f, false, false, false, false, false, false);
        }
    }
}
