/*
 * Declares CollisionAction, a delegate type with no parameters and no return value.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
namespace BelveRio.Common
{
    public delegate void CollisionAction();
}
