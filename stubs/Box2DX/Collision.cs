// A replacement for Box2DX over Aether.Physics2D: Box2DX.Collision, with only the members the game calls.
using Box2DX.Common;
using Box2DX.Dynamics;

namespace Box2DX.Collision
{
    public struct AABB
    {
        public Vec2 LowerBound, UpperBound;
    }

    public struct Segment
    {
        public Vec2 P1, P2;
    }

    public struct FilterData
    {
        /// <summary>
        /// Shapes with the same negative group never collide.
        /// </summary>
        public short GroupIndex;
    }

    public abstract class ShapeDef
    {
        public float Density, Friction, Restitution;
        public bool IsSensor;
        public FilterData Filter;

        internal abstract nkast.Aether.Physics2D.Collision.Shapes.Shape CreateAetherShape();
    }

    public class CircleDef : ShapeDef
    {
        public float Radius;

        internal override nkast.Aether.Physics2D.Collision.Shapes.Shape CreateAetherShape()
        {
            return new nkast.Aether.Physics2D.Collision.Shapes.CircleShape(Radius / Vec2.Scale, Density);
        }
    }

    public class PolygonDef : ShapeDef
    {
        private float halfWidth, halfHeight;

        /// <summary>
        /// Only the half sizes are kept, for a box centred on the body; Box2DX's SetAsBox fills the
        /// def's vertex list instead.
        /// </summary>
        public void SetAsBox(float hx, float hy)
        {
            halfWidth = hx;
            halfHeight = hy;
        }

        internal override nkast.Aether.Physics2D.Collision.Shapes.Shape CreateAetherShape()
        {
            return new nkast.Aether.Physics2D.Collision.Shapes.PolygonShape(
                nkast.Aether.Physics2D.Common.PolygonTools.CreateRectangle(halfWidth / Vec2.Scale, halfHeight / Vec2.Scale), Density);
        }
    }

    public class Shape
    {
        private Body body;

        internal Shape(Body body)
        {
            this.body = body;
        }

        public Body GetBody()
        {
            return body;
        }
    }
}
