using System;
using System.Linq;
using Box2DX.Common;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Box2DX.Dynamics;
using Box2DX.Collision;

namespace Lifted
{
    /// <summary>
    /// A ragdoll of six bodies: the inherited body is the torso, joined to head, two arms and two
    /// legs by five limited revolute joints.
    /// </summary>
    public class Man : GameObject
    {
        /// <summary>
        /// Represents the level of tiredeness of the man.
        /// </summary>
        float sleep;

        /// <summary>
        /// Represents the physical state of the man.
        /// </summary>
        Enumerations.ManState state;

        /// <summary>
        /// The bodies that make up the human.
        /// </summary>
        Body head, frontArm, backArm, frontLeg, backLeg;

        /// <summary>
        /// The initial position of the man.
        /// </summary>
        Vec2 originalPosition;

        public float Sleep { get { return sleep; } }

        public Vec2 OriginalPosition { get { return originalPosition; } }

        public Enumerations.ManState State { get { return state; } }


        /// <summary>
        /// The joints which connect the different body parts of the human.
        /// </summary>
        Joint[] joints = new Joint[5];
        /// <summary>
        /// Initializes a new Man object.
        /// </summary>
        public Man(Level level, Vec2 position, World world, float angle)
            : base("human", level, position, world, true, false, angle)
        {
            // Kept so callers can rebuild the man where it started, since CreateMan can be called
            // again after the bodies are destroyed.
            originalPosition = position;
            type = Enumerations.ObjectType.HUMAN;
            draw_layer = .6f;
            // Every man starts NORMAL with a sleep of 50, which is also the cap that IncreaseSleep
            // enforces.
            CreateMan(position.X, position.Y, angle, Enumerations.ManState.NORMAL, Constants.MAX_SLEEP);       
        }

        /// <summary>
        /// Destroys the human body parts and the man.
        /// </summary>
        public void DestroyMan()
        {
            // Only the bodies are destroyed here; call DestroyJoints first so no joint array entry
            // still points into a destroyed body.
            world.DestroyBody(body);
            world.DestroyBody(head);
            world.DestroyBody(frontArm);
            world.DestroyBody(frontLeg);
            world.DestroyBody(backArm);
            world.DestroyBody(backLeg);
        }

        public void DestroyJoints()
        {
            // The bound of 5 must match the length of joints and the number of joints CreateMan
            // makes.
            for (int i = 0; i < 5; i++)
            {
                Joint j = joints[i];
                // The slot is cleared before the world call, so the array never keeps a joint the
                // world has already removed.
                joints[i] = null; // set it to null
                world.DestroyJoint(j); // destroy the object from the world
            }
        }

        /// <summary>
        /// Creates the bodies and joints that constitute the human body.
        /// </summary>
        /// <param name="x">The starting x position of the man.</param>
        /// <param name="y">The starting y position of the man.</param>
        public void CreateMan(float x, float y, float angle, Enumerations.ManState newState, float newSleep)
        {
            sleep = newSleep;
            state = newState;
            // Scale is set before any shape is built, because every size and offset below is
            // multiplied by it; for SMALL the head offset (10, -42) becomes about (6.7, -28.1)
            // times man_scale.
            switch (state)
            {
                case Enumerations.ManState.NORMAL:
                    scale = man_scale;
                    break;
                case Enumerations.ManState.SMALL:
                    scale = .67f * man_scale;
                    break;
                case Enumerations.ManState.BIG:
                    scale = 1.5f * man_scale;
                    break;
            }
            // create the body definition.
            BodyDef bodyDef = new BodyDef();

            // create a position value
            Vec2 position = new Vec2(x, y);

            // we need to create a bunch of bodies. One for the body of the man, a circle body
            // for the head and four rectangle bodies for the arms and legs.

            // we also need a bunch of joints to join them.

            // create the polygondef, yo!
            PolygonDef polyDef = new PolygonDef();

            CircleDef circleDef = new CircleDef();

            // let's do the body.

            // let's say the user data for the body is the man object.
            bodyDef.Position = position;
            // Only the torso is created while UserData is this; every later part reuses bodyDef,
            // so they all point back to this man too.
            bodyDef.UserData = this;

            body = world.CreateBody(bodyDef);

            polyDef.SetAsBox((image.Width / 2) * scale, (image.Height / 2) * scale);

            polyDef.Density = 1.0f;
            polyDef.Friction = .5f;
            polyDef.Restitution = .2f;

            // instead of zero, we use a -1 value
            polyDef.Filter.GroupIndex = -1;

            body.CreateShape(polyDef);
            // Mass is taken from the shape just added, so each body needs its shape created before
            // this call.
            body.SetMassFromShapes();


            // now, let's create the head position.
            bodyDef.Position = position + new Vec2(10, -42) * scale;

            head = world.CreateBody(bodyDef);

            circleDef.Radius = (human_head.Height / 2f) * scale;
            circleDef.Density = 1.0f;
            circleDef.Friction = .5f;
            circleDef.Restitution = .2f;

            // instead of zero, we use a -1 value
            circleDef.Filter.GroupIndex = -1;

            head.CreateShape(circleDef);
            head.SetMassFromShapes();

            // now create the arms, the legs.
            bodyDef.Position = position + new Vec2(22, -7) * scale;

            frontArm = world.CreateBody(bodyDef);

            // The arm box keeps the torso's density, friction, restitution and filter group,
            // because polyDef is reused and only its box changes.
            polyDef.SetAsBox((human_arm.Width / 2) * scale, (human_arm.Height / 2) * scale);

            frontArm.CreateShape(polyDef);
            frontArm.SetMassFromShapes();

            bodyDef.Position = position + new Vec2(0, 37) * scale;

            frontLeg = world.CreateBody(bodyDef);

            polyDef.SetAsBox((human_leg.Width / 2) * scale,
                (human_leg.Height / 2) * scale);

            

            frontLeg.CreateShape(polyDef);
            frontLeg.SetMassFromShapes();

            bodyDef.Position = position + new Vec2(20, -8) * scale;

            backArm = world.CreateBody(bodyDef);
            polyDef.SetAsBox((human_arm.Width / 2) * scale, (human_arm.Height / 2) * scale);

            backArm.CreateShape(polyDef);
            backArm.SetMassFromShapes();

            bodyDef.Position = position + new Vec2(-2, 36) * scale;

            backLeg = world.CreateBody(bodyDef);
            polyDef.SetAsBox((human_leg.Width / 2) * scale, (human_leg.Height / 2) * scale);

            backLeg.CreateShape(polyDef);
            backLeg.SetMassFromShapes();

            // connect em up!

            RevoluteJointDef rjDef = new RevoluteJointDef();

            // The neck anchor sits at -21, between the torso centre and the head at -42, both
            // scaled the same way.
            Vec2 jointAnchor = position + new Vec2(0, -21) * scale;

            rjDef.Initialize(head, body, jointAnchor);
            rjDef.CollideConnected = false;

            rjDef.EnableLimit = true;
            // Limits are in radians: -30 to 45 degrees gives about -0.52 to 0.79.
            rjDef.LowerAngle = -30 * (float)(System.Math.PI / 180);
            rjDef.UpperAngle = 45 * (float)(System.Math.PI / 180);

            joints[0] = world.CreateJoint(rjDef);


            jointAnchor = position + new Vec2(1, -7) * scale;

            rjDef.Initialize(frontArm, body, jointAnchor);
            rjDef.CollideConnected = false;

            rjDef.EnableLimit = true;
            rjDef.LowerAngle = -90 * (float)(System.Math.PI / 180);
            rjDef.UpperAngle = 90 * (float)(System.Math.PI / 180);

            joints[1] = world.CreateJoint(rjDef);

            jointAnchor = position + new Vec2(0, 6) * scale;

            // EnableLimit is still true from the arm joint because rjDef is reused, so the 0 to 90
            // degree leg range takes effect.
            rjDef.Initialize(frontLeg, body, jointAnchor);
            rjDef.CollideConnected = false;


            // Legs bend one way only, from 0 to 90 degrees, while arms swing both ways up to 90.
            rjDef.LowerAngle = 0 * (float)(System.Math.PI / 180);
            rjDef.UpperAngle = 90 * (float)(System.Math.PI / 180);
            rjDef.CollideConnected = false;

            joints[2] = world.CreateJoint(rjDef);

            jointAnchor = position + new Vec2(-1, -8) * scale;

            rjDef.Initialize(backArm, body, jointAnchor);
            rjDef.CollideConnected = false;

            rjDef.LowerAngle = -90 * (float)(System.Math.PI / 180);
            rjDef.UpperAngle = 90 * (float)(System.Math.PI / 180);

            joints[3] = world.CreateJoint(rjDef);

            jointAnchor = position + new Vec2(-2, 5) * scale;

            rjDef.Initialize(backLeg, body, jointAnchor);
            rjDef.CollideConnected = false;

            rjDef.LowerAngle = 0 * (float)(System.Math.PI / 180);
            rjDef.UpperAngle = 90 * (float)(System.Math.PI / 180);

            joints[4] = world.CreateJoint(rjDef);
        }

        /// <summary>
        /// Draws the man to the screen.
        /// </summary>
        /// <param name="spritebatch">The SpriteBatch in which to draw onto.</param>
        public override void Draw(SpriteBatch spritebatch)
        {
            // World coordinates are drawn directly as screen pixels, so offsets in CreateMan are
            // in the same units as the texture sizes.
            Vector2 position = new Vector2(body.GetPosition().X, body.GetPosition().Y);
            
            // draw the body
            Vector2 origin = new Vector2(image.Width, image.Height) / 2;
            // Layers go from draw_layer - .2 to + .2: front arm, front leg, torso, then back leg
            // and head, then back arm, so the back limbs sit behind the torso.
            spritebatch.Draw(image, position, null, Color.White, body.GetAngle(), origin, scale, SpriteEffects.None, draw_layer);

            // draw the front arm.
            position = new Vector2(frontArm.GetPosition().X, frontArm.GetPosition().Y);
            origin = new Vector2(human_arm.Width, human_arm.Height) / 2;
            spritebatch.Draw(human_arm, position, null, Color.White, frontArm.GetAngle(), origin, scale, SpriteEffects.None, draw_layer + .2f);

            // draw the front leg.
            position = new Vector2(frontLeg.GetPosition().X, frontLeg.GetPosition().Y);
            origin = new Vector2(human_leg.Width, human_leg.Height) / 2;
            spritebatch.Draw(human_leg, position, null, Color.White, frontLeg.GetAngle(), origin, scale, SpriteEffects.None, draw_layer + .1f);

            // draw the back leg.
            position = new Vector2(backLeg.GetPosition().X, backLeg.GetPosition().Y);
            origin = new Vector2(human_leg.Width, human_leg.Height) / 2;
            spritebatch.Draw(human_leg, position, null, Color.White, backLeg.GetAngle(), origin, scale, SpriteEffects.None, draw_layer - .1f);

            // draw the head.
            position = new Vector2(head.GetPosition().X, head.GetPosition().Y);
            origin = new Vector2(human_head.Width, human_head.Height) / 2;
            spritebatch.Draw(human_head, position, null, Color.White, head.GetAngle(), origin, scale, SpriteEffects.None, draw_layer - .1f);

            // draw the back arm.
            position = new Vector2(backArm.GetPosition().X, backArm.GetPosition().Y);
            origin = new Vector2(human_arm.Width, human_arm.Height) / 2;
            spritebatch.Draw(human_arm, position, null, Color.White, backArm.GetAngle(), origin, scale, SpriteEffects.None, draw_layer - .2f);

        }

        /// <summary>
        /// Changes the state of the man.
        /// </summary>
        /// <param name="newState"></param>
        public void ChangeState(Enumerations.ManState newState)
        {
            // Only the state is stored; the scale and bodies change when CreateMan runs again with
            // the new state.
            state = newState;

            // The level is flagged so it can respond to the change outside the physics callback.
            level.ItemEatenFlag = true;

        }

        /// <summary>
        /// Gets the sleep level of the man.
        /// </summary>
        /// <returns>The man's sleep value.</returns>
        public float GetSleep()
        {
            return sleep;
        }

        /// <summary>
        /// Decreases the sleep value of the man, based on the velocity.
        /// </summary>
        /// <param name="velocity">The velocity of the collider.</param>
        public void DecreaseSleep(float velocity)
        {
            // The loss grows with impact speed in either direction: a collider at -2.5 costs 20
            // sleep.
            float value = System.Math.Abs(velocity) * Constants.PAIN_SCALE;

            sleep -= value;
            if (sleep < 0)
            {
                // Sleep never drops below 0, but the level total still receives the full unclamped
                // loss.
                sleep = 0;
            }

            // The level's total is fed by the loss, so rough impacts add to it.
            level.AddToSleep(value);
        }

        /// <summary>
        /// Increases the sleep value of the man.
        /// </summary>
        public void IncreaseSleep()
        {
            // Each call restores 10 up to a cap of 50; from 45 it reaches 50.
            sleep += 10;
            if (sleep > Constants.MAX_SLEEP)
            {
                sleep = Constants.MAX_SLEEP;
            }

            // The level is always given -10, even when the cap cut the actual gain short.
            level.AddToSleep(-10);
        }

    }
}
