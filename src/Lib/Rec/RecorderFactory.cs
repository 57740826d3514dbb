/*
 * Returns a new NullRecorder on every call, so recording always reports as unavailable.
 */
namespace Lib.Rec
{
    public static class RecorderFactory
    {
        public static IRecorder CreateRecorder()
        {
            return new NullRecorder();
        }
    }
}
