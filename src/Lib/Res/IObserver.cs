/*
 * Receives one notification value of type T through OnObserve.
 */
namespace Lib.Res
{
    public interface IObserver<T>
    {
        void OnObserve(T observeInfo);
    }
}
