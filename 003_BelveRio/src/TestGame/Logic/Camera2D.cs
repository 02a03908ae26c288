/*
 * Follows the player's physics body with a smoothed translation and blends both zoom scale and a
 * position offset between two limits, driven by the triggers. Initialize must run once the
 * graphics device exists, because it caches half the viewport size, and Update then rebuilds
 * CameraView every frame. SetZoom supplies the offsets and the zoom step. Until it is called, the
 * offsets stay zero and ZoomSpeed stays 0, so the triggers change nothing.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using BelveRio.Core;
using TestGame.Utility;

namespace TestGame.Logic
{
	public class Camera2D
	{
		private float halfViewPortWidth;
		private float halfViewPortHeight;
		
		public Vector2 CamMoveSpeed;
		
		public float MaxCameraZoom
		{
			get;
			set;
		}
		public float MinCameraZoom
		{
			get;
			set;
		}
		
		public Vector3 MinZoomPositionOffset
		{
			get;
			set;
		}
		
		public Vector3 MaxZoomPositionOffset
		{
			get;
			set;
		}
		
		public float CurrentZoom = 1f;
		
		public void SetZoom(float minZoom, float maxZoom, Vector3 minZoomPosOffset, Vector3 maxZoomPosOffset)
		{
			this.MinZoomPositionOffset = minZoomPosOffset;
			this.MaxZoomPositionOffset = maxZoomPosOffset;
			
			this.MinCameraZoom = minZoom;
			this.MaxCameraZoom = maxZoom;
			
			// Each frame a trigger is held shifts the blend by this step, so crossing the full 0
			// to 1 range takes 200 frames.
			ZoomSpeed = 0.005f;
		}

		private Vector3 cameraPosition = Vector3.One;
		public Matrix CameraView;
		public Vector3 CameraOffset	= new Vector3(0f, -5f, 0f);
		
		public Camera2D()
		{
			this.CameraView = Matrix.Identity;
			
			this.MaxCameraZoom = 1f;
			this.MinCameraZoom = 0.66f;
			
			this.CamMoveSpeed = new Vector2(0.08f, 0.075f);
		}
		
		public void Initialize()
		{
			// The half sizes are added to the negated player position so that the player ends up
			// at the centre of the screen.
			halfViewPortWidth = Global2dGame.GraphicsDevice.Viewport.Width 	* 0.5f;
			halfViewPortHeight = Global2dGame.GraphicsDevice.Viewport.Height * 0.5f;
			
			// The zoom blend starts halfway between the two limits.
			CurrentZoom = 0.5f;
		}
		
		public float ZoomSpeed
		{
			get;
			set;
		}
		
		public void Update()
		{
			// Each axis closes a fixed fraction of the gap per frame: with 0.08 the camera covers
			// 8% of the remaining X distance, which gives a smooth lag rather than a hard lock.
			cameraPosition.X = MathHelper.Lerp(cameraPosition.X, -ConvertUnits.ToDisplayUnits(Global2dGame.Player.Body.Position.X) + halfViewPortWidth, CamMoveSpeed.X);
			cameraPosition.Y = MathHelper.Lerp(cameraPosition.Y, -ConvertUnits.ToDisplayUnits(Global2dGame.Player.Body.Position.Y) + halfViewPortHeight, CamMoveSpeed.Y);
			
			if(Global2dGame.Input.CheckButtonPressed(Buttons.LeftTrigger))
			{
				CurrentZoom -= ZoomSpeed;
			}
			
			if(Global2dGame.Input.CheckButtonPressed(Buttons.RightTrigger))
			{
				CurrentZoom += ZoomSpeed;
			}
			
			// CurrentZoom is a blend factor between the limits, not a scale. At 0.5 with the
			// default limits, the scale is Lerp(0.66, 1, 0.5) = 0.83.
			CurrentZoom = MathHelper.Clamp(CurrentZoom, 0f, 1f);
			
			CameraOffset = Vector3.Lerp(MinZoomPositionOffset, MaxZoomPositionOffset, CurrentZoom);
			
		
			// The translation is applied before the scale, so zooming shrinks or grows the already
			// translated scene about the screen origin.
			CameraView = Matrix.CreateTranslation(cameraPosition + CameraOffset) * Matrix.CreateScale(MathHelper.Lerp(MinCameraZoom, MaxCameraZoom, CurrentZoom));
		}  
	}
}
