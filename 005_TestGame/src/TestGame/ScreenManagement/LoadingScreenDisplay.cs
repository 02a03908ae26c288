/*
 * Draws the loading page: a full-viewport background, a loading sprite left of centre, and a
 * character sprite right of centre that spins a little further each update. Initialize must run
 * before Draw, because it creates the three textures and computes the rectangles from the viewport
 * and texture sizes.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using BelveRio.Core;

namespace TestGame.ScreenManagement
{
    /// <summary>
    /// This is the default loading display
    /// </summary>
    public class LoadingScreenDisplay : ILoadingPageDisplayManager
    {
        public string BackgroundPath;
        public string CharacterSpritePath;
        public string LoadingSpritePath;

        ContentInfo<Texture2D> bg;
        ContentInfo<Texture2D> character;
        ContentInfo<Texture2D> loading;
        Rectangle screenRect;
        Rectangle characterRect;
        Rectangle loadingRect;
        Vector2 characterOrigin;
        Rectangle characterSourceRect;
        float spin = 0;

        public LoadingScreenDisplay(string backgroundPath, string characterSpritePath, string loadingSpritePath)
        {
            this.BackgroundPath = backgroundPath;
            this.CharacterSpritePath = characterSpritePath;
            this.LoadingSpritePath = loadingSpritePath;

        }

        #region Updating/Drawing
        public void Update(GameTime gameTime, float value)
        {
            // Adds 0.04 radians per update, so at 60 updates a second the character turns about
            // 2.4 radians per second.
            spin += 0.04f;
        }

        public void Draw(GameTime gameTime, SpriteBatch sb, float value)
        {
            sb.Begin();
            sb.Draw(bg.Asset, screenRect, Color.White);
            sb.Draw(loading.Asset, loadingRect, Color.White);
            
            sb.Draw(character.Asset, characterRect, null, Color.White, spin, characterOrigin, SpriteEffects.None, 0);

            sb.End();
        }

        #endregion

        public void Initialize()
        {
            bg = new ContentInfo<Texture2D>(this.BackgroundPath);
            character = new ContentInfo<Texture2D>(CharacterSpritePath);
            loading = new ContentInfo<Texture2D>(LoadingSpritePath);

            screenRect = new Rectangle(0, 0, Global2dGame.GraphicsDevice.Viewport.Width, Global2dGame.GraphicsDevice.Viewport.Height);
            // With a 1280x720 viewport and a 200x100 loading sprite, loadingRect is (460, 310,
            // 200, 100): centred, then moved 80 pixels left.
            loadingRect = new Rectangle((Global2dGame.GraphicsDevice.Viewport.Width / 2) - (loading.Asset.Width / 2) - 80, (Global2dGame.GraphicsDevice.Viewport.Height / 2) - (loading.Asset.Height / 2), loading.Asset.Width, loading.Asset.Height);
            // The character is placed 140 pixels right of centre, but its top is computed from the
            // loading sprite's height.
            characterRect = new Rectangle((Global2dGame.GraphicsDevice.Viewport.Width / 2) - (character.Asset.Width / 2) + 140, (Global2dGame.GraphicsDevice.Viewport.Height / 2) - (loading.Asset.Height / 2), character.Asset.Width, character.Asset.Height);
            characterSourceRect = new Rectangle(0, 0, characterRect.Width, characterRect.Height);
            // SpriteBatch places this origin at characterRect's top-left, so the character spins
            // about that point.
            characterOrigin = new Vector2(characterRect.Width / 2, characterRect.Height / 2);
        }

    }
}
