/*
 * Declares an empty class in BelveRio.Common that has no members and so no behavior.
 */
#region Using Statements

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

#endregion

namespace BelveRio.Common
{
    public class GameEntryPoint
    {
       
    }
}
