/*
 * Maps a font name to its FontStyle for UI text.
 */
namespace Lib.Ui.Fnt
{
    public interface IFontManager
    {
        FontStyle GetFont(string name);
    }
}
