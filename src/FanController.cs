/*
 * Runs each fan for one call at a time: a counter cycles the fan's image through three textures,
 * and the blowing direction is picked from the fan body's angle. Three parallel rays of length
 * FAN_DIST are then cast across the fan's face, and whatever shape each ray returns is pushed with
 * FAN_FORCE in that direction. The counter is the only state kept between calls.
 */
using System;
using Box2DX.Dynamics;
using Box2DX.Collision;
using Box2DX.Common;
using static Lifted.Enumerations;

namespace Lifted
{
    //This is a controller implementation for the fan
    public class FanController : Controller {

        private GameObject fan;
        /// <summary>
        /// Counts calls to Act; the image changes at 5, 10 and 15, and the counter returns to 0 at
        /// 15, so one full image cycle takes 15 calls.
        /// </summary>
        int change;

        public FanController(GameObject f)
        {
            fan = f;
            change = 0;
        }

        public void Act()
        {
            change++;
            if(change == 5)
            {
                fan.SetImage(GameObject.fan2);
            }
            else if(change == 10)
            {
                fan.SetImage(GameObject.fan3);
            }
            else if(change == 15)
            {
                fan.SetImage(GameObject.fan);
                change = 0;
            }
            //Use raycasting to get a line of fan force manipulation
            Body body = fan.GetPrimaryBody();
            World world = body.GetWorld();
            // DOWN stays as the default when the angle matches none of the tests below.
            Directions dir = Directions.DOWN;
            float angle = body.GetAngle();

            // The tests run in order and the first match wins: within 0.1 rad of 0 gives LEFT,
            // within 0.1 of π/2 gives UP, within 1 of π gives RIGHT, and within 1 of 3π/2 gives
            // DOWN. The angle is not normalised, so -π/2 or 2π match nothing and fall back to
            // DOWN.
            if(System.Math.Abs(angle) <= 0.1)
            {
                dir = Directions.LEFT;
            }
            else if(System.Math.Abs(angle - Constants.HALF_PI) <= 0.1)
            {
                dir = Directions.UP;
            }
            else if(System.Math.Abs(angle - Constants.PI) <= 1)
            {
                dir = Directions.RIGHT;
            }
            else if(System.Math.Abs(angle - Constants.THREE_HALVES_PI) <= 1)
            {
                dir = Directions.DOWN;
            }

            // The fan texture's height times its scale sets how far the rays spread across the
            // fan.
            float width = GameObject.fan.Height * GameObject.fan_scale;
            //We want to do three raycasts--at the top, middle, and bottom
            int sensors = 2;
            // With sensors = 2, the offsets 0, 1 and 2 place the rays at -width/2, 0 and +width/2
            // from the body position; for example, width 30 gives -15, 0 and 15.
            for(int offset = 0; offset <= sensors; offset++)
            {
                Segment segment = new Segment();
                switch(dir)
                {
                    case Directions.DOWN:
                        segment.P1 = body.GetPosition() + new Vec2((float)offset / sensors * width - width / 2, 0);
                        segment.P2 = segment.P1 + new Vec2(0, Constants.FAN_DIST);
                        break;
                    case Directions.UP:
                        segment.P1 = body.GetPosition() + new Vec2((float)offset / sensors * width - width / 2, 0);
                        segment.P2 = segment.P1 + new Vec2(0, -Constants.FAN_DIST);
                        break;
                    case Directions.LEFT:
                        segment.P1 = body.GetPosition() + new Vec2(0, (float)offset / sensors * width - width / 2);
                        segment.P2 = segment.P1 + new Vec2(-Constants.FAN_DIST, 0);
                        break;
                    case Directions.RIGHT:
                        segment.P1 = body.GetPosition() + new Vec2(0, (float)offset / sensors * width - width / 2);
                        segment.P2 = segment.P1 + new Vec2(Constants.FAN_DIST, 0);
                        break;
                }
                float lambda;
                Vec2 normal;
                bool solid = false;
                // RaycastOne returns one shape, or null, so anything behind that shape on the same
                // ray gets no push.
                Shape shape = world.RaycastOne(segment, out lambda, out normal, solid, null);
                if(shape != null)
                {
                    //We only want to apply the force if what we found had physics
                    switch(dir)
                    {
                        case Directions.DOWN:
                            // The force acts at the body's world centre, so it adds no torque; a
                            // body hit by several of the rays is pushed once per ray, up to three
                            // times.
                            shape.GetBody().ApplyForce(new Vec2(0, Constants.FAN_FORCE), shape.GetBody().GetWorldCenter());
                            break;
                        case Directions.UP:
                            shape.GetBody().ApplyForce(new Vec2(0, -Constants.FAN_FORCE), shape.GetBody().GetWorldCenter());
                            break;
                        case Directions.LEFT:
                            shape.GetBody().ApplyForce(new Vec2(-Constants.FAN_FORCE, 0), shape.GetBody().GetWorldCenter());
                            break;
                        case Directions.RIGHT:
                            shape.GetBody().ApplyForce(new Vec2(Constants.FAN_FORCE, 0), shape.GetBody().GetWorldCenter());
                            break;
                    }
                }
            }
        }
    }
}
