using Lib.Ui;
using UnityEngine;

namespace App.Ui
{
    /// <summary>
    /// The Profile tab's content: the profile it holds (ProfileController and its view) is loaded
    /// when the content is built, as the HUD's profile window is when it opens.
    /// </summary>
    public class ProfileContentController : MainFrameMiddleController
    {
        [SerializeField]
        private ProfileController profileCntr;

        public override void Load()
        {
            profileCntr.InjectUiContext(Context);
            profileCntr.Init(null);
        }
    }
}
