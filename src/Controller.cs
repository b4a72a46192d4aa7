/*
 * Declares an interface whose implementers provide a single parameterless Act method returning
 * nothing.
 */
namespace Lifted
{
    public interface Controller
    {
        void Act();
    }
}
