/*
 * Static hub through which 2D code reaches the game, the graphics device, content, input, sprite
 * batch, camera, player and physics world; most members pass straight through to Global3dGame.
 * InitGlobals has to run first, because the device, content and input getters read Global3dGame
 * values that it sets up.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using TestGame.Logic;
using Microsoft.Xna.Framework;

using FarseerPhysics.Dynamics;
using Microsoft.Xna.Framework.Input;
namespace BelveRio.Core
{
    public class Global2dGame
    {
        public static int PowerUpCollisionType { get; set; }

        /// <summary>
        /// Initializes Global3dGame before anything reads it. It then creates input, points content
        /// loading at the Content folder, and records the screen size both as the preferred back
        /// buffer and as FullScreenRect.
        /// </summary>
        public static void InitGlobals(Game game, GraphicsDeviceManager graphics, int screenWidth, int screenHeight, bool supportKeyBoard)
        {
            Global3dGame.InitializeGlobals(game);
            Global3dGame.Input = new InputManager(game);
            InputManager.SupportKeyboard = supportKeyBoard;
            InputManager.Initialize();
            Content.RootDirectory = "Content";
            Global3dGame.Game.Content.RootDirectory = "Content";
            graphics.PreferredBackBufferHeight = screenHeight;
            graphics.PreferredBackBufferWidth = screenWidth;
            FullScreenRect = new Rectangle(0, 0, screenWidth, screenHeight);
        }
        public static Microsoft.Xna.Framework.Rectangle FullScreenRect { get; private set; }
        public static Rectangle TitleSafeRect
        {
            // Reads the current viewport on every call, so it follows later viewport changes.
            get { return GraphicsDevice.Viewport.TitleSafeArea; }
        }
        public static Camera2D Camera { get; set; }
        /// <summary>
        /// Created on first access with a gravity of 10 along +Y, which points down the screen in
        /// XNA coordinates, and reused after that.
        /// </summary>
        public static World PhysicsSystem
        {
            get
            {
                if (_physicsSystem == null)
                {

                    _physicsSystem = new World(new Vector2(0, 10f));
                    _physicsSystem.Enabled = true;

                }
                return _physicsSystem;
            }
        }
        public static SpriteBatch SpriteBatch { get; set; }

        public static MovableCharacter Player { get; set; }
        public static GraphicsDevice GraphicsDevice
        {
            get
            {
                return Global3dGame.GraphicsDevice;
            }
        }

        public static Game Game
        {
            get { return Global3dGame.Game; }
        }
        public static ContentManager Content
        {
            get
            {
                return Global3dGame.Game.Content;
            }
        }
        public static InputManager InputManager
        {
            get { return Global3dGame.Input; }
        }

        public static IInputChecker Input
        {
            get
            {
                return Global3dGame.Input.InputChecker;
            }
        }
        static World _physicsSystem = null;
    }
}
