/*
 * Scales between display and simulation units by a fixed 100. ToDisplayUnits multiplies and
 * ToSimUnits divides, so 2.5 simulation units become 250 display units and convert back to 2.5.
 */
using Microsoft.Xna.Framework;

namespace TestGame.Utility
{
    /// <summary>
    /// Converts between display pixels and simulation metres at one fixed ratio.
    /// </summary>
    public static class ConvertUnits
    {
        /// <summary>
        /// Changing this value rescales every conversion in both directions at once.
        /// </summary>
        private const float DisplayUnitsPerSimUnit = 100f;

        public static float ToDisplayUnits(float simUnits)
        {
            return simUnits * DisplayUnitsPerSimUnit;
        }

        public static Vector2 ToDisplayUnits(Vector2 simUnits)
        {
            return simUnits * DisplayUnitsPerSimUnit;
        }

        public static float ToSimUnits(float displayUnits)
        {
            return displayUnits / DisplayUnitsPerSimUnit;
        }

        public static Vector2 ToSimUnits(Vector2 displayUnits)
        {
            return displayUnits / DisplayUnitsPerSimUnit;
        }
    }
}
