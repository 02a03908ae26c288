/*
 * Draws black bars across the top and bottom of the screen, each a tenth of the screen height, but
 * only while On is true.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using BelveRio.Core;

namespace BelveRio.Common
{
    public class LetterBox : IDisposable
    {
       ContentInfo<Texture2D> texture;
        Rectangle topBar;
        Rectangle bottomBar;
        public bool On = false;

        public bool Off { get { return !On; } }

        public LetterBox()
        {
            texture = new ContentInfo<Texture2D>("textures/blackout");
            // Computed once from Global3dGame.ScreenSize, so that size must be set before
            // construction; a height of 720 gives 72-pixel bars, with the bottom one starting at
            // 648.
            int height = (int)(Global3dGame.ScreenSize.Y * 0.1f);
            topBar = new Rectangle(0, 0, Global3dGame.ScreenSize.X, height);
            bottomBar = new Rectangle(0, Global3dGame.ScreenSize.Y - height, Global3dGame.ScreenSize.X, height);
        }

        public void Draw(SpriteBatch sb)
        {
            if (Off) return;
            sb.Draw(texture.Asset, topBar, Color.Black);
            sb.Draw(texture.Asset, bottomBar, Color.Black);
        }

        public void Dispose()
        {
            if(texture != null)
                texture.Release();
        }
    }
}
