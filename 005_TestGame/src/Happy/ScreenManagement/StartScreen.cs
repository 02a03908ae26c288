/*
 * Shows the start screen: it loads a dictionary of named ScreenSprite entries from the config path
 * and caches one texture per distinct asset path. It then builds a SelectList from the entries
 * marked as menu items. Initialize must run the three layout steps in order, because the texture
 * step and the menu step return early while the layout is null, and the menu step reads the
 * texture cache. Draw paints only the BGImage entry's texture over the full screen. Update checks
 * a fixed set of gamepad buttons each frame and starts the first entry of HappyGlobals.LevelNames
 * when any of them is pressed.
 */
using System.Collections.Generic;
using BelveRio.Common.ContentTypes;
using BelveRio.Core;
using BelveRio.Core.GameComponents;
using BelveRio.Core.SpriteDrawing;
using BelveRio.Menus;
using Happy.Logic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System;
using TestGame.Logic;
													

namespace Happy.ScreenManagement
{
    /// <summary>
    /// Represents the startscreen where you can browse around in the game
    /// </summary>
    public class StartScreen : GameScreenBase
    {
        /// <summary>
        /// Layout dictionary keys: BGImage names the background entry and MenuPos names the entry
        /// whose Rectangle places the select list. The MenuItem token followed by an underscore
        /// marks menu entries.
        /// </summary>
        private const string SETTING_BGIMAGE = "BGImage";
        private const string SETTING_MENU_POS = "MenuPos";
        private const string SETTING_MENU_ITEM_TOKEN = "MenuItem";
        /// <summary>
        /// Set by the constructor and passed to LoadMenuLayout from Initialize.
        /// </summary>
        private string configPath = string.Empty;

        /// <summary>
        /// Gets the name of the startmenu
        /// </summary>
        public static readonly string DefaultName = "StartScreen";

        private SpriteDrawableTexture levelSection;
        private ContentInfo<Song> music;

        private SpriteBatch spriteBatch;
        private SelectList list;
        private ContentInfo<SpriteFont> titleFont;
        /// <summary>
        /// Stays null until LoadMenuLayout succeeds; LoadAllTextures and RenderMenuLayout do
        /// nothing while it is null.
        /// </summary>
        private Dictionary<string, ScreenSprite> MenuLayoutSettings = null;
        private ContentInfo<Texture2D> blankTex;
        /// <summary>
        /// Keyed by asset path, so several layout entries that share a texture load it once.
        /// </summary>
        private Dictionary<string, ContentInfo<Texture2D>> CachedTextures = null;
        /// <summary>
        /// Only true after RenderMenuLayout has added every menu item; an early return leaves it
        /// false.
        /// </summary>
        private bool HasMenuLayoutBeenSet;

        /// <summary>
        /// Load a MenuLayout definition from the specified layout path
        /// </summary>
        /// <param name="layoutPath">The path to the menu layout definition</param>
        public void LoadMenuLayout(string layoutPath)
        {
            // A null path leaves the layout unset, so the later layout steps are skipped.
            if (layoutPath == null)
            {
                return;
            }

            try
            {
                // Only the first successful load is kept. A later call with a different path
                // leaves the earlier layout in place.
                if (MenuLayoutSettings == null)
                {
                    ContentInfo<Dictionary<string, ScreenSprite>> menuLayout = new ContentInfo<Dictionary<string, ScreenSprite>>(layoutPath);
                    MenuLayoutSettings = menuLayout.Asset;
                }
            }
            catch (Exception ex)
            {
                // Any load failure is rethrown with the path in the message and the original
                // exception as the inner exception.
                throw new Exception("Failed Loading layoutPath for a store - " + layoutPath, ex);
            }
        }

        /// <summary>
        /// Load the textures referenced in the MenuLayout
        /// </summary>
        public void LoadAllTextures()
        {
            if (MenuLayoutSettings == null)
            {
                return;
            }

            titleFont = new ContentInfo<SpriteFont>("fonts/arial");

            // A failure to load the white texture is swallowed, which leaves blankTex null.
            try
            {
                blankTex = new ContentInfo<Texture2D>("textures/white");
            }
            catch { }

            CachedTextures = new Dictionary<string, ContentInfo<Texture2D>>();

            foreach (KeyValuePair<string, ScreenSprite> item in MenuLayoutSettings)
            {
                // Entries with an empty asset path are skipped. If the background and a menu item
                // name the same path, ContainsKey makes that path load once.
                if (!string.IsNullOrEmpty(item.Value.AssetPath) && !CachedTextures.ContainsKey(item.Value.AssetPath))
                {
                    CachedTextures.Add(item.Value.AssetPath, new ContentInfo<Texture2D>(item.Value.AssetPath));
                }
            }


            // Loaded directly by asset name rather than through the layout, and placed at (600,
            // 100).
            levelSection = new SpriteDrawableTexture(new ContentInfo<Texture2D>("selectLevel").Asset, new Vector2(600, 100));
        }

        /// <summary>
        /// Render the MenuLayout by applying it property to the controls
        /// </summary>
        public void RenderMenuLayout()
        {
            // Cleared first, so a missing layout or an exception part way through leaves the flag
            // false.
            HasMenuLayoutBeenSet = false;

            if (MenuLayoutSettings == null)
            {
                return;
            }

            if (MenuLayoutSettings.ContainsKey(SETTING_MENU_POS))
            {
                list = new SelectList(Global3dGame.Game, MenuLayoutSettings[SETTING_MENU_POS].Rectangle,
                    new Point(350, 50));
            }

            foreach (string key in MenuLayoutSettings.Keys)
            {
                // Contains rather than StartsWith, so a key with "MenuItem_" anywhere in it counts
                // as a menu entry.
                if (key.Contains(SETTING_MENU_ITEM_TOKEN + "_"))
                {
                    GridItem gridItem = new GridItem();
                    StartMenuItem item = new StartMenuItem();
                    // The display name comes from the entry's Name, not from the dictionary key,
                    // with the token removed: "MenuItem_Play" becomes "Play".
                    item.Name = MenuLayoutSettings[key].Name.Replace(SETTING_MENU_ITEM_TOKEN + "_", string.Empty);
                    // The entry's AssetPath must already be a key in CachedTextures, so
                    // LoadAllTextures must run first. An entry with an empty path was never
                    // cached, and looking it up throws KeyNotFoundException.
                    item.Texture = CachedTextures[MenuLayoutSettings[key].AssetPath].Asset;
                    item.Key = MenuLayoutSettings[key].ExtString;
                    list.Add(item);
                }
            }

            HasMenuLayoutBeenSet = true;
            
        }

        /// <summary>
        /// The buttons are checked in this order and the first one pressed wins: with A and X held
        /// together, A is recorded.
        /// </summary>
        private Buttons[] PossibleStartButtons =
        {
            Buttons.A,Buttons.B,Buttons.RightShoulder,Buttons.LeftShoulder,Buttons.X,Buttons.Y,
            Buttons.Start
        };

        Buttons? PressedStartButton = null;

        /// <summary>
        /// Constructs a new startscreen object
        /// </summary>
        /// <param name="game">The game this screen should be used within</param>
        public StartScreen(
            Game game,
            string screenConfigPath
            )
            : base(game,
            DefaultName
            )
        {

            configPath = screenConfigPath;
        }

        #region IGameScreen Members

        /// <summary>
        /// Initializes the screen and loads its menu layout.
        /// </summary>
        public override void Initialize()
        {
            
            anyDirNew = Vector2.Zero;
            anyDirOld = Vector2.Zero;

            base.Initialize();

            // The order is required: the textures need the layout, and the menu items read the
            // texture cache.
            LoadMenuLayout(configPath);
            LoadAllTextures();
            RenderMenuLayout();

            spriteBatch = new SpriteBatch(Global3dGame.GraphicsDevice);
        }

        /// <summary>
        /// Maps A, B, LeftShoulder, RightShoulder, X and Y to level indices 0 to 5, and any other
        /// button to 0. An index past the end falls back to 0: Y with three level names gives 5 ≥
        /// 3, so the first level is chosen.
        /// </summary>
        private string GetLevel(Buttons b)
        {
            int inx = 0;
            switch (b)
            {
                case Buttons.A:
                    inx = 0;
                    break;
                case Buttons.B:
                    inx = 1;
                    break;
                case Buttons.LeftShoulder:
                    inx = 2;
                    break;
                case Buttons.RightShoulder:
                    inx = 3;
                    break;
                case Buttons.X:
                    inx = 4;
                    break;
                case Buttons.Y:
                    inx = 5;
                    break;
                default:
                    inx = 0;
                    break;
            }

            if (inx >= HappyGlobals.LevelNames.Count)
            {
                inx = 0;
            }

            return HappyGlobals.LevelNames[inx];
        }

        private void CheckButtons()
        {
        }



        private Vector2 anyDirOld;
        private Vector2 anyDirNew;

        /// <summary>
        /// Starts the first level when one of the start buttons is pressed
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            // Cleared every frame, so a press recorded in an earlier frame does not carry over.
            PressedStartButton = null;


 
            foreach (Buttons button in PossibleStartButtons)
            {
                if (Global3dGame.Input.InputChecker.CheckButtonPressed(button))
                {
                    PressedStartButton = button;
                    break;
                }
            }

            if(PressedStartButton != null)
            {
                // Every start button leads to the first level name, whichever button was pressed.
                ScreenManagerImplementation.StartLevel(HappyGlobals.LevelNames[0]);
            }
        }
        
        public override void Draw(GameTime gameTime)
        {
            Global3dGame.GraphicsDevice.Clear(Color.Black);
            spriteBatch.Begin();
            // Needs a layout with a BGImage entry whose texture is cached. The texture is
            // stretched over the whole screen rectangle.
            spriteBatch.Draw(CachedTextures[MenuLayoutSettings[SETTING_BGIMAGE].AssetPath].Asset, Global2dGame.FullScreenRect, Color.White);
            spriteBatch.End();

        }

        public override void OnScreenActivating()
        {
            base.OnScreenActivating();
        }

        public override void OnScreenDeActivating()
        {
            base.OnScreenDeActivating();
        }
        #endregion

    }
}
