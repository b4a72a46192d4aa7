using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

using Box2DX.Collision;
using Box2DX.Common;
using Box2DX.Dynamics;

/* If the beam is on:
 * -> Creates the beam and all its components in the appropriate position
 * -> Check all objects in the Level to see if any collide with the beam and act accordingly
 * -> Generates particles when the count reaches the start of a new beam section
 * -> Decrements the count on when the next beam section will start
 * If the beam is off:
 * -> Stops the beam sound and resets the count on when the next beam section will begin
 */ 

namespace Lifted
{
    public class Beam
    {
        private BeamController beamController;
        public BeamController Controller
        {
            get { return beamController; }
            set { beamController = value; }
        }
        private BeamComponent components;
        private bool beamOn;
        private World world;
        private ParticleGenerator generator;
        private int beamCoolDown;
        public static Microsoft.Xna.Framework.Audio.Cue BeamCue;

        public Beam(World world) 
        {         
            this.world = world;
            components = new BeamComponent(new Vec2(0,0),new Vec2(0,0));
            generator = new ParticleGenerator();
            beamCoolDown = Constants.BEAM_COOLDOWN;
            StopBeamSound();
            BeamCue = GameEngine.SoundBank.GetCue("Beam");            
        }

        /*
         * Apply forces to bodies within the game
         * Determine where the furthest collision point for the beam is, and the surface 
         * normal of that collision point
         */
        private bool ApplyBeamSegment(BeamComponent beam, out Vec2 collisionPoint, out Vec2 normal)
        {
            collisionPoint = new Vec2(-1, -1);
            normal = new Vec2(-1, -1);

            Segment beamSegment = new Segment();
            beamSegment.P1 = beam.Origin;
            if (beam.Direction == new Vec2(0, 0))
            {
                beam.Next = null;
                return false;
            }
            // The ray is cast 1000 units along Direction, so Direction is expected to be a unit
            // vector; a longer vector stretches the reach and a shorter one cuts it.
            beamSegment.P2 = beamSegment.P1 + 1000 * beam.Direction;

            float frac;
            bool solidShape = false;
            Shape collidedShape = world.RaycastOne(beamSegment, out frac, out normal, solidShape, null);
            
            // Interpolates the hit point from the returned fraction; with frac 0.25 the point lies
            // a quarter of the way from P1 to P2.
            collisionPoint = (1 - frac) * beamSegment.P1 + frac * beamSegment.P2;
            if (collidedShape != null && collidedShape.GetBody().GetUserData() != null)
            {
                //See if we have collided with a point further along the beam which collides with an object
                if ((collisionPoint - beam.Origin).Length() > Constants.TOLERANCE)
                {
                    beam.EndPoint = collisionPoint;
                    // The next segment starts at the hit point with a zero direction, so it ends
                    // at once unless ActOnObject gives it a direction.
                    beam.Next = new BeamComponent(collisionPoint, new Vec2(0, 0));
                    beam.Lifted = (GameObject)(collidedShape.GetBody().GetUserData());
                    return true;
                }
            }
            else if (collidedShape != null)
            {
                // A shape with no game object, such as a button's side block, still stops the beam.
                beam.EndPoint = collisionPoint;
            }

            //Nothing to Lift
            beam.Next = null;
            beam.Lifted = null;
            return false;
        }

        //Act on the object based on the type of object it is
        private void ActOnObject(BeamComponent beam, Vec2 collisionPoint, Vec2 normal)
        {
            GameObject objectInBeam = beam.Lifted;
            if (objectInBeam.ToString() == "mirror")
            {
                Vec2 direction = beam.Direction;
                // Reflects the beam about the surface normal: r = d - 2(d·n)/(n·n) n, so d (1,-1)
                // with n (0,1) becomes (1,1).
                Vec2 newDirection = direction - 2 * Vec2.Dot(direction, normal) / Vec2.Dot(normal, normal) * normal;
                float angle = objectInBeam.GetPrimaryBody().GetAngle();
                Vec2 mirrorNormal = new Vec2((float)System.Math.Cos(angle), (float)-System.Math.Sin(angle));
                // Near-zero components from Cos and Sin are snapped to 0 so that axis-aligned
                // mirrors give an exact normal.
                if (System.Math.Abs(mirrorNormal.X) < 0.001)
                {
                    mirrorNormal.X = 0;
                }
                if (System.Math.Abs(mirrorNormal.Y) < 0.001)
                {
                    mirrorNormal.Y = 0;
                }
                float dot = Vec2.Dot(mirrorNormal * (1 / mirrorNormal.Length()), normal * (1 / normal.Length()));
                // Only the face whose normal agrees with the mirror's rotation reflects; a hit on
                // any other face leaves the next segment with zero direction, ending the beam.
                if (dot <= 1.1f && dot >= 0.9f)
                {
                    beam.Next.Direction = newDirection;
                }
                return;
            }
            if (objectInBeam.Liftable)
            {
                // Subtracting gravity cancels it, and the -0.3 of the beam direction pulls the
                // object back toward the beam's origin.
                Vec2 forceDirection = -Constants.BEAM_FORCE * beam.Direction - world.Gravity;
                Body body = objectInBeam.GetPrimaryBody();
                body.WakeUp();
                body.SetLinearVelocity(forceDirection);
                body.ApplyForce(forceDirection, body.GetWorldCenter());
            }
            if (objectInBeam.Penetrable)
            {
                // A penetrable object lets the beam carry on through it unchanged; an object that
                // is neither mirror nor penetrable ends the beam here.
                beam.Next.Direction = beam.Direction;
            }
        }

        public void Update()
        {
            generator.Update();
            beamOn = beamController.IsBeamOn();
            if (beamOn)
            {
                if (BeamCue == null)
                {
                    BeamCue = GameEngine.SoundBank.GetCue("Beam");
                    BeamCue.Play();
                }
                // The counter runs 5 down to 1 while the beam is on; particles are emitted only on
                // the frame it is 5, so once every five frames.
                if (beamCoolDown <= 0)
                {
                    beamCoolDown = Constants.BEAM_COOLDOWN;
                }
                Vec2 origin;
                Vec2 direction;
                beamController.GetFirstBeamComponent(out origin, out direction);
                // The chain is rebuilt from scratch every frame, so segments never outlive the
                // frame that cast them.
                components = new BeamComponent(origin, direction);
                // Mirrors facing each other would bounce the beam between them without end, so no
                // more than MAX_BEAM_SEGMENTS segments are cast.
                int segments = 0;
                for (BeamComponent beam = components; beam != null && segments++ < Constants.MAX_BEAM_SEGMENTS; beam = beam.Next)
                {
                    Vec2 collisionPoint;
                    Vec2 normal;
                    if(ApplyBeamSegment(beam, out collisionPoint, out normal))
                    {
                        ActOnObject(beam, collisionPoint, normal);
                    }
                }
                GenerateParticles();
                beamCoolDown--;
            }
            else
            {
                StopBeamSound();
                beamCoolDown = Constants.BEAM_COOLDOWN;
            }
        }

        public static void LoadContent(ContentManager content)
        {
            ParticleGenerator.LoadContent(content);
        }

        public void GenerateParticles()
        {
            if (beamCoolDown == Constants.BEAM_COOLDOWN)
            {
                int numberOfBeamSegments = components.Count();
                Random random = new Random();
                for (BeamComponent beamSegment = components; beamSegment != null; beamSegment = beamSegment.Next)
                {
                    Vec2 beamLength = beamSegment.EndPoint - beamSegment.Origin;
                    Vec2 beamDir = beamLength;
                    beamDir.Normalize(); 
                    float mag = beamLength.Length();

                    // The particle count per segment shrinks as segments multiply, keeping the
                    // total near 0.3 times the beam length.
                    float particleCount = Constants.PARTICLE_DENSITY * mag / numberOfBeamSegments;
                    for (float i = 0; i <= particleCount; i++)
                    {
                        Vec2 pos = i / particleCount * beamLength + beamSegment.Origin;
                        // Random.Next(30) gives 0 to 29, so each offset falls in -7.5 to 21.5.
                        float randX = random.Next(30) - 7.5f;
                        float randY = random.Next(30) - 7.5f;
                        generator.AddParticle(pos + new Vec2(randX, randY), -1.5f * beamDir, random);
                    }
                }
            }
        }

        public static void StopBeamSound()
        {
            // if we've started the sound, stop it.
            if (BeamCue != null)
            {
                BeamCue.Stop(Microsoft.Xna.Framework.Audio.AudioStopOptions.Immediate);
                // Clearing the cue lets Update fetch a fresh one next time the beam turns on.
                BeamCue = null;
            }
        }

        public void Draw(SpriteBatch spriteBatch, float shipHeight)
        {
            generator.Draw(spriteBatch, shipHeight);
        }
    }
}
