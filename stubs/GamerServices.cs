// Stand-in for Xbox LIVE gamer services (Microsoft.Xna.Framework.GamerServices), which MonoGame
// does not have: the component does nothing and the guide answers "unpaid trial, not shown".
namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>Initialize, Update and Dispose come from GameComponent and do nothing here.</summary>
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game) : base(game)
        {
        }
    }

    public static class Guide
    {
        /// <summary>Kept, but it does not change IsTrialMode.</summary>
        public static bool SimulateTrialMode { get; set; }

        /// <summary>True (unpaid) unless a test marks the game purchased.</summary>
        public static bool IsTrialMode { get; set; } = true;

        /// <summary>False unless a test shows the guide.</summary>
        public static bool IsVisible { get; set; }
    }
}
