// A replacement for Box2DX over Aether.Physics2D: Box2DX.Dynamics, with only the members the game calls.
using Box2DX.Collision;
using Box2DX.Common;
using nkast.Aether.Physics2D.Common;
using nkast.Aether.Physics2D.Dynamics;
using nkast.Aether.Physics2D.Dynamics.Contacts;
using nkast.Aether.Physics2D.Dynamics.Joints;

namespace Box2DX.Dynamics
{
    public class World
    {
        private nkast.Aether.Physics2D.Dynamics.World world;
        private AABB bounds;
        private bool doSleep;
        private ContactListener listener;

        public World(AABB worldAABB, Vec2 gravity, bool doSleep)
        {
            world = new nkast.Aether.Physics2D.Dynamics.World(gravity.ToAether());
            world.ContactManager.BeginContact = BeginContact;
            bounds = worldAABB;
            this.doSleep = doSleep;
        }

        public Vec2 Gravity
        {
            get { return Vec2.FromAether(world.Gravity); }
        }

        public void SetContactListener(ContactListener listener)
        {
            this.listener = listener;
        }

        public void Step(float dt, int velocityIterations, int positionIterations)
        {
            SolverIterations iterations = new SolverIterations();
            iterations.VelocityIterations = velocityIterations;
            iterations.PositionIterations = positionIterations;
            iterations.TOIVelocityIterations = velocityIterations;
            iterations.TOIPositionIterations = positionIterations;
            iterations.AutoClearForces = true;
            world.Step(dt, ref iterations);

            // Bodies that leave the world's box stop being simulated.
            foreach (nkast.Aether.Physics2D.Dynamics.Body body in world.BodyList)
            {
                Vec2 p = Vec2.FromAether(body.Position);
                if (body.Enabled && (p.X < bounds.LowerBound.X || p.Y < bounds.LowerBound.Y
                    || p.X > bounds.UpperBound.X || p.Y > bounds.UpperBound.Y))
                {
                    body.Enabled = false;
                }
            }
        }

        public Body CreateBody(BodyDef def)
        {
            // Static until SetMassFromShapes gives it mass.
            nkast.Aether.Physics2D.Dynamics.Body body = world.CreateBody(def.Position.ToAether(), def.Angle, BodyType.Static);
            body.FixedRotation = def.FixedRotation;
            body.IgnoreGravity = !def.IsAffectedByGravity;
            body.LinearDamping = def.LinearDamping;
            body.SleepingAllowed = doSleep;
            return new Body(this, body, def.UserData);
        }

        /// <summary>
        /// Also removes the body's joints; a body already destroyed is left alone.
        /// </summary>
        public void DestroyBody(Body body)
        {
            if (body.aether.World == world)
            {
                world.Remove(body.aether);
            }
        }

        /// <summary>
        /// Only revolute joints are built: any other JointDef fails the cast with an
        /// InvalidCastException, unlike Box2DX, which creates every joint type from its def.
        /// </summary>
        public Joint CreateJoint(JointDef def)
        {
            RevoluteJointDef revolute = (RevoluteJointDef)def;
            RevoluteJoint joint = new RevoluteJoint(revolute.Body1.aether, revolute.Body2.aether, revolute.Anchor.ToAether(), true);
            joint.CollideConnected = revolute.CollideConnected;
            joint.LimitEnabled = revolute.EnableLimit;
            joint.SetLimits(revolute.LowerAngle, revolute.UpperAngle);
            world.Add(joint);
            return new Joint(joint);
        }

        public void DestroyJoint(Joint joint)
        {
            world.Remove(joint.aether);
        }

        /// <summary>
        /// The nearest shape the segment enters, with lambda the fraction from P1 to P2 and the
        /// normal of the face it enters; null when nothing is hit. A shape the segment starts in,
        /// or on the surface of, is passed over.
        /// </summary>
        public Shape RaycastOne(Segment segment, out float lambda, out Vec2 normal, bool solidShapes, object userData)
        {
            // solidShapes and userData are ignored here; in Box2DX, solidShapes set to true makes
            // a shape the segment starts inside count as a hit.
            Fixture hit = null;
            float hitLambda = 1;
            Vector2 hitNormal = Vector2.Zero;
            float length = (segment.P2 - segment.P1).Length();
            world.RayCast((fixture, point, n, fraction) =>
            {
                if (fraction * length < 0.01f)
                {
                    return -1;
                }
                hit = fixture;
                hitLambda = fraction;
                hitNormal = n;
                return fraction;
            }, segment.P1.ToAether(), segment.P2.ToAether());
            lambda = hitLambda;
            normal = new Vec2(hitNormal.X, hitNormal.Y);
            return hit == null ? null : (Shape)hit.Tag;
        }

        /// <summary>
        /// Only Add is ever called, once per new contact and with at most its first manifold point;
        /// Box2DX also calls Persist, Remove and Result, and calls Add for each point.
        /// </summary>
        private bool BeginContact(Contact contact)
        {
            if (listener != null)
            {
                ContactPoint point = new ContactPoint();
                point.Shape1 = (Shape)contact.FixtureA.Tag;
                point.Shape2 = (Shape)contact.FixtureB.Tag;
                Vector2 normal;
                FixedArray2<Vector2> points;
                contact.GetWorldManifold(out normal, out points);
                Vector2 at = contact.Manifold.PointCount > 0 ? points[0] : contact.FixtureB.Body.WorldCenter;
                point.Velocity = Vec2.FromAether(contact.FixtureB.Body.GetLinearVelocityFromWorldPoint(at)
                    - contact.FixtureA.Body.GetLinearVelocityFromWorldPoint(at));
                listener.Add(point);
            }
            return true;
        }
    }

    public class BodyDef
    {
        public Vec2 Position;
        public float Angle;
        public object UserData;
        public bool FixedRotation;
        public bool IsAffectedByGravity = true;
        public float LinearDamping;
    }

    public class Body
    {
        internal nkast.Aether.Physics2D.Dynamics.Body aether;
        private World world;
        private object userData;

        internal Body(World world, nkast.Aether.Physics2D.Dynamics.Body aether, object userData)
        {
            this.world = world;
            this.aether = aether;
            this.userData = userData;
        }

        public Vec2 GetPosition()
        {
            return Vec2.FromAether(aether.Position);
        }

        public float GetAngle()
        {
            return aether.Rotation;
        }

        public Vec2 GetWorldCenter()
        {
            return Vec2.FromAether(aether.WorldCenter);
        }

        public void ApplyForce(Vec2 force, Vec2 point)
        {
            aether.ApplyForce(force.ToAether() * (1 / (Vec2.Scale * Vec2.Scale)), point.ToAether());
        }

        public void SetLinearVelocity(Vec2 velocity)
        {
            aether.LinearVelocity = velocity.ToAether();
        }

        public void WakeUp()
        {
            aether.Awake = true;
        }

        public Shape CreateShape(ShapeDef def)
        {
            Fixture fixture = aether.CreateFixture(def.CreateAetherShape());
            fixture.Friction = def.Friction;
            fixture.Restitution = def.Restitution;
            fixture.IsSensor = def.IsSensor;
            fixture.CollisionGroup = def.Filter.GroupIndex;
            Shape shape = new Shape(this);
            fixture.Tag = shape;
            return shape;
        }

        /// <summary>
        /// Gives the body the mass of its shapes, so from now on it moves.
        /// </summary>
        public void SetMassFromShapes()
        {
            aether.BodyType = BodyType.Dynamic;
        }

        public object GetUserData()
        {
            return userData;
        }

        public World GetWorld()
        {
            return world;
        }
    }

    public class Joint
    {
        internal nkast.Aether.Physics2D.Dynamics.Joints.Joint aether;

        internal Joint(nkast.Aether.Physics2D.Dynamics.Joints.Joint aether)
        {
            this.aether = aether;
        }
    }

    public abstract class JointDef
    {
        public bool CollideConnected;
    }

    public class RevoluteJointDef : JointDef
    {
        internal Body Body1, Body2;
        internal Vec2 Anchor;
        public bool EnableLimit;
        public float LowerAngle, UpperAngle;

        /// <summary>
        /// The anchor is only stored here and turned into the joint when CreateJoint runs; Box2DX
        /// fixes the local anchors and the reference angle at Initialize, so bodies moved in
        /// between end up jointed differently.
        /// </summary>
        public void Initialize(Body body1, Body body2, Vec2 anchor)
        {
            Body1 = body1;
            Body2 = body2;
            Anchor = anchor;
        }
    }

    public abstract class ContactListener
    {
        public virtual void Add(ContactPoint point) { }
        public virtual void Persist(ContactPoint point) { }
        public virtual void Remove(ContactPoint point) { }
        public virtual void Result(ContactResult point) { }
    }

    public class ContactPoint
    {
        public Shape Shape1, Shape2;
        /// <summary>
        /// The velocity of the contact point on Shape2 relative to Shape1, before the solver.
        /// </summary>
        public Vec2 Velocity;
    }

    public class ContactResult
    {
    }
}
