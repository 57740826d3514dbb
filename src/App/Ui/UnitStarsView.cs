/*
 * Parents star objects under this transform and can deactivate all of its children.
 */
using UnityEngine;


namespace App.Ui
{
    public class UnitStarsView : MonoBehaviour
    {
        public void AddStar(GameObject star)
        {
            RectTransform child = star.GetComponent<RectTransform>();
            child.SetParent(transform);
            // Scale is reset to one after reparenting, since SetParent keeps world scale by
            // default.
            child.localScale = Vector3.one;
        }

        public void HideStars()
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.SetActive(false);
            }
        }
    }
}
