/*
 * Draws the XP bar by setting the fill image's width to a fraction of the width it had at Awake,
 * and writes the XP text to the label.
 */
using UnityEngine;
using UnityEngine.UI;

namespace App.Ui
{
    public class UnitXpBarView : MonoBehaviour
    {
        [SerializeField]
        private Image imgXpBarFill;

        [SerializeField]
        private Text lblXpPercent;

        private float xpXpBarWidth;

        #region Unity engine

        private void Awake()
        {
            xpXpBarWidth = (imgXpBarFill.GetComponent<RectTransform>()).rect.width;
        }
        #endregion

        #region Controller

        public void SetXpBar(float barFill, string xp)
        {
            if (imgXpBarFill != null)
            {
                RectTransform rt = imgXpBarFill.GetComponent<RectTransform>();
                Vector2 rtRect = rt.sizeDelta;
                // Example: a fill 200 wide at Awake with barFill 0.25 gives a width of 50; values
                // above 1 stretch it past the original width.
                rtRect.x = xpXpBarWidth * barFill;
                rt.sizeDelta = rtRect;
            }
            if (lblXpPercent != null)
            {
                lblXpPercent.text = xp;
            }
        }
        #endregion
    }
}
