/*
 * Moves the ship sideways: each Act pushes the body right on D and left on A with SHIP_FORCE at
 * its position. Each push happens only while x stays inside 0 to SCREEN_WIDTH, and holding both
 * keys cancels out.
 */
using Box2DX.Dynamics;
using Box2DX.Common;
using Microsoft.Xna.Framework.Input;

namespace Lifted
{
    // This is an implementation of a Controller class.
    public class ShipController : Controller
    {
        private GameObject ship;

        public ShipController(GameObject ship)
        {
            this.ship = ship;
        }

        public void Act()
        {
            Body body = ship.GetPrimaryBody();

            KeyboardState keyState = Keyboard.GetState();

            float x = body.GetPosition().X;
            // The limit checks only the current x, so momentum can still carry the ship past
            // either edge.
            if(keyState.IsKeyDown(Keys.D) && x < Constants.SCREEN_WIDTH)
            {
                body.ApplyForce(new Vec2(Constants.SHIP_FORCE, 0), body.GetPosition());
            }
            if(keyState.IsKeyDown( Keys.A) && x > 0)
            {
                body.ApplyForce(new Vec2(-Constants.SHIP_FORCE, 0), body.GetPosition());
            }
        }
    }
}
