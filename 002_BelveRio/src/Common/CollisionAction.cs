using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using JigLibX.Physics;
namespace BelveRio.Common
{
    /// <summary>
    /// Callback run when a collision occurs, taking no arguments.
    /// </summary>
    public delegate void CollisionAction();
}
