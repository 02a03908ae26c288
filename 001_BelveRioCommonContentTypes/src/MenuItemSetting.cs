/*
 * Mutable settings record for one menu entry; every property reads and writes its backing field
 * directly, with no validation.
 */
using Microsoft.Xna.Framework;

namespace BelveRio.Common.ContentTypes
{
    public class MenuItemSetting
    {
        string _name;
        string _assetPath;
        Rectangle _rectangle;
        /// <summary>
        /// The colour stays as text; nothing here converts it to a Color.
        /// </summary>
        string _colorHex;

        public string Name { get { return _name; } set { _name = value; } }
        public string AssetPath { get { return _assetPath; } set { _assetPath = value; } }
        public Rectangle Rectangle { get { return _rectangle; } set { _rectangle = value; } }
        public string ColorHex { get { return _colorHex; } set { _colorHex = value; } }
    }
}
