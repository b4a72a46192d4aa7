// A replacement for Box2DX over Aether.Physics2D: Box2DX.Common, with only the members the game calls.
using System;
using nkast.Aether.Physics2D.Common;

namespace Box2DX.Common
{
    public struct Vec2
    {
        public float X, Y;

        public Vec2(float x, float y)
        {
            X = x;
            Y = y;
        }

        public void Set(float x, float y)
        {
            X = x;
            Y = y;
        }

        public float Length()
        {
            return (float)Math.Sqrt(X * X + Y * Y);
        }

        /// <summary>
        /// Makes this a unit vector and returns its old length; a zero vector stays zero.
        /// </summary>
        public float Normalize()
        {
            float length = Length();
            if (length < float.Epsilon)
            {
                return 0;
            }
            X /= length;
            Y /= length;
            return length;
        }

        public static float Dot(Vec2 a, Vec2 b)
        {
            return a.X * b.X + a.Y * b.Y;
        }

        public static Vec2 operator +(Vec2 a, Vec2 b) { return new Vec2(a.X + b.X, a.Y + b.Y); }
        public static Vec2 operator -(Vec2 a, Vec2 b) { return new Vec2(a.X - b.X, a.Y - b.Y); }
        public static Vec2 operator -(Vec2 a) { return new Vec2(-a.X, -a.Y); }
        public static Vec2 operator *(float s, Vec2 a) { return new Vec2(s * a.X, s * a.Y); }
        public static Vec2 operator *(Vec2 a, float s) { return new Vec2(s * a.X, s * a.Y); }
        public static bool operator ==(Vec2 a, Vec2 b) { return a.X == b.X && a.Y == b.Y; }
        public static bool operator !=(Vec2 a, Vec2 b) { return !(a == b); }

        public override bool Equals(object obj)
        {
            return obj is Vec2 && this == (Vec2)obj;
        }

        public override int GetHashCode()
        {
            return X.GetHashCode() ^ Y.GetHashCode();
        }

        /// <summary>
        /// The game measures in screen pixels; Aether moves a body at most Settings.MaxTranslation (2)
        /// of its units a step, so one Aether unit is this many pixels. Time is not scaled: with
        /// densities kept, masses scale by 1/Scale^2 and forces by 1/Scale^3.
        /// </summary>
        internal const float Scale = 30f;

        internal Vector2 ToAether()
        {
            return new Vector2(X / Scale, Y / Scale);
        }

        internal static Vec2 FromAether(Vector2 v)
        {
            return new Vec2(v.X * Scale, v.Y * Scale);
        }
    }
}
