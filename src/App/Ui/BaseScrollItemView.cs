/*
 * Shows or hides the optional PnlShowHide panel. When no panel is assigned, Show does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace App.Ui
{
  public class BaseScrollItemView : MonoBehaviour
  {
    public GameObject PnlShowHide;

    public void Show(bool state)
    {
      if (PnlShowHide != null)
      {
        PnlShowHide.SetActive(state);
      }
    }
  }
}
