/*
 * A settable bag of shared UI services. WindowManager hands the same instance to every window it
 * opens, and the quest window passes it on to its task rows.
 */
namespace Lib.Ui
{
    /// <summary>
    /// The services a UI controller reaches through its injected context.
    /// </summary>
    public class UiContext
    {
        public App.Usr.IUser User { get; set; }
        public IWindowManager WindowManager { get; set; }
        public Lib.Res.ITextManager TextManager { get; set; }
        public Lib.Res.IResourceManager ResourceManager { get; set; }
        public Lib.Snd.ISoundManager SoundManager { get; set; }
        public IUIFactory Factory { get; set; }
        public App.Vis.IUiBattleFactory UiBattleFactory { get; set; }
        public IComponentResolver ComponentResolver { get; set; }
        public Lib.Ui.Fnt.IFontManager Fonts { get; set; }
        public Dbg.BaseLog Log { get; set; }
    }
}
