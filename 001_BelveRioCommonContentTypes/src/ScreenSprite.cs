/*
 * Mutable record for one on-screen sprite; each property, ExtRect and ExtString included, reads
 * and writes its field unchecked.
 */
using Microsoft.Xna.Framework;

namespace BelveRio.Common.ContentTypes
{
    public class ScreenSprite
    {
        string _name;
        Rectangle _rectangle;
        string _assetPath;
        Rectangle _extRect;
        string _extString;

        public string Name { get { return _name; } set { _name = value; } }
        /// <summary>
        /// Rectangle is a struct, so the getter returns a copy; to change it, assign a whole new
        /// value.
        /// </summary>
        public Rectangle Rectangle { get { return _rectangle; } set { _rectangle = value; } }
        public string AssetPath { get { return _assetPath; } set { _assetPath = value; } }
        public Rectangle ExtRect { get { return _extRect; } set { _extRect = value; } }
        public string ExtString { get { return _extString; } set { _extString = value; } }
    }
}
