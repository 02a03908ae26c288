using Microsoft.Xna.Framework.Graphics;
using BelveRio.Menus;

namespace Happy.ScreenManagement
{
    /// <summary>
    /// Represents an instance of a menuitem for the select list within the game options menu
    /// </summary>
    public class StartMenuItem : IGridItemOwnable
    {
        /// <summary>
        /// Gets or sets the name of the menuitem
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Gets or sets the key of the menuitem
        /// </summary>
        public string Key { get; set; }
        /// <summary>
        /// Gets or sets the texture of the menuitem
        /// </summary>
        public Texture2D Texture { get; set; }
    }
}
