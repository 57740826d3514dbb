/*
 * Separate from System.IObservable: adds and removes observers of values of type T.
 */
namespace Lib.Res
{
    public interface IObservable<T>
    {
        void Subscribe(IObserver<T> observer);
        void Unsubscribe(IObserver<T> observer);
    }
}
