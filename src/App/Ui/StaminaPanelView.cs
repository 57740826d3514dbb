/*
 * Reparents an item under pnlStaminaPotions, resets its local scale and position, and moves it to
 * the first sibling slot.
 */
using UnityEngine;
using UnityEngine.UI;

namespace App.Ui
{
  public class StaminaPanelView : MonoBehaviour 
  {
    [SerializeField]
    private RectTransform pnlStaminaPotions;

    public void AddItem (GameObject item)
    {
      RectTransform rt = item.GetComponent<RectTransform>();
      rt.SetParent(pnlStaminaPotions);
      rt.localScale = Vector3.one;
      rt.localPosition = Vector3.zero;
      rt.SetAsFirstSibling();
    }
  }
}
