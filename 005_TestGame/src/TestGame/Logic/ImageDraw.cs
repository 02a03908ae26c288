/*
 * Draws one content-managed texture through SpriteDrawableTexture at a position or into a
 * rectangle, and releases the texture's ContentInfo on Dispose.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using BelveRio.Core;
using BelveRio.Core.SpriteDrawing;

namespace TestGame.Logic
{
    public class ImageDraw : SpriteDrawableTexture, IDrawable2D
    {
        private ContentInfo<Texture2D> content;

        public void Dispose()
        {
            if (content != null)
            {
                content.Release();
            }
        }

        public ImageDraw(ContentInfo<Texture2D> tex, Vector2 pos)
            : base(tex.Asset, pos)
        {
            this.content = tex;
        }

        /// <summary>
        /// Position and size are truncated to ints, so pos (10.7, 5.2) with size (32.9, 16) gives
        /// Rectangle (10, 5, 32, 16).
        /// </summary>
        public ImageDraw(ContentInfo<Texture2D> tex, Vector2 pos, Vector2 size)
            : base(tex.Asset, new Rectangle((int)pos.X, (int)pos.Y, (int)size.X, (int)size.Y))
        {
            this.content = tex;
        }

        public void Draw(GameTime gameTime)
        {
            // Draws only while Expiration is unset or still above zero.
            if(!Expiration.HasValue || Expiration.Value > 0)
            {
                base.Draw(gameTime, Global2dGame.SpriteBatch);
            }
        }
    }
}
