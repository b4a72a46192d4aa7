using System;
using System.Collections.Generic;
using Box2DX.Dynamics;
using Box2DX.Common;
using Box2DX.Collision;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace Lifted
{
    /// <summary>
    /// Reuses a fixed set of particles so nothing is allocated while the beam runs.
    /// </summary>
    public class ParticleGenerator
    {
        //Once our particle has entered our pool it can't leave - if we want a bigger pool we're going to have to increase the number in constants.cs

        private float layerDepth = Constants.BEAM_LAYERDEPTH;
        private float particleScale = Constants.PARTICLE_SCALE;
        private Particle[] Particles = new Particle[Constants.MAX_PARTICLES];
        /// <summary>
        /// Holds only dead particles; a particle is queued again only when its Life reaches exactly
        /// zero.
        /// </summary>
        private Queue<Particle> inactiveParticles = new Queue<Particle>(Constants.MAX_PARTICLES);
        private static Texture2D particleTexture;
        private static Vec2 origin;

        #region Constructor
        public ParticleGenerator()
        {
            for (int i = 0; i < Constants.MAX_PARTICLES; i++)
            {
                Particles[i] = new Particle();
                inactiveParticles.Enqueue(Particles[i]);
            }
        }

        #endregion

        #region Public Class Functions

        //AddParticle checks our pool of particles to see if anything is open - if so it redeploys the first particle with the new given details.
        public void AddParticle(Vec2 pos, Vec2 vel, Random rand)
        {

            // With the pool empty the request is dropped, not queued.
            if (inactiveParticles.Count != 0)
            {
                Particle p = inactiveParticles.Dequeue();
                p.Position = pos;
                // Each particle keeps the MaxLife it was given when built, so a reused one lives
                // as long as before.
                p.Life = p.MaxLife;
                p.Velocity = vel;
                // Scale is 0.2, 0.3 or 0.4 from rand.Next(3).
                p.Scale = particleScale + (rand.Next(3)) * 0.1f; //In case we want our particles to vary in size.
            }
        }

        //Right now this is super simple Euler intergration with framewise updates.
        public void Update()
        {
            for (int i = 0; i < Particles.Length; i++)
            {
                // Life starts at 0, so unused particles are skipped until AddParticle sets them
                // off.
                if (Particles[i].Life > 0)
                {
                    Particles[i].Position += Particles[i].Velocity;
                    Particles[i].Life--;
                    // Re-queued only on the frame Life reaches zero, so no particle enters the
                    // queue twice.
                    if (Particles[i].Life == 0)
                    {
                        inactiveParticles.Enqueue(Particles[i]);
                   
                    }
                }
            }
        }

        /// <summary>
        /// Must run before Draw, because the texture and origin are static and start out unset.
        /// </summary>
        public static void LoadContent(ContentManager content)
        {
            particleTexture = content.Load<Texture2D>("Content\\beam_particle");
            origin = new Vec2(particleTexture.Width / 2, particleTexture.Height / 2);
        }

        //We take our particles and draw them on a spritebatch.
        public void Draw(SpriteBatch spriteBatch, float shipHeight)
        {
            for (int i = 0; i < Particles.Length; i++)
            {
                // Only draws particles below shipHeight, since Y grows downward on screen.
                if ((Particles[i].Life > 0) && (Particles[i].Position.Y > shipHeight)) //We make sure our particles only appear under the ship, this is a simple alpha blending that mimics having the particles underneath the object in question.
                    spriteBatch.Draw(particleTexture, new Vector2(Particles[i].Position.X, Particles[i].Position.Y), null, Constants.BEAM_COLOR, 0, new Vector2(origin.X, origin.Y), Particles[i].Scale, SpriteEffects.None, layerDepth);
            }
        }
        #endregion

        #region Particle Class
        //Particle class to make our code easier to rad. Houses position and velocity vectors and the current life of the particle to compute distance travelled (and also whether it should be drawn)
        public class Particle
        {
            /// <summary>
            /// One generator shared by all particles, because instances made in the same tick would
            /// get the same seed.
            /// </summary>
            private static Random rand = new Random();

            public Vec2 Position;
            public Vec2 Velocity;
            public int Life;
            public int MaxLife;
            public float Scale;

            public Particle()
            {
                MaxLife = rand.Next(11) + Constants.PARTICLE_LIFE; //Arbitrary randomness to keep things look a little more interesting.
            }
        }

        #endregion
    }
}
