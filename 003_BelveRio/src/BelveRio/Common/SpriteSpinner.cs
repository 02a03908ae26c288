/*
 * Draws one texture spinning about its own center, adding SpinSpeed to the angle on every Draw
 * call. The constructor stores the center position and speed. Init loads the texture and fixes the
 * scaled draw position and the origin. Draw then renders through the shared sprite batch, so Init
 * must run before Draw, which reads texture.Asset.
 */
using BelveRio.Common._2D;
using BelveRio.Core;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using TestGame.Logic;
using TestGame.Utility;

namespace BelveRio.Common
{
    public class SpriteSpinner : IDrawable2D
    {
        public Vector2 Position;
        Rectangle sourceRect;
        Rectangle destRect;
        Vector2 origin;
        /// <summary>
        /// Set once in Init as Position times spatialScale, so Draw ignores any later change to
        /// Position.
        /// </summary>
        Vector2 adjustedPosition;
        float rot;
        public float SpinSpeed { get; set; }
        ContentInfo<Texture2D> texture;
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
            texture = new  ContentInfo<Texture2D>(texturePath);
            if (texture != null)
            {
                adjustedPosition = Position * spatialScale;

                origin = new Vector2(texture.Asset.Width / 2, texture.Asset.Height / 2);
            }
        }
        public void Draw(GameTime gameTime)
        {
            rot += SpinSpeed;
            if (rot > 1000000)
            {
                rot = 0;
            }

            Global2dGame.SpriteBatch.Draw(texture.Asset, adjustedPosition, null, Color.White, rot, origin, drawScale, SpriteEffects.None, 0);
        }
    }
}
