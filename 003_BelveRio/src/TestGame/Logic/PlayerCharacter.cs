/*
 * Player character that draws red when facing right and white when facing left, mirrors the sprite
 * when facing left, and can override the drawing origin and scale.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using BelveRio.Core;
using FarseerPhysics.Dynamics;
using TestGame.Utility;

namespace TestGame.Logic
{
	public class PlayerCharacter : MovableCharacter
	{
		public PlayerCharacter ()
		{
		}

        /// <summary>
        /// When these are null, Draw falls back to Origin and Scale from the physics setup.
        /// </summary>
        public Vector2? DrawTextureOrigin
        {
            get;
            set;
        }
        
        public float? DrawTextureScale
        {
            get;
            set;
        }
		
		protected override void OnCharacterDirectionChanged ()
		{
			// The colour is set before the base raises the event, so handlers already see the new
			// tint.
			switch(Direction)
			{
				case CharacterDirection.Right:
					DrawColor = Color.Red;
					break;
				
				case CharacterDirection.Left:
					DrawColor = Color.White;
					break;
			}
			
			base.OnCharacterDirectionChanged ();
		}

        public override void Draw(GameTime gt)
        {
            Global2dGame.SpriteBatch.Draw(DrawTexture == null ? Texture.Asset : DrawTexture.Asset, ConvertUnits.ToDisplayUnits(Body.Position),
                                       null, DrawColor, Body.Rotation, DrawTextureOrigin != null ? DrawTextureOrigin.Value : Origin,
                                       DrawTextureScale != null ? DrawTextureScale.Value : Scale, Direction == CharacterDirection.Right ? SpriteEffects.None : SpriteEffects.FlipHorizontally, 0);
        }
	}
}
