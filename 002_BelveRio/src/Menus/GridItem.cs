/*
 * Pairs an item's data with the rectangle it is drawn in.
 */
using Microsoft.Xna.Framework;
namespace BelveRio.Menus
{
    public class GridItem
    {

        public IGridItemOwnable  ItemData { get; set; }
        public Rectangle Rectangle = new Rectangle();
    }
}
