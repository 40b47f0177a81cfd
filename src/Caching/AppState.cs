/*
 * Main sets up the whole game at startup. It fixes frame timing at 30 frames per second, builds a
 * fixed-size window holding a double-buffered drawing panel, creates the frame timer, and seeds
 * the shared cells for game state, panel size and pointer input. It then subscribes paint, mouse
 * and tick handlers through F# event wrappers, starts the timer and enters the message loop.
 * Program reads and writes these static fields through its properties, so every field must be
 * assigned before the first event arrives.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using Microsoft.FSharp.Control;

namespace Caching {
  internal static class AppState {
    /// <summary>
    /// Frame length in seconds, 1/30 ≈ 0.0333, passed to the game update as the time step on every
    /// tick.
    /// </summary>
    [DebuggerBrowsable (DebuggerBrowsableState.Never)] internal static float SecondsPerFrameValue;
    /// <summary>
    /// 1000 / 30 = 33.33, which the int cast truncates to 33, so the timer interval is 33 ms while
    /// each update still advances by 1/30 s.
    /// </summary>
    [DebuggerBrowsable (DebuggerBrowsableState.Never)] internal static int MillisecondsPerFrameValue;

    [DebuggerBrowsable (DebuggerBrowsableState.Never)] internal static Form Window;
    [DebuggerBrowsable (DebuggerBrowsableState.Never)] internal static Program.DrawPanel Surface;
    [DebuggerBrowsable (DebuggerBrowsableState.Never)] internal static System.Windows.Forms.Timer Ticker;

    /// <summary>
    /// A ref cell, so the tick handler can replace the whole game state and the painter sees
    /// whichever state the cell holds at paint time.
    /// </summary>
    [DebuggerBrowsable (DebuggerBrowsableState.Never)] internal static FSharpRef<GameState.game_state> GameStateCell;
    [DebuggerBrowsable (DebuggerBrowsableState.Never)] internal static Size PanelSizeValue;
    [DebuggerBrowsable (DebuggerBrowsableState.Never)] internal static Size LastPanelSizeValue;
    /// <summary>
    /// Mouse state with its press and release edges, rebuilt on each tick from the raw cells below.
    /// </summary>
    [DebuggerBrowsable (DebuggerBrowsableState.Never)] internal static FSharpRef<GameState.mouse_state> MouseStateCell;
    /// <summary>
    /// Raw pointer position, written by the mouse handlers between ticks and sampled by the tick.
    /// </summary>
    [DebuggerBrowsable (DebuggerBrowsableState.Never)] internal static FSharpRef<int> MouseXCell, MouseYCell;
    [DebuggerBrowsable (DebuggerBrowsableState.Never)] internal static FSharpRef<bool> LeftButtonCell, RightButtonCell;

    [STAThread]
    public static void Main () {
      SecondsPerFrameValue = 1 / 30.0f;
      MillisecondsPerFrameValue = (int) (1000 / 30.0f);

      // Create game window
      Window = new Form ();
      // Program.MainForm returns Window, so these lines configure the form just created; the field
      // must be assigned first or these calls fail on null.
      Program.MainForm.Width = 640; Program.MainForm.Height = 480;
      Program.MainForm.FormBorderStyle = FormBorderStyle.Fixed3D;
      Program.MainForm.MinimizeBox = false; Program.MainForm.MaximizeBox = false;
      Program.MainForm.Text = "Dare Islands - LD48h #17 - http://www.islands-game.example/";

      Surface = new Program.DrawPanel ();
      // Fill docking makes the panel cover the form's client area, which is the size read further
      // down.
      Program.DrawSurface.Dock = DockStyle.Fill;
      Program.MainForm.Controls.Add (Program.DrawSurface);

      Ticker = new System.Windows.Forms.Timer ();
      Program.FrameTimer.Interval = Program.MillisecondsPerFrame;

      // Both sizes start from the same ClientSize, read after the panel is docked and added.
      PanelSizeValue = Program.DrawSurface.ClientSize;
      LastPanelSizeValue = Program.DrawSurface.ClientSize;
      // The first game state is built for the panel's width and height at startup.
      GameStateCell = new FSharpRef<GameState.game_state> (GameStateGame.new_game (PanelSizeValue.Width, LastPanelSizeValue.Height));
      MouseStateCell = new FSharpRef<GameState.mouse_state> (GameState.empty_mouse_state);
      MouseXCell = new FSharpRef<int> (0); MouseYCell = new FSharpRef<int> (0);
      LeftButtonCell = new FSharpRef<bool> (false); RightButtonCell = new FSharpRef<bool> (false);

      // Subscribes GamePainter to the panel's Paint event; CreateEvent combines the add and remove
      // functions with the factory that wraps the F# callback in a PaintEventHandler.
      CommonExtensions.AddToObservable<PaintEventArgs> (
        RuntimeHelpers.CreateEvent<PaintEventHandler, PaintEventArgs> (new Program.PaintAddHandler (), new Program.PaintRemoveHandler (), new Program.PaintHandlerFactory ()),
        new Program.GamePainter ());

      // Mouse move only records the position, while down and up also set or clear the button
      // flags.
      CommonExtensions.AddToObservable<MouseEventArgs> (
        RuntimeHelpers.CreateEvent<MouseEventHandler, MouseEventArgs> (new Program.MouseMoveAdder (), new Program.MouseMoveRemover (), new Program.MouseMoveHandlerFactory ()),
        new Program.MouseMoveTracker ());
      CommonExtensions.AddToObservable<MouseEventArgs> (
        RuntimeHelpers.CreateEvent<MouseEventHandler, MouseEventArgs> (new Program.MouseDownAdder (), new Program.MouseDownRemover (), new Program.MouseDownHandlerFactory ()),
        new Program.MouseDownStateSetter ());
      CommonExtensions.AddToObservable<MouseEventArgs> (
        RuntimeHelpers.CreateEvent<MouseEventHandler, MouseEventArgs> (new Program.MouseUpAdder (), new Program.MouseUpRemover (), new Program.MouseUpHandlerFactory ()),
        new Program.MouseUpStateSetter ());

      // Each timer tick runs one UpdateFrame.
      CommonExtensions.AddToObservable<EventArgs> (
        RuntimeHelpers.CreateEvent<EventHandler, EventArgs> (new Program.TickAdder (), new Program.TickRemover (), new Program.EventHandlerFactory ()),
        new Program.TickUpdater ());

      // The timer starts only after all state and handlers exist, so the first tick finds them in
      // place.
      Program.FrameTimer.Enabled = true;
      // Blocks until the form closes, which UpdateFrame triggers when the game reports quit.
      Application.Run (Program.MainForm);
    }
  }
}
