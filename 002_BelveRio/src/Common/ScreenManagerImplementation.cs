/*
 * Game subclass that sets up the global state, graphics settings and screen manager, and pauses
 * audio while the system guide covers the game. The constructor initialises the globals first,
 * hooks the controller events and fixes the screen size. It then builds the screen list through
 * the virtual CreateGameScreens and hands the screen manager the 3D scene and loading screen from
 * virtual properties. Each frame, Update pumps gamer services, and Draw either blanks the screen
 * during guide interruptions or draws the components, with the justVisible flag pairing one pause
 * with one resume.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using BelveRio.Core.GameComponents;
using BelveRio.Core;


namespace BelveRio.Common
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class ScreenManagerImplementation : Game
    {
        #region Constants
        /// <summary>
        /// A newline plus spaces that indents the second line of the controller messages.
        /// </summary>
        private const string centerSpacing = "\n        ";
        private const string MESSAGE_CONTROLLER_FIRST_TIME = "Please reconnect controller" + centerSpacing + "and press START";
        private const string MESSAGE_CONTROLLER_RECONNECT = "Please reconnect controller {0}" + centerSpacing + "and press START";
        private static readonly string CreditsScreenName = "credits"; 

        #endregion
        #region Compiler Warnings
#pragma warning disable 0169
        private MessageDispatcher imagePreloader;

        private ContentInfo<Song> songPreloader;
#pragma warning restore 0169
        #endregion
        private GamerServicesComponent gamerServices;
        private bool isWaitingForGuideToClose = false;
        private KeyState ks1 = KeyState.Up;

        private string controllerMessage = string.Empty;
        private bool hasRemovedIntroScreens = false;
        #region Game Screen loading
        /// <summary>
        /// Suggestion: Override this to return a screen for Playable3DScreen
        /// </summary>
        public virtual IAsynchLoadableGameScreen Game3dScene
        {
            get { return null; }
        }
        /// <summary>
        /// Returns the page built by CreateGameScreens, so it is null until that method has run, or
        /// if an override of it skips the base call.
        /// </summary>
        public virtual GameScreenLoadingPage LoadingScreen
        {
            get { return loadPage; }
        }
        #endregion

        private GameScreenLoadingPage loadPage;
        protected GraphicsDeviceManager graphics;

        private SpriteBatch controllerMessageSpriteBatch;
        private ContentInfo<Texture2D> controllerPrompt;
        private Rectangle controllerPromptRect;
        private bool showControllerPrompt = false;
        private int checkGuide = 0;
        /// <summary>
        /// True while no guide pause is in effect; HandleGuideVisible clears it when it pauses
        /// audio, and HandleGuideClosed sets it again when it resumes.
        /// </summary>
        private bool justVisible = true;
        
        public ScreenManagerImplementation()
        {
            // Runs before any use of Global3dGame members below.
            Global3dGame.InitializeGlobals(this);
            gamerServices = new GamerServicesComponent(this);
            // Initialised here but not added to Components in this class, so Update has to drive
            // it by hand.
            this.gamerServices.Initialize();

            Global3dGame.Input.ControllerConnected += new EventHandler(this.InputChecker_ControllerConnected);
            Global3dGame.Input.ControllerDisconnected += new EventHandler(this.InputChecker_ControllerDisconnected);
            Global3dGame.Input.SupportKeyboard = true; 
            // Sets Global3dGame.ScreenSize, so anything built after this point that reads the
            // screen size depends on this call coming first.
            SetGraphicsAndScreenSettings(false);

            Content.RootDirectory = "Content";
            // CreateGameScreens is a virtual call from the constructor, so a derived override runs
            // before the derived constructor body; it also assigns loadPage, which the
            // LoadingScreen read two lines below depends on.
            Global3dGame.ScreenManager = new ScreenManager(CreateGameScreens());
            // Both properties are virtual; the base Game3dScene returns null unless it is
            // overridden.
            Global3dGame.ScreenManager.Playable3DScreen = Game3dScene;
            Global3dGame.ScreenManager.Playable3DScreenLoadingScreen = LoadingScreen;
            Components.Add(Global3dGame.ScreenManager);
        }
        #region Startup
        protected override void Initialize()
        {
            this.controllerMessageSpriteBatch = new SpriteBatch(this.graphics.GraphicsDevice);
            base.Initialize();
        }

        protected virtual void SetGraphicsAndScreenSettings(bool isFullScreen)
        {
            graphics = new GraphicsDeviceManager(this);
            // ScreenSize stays 1280x720 even when full screen raises the back buffer to 1920x1080,
            // so anything sized from ScreenSize keeps the 1280x720 size.
            Global3dGame.ScreenSize = new Point(1280, 720);
            graphics.PreferredBackBufferHeight = Global3dGame.ScreenSize.Y;
            graphics.PreferredBackBufferWidth = Global3dGame.ScreenSize.X;
            graphics.SynchronizeWithVerticalRetrace = true;
            graphics.PreferMultiSampling = true;
            graphics.IsFullScreen = isFullScreen;
            if (isFullScreen)
            {
                graphics.PreferredBackBufferHeight = 1080;
                graphics.PreferredBackBufferWidth = 1920;
            }
        }

        protected virtual GameScreenBase[] CreateGameScreens()
        {
            // Loading
            loadPage = new GameScreenLoadingPage(Global3dGame.ScreenManager, "LoadingScreen",
                            "textures/palmLeaf_Single",
                            "textures/loadingSprite",
                            "fonts/loadingArial");
            loadPage.Name = "LoadingPage";

            return new GameScreenBase[] 
            {
                loadPage
            };
        }
        #endregion
        #region Shutdown
        protected override void UnloadContent()
        {
            if (Global3dGame.GameSounds != null && Global3dGame.GameSounds.hasInitialized)
                Global3dGame.GameSounds.Dispose();

            if (gamerServices != null)
                gamerServices.Dispose();

            Content.Unload();
            base.UnloadContent();
        }
        #endregion
        #region Runtime
        protected override void Update(GameTime gameTime)
        {
            // Needed because the component is not in Components, so base.Update does not update
            // it.
            this.gamerServices.Update(gameTime);
            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            // While the system guide shows, sound is paused once and nothing but black is drawn.
            if (GuideUtility.IsGameInterupted)
            {
                HandleGuideVisible();
                GraphicsDevice.Clear(Color.Black);
                return;
            }
            // Called on every frame without an interruption; it does nothing unless a guide pause
            // is waiting to be resumed.
            HandleGuideClosed();
            base.Draw(gameTime);
        }
        #region Scene Loading

        protected virtual void InputChecker_ControllerDisconnected(object sender, EventArgs e)
        {
            this.showControllerPrompt = true;
        }

        protected virtual void InputChecker_ControllerConnected(object sender, EventArgs e)
        {
            this.showControllerPrompt = false;
        }
        #endregion
        #region Starting Screens
        /// <summary>
        /// This is a helper to be used from an external class, or from within the class instance itself.
        /// </summary>
        public static void StartGameScreen(string scenePath)
        {
            // Resets the loading screen with the fixed loadingScreenTexturePath and shows it; this
            // needs the screen manager built by the constructor.
            Global3dGame.ScreenManager.Playable3DScreenLoadingScreen.ResetLoadStatus(loadingScreenTexturePath);
            Global3dGame.ScreenManager.ShowScreen(Global3dGame.ScreenManager.Playable3DScreenLoadingScreen);
        }

        private static string loadingScreenTexturePath = "Textures/loading";

        #endregion
        #region Guide Status
        private void HandleGuideVisible()
        {
            // Pauses sound effects and music once for each time the guide appears; later frames
            // with the guide still up skip this block.
            if (this.justVisible)
            {
                this.justVisible = false;

                if (Global3dGame.GameSounds != null)
                    Global3dGame.GameSounds.TemporaryPauseEverything();
                if (MediaPlayer.State == MediaState.Playing)
                    MediaPlayer.Pause();
            }
        }
        private void HandleGuideClosed()
        {
            // Returns at once if no pause was applied, so a resume only follows a matching
            // HandleGuideVisible pause; music resumes only if it is still paused.
            if (this.justVisible)
                return;
            this.justVisible = true;
            if (MediaPlayer.State == MediaState.Paused)
                MediaPlayer.Resume();
            
            if (Global3dGame.GameSounds != null)
                Global3dGame.GameSounds.RestoreTemporaryPause();
        }

        #endregion
        #endregion
        #region Draw constructs
        Boolean stopProcessing = false;
        #endregion
    }
}
