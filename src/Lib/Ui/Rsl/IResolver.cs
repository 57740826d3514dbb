/*
 * Resolves an arbitrary object against the given UI context.
 */
namespace Lib.Ui.Rsl
{
    public interface IResolver
    {
        void Resolve(object obj, UiContext context);
    }
}
