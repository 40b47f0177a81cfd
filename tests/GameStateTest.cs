/*
 * Checks that mouse_state compares field by field in declaration order, and that its two equality
 * paths treat NaN differently.
 */
using Microsoft.FSharp.Core;
using Xunit;

public class GameStateTest
{
    static GameState.mouse_state Mouse(float x, float y, bool leftPressed = false, bool rightReleased = false)
    {
        // Only the fourth and last fields vary here; ProgramTest shows them to be left-pressed and
        // right-released.
        return new GameState.mouse_state(x, y, false, leftPressed, false, false, false, rightReleased);
    }

    [Fact]
    public void MouseStateOrderingSettlesTiesOnLaterFields()
    {
        Assert.True(Mouse(1, 2).CompareTo(Mouse(1, 3)) < 0);
        Assert.True(Mouse(1, 2, leftPressed: true).CompareTo(Mouse(1, 2)) > 0);
        Assert.True(Mouse(1, 2).CompareTo((object)Mouse(1, 2, rightReleased: true), LanguagePrimitives.GenericComparer) < 0);
        // y is compared before the flags, so 3 against 2 decides despite the two true flags.
        Assert.True(Mouse(1, 3).CompareTo((object)Mouse(1, 2, true, true), LanguagePrimitives.GenericComparer) > 0);
        Assert.Equal(0, Mouse(1, 2, true).CompareTo(Mouse(1, 2, true)));
    }

    [Fact]
    public void TypedEqualityCountsNaNCoordinatesEqualAndUntypedDoesNot()
    {
        GameState.mouse_state lost = Mouse(float.NaN, 2);
        Assert.True(lost.Equals(Mouse(float.NaN, 2)));
        Assert.False(lost.Equals((object)Mouse(float.NaN, 2), LanguagePrimitives.GenericEqualityComparer));
        // Only right-released differs, and that alone breaks equality.
        Assert.False(lost.Equals(Mouse(float.NaN, 2, rightReleased: true)));
    }
}
