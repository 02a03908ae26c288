using Microsoft.Xna.Framework.GamerServices;

namespace BelveRio.Core
{
    /// <summary>
    /// What the system guide says about the game: whether it covers the game, and trial mode.
    /// </summary>
    public static class GuideUtility
    {
        public static bool IsXboxOnly { get; set; }

        public static bool IsGameInterupted
        {
            get { return Guide.IsVisible; }
        }

        public static bool IsTrialMode()
        {
            return Guide.IsTrialMode;
        }
    }
}
