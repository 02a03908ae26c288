using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BelveRio.Core.GameComponents
{
    /// <summary>
    /// Starts its load object's Load when shown, shows the progress, then shows the loaded screen
    /// once it is ready, or its ErrorMessage if the load fails. A DisplayManager, when set, draws the
    /// page; otherwise it draws its own texture, sprite and progress. It works through
    /// Global3dGame.ScreenManager, since the manager it is built with may not exist yet.
    /// </summary>
    public class GameScreenLoadingPage : GameScreenBase
    {
        private const string DefaultFontPath = "fonts/loadingArial";
        private readonly string spritePath;
        private readonly string fontPath;
        private string texturePath;
        private ContentInfo<Texture2D> texture;
        private ContentInfo<Texture2D> sprite;
        private ContentInfo<SpriteFont> font;
        private SpriteBatch spriteBatch;
        private bool hasStartedLoad;

        /// <summary>
        /// The screen to load; when null, the manager's Playable3DScreen.
        /// </summary>
        public IAsynchLoadableGameScreen loadObject;

        public GameScreenLoadingPage(ScreenManager manager, string name, string texturePath, string spritePath, string fontPath)
            : base(Global3dGame.Game, name)
        {
            this.texturePath = texturePath;
            this.spritePath = spritePath;
            this.fontPath = fontPath ?? DefaultFontPath;
        }

        public ILoadingPageDisplayManager DisplayManager { get; set; }

        private IAsynchLoadableGameScreen LoadObject
        {
            get { return loadObject ?? Global3dGame.ScreenManager.Playable3DScreen; }
        }

        /// <summary>
        /// Readies the page for another load, drawn over the given texture.
        /// </summary>
        public void ResetLoadStatus(string texturePath)
        {
            hasStartedLoad = false;
            if (texturePath != this.texturePath)
            {
                this.texturePath = texturePath;
                texture = null;
            }
        }

        public override void Initialize()
        {
            base.Initialize();
            spriteBatch = new SpriteBatch(Global3dGame.GraphicsDevice);
            if (DisplayManager != null)
            {
                DisplayManager.Initialize();
            }
            else if (spritePath != null)
            {
                sprite = new ContentInfo<Texture2D>(spritePath);
            }
        }

        public override void Update(GameTime gameTime)
        {
            IAsynchLoadableGameScreen loading = LoadObject;
            // The load starts on the first update rather than inside ShowScreen, which may run in
            // the middle of the previous screen's update.
            if (!hasStartedLoad)
            {
                hasStartedLoad = true;
                loading.Load();
            }
            if (DisplayManager != null)
            {
                DisplayManager.Update(gameTime, loading.CurrentValue);
            }
            if (loading.IsReady && !loading.IsFailure)
            {
                Global3dGame.ScreenManager.ShowScreen((GameScreenBase)loading);
            }
        }

        public override void Draw(GameTime gameTime)
        {
            IAsynchLoadableGameScreen loading = LoadObject;
            Global3dGame.GraphicsDevice.Clear(Color.Black);
            if (DisplayManager != null)
            {
                DisplayManager.Draw(gameTime, spriteBatch, loading.CurrentValue);
            }
            else
            {
                if (texture == null && texturePath != null)
                {
                    texture = new ContentInfo<Texture2D>(texturePath);
                }
                spriteBatch.Begin();
                if (texture != null)
                {
                    spriteBatch.Draw(texture.Asset, Global3dGame.GraphicsDevice.Viewport.Bounds, Color.White);
                }
                if (sprite != null)
                {
                    Rectangle safe = Global3dGame.TitleSafeRect;
                    spriteBatch.Draw(sprite.Asset, new Vector2(safe.Right - sprite.Asset.Width, safe.Bottom - sprite.Asset.Height), Color.White);
                }
                spriteBatch.End();
            }
            string message = loading.IsFailure ? loading.ErrorMessage : (DisplayManager == null ? string.Format("{0:0}%", loading.CurrentValue) : null);
            if (message != null)
            {
                if (font == null)
                {
                    font = new ContentInfo<SpriteFont>(fontPath);
                }
                Rectangle safe = Global3dGame.TitleSafeRect;
                spriteBatch.Begin();
                spriteBatch.DrawString(font.Asset, message, new Vector2(safe.Left, safe.Bottom - font.Asset.LineSpacing), loading.IsFailure ? Color.Red : Color.White);
                spriteBatch.End();
            }
        }
    }
}
