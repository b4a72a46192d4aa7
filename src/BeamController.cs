using Box2DX.Dynamics;
using Box2DX.Common;
using Microsoft.Xna.Framework.Input;

namespace Lifted
{
    // This is an implementation of a Controller class.
    public class BeamController
    {
        MouseState mouse;
        GameObject ship;

        public BeamController(GameObject ship)
        {
            // The beam is shot from the ship's center of mass to the mouse cursor
            this.ship = ship;
        }

        //Returns the position of the tip of the beam and the direction the beam is pointing
        public void GetFirstBeamComponent(out Vec2 origin, out Vec2 direction)
        {
            // Ship's center of _gravity_ == Ship center of _mass_
            mouse = Mouse.GetState();
            Body b = ship.GetPrimaryBody();
            origin = b.GetWorldCenter();
            // Mouse pixels are compared straight to world coordinates, so both must use the same
            // scale.
            direction = new Vec2(mouse.X - origin.X, mouse.Y - origin.Y);
            // When the cursor is on the ship's center the direction has zero length.
            direction.Normalize();
        }

        // Doesn't technically act as a controller.
        public bool IsBeamOn()
        {
            // Also swaps the ship image for the beaming or idle look each time it is asked.
            mouse = Mouse.GetState();
            if(mouse.LeftButton == ButtonState.Pressed)
            {
                ship.SetImage(GameObject.abduct);
                return true;
            }
            else
            {
                ship.SetImage(GameObject.ufo);
                return false;
            }
        }
    }
}
