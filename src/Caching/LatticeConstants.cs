/*
 * Builds, once and in the static constructor, the nine-entry direction table that Fluid.lbm_data
 * returns.
 */
using System.Diagnostics;

namespace Caching
{
    internal static class LatticeConstants
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly Fluid.lbm_data_t[] Directions;

        static LatticeConstants()
        {
            // The fourth argument names the reversed direction, e.g. entry 1 (1, 0) pairs with 3
            // (-1, 0). The last two are -1 except on diagonals, where they name the entries
            // mirrored in x and in y, e.g. 5 (1, 1) gives 6 (-1, 1) and 8 (1, -1).
            Directions = new Fluid.lbm_data_t[]
              {
                new Fluid.lbm_data_t(4f / 9f, 0, 0, 0, -1, -1),
                new Fluid.lbm_data_t(1f / 9f, 1, 0, 3, -1, -1),
                new Fluid.lbm_data_t(1f / 9f, 0, 1, 4, -1, -1),
                new Fluid.lbm_data_t(1f / 9f, -1, 0, 1, -1, -1),
                new Fluid.lbm_data_t(1f / 9f, 0, -1, 2, -1, -1),
                new Fluid.lbm_data_t(1f / 36f, 1, 1, 7, 6, 8),
                new Fluid.lbm_data_t(1f / 36f, -1, 1, 8, 5, 7),
                new Fluid.lbm_data_t(1f / 36f, -1, -1, 5, 8, 6),
                new Fluid.lbm_data_t(1f / 36f, 1, -1, 6, 7, 5)
              };
        }
    }
}
