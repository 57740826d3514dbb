/*
 * Updates itself through the enumerator it returns.
 */
namespace Lib
{
    public interface IUpdatable
    {
        System.Collections.IEnumerator UpdateMe();
    }
}
