/*
 * Holds one segment of a beam as an origin and a direction, with a slot for the object it lifts
 * and a link to the following segment, so segments form a singly linked chain.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Box2DX.Dynamics;
using Box2DX.Collision;
using Box2DX.Common;

namespace Lifted
{
    public class BeamComponent
    {
        public Vec2 Origin;
        public Vec2 Direction;
        public GameObject Lifted;
        public BeamComponent Next;
        public Vec2 EndPoint;

        private static Texture2D beamTexture;

        public BeamComponent(Vec2 o, Vec2 d)
        {
            Origin = o;
            Direction = d;
            Next = null;
            Lifted = null;
            // Until something shortens it, the end sits 1000 units along the direction; o=(5,5),
            // d=(0,1) gives (5,1005).
            EndPoint = o + 1000.0f * d;
        }

        /// <summary>
        /// Walks Next links from this segment, counting itself, so a lone segment returns 1.
        /// </summary>
        public int Count()
        {
            BeamComponent bc = this;
            int count = 1;
            while (bc.Next != null)
            {
                bc = bc.Next;
                count++;
            }

            return count;
        }

    }
}
