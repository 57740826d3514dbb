/*
 * Versus screen view that exposes the fight button animator, battle button, loading text, fill
 * image and enemy profile image to the controller. MakeFullscreen stretches the window across its
 * parent.
 */
namespace App.WthOMat
{
    using Lib.Ui;
    using Lib.Ui.Comp;
    using UnityEngine;
    using UnityEngine.UI;

    public class WthOMatVersusView : Window
    {
        public Animator FightButtonAnimator;
        public CButton BattleButton;
        public Text BattleText;
        public Image BattleLoadingImage;
        public Image EnemyProfileImage;
        public override void Init(object param)
        {
            MakeFullscreen();
        }

        /// <summary>
        /// Anchors from 0 to 1 with zero offsets make the rect cover its parent, and position and
        /// scale are reset as well. The transform must be a RectTransform.
        /// </summary>
        public void MakeFullscreen()
        {
            transform.localPosition = Vector3.zero;
            transform.localScale = Vector3.one;
            (transform as RectTransform).anchorMax = Vector3.one;
            (transform as RectTransform).anchorMin = Vector3.zero;
            (transform as RectTransform).offsetMin = Vector3.zero;
            (transform as RectTransform).offsetMax = Vector3.zero;
        }
    }
}
