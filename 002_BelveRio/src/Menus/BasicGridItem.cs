/*
 * Simple grid item that wraps a texture given at construction and has settable Name, Description
 * and Value; Texture has only a getter, so the texture cannot be changed afterwards.
 */
using Microsoft.Xna.Framework.Graphics;

namespace BelveRio.Menus
{
    public class BasicGridItem : IGridItemOwnable
    {
        private Texture2D _texture;

        public BasicGridItem(Texture2D tex)
        {
            _texture = tex;
        }

        #region IGridItemOwnable Members

        public string Name
        {
            get;
            set;
        }

        public string Description
        {
            get;
            set;
        }
        public double Value
        {
            get;
            set;
        }

        public Texture2D Texture
        {
            get
            {
                return _texture;
            }
        }
        #endregion
    }
}
