using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BelveRio.Core.SpriteDrawing
{
    /// <summary>
    /// A texture drawn into a rectangle; at a position it keeps the texture's own size.
    /// </summary>
    public class SpriteDrawableTexture : ISpriteDrawable
    {
        public SpriteDrawableTexture(Texture2D texture, Vector2 position)
            : this(texture, new Rectangle((int)position.X, (int)position.Y, texture.Width, texture.Height))
        {
        }

        public SpriteDrawableTexture(Texture2D texture, Rectangle rectangle)
        {
            Texture = texture;
            Rectangle = rectangle;
        }

        public Texture2D Texture { get; set; }

        public Rectangle Rectangle { get; set; }

        public double? Expiration { get; set; }

        public bool RemoveOnExpiration { get; set; }

        /// <summary>
        /// Expects a sprite batch that has begun; draws nothing once expired.
        /// </summary>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            if (!Expiration.HasValue || Expiration.Value > 0)
            {
                spriteBatch.Draw(Texture, Rectangle, Color.White);
            }
        }
    }
}
