/*
 * Controls the profile window. Awake casts the base view to ProfileView, and Init runs
 * ProfileContentLoader and registers for UI events so that a player name change refreshes the
 * shown name. OnDestroy unregisters unless the app is quitting.
 */
using Lib.Ui;
using Lib.Ui.Evt;
using App.Vis;
using UnityEngine;
using Event = Lib.Ui.Evt.Event;
using Vis = App.Vis;

namespace App.Ui
{
    public class ProfileController : WindowController
    {
        public ProfileView ProfileView { get; private set; }

        protected override void Awake()
        {
            base.Awake();
            ProfileView = View as ProfileView;
        }

        public override void Init(object param)
        {
            new ProfileContentLoader().Load(this, Context.ResourceManager);

            Event.Register(OnEventReceived);
        }

        public void OnHeroVisualClick(UiSprite unit)
        {
            Animator anim = unit.SpriteAnimator;

            // Acts only in the idle state. UnityEngine.Random.Range with int arguments excludes
            // the maximum, so 50 to 99 triggers Summon and 0 to 49 triggers Cast, an even split.
            if (anim.GetCurrentAnimatorStateInfo(0).IsName(Defs.Triggers.Idle))
            {
                int ran = Random.Range(0, 100);

                if (ran > 49)
                    anim.SetTrigger(Defs.Triggers.Summon);
                else
                    anim.SetTrigger(Defs.Triggers.Cast);
            }
        }

        private void OnEventReceived(Event evt)
        {
            if (evt.Type == Types.PlayerNameChanged)
                ProfileView.SetName(Context.User);
        }

        private void OnDestroy()
        {
            if (!Root.IsQuitting)
            {
                Event.Unregister(OnEventReceived);
            }
        }
    }
}
