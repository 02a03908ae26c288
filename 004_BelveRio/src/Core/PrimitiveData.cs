/*
 * Groups an array of Vert values with an integer index array.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
namespace BelveRio.Core
{
    public class PrimitiveData
    {
        public Vert[] Verticies;
        public int[] Indicies;
    }
}
