namespace Lib.Ui.Rsl
{
    /// <summary>
    /// Gives a tooltip its context and its text from its TextId in the current language.
    /// </summary>
    public class TooltipResolver : IResolver
    {
        public void Resolve(object obj, UiContext context)
        {
            TooltipController tooltip = (TooltipController)obj;
            tooltip.InjectUiContext(context);
            if (!string.IsNullOrEmpty(tooltip.TextId))
                tooltip.SetText(context.TextManager.GetText(tooltip.TextId));
        }
    }
}
