/*
 * On Awake, scales the Image's rect by the larger of the screen-to-view aspect ratio and its
 * inverse, which keeps its shape. For example, a ratio of 0.8 grows both sides by 1.25.
 */
using UnityEngine;
using UnityEngine.UI;

namespace App.Ui
{
  public class BackgroundScaler : MonoBehaviour
  {
    private void Awake()
    {  
      var img = GetComponent<Image>();
      Rect rct = img.rectTransform.rect;
      float viewRatio = rct.width / rct.height;
      float screenRatio = Screen.width / (float) Screen.height;
      
      var ratio = screenRatio / viewRatio;
      rct.height = ratio > 1f ? (rct.height * ratio) : (rct.height / ratio);
      rct.width = ratio > 1f ? (rct.width * ratio) : (rct.width / ratio);
      
      img.rectTransform.sizeDelta = new Vector2(rct.width, rct.height);
    }
  }
}
