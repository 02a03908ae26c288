using Microsoft.Xna.Framework;

namespace BelveRio.Core.GameComponents
{
    /// <summary>
    /// A screen the ScreenManager shows, updates and draws, one at a time.
    /// </summary>
    public class GameScreenBase : DrawableGameComponent
    {
        public GameScreenBase(Game game, string name)
            : base(game)
        {
            Name = name;
            FadeOnShow = true;
        }

        public string Name { get; set; }

        /// <summary>
        /// When true, showing the screen fades it in from the manager's FadeColor.
        /// </summary>
        public bool FadeOnShow { get; set; }

        public bool IsInitialized { get; private set; }

        public override void Initialize()
        {
            IsInitialized = true;
            base.Initialize();
        }

        public virtual void OnScreenActivating()
        {
        }

        public virtual void OnScreenActivated()
        {
        }

        public virtual void OnScreenDeActivating()
        {
        }

        public virtual void OnScreenDeActivated()
        {
        }
    }

    /// <summary>
    /// A screen that plays a level.
    /// </summary>
    public abstract class PlayableGameScreenBase : GameScreenBase
    {
        protected PlayableGameScreenBase(Game game, string name)
            : base(game, name)
        {
        }
    }
}
