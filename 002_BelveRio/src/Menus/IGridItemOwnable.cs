/*
 * Lets SelectGrid draw any data item by its Texture; items with a null texture are skipped.
 */
using Microsoft.Xna.Framework.Graphics;

namespace BelveRio.Menus
{
    public interface IGridItemOwnable
    {
        Texture2D Texture { get; }


    }
}
