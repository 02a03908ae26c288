// Stand-in for Farseer Physics 2D (not served by any registry): a small working physics with only
// the members this project calls. Here: bodies, the world step, contacts, shapes.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using FarseerPhysics.Collision;
using FarseerPhysics.Common;
using FarseerPhysics.Dynamics.Contacts;

namespace FarseerPhysics.Dynamics
{
    public enum BodyType
    {
        Static, Kinematic, Dynamic
    }

    [Flags]
    public enum Category
    {
        None = 0, All = int.MaxValue,
        Cat1 = 1, Cat2 = 1 << 1, Cat3 = 1 << 2, Cat4 = 1 << 3, Cat5 = 1 << 4, Cat6 = 1 << 5,
        Cat7 = 1 << 6, Cat8 = 1 << 7, Cat9 = 1 << 8, Cat10 = 1 << 9, Cat11 = 1 << 10,
        Cat12 = 1 << 11, Cat13 = 1 << 12, Cat14 = 1 << 13, Cat15 = 1 << 14, Cat16 = 1 << 15,
        Cat17 = 1 << 16, Cat18 = 1 << 17, Cat19 = 1 << 18, Cat20 = 1 << 19, Cat21 = 1 << 20,
        Cat22 = 1 << 21, Cat23 = 1 << 22, Cat24 = 1 << 23, Cat25 = 1 << 24, Cat26 = 1 << 25,
        Cat27 = 1 << 26, Cat28 = 1 << 27, Cat29 = 1 << 28, Cat30 = 1 << 29, Cat31 = 1 << 30
    }

    /// <summary>Runs as (own fixture, other fixture, contact); false leaves the contact unresolved.</summary>
    public delegate bool OnCollisionEventHandler(Fixture fixtureA, Fixture fixtureB, Contact contact);

    public class Fixture
    {
        internal Vector2[] WorldPoints;
        internal AABB Box;

        internal Fixture(Body body, PolygonShape shape)
        {
            Body = body;
            Shape = shape;
            CollisionCategories = body.CollisionCategories;
            WorldPoints = new Vector2[shape.Points.Length];
        }

        public Body Body { get; }
        public PolygonShape Shape { get; }
        public Category CollisionCategories { get; set; }
    }

    public class Body
    {
        private Category categories = Category.Cat1;
        private Vector2 force;

        internal Body()
        {
        }

        public Vector2 Position { get; set; }
        public float Rotation { get; set; }
        public Vector2 LinearVelocity { get; set; }
        public float AngularVelocity { get; set; }
        public BodyType BodyType { get; set; }
        public float Friction { get; set; }
        public float Restitution { get; set; }
        public float LinearDamping { get; set; }
        public float Mass { get; set; }
        public bool Awake { get; set; } = true;
        /// <summary>
        /// SleepingAllowed is stored but nothing reads it, so no body falls asleep by itself here,
        /// whereas Farseer puts resting bodies to sleep when it is true.
        /// </summary>
        public bool SleepingAllowed { get; set; } = true;
        public bool IgnoreGravity { get; set; }
        public bool IsSensor { get; set; }
        public List<Fixture> FixtureList { get; } = new List<Fixture>();

        public event OnCollisionEventHandler OnCollision;

        /// <summary>Setting the body's categories sets every fixture's.</summary>
        public Category CollisionCategories
        {
            get { return categories; }
            set
            {
                categories = value;
                foreach (Fixture f in FixtureList)
                {
                    f.CollisionCategories = value;
                }
            }
        }

        /// <summary>
        /// Mass is only what the setter gave; Farseer also recomputes the mass from fixture density
        /// when fixtures are added.
        /// </summary>
        internal float InverseMass => BodyType != BodyType.Dynamic ? 0f : 1f / (Mass > 0f ? Mass : 1f);

        /// <summary>Adds a force for the next step only.</summary>
        public void ApplyForce(Vector2 force) => this.force += force;

        public void GetTransform(out Transform transform) => transform = new Transform { Position = Position, Rotation = Rotation };

        internal void Integrate(Vector2 gravity, float dt)
        {
            if (Awake && BodyType != BodyType.Static)
            {
                if (BodyType == BodyType.Dynamic)
                {
                    Vector2 acceleration = force * InverseMass + (IgnoreGravity ? Vector2.Zero : gravity);
                    LinearVelocity = (LinearVelocity + acceleration * dt) / (1f + dt * LinearDamping);
                }
                Position += LinearVelocity * dt;
                Rotation += AngularVelocity * dt;
            }
            force = Vector2.Zero;
        }

        /// <summary>Brings the fixtures' world points and boxes up to date.</summary>
        internal void Sync()
        {
            Transform t;
            GetTransform(out t);
            foreach (Fixture f in FixtureList)
            {
                for (int i = 0; i < f.WorldPoints.Length; i++)
                {
                    f.WorldPoints[i] = t.Apply(f.Shape.Points[i]);
                }
                f.Shape.ComputeAABB(out f.Box, ref t, 0);
            }
        }

        /// <summary>Runs every handler; the answer is false if any of them says false.</summary>
        internal bool Raise(Fixture own, Fixture other, Contact contact)
        {
            contact.ForA = contact.A == own;
            bool resolve = true;
            foreach (OnCollisionEventHandler handler in OnCollision?.GetInvocationList() ?? Array.Empty<Delegate>())
            {
                resolve = handler(own, other, contact) && resolve;
            }
            return resolve;
        }
    }

    public class World
    {
        private readonly List<Body> bodies = new List<Body>();
        private readonly Vector2 gravity;

        public World(Vector2 gravity) => this.gravity = gravity;

        public bool Enabled { get; set; } = true;

        internal void Add(Body body)
        {
            lock (bodies)
            {
                bodies.Add(body);
            }
        }

        public void Clear()
        {
            lock (bodies)
            {
                bodies.Clear();
            }
        }

        /// <summary>Integrates, runs the handlers of every touching pair, then pushes bodies apart.</summary>
        public void Step(float dt)
        {
            if (!Enabled || dt <= 0f)
            {
                return;
            }
            lock (bodies)
            {
                // Fixtures of awake bodies, the moving ones first: pairs need a moving fixture.
                List<Fixture> fixtures = new List<Fixture>();
                int moving = 0;
                foreach (Body body in bodies)
                {
                    body.Integrate(gravity, dt);
                    body.Sync();
                    if (body.Awake)
                    {
                        fixtures.InsertRange(body.BodyType == BodyType.Static ? fixtures.Count : moving, body.FixtureList);
                        moving += body.BodyType == BodyType.Static ? 0 : body.FixtureList.Count;
                    }
                }

                List<Contact> solid = new List<Contact>();
                for (int i = 0; i < moving; i++)
                {
                    for (int j = i + 1; j < fixtures.Count; j++)
                    {
                        Fixture a = fixtures[i], b = fixtures[j];
                        // Both bodies' handlers run (&), then any false leaves the contact unresolved.
                        Contact contact = a.Body == b.Body ? null : Contact.Test(a, b);
                        if (contact != null && a.Body.Raise(a, b, contact) & b.Body.Raise(b, a, contact)
                            && contact.Enabled && !a.Body.IsSensor && !b.Body.IsSensor)
                        {
                            solid.Add(contact);
                        }
                    }
                }

                // Three passes that each push overlapping bodies fully apart replace Farseer's
                // contact solver, which runs velocity and position iterations and allows a small
                // overlap.
                for (int k = 0; k < 3; k++)
                {
                    foreach (Contact contact in solid)
                    {
                        contact.Resolve();
                    }
                }
            }
        }
    }
}

namespace FarseerPhysics.Dynamics.Contacts
{
    public class Contact
    {
        internal Fixture A, B;
        internal Vector2 Normal; // unit, from A toward B
        internal float Depth;
        internal bool ForA;      // set while A's handler runs

        public bool Enabled { get; set; } = true;

        /// <summary>LocalNormal points out of the other body toward the one whose handler runs.</summary>
        public void GetManifold(out Manifold manifold) => manifold = new Manifold { LocalNormal = ForA ? -Normal : Normal };

        /// <summary>Separating axis test of two convex fixtures: a contact when they overlap, else null.</summary>
        internal static Contact Test(Fixture a, Fixture b)
        {
            if (!a.Box.Overlaps(ref b.Box))
            {
                return null;
            }
            Contact c = new Contact { A = a, B = b, Depth = float.MaxValue };
            Vector2[] p = a.WorldPoints, q = b.WorldPoints;
            for (int s = 0; s < 2; s++)
            {
                Vector2[] poly = s == 0 ? p : q;
                for (int i = 0; i < poly.Length; i++)
                {
                    Vector2 edge = poly[(i + 1) % poly.Length] - poly[i];
                    Vector2 axis = new Vector2(edge.Y, -edge.X);
                    if (axis.LengthSquared() < 1e-12f)
                    {
                        continue;
                    }
                    axis.Normalize();
                    Vector2 spanP = Span(p, axis), spanQ = Span(q, axis);
                    float forward = spanP.Y - spanQ.X, backward = spanQ.Y - spanP.X;
                    if (forward <= 0f || backward <= 0f)
                    {
                        return null;
                    }
                    if (Math.Min(forward, backward) < c.Depth)
                    {
                        c.Depth = Math.Min(forward, backward);
                        c.Normal = forward < backward ? axis : -axis;
                    }
                }
            }
            return c;
        }

        /// <summary>The (min, max) of the points projected on the axis.</summary>
        private static Vector2 Span(Vector2[] points, Vector2 axis)
        {
            Vector2 span = new Vector2(float.MaxValue, float.MinValue);
            foreach (Vector2 v in points)
            {
                span = new Vector2(Math.Min(span.X, Vector2.Dot(v, axis)), Math.Max(span.Y, Vector2.Dot(v, axis)));
            }
            return span;
        }

        /// <summary>Pushes the bodies fully apart, removes the closing speed, applies a little friction.</summary>
        internal void Resolve()
        {
            Contact now = Test(A, B);
            if (now == null)
            {
                return;
            }
            Vector2 n = now.Normal;
            Body a = A.Body, b = B.Body;
            float ia = a.InverseMass, ib = b.InverseMass, sum = ia + ib;
            if (sum <= 0f)
            {
                return;
            }
            a.Position -= n * (now.Depth * ia / sum);
            b.Position += n * (now.Depth * ib / sum);
            a.Sync();
            b.Sync();

            Vector2 relative = b.LinearVelocity - a.LinearVelocity;
            float closing = Vector2.Dot(relative, n);
            if (closing >= 0f)
            {
                return;
            }
            // Slow impacts do not bounce, so resting bodies stay put.
            float restitution = closing > -1f ? 0f : Math.Max(a.Restitution, b.Restitution);
            float j = -(1f + restitution) * closing / sum;
            Vector2 impulse = n * j;
            Vector2 tangent = relative - n * closing;
            float slide = tangent.Length();
            if (slide > 1e-6f)
            {
                float mu = (float)Math.Sqrt(Math.Max(0f, a.Friction * b.Friction));
                impulse -= tangent / slide * Math.Min(slide / sum, mu * j);
            }
            // Only linear velocity changes here; Farseer's contacts also apply torque and so
            // change AngularVelocity.
            a.LinearVelocity -= impulse * ia;
            b.LinearVelocity += impulse * ib;
        }
    }
}

namespace FarseerPhysics.Collision
{
    public struct Manifold
    {
        public Vector2 LocalNormal;
    }

    public struct AABB
    {
        public Vector2 LowerBound;
        public Vector2 UpperBound;

        public Vertices GetVertices() => new Vertices
        {
            LowerBound, new Vector2(UpperBound.X, LowerBound.Y), UpperBound, new Vector2(LowerBound.X, UpperBound.Y)
        };

        internal bool Overlaps(ref AABB other) => LowerBound.X <= other.UpperBound.X && other.LowerBound.X <= UpperBound.X
            && LowerBound.Y <= other.UpperBound.Y && other.LowerBound.Y <= UpperBound.Y;
    }

    /// <summary>A convex polygon in body coordinates, either winding.</summary>
    public class PolygonShape
    {
        internal readonly Vector2[] Points;

        internal PolygonShape(Vertices vertices) => Points = vertices.ToArray();

        /// <summary>
        /// childIndex is ignored and no polygon radius is added, so the box fits the points
        /// exactly, whereas Farseer grows a polygon's box by that radius.
        /// </summary>
        public void ComputeAABB(out AABB aabb, ref Transform transform, int childIndex)
        {
            aabb.LowerBound = aabb.UpperBound = transform.Apply(Points[0]);
            foreach (Vector2 p in Points)
            {
                Vector2 w = transform.Apply(p);
                aabb.LowerBound = Vector2.Min(aabb.LowerBound, w);
                aabb.UpperBound = Vector2.Max(aabb.UpperBound, w);
            }
        }
    }
}
