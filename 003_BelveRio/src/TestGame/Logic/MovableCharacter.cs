/*
 * Drives a physics body with forces and spin capped by PhysicsPlayerConstraints, allowing a jump
 * only after a qualifying ground contact. The collision handler sets the jump flag, and Jump
 * consumes it. Move gives less push while the flag is clear, that is, in the air. Setting
 * Direction raises CharacterDirectionChanged only when the value actually differs.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Collision;

using BelveRio.Core;

namespace TestGame.Logic
{
	public enum CharacterDirection
	{
		Right,
		Left
	}
	
	public class MovableCharacter : PhysicsEntity
	{
		private bool hasDirectionChanged;
		
		public event EventHandler CharacterDirectionChanged;
		CharacterDirection _direction;
		public CharacterDirection Direction
		{
			get
			{
				return _direction;
			}
			
			set
			{
				// Assigning the current direction again leaves the flag false, so no event fires.
				hasDirectionChanged = value != _direction;
				
				_direction = value;
				
				if(hasDirectionChanged)
				{
					OnCharacterDirectionChanged();
				}
			}
		}
		
		public Vector2 SpawnPoint
		{
			get;
			set;
		}
		
		public float MoveMultiplier
		{
			get;
			set;
		}
		
		public float SpinMultiplier
		{
			get;
			set;
		}
		
		public MovableCharacter()
		{
			this.MoveMultiplier = 0.6f;
			this.SpinMultiplier = 0.6f;
		}
		
		/// <summary>
		/// This is a force toward negative Y, applied once per allowed jump. JumpHeight reads and
		/// writes its Y part.
		/// </summary>
		Vector2 jump = new Vector2(0f, -7.5f);
		
		public bool isEligibleForJump;
		Manifold m;
		
		public float JumpHeight
		{
			get
			{
				return jump.Y;
			}
			
			set
			{
				jump.Y = value;
			}
		}
		
		public override void Init (string texturePath, string drawTexture, float scale, Vector2 position, BodyType bodyType, float friction, float density)
		{
			this.SpawnPoint = position;
			isEligibleForJump = false;
			base.Init(texturePath, drawTexture, scale, position, bodyType, friction, density);
			
			// The handler is attached after base.Init, because the body exists only once the base
			// has created it.
			Body.OnCollision += new OnCollisionEventHandler(Body_OnCollision);
			Body.Restitution = 0.425f;
			Body.LinearDamping = 1.0f;
		}
		
		public void Jump()
		{
			if(isEligibleForJump)
			{
				Body.ApplyForce(jump);
				isEligibleForJump = false;
				// Vertical speed is capped at ±31 by default, so repeated contacts cannot stack
				// jump speed.
				Body.LinearVelocity = new Vector2(Body.LinearVelocity.X, MathHelper.Clamp(Body.LinearVelocity.Y, -PhysicsPlayerConstraints.JumpVelocity, PhysicsPlayerConstraints.JumpVelocity));
			}
		}
		
		float dynamicMoveMultiplier = 1f;
		
		public void Move(Vector2 motion)
		{
			// Only horizontal input counts. Vertical motion comes from Jump alone.
			motion.Y = 0; //kill it if it's there
			if(motion.X != 0)
			{
				Body.AngularVelocity += motion.X * SpinMultiplier;
				Body.AngularVelocity = MathHelper.Clamp(Body.AngularVelocity, -PhysicsPlayerConstraints.SpinSpeed, PhysicsPlayerConstraints.SpinSpeed);
				// With the default 0.6, the push is 0.6 while the jump flag is set and 0.6 × 0.54
				// = 0.324 while it is clear.
				dynamicMoveMultiplier = isEligibleForJump ? MoveMultiplier : MoveMultiplier * 0.54f;
				Body.ApplyForce(motion * dynamicMoveMultiplier);
				Body.LinearVelocity = new Vector2(MathHelper.Clamp(Body.LinearVelocity.X, -PhysicsPlayerConstraints.MoveSpeed, PhysicsPlayerConstraints.MoveSpeed), Body.LinearVelocity.Y);
			}
		}
		
		bool Body_OnCollision (Fixture fixtureA, Fixture fixtureB, FarseerPhysics.Dynamics.Contacts.Contact contact)
		{
			contact.GetManifold(out m);
			
			// Only a contact normal pointing strongly toward negative Y, steeper than -0.7, counts
			// as ground, and only against Category 1 fixtures. Separating from a surface never
			// clears the flag; only Jump does.
			if(m.LocalNormal.Y < -0.7f)
			{
				if(fixtureB.CollisionCategories == Category.Cat1)
				{
					isEligibleForJump = true;
				}
			}
			// Returning true lets every contact resolve normally.
			return true;
		}
		
		protected virtual void OnCharacterDirectionChanged()
		{
			if(CharacterDirectionChanged != null)
			{
				CharacterDirectionChanged(this, EventArgs.Empty);
			}
		}
	}
}
