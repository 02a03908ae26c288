/*
 * A drawable texture that loads its own image by content path when built and releases it on
 * Dispose; its Rectangle starts empty and is laid out later by SpatialNode2DManager.
 */
using BelveRio.Core;
using BelveRio.Core.SpriteDrawing;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using TestGame.Logic;

namespace BelveRio.Common._2D
{
    public class NodeDisplay : SpriteDrawableTexture
    {
        ContentInfo<Texture2D> content;
        public bool HasDrawnForFrame { get; set; }
        public string Path { get; set; }

        public NodeDisplay(string path) : base(null, new Rectangle())
        {
            content = new ContentInfo<Texture2D>(path);
            Texture = content.Asset;
            Path = path;
        }
        public void Dispose()
        {
            if (content != null)
            {
                content.Release();
            }
        }
    }

}
