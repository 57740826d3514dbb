/*
 * Displays a booster's icon and its countdown text; the icon is set only when imgIcon is assigned,
 * while lblCountdown must always be assigned.
 */
using UnityEngine;
using UnityEngine.UI;

namespace App.Ui
{
    public class BoosterItemView : MonoBehaviour
    {
        [SerializeField] private Image imgIcon;
        [SerializeField] private Text lblCountdown;

        public void Init(Sprite icon)
        {
            if (imgIcon != null)
            {
                imgIcon.sprite = icon;
            }
        }

        public void SetBoosterCountdown(string countdown)
        {
            lblCountdown.text = countdown;
        }
    }
}
