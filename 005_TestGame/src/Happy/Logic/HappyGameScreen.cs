/*
 * Runs one playable level: a background thread loads the level scene, builds its displays, physics
 * shapes and power-ups, and places the player. After that, each frame steps physics, reads input
 * and draws the layered scene through a camera. Load drives the sequence: it clears physics and
 * the spatial manager, calls Initialize to rebuild the nodes and camera, then opens the
 * allowedToLoad gate so LoadContent runs once, while LoadConfigs turns scene items into objects
 * and ReportProgress feeds CurrentValue. Touching the end marker starts a white fade and, through
 * OnFinishLevel, either shows an end screen or starts the next level. SetSceneForReLoad empties
 * everything and resets the ready flags so Load can run again.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.Threading;
using TestGame.Logic;
using TestGame.Utility;
using BelveRio.Core;
using System.IO;
using BelveRio.Core.Sound;
using FarseerPhysics.Common.PolygonManipulation;
using FarseerPhysics.Common;
using FarseerPhysics.Common.Decomposition;
using FarseerPhysics.Dynamics;
using FarseerPhysics.DebugViews;
using BelveRio.Core.SpriteDrawing;
using FarseerPhysics.Collision;
using BelveRio.Core.SceneManagement;
using BelveRio.Common._2D;
using BelveRio.Core.GameComponents;

#endregion

namespace Happy.Logic
{
    public class HappyGameScreen : PlayableGameScreenBase, IAsynchLoadableGameScreen
    {
        public static readonly string ScreenName = "HappyGameScreen";

        /// <summary>
        /// Static, so every instance shares it; LoadContent empties it at the start of each load.
        /// </summary>
        public static List<string> FailedGeometryTextures = new List<string>();

        public string CurrentMessage { get; set; }

        public float CurrentValue { get; set; }

        public string ErrorMessage { get; set; }

        public bool IsFailure { get; set; }

        public bool IsLoading { get; set; }

        public bool IsReady { get; set; }

        /// <summary>
        /// Static pause flag shared by all instances; PauseGame sets it, and CheckPause toggles it
        /// from the Start or Back buttons.
        /// </summary>
        public static bool IsPaused { get; protected set; }

        /// <summary>
        /// Only the W component is used, as the alpha of the full-screen white fade drawn while the
        /// level is closing; it starts at 0 (invisible) and LoadContent resets it to 0.
        /// </summary>
        private Vector4 ColorFade = new Vector4(1, 1, 1, 0);
        private ContentInfo<Song> BackgroundMusic;
        private ContentInfo<Texture2D> PausedSprite;
        private Rectangle PausedRect;
        private ContentInfo<Texture2D> white;
        private Rectangle fullScreenRect;
        private bool IsClosingLevel;
        /// <summary>
        /// Length of the closing fade in seconds; Update ramps ColorFade.W from 0 to 1 across this
        /// span.
        /// </summary>
        private double totalFadeTime = 4.2;
        private double currFadeTime;
        private SpriteFont basicFont;
        private Vector2 JumpPadSize = new Vector2(110, 52);
        private Vector2 ChiliSize = new Vector2(60, 95);
        private ImageDraw EndOfLevel;
        private float CloudDrift;
        private List<NodeDisplay> displays = new List<NodeDisplay>();
        private List<NodeDisplay> backgrounds = new List<NodeDisplay>();
        private List<PhysicsEntity> physicsEntities = new List<PhysicsEntity>();
        private List<PhysicsEntity> LevelPatches = new List<PhysicsEntity>();
        private List<IUpdateable> PowerUps = new List<IUpdateable>();
        /// <summary>
        /// Immediate mode draws each sprite as soon as it is submitted, so the background, player
        /// and foreground layers in Draw appear in call order.
        /// </summary>
        private SpriteSortMode sortMode = SpriteSortMode.Immediate;
        PlayerCharacter playerArm;
        ScrollingBackground scrollingBackground;
        private Color skyColor = new Color(0, 180, 255);
        private ContentInfo<Texture2D> SkyTexture;
        private Rectangle SkyRect;
        /// <summary>
        /// Replaced by a fresh instance in Initialize on every load, so settings made on this
        /// initial instance do not carry over.
        /// </summary>
        private SpatialNode2DManager spatialManager = new SpatialNode2DManager();
        private List<IDrawable2D> ScreenDrawables = new List<IDrawable2D>();
        private List<IDrawable2D> ScreenDrawablesPost = new List<IDrawable2D>();
        private List<IDrawable2D> CameraDrawables = new List<IDrawable2D>();
        DelayedNotification EndPoint;
        private int skipped;
        private PlayerCharacter player = new PlayerCharacter();
        private PhysicsEntity Level = new PhysicsEntity();
        private List<PhysicsEntity> extraPhysics = new List<PhysicsEntity>();
        /// <summary>
        /// Static counter that LoadContent resets to 0 before LoadConfigs runs.
        /// </summary>
        public static int CurrentWorkingPhysicsObject { get; set; }
        float superJumpHeight = -64;
        float oldJumpHeight;
        Thread loadingContentThread;
        private int counter;
        bool scrollingBackgroundEnabled = false;
        /// <summary>
        /// Set by LoadConfigs from "displaySizeOverride" and "backGroundSizeOverride" items; when
        /// set, LoadContent passes the width and height explicitly to the spatial manager instead
        /// of letting it size the displays itself.
        /// </summary>
        public Point? OverrideForeGroundSize = null;
        public Point? OverrideBackGroundSize = null;
        int totalObjectCount;
        bool transitioningToNextLevel = false;
        Vector2 PlayerPosition = new Vector2();
        private Matrix _projection;
        private DebugViewXNA debugViewer;

        public Exception exception { get; set; }
        /// <summary>
        /// Gate for LoadContent: only the loading thread sets it to true, immediately before its
        /// own LoadContent call.
        /// </summary>
        bool allowedToLoad = false;

        /// <summary>
        /// When true, Draw prints the player's velocity and the tunable player constraints in the
        /// top-left corner.
        /// </summary>
        public static bool ShowPhysicsConstraints = false;

        public HappyGameScreen()
            : base(Global2dGame.Game, string.Empty)
        {
            // The screen is registered by this name, which is the same value exposed as
            // ScreenName.
            this.Name = HappyGameScreen.ScreenName;
        }

        /// <summary>
        /// Empties the display, physics and drawable lists. LoadConfigs and LoadContent add to
        /// these lists, so they must be empty before the next load or objects from the previous
        /// level would stay.
        /// </summary>
        private void ClearAllLists()
        {
            displays.Clear();
            backgrounds.Clear();
            physicsEntities.Clear();
            extraPhysics.Clear();
            CameraDrawables.Clear();
            ScreenDrawablesPost.Clear();
            ScreenDrawables.Clear();
        }

        public override void Initialize()
        {
            // The spatial manager is rebuilt on every load. The rectangle spans x from -100 to
            // 79900 and y from -700 to 20000, and OrganizeNodes links the nodes before they are
            // stored.
            spatialManager = new SpatialNode2DManager();
            spatialManager.Arrangement = ArrangementType.LeftToRight;
            // LevelScale multiplies scene positions and sizes throughout loading; for example, a
            // scene position of (400, 300) becomes (1000, 750).
            spatialManager.LevelScale = 2.5f;
            spatialManager.MaxConnectionsPerDirection = 2;
            var nodes = spatialManager.BuildNodes(new Rectangle(-100, -700, 80000, 20700), 60);
            spatialManager.OrganizeNodes(nodes);
            spatialManager.Nodes = nodes;

            // The pause sprite is created only once and kept across reloads.
            if (PausedSprite == null)
            {
                PausedSprite = new ContentInfo<Texture2D>("textures/pause");
                PausedRect = Global2dGame.FullScreenRect;
            }

            // Called after the spatial manager is built, so anything the base initialization does
            // already sees the new nodes.
            base.Initialize();

            // A new camera is created on each load, so zoom and position start fresh for each
            // level.
            Global2dGame.Camera = new Camera2D();
            Global2dGame.Camera.SetZoom(.38f, 1f, new Vector3(1030.183f, 884.7885f, 0f), new Vector3(35f, 95f, 0f));
            Global2dGame.Camera.CamMoveSpeed = new Vector2(.1333f, .09f);

            Global2dGame.Camera.Initialize();
            Global2dGame.Camera.CurrentZoom = 0;
        }

        /// <summary>
        /// Advances the load counter and turns it into a percentage capped at 90; Load sets 100
        /// only after LoadContent finishes. For example, with totalObjectCount 56 and counter 28,
        /// CurrentValue becomes 50.
        /// </summary>
        private void ReportProgress(int inc)
        {
            counter += inc;
            CurrentValue = MathHelper.Clamp((float)counter / totalObjectCount * 100, 0f, 90f);
            // Short pause after each step of the loading thread.
            Thread.Sleep(5);
        }

        public void SerializeVerts(List<Vertices> verts, string texturePath)
        {
        }

        /// <summary>
        /// Builds the level on the loading thread. It reads the scene for the current level,
        /// creates the displays, runs LoadConfigs, hands everything to the spatial manager, then
        /// creates and tunes the player, the debug view and, only the first time, the sound
        /// collection.
        /// </summary>
        protected override void LoadContent()
        {
            // Returns at once unless Load's thread has just opened the gate; clearing it here
            // makes a second call during the same load do nothing.
            if (!allowedToLoad)
                return;
            allowedToLoad = false;

            IsClosingLevel = false;
            // Power-up collisions use Farseer collision category 15.
            Global2dGame.PowerUpCollisionType = (int)Category.Cat15;
            fullScreenRect = new Rectangle(0, 0, Global2dGame.GraphicsDevice.Viewport.Width, Global2dGame.GraphicsDevice.Viewport.Height);
            ColorFade.W = 0;
            white = new ContentInfo<Texture2D>("textures/white");
            PowerUps.Clear();
            scrollingBackgroundEnabled = false;
            Thread.Sleep(30);
            if (this.ScreenDrawablesPost != null)
            {
                ScreenDrawablesPost.Clear();
            }
            if (this.PowerUps != null)
            {
                PowerUps.Clear();
            }

            // Clears the shared list of geometry failures so it reflects only this load.
            FailedGeometryTextures.Clear();

            // The font is loaded once and kept across reloads.
            if (basicFont == null)
                basicFont = new ContentInfo<SpriteFont>("fonts/basicFont").Asset;

            if (this.CameraDrawables != null)
            {
                CameraDrawables.Clear();
            }

            // The scene path comes from the level table entry for CurrentLevelName.
            var level = new ContentInfo<Level2D>(HappyGlobals.Levels[HappyGlobals.CurrentLevelName].ScenePath).Asset;

            // If the scene asset is null, every step inside is skipped, but the spatial manager
            // and player are still set up from whatever the lists and PlayerPosition hold.
            if (level != null)
            {
                // Expected progress units, with collision textures and scene items weighted at 6
                // each. For example, 4 backgrounds, 2 collision textures, 10 displays and 5 items
                // give 4 + 12 + 10 + 30 = 56.
                totalObjectCount = level.BackgroundDisplayTextures.Count + (level.CollisionTextures.Count * 6) + level.DisplayTextures.Count + (level.Items.Count * 6);

                foreach (string displayPath in level.DisplayTextures)
                {
                    displays.Add(new NodeDisplay(displayPath));
                    ReportProgress(1);
                }

                foreach (string background in level.BackgroundDisplayTextures)
                {
                    backgrounds.Add(new NodeDisplay(background));
                    ReportProgress(1);
                }

                CurrentWorkingPhysicsObject = 0;

                // Must run before the spatial manager calls below, because it fills the size
                // overrides, PlayerPosition and the drawable and power-up lists they use.
                LoadConfigs(level);

                // Music is only defaulted when neither a previous load nor a "song" item in
                // LoadConfigs has set it.
                if (BackgroundMusic == null)
                {
                    BackgroundMusic = new ContentInfo<Song>("sound/happy");
                }
            }

            if (OverrideForeGroundSize.HasValue)
            {
                spatialManager.SetForegroundDisplays(displays, 0, 0, OverrideForeGroundSize.Value.X, OverrideForeGroundSize.Value.Y);
            }
            else
            {
                spatialManager.SetForegroundDisplays(displays);
            }

            if (OverrideBackGroundSize.HasValue)
            {
                spatialManager.SetBackgroundDisplays(backgrounds, 0, 0, OverrideBackGroundSize.Value.X, OverrideBackGroundSize.Value.Y);
            }
            else
            {
                spatialManager.SetBackgroundDisplays(backgrounds);
            }

            // The displays and physics lists must be handed over before
            // AssignDisplaysAndPhysicsBodies distributes them to the nodes.
            spatialManager.SetAllPhysicsEntities(physicsEntities);
            spatialManager.AssignDisplaysAndPhysicsBodies();

            Global2dGame.SpriteBatch = new SpriteBatch(GraphicsDevice);

            // The start position is the scene's "playerPos" value scaled by LevelScale. If no such
            // item exists, the position from the previous load, or zero on the first load, is
            // used.
            player.Init("player_collision", "player", .352f, PlayerPosition * spatialManager.LevelScale, BodyType.Dynamic, 20f, 1f);
            player.JumpHeight = -26;
            player.Body.Restitution = .002f;
            player.Body.Friction = .03f;
            player.SpinMultiplier = 10;
            player.MoveMultiplier = .6f;
            player.Body.LinearDamping = 0f;
            // These values are applied after Init, so they override whatever Init set on the body.
            player.Body.Mass = .08f;

            Global2dGame.Player = player;
            ReportProgress(1);

            debugViewer = new DebugViewXNA(Global2dGame.PhysicsSystem);
            debugViewer.LoadContent(Global2dGame.GraphicsDevice, Global2dGame.Content);

            // The projection measures the viewport in simulation units for use with the physics
            // debug view.
            _projection = Matrix.CreateOrthographicOffCenter(
                0,
                ConvertUnits.ToSimUnits(Global2dGame.GraphicsDevice.Viewport.Width),
                ConvertUnits.ToSimUnits(Global2dGame.GraphicsDevice.Viewport.Height),
                0, 0, 1000);

            // The sound collection is global and built only on the first load, with three cues
            // registered.
            if (Global3dGame.GameSounds == null)
            {
                string settings = "content/sound/xap/happysound.xgs";
                string waveBank = "content/sound/xap/Wave Bank.xwb";
                string banksPath = "content/sound/xap/Sound Bank.xsb";

                List<string> cues = new List<string>();
                cues.Add(HappySounds.Bounce);
                cues.Add(HappySounds.Yay);
                cues.Add(HappySounds.Chili);
                Global3dGame.GameSounds = new SoundCollection(settings, waveBank, banksPath, cues);
                Global3dGame.GameSounds.Initialize();
            }
        }

        /// <summary>
        /// Turns each scene item into game objects by matching its ItemType without regard to case.
        /// Position and ExtVector mean different things per type, such as rotation values for a
        /// windmill, size for a sky, or the trigger size for the end marker. It first clears both
        /// size overrides so they do not carry over from an earlier level.
        /// </summary>
        public virtual void LoadConfigs(Level2D level)
        {
            OverrideForeGroundSize = null;
            OverrideBackGroundSize = null;
            foreach (var sceneitem in level.Items)
            {
                if (sceneitem.ItemType.Equals("song", StringComparison.OrdinalIgnoreCase))
                {
                    BackgroundMusic = new ContentInfo<Song>(sceneitem.Path);
                }
                else if (sceneitem.ItemType.Equals("windMill", StringComparison.OrdinalIgnoreCase))
                {
                    // The windmill's ExtVector.X goes to the spinner constructor and ExtVector.Y
                    // to Init; the sprite is drawn with the camera transform.
                    var spinner = new BelveRio.Common.SpriteSpinner(sceneitem.Position, sceneitem.ExtVector.X);
                    spinner.Init("level_01/windmill", spatialManager.LevelScale, sceneitem.ExtVector.Y);
                    CameraDrawables.Add(spinner);
                }
                else if (sceneitem.ItemType.Equals("playerPos", StringComparison.OrdinalIgnoreCase))
                {
                    // Stored unscaled; LoadContent multiplies it by LevelScale when placing the
                    // player.
                    PlayerPosition = sceneitem.Position;
                }
                else if (sceneitem.ItemType.Equals("displaySizeOverride", StringComparison.OrdinalIgnoreCase))
                {
                    OverrideForeGroundSize = new Point((int)sceneitem.Position.X, (int)sceneitem.Position.Y);
                }
                else if (sceneitem.ItemType.Equals("backGroundSizeOverride", StringComparison.OrdinalIgnoreCase))
                {
                    OverrideBackGroundSize = new Point((int)sceneitem.Position.X, (int)sceneitem.Position.Y);
                }
                else if (sceneitem.ItemType.Equals("scrollingBackground", StringComparison.OrdinalIgnoreCase))
                {
                    // Position X and Y and an ExtVector-sized rectangle configure the scroller;
                    // setting the flag lets Update and Draw run it.
                    scrollingBackground = new ScrollingBackground(sceneitem.Path, sceneitem.Position.X, sceneitem.Position.Y, new Rectangle(0, 0, (int)sceneitem.ExtVector.X, (int)sceneitem.ExtVector.Y));
                    scrollingBackgroundEnabled = true;
                }
                else if (sceneitem.ItemType.SameAs("powerUpSpeed"))
                {
                    var powerUpSpeed = new PowerUpSpeed(4);
                    // Both the physics body and the drawn image use ChiliSize and the position
                    // scaled by LevelScale, so (60, 95) becomes (150, 237.5) and the image matches
                    // the collision area.
                    powerUpSpeed.Init(ChiliSize * spatialManager.LevelScale, sceneitem.Position * spatialManager.LevelScale, BodyType.Static, 0f, .0001f);
                    PowerUps.Add(powerUpSpeed);
                    CameraDrawables.Add(new ImageDraw(new ContentInfo<Texture2D>("textures/Chilli"), sceneitem.Position * spatialManager.LevelScale, ChiliSize * spatialManager.LevelScale));
                }
                else if (sceneitem.ItemType.SameAs("powerUpJump"))
                {
                    // The jump pad pushes along (0, -1), which is upward in screen coordinates,
                    // with strength 14.
                    PowerUpJump powerUpJump = new PowerUpJump(new Vector2(0f, -1f), 14);
                    powerUpJump.Init(JumpPadSize * spatialManager.LevelScale, sceneitem.Position * spatialManager.LevelScale, BodyType.Static, 0.0f, 0.0001f);
                    PowerUps.Add(powerUpJump);
                    CameraDrawables.Add(new ImageDraw(new ContentInfo<Texture2D>("textures/blob state 1"), sceneitem.Position * spatialManager.LevelScale, JumpPadSize * spatialManager.LevelScale));
                }
                else if (sceneitem.ItemType.Equals("sky", StringComparison.OrdinalIgnoreCase))
                {
                    SkyTexture = new ContentInfo<Texture2D>(sceneitem.Path);
                    // The source rectangle has the item's ExtVector size; Update shifts its X to
                    // drift the sky, and the wrap sampler in Draw repeats the texture.
                    SkyRect = new Rectangle(0, 0, (int)sceneitem.ExtVector.X, (int)sceneitem.ExtVector.Y);
                    // Resets the drift so each level's sky starts at its left edge.
                    CloudDrift = 0;
                }
                else
                {
                    // Only items that fall through to this branch, "geo", "end" or any
                    // unrecognized type, report 5 progress units.
                    if (sceneitem.ItemType.Equals("geo", StringComparison.OrdinalIgnoreCase))
                    {
                        var outlines = new ContentInfo<List<List<Vector2>>>(sceneitem.Path).Asset;
                        var shapes = new List<Vertices>();

                        // Only outlines with 6 or fewer points become physics shapes; an 8-point
                        // outline, for example, is dropped without notice.
                        foreach (var outline in outlines)
                        {
                            if (outline.Count <= 6)
                            {
                                shapes.Add(new Vertices(outline));
                            }
                        }

                        var ext = new PhysicsEntity();
                        // All kept outlines of one geo item form a single static entity, scaled by
                        // LevelScale and placed at the origin.
                        ext.Init(shapes, null, spatialManager.LevelScale, Vector2.Zero, BodyType.Static, .02f, 100);
                        extraPhysics.Add(ext);
                    }
                    else if (sceneitem.ItemType.Equals("end", StringComparison.OrdinalIgnoreCase))
                    {
                        EndPoint = new DelayedNotification();
                        // Both the trigger position and its size (taken from ExtVector) are scaled
                        // by LevelScale.
                        var pos = sceneitem.Position * spatialManager.LevelScale;
                        var scale = new Vector2(sceneitem.ExtVector.X, sceneitem.ExtVector.Y) * spatialManager.LevelScale;
                        EndPoint.Init(scale, pos, BodyType.Static, 1f, 1);
                        EndPoint.DelayTime = 5;
                        EndOfLevel = new ImageDraw(new ContentInfo<Texture2D>("textures/greatJob"), new Vector2(50, 50));
                        // The banner is registered now with Expiration -1.
                        // EndPoint_InitialCollision sets it to null on first contact.
                        EndOfLevel.Expiration = -1;
                        ScreenDrawablesPost.Add(EndOfLevel);
                        // InitialCollision starts the fade and the banner, while OnCollision
                        // advances the level; adding EndPoint to PowerUps lets Update drive its
                        // delay.
                        EndPoint.InitialCollision += EndPoint_InitialCollision;
                        EndPoint.OnCollision += OnFinishLevel;
                        PowerUps.Add(EndPoint);
                        // The cake image sits 100 scene units above the trigger before scaling,
                        // for example (1000, 400) becomes (2500, 750), and its 460 by 400 size is
                        // not scaled.
                        CameraDrawables.Add(new ImageDraw(new ContentInfo<Texture2D>("textures/Cake 2 lit"), (sceneitem.Position + new Vector2(0, -100)) * spatialManager.LevelScale, new Vector2(460, 400)));
                    }

                    ReportProgress(5);
                }
            }
        }

        /// <summary>
        /// Runs on first contact with the end marker. It shows the banner, starts the white fade
        /// from zero and plays the celebration cue; without an end item, EndOfLevel is null and
        /// nothing happens.
        /// </summary>
        void EndPoint_InitialCollision(object sender, EventArgs e)
        {
            if (EndOfLevel != null)
            {
                EndOfLevel.Expiration = null;
                IsClosingLevel = true;
                currFadeTime = 0;
                Global3dGame.GameSounds.PlaySound(HappySounds.Yay);
            }
        }
        /// <summary>
        /// Finishes the level only when fixtureB belongs to the player's body. Returning false
        /// tells Farseer to ignore the contact, so the body does not physically collide.
        /// </summary>
        private bool Body_OnCollision(FarseerPhysics.Dynamics.Fixture fixtureA, FarseerPhysics.Dynamics.Fixture fixtureB, FarseerPhysics.Dynamics.Contacts.Contact contact)
        {
            if (fixtureB.Body == Global2dGame.Player.Body)
            {
                OnFinishLevel(null, EventArgs.Empty);
            }

            return false;
        }

        /// <summary>
        /// Disposes the player and the Level entity if present; the load thread also calls this
        /// when loading fails.
        /// </summary>
        protected override void UnloadContent()
        {
            if (player != null)
                player.Dispose();

            if (Level != null)
                Level.Dispose();
        }

        static public void PauseGame()
        {
            IsPaused = true;
        }

        /// <summary>
        /// Toggles pause when Start or Back was just pressed, so one press pauses and the next
        /// resumes.
        /// </summary>
        private void CheckPause()
        {
            if (Global2dGame.Input.CheckButtonJustPressed(Buttons.Start) || Global2dGame.Input.CheckButtonJustPressed(Buttons.Back))
            {
                IsPaused = !IsPaused;
            }
        }

        /// <summary>
        /// Camera, spatial manager and sound updates run even while paused; physics, input,
        /// power-ups and sky drift only run when not paused.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            Global2dGame.Camera.Update();
            spatialManager.Update();
            Global3dGame.GameSounds.Update(gameTime);

            // While paused, only the unpause check runs, so physics does not advance and the
            // player cannot move.
            if (IsPaused)
            {
                CheckPause();
                return;
            }
            // Checked after the paused branch, so the frame in which pause is pressed still
            // finishes its update.
            CheckPause();
            if (IsClosingLevel)
            {
                currFadeTime += gameTime.ElapsedGameTime.TotalSeconds;
                if (currFadeTime < totalFadeTime)
                {
                    // Alpha grows linearly with elapsed time; for example, 2.1 s into a 4.2 s fade
                    // gives 0.5. Once the time is reached, it stays at 1.
                    ColorFade.W = MathHelper.Lerp(0, 1, (float)(currFadeTime / totalFadeTime));
                }
                else
                {
                    ColorFade.W = 1f;
                }
            }

            // The real work here!
            Global2dGame.PhysicsSystem.Step((float)gameTime.ElapsedGameTime.TotalSeconds);

            // Control is applied after the physics step, so velocity checks see the newly stepped
            // values.
            handlePlayerControl();
            if (PowerUps.Count > 0)
            {
                foreach (var updateable in PowerUps)
                {
                    updateable.Update(gameTime);
                }
            }

            if (scrollingBackgroundEnabled)
            {
                scrollingBackground.Update();
            }

            // The sky moves 0.08 units per update, and the integer X advances by one source pixel
            // about every 13 updates.
            CloudDrift += .08f;
            SkyRect.X = (int)CloudDrift;
        }

        /// <summary>
        /// Draws back to front: sky colour, sky texture, scrolling background, screen-space
        /// drawables, then the camera-space background, player and foreground, the camera
        /// drawables, the fade overlay and the screen-space post drawables such as the banner. The
        /// pause sprite or the debug text comes last.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            Global2dGame.GraphicsDevice.Clear(skyColor);

            if (SkyTexture != null)
            {
                // LinearWrap lets the drifting SkyRect run past the texture edge and repeat it
                // instead of clamping.
                Global2dGame.SpriteBatch.Begin(SpriteSortMode.FrontToBack,
                    BlendState.Opaque,
                    SamplerState.LinearWrap,
                    DepthStencilState.Default,
                    RasterizerState.CullNone);

                Global2dGame.SpriteBatch.Draw(SkyTexture.Asset, Vector2.Zero, SkyRect, Color.White, 0f, Vector2.Zero, 1f, SpriteEffects.None, 1f);

                Global2dGame.SpriteBatch.End();
            }

            if (scrollingBackgroundEnabled)
            {
                scrollingBackground.Draw();
            }

            DrawCollection(gameTime, ScreenDrawables, false);

            // Each layer gets its own Begin and End with the camera transform, so the background
            // finishes before the player, and the player before the foreground.
            Global2dGame.SpriteBatch.Begin(sortMode, null, null, null, null, null, Global2dGame.Camera.CameraView);

            spatialManager.DrawBackground(gameTime);

            Global2dGame.SpriteBatch.End();

            Global2dGame.SpriteBatch.Begin(sortMode, null, null, null, null, null, Global2dGame.Camera.CameraView);

            Global2dGame.Player.Draw(gameTime);

            Global2dGame.SpriteBatch.End();

            Global2dGame.SpriteBatch.Begin(sortMode, null, null, null, null, null, Global2dGame.Camera.CameraView);

            spatialManager.DrawForeground(gameTime);

            Global2dGame.SpriteBatch.End();

            DrawCollection(gameTime, CameraDrawables, true);

            if (IsClosingLevel)
            {
                // The fade uses the same value for all channels, so under premultiplied alpha
                // blending it goes from invisible at 0 to solid white at 1.
                Global2dGame.SpriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);

                Global2dGame.SpriteBatch.Draw(white.Asset, fullScreenRect, new Color(ColorFade.W, ColorFade.W, ColorFade.W, ColorFade.W));
                Global2dGame.SpriteBatch.End();
            }

            // Drawn after the fade so the end banner stays visible on top of the white.
            DrawCollection(gameTime, ScreenDrawablesPost, false);

            base.Draw(gameTime);

            if (IsPaused && PausedSprite != null)
            {
                Global2dGame.SpriteBatch.Begin();

                Global2dGame.SpriteBatch.Draw(PausedSprite.Asset, PausedRect, Color.White);
                Global2dGame.SpriteBatch.End();
                // Returning here keeps the debug text hidden while paused.
                return;
            }

            if (ShowPhysicsConstraints)
            {
                Global2dGame.SpriteBatch.Begin();
                Global2dGame.SpriteBatch.DrawString(basicFont, Global2dGame.Player.Body.LinearVelocity.ToString(), new Vector2(50, 50), Color.Red);
                Global2dGame.SpriteBatch.DrawString(basicFont, String.Format("Max Move : {0}", PhysicsPlayerConstraints.MoveSpeed), new Vector2(50, 100), Color.Red);
                Global2dGame.SpriteBatch.DrawString(basicFont, String.Format("Max Boost : {0}", PhysicsPlayerConstraints.BoostSpeed), new Vector2(50, 150), Color.Red);
                Global2dGame.SpriteBatch.DrawString(basicFont, String.Format("Max Jump : {0}", PhysicsPlayerConstraints.JumpVelocity), new Vector2(50, 200), Color.Red);
                Global2dGame.SpriteBatch.DrawString(basicFont, String.Format("Max Spin : {0}", PhysicsPlayerConstraints.SpinSpeed), new Vector2(50, 250), Color.Red);
                Global2dGame.SpriteBatch.End();
            }
        }

        /// <summary>
        /// Draws a list in one batch, in screen space or with the camera transform; an empty list
        /// skips the Begin and End calls altogether.
        /// </summary>
        private void DrawCollection(GameTime gt, List<IDrawable2D> coll, bool useCamera)
        {
            if (coll.Count > 0)
            {
                if (useCamera)
                {
                    Global2dGame.SpriteBatch.Begin(SpriteSortMode.Deferred, null, null, null, null, null, Global2dGame.Camera.CameraView);
                }
                else
                {
                    Global2dGame.SpriteBatch.Begin();
                }
                foreach (IDrawable2D draw2d in coll)
                {
                    draw2d.Draw(gt);
                }
                Global2dGame.SpriteBatch.End();
            }
        }

        /// <summary>
        /// Draws the displays of the nodes connected to the player's current node. HasDrawnForFrame
        /// keeps a display shared by several nodes from being drawn twice, and skipped counts the
        /// repeats found among the node displays. The current node's own displays are then drawn
        /// regardless of the flag.
        /// </summary>
        private void DrawCurrentNode(GameTime gt)
        {
            if (spatialManager.CurrentPlayerNode == null)
                return;

            skipped = 0;
            Global2dGame.SpriteBatch.Begin(SpriteSortMode.Deferred, null, null, null, null, null, Global2dGame.Camera.CameraView);
            foreach (SpatialNode2D node in spatialManager.CurrentPlayerNode.ConnectedNodes)
            {
                foreach (NodeDisplay tex in node.BackgroundDisplays)
                {
                    if (!tex.HasDrawnForFrame)
                    {
                        tex.Draw(gt, Global2dGame.SpriteBatch);
                        tex.HasDrawnForFrame = true;
                    }
                }


                foreach (NodeDisplay tex in node.Displays)
                {
                    if (!tex.HasDrawnForFrame)
                    {
                        tex.Draw(gt, Global2dGame.SpriteBatch);
                        tex.HasDrawnForFrame = true;
                    }
                    else
                        skipped++;
                }
            }

            foreach (NodeDisplay tex in spatialManager.CurrentPlayerNode.Displays)
            {
                tex.Draw(gt, Global2dGame.SpriteBatch);
            }

            Global2dGame.SpriteBatch.End();
        }

        /// <summary>
        /// Move input is applied only while horizontal speed lies strictly between -MoveSpeed and
        /// MoveSpeed; for example, with MoveSpeed 5 and a speed of 5.2, the stick is ignored until
        /// the player slows down.
        /// </summary>
        public virtual void handlePlayerControl()
        {
            if (player.Body.LinearVelocity.X < PhysicsPlayerConstraints.MoveSpeed
                && player.Body.LinearVelocity.X > -PhysicsPlayerConstraints.MoveSpeed)
            {
                player.Move(Global2dGame.Input.CheckLeftDirectional());
            }

            // Facing follows the sign of the velocity; at exactly zero, the previous facing is
            // kept.
            if (player.Body.LinearVelocity.X != 0)
            {
                if (player.Body.LinearVelocity.X > 0)
                    player.Direction = CharacterDirection.Right;
                else
                    player.Direction = CharacterDirection.Left;
            }

            // Any of the four face buttons triggers a jump on the frame it is first pressed.
            if (Global2dGame.Input.CheckButtonJustPressed(Buttons.A) || Global2dGame.Input.CheckButtonJustPressed(Buttons.B) || Global2dGame.Input.CheckButtonJustPressed(Buttons.X) || Global2dGame.Input.CheckButtonJustPressed(Buttons.Y))
            {
                player.Jump();
            }
        }

        /// <summary>
        /// Starts the level's song looping at 76% volume whenever the screen becomes active.
        /// </summary>
        public override void OnScreenActivated()
        {
            base.OnScreenActivated();
            if (BackgroundMusic != null)
            {
                MediaPlayer.Play(BackgroundMusic.Asset);
                MediaPlayer.IsRepeating = true;
                MediaPlayer.Volume = .76f;
            }
        }

        public override void OnScreenDeActivated()
        {
            base.OnScreenDeActivated();

            // don't stop the song if the next item is the trail end music 
            if (HappyGlobals.CurrentLevelName == null || HappyGlobals.CurrentLevel.NextLevelName.SameAs("end"))
                return;

            // Stops the song only if it is playing or paused.
            if (MediaPlayer.State != MediaState.Stopped)
            {
                MediaPlayer.Stop();
            }
        }

        public void OnFinishLevel(object s, EventArgs e)
        {
            // OnFinishLevel can arrive repeatedly, from OnCollision and from Body_OnCollision.
            // This flag makes the transition happen once. Only a finished Load, done or failed,
            // clears it.
            if (transitioningToNextLevel)
                return;

            transitioningToNextLevel = true;

            // The "end" and "endTrial" cases only switch screens and leave the flag set.
            if (HappyGlobals.CurrentLevel.NextLevelName.SameAs("end"))
            {
                Global3dGame.ScreenManager.ShowScreen("end");
                return;
            }
            if (HappyGlobals.CurrentLevel.NextLevelName.SameAs("endTrial"))
            {
                Global3dGame.ScreenManager.ShowScreen("endTrial");
                return;
            }

            // Moves to the next level name before StartCurrentLevel, which uses the current level.
            HappyGlobals.CurrentLevelName = HappyGlobals.CurrentLevel.NextLevelName;
            ScreenManagerImplementation.StartCurrentLevel();
        }

        /// <summary>
        /// Prepares the screen for another Load. Resetting IsReady and IsLoading lets Load's early
        /// returns pass, and the lists are disposed where needed and then emptied so the next
        /// LoadContent starts from nothing.
        /// </summary>
        public void SetSceneForReLoad(string scenePath)
        {
            IsReady = false;
            IsLoading = false;
            CurrentValue = 0f;

            foreach (var node in displays)
            {
                node.Dispose();
            }

            foreach (var node in physicsEntities)
            {
                node.Dispose();
            }

            foreach (var node in CameraDrawables)
            {
                node.Dispose();
            }

            foreach (var node in ScreenDrawablesPost)
            {
                node.Dispose();
            }

            foreach (var node in ScreenDrawables)
            {
                node.Dispose();
            }

            ClearAllLists();
            Global3dGame.GraphicsDevice.Clear(Color.Black);
        }

        /// <summary>
        /// Marking the loading thread as a background thread lets the process end without waiting
        /// for it.
        /// </summary>
        protected void GameExiting(object s, EventArgs e)
        {
            if (loadingContentThread != null && loadingContentThread.IsAlive)
                loadingContentThread.IsBackground = true;
        }

        /// <summary>
        /// Starts the asynchronous load unless one is already finished or running; callers poll
        /// IsReady, IsFailure, CurrentValue and ErrorMessage for the outcome.
        /// </summary>
        public void Load()
        {
            if (IsReady)
                return;

            if (IsLoading)
                return;

            IsLoading = true;
            IsReady = false;
            IsFailure = false;
            CurrentValue = 0f;
            CurrentMessage = string.Empty;
            CurrentMessage += "Load Starting \n";

            // The gate stays closed until the thread has reinitialized, so LoadContent cannot run
            // against stale state.
            allowedToLoad = false;

            counter = 0;

            // All loading work runs on this separate thread; the main thread only sees it through
            // the status properties.
            loadingContentThread = new Thread(() =>
            {
                Thread.CurrentThread.SetProcessorAffinity(5);
                try
                {
                    // The Exiting handler is attached only while this thread runs, so exiting the
                    // game does not wait for a load still in progress. The finally block always detaches it.
                    this.Game.Exiting += GameExiting;

                    // Bodies from the previous level are removed from the physics world before new
                    // ones are created.
                    if (Global2dGame.PhysicsSystem != null)
                        Global2dGame.PhysicsSystem.Clear();

                    if (spatialManager != null)
                        spatialManager.Clear();

                    // Initialize must come before LoadContent, because LoadContent uses the
                    // rebuilt spatial manager and its LevelScale.
                    this.Initialize();
                    allowedToLoad = true;
                    this.LoadContent();
                    // ReportProgress stops at 90, so only a finished LoadContent reaches 100.
                    CurrentValue = 100f;
                    // The thread reference is dropped before IsReady becomes true, so GameExiting
                    // no longer touches a finished load.
                    loadingContentThread = null;
                    IsReady = true;
                    // Cleared only after the new level is ready, so a level-finish event that
                    // arrives during loading is ignored.
                    transitioningToNextLevel = false;
                }
                catch (Exception e)
                {
                    // Cleanup errors are swallowed, so the original load exception is the one
                    // recorded.
                    try
                    {
                        UnloadContent();
                    }
                    catch { }

                    exception = e;

                    this.ErrorMessage = "Failed Loading Game Scene. " + e.Message;
                    IsFailure = true;
                    transitioningToNextLevel = false;
                }
                finally
                {
                    this.Game.Exiting -= GameExiting;
                }
            });

            this.loadingContentThread.Name = "Loading Thread";
            loadingContentThread.Start();
        }

        /// <summary>
        /// Event handler property that is not raised within this class.
        /// </summary>
        public EventHandler OnNextLevel { get; set; }

        /// <summary>
        /// Direction chosen in StaticModifier: no change, increase or decrease.
        /// </summary>
        private enum ModState
        {
            None,
            Up,
            Down
        }

        /// <summary>
        /// NumPad1 to NumPad4 select MoveSpeed, BoostSpeed, JumpVelocity and SpinSpeed
        /// respectively.
        /// </summary>
        Keys[] mods = new Keys[] { Keys.NumPad1, Keys.NumPad2, Keys.NumPad3, Keys.NumPad4 };
        /// <summary>
        /// Tunes one player constraint by 0.1 per call while a numpad key and Up or Down are held;
        /// for example, holding NumPad1 with Up raises MoveSpeed from 5.0 to 5.1 on each call.
        /// </summary>
        public void StaticModifier()
        {
            var kbs = Keyboard.GetState();
            ModState state = ModState.None;
            Keys? pressed = null;

            // If several numpad keys are held, the last one in the array wins; if Up and Down are
            // both held, Down wins because it is checked second.
            foreach (Keys k in mods)
            {
                if (kbs.IsKeyDown(k))
                {
                    pressed = k;
                    if (kbs.IsKeyDown(Keys.Up))
                    {
                        state = ModState.Up;
                    }
                    if (kbs.IsKeyDown(Keys.Down))
                    {
                        state = ModState.Down;
                    }
                }
            }


            // Nothing changes unless both a numpad key and a direction are held.
            if (!pressed.HasValue || state == ModState.None)
                return;

            switch (pressed.Value)
            {
                case Keys.NumPad1:
                    PhysicsPlayerConstraints.MoveSpeed += (state == ModState.Up ? .1f : -.1f);
                    break;
                case Keys.NumPad2:
                    PhysicsPlayerConstraints.BoostSpeed += (state == ModState.Up ? .1f : -.1f);
                    break;
                case Keys.NumPad3:
                    PhysicsPlayerConstraints.JumpVelocity += (state == ModState.Up ? .1f : -.1f);
                    break;
                case Keys.NumPad4:
                    PhysicsPlayerConstraints.SpinSpeed += (state == ModState.Up ? .1f : -.1f);
                    break;
                default:
                    break;
            }
        }
    }
}
