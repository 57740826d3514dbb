/*
 * Callback for when dex loading completes.
 */
namespace Helpshift
{
    public interface IDexLoaderListener
    {
        void onDexLoaded();
    }
}
