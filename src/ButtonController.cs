/*
 * Runs a physics button each frame by comparing the body's current Y with the Y it had when the
 * controller was built. Past 5 units it fires the button's press and a sound, and while it is
 * anywhere past its start it pushes the body back with a constant force. Once it is back at or
 * before the start it stops the body.
 */
using Box2DX.Common;
using Box2DX.Dynamics;

namespace Lifted
{
    //This is a badly named file
    public class ButtonController : Controller
    {
        private Button button;
        private Body buttonBody;
        private float startY;
        private bool pressed;

        public ButtonController(Button go)
        {
            button = go;
            buttonBody = go.GetPrimaryBody();
            startY = buttonBody.GetPosition().Y;
            pressed = false;
        }

        public void Act()
        {
            float currentY = buttonBody.GetPosition().Y;
            if (currentY > startY)
            {
                if (currentY > startY + 5)
                {
                    // pressed latches, so PressButton and the sound fire only on the frame the
                    // 5-unit threshold is first crossed. It clears when the body drifts back
                    // within 5 units or returns to its start.
                    if (!pressed)
                    {
                        button.PressButton();
                        GameEngine.SoundBank.PlayCue("ButtonPush");
                    }

                    pressed = true;
                }
                else
                {
                    pressed = false;
                }
                buttonBody.ApplyForce(new Vec2(0, -Constants.BUTTON_FORCE), buttonBody.GetWorldCenter());
            }
            else
            {
                buttonBody.SetLinearVelocity(new Vec2(0, 0));
                pressed = false;
            }
        }
    }
}
