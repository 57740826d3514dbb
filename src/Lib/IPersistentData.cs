/*
 * Named object store where PushData takes an optional overwrite flag, and PopData and GetData read
 * by name.
 */
namespace Lib
{
    public interface IPersistentData
    {
        void PushData(string name, object obj, bool overwrite = false);
        object PopData(string name);
        object GetData(string name);
    }
}
