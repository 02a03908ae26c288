// Stand-in for Farseer Physics 2D (not served by any registry): a small working physics with only
// the members this project calls. Here: vertices, outline tracing, decomposition, factories.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using FarseerPhysics.Collision;
using FarseerPhysics.Common;
using FarseerPhysics.Common.Decomposition;
using FarseerPhysics.Dynamics;

namespace FarseerPhysics.Common
{
    public struct Transform
    {
        public Vector2 Position;
        public float Rotation;

        public Vector2 Apply(Vector2 local) => Position + Vector2.Transform(local, Matrix.CreateRotationZ(Rotation));
    }

    public class Vertices : List<Vector2>
    {
        public Vertices()
        {
        }

        public Vertices(IList<Vector2> vertices) : base(vertices)
        {
        }

        internal static float Cross(Vector2 a, Vector2 b) => a.X * b.Y - a.Y * b.X;

        internal float GetSignedArea()
        {
            float area = 0f;
            for (int i = 0; i < Count; i++)
            {
                area += Cross(this[i], this[(i + 1) % Count]) / 2f;
            }
            return area;
        }

        /// <summary>Area centroid.</summary>
        public Vector2 GetCentroid()
        {
            Vector2 sum = Vector2.Zero;
            for (int i = 0; i < Count; i++)
            {
                sum += (this[i] + this[(i + 1) % Count]) * Cross(this[i], this[(i + 1) % Count]);
            }
            float area = GetSignedArea();
            return area == 0f ? this[0] : sum / (6f * area);
        }

        public void Translate(ref Vector2 value)
        {
            for (int i = 0; i < Count; i++)
            {
                this[i] += value;
            }
        }

        public void Scale(ref Vector2 value)
        {
            for (int i = 0; i < Count; i++)
            {
                this[i] *= value;
            }
        }
    }

    public static class PolygonTools
    {
        /// <summary>
        /// Convex hull, in pixels, of the pixels whose alpha (the top byte of the packed colour) is
        /// at least half. Throws when no pixel is solid.
        /// </summary>
        public static Vertices CreatePolygon(uint[] data, int width, bool holeDetection)
        {
            // The holeDetection argument is ignored. Unlike Farseer, which traces the texture's
            // own, possibly concave, outline, this stub keeps only the corners of each row's
            // leftmost and rightmost solid pixels and returns their hull.
            List<Vector2> corners = new List<Vector2>();
            for (int y = 0; y < data.Length / width; y++)
            {
                int left = -1, right = -1;
                for (int x = 0; x < width; x++)
                {
                    if ((data[y * width + x] >> 24) >= 128)
                    {
                        left = left < 0 ? x : left;
                        right = x + 1;
                    }
                }
                if (left >= 0)
                {
                    corners.AddRange(new[] { new Vector2(left, y), new Vector2(left, y + 1), new Vector2(right, y), new Vector2(right, y + 1) });
                }
            }
            if (corners.Count == 0)
            {
                throw new InvalidOperationException("The texture has no solid pixel to trace.");
            }

            // Monotone chain: the lower then the upper hull, without collinear points.
            corners.Sort((a, b) => a.X != b.X ? a.X.CompareTo(b.X) : a.Y.CompareTo(b.Y));
            Vector2[] hull = new Vector2[corners.Count * 2];
            int k = 0;
            for (int pass = 0; pass < 2; pass++)
            {
                int start = k + 2;
                for (int n = 0; n < corners.Count; n++)
                {
                    Vector2 p = corners[pass == 0 ? n : corners.Count - 1 - n];
                    while (k >= start && Vertices.Cross(hull[k - 1] - hull[k - 2], p - hull[k - 2]) <= 0f)
                    {
                        k--;
                    }
                    hull[k++] = p;
                }
                k--;
            }
            return new Vertices(new ArraySegment<Vector2>(hull, 0, k));
        }
    }
}

namespace FarseerPhysics.Common.Decomposition
{
    /// <summary>Keeps a convex polygon whole; clips ears off a concave one until the rest is convex.</summary>
    public static class EarclipDecomposer
    {
        public static List<Vertices> ConvexPartition(Vertices vertices)
        {
            if (vertices == null || vertices.Count < 3)
            {
                throw new ArgumentException("A polygon needs at least three points.");
            }
            Vertices p = new Vertices(vertices);
            if (p.GetSignedArea() < 0f)
            {
                p.Reverse();
            }
            List<Vertices> result = new List<Vertices>();
            while (p.Count > 3 && IsConcave(p))
            {
                int n = p.Count;
                bool clipped = false;
                for (int i = 0; i < n && !clipped; i++)
                {
                    Vector2 a = p[(i + n - 1) % n], b = p[i], c = p[(i + 1) % n];
                    float turn = Vertices.Cross(b - a, c - b);
                    bool ear = turn >= 0f;
                    for (int j = 0; j < n && ear && turn > 0f; j++)
                    {
                        Vector2 q = p[j];
                        ear = q == a || q == b || q == c || Vertices.Cross(b - a, q - a) < 0f
                            || Vertices.Cross(c - b, q - b) < 0f || Vertices.Cross(a - c, q - c) < 0f;
                    }
                    if (ear && turn > 0f)
                    {
                        result.Add(new Vertices { a, b, c });
                    }
                    if (ear)
                    {
                        p.RemoveAt(i);
                        clipped = true;
                    }
                }
                if (!clipped)
                {
                    throw new InvalidOperationException("The polygon could not be ear clipped.");
                }
            }
            result.Add(p);
            return result;
        }

        /// <summary>Whether a positively wound polygon has a reflex corner.</summary>
        private static bool IsConcave(Vertices p)
        {
            for (int i = 0; i < p.Count; i++)
            {
                if (Vertices.Cross(p[(i + 1) % p.Count] - p[i], p[(i + 2) % p.Count] - p[(i + 1) % p.Count]) < 0f)
                {
                    return true;
                }
            }
            return false;
        }
    }

    public static class BayazitDecomposer
    {
        /// <summary>
        /// In this stub this simply calls ear clipping, unlike Farseer, whose BayazitDecomposer
        /// runs Bayazit's own decomposition.
        /// </summary>
        public static List<Vertices> ConvexPartition(Vertices vertices) => EarclipDecomposer.ConvexPartition(vertices);
    }

    public static class SeidelDecomposer
    {
        /// <summary>
        /// The sheer argument is ignored and ear clipping is used, unlike Farseer, whose
        /// SeidelDecomposer builds a trapezoid decomposition.
        /// </summary>
        public static List<Vertices> ConvexPartition(Vertices vertices, float sheer) => EarclipDecomposer.ConvexPartition(vertices);
    }
}

namespace FarseerPhysics.Common.PolygonManipulation
{
    public static class SimplifyTools
    {
        /// <summary>Drops points closer than distance to the last kept one; never below three points.</summary>
        public static Vertices ReduceByDistance(Vertices vertices, float distance)
        {
            Vertices result = new Vertices();
            foreach (Vector2 v in vertices)
            {
                if (result.Count == 0 || Vector2.Distance(result[result.Count - 1], v) >= distance)
                {
                    result.Add(v);
                }
            }
            while (result.Count > 3 && Vector2.Distance(result[result.Count - 1], result[0]) < distance)
            {
                result.RemoveAt(result.Count - 1);
            }
            return result.Count < 3 ? new Vertices(vertices) : result;
        }
    }
}

namespace FarseerPhysics.Factories
{
    /// <summary>Polygons are relative to the body position, either winding; mass is density times area.</summary>
    public static class BodyFactory
    {
        public static Body CreateRectangle(World world, float width, float height, float density, Vector2 position, BodyType bodyType)
        {
            float w = width / 2f, h = height / 2f;
            Vertices box = new Vertices { new Vector2(-w, -h), new Vector2(w, -h), new Vector2(w, h), new Vector2(-w, h) };
            return CreatePolygon(world, box, density, position, bodyType);
        }

        public static Body CreatePolygon(World world, Vertices vertices, float density, Vector2 position, BodyType bodyType)
            => CreateCompoundPolygon(world, new List<Vertices> { vertices }, density, position, bodyType);

        public static Body CreateCompoundPolygon(World world, List<Vertices> list, float density, Vector2 position, BodyType bodyType)
        {
            Body body = new Body { Position = position, BodyType = bodyType };
            float area = 0f;
            foreach (Vertices vertices in list)
            {
                // Concave outlines become convex pieces; one that cannot be clipped is kept as it is.
                List<Vertices> pieces = new List<Vertices> { vertices };
                try
                {
                    // Unlike Farseer, whose CreateCompoundPolygon attaches each outline as it is
                    // given, this stub splits concave outlines into convex pieces itself.
                    pieces = EarclipDecomposer.ConvexPartition(vertices);
                }
                catch (InvalidOperationException)
                {
                }
                catch (ArgumentException)
                {
                    continue;
                }
                foreach (Vertices piece in pieces)
                {
                    if (piece.GetSignedArea() != 0f)
                    {
                        body.FixtureList.Add(new Fixture(body, new PolygonShape(piece)));
                        area += Math.Abs(piece.GetSignedArea());
                    }
                }
            }
            // Unlike Farseer, which derives mass from each fixture's density and gives static
            // bodies none, this stub sets one mass from the total area for every body type. For
            // example, density 2 over an area of 3 gives mass 6, and a zero product gives 1.
            body.Mass = density * area > 0f ? density * area : 1f;
            body.Sync();
            world.Add(body);
            return body;
        }
    }
}

namespace FarseerPhysics.DebugViews
{
    /// <summary>A debug renderer in the original; here it only keeps what it is given and draws nothing.</summary>
    public class DebugViewXNA
    {
        public World World;
        public GraphicsDevice Device;
        public ContentManager Content;

        public DebugViewXNA(World world) => World = world;

        public void LoadContent(GraphicsDevice device, ContentManager content)
        {
            Device = device;
            Content = content;
        }
    }
}
