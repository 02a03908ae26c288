/*
 * Sets up the game at a fixed 1280x720, builds every screen, and registers them with one shared
 * ScreenManager that is added to Components. It also wires the screens' events so the intro and
 * the trial-end sequence lead to the start menu, and the credits return there too. Construction
 * only registers screens; Initialize then loads the level list into HappyGlobals and shows the
 * loading page with the asset preloader, which hands over to the intro. Update refreshes gamer
 * services and input before the components run, and Draw pauses all audio and blanks the screen
 * while the guide interrupts the game. The static Start methods reuse one loading page by pointing
 * its loadObject at whatever must load next.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using BelveRio.Core.SceneManagement;
using BelveRio.Core;
using HomelessGuy.Logic.ScreenManagement;
using BelveRio.Core.GameComponents;
using TestGame.ScreenManagement;
using TestGame.Logic;
using Microsoft.Xna.Framework.Input;
using System.Threading;
using Microsoft.Xna.Framework.Media;
using BelveRio.Core.SpriteDrawing;
using Happy.ScreenManagement;
using Happy.Logic;
using Microsoft.Xna.Framework.GamerServices;
using BelveRio.Common;
using BelveRio.ContentTypes;

namespace Happy.Logic
{
    public class ScreenManagerImplementation : Game
    {
        /// <summary>
        /// A newline plus spaces that start the second line of each controller message indented.
        /// </summary>
        const string centerSpacing = "\n        ";
        const string MESSAGE_CONTROLLER_FIRST_TIME = "Please reconnect controller" + centerSpacing + "and press START";
        const string MESSAGE_CONTROLLER_RECONNECT = "Please reconnect controller {0}" + centerSpacing + "and press START";

        /// <summary>
        /// Texture path passed to ResetLoadStatus each time StartPreLoader or StartGameScreen
        /// resets the shared loading page.
        /// </summary>
        private static string loadingScreenTexturePath = @"Textures/loading";
        /// <summary>
        /// Read by the constructor when it calls Global2dGame.InitGlobals, so it has to be set
        /// before the game object is created.
        /// </summary>
        public static bool SupportKeyboard = false;
        /// <summary>
        /// Initialize copies this into HappyGlobals.FirstLevel; it must match a LevelName in the
        /// loaded level config (case is ignored) or StartLevel fails its dictionary lookup.
        /// </summary>
        public static string StartLevelName = "greenMeadows";

        bool hasSaved = false;
        bool isWaitingForGuideToClose;
        FullScreenImageSequence IntroScreen;

        #region TitlSafe Area pass borders
        // 've added managed title safe area frame around active draw area, it makes 
        // for easier layout on xbox, textures are loaded once and stay in memory 
        // for the entire game lifetime
        ContentInfo<Texture2D> titleSafeCheckerTexture;
        Rectangle titleSafeLeft;
        Rectangle titleSafeRight;
        Rectangle titleSafeBottom;
        Rectangle titleSafeTop;

        /// <summary>
        /// The four strips cover the border between the full screen and Global3dGame.TitleSafeRect:
        /// left and right span the full height, top and bottom the full width, so the corners are
        /// covered twice. For example, with a 1280x720 screen and a safe rect from (64,36) to
        /// (1216,684), right becomes (1216,0,64,720) and bottom becomes (0,684,1280,36).
        /// </summary>
        private void InitTitleSafeChecker()
        {
            titleSafeCheckerTexture = new ContentInfo<Texture2D>(@"textures/white");
            titleSafeRight = new Rectangle(Global3dGame.TitleSafeRect.Right, 0, Global3dGame.ScreenSize.X - Global3dGame.TitleSafeRect.Right, Global3dGame.ScreenSize.Y);
            titleSafeLeft = new Rectangle(0, 0, Global3dGame.TitleSafeRect.Left, Global3dGame.ScreenSize.Y);
            titleSafeBottom = new Rectangle(0, Global3dGame.TitleSafeRect.Bottom, Global3dGame.ScreenSize.X, Global3dGame.ScreenSize.Y - Global3dGame.TitleSafeRect.Bottom);
            titleSafeTop = new Rectangle(0, 0, Global3dGame.ScreenSize.X, Global3dGame.TitleSafeRect.Top);
        }

        /// <summary>
        /// Draws the four strips in red inside its own Begin/End pair, so it must not be called
        /// while the same batch is already begun.
        /// </summary>
        private void DrawTitleSafeFrame(SpriteBatch sb)
        {
            sb.Begin();
            DrawTitleSafePart(sb, titleSafeRight);
            DrawTitleSafePart(sb, titleSafeLeft);
            DrawTitleSafePart(sb, titleSafeBottom);
            DrawTitleSafePart(sb, titleSafeTop);
            sb.End();
        }

        private void DrawTitleSafePart(SpriteBatch sb, Rectangle r)
        {
            sb.Draw(titleSafeCheckerTexture.Asset, r, Color.Red);
        }

        #endregion

        #region Initialization
        GamerServicesComponent gamerServices;
        bool hasRemovedIntroScreens;
        
        #region PauseScreen
        string controllerMessage = string.Empty;
        bool justVisible = true;
        bool showControllerPrompt = false;
        
        #endregion
        
        LogoScreenCollection IntroScreens;
        LogoScreenCollection CreditsScreen;
        GameScreenLoadingPage loadPage;
        GraphicsDeviceManager graphics;
        StartScreen startMenu;
        SpriteBatch controllerMessageSpriteBatch;
        ContentInfo<Texture2D> controllerPrompt;
        Rectangle controllerPromptRect;
        HappyGameScreen gameScreen;
        AssetPreloadScreen assetPreLoader;
        ContentInfo<Song> introSong;
        int checkGuide = 0;
        bool stopProcessing;

        /// <summary>
        /// Order matters here: every screen is built first, then the ScreenManager is created from
        /// them and added to Components, so that base.Update and base.Draw drive it.
        /// </summary>
        public ScreenManagerImplementation(bool fullScreen)
            :base()
        {
            this.Exiting += ScreenManagerImplementation_Exiting;
            
            GuideUtility.IsXboxOnly = true;
            
            #region Init Structure
            // Registers this game and a new GraphicsDeviceManager with the shared globals at
            // 1280x720 before any component below is built.
            Global2dGame.InitGlobals(this, new GraphicsDeviceManager(this), 1280, 720, SupportKeyboard);
            
            // The component is initialised by hand and kept out of Components, which is why Update
            // and PreInit call its Update themselves.
            gamerServices = new GamerServicesComponent(this);
            gamerServices.Initialize();
            
            // A disconnected controller pauses play and raises showControllerPrompt; reconnecting
            // clears the flag.
            Global3dGame.Input.ControllerConnected += new EventHandler(InputChecker_ControllerConnected);
            Global3dGame.Input.ControllerDisconnected += new EventHandler(InputChecker_ControllerDisconnected);
            Global3dGame.Input.SupportKeyboard = false;
            #endregion

            #region ContentLoader slot
            // Content.Load paths such as config/levels resolve under this folder.
            Content.RootDirectory = "Content";
            #endregion

            // active game screens 
            #region Preload Screens
            startMenu = new StartScreen(this, @"config/menus/startscreen");
            loadPage = new GameScreenLoadingPage(Global3dGame.ScreenManager, "LoadingScreen", null, null, null);
            // The loading page draws through LoadingScreenDisplay using a background, a spinning
            // character and a loading sprite.
            loadPage.DisplayManager = new LoadingScreenDisplay("textures/white", "textures/playerLoading", "textures/loadingSprite");
            gameScreen = new HappyGameScreen();
            
            #endregion

            #region Playable Screens
            FullScreenImageSequence intro = new FullScreenImageSequence();
            intro.Name = "Intro";
            intro.ScreenColor = Color.White;
            intro.Initializing += new EventHandler(intro_Initializing);
            intro.Finished += new EventHandler(intro_Finished);
            
            FullScreenImageSequence credits = new FullScreenImageSequence();
            credits.ScreenColor = Color.White;
            credits.Name = "end";
            credits.Initializing += new EventHandler(end_Initializing);
            credits.Finished += new EventHandler(end_Finished);

            // endTrial reuses the intro_Finished handler, so finishing it also returns to the
            // start menu.
            FullScreenImageSequence endTrial = new FullScreenImageSequence();
            endTrial.Name = "endTrial";
            endTrial.Initializing += new EventHandler(endTrial_Initializing);
            endTrial.Finished += new EventHandler(intro_Finished);
            #endregion

            // The preloader reads its asset list from this content path when its Load runs.
            assetPreLoader = new AssetPreloadScreen(@"config/preload");
            // The preloader hands over to the intro once it finishes.
            assetPreLoader.CompleteScreenName = intro.Name;

            #region ScreenManager Setup
            // ShowScreen and the manager's indexer take these screens' Name values, and the
            // preloader is looked up by AssetPreloadScreen.DefaultName.
            Global3dGame.ScreenManager = new ScreenManager(new GameScreenBase[] { intro, startMenu, loadPage, gameScreen, assetPreLoader, credits, endTrial });
            // StartGameScreen and StartPreLoader read these two properties back to reuse the same
            // game screen and loading page.
            Global3dGame.ScreenManager.Playable3DScreen = gameScreen;
            Global3dGame.ScreenManager.Playable3DScreenLoadingScreen = loadPage;
            Global3dGame.ScreenManager.FadeColor = Color.White;

            // Adding the manager to Components lets base.Update and base.Draw run the active
            // screen.
            Components.Add(Global3dGame.ScreenManager);
            #endregion
        }

        void ScreenManagerImplementation_Exiting(object sender, EventArgs e)
        {
            if (Content != null)
            {
                Content.Unload();
            }
        }

        /// <summary>
        /// Fills the trial-end sequence with a single image each time it initialises.
        /// </summary>
        private void endTrial_Initializing(object sender, EventArgs e)
        {
            FullScreenImageSequence screen = sender as FullScreenImageSequence;
            screen.AddScreen(@"textures/screens/endTrial/01", 6);
        }

        void intro_Finished(object sender, EventArgs e)
        {
            Global3dGame.ScreenManager.ShowScreen(startMenu.Name);
        }

        /// <summary>
        /// Each run queues three intro images, the first fitted to the title safe area and the
        /// other two filling the screen. introSong is created on the first run and kept, so later
        /// runs replay the same song.
        /// </summary>
        void intro_Initializing(object sender, EventArgs e)
        {
            FullScreenImageSequence screen = sender as FullScreenImageSequence;
            screen.AddScreen(@"textures/screens/intro/01", 3, FullScreenImageSequenceItem.ScreenFillType.TitleSafe);
            screen.AddScreen(@"textures/screens/intro/02", 7, FullScreenImageSequenceItem.ScreenFillType.FullScreen);
            screen.AddScreen(@"textures/screens/intro/03", 1.8, FullScreenImageSequenceItem.ScreenFillType.FullScreen);

            if (introSong == null)
            {
                introSong = new ContentInfo<Song>(@"sound/music/00");
                MediaPlayer.Play(introSong.Asset);
            }

            MediaPlayer.Play(introSong.Asset);
        }

        void end_Finished(object sender, EventArgs e)
        {
            Global3dGame.ScreenManager.ShowScreen(startMenu.Name);
        }

        /// <summary>
        /// The credits are nine images shown in order, and only the last one is drawn full screen.
        /// </summary>
        void end_Initializing(object sender, EventArgs e)
        {
            FullScreenImageSequence screen = sender as FullScreenImageSequence;
            screen.AddScreen(@"textures/screens/end/1", 2.4);
            screen.AddScreen(@"textures/screens/end/2", 2.4);
            screen.AddScreen(@"textures/screens/end/3", 2.4);
            screen.AddScreen(@"textures/screens/end/4", 2.4);
            screen.AddScreen(@"textures/screens/end/5", 2.4);
            screen.AddScreen(@"textures/screens/end/6", 1);
            screen.AddScreen(@"textures/screens/end/7", 1);
            screen.AddScreen(@"textures/screens/end/8", 1);
            screen.AddScreen(@"textures/screens/end/9", 8, FullScreenImageSequenceItem.ScreenFillType.FullScreen);
        }

        /// <summary>
        /// Sound is disposed only if it finished initialising; gamer services and Content are
        /// released before the base call, and Content.Unload also runs again on Exiting.
        /// </summary>
        protected override void UnloadContent()
        {
            if (Global3dGame.GameSounds != null && Global3dGame.GameSounds.hasInitialized)
            {
                Global3dGame.GameSounds.Dispose();
            }
            if (gamerServices != null)
            {
                gamerServices.Dispose();
            }
            Content.Unload();
            base.UnloadContent();
        }

        #endregion

        #region Update

        protected override void Update(GameTime gameTime)
        {
            // Pumped manually because the component is not in Components.
            gamerServices.Update(gameTime);
            Global2dGame.InputManager.Update(gameTime);
            
            // Components, including the ScreenManager, update after input is refreshed, so screens
            // see this frame's button state.
            base.Update(gameTime);

            // Back is checked after the screens update and exits the game from any screen.
            if (Global2dGame.Input.CheckButtonPressed(Buttons.Back))
            {
                this.Exit();
            }
        }

        #endregion

        protected override void Draw(GameTime gameTime)
        {
            // While the guide interrupts the game, audio is paused once and the screen is cleared
            // to black; returning before base.Draw stops every screen from drawing.
            if (GuideUtility.IsGameInterupted)
            {
                HandleGuideVisible();
                GraphicsDevice.Clear(Color.Black);
                return;
            }
            else
            {
                // Runs every normal frame but acts only on the first frame after an interruption.
                HandleGuideClosed();
            }


            base.Draw(gameTime);
        }

        #region This is for handling the controller.
        
        void InputChecker_ControllerDisconnected(object sender, EventArgs e)
        {
            HappyGameScreen.PauseGame();
            showControllerPrompt = true;
        }

        void InputChecker_ControllerConnected(object sender, EventArgs e)
        {
            showControllerPrompt = false;
        }
        #endregion

        void startMenu_StartGame(object sender, EventArgs e)
        {
            // Starts the level named by HappyGlobals.FirstLevel, which Initialize sets from
            // StartLevelName.
            StartLevel(HappyGlobals.FirstLevel);
        }

        public void StartMissionIntro(string levelName)
        {
        }

        void missionIntro_FinishedWithBrief(object sender, EventArgs e)
        {
            
        }

        public void missionComplete_StartNextMission(object sender, EventArgs e)
        {
            
        }
        
        void deadScreen_Exit(object sender, EventArgs e)
        {
            Exit();
        }

        void deadScreen_RetryMission(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// needs to happen before any other loading or draw
        /// </summary>
        private void PreInit()
        {
            // Songs such as the intro music stop at their end instead of looping.
            MediaPlayer.IsRepeating = false;
            controllerMessageSpriteBatch = new SpriteBatch(Global3dGame.GraphicsDevice);
            Guide.SimulateTrialMode = false;

            // One update with a 16 ms frame, about one 60 Hz frame, runs before Initialize asks
            // GuideUtility whether this is trial mode.
            GameTime gt = new GameTime(TimeSpan.FromSeconds(0.016), TimeSpan.FromSeconds(0.016));
            gamerServices.Update(gt);
        }

        public static void StartCurrentLevel()
        {
            StartLevel(HappyGlobals.CurrentLevelName);
        }

        /// <summary>
        /// The level name is recorded first and its ScenePath is then looked up, ignoring case; a
        /// name missing from HappyGlobals.Levels throws KeyNotFoundException after CurrentLevelName
        /// has already changed.
        /// </summary>
        public static void StartLevel(string level)
        {
            HappyGlobals.CurrentLevelName = level;
            StartGameScreen(HappyGlobals.Levels[HappyGlobals.CurrentLevelName].ScenePath);
        }

        public static void StartPreLoader()
        {
            // Follows the same steps as StartGameScreen, but the loading page loads the preloader
            // found by DefaultName.
            AssetPreloadScreen assetPreloader = (AssetPreloadScreen)Global3dGame.ScreenManager[AssetPreloadScreen.DefaultName];
            Global3dGame.ScreenManager.Playable3DScreenLoadingScreen.loadObject = assetPreloader;
            Global3dGame.ScreenManager.Playable3DScreenLoadingScreen.ResetLoadStatus(loadingScreenTexturePath);
            Global3dGame.ScreenManager.ShowScreen(Global3dGame.ScreenManager.Playable3DScreenLoadingScreen);
        }

        /// <summary>
        /// The single HappyGameScreen is reused for every level. It is told which scene to reload
        /// and set as the loading page's loadObject; the page is then reset with the loading
        /// texture and shown.
        /// </summary>
        public static void StartGameScreen(string scenePath)
        {
            HappyGameScreen loadableScreen = (HappyGameScreen)Global3dGame.ScreenManager.Playable3DScreen;
            loadableScreen.SetSceneForReLoad(scenePath);
            Global3dGame.ScreenManager.Playable3DScreenLoadingScreen.loadObject = loadableScreen;
            Global3dGame.ScreenManager.Playable3DScreenLoadingScreen.ResetLoadStatus(loadingScreenTexturePath);
            Global3dGame.ScreenManager.ShowScreen(Global3dGame.ScreenManager.Playable3DScreenLoadingScreen);
        }

        #region Timer Functions.
        #region Pause Game
        /// <summary>
        /// justVisible is true while no interruption is being handled. The first interrupted frame
        /// flips it to false and pauses the sound effects and any playing music, so the frames
        /// after that do nothing here.
        /// </summary>
        private void HandleGuideVisible()
        {
            if (justVisible)
            {
                justVisible = false;

                if (Global3dGame.GameSounds != null)
                {
                    Global3dGame.GameSounds.TemporaryPauseEverything();
                }

                // Pause all of the sound/music.
                if (MediaPlayer.State == MediaState.Playing)
                {
                    MediaPlayer.Pause();
                }
            }
        }
        
        /// <summary>
        /// Acts only once after an interruption: it sets justVisible back to true, resumes paused
        /// music and restores the paused sound effects. Trace: the guide opens and the first frame
        /// pauses; while it stays open nothing happens; when it closes there is one resume.
        /// </summary>
        private void HandleGuideClosed()
        {
            if (justVisible)
            {
                return;
            }

            justVisible = true;
           
            if (MediaPlayer.State == MediaState.Paused)
            {
                MediaPlayer.Resume();
            }

            if (Global3dGame.GameSounds != null)
            {
                Global3dGame.GameSounds.RestoreTemporaryPause();
            }
        }

        #endregion

        #endregion

        /// <summary>
        /// base.Initialize runs first so the components are initialised, then PreInit runs, then
        /// the levels are loaded; trial mode reads config/levels_trial instead of config/levels. A
        /// level name registered twice throws in HappyGlobals.AddLevel. The preloader is shown
        /// last, once FirstLevel is set.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            PreInit();
            string levelConfigPath = GuideUtility.IsTrialMode() ? @"config/levels_trial" : @"config/levels";
            List<GameLevel> levels = Content.Load<List<GameLevel>>(levelConfigPath);
            foreach (GameLevel level in levels)
            {
                HappyGlobals.AddLevel(level);
            }
            
            HappyGlobals.FirstLevel = ScreenManagerImplementation.StartLevelName;
            ScreenManagerImplementation.StartPreLoader();
        }
    }
}
