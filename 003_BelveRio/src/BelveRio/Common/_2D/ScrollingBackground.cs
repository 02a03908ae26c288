/*
 * Scrolls a wide background texture sideways in step with the player. Update maps the player's X
 * between MinLevelX and MaxLevelX onto the X of the source rectangle, and Draw copies that window
 * of the texture to the screen.
 */
using BelveRio.Core;
using Microsoft.Xna.Framework;
using TestGame.Logic;
using TestGame.Utility;

namespace BelveRio.Common._2D
{
    public class ScrollingBackground
    {

        public Rectangle WindowRectangle;
        public Rectangle Rectangle;

        ContentInfo<Microsoft.Xna.Framework.Graphics.Texture2D> Texture;
        public float MaxLevelX { get; set; }
        public float MinLevelX { get; set; }
        public float PlayerX { get; set; }

        float moveXRoom;

        public ScrollingBackground(string texturePath, float minLevelX, float maxLevelX, Rectangle window)
        {

            Texture = new ContentInfo<Microsoft.Xna.Framework.Graphics.Texture2D>(texturePath);

            MaxLevelX = maxLevelX;
            MinLevelX = minLevelX;
            Rectangle = window;

            WindowRectangle =
                new Rectangle(0, 260, Global2dGame.GraphicsDevice.Viewport.Width,
                    Global2dGame.GraphicsDevice.Viewport.Height);

            // Farthest the source window can slide: a 2000-wide texture and an 800-wide window
            // give 1200, so a player halfway through the level sets Rectangle.X to 600.
            moveXRoom = Texture.Asset.Width - Rectangle.Width;
        }

        public void Update()
        {
            PlayerX = ConvertUnits.ToDisplayUnits(Global2dGame.Player.Body.Position).X;

            float percentTraveled = (PlayerX - MinLevelX) / (MaxLevelX - MinLevelX);
            Rectangle.X = (int)MathHelper.Lerp(0, moveXRoom, percentTraveled);
        }

        public void Draw()
        {
            // Runs its own Begin/End pair, so call it outside any other open sprite batch.
            Global2dGame.SpriteBatch.Begin();
            Global2dGame.SpriteBatch.Draw(Texture.Asset, WindowRectangle, Rectangle, Color.White);
            Global2dGame.SpriteBatch.End();
        }
    }



}
