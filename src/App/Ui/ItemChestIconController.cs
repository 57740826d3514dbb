/*
 * Icon variant of a chest reward, built on the unit icon controller. It casts the inherited view
 * to ItemChestIconView in Awake and toggles its container. PlayShowAnim shows it after a delay
 * with the reveal sound.
 */
using App.Usr.Data;
using UnityEngine;

namespace App.Ui
{
    public class ItemChestIconController : UnitIconController
    {
        private ItemChestIconView itemChestView;

        protected override void Awake()
        {
            base.Awake();
            // The "as" cast yields null if the view is another UnitIconView type, and Hide and
            // Show would then throw.
            itemChestView = View as ItemChestIconView;
        }

        public void Hide()
        {
            itemChestView.Show(false);
        }

        public void Show()
        {
            itemChestView.Show(true);
            Context.SoundManager.PlaySfx("ChestItemReveal");
        }

        public void PlayShowAnim(float startTime)
        {
            // Invoke looks up Show by its name string, so the method name must stay "Show".
            Invoke("Show", startTime);
        }
    }
}
