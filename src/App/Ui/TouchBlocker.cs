/*
 * Puts an invisible full-screen image over its parent so UI touches underneath it are caught. The
 * blocker is created when this component wakes and destroyed with it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace App.Ui {
    public class TouchBlocker : MonoBehaviour {

        GameObject touchBlockerGo;

        void Awake() {
            touchBlockerGo = new GameObject("TouchBlocker");
            touchBlockerGo.transform.SetParent(transform);
            // As the last sibling with a transparent 3000×3000 Image, it draws above its siblings
            // and takes their raycasts while showing nothing.
            touchBlockerGo.transform.SetAsLastSibling();
            touchBlockerGo.transform.localScale = Vector3.one;
            touchBlockerGo.transform.localPosition = Vector3.zero;
            
            Image img = touchBlockerGo.AddComponent<Image>();
            img.color = new Color(0, 0, 0, 0);
            img.rectTransform.sizeDelta = new Vector2(3000, 3000);
        }

        void OnDestroy() {
            if (touchBlockerGo != null) {
                Destroy(touchBlockerGo);
            }
        }
    }
}
