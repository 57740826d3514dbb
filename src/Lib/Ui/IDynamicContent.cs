/*
 * Content that is loaded from an untyped data object and later released.
 */
namespace Lib.Ui
{
    public interface IDynamicContent
    {
        void Release();
        void Load(object data);
    }
}
