/*
 * Declares a contract for objects that expose a settable 3D position and a quaternion rotation.
 */
using Microsoft.Xna.Framework;

namespace BelveRio.Common
{
    public interface IPositionable
    {
        Vector3 Position { get; set; }

        Quaternion Rotation { get; set; }
    }
}
