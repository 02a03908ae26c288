/*
 * Builds a single compound physics body either from caller-supplied polygons or from an outline
 * traced out of a texture's pixels. It then draws a sprite at the body's position and rotation,
 * and releases its textures on Dispose. In the texture path, the outline is centred on its
 * centroid, simplified, split into convex pieces through a three-step fallback, scaled into
 * simulation units, and optionally passed to SerializeVertsMethod. The sprite origin is set to
 * that centroid so the drawn image lines up with the body.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using FarseerPhysics.Common.Decomposition;
using FarseerPhysics.Common;
using BelveRio.Core;
using FarseerPhysics.Common.PolygonManipulation;
using TestGame.Utility;

namespace TestGame.Logic
{
	public interface IDrawable2D
	{
		void Draw(GameTime gameTime);
		
		void Dispose();
	}
	
	public delegate void SerializeVertsDelegate(List<Vertices> verts, string path);
	
	public class PhysicsEntity : IDisposable, IDrawable2D
	{
		/// <summary>
		/// When this is set, the texture overload of Init hands it the convex pieces before
		/// scaling, together with the texture path.
		/// </summary>
		public SerializeVertsDelegate SerializeVertsMethod;
		
		public Rectangle Box
		{
			get;
			protected set;
		}
		
		/// <summary>
		/// This is the distance in pixels from the bounding box corner to the body position.
		/// </summary>
		protected Point BoxPositionOffSet
		{
			get;
			set;
		}

		public Body Body;
		public Vector2 Origin;
		public ContentInfo<Texture2D> Texture;
		public ContentInfo<Texture2D> DrawTexture;
		
		protected Color DrawColor = Color.White;
		
		/// <summary>
		/// Sets the position of the entity in the physics world.
		/// </summary>
		/// <param name="pos"></param>
		public void SetPosition(Vector2 pos)
		{
			Body.Position = new Vector2(ConvertUnits.ToSimUnits(pos.X), ConvertUnits.ToSimUnits(pos.Y));
		}
		
		/// <summary>
		/// Tries Bayazit first, then ear clipping, then Seidel with tolerance 0.003. The message of
		/// each failure is appended to error, and null is returned only when all three fail.
		/// </summary>
		public List<Vertices> CompositeDecompose(Vertices vert, out string error)
		{
			error = "";
			try
			{
				return BayazitDecomposer.ConvexPartition(vert);
			}
	        catch(Exception ex)
			{
				error += ex.Message;
		        try
				{
					return EarclipDecomposer.ConvexPartition(vert);
				}
		        catch(Exception ex2)
				{
					error += ex2.Message;
					try
					{
						return SeidelDecomposer.ConvexPartition(vert, 0.003f);
					}
					catch(Exception ex3)
					{
						error += ex3.Message;
					}
				}
			}
			
			return null;
		}
		
		public float Scale;
		
		public string GeometryTexturePath
		{
			get;
			protected set;
		}
        
		/// <summary>
		/// Only the polygon overload of Init adds to this list.
		/// </summary>
		List<Body> bodies = new List<Body>();
		
		public virtual void Init(List<Vertices> shapes, string drawTexturePath, float scale,
			Vector2 position, BodyType bodyType, float friction, float density)
		{
			this.Scale = scale;
			
			foreach(var shape in shapes)
			{
				for(int i = 0; i < shape.Count; i++)
				{
					// The caller's vertex lists are changed in place: each point is converted to
					// simulation units and multiplied by scale.
					shape[i] = ConvertUnits.ToSimUnits(shape[i]) * scale;
				}
			}
			
			// One body holds every shape, as in the texture overload.
			Body = BodyFactory.CreateCompoundPolygon(Global2dGame.PhysicsSystem, shapes, density, ConvertUnits.ToSimUnits(position), bodyType);
			Body.BodyType = bodyType;
			Body.Friction = friction;
			bodies.Add(Body);
			
			if(!string.IsNullOrEmpty(drawTexturePath))
			{
				DrawTexture = new ContentInfo<Texture2D>(drawTexturePath);
			}
		}
		
        public virtual void Init(string texturePath, string drawTexturePath, float scale,
			Vector2 position, BodyType bodyType, float friction, float density)
        {
			GeometryTexturePath = texturePath;
			Scale = scale;
            Vector2 convertedPosition = new Vector2(ConvertUnits.ToSimUnits(
                                                        position.X), ConvertUnits.ToSimUnits(position.Y));
			
            Texture = new ContentInfo<Texture2D>(GeometryTexturePath);
			// This reads one uint per pixel, which is the input the outline tracing needs.
			uint[] data = new uint[Texture.Asset.Width * Texture.Asset.Height];
			Texture.Asset.GetData<uint>(data);
			
			Vertices vert = PolygonTools.CreatePolygon(data, Texture.Asset.Width, true);
			// The outline is moved so its centroid sits at zero, making the body's position its
			// centroid.
			Vector2 centroid = -vert.GetCentroid();
			vert.Translate(ref centroid);
			
				// The centroid in texture pixels becomes the sprite origin, so Draw rotates the
				// image about the same point as the body.
				Origin = -centroid;
			
			// Vertices closer together than 1 pixel are dropped before decomposition.
			vert = SimplifyTools.ReduceByDistance(vert, 1f);
			
			string errorOutput;
			List<Vertices> shapes = CompositeDecompose(vert, out errorOutput);
			
			if( shapes == null)
			{
				throw new Exception("Failed decomosing the verticies of the texture polygon : " + errorOutput);
			}
			
			// One factor does both jobs: it converts pixels to simulation units and then applies
			// the entity scale.
			Vector2 scaleV = new Vector2(ConvertUnits.ToSimUnits(1)) * Scale;
			foreach(var shape in shapes)
			{
				shape.Scale(ref scaleV);
			}

            Body = BodyFactory.CreateCompoundPolygon(Global2dGame.PhysicsSystem, shapes, density, convertedPosition, bodyType);
            Body.BodyType = bodyType;
			
			if(SerializeVertsMethod != null)
			{
				// The outline is decomposed again, because the earlier pieces have been scaled in
				// place. The serialized pieces stay in centred pixel units.
				SerializeVertsMethod(CompositeDecompose(vert, out errorOutput), texturePath);
			}
			
            Body.Friction = friction;
			
			if(!string.IsNullOrEmpty(drawTexturePath))
			{
				DrawTexture = new ContentInfo<Texture2D>(drawTexturePath);
			}
			
			RebuildBoundingBox();
        }
		
		public void RebuildBoundingBox()
		{
			var bb = BoundingBox.CreateFromPoints(Body.GetVertices().ConvertToVector3());
			
			Box = new Rectangle((int)ConvertUnits.ToDisplayUnits(bb.Min.X),
								(int)ConvertUnits.ToDisplayUnits(bb.Min.Y),
								(int)ConvertUnits.ToDisplayUnits(bb.Max.X - bb.Min.X),
								(int)ConvertUnits.ToDisplayUnits(bb.Max.Y - bb.Min.Y));
			
			// For example, a body at pixel (100, 80) with a box corner at (90, 60) gives an offset
			// of (10, 20).
			BoxPositionOffSet = new Point((int)ConvertUnits.ToDisplayUnits(Body.Position.X) - Box.X, (int)ConvertUnits.ToDisplayUnits(Body.Position.Y) - Box.Y);
		}
		
		public virtual void Draw(GameTime gt)
		{
            // DrawTexture takes priority when it is set. Otherwise the texture used for the
            // outline is drawn.
            Global2dGame.SpriteBatch.Draw(DrawTexture == null ? Texture.Asset : DrawTexture.Asset, ConvertUnits.ToDisplayUnits(Body.Position),
                                       null, DrawColor, Body.Rotation, Origin, Scale, SpriteEffects.None, 0);
		}
		
		public void Dispose()
		{
			if(Texture != null)
			{
				Texture.Release();
			}
			
			if(DrawTexture != null)
			{
				DrawTexture.Release();
			}
		}
	}
}
