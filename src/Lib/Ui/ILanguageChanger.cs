/*
 * Receives the new locale string when the language changes.
 */
namespace Lib.Ui
{
    public interface ILanguageChanger
    {
        void LanguageChanged(string locale);
    }
}
