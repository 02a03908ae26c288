/*
 * Declares an internal PauseMenu class whose only member is an empty parameterless constructor.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using BelveRio.Core.SpriteDrawing;
using BelveRio.Core.GameComponents;
using BelveRio.Core;
using BelveRio.Common;

namespace BelveRio.Menus
{
    class PauseMenu
    {
        public PauseMenu()
        { 
            
        }
    }
}
