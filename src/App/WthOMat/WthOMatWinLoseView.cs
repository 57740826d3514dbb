/*
 * Window view that stretches to its anchors and uppercases its victory and defeat labels when
 * initialized.
 */
namespace App.WthOMat
{
    using Lib.Ui;
    using Usr.Data;
    using UnityEngine;
    using UnityEngine.UI;

    public class WthOMatWinLoseView : Window
    {
        [SerializeField] GameObject winSprite;
        [SerializeField] GameObject loseSprite;
        [SerializeField] Text lblVicotry;
        [SerializeField] Text lblDefeat;

        public override void Init(object param)
        {
            base.Init(param);
            RectTransform rt = gameObject.GetComponent<RectTransform>();
            rt.offsetMin = Vector2.zero;
            rt.offsetMax = Vector2.zero;
            lblVicotry.text = lblVicotry.text.ToUpper();
            lblDefeat.text = lblDefeat.text.ToUpper();
        }

        /// <summary>
        /// The body is empty, so winSprite and loseSprite are not toggled by this call.
        /// </summary>
        public void Initialize(bool won)
        {
        }
    }
}
