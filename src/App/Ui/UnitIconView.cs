/*
 * Writes the icon sprite, the background and the count label onto UI components, skipping any
 * component left unassigned.
 */
using UnityEngine;
using UnityEngine.UI;

namespace App.Ui
{
    public class UnitIconView : MonoBehaviour
    {
        [SerializeField] private Image imgBg;
        public Image imgIcon;
        [SerializeField] protected Text lblCount;
        public void SetImageIcon(Sprite image, bool setNativeSize, Sprite iconBG)
        {
            if (imgIcon != null && image != null)
            {
                // The Image object is renamed after the sprite; a null sprite leaves the current
                // icon unchanged, and a null iconBG keeps the current background.
                imgIcon.name = image.name;
                imgIcon.sprite = image;
                if (setNativeSize)
                {
                    imgIcon.SetNativeSize();
                }
            }

            if(imgBg != null && iconBG != null)
            {
                imgBg.sprite = iconBG;
            }
        }

        public void SetCount(int count)
        {
            if (lblCount != null)
            {
                // The numeric form appends an x and hides the label for counts of 1 or less; for
                // example, 3 shows as 3x, while 1 hides the label.
                lblCount.text = count + "x";
                lblCount.gameObject.SetActive(count>1);
            }
        }

        public void SetCount(string count)
        {
            if (lblCount != null)
            {
                // The text form shows the string exactly as given and leaves the label's active
                // state untouched.
                lblCount.text = count;
            }
        }

        public void SetFontColor(Color color)
        {
            if (lblCount != null)
            {
                lblCount.color = color;
            }
        }

        public void ShowCount(bool state)
        {
            if (lblCount != null)
            {
                lblCount.gameObject.SetActive(state);
            }
        }


    }
}
