/*
 * Starts the real window on its own STA thread, then swaps in a scripted screen that records each
 * mouse_state and raises panel mouse events through Control's protected handlers. The recorded
 * states show how moves, presses and releases reach update, and returning GSU_Change and then
 * GSU_Quit checks that the screen is swapped and the window closes.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.FSharp.Core;
using Xunit;

// The program keeps its window and cells in statics and Util.random_gen is shared, so tests run
// one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ProgramTest
{
    static void Raise(string handler, MouseButtons button, int x, int y)
    {
        // OnMouseMove, OnMouseDown and OnMouseUp are protected, so reflection calls them on
        // Program.DrawSurface with a one-click event at (x, y).
        typeof(Control).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic)
            .Invoke(Program.DrawSurface, new object[] { new MouseEventArgs(button, 1, x, y, 0) });
    }

    static GameState.game_state Answering(Func<GameState.mouse_state, GameState.game_state_update_res> update)
    {
        // Draw does nothing, and update ignores dt and passes each mouse_state to the given
        // function.
        return new GameState.game_state(
            FSharpFunc<System.Drawing.Graphics, Unit>.FromConverter(g => null),
            FSharpFunc<float, FSharpFunc<GameState.mouse_state, GameState.game_state_update_res>>.FromConverter(
                dt => FSharpFunc<GameState.mouse_state, GameState.game_state_update_res>.FromConverter(m => update(m))));
    }

    [Fact]
    public void PanelEventsBecomeMouseStatesAndUpdateResultsSwapOrQuit()
    {
        Thread ui = new Thread(() => Caching.AppState.Main());
        ui.SetApartmentState(ApartmentState.STA);
        ui.Start();
        // The screen is swapped only once the frame timer runs, waiting up to 60 seconds for the
        // window to start.
        Assert.True(SpinWait.SpinUntil(() => Program.FrameTimer != null && Program.FrameTimer.Enabled, 60000));

        // Each timer tick hands the scripted screen one mouse_state; it keeps it and raises the
        // panel's next mouse event, which the following tick must report.
        List<GameState.mouse_state> seen = new List<GameState.mouse_state>();
        GameState.game_state quitting = Answering(m => GameState.game_state_update_res.GSU_Quit);
        Program.GameStateRef.contents = Answering(m =>
        {
            seen.Add(m);
            switch (seen.Count)
            {
                case 1: Raise("OnMouseMove", MouseButtons.None, 40, 30); break;
                case 2: Raise("OnMouseDown", MouseButtons.Left, 50, 60); break;
                case 4: Raise("OnMouseUp", MouseButtons.Left, 51, 61); break;
                case 5: Raise("OnMouseDown", MouseButtons.Right, 52, 62); break;
                case 6: Raise("OnMouseUp", MouseButtons.Right, 52, 62); break;
                // The seventh state swaps in quitting, whose first update returns GSU_Quit, so the
                // count stays at seven.
                case 7: return GameState.game_state_update_res.NewGSU_Change(quitting);
            }
            return GameState.game_state_update_res.GSU_Normal;
        });

        Assert.True(ui.Join(30000), "the window closes on GSU_Quit");
        Assert.Equal(7, seen.Count);
        Assert.Same(quitting, Program.GameStateRef.contents);
        // seen[0] is unchecked, as it holds whatever pointer state the window had before the first
        // raised event.
        Assert.Equal(new GameState.mouse_state(40, 30, false, false, false, false, false, false), seen[1]);
        Assert.Equal(new GameState.mouse_state(50, 60, true, true, false, false, false, false), seen[2]);
        // left_pressed lasts one tick while left_down stays set; releases likewise show once, with
        // the position of the up event.
        Assert.Equal(new GameState.mouse_state(50, 60, true, false, false, false, false, false), seen[3]);
        Assert.Equal(new GameState.mouse_state(51, 61, false, false, true, false, false, false), seen[4]);
        Assert.Equal(new GameState.mouse_state(52, 62, false, false, false, true, true, false), seen[5]);
        Assert.Equal(new GameState.mouse_state(52, 62, false, false, false, false, false, true), seen[6]);
    }
}
