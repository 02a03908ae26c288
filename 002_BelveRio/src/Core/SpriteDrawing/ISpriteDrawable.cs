using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BelveRio.Core.SpriteDrawing
{
    /// <summary>
    /// Something drawn with a sprite batch; once Expiration reaches zero it is no longer drawn.
    /// </summary>
    public interface ISpriteDrawable
    {
        void Draw(GameTime gameTime, SpriteBatch spriteBatch);

        double? Expiration { get; set; }

        bool RemoveOnExpiration { get; set; }
    }
}
