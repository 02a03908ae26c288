/*
 * Extension helpers for Farseer bodies and vector lists.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Collision;
using TestGame.Utility;
using FarseerPhysics.Common;

namespace TestGame.Logic
{
    public static class Extensions
    {
        /// <summary>
        /// Collects, for each fixture, the corners of its shape's axis-aligned bounding box in
        /// world space rather than the shape's own vertices, so circles and polygons alike come
        /// back as box corners.
        /// </summary>
        public static List<Vector2> GetVertices(this Body body)
        {
            List<Vector2> vertices = new List<Vector2>();
            Transform transform;
            AABB aabb;
            foreach (var fixture in body.FixtureList)
            {
                fixture.Body.GetTransform(out transform);
                fixture.Shape.ComputeAABB(out aabb, ref transform, 0);

                foreach (var v in aabb.GetVertices())
                {
                    vertices.Add(v);
                }
            }
            return vertices;
        }

        /// <summary>
        /// Lifts each 2D point into 3D with Z set to 0, keeping the order.
        /// </summary>
        public static List<Vector3> ConvertToVector3(this List<Vector2> list)
        {
            List<Vector3> retList = new List<Vector3>();

            foreach (var x in list)
            {
                retList.Add(
                    new Vector3(x, 0));
            }

            return retList;
        }
    }
}
