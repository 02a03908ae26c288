/*
 * Creates an axis-aligned rectangular physics body from a size and top-left corner given in
 * display units, and keeps a pixel bounding rectangle of it. Draw and Dispose do nothing here.
 */
using System;
using Microsoft.Xna.Framework;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Common;
using FarseerPhysics.Factories;
using BelveRio.Core;
using TestGame.Utility;

namespace TestGame.Logic
{
	public class PhysicsBox : IDisposable, IDrawable2D
	{
		public Rectangle Box
		{
			get;
			protected set;
		}

		public Body Body;
		
		public Vector2 Size;
		
		public float Scale;
		
		/// <summary>
		/// Sets the position of the entity in the physics world.
		/// </summary>
		/// <param name="pos"></param>
		public void SetPosition(Vector2 pos)
		{
			// Size is already in simulation units, so adding half of it makes pos act as the
			// top-left corner, matching Init.
			Body.Position = new Vector2(ConvertUnits.ToSimUnits(pos.X) + Size.X * 0.5f, ConvertUnits.ToSimUnits(pos.Y) + (Size.Y * 0.5f));
		}
		
		public virtual void Init(Vector2 size, Vector2 topLeftCornerposition, BodyType bodyType, float friction, float density)
		{
			this.Size = ConvertUnits.ToSimUnits(size);
			// The body is placed by its centre, so half the display size is added to the corner
			// before conversion.
			var convertedCenterPos = ConvertUnits.ToSimUnits(topLeftCornerposition + size * 0.5f);
			Body = BodyFactory.CreateRectangle(Global2dGame.PhysicsSystem, this.Size.X, this.Size.Y, density, convertedCenterPos, bodyType);
            Body.BodyType = bodyType;
			Body.Friction = friction;
			
			RebuildBoundingBox();
		}
		
		public void RebuildBoundingBox()
		{
			var bb = BoundingBox.CreateFromPoints(Body.GetVertices().ConvertToVector3());
			
			// Each value is cast to int separately, so fractional pixels are truncated and the
			// rectangle can be a pixel smaller than the body.
			Box = new Rectangle((int)ConvertUnits.ToDisplayUnits(bb.Min.X),
			                    (int)ConvertUnits.ToDisplayUnits(bb.Min.Y),
			                    (int)ConvertUnits.ToDisplayUnits(bb.Max.X - bb.Min.X),
			                    (int)ConvertUnits.ToDisplayUnits(bb.Max.Y - bb.Min.Y));
		}
		
		public virtual void Draw(GameTime gt)
		{
		}
		
		public void Dispose()
		{
		}
	}
}
