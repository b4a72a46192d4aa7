/*
 * The responsibilty of this class is to control the improved implemtation of the human class.
 * It contains a GameObject such that the object can be controlled.
 */ 
namespace Lifted
{
    /// <summary>
    /// Binds a controller to a man object; Act does nothing.
    /// </summary>
    public class HumanController : Controller
    {
        private GameObject man;
        public HumanController(GameObject man)
        {
            this.man = man;
        }

        public void Act() {
        }
    }
}
