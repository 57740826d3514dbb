/*
 * Holds the visual state of one bookmark page and its button. Show either swaps the active and
 * inactive images or tints the button's images, then shows or hides the page object;
 * SetBookmarkTitle writes one title to both labels.
 */
using UnityEngine;
using UnityEngine.UI;
using Lib.Ui.Comp;

namespace App.Ui
{
  public class BookmarkPageView : MonoBehaviour
  {
    public CButton BookmarkButton;
    
    [SerializeField]
    private Image imgActive;
    [SerializeField]
    private Image imgInactive;
    [SerializeField]
    private Text lblActiveTitle;
    [SerializeField]
    private Text lblInactiveTitle;

    private Image[] buttonChidlren;
    
    private void Awake()
    {
      // Collected once here, so images added under the button later are not tinted by Show.
      buttonChidlren = BookmarkButton.GetComponentsInChildren<Image>();
    }

    public void Show(bool state)
    {
      // Assigning imgInactive selects image swapping, which also needs imgActive. Without it, an
      // inactive button's images are tinted dark grey.
      if (imgInactive != null)
      {
        imgActive.gameObject.SetActive(state);
        imgInactive.gameObject.SetActive(!state);
      }
      else
      {
        var color = Color.white ;
        if (!state)
        {
          color = new Vector4(0.3f, 0.3f, 0.3f, 1f);
        }

        for (int i = 0; i < buttonChidlren.Length; i++)
        {
          buttonChidlren[i].color = color;
        }
      }
      gameObject.SetActive(state);
    }
      
    public void SetBookmarkTitle(string title)
    {
      if (lblActiveTitle != null)
      {
        lblActiveTitle.text = title;
      }

      if (lblInactiveTitle != null)
      {
        lblInactiveTitle.text = title;
      }
    }    
  }
}
