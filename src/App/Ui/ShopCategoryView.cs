using UnityEngine;
using UnityEngine.UI;

namespace App.Ui
{
    /// <summary>
    /// Represents view for shop category with store items, controlled by ShopCategoryController
    /// </summary>
    public class ShopCategoryView : MonoBehaviour
    {
        // view elements
        [SerializeField] private Text lblTitle;
        /// <summary>
        /// Shop cards are parented here in the order they are added.
        /// </summary>
        [SerializeField] private RectTransform pnlItemsGrid;
        [SerializeField] private RectTransform pnlTitle;

        /// <summary>
        /// Initializes shop category view
        /// </summary>
        public void Init(string title)
        {
            SetTitle(title);
        }

        /// <summary>
        /// Adds shop card into content
        /// </summary>
        public  void AddShopCard(GameObject shopCard)
        {
            var rectT = shopCard.GetComponent<RectTransform>();
            // Reparenting can leave a scale inherited from the prefab or canvas, so scale is reset
            // to one.
            rectT.SetParent(this.pnlItemsGrid);
            rectT.localScale = Vector3.one;
        }

        /// <summary>
        /// Removes shop card from content
        /// </summary>
        public void RemoveShopCard(GameObject shopCard)
        {
            Destroy(shopCard);
        }

        /// <summary>
        /// Sets category title
        /// </summary>
        public void SetTitle(string title)
        {
            this.lblTitle.text = title;
        }
    }
}
