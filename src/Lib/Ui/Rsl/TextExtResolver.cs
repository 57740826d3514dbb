namespace Lib.Ui.Rsl
{
    /// <summary>
    /// Sets a TextExt's text from its TextId in the current language.
    /// </summary>
    public class TextExtResolver : IResolver
    {
        public void Resolve(object obj, UiContext context)
        {
            TextExt text = (TextExt)obj;
            text.Init();
            if (!string.IsNullOrEmpty(text.TextId))
                text.SetText(context.TextManager.GetText(text.TextId));
        }
    }
}
