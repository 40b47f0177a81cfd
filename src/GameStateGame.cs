using System;
using System.Drawing;
using Microsoft.FSharp.Core;


/// <summary>
/// The playing screen: the player raises and lowers islands with the mouse, and the current flows
/// around them.
/// </summary>
[CompilationMapping(SourceConstructFlags.Module)]
public static class GameStateGame
{
    /// <summary>
    /// Side of one fluid cell in pixels; the current runs on this coarser grid.
    /// </summary>
    internal const int cell_size = 8;

    /// <summary>
    /// The rightward speed that Fluid.CollideCell gives the left column; a line this fast is drawn
    /// one cell long.
    /// </summary>
    internal const float inflow_speed = 0.1f;

    // Each tick a held button makes brush_amount additions of brush_strength within brush_radius
    // pixels, so about a second of holding saturates the centre of an island.
    internal const int brush_amount = 1000;
    internal const float brush_radius = 40f;
    internal const float brush_strength = 0.1f;

    /// <summary>
    /// Puts one fluid cell at rest with density 1; idx9 is the cell's first float.
    /// </summary>
    internal static void set_at_rest(float[] data, int idx9)
    {
        for (int dir = 0; dir < 9; dir++)
        {
            data[idx9 + dir] = Fluid.lbm_data[dir].weight;
        }
    }

    /// <summary>
    /// Creates the screen for a panel of width x height pixels: a sea of one island cell per pixel,
    /// and a current at rest on a grid of cell_size squares that covers the whole panel.
    /// </summary>
    public static GameState.game_state new_game(int width, int height)
    {
        Islands.field islands = new Islands.field(width, height, new float[width * height], new Bitmap(width, height));
        Islands.clear(islands);
        int fluidWidth = (width + cell_size - 1) / cell_size;
        int fluidHeight = (height + cell_size - 1) / cell_size;
        float[] current = new float[fluidWidth * fluidHeight * 9];
        for (int cell = 0; cell < fluidWidth * fluidHeight; cell++)
        {
            set_at_rest(current, cell * 9);
        }
        FSharpRef<Fluid.@field> fluid = new FSharpRef<Fluid.@field>(new Fluid.@field(current, new float[current.Length], new bool[fluidWidth * fluidHeight], fluidWidth, fluidHeight));
        return new GameState.game_state(new GameDrawer(islands, fluid), new GameUpdater(islands, fluid));
    }

    /// <summary>
    /// Draws the islands, then a short line per open fluid cell along its velocity, lighter when
    /// faster.
    /// </summary>
    [Serializable]
    internal class GameDrawer : FSharpFunc<Graphics, Unit>
    {
        public Islands.field islands;
        public FSharpRef<Fluid.@field> fluid;

        internal GameDrawer(Islands.field islands, FSharpRef<Fluid.@field> fluid)
        {
            this.islands = islands;
            this.fluid = fluid;
        }

        public override Unit Invoke(Graphics g)
        {
            g.DrawImage(this.islands.field_bitmap, 0, 0, this.islands.field_w, this.islands.field_h);
            Fluid.@field fld = this.fluid.contents;
            float scale = cell_size / inflow_speed;
            using (Pen pen = new Pen(Color.White))
            {
                for (int j = 0; j < fld.field_h; j++)
                {
                    for (int i = 0; i < fld.field_w; i++)
                    {
                        if (!Fluid.get_blocked(fld, i, j))
                        {
                            Tuple<float, float> velocity = Fluid.get_velocity(fld, i, j);
                            float speed = (float)Math.Sqrt(velocity.Item1 * velocity.Item1 + velocity.Item2 * velocity.Item2);
                            pen.Color = Util.lerp_color(Color.FromArgb(90, 160, 230), Color.FromArgb(230, 245, 255), Math.Min(speed / inflow_speed, 1f));
                            float centreX = i * cell_size + cell_size / 2f;
                            float centreY = j * cell_size + cell_size / 2f;
                            g.DrawLine(pen, centreX, centreY, centreX + velocity.Item1 * scale, centreY + velocity.Item2 * scale);
                        }
                    }
                }
            }
            return null;
        }
    }

    /// <summary>
    /// One tick: the held buttons raise or lower land at the pointer, land blocks the fluid cells it
    /// fills, the left column is fed at rest, and the current steps once.
    /// </summary>
    [Serializable]
    internal class GameUpdater : OptimizedClosures.FSharpFunc<float, GameState.mouse_state, GameState.game_state_update_res>
    {
        public Islands.field islands;
        public FSharpRef<Fluid.@field> fluid;

        internal GameUpdater(Islands.field islands, FSharpRef<Fluid.@field> fluid)
        {
            this.islands = islands;
            this.fluid = fluid;
        }

        public override GameState.game_state_update_res Invoke(float dt, GameState.mouse_state mouse)
        {
            int x = (int)mouse.mouse_x;
            int y = (int)mouse.mouse_y;
            if (mouse.mouse_left_down)
            {
                Islands.random_add(this.islands, x, y, brush_amount, brush_radius, brush_strength);
            }
            if (mouse.mouse_right_down)
            {
                Islands.random_add(this.islands, x, y, brush_amount, brush_radius, -brush_strength);
            }
            Fluid.@field fld = this.fluid.contents;
            for (int j = 0; j < fld.field_h; j++)
            {
                for (int i = 0; i < fld.field_w; i++)
                {
                    Fluid.set_blocked(fld, i, j, Islands.is_full(this.islands, i * cell_size, j * cell_size, cell_size, cell_size));
                }
                // Collision decays the current's mass, so the left column is refilled each tick.
                set_at_rest(fld.field_data_cur, j * fld.field_w * 9);
            }
            this.fluid.contents = Fluid.update(fld);
            return GameState.game_state_update_res.GSU_Normal;
        }
    }
}
