/*
 * Declares two menu enums: three resize options, and left, right or center text alignment.
 */
using BelveRio.Common.ContentTypes;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace BelveRio.Menus
{
	public enum ResizeOption 
    { 
        NoResize, 
        FitToTextHeight, 
        ExpandToTextHeight 
    }

    public enum TextAlignment { Left, Right, Center }
}
