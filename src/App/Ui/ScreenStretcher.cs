/*
 * In Awake, sets its RectTransform's sizeDelta to the screen's pixel width and height.
 */
using UnityEngine;
using Random = UnityEngine.Random;

namespace App.Ui
{
    public class ScreenStretcher : MonoBehaviour {
        private void Awake() {
            var rect = GetComponent<RectTransform>();
            rect.sizeDelta = new Vector2(Screen.width, Screen.height);
            
        }
    }
}
