/*
 * Vertex holding a 3D position and a 2D texture coordinate.
 */
using Microsoft.Xna.Framework;

namespace BelveRio.Core
{
    public struct Vert
    {
        public Vector3 position;
        public Vector2 TextureCoord;
    }
}
