/*
 * One reward tile in the post-battle panel, made of an icon, a background and a label. SetImage
 * can switch both images to the shared "UiGrayscale" material.
 */
using UnityEngine;
using Image = UnityEngine.UI.Image;
using TextMeshProUGUI = TMPro.TextMeshProUGUI;

namespace App.Ui
{
  public class PostBattleRewardItem : MonoBehaviour
  {
    [SerializeField] private Image image;
    [SerializeField] private Image bg;
    [SerializeField] private TextMeshProUGUI label;

    public void SetImage(Sprite sprite, bool grayScale)
    {
      image.sprite = sprite;

      // Grayscale is only ever applied here: a false value leaves whatever material the images
      // already have.
      if (grayScale)
      {
        Material mat = Root.Instance.UiManager.Resources.GetSharedMaterial("UiGrayscale");

        image.material = mat;
        bg.material = mat;
      }
    }

    public void SetLabel(string text)
    {
      label.text = text;
    }
  }
}
