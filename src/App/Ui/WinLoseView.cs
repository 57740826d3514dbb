/*
 * Shows the win or lose artwork for a finished battle and uppercases the victory and defeat labels
 * when the window initializes; SkipAnim speeds up whichever artwork is active.
 */
namespace App.Ui
{
    using Lib.Ui;
    using Usr.Data;
    using UnityEngine;
    using UnityEngine.UI;

    public class WinLoseView : Window
    {
        [SerializeField] GameObject winSprite;
        [SerializeField] GameObject loseSprite;
        [SerializeField] Text lblVicotry;
        [SerializeField] Text lblDefeat;

        public override void Init(object param)
        {
            base.Init(param);
            // Zero offsets stretch the window to its anchors.
            RectTransform rt = gameObject.GetComponent<RectTransform>();
            rt.offsetMin = Vector2.zero;
            rt.offsetMax = Vector2.zero;
            lblVicotry.text = lblVicotry.text.ToUpper();
            lblDefeat.text = lblDefeat.text.ToUpper();
        }

        public void Initialize(bool won)
        {
            winSprite.SetActive(won);
            loseSprite.SetActive(!won);
        }

        /// <summary>
        /// Sets the active sprite's Animator to five times normal speed; the win sprite is checked
        /// first, so when neither is active the lose sprite's Animator is changed.
        /// </summary>
        public void SkipAnim() {
            if (winSprite.activeSelf) {
                winSprite.GetComponent<Animator>().speed = 5f;
            }
            else {
                loseSprite.GetComponent<Animator>().speed = 5f;
            }
        }

    }
}
