/*
 * Routes a call by method identifier and api name, passing its arguments as an object array.
 */
namespace Helpshift
{
    public interface IWorkerMethodDispacther
    {
        void resolveAndCallApi(string methodIdentifier, string api, object[] args);
    }
}
