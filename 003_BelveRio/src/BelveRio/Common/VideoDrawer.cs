/*
 * Plays a video muted and stretches a centered crop of each frame over the whole viewport. Init
 * loads the video, starts playback and works out the crop from SourceMargin. Draw copies the
 * player's current frame through the shared sprite batch, and draws nothing if no video was
 * loaded.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using TestGame.Logic;
using BelveRio.Core;
using Microsoft.Xna.Framework.Media;

namespace BelveRio.Common
{
    public class VideoDrawer : IDrawable2D
    {
        public VideoPlayer videoPlayer;
        public Video video;

        private Rectangle dest;
        private Rectangle source;

        public void Dispose()
        {
            if (videoPlayer != null)
                videoPlayer.Dispose();
        }
        /// <summary>
        /// Read only inside Init, so set it before calling Init for it to take effect.
        /// </summary>
        public bool LoopPlayback { get; set; }
        public float? SourceMargin { get; set; }


        public void Init(string videoPath)
        {
            video = new ContentInfo<Video>(videoPath).Asset;
            if (video != null)
            {
                videoPlayer = new VideoPlayer();
                videoPlayer.Play(video);
                videoPlayer.IsMuted = true;
                videoPlayer.IsLooped = LoopPlayback;

            }
            else
            {
                // Without a video there is nothing to crop or draw.
                return;
            }

            dest = new Rectangle(0, 0, Global2dGame.GraphicsDevice.Viewport.Width, Global2dGame.GraphicsDevice.Viewport.Height);

            // An unset margin becomes 0.3, the fraction of each dimension cut from every side.
            SourceMargin = SourceMargin == null ? 0.3f : SourceMargin;

            if (SourceMargin == null || SourceMargin == 0)
            {
                source = new Rectangle(0, 0, video.Width, video.Height);
            }
            else
            {
                // Example with margin 0.3 on a 1280x720 video: X = 384, Y = 216, width = 1280 -
                // 768 = 512 and height = 720 - 432 = 288, which is the middle 40% in each
                // direction.
                source = new Rectangle(

                  (int)(video.Width * SourceMargin),
                  (int)(video.Height * SourceMargin),
                  (int)(video.Width - (video.Width * SourceMargin) * 2),
                  (int)(video.Height - (video.Height * SourceMargin) * 2)

                );
            }
            


        }
        public void Draw(GameTime gameTime)
        {
            if (videoPlayer == null) return;
            Global2dGame.SpriteBatch.Draw(videoPlayer.GetTexture(), dest, source, Color.White);
        }
    }
}
