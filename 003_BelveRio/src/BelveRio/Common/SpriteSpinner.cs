using BelveRio.Common._2D;
using BelveRio.Core;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using TestGame.Logic;
using TestGame.Utility;

namespace BelveRio.Common
{
    /// <summary>
    /// Sprite drawn centred on its origin and rotated a little more each time it is drawn.
    /// </summary>
    public class SpriteSpinner : IDrawable2D
    {
        public Vector2 Position;
        Rectangle sourceRect;
        Rectangle destRect;
        Vector2 orgin;
        Vector2 adjustedPosition;
        float rot;
        public float SpinSpeed { get; set; }
        ContentInfo<Texture2D> TEXTURE;
        float drawScale = 1.0f;

        public SpriteSpinner(Vector2 centerPos, float spinSpeed)
        {
            Position = centerPos;
            SpinSpeed = spinSpeed;

        }

        public void Dispose()
        {
        }

        public void Init(string texturePath, float spatialScale, float _drawScale)
        {
            drawScale = _drawScale;
            TEXTURE = new  ContentInfo<Texture2D>(texturePath);
            if (TEXTURE != null)
            {
                // Origin is the texture centre, so the sprite spins about its middle; integer
                // division drops half a pixel on odd sizes.
                int width = TEXTURE.Asset.Width;
                int height = TEXTURE.Asset.Height;

                // Only the draw position is scaled; Position itself keeps the unscaled value.
                float x = Position.X * spatialScale;
                float y = Position.Y * spatialScale;


                adjustedPosition = new Vector2(x, y);

                orgin = new Vector2(TEXTURE.Asset.Width / 2, TEXTURE.Asset.Height / 2);
            }
        }
        public void Draw(GameTime gameTime)
        {
            // Rotation advances once per Draw call, so spin speed follows frame rate rather than
            // elapsed time.
            rot += SpinSpeed;
            // Resetting caps the angle so it never grows without bound; the jump to zero is not a
            // multiple of two pi, so the sprite can visibly snap.
            if (rot > 1000000)
            {
                rot = 0;
            }

            Global2dGame.SpriteBatch.Draw(TEXTURE.Asset, adjustedPosition, null, Color.White, rot, orgin, drawScale, SpriteEffects.None, 0);
        }
    }
}
