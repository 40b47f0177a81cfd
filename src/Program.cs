/*
 * Exposes AppState's fields as properties and holds the per-frame logic and the event plumbing. On
 * each tick, UpdateFrame turns the raw pointer cells into a mouse_state with press and release
 * edges, runs the current game state's update with the fixed time step, swaps in a changed state
 * or closes the window on quit, then invalidates the panel so Paint draws the current state. Mouse
 * handlers only write the raw cells, so input is sampled once per tick. The nested classes come in
 * groups per event: an adder and remover that attach a delegate, a forwarder and factory that turn
 * an F# callback into the WinForms delegate, and a handler that does the work.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.FSharp.Core;

[CompilationMapping(SourceConstructFlags.Module)]
public static partial class Program
{
  /// <summary>
  /// These properties only return what Main stored in AppState, so read before Main runs they give
  /// null or zero.
  /// </summary>
  [CompilationMapping(SourceConstructFlags.Value)]
  public static float SecondsPerFrame
  {
    get
    {
      return Caching.AppState.SecondsPerFrameValue;
    }
  }

  [CompilationMapping(SourceConstructFlags.Value)]
  public static int MillisecondsPerFrame
  {
    get
    {
      return Caching.AppState.MillisecondsPerFrameValue;
    }
  }

  [CompilationMapping(SourceConstructFlags.Value)]
  internal static Form MainForm
  {
    get
    {
      return Caching.AppState.Window;
    }
  }

  [CompilationMapping(SourceConstructFlags.Value)]
  internal static Program.DrawPanel DrawSurface
  {
    get
    {
      return Caching.AppState.Surface;
    }
  }

  [CompilationMapping(SourceConstructFlags.Value)]
  internal static System.Windows.Forms.Timer FrameTimer
  {
    get
    {
      return Caching.AppState.Ticker;
    }
  }

  [CompilationMapping(SourceConstructFlags.Value)]
  internal static FSharpRef<GameState.game_state> GameStateRef
  {
    get
    {
      return Caching.AppState.GameStateCell;
    }
  }

  /// <summary>
  /// PanelSize and LastPanelSize also have setters that write straight through to AppState.
  /// </summary>
  [CompilationMapping(SourceConstructFlags.Value)]
  internal static Size PanelSize
  {
    get
    {
      return Caching.AppState.PanelSizeValue;
    }

    set
    {
      Caching.AppState.PanelSizeValue = value;
    }
  }

  [CompilationMapping(SourceConstructFlags.Value)]
  internal static Size LastPanelSize
  {
    get
    {
      return Caching.AppState.LastPanelSizeValue;
    }

    set
    {
      Caching.AppState.LastPanelSizeValue = value;
    }
  }

  /// <summary>
  /// Between ticks this cell holds the previous tick's mouse_state, which UpdateFrame compares
  /// against to find edges.
  /// </summary>
  [CompilationMapping(SourceConstructFlags.Value)]
  internal static FSharpRef<GameState.mouse_state> MouseStateRef
  {
    get
    {
      return Caching.AppState.MouseStateCell;
    }
  }

  [CompilationMapping(SourceConstructFlags.Value)]
  internal static FSharpRef<int> MouseX
  {
    get
    {
      return Caching.AppState.MouseXCell;
    }
  }

  [CompilationMapping(SourceConstructFlags.Value)]
  internal static FSharpRef<int> MouseY
  {
    get
    {
      return Caching.AppState.MouseYCell;
    }
  }

  [CompilationMapping(SourceConstructFlags.Value)]
  internal static FSharpRef<bool> LeftButtonDown
  {
    get
    {
      return Caching.AppState.LeftButtonCell;
    }
  }

  [CompilationMapping(SourceConstructFlags.Value)]
  internal static FSharpRef<bool> RightButtonDown
  {
    get
    {
      return Caching.AppState.RightButtonCell;
    }
  }

  /// <summary>
  /// Runs one frame: samples input, advances the game, then requests a repaint.
  /// </summary>
  internal static void UpdateFrame()
  {
    FSharpRef<GameState.mouse_state> mouseRef = Program.MouseStateRef;
    // The previous state must be read before the cell is overwritten, since its button flags are
    // the baseline for the edges.
    GameState.mouse_state previous = mouseRef.contents;
    bool leftDown = Program.LeftButtonDown.contents;
    bool rightDown = Program.RightButtonDown.contents;
    // Example for the left button: pressed since the last tick gives down true, pressed true,
    // released false; still held next tick gives pressed false; after release, down false and
    // released true. A press and release both between two ticks leave the flag false and produce
    // no edge.
    mouseRef.contents = new GameState.mouse_state(
      Program.MouseX.contents, Program.MouseY.contents,
      leftDown, leftDown && !previous.mouse_left_down, !leftDown && previous.mouse_left_down,
      rightDown, rightDown && !previous.mouse_right_down, !rightDown && previous.mouse_right_down);
    // InvokeFast applies the curried gs_update to both arguments at once, passing the mouse state
    // just stored.
    GameState.game_state_update_res result = FSharpFunc<float, GameState.mouse_state>.InvokeFast<GameState.game_state_update_res>(Program.GameStateRef.contents.gs_update, Program.SecondsPerFrame, Program.MouseStateRef.contents);
    // A result that is neither GSU_Change nor _GSU_Quit leaves the state unchanged, and only the
    // repaint follows.
    if (result is GameState.game_state_update_res.GSU_Change)
    {
      Program.GameStateRef.contents = ((GameState.game_state_update_res.GSU_Change)result).item;
    }
    else if (result is GameState.game_state_update_res._GSU_Quit)
    {
      // Closing the main form ends Application.Run in Main; the Invalidate below still runs on
      // this tick.
      Program.MainForm.Close();
    }
    // Invalidate only queues a repaint; GamePainter then draws the state held at that moment.
    Program.DrawSurface.Invalidate();
  }

  /// <summary>
  /// Copies the event's position into the pointer cells that UpdateFrame samples.
  /// </summary>
  internal static void UpdateMousePosition(MouseEventArgs e)
  {
    Program.MouseX.contents = e.X;
    Program.MouseY.contents = e.Y;
  }

  [Serializable]
  [CompilationMapping(SourceConstructFlags.ObjectType)]
  public class DrawPanel : Panel
  {
    /// <summary>
    /// Double buffering makes Paint draw into an off-screen buffer that is shown in one step.
    /// </summary>
    public DrawPanel()
    {
      this.DoubleBuffered = true;
    }
  }

  /// <summary>
  /// Add function handed to CreateEvent; attaches the delegate built by PaintHandlerFactory to the
  /// panel's Paint event. It returns null because F# represents the Unit value as null.
  /// </summary>
  [Serializable]
  internal class PaintAddHandler : FSharpFunc<PaintEventHandler, Unit>
  {
    internal PaintAddHandler()
    {
    }

    public override Unit Invoke(PaintEventHandler eventDelegate)
    {
      Program.DrawSurface.Paint += eventDelegate;
      return null;
    }
  }

  /// <summary>
  /// Remove function for the same subscription, detaching the delegate from Paint.
  /// </summary>
  [Serializable]
  internal class PaintRemoveHandler : FSharpFunc<PaintEventHandler, Unit>
  {
    internal PaintRemoveHandler()
    {
    }

    public override Unit Invoke(PaintEventHandler eventDelegate)
    {
      Program.DrawSurface.Paint -= eventDelegate;
      return null;
    }
  }

  /// <summary>
  /// Holds a curried F# callback and exposes a method with PaintEventHandler's signature, so each
  /// delegate the factory builds has its own forwarder.
  /// </summary>
  [CompilerGenerated]
  [StructLayout(LayoutKind.Auto)]
  [Serializable]
  [CompilationMapping(SourceConstructFlags.Closure)]
  internal sealed class PaintEventForwarder
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpFunc<object, FSharpFunc<PaintEventArgs, Unit>> callback;

    public PaintEventForwarder(FSharpFunc<object, FSharpFunc<PaintEventArgs, Unit>> callback)
    {
      this.callback = callback;
    }

    internal void Invoke(object sender, PaintEventArgs e)
    {
      // InvokeFast applies sender and event arguments to the curried callback in one call.
      FSharpFunc<object, PaintEventArgs>.InvokeFast<Unit>(this.callback, sender, e);
    }
  }

  /// <summary>
  /// Factory passed to CreateEvent that turns the F# callback into a PaintEventHandler through a
  /// new forwarder.
  /// </summary>
  [Serializable]
  internal class PaintHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<PaintEventArgs, Unit>>, PaintEventHandler>
  {
    internal PaintHandlerFactory()
    {
    }

    public override PaintEventHandler Invoke(FSharpFunc<object, FSharpFunc<PaintEventArgs, Unit>> callback)
    {
      return new PaintEventHandler((new Program.PaintEventForwarder(callback)).Invoke);
    }
  }

  /// <summary>
  /// Draws with whatever state GameStateRef holds at paint time, so a state swapped in by
  /// UpdateFrame shows on the next paint.
  /// </summary>
  [Serializable]
  internal class GamePainter : FSharpFunc<PaintEventArgs, Unit>
  {
    internal GamePainter()
    {
    }

    public override Unit Invoke(PaintEventArgs e)
    {
      // The game state's draw function receives the panel's Graphics for this paint only.
      return Program.GameStateRef.contents.gs_draw.Invoke(e.Graphics);
    }
  }

  /// <summary>
  /// MouseMove group follows the same add, remove, forwarder and factory pattern as the Paint
  /// group.
  /// </summary>
  [Serializable]
  internal class MouseMoveAdder : FSharpFunc<MouseEventHandler, Unit>
  {
    internal MouseMoveAdder()
    {
    }

    public override Unit Invoke(MouseEventHandler eventDelegate)
    {
      Program.DrawSurface.MouseMove += eventDelegate;
      return null;
    }
  }

  [Serializable]
  internal class MouseMoveRemover : FSharpFunc<MouseEventHandler, Unit>
  {
    internal MouseMoveRemover()
    {
    }

    public override Unit Invoke(MouseEventHandler eventDelegate)
    {
      Program.DrawSurface.MouseMove -= eventDelegate;
      return null;
    }
  }

  [CompilerGenerated]
  [StructLayout(LayoutKind.Auto)]
  [Serializable]
  [CompilationMapping(SourceConstructFlags.Closure)]
  internal sealed class MouseMoveForwarder
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpFunc<object, FSharpFunc<MouseEventArgs, Unit>> callback;

    public MouseMoveForwarder(FSharpFunc<object, FSharpFunc<MouseEventArgs, Unit>> callback)
    {
      this.callback = callback;
    }

    internal void Invoke(object sender, MouseEventArgs e)
    {
      FSharpFunc<object, MouseEventArgs>.InvokeFast<Unit>(this.callback, sender, e);
    }
  }

  [Serializable]
  internal class MouseMoveHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<MouseEventArgs, Unit>>, MouseEventHandler>
  {
    internal MouseMoveHandlerFactory()
    {
    }

    public override MouseEventHandler Invoke(FSharpFunc<object, FSharpFunc<MouseEventArgs, Unit>> callback)
    {
      return new MouseEventHandler((new Program.MouseMoveForwarder(callback)).Invoke);
    }
  }

  /// <summary>
  /// Records only the pointer position; button flags stay as they are.
  /// </summary>
  [Serializable]
  internal class MouseMoveTracker : FSharpFunc<MouseEventArgs, Unit>
  {
    internal MouseMoveTracker()
    {
    }

    public override Unit Invoke(MouseEventArgs e)
    {
      Program.UpdateMousePosition(e);
      return null;
    }
  }

  /// <summary>
  /// MouseDown group, same pattern as above.
  /// </summary>
  [Serializable]
  internal class MouseDownAdder : FSharpFunc<MouseEventHandler, Unit>
  {
    internal MouseDownAdder()
    {
    }

    public override Unit Invoke(MouseEventHandler eventDelegate)
    {
      Program.DrawSurface.MouseDown += eventDelegate;
      return null;
    }
  }

  [Serializable]
  internal class MouseDownRemover : FSharpFunc<MouseEventHandler, Unit>
  {
    internal MouseDownRemover()
    {
    }

    public override Unit Invoke(MouseEventHandler eventDelegate)
    {
      Program.DrawSurface.MouseDown -= eventDelegate;
      return null;
    }
  }

  [CompilerGenerated]
  [StructLayout(LayoutKind.Auto)]
  [Serializable]
  [CompilationMapping(SourceConstructFlags.Closure)]
  internal sealed class MouseDownForwarder
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpFunc<object, FSharpFunc<MouseEventArgs, Unit>> callback;

    public MouseDownForwarder(FSharpFunc<object, FSharpFunc<MouseEventArgs, Unit>> callback)
    {
      this.callback = callback;
    }

    internal void Invoke(object sender, MouseEventArgs e)
    {
      FSharpFunc<object, MouseEventArgs>.InvokeFast<Unit>(this.callback, sender, e);
    }
  }

  [Serializable]
  internal class MouseDownHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<MouseEventArgs, Unit>>, MouseEventHandler>
  {
    internal MouseDownHandlerFactory()
    {
    }

    public override MouseEventHandler Invoke(FSharpFunc<object, FSharpFunc<MouseEventArgs, Unit>> callback)
    {
      return new MouseEventHandler((new Program.MouseDownForwarder(callback)).Invoke);
    }
  }

  /// <summary>
  /// Updates the position too, so a click without prior movement still reports where it happened.
  /// </summary>
  [Serializable]
  internal class MouseDownStateSetter : FSharpFunc<MouseEventArgs, Unit>
  {
    internal MouseDownStateSetter()
    {
    }

    public override Unit Invoke(MouseEventArgs e)
    {
      Program.UpdateMousePosition(e);
      // The two checks are independent; a button value other than Left or Right changes only the
      // position.
      if (e.Button == MouseButtons.Left)
      {
        Program.LeftButtonDown.contents = true;
      }
      if (e.Button == MouseButtons.Right)
      {
        Program.RightButtonDown.contents = true;
      }
      return null;
    }
  }

  /// <summary>
  /// MouseUp group, same pattern as above.
  /// </summary>
  [Serializable]
  internal class MouseUpAdder : FSharpFunc<MouseEventHandler, Unit>
  {
    internal MouseUpAdder()
    {
    }

    public override Unit Invoke(MouseEventHandler eventDelegate)
    {
      Program.DrawSurface.MouseUp += eventDelegate;
      return null;
    }
  }

  [Serializable]
  internal class MouseUpRemover : FSharpFunc<MouseEventHandler, Unit>
  {
    internal MouseUpRemover()
    {
    }

    public override Unit Invoke(MouseEventHandler eventDelegate)
    {
      Program.DrawSurface.MouseUp -= eventDelegate;
      return null;
    }
  }

  [CompilerGenerated]
  [StructLayout(LayoutKind.Auto)]
  [Serializable]
  [CompilationMapping(SourceConstructFlags.Closure)]
  internal sealed class MouseUpForwarder
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpFunc<object, FSharpFunc<MouseEventArgs, Unit>> callback;

    public MouseUpForwarder(FSharpFunc<object, FSharpFunc<MouseEventArgs, Unit>> callback)
    {
      this.callback = callback;
    }

    internal void Invoke(object sender, MouseEventArgs e)
    {
      FSharpFunc<object, MouseEventArgs>.InvokeFast<Unit>(this.callback, sender, e);
    }
  }

  [Serializable]
  internal class MouseUpHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<MouseEventArgs, Unit>>, MouseEventHandler>
  {
    internal MouseUpHandlerFactory()
    {
    }

    public override MouseEventHandler Invoke(FSharpFunc<object, FSharpFunc<MouseEventArgs, Unit>> callback)
    {
      return new MouseEventHandler((new Program.MouseUpForwarder(callback)).Invoke);
    }
  }

  /// <summary>
  /// Clears the button flag; UpdateFrame reads false after a previous true as a release.
  /// </summary>
  [Serializable]
  internal class MouseUpStateSetter : FSharpFunc<MouseEventArgs, Unit>
  {
    internal MouseUpStateSetter()
    {
    }

    public override Unit Invoke(MouseEventArgs e)
    {
      Program.UpdateMousePosition(e);
      if (e.Button == MouseButtons.Left)
      {
        Program.LeftButtonDown.contents = false;
      }
      if (e.Button == MouseButtons.Right)
      {
        Program.RightButtonDown.contents = false;
      }
      return null;
    }
  }

  /// <summary>
  /// Attaches to the Windows Forms timer's Tick, which is raised on the UI thread, so UpdateFrame
  /// never runs at the same time as the mouse or paint handlers.
  /// </summary>
  [Serializable]
  internal class TickAdder : FSharpFunc<EventHandler, Unit>
  {
    internal TickAdder()
    {
    }

    public override Unit Invoke(EventHandler eventDelegate)
    {
      Program.FrameTimer.Tick += eventDelegate;
      return null;
    }
  }

  /// <summary>
  /// Detaches the tick delegate when the subscription is removed.
  /// </summary>
  [Serializable]
  internal class TickRemover : FSharpFunc<EventHandler, Unit>
  {
    internal TickRemover()
    {
    }

    public override Unit Invoke(EventHandler eventDelegate)
    {
      Program.FrameTimer.Tick -= eventDelegate;
      return null;
    }
  }

  /// <summary>
  /// Same forwarder shape as the others, for plain EventHandler events such as the timer's Tick.
  /// </summary>
  [CompilerGenerated]
  [StructLayout(LayoutKind.Auto)]
  [Serializable]
  [CompilationMapping(SourceConstructFlags.Closure)]
  internal sealed class EventForwarder
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback;

    public EventForwarder(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback)
    {
      this.callback = callback;
    }

    internal void Invoke(object sender, EventArgs e)
    {
      FSharpFunc<object, EventArgs>.InvokeFast<Unit>(this.callback, sender, e);
    }
  }

  /// <summary>
  /// Factory passed to CreateEvent that builds an EventHandler around a new EventForwarder.
  /// </summary>
  [Serializable]
  internal class EventHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<EventArgs, Unit>>, EventHandler>
  {
    internal EventHandlerFactory()
    {
    }

    public override EventHandler Invoke(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback)
    {
      return new EventHandler((new Program.EventForwarder(callback)).Invoke);
    }
  }

  /// <summary>
  /// Runs exactly one UpdateFrame per timer tick.
  /// </summary>
  [Serializable]
  internal class TickUpdater : FSharpFunc<EventArgs, Unit>
  {
    internal TickUpdater()
    {
    }

    public override Unit Invoke(EventArgs args)
    {
      Program.UpdateFrame();
      return null;
    }
  }
}
