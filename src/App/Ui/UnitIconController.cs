/*
 * Drives an icon that shows a sprite, an optional count label and stars. Awake finds UnitIconView,
 * each call is passed through to it, and Init stores its CardInfo in UnitStats. Stars go to
 * starsCntr instead of the view.
 */
using App.Usr.Data;
using Lib.Ui;
using UnityEngine;

namespace App.Ui
{

    public class UnitIconController : Controller
    {
        public UnitIconView View { get; set; }
        public CardInfo UnitStats { get; private set; }
        [SerializeField]private UnitStarsController starsCntr;

        #region Unity engine

        /// <summary>
        /// View is set here and can be replaced later through its public setter.
        /// </summary>
        protected override void Awake()
        {
            View = GetComponent<UnitIconView>();
        }

        #endregion

        #region Controller

        /// <summary>
        /// Init changes neither the background, the native size nor the count.
        /// </summary>
        public void Init(CardInfo info, Sprite icon)
        {
            UnitStats = info;
            SetIcon(icon);
        }

        public void SetIcon(Sprite icon, bool setNativeSize = false, Sprite iconBG = null)
        {
            View.SetImageIcon(icon, setNativeSize, iconBG);
        }

        public void SetCount(int count)
        {
            View.SetCount(count);
        }

        public void SetCount(string count)
        {
            View.SetCount(count);
        }

        public void SetFontColor(Color color)
        {
            View.SetFontColor(color);
        }

        public void SetStars(int stars, int starPreferredWidth = 16)
        {
            starsCntr.AddStars(stars, starPreferredWidth);
        }

        public void ShowCount(bool state)
        {
            View.ShowCount(state);
        }
        #endregion
    }
}
