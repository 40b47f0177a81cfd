/*
 * Plays whole ticks of the island screen on a 64 x 48 panel, which gives an 8 x 6 fluid grid, and
 * samples the drawn frame to tell sea, land and current apart by colour.
 */
using System.Drawing;
using Microsoft.FSharp.Core;
using Xunit;

public class GameStateGameTest
{
    static Color Play(GameState.game_state game, GameState.mouse_state mouse, int frames, int x, int y)
    {
        for (int k = 0; k < frames; k++)
        {
            // The same mouse state is held for every tick at 1/30 s, and the update results are
            // ignored.
            FSharpFunc<float, GameState.mouse_state>.InvokeFast(game.gs_update, 1 / 30f, mouse);
        }
        using (Bitmap screen = new Bitmap(64, 48))
        {
            using (Graphics g = Graphics.FromImage(screen))
            {
                game.gs_draw.Invoke(g);
            }
            return screen.GetPixel(x, y);
        }
    }

    [Fact]
    public void HeldButtonsRaiseAndWearAwayLandWhileTheCurrentFlows()
    {
        GameState.game_state game = GameStateGame.new_game(64, 48);
        // (20, 20) is the centre of fluid cell (2, 2) and (44, 12) of the open cell (5, 1), where
        // each current line starts.
        Color open = Play(game, GameState.empty_mouse_state, 30, 44, 12);
        // Line colours run from (90, 160, 230) to (230, 245, 255), both with R of at least 90 and
        // B above G, so any speed passes.
        Assert.True(open.R >= 90 && open.B > open.G, "current line " + open);
        Color raised = Play(game, new GameState.mouse_state(20, 20, true, false, false, false, false, false), 30, 20, 20);
        Assert.True(raised.G > raised.B, "land, and no line over its blocked cell " + raised);
        Color worn = Play(game, new GameState.mouse_state(20, 20, false, false, false, true, false, false), 30, 20, 20);
        Assert.True(worn.B > worn.G, "sea " + worn);
    }
}
