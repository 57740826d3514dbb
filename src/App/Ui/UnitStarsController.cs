/*
 * Shows a requested number of star objects. It reuses existing children, instantiates starRes
 * through UnitStarsView when more are needed and deactivates any surplus children.
 */
using UnityEngine;


namespace App.Ui
{
    public class UnitStarsController : MonoBehaviour
    {
        [SerializeField]
        UnitStarsView view;
        [SerializeField]
        GameObject starRes;

        /// <summary>
        /// With 5 children and count 3, children 0–2 are activated and 3–4 are hidden. With count
        /// 7, children 0–4 are activated and two new stars are created. A preferredWidth of -1
        /// leaves the prefab width; any other value is applied only to newly created stars, not
        /// reused ones.
        /// </summary>
        public void AddStars(int count, float preferredWidth = -1)
        {
            int totalItems = transform.childCount;
            for (int i = 0; i < count; i++)
            {
                if (i <= totalItems - 1)
                {
                    transform.GetChild(i).gameObject.SetActive(true);
                }
                else
                {
                    var star = GameObject.Instantiate(starRes);
                    view.AddStar(star);
                    if (preferredWidth != -1)
                    {
                        star.GetComponent<UnityEngine.UI.LayoutElement>().preferredWidth = preferredWidth;
                    }
                }
            }
            if (count < transform.childCount)
            {
                var difference = transform.childCount - count;
                for (int i = transform.childCount - difference; i < transform.childCount;i++)
                {
                    transform.GetChild(i).gameObject.SetActive(false);
                }
            }
        }

        public void HideStars()
        {
            view.HideStars();
        }
    }
}
