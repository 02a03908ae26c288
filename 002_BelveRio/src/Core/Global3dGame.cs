using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using BelveRio.Core.GameComponents;

namespace BelveRio.Core
{
    /// <summary>
    /// Static game-wide state: the game, its input, screens, screen size and sounds.
    /// </summary>
    public static class Global3dGame
    {
        private static Point screenSize;

        public static Game Game { get; private set; }

        public static GraphicsDevice GraphicsDevice
        {
            get { return Game.GraphicsDevice; }
        }

        public static InputManager Input { get; set; }

        public static ScreenManager ScreenManager { get; set; }

        public static SoundCollection GameSounds { get; set; }

        /// <summary>
        /// The logical screen size; until one is set it is the graphics device's viewport.
        /// </summary>
        public static Point ScreenSize
        {
            get
            {
                if (screenSize == Point.Zero && Game != null && Game.GraphicsDevice != null)
                {
                    return new Point(GraphicsDevice.Viewport.Width, GraphicsDevice.Viewport.Height);
                }
                return screenSize;
            }
            set { screenSize = value; }
        }

        /// <summary>
        /// The screen less 5% at each side: (64, 36, 1152, 648) at 1280x720.
        /// </summary>
        public static Rectangle TitleSafeRect
        {
            get
            {
                Point size = ScreenSize;
                return new Rectangle(size.X / 20, size.Y / 20, size.X - size.X / 10, size.Y - size.Y / 10);
            }
        }

        public static void InitializeGlobals(Game game)
        {
            Game = game;
            Input = new InputManager(game);
        }
    }
}
