/*
 * Exposes some data as an untyped object.
 */
namespace Lib
{
    public interface IDataProvider
    {
        object Data { get;}
    }
}
